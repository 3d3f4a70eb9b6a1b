namespace ValviZo
{
    /// <summary>
    /// GarbeLia ビューワSDK
    /// テキストビューアのフォント種別
    /// </summary>
    public enum USER_FONT_TYPE
    {
        /// <summary>
        /// Values run from zero in declared order, so reordering changes the stored numbers.
        /// </summary>
        YUMIN = 0,
        YUGOTHIC,
        IPAEXMIN,
        IPAEXGOTHIC,
        EPUB_USE_ORIGINAL,
        SYSTEM,
    }
}
