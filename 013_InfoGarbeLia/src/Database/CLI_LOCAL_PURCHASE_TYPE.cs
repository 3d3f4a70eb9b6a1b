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

		PTT_STORE_FILE_READERSTORE = PURCHASE_TYPE_IOS, PTT_STORE_FILE_CONTENTSJP = PURCHASE_TYPE_ANDROID, PTT_STORE_FILE_3Q = PURCHASE_TYPE_PC,
		ECI_XD_LIB_CURRENT_DEVICE = PURCHASE_TYPE_PC, ECI_XD_LIB_SYNONIM_CURRENT_DEVICE = PURCHASE_TYPE_PREIN, ECI_XD_LIB_EXTERNAL = PURCHASE_TYPE_OWN,
		PTT_PDF_FILE_CONTENTSJP = PURCHASE_TYPE_PREIN, UNKOWN_CONTENTSJP = PURCHASE_TYPE_OWN, NONE_SAMPLE = PURCHASE_TYPE_READON,
		ALREADY_EXPIRED = 20, ALREADY_TIMEOVER = 21, TYPE_ALBUM = 22, TYPE_ALBUM_MAGAZINE = 23, TYPE_SERIAL = 24,
	}

}
