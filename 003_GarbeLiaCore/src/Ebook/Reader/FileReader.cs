/*
 * Presents a single plain file as a reader with exactly one entry, so code written for archives
 * can treat a lone file the same way. The entry opens the file read-only through a 1 MiB buffer
 * and still lets other handles read and write it.
 */
using System.Collections.Generic;
using System.IO;

namespace GarbeLia.Core.Ebook.Reader
{
    public class FileReader : IReader
    {
        private IEnumerable<IReaderEntry> _entries;

        public FileReader(string path)
        {
            this.FilePath = path;
        }

        public string FilePath { get; private set; }

        public EngineType EngineType { get; set; }

        public int Count
        {
            get { return 1; }
        }

        public IEnumerable<IReaderEntry> Entries
        {
            get
            {
                // The one-entry list is built on first access and then reused.
                return _entries ?? (_entries = new List<IReaderEntry>(1) { new FileReaderEntry(this.FilePath) });
            }
        }

        public IReaderEntry this[int index]
        {
            get
            {
                // Only index 0 exists, and each call returns a new entry for the same path.
                if (index != 0) { throw new System.IndexOutOfRangeException(); }
                return new FileReaderEntry(this.FilePath);
            }
        }

        public IReaderEntry this[string fileName]
        {
            get
            {
                if (!ContainsEntry(fileName)) { throw new System.IndexOutOfRangeException(); }
                return new FileReaderEntry(this.FilePath);
            }
        }

        public bool ContainsEntry(string fileName)
        {
            // Compares the file name without its directory and ignores case, so "Book.PDF" matches
            // a path ending in book.pdf.
            if (Path.GetFileName(FilePath).ToLower() == fileName.ToLower()) return true;
            return false;
        }

        public bool Progressive()
        {
            return false;
        }

        public void Dispose()
        {
        }
    }

    class FileReaderEntry : IReaderEntry
    {
        public FileReaderEntry(string path)
        {
            FilePath = path;
        }

        private string FilePath { get; set; }

        public string FileName
        {
            get
            {
                return Path.GetFileName(FilePath);
            }
        }

        public System.IO.Stream OpenStream()
        {
            // FileShare.ReadWrite allows the file to stay open elsewhere while it is read; the
            // caller owns and disposes the returned stream.
            return new BufferedStream(new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), 1048576);
        }
    }
}
