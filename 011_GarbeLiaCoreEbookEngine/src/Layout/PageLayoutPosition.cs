namespace GarbeLia.Core.Ebook.Engine.Layout
{
    /// <summary>
    /// レイアウト配置の並び替え.
    /// </summary>
    public enum PageLayoutPosition
    {
        /// <summary>
        /// rendition:page-spread属性なしで、何も指定されていない場合など は◯.
        /// </summary>
        Auto,

        /// <summary>
        /// rendition:page-spread属性がrenditionp-spread-left ならば◯.
        /// </summary>
        Left,

        /// <summary>
        /// rendition:page-spread属性がrendition:p-spread-right ならば ◯.
        /// </summary>
        Right,

        /// <summary>
        /// rendition:page-spread属性がrendition:p-spread-center ならば ◯.
        /// </summary>
        Center,

        /// <summary>
        /// 見開きを左右分割してページ送りする.
        /// </summary>
        SpreadHalf,

        /// <summary>
        /// 表示しない.
        /// </summary>
        Blank,

        // Positions the viewer's binding managers give the pages of a spread.
        Top,
        Bottom,
        Both,
        LEFT_BEHIND_COVER,
        RIGHT_BEHIND_COVER,
        RIGHT_FRONT_COVER,

        // Names the EPUB engine and the viewer use for no position and for a hidden page.
        Unknown = Auto,
        NONE = Auto,
        Disable = Blank
    } 
}
