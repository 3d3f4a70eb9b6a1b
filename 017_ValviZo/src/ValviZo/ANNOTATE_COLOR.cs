namespace ValviZo
{
    #region 色列挙
    /// <summary>
    /// 色列挙
    /// </summary>
    public enum ANNOTATE_COLOR
    {
        YELLOW = 0,     // 黄
        YELLOGREEN=1,   // 黄黄緑
        BLUE=2,   // 青
        PURPLERED=3,    // 紫赤
        PURPLE=4, // 紫
        RED=5,          // 赤
        /// <summary>
        /// BEFORE is not a colour itself; it stands for the colour used just before.
        /// </summary>
        BEFORE=6,       // 直前色
    }
    #endregion
}
