namespace Info.GarbeLia.Database
{
    /// <summary>
    /// 表示モード
    /// </summary>
    public enum CLI_THUMBNAIL_DISPLAY_MODE
    {
        /// <summary> 表紙 </summary>
        DISPLAY_MODE_COVER = 0,

        /// <summary> 裏表紙 </summary>
        DISPLAY_MODE_BACKCOVER = 1,
    }
}
