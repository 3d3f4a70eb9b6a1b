namespace Info.GarbeLia.Database
{
    /// <summary>
    /// 商品区分
    /// </summary>
    public enum CLI_STORE_ITEM_TYPE
    {
        /// <summary>
        /// 書籍
        /// </summary>
        STORE_ITEM_PAPER = 0,

        /// <summary>
        /// 書籍アプリ
        /// </summary>
        STORE_ITEM_IPHONEIPAD = 100,

        /// <summary>
        /// スマートフォン専用アプリ
        /// </summary>
        STORE_ITEM_IPHONE = 110,

        /// <summary>
        /// iPad専用アプリ
        /// </summary>
        STORE_ITEM_IPAD = 120,

        /// <summary>
        /// Android書籍アプリ
        /// </summary>
        STORE_ITEM_ANDROID = 121,
        ITEM_TYPE_BOOK = 1,
        ITEM_TYPE_MAGAZINE = 2,
    }   
}
