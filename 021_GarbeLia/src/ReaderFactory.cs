/*
 * Chooses a reader for a path. Two table suffixes, matched case-insensitively, get an
 * IbeBookReader. Any other path gets a ZipReader, or a FileReader if the zip reader's constructor
 * throws.
 */
using System;
using System.Text;
using GarbeLia.Core.Ebook.Reader;

internal sealed class ReaderFactory : IReaderFactory
{
    public ReaderFactory()
    {
    }

    public IReader Create(string path)
    {
        if (path.ToLower().EndsWith(StringTable.Get(1605470983)) || path.ToLower().EndsWith(StringTable.Get(1605470984)))
        {
            return new IbeBookReader(path, Encoding.UTF8);
        }
        try
        {
            return new ZipReader(path, Encoding.UTF8);
        }
        catch (Exception)
        {
        }
        return new FileReader(path);
    }
}
