namespace GarbeLia.Core.Ebook.Engine
{
    /// <summary>
    /// 描画時に使用するページ分割の指定。
    /// 要求されたページを分割描画するか、
    /// どちら側として描画するかのヒント
    /// </summary>
    public enum RenderingPageHint
    {
        /// <summary>
        /// 見開きページを指定されたページしか描画しない
        /// </summary>
        LeftPage = 0,

        /// <summary>
        /// 見開きページを指定されたページしか描画しない
        /// </summary>
        RightPage = 1,

        /// <summary>
        /// 見開きページを分割しない
        /// </summary>
        SinglePage = 2,

        // Names the viewer uses (Both: a page drawn across both sides of a spread, not split).
        Both = SinglePage,
        Normal = SinglePage,
        Left = LeftPage,
        Right = RightPage,
    }
}
