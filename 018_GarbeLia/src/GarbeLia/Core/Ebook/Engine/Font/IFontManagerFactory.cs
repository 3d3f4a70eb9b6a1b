/*
 * Supplies the font manager; like the font-list factory, it takes no id.
 */
namespace GarbeLia.Core.Ebook.Engine.Font
{
    public interface IFontManagerFactory
    {
        IFontManager Get();
    }
}
