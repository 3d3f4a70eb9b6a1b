namespace GarbeLia.Core.Ebook.Engine.Layout
{
    /// <summary>
    /// 多相性レイアウト取得.
    /// </summary>
    public interface IPolymorphicLayout
    {
        /// <summary>
        /// レイアウト種別.
        /// </summary>
        LayoutMode Layout { get; }
    }
}
