namespace GarbeLia.Core.Ebook.Engine.Layout
{
    /// <summary>
    /// 固定レイアウト (ページの組版が固定で、リフローしない).
    /// </summary>
    public interface IFixedLayout
    {
    }
}
