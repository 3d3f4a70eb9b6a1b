/*
 * Format and version of a book file. An unset FileFormat reads as DotBook, because that member is
 * 0.
 */
namespace GarbeLia.Core.Ebook.Book
{
    public class EbookFile
    {
        public enum FileFormatType
        {
            DotBook,
            DotBookComic,
            Xmdf,
            HyC,
            Epub,
            Omf,
            Pdf,
            Unknown
        }

        public FileFormatType FileFormat { get; set; }

        public string FileVersion { get; set; }
    }
}
