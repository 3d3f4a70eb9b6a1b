/*
 * Exposes a ZIP archive, opened with the given text encoding, as a reader whose entries wrap the
 * archive's own entries.
 */
using System.Collections.Generic;
using System.Linq;
using Ionic.Zip;

namespace GarbeLia.Core.Ebook.Reader
{
    public class ZipReader : IReader
    {
        private IEnumerable<IReaderEntry> _entries;

        public ZipReader(string path, System.Text.Encoding encoding)
        {
            this.FilePath = path;
            this.Zip = new ZipFile(path, encoding);
        }

        private ZipFile Zip { get; set; }

        public string FilePath { get; private set; }

        public EngineType EngineType { get; set; }

        public int Count
        {
            get { return Zip.Count; }
        }

        public IEnumerable<IReaderEntry> Entries
        {
            get
            {
                // The cached query is deferred, so each enumeration creates new entry wrappers
                // over Zip.Entries.
                return _entries ?? (_entries = (from e in Zip.Entries select new ZipReaderEntry(e)));
            }
        }

        public IReaderEntry this[int index]
        {
            get { return new ZipReaderEntry(Zip[index]); }
        }

        public IReaderEntry this[string fileName]
        {
            // Lookup by name uses the archive's own indexer, and each call wraps the result in a
            // new object.
            get { return new ZipReaderEntry(Zip[fileName]); }
        }

        public bool ContainsEntry(string fileName)
        {
            return Zip.ContainsEntry(fileName);
        }

        public bool Progressive()
        {
            return false;
        }

        public void Dispose()
        {
            // Disposing the reader disposes the archive opened in the constructor.
            if (Zip != null)
                Zip.Dispose();
        }
    }

    class ZipReaderEntry : IReaderEntry
    {
        public ZipReaderEntry(ZipEntry entry)
        {
            Entry = entry;
        }

        private ZipEntry Entry { get; set; }

        public string FileName
        {
            get { return Entry.FileName; }
        }

        public System.IO.Stream OpenStream()
        {
            // Returns a decompressing stream that the caller must dispose.
            return Entry.OpenReader();
        }

    }
}
