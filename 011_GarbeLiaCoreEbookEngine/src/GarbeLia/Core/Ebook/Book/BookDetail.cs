/*
 * Bibliographic record returned by the book info storage and managers; every property is freely
 * settable, with no defaults beyond null or zero.
 */
using System.Collections.Generic;

namespace GarbeLia.Core.Ebook.Book
{
    public class BookDetail
    {
        /// <summary>
        /// This enum differs from EbookFile.FileFormatType: it has no Pdf or Unknown and lists HyC
        /// last. Converting between them by number changes meaning; for example, Epub is 3 here and
        /// 4 there.
        /// </summary>
        public enum FileFormatType
        {
            DotBook,
            DotBookComic,
            Xmdf,
            Epub,
            Omf,
            HyC
        };

        public string Title { get; set; }

        public string TitleKana { get; set; }

        public string Series { get; set; }

        public string PublicationDate { get; set; }

        public IEnumerable<Author> Authors { get; set; }

        public Publisher Publisher { get; set; }

        public Genre Genre { get; set; }

        public string Isbn { get; set; }

        public string Description { get; set; }

        public EbookFile FileInfo { get; set; }
    }
}
