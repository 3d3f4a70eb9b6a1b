/*
 * Base for font managers that supply font data as streams. Subclasses implement the path-based
 * GetFontStream. The public overload first strips any face-index suffix from the family name
 * through ParseFontName, then calls it, turning ArgumentException or IOException into null.
 * FontUtil_Cache is static, so every subclass and instance shares it, and ReleaseCaches disposes
 * every FontUtil in it and empties it.
 */
using GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer;
using System;
using System.Collections.Concurrent;
using System.IO;

namespace GarbeLia.Core.Ebook.Engine.Font
{
    /// <summary>
    /// 「埋め込みフォント」を管理するクラスの基底クラス。
    /// </summary>
    public abstract class EmbeddedFontManagerBase : IFontManager
    {
        /// <summary>
        /// Subclass hook. Of the exceptions it throws, only ArgumentException and IOException are
        /// caught by the public overload.
        /// </summary>
        protected abstract Stream GetFontStream(string fontPath);

        private static ConcurrentDictionary<string, FontUtil> FontUtil_Cache = new ConcurrentDictionary<string, FontUtil>();

        /// <summary>
        /// 指定されたフォントパスに対応する「埋め込みフォント」の Stream を返します。
        /// 存在しなければ null を返します。
        /// </summary>
        /// <param name="font"></param>
        /// <returns></returns>
        public virtual Stream GetFontStream(FontCollection.FontWithStyle font)
        {
            string familyName;
            uint faceIndex;
            // .ttc 用の face_index 指定が残っていればそれを取り除く
            ParseFontName(font, out familyName, out faceIndex);

            // The face index parsed above is not passed on. Exceptions of other types reach the
            // caller.
            try
            {
                return GetFontStream(familyName);
            }
            catch (ArgumentException)
            {
            }
            catch (IOException)
            {
            }

            return null;
        }

        protected EmbeddedFontManagerBase()
        {
        }

        protected void ParseFontName(FontCollection.FontWithStyle font, out string familyName, out uint faceIndex)
        {
            familyName = font.FamilyName;
            faceIndex = 0;

            // .ttc 用の face_index 指定が残っていればそれを取り除く
            {
                // Finds the last occurrence of a separator string loaded from resources. pos > 0
                // means a suffix follows a non-empty name: with the separator at index 5, the text
                // from index 6 is parsed and the name is cut to its first 5 characters.
                int pos = familyName.LastIndexOf(EmbeddedResourceDecoder.LoadString(1296868400));
                if (pos > 0)
                {
                    // If the suffix is not a valid uint, TryParse leaves faceIndex at 0 without
                    // throwing, and font.FaceIndex is not used.
                    uint.TryParse(familyName.Substring(pos + 1), out faceIndex);
                    familyName = familyName.Remove(pos);
                }
                else
                {
                    // With no separator, or one at index 0, the full name is kept and the face
                    // index comes from the font object.
                    faceIndex = font.FaceIndex;
                }
            }
        }

        protected static string CreateFontId(FontCollection.FontWithStyle font)
        {
            // Joins family name, face index and style with the same loaded separator, so fonts
            // that differ only in style get different ids.
            return font.FamilyName + EmbeddedResourceDecoder.LoadString(1296868408) + font.FaceIndex + EmbeddedResourceDecoder.LoadString(1296868408) + font.Style;
        }

        /// <summary>
        /// フォントキャッシュを削除。
        /// </summary> 
        public void ReleaseCaches()
        {
            // The cache is static, so this empties it for every manager, not only this instance.
            foreach (var fontUtil in FontUtil_Cache.Values)
            {
                if (fontUtil != null)
                {
                    fontUtil.Dispose();
                }
            }
            FontUtil_Cache.Clear();
        }
    }
}
