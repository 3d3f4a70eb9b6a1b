using GarbeLia.Core.App.Store;

namespace GarbeLia.Core.App.DataAccess.Service
{
	/// <summary>
	/// 更新確認サービスのインターフェース
	/// </summary>
	public interface IUpdateCheckService
	{
		/// <summary>
		/// 更新情報を取得する
		/// </summary>
		/// <returns>更新チェック情報</returns>
		UpdateCheckInfo GetUpdateInfo();
	}
}
