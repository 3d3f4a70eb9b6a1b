namespace GarbeLia.Core.Ebook.Engine.Layout
{
    /// <summary>
    /// 指定した拡大画像の取得時のヒント.
    /// </summary>
    public enum PageImageHint
    {
        /// <summary>
        /// オリジナルを返す.
        /// </summary>
        Original,

        /// <summary>
        /// 見開きを左右分割した値を引数に与える.
        /// </summary>
        SpreadHalf
    }
}
