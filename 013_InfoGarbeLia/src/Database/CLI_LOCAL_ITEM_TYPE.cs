namespace Info.GarbeLia.Database
{
	/// <summary>
	/// 商品区分
	/// </summary>
	public enum CLI_LOCAL_ITEM_TYPE
	{
		/// <summary>
		/// 全商品(販売情報検索等で使用)
		/// </summary>
		LOCAL_ITEM_ALL = 0,

		/// <summary>
		/// 書籍(販売情報検索等で使用)
		/// </summary>
		LOCAL_ITEM_PAPER = 1,

		/// <summary>
		/// iPhone/iPad両対応書籍アプリ
		/// </summary>
		LOCAL_ITEM_IPHONEIPAD = 2,

		/// <summary>
		/// Androidタブレット/スマートフォン両対応書籍アプリ
		/// </summary>
		LOCAL_ITEM_ANDROID = 3,

		/// <summary>
		/// iPhone専用期間限定書籍アプリ
		/// </summary>
		LOCAL_ITEM_IPHONE = 4,

		/// <summary>
		/// iPad専用期間限定書籍アプリ
		/// </summary>
		LOCAL_ITEM_IPAD = 5,

	}
}
