using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace GarbeLia.Core.App.Ebook.IBE
{
    /// <summary>
    /// The viewer's copy of the book container class is not in the tree; the sync host (016) holds
    /// the full one. This one has the members the viewer calls, under the viewer's names, for a
    /// book packed as a zip, read through DotNetZip as 016 reads it. 016's scan of the encrypted
    /// container is not repeated here: the viewer's reader reaches it only past a hidden extension.
    /// </summary>
    internal sealed class IbeFile : IDisposable
    {
        private List<IbeZipReaderEntryInfo> _entryList = new List<IbeZipReaderEntryInfo>();

        private string _path;

        private string _bookId;

        private ZipFile _compfile;

        private IbeFile(string path, Encoding textEncoding)
        {
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
            {
                throw new FileNotFoundException();
            }
            this._path = path;
            this._compfile = new ZipFile(path, textEncoding);
            foreach (var zipEntry in this._compfile.Entries)
            {
                this._entryList.Add(new IbeZipReaderEntryInfo(zipEntry.FileName, zipEntry));
            }
            // The zip comment holds the book id.
            this._bookId = this._compfile.Comment;
        }

        public static IbeFile Open(string path)
        {
            return new IbeFile(path, Encoding.UTF8);
        }

        public static IbeFile anc(string path)
        {
            return Open(path);
        }

        /// <summary>
        /// The extensions are the ones the reader factory tests for this format.
        /// </summary>
        public static bool IsIbeFile(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }
            string ext = Path.GetExtension(path).ToLower();
            return ext == StringTable.Get(1605470983) || ext == StringTable.Get(1605470984);
        }

        /// <summary>
        /// Book id, the content id the licence is asked for.
        /// </summary>
        public string anf()
        {
            return this._bookId;
        }

        public ICollection<IbeZipReaderEntryInfo> ane()
        {
            return this._entryList;
        }

        /// <summary>
        /// A zip is read whole when opened, so it is never still loading.
        /// </summary>
        public bool bjo()
        {
            return false;
        }

        public IbeZipReaderEntryInfo bjk(string path)
        {
            return this._entryList.FirstOrDefault(e => e.aop() == path);
        }

        public bool bjl(string path)
        {
            return this._entryList.Any(e => e.aop() == path);
        }

        public Stream anc(IbeZipReaderEntryInfo info)
        {
            return info.GetZipEntry().OpenReader();
        }

        /// <summary>
        /// Deletes the files kept beside the book for its content.
        /// </summary>
        public void DeleteRelatedFiles()
        {
            ContentSourceFactory.CreateContentSource(this._entryList.Select(e => e.aop())).SetValue(this._path);
        }

        public void Dispose()
        {
            if (this._compfile != null)
            {
                this._compfile.Dispose();
                this._compfile = null;
            }
        }
    }

    internal sealed class IbeZipReaderEntryInfo
    {
        private string _fileName;

        private ZipEntry _entry;

        public IbeZipReaderEntryInfo(string fileName, ZipEntry entry)
        {
            this._fileName = fileName;
            this._entry = entry;
        }

        public string aop()
        {
            return this._fileName;
        }

        public ZipEntry GetZipEntry()
        {
            return this._entry;
        }
    }
}
