namespace GarbeLia.Core.App.DataAccess.Service
{
	/// <summary>
	/// ライセンスサービスのインターフェース
	/// </summary>
	public interface ILicenseService
	{
		/// <summary>
		/// ダウンロード可能かどうかを確認する
		/// </summary>
		/// <param name="itemId">商品アイテムID</param>
		/// <returns>OK：true, NG：false</returns>
		bool CheckContentDownloadable(string itemId);

		/// <summary>
		/// サンプルダウンロード可能かどうかを確認する
		/// </summary>
		/// <param name="itemId">商品アイテムID</param>
		/// <returns>OK：true, NG：false</returns>
		bool CheckSampleContentDownloadable(string itemId);

		/// <summary>
		/// ライセンス使用文字列を生成する
		/// </summary>
		string Grant(string cid, string assertionId);
	}
}
