/*
 * Lists the available font sets, names the initial set and returns the current one.
 */
namespace GarbeLia.Core.Ebook.Engine.Font
{
    // (zh) Lexer等に渡すデータは全部パス名 ※nativeから見てよくわからん型にはしないで、さらっと受け渡す予定
    public interface IFontList
    {
        string GetInitialFontsetName();
        /// <summary>
        /// The collection type is passed in as a string rather than an enum value, and a string is
        /// returned.
        /// </summary>
        string SetFontCollectionType(string fontIDenumToStr);
        FontCollection GetCurrentFontset();
        System.Collections.Generic.IEnumerable<FontCollection> GetFontsetList();
    }
}
