/*
 * Supplies the font list; unlike the book-info factories, it takes no id.
 */
namespace GarbeLia.Core.Ebook.Engine.Font
{
    public interface IFontListFactory
    {
        IFontList Get();
    }
}
