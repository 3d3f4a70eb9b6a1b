using System.IO;
using GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer;

namespace GarbeLia.Core.Ebook.Engine.Font
{
    /// <summary>
    /// FontManagerインターフェース.
    /// </summary>
    public interface IFontManager
    {
        /// <summary>
        /// FontUtilを取得する.
        /// </summary>
        /// <param name="font">フォント情報</param>
        /// <returns>FontUtil</returns>
        FontUtil GetFontUtil(FontCollection.FontWithStyle font);

        /// <summary>
        /// フォントファイルを取得し、Streamで返す.
        /// </summary>
        /// <param name="font">フォント情報</param>
        /// <returns>Stream</returns>
        Stream GetFontStream(FontCollection.FontWithStyle font);

        /// <summary>
        /// IFontManagerで保持しているフォントを解放する
        /// </summary>
        void ReleaseCaches();
    }
}
