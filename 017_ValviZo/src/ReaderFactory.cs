/*
 * Create hands the engine one ZipBookReader per path; that reader keeps the opened ZipFile for its
 * whole life, and every count, entry and stream it gives out is read through that archive, so it
 * works only until Dispose closes the file. Each lookup wraps the archive's ZipEntry in a new
 * Entry object.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using GarbeLia.Core.Ebook.Reader;
using Ionic.Zip;

/// <summary>
/// The readers that the engine asks for (RequestFileReader): a book file is read as a zip archive,
/// with its entry names in UTF-8.
/// </summary>
internal sealed class ReaderFactory : IReaderFactory
{
    /// <summary>
    /// The returned reader owns the open archive, and whoever gets it disposes it.
    /// </summary>
    public IReader Create(string path)
    {
        return new ZipBookReader(path);
    }

    private sealed class ZipBookReader : IReader
    {
        private readonly ZipFile zip;

        public ZipBookReader(string path)
        {
            this.FilePath = path;
            this.zip = new ZipFile(path, Encoding.UTF8);
        }

        public string FilePath { get; private set; }

        public EngineType EngineType { get; set; }

        public int Count { get { return zip.Count; } }

        /// <summary>
        /// The wrappers are made lazily, and afresh on each enumeration.
        /// </summary>
        public IEnumerable<IReaderEntry> Entries { get { return zip.Entries.Select(e => (IReaderEntry)new Entry(e)); } }

        public IReaderEntry this[int index] { get { return new Entry(zip[index]); } }

        public IReaderEntry this[string fileName] { get { return new Entry(zip[fileName]); } }

        public bool ContainsEntry(string fileName) { return zip.ContainsEntry(fileName); }

        /// <summary>The whole archive is there from the start.</summary>
        public bool Progressive { get { return false; } }

        public bool ReadyForRead { get { return true; } }

        /// <summary>
        /// Nothing is loaded in parts, so there is nothing more to fetch here.
        /// </summary>
        public void ReadMore() { }

        public void Dispose() { zip.Dispose(); }

        private sealed class Entry : IReaderEntry
        {
            private readonly ZipEntry entry;

            public Entry(ZipEntry entry) { this.entry = entry; }

            public string FileName { get { return entry.FileName; } }

            /// <summary>
            /// Reads from the reader's archive, so this belongs before the reader's Dispose.
            /// </summary>
            public Stream OpenStream() { return entry.OpenReader(); }
        }
    }
}
