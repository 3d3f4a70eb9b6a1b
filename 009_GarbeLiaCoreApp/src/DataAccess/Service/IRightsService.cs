/*
 * Interface for fetching an item's availability limits.
 */
using GarbeLia.Core.Book;

namespace GarbeLia.Core.App.DataAccess.Service
{
	/// <summary>
	/// ドキュメント取得可能数サービスのインターフェース
	/// </summary>
	public interface IRightsService
	{
		/// <summary>
		/// ドキュメント取得可能数を取る
		/// </summary>
		AvailableLimit GetRights(string itemId);
		/// <summary>
		/// Same lookup with a caller-chosen timeout in milliseconds.
		/// </summary>
		AvailableLimit GetRights(string itemId, int timeoutMilliseconds);
	}
}
