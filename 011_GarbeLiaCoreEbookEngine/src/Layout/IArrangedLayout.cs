namespace GarbeLia.Core.Ebook.Engine.Layout
{
    /// <summary>
    /// レイアウト配置の並び替え.
    /// </summary>
    public interface IArrangedLayout
    {
        /// <summary>
        /// レイアウト配置の取得.
        /// </summary>
        /// <param name="pageIndex">レイアウト取得のページ位置情報.</param>
        /// <returns>レイアウト配置.</returns>
        PageLayoutPosition GetLayout(IPageIndex pageIndex);
    }
}
