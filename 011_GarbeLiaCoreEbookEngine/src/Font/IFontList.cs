using System.Collections.Generic;

namespace GarbeLia.Core.Ebook.Engine.Font
{
    /// <summary>
    /// FontCollection列挙
    /// </summary>
    public interface IFontList
    {
        /// <summary>
        /// Font種別の切り替え
        /// </summary>
        /// <param name="newID"> 新しいFontId</param>
        /// <returns> 切り替え前のFontId</returns>
        FONT_TYPE SetFontCollectionType(FONT_TYPE newID);

        /// <summary>
        /// FontCollectionの一覧情報
        /// </summary>
        /// <returns> FontCollection </returns>
        IEnumerable<FontCollection> GetFonts();
    }
}
