/*
 * Returns a new DefaultFontList on each call.
 */
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.Font;

public sealed class FontListFactory : IFontListFactory
{

    public IFontList Get()
    {
        return new DefaultFontList();
    }

}
