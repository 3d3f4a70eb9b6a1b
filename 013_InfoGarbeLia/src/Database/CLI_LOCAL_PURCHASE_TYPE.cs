namespace Info.GarbeLia.Database
{
	/// <summary>
	/// 購入区分（データ格納用）
	/// </summary>
	public enum CLI_LOCAL_PURCHASE_TYPE
	{
		/// <summary>
		/// 購入端末：スマートフォン
		/// </summary>
		PURCHASE_TYPE_IOS = 1,

		/// <summary>
		/// 購入端末：タブレット
		/// </summary>
		PURCHASE_TYPE_ANDROID = 2,

		/// <summary>
		/// 購入端末：PC
		/// </summary>
		PURCHASE_TYPE_PC = 3,

		/// <summary>
		/// 購入方法：プリインストール
		/// </summary>
		PURCHASE_TYPE_PREIN = 10,

		/// <summary>
		/// 購入方法：ストア以外で所持していたもの
		/// </summary>
		PURCHASE_TYPE_OWN = 11,

		/// <summary>
		/// 購入方法：試し読み
		/// </summary>
		PURCHASE_TYPE_READON = 12,
	}

}
