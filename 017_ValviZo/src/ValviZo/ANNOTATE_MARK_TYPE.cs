namespace ValviZo
{
    #region マークタイプ列挙
    /// <summary>
    /// マークタイプ列挙
    /// </summary>
    public enum ANNOTATE_MARK_TYPE
    {
        /// <summary>
        /// Values are explicit, so any new kind must take an unused number.
        /// </summary>
        MARK_TYPE_MARK = 0, // マーカーマーク
        MARK_TYPE_LINE = 1, // ライン
        MARK_TYPE_GRAFFITI = 2, // らくがき
    }
    #endregion
}
