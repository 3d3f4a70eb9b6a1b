using System;
using System.Linq;
using Ionic.Zip;

namespace GarbeLia.Core.App.Ebook.IBE
{
    /// <summary>
    /// A zip that holds an .ibe book. The e-book reader unpacks that book into its temp folder
    /// under the entry's name, which MimeType gives.
    /// </summary>
    internal sealed class IbeFile : IDisposable
    {
        private readonly ZipFile _zip;

        private IbeFile(ZipFile zip)
        {
            this._zip = zip;
            ZipEntry book = zip.Entries.FirstOrDefault(x => x.FileName.ToLower().EndsWith(".ibe"));
            this.MimeType = book == null ? null : System.IO.Path.GetFileName(book.FileName);
        }

        public string MimeType { get; private set; }

        public static IbeFile Open(string path)
        {
            try
            {
                return new IbeFile(ZipFile.Read(path));
            }
            catch (ZipException ex)
            {
                throw new IbeException(ex.Message, ex);
            }
        }

        public void Dispose()
        {
            this._zip.Dispose();
        }
    }

    internal sealed class IbeException : Exception
    {
        public IbeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
