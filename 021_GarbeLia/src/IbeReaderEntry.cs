/*
 * Represents one entry in an IBE book and opens its content. OpenStream reads the entry through
 * the book's IbeFile. For the HyC engine or image file names it decrypts the whole entry into
 * memory with the shared LicenseCipher; otherwise it returns the raw stream unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GarbeLia.Core.Ebook.Reader;
using GarbeLia.Core.App.Ebook.IBE;
using System.Linq;

sealed class IbeReaderEntry : IReaderEntry
{
    IbeBookReader book;
    LicenseCipher ibeFileReader;
    IbeZipReaderEntryInfo ibeEntry;

    public IbeReaderEntry(IbeBookReader book, IbeZipReaderEntryInfo ibeEntry, LicenseCipher ibeFileReader)
    {
        this.book = book;
        this.ibeFileReader = ibeFileReader;
        this.ibeEntry = ibeEntry;
    }

    static List<string> bitmapFormats = new List<string>
    {
        "jpg",
        "jpeg",
        "png",
        "gif",
        "bmp",
        "tif",
        "tiff",
    };

    public string FileName
    {
        get
        {
            return this.ibeEntry.aop();
        }
    }

    /// <summary>
    /// IReaderEntry 개체에서 지정한 엔트리에 대문 스트림을 엽니다.
    /// </summary>
    /// <returns>지정한 엔트리에 대문 스트림입니다.</returns>
    public Stream OpenStream()
    {
        var rs = this.book.GetIbeFile().anc(this.ibeEntry);
        if (this.book.EngineType == EngineType.HyC || bitmapFormats.Any(this.HasExtension))
        {
            // The buffer starts at 1.2 times the raw length, for example 1200 bytes for a
            // 1000-byte entry, and grows as needed. It is rewound before it is returned, and the
            // raw stream is released.
            var ms = new MemoryStream((int)(rs.Length * 1.2));
            this.ibeFileReader.DecryptInto(rs, ms);
            ms.Seek(0, SeekOrigin.Begin);

            rs.Close();
            rs.Dispose();

            return ms;
        }

        return rs;
    }

    private bool HasExtension(string extension)
    {
        // The file name is lower-cased first, so "COVER.JPG" matches "jpg".
        return this.FileName.ToLower().EndsWith(extension);
    }
}
