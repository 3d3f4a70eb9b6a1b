namespace Info.GarbeLia.Database
{
    /// <summary>
    /// 使用用途
    /// </summary>
    public enum CLI_THUMBNAIL_USE_TYPE
    {
        /// <summary> 元画像 </summary>
        THUMBNAIL_USE_ORIGINAL = 0,

        /// <summary> 表紙 </summary>
        THUMBNAIL_USE_COVER = 1,

        /// <summary> 本文１ページ目 </summary>
        THUMBNAIL_USE_BACKCOVER = 2,
    }
}
