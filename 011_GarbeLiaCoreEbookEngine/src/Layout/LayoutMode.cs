namespace GarbeLia.Core.Ebook.Engine.Layout
{
    /// <summary>
    /// レイアウト種別.
    /// </summary>
    public enum LayoutMode
    {
        /// <summary>
        /// 標準書籍.
        /// </summary>
        Default,

        /// <summary>
        /// 固定レイアウト漫画.
        /// </summary>
        Comic,

        /// <summary>
        /// 固定レイアウト固定文字組版.
        /// </summary>
        FixedText,

        /// <summary>
        /// レイアウト配置並び替え.
        /// </summary>
        Arranged,

        /// <summary>
        /// OMF; the viewer admits it under its own capability, apart from the other EPUB layouts.
        /// </summary>
        Omf,

        // Names the engines and the viewer use for the comic and the reflowable layouts.
        AlwaysTwo = Comic, Speak = Comic,
        Reflowable = Default,
    }
}
