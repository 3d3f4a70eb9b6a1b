using System.Collections.Generic;
using GarbeLia.Core.Ebook.Engine.Font;

public sealed partial class DefaultFontList
{
    /// <summary>
    /// The font sets the viewer offers: one on each family of fontEnabledMap.
    /// </summary>
    static class FontCollectionFactory
    {
        public static readonly List<FontCollection> AllList = new List<FontCollection>
        {
            Create("YuMincho"),
            Create("YuGothic"),
        };

        static FontCollection Create(string familyName)
        {
            return new FontCollection
            {
                Name = familyName,
                Normal = new FontCollection.FontWithStyle { FamilyName = familyName },
                Mincho = new FontCollection.FontWithStyle { FamilyName = "YuMincho" },
                Gothic = new FontCollection.FontWithStyle { FamilyName = "YuGothic" },
            };
        }
    }

    /// <summary>
    /// A Yu Mincho or Yu Gothic request takes that set only; any other type takes every set.
    /// </summary>
    static bool HasProperFontType(FontCollection f, FONT_TYPE type)
    {
        switch (type)
        {
            case FONT_TYPE.YUMIN:
                return f.Name == "YuMincho";
            case FONT_TYPE.YUGOTHIC:
                return f.Name == "YuGothic";
            default:
                return true;
        }
    }
}
