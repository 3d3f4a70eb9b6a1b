/*
 * Factory whose Get takes no key and returns an IFontList.
 */
namespace GarbeLia.Core.Ebook.Engine.Font
{
    /// <summary>
    /// FontList生成用のFactory
    /// </summary>
    public interface IFontListFactory
    {
        IFontList Get();
    }
}
