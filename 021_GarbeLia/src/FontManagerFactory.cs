/*
 * Creates a new EmbeddedFontManager per call, each with its own default-font cache.
 */
using GarbeLia.Core.Ebook.Engine.Font;

public sealed class FontManagerFactory : IFontManagerFactory
{

    public IFontManager Get()
    {
        return  new EmbeddedFontManager();
    }

}
