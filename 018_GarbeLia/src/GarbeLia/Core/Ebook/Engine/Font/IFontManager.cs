/*
 * Opens a stream for one styled font and releases cached font data.
 */
using System.IO;

namespace GarbeLia.Core.Ebook.Engine.Font
{
    public interface IFontManager
    {
        Stream GetFontStream(FontCollection.FontWithStyle font);
        // (zh) キャッシュ解放
        void ReleaseCaches();
    }
}
