/*
 * Font manager that looks in the book's fonts first and then in a cached default manager. Families
 * that DefaultFontList marks as original are decrypted from resources in the assembly that holds
 * MyResources. For a known family, a stream request returns either that AES-decrypted resource or
 * the base lookup alone. Unknown families fall back to DefaultFontManager when the base finds
 * nothing.
 */
using System;
using System.Collections.Generic;
using GarbeLia.Core.Ebook.Engine.Font;
using System.IO;
using System.Reflection;
using GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer;
using GarbeLia.Two.CustomResources;
using System.Security.Cryptography;

/// <summary>
/// 独自フォントを含めたFontManager
/// </summary>
public sealed class EmbeddedFontManager : EmbeddedFontManagerBase
{
    // 文章構成用暗号化Key
    private byte[] GamenCVecter = {
                                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                };
    /// <summary>
    /// 32-byte AES key, used together with the 16-byte IV field above to decrypt original fonts.
    /// </summary>
    private byte[] GamenCKey = {
                             0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                             0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                             0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                             0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
                             };

    /// <summary>
    /// デフォルトフォントキャッシュするため
    /// </summary>
    private DefaultFontManager DefaultFontManager = new DefaultFontManager();

    /// <summary>
    /// ブックフォント内にフォントが見つからなければ
    /// デフォルトから探しに行く。
    /// </summary>
    /// <param name="f"></param>
    /// <returns></returns>
    public override FontUtil GetFontUtil(FontCollection.FontWithStyle f)
    {
        // Null from the base lookup means the book has no matching font, so the cached default
        // manager is asked instead.
        FontUtil ret = base.GetFontUtil(f);
        if (ret == null)
        {
            ret = DefaultFontManager.GetFontUtil(f);
        }
        return ret;
    }

    /// <summary>
    /// ブックフォント内にフォントが見つからなければ
    /// デフォルトから探しに行く。
    /// </summary>
    /// <param name="fontWithStyle"></param>
    /// <returns></returns>
    public override Stream GetFontStream(FontCollection.FontWithStyle fontWithStyle)
    {

        // Example: YuGothic is listed with false, so it gets the base lookup with no default
        // fallback. A family missing from the list tries the base and then DefaultFontManager.
        bool IsOriginal = false;

        // フォントリストにヒットすれば
        if (DefaultFontList.TryGetKnownFont(fontWithStyle.FamilyName, out IsOriginal))
        {
            // オリジナルフォントであれば
            if (IsOriginal)
            {
                return GetOriginalFont(fontWithStyle);
            }
            return base.GetFontStream(fontWithStyle);
        }
        else
        {
            Stream ret = base.GetFontStream(fontWithStyle);
            if (ret == null)
            {
                ret = DefaultFontManager.GetFontStream(fontWithStyle);
            }

            return ret;
        }
    }


    /// <summary>
    /// The URI text is used directly as the manifest resource name. Argument and I/O errors become
    /// null, and so does a name with no matching resource.
    /// </summary>
    protected override Stream GetFontStream(Uri fontPath)
    {
        try
        {
            var assembly = Assembly.GetAssembly(typeof(MyResources));
            Stream strm = assembly.GetManifestResourceStream(fontPath.ToString());

            return strm;
        }
        catch (ArgumentException) { }
        catch (IOException) { }
        return null;
    }

    /// <summary>
    /// Resource内にあるオリジナルフォントをStreamで返します
    /// </summary>
    /// <param name="fontWithStyle"></param>
    /// <returns></returns>
    private Stream GetOriginalFont(FontCollection.FontWithStyle fontWithStyle)
    {

        string encodedFontName;       // フォント名
        UInt32 fileErrorStart;

        ParseFontName(fontWithStyle, out encodedFontName, out fileErrorStart);

        AesManaged aesAlg = new AesManaged();
        aesAlg.IV = GamenCVecter;
        aesAlg.Key = GamenCKey;
        MemoryStream result = new MemoryStream();

        using (Stream sourceStream = Assembly.GetAssembly(typeof(MyResources)).GetManifestResourceStream(encodedFontName))
        using (ICryptoTransform decryptoTransform = aesAlg.CreateDecryptor())
        using (CryptoStream cryptStream = new CryptoStream(sourceStream, decryptoTransform, CryptoStreamMode.Read))
        {
            // The whole decrypted font is copied into memory and rewound to the start. The memory
            // stream lies outside the using blocks, so it stays open and the caller owns it.
            cryptStream.CopyTo(result);
            result.Seek(0, SeekOrigin.Begin);

            return result;
        }
    }

}
