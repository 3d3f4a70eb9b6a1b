/*
 * Font collection kinds with fixed values 0 to 6, passed to and returned by
 * IFontList.SetFontCollectionType.
 */
namespace GarbeLia.Core.Ebook.Engine.Font
{
    public enum FONT_TYPE
    {
        YUMIN = 0,
        YUGOTHIC = 1,
        IPAEXMIN = 2,
        IPAEXGOTHIC = 3,
        SYSTEM = 4,
        YUOTHERS = 5,
        Previous = 6,
    }
}
