/*
 * Plain data holders that describe one book. BookDetail gathers the title, title reading, series,
 * date, authors, publisher, genre, ISBN, description and file information, and it refers to the
 * EbookFile, Genre and Publisher classes declared beside it. Every property reads and writes a
 * private field directly, with no validation, conversion or change notification. Whatever a caller
 * stores, null included, comes back unchanged. The date, ISBN and version are kept as strings, so
 * any parsing or format check is left to the code that reads them.
 */
using System.Collections.Generic;

namespace GarbeLia.Core.Ebook.Book
{
    /// <summary>
    /// 書籍の詳細情報を保持するクラス。
    /// </summary>
    public class BookDetail
    {
        /// <summary>
        /// Stored as given, with no trimming or null check. The same holds for every field in these
        /// classes.
        /// </summary>
        private string title;

        /// <summary>
        /// 書名。
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// Nothing links this to title, so updating one leaves the other as it was.
        /// </summary>
        private string titleKana;

        /// <summary>
        /// 書名のフリガナ。
        /// </summary>
        public string TitleKana
        {
            get { return titleKana; }
            set { titleKana = value; }
        }

        private string series;

        /// <summary>
        /// シリーズ名。
        /// </summary>
        public string Series
        {
            get { return series; }
            set { series = value; }
        }

        /// <summary>
        /// Kept as a string rather than a date type, so no format is enforced and an empty or
        /// unparseable value is accepted as is.
        /// </summary>
        private string publicationDate;

        /// <summary>
        /// 刊行日/発売日。
        /// </summary>
        public string PublicationDate
        {
            get { return publicationDate; }
            set { publicationDate = value; }
        }

        /// <summary>
        /// The setter keeps the caller's sequence without copying it. A lazy query is re-run on
        /// each enumeration, and later changes to a backing list show through.
        /// </summary>
        private IEnumerable<Author> authors;

        /// <summary>
        /// 著者など。
        /// </summary>
        public IEnumerable<Author> Authors
        {
            get { return authors; }
            set { authors = value; }
        }

        /// <summary>
        /// Null until assigned, so readers must handle a book with no publisher.
        /// </summary>
        private Publisher publisher;

        /// <summary>
        /// 出版社。
        /// </summary>
        public Publisher Publisher
        {
            get { return publisher; }
            set { publisher = value; }
        }

        private Genre genre;

        /// <summary>
        /// ジャンル。
        /// </summary>
        public Genre Genre
        {
            get { return genre; }
            set { genre = value; }
        }

        /// <summary>
        /// Backs the Isbn property. No length or check-digit validation is done, so any string,
        /// including null, is kept.
        /// </summary>
        private string iSBN;

        /// <summary>
        /// ISBN。
        /// </summary>
        public string Isbn
        {
            get { return iSBN; }
            set { iSBN = value; }
        }

        private string description;

        /// <summary>
        /// 説明。
        /// </summary>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Starts null, so code reading FileInfo must allow for a book with no file information.
        /// </summary>
        private EbookFile fileInfo;

        /// <summary>
        /// ファイル情報。
        /// </summary>
        public EbookFile FileInfo
        {
            get { return fileInfo; }
            set { fileInfo = value; }
        }
    }

    /// <summary>
    /// 電子書籍ファイルの情報。
    /// </summary>
    public class EbookFile
    {
        /// <summary>
        /// ファイル形式。
        /// </summary>
        public enum FileFormatType
        {
            /// <summary>
            /// The members have no explicit values, so they number from 0 in order: DotBook is 0,
            /// DotBookComic 1, Xmdf 2, and so on up to Pdf at 6. Reordering or inserting members
            /// changes these numbers.
            /// </summary>
            DotBook,
            DotBookComic,
            /// <summary>
            /// XMDF8/XMDF11
            /// </summary>
            Xmdf,
            /// <summary>
            /// HyCブック
            /// </summary>
            HyC,
            /// <summary>
            /// EPUB(epub2, epub3)
            /// </summary>
            Epub,
            /// <summary>
            /// OMF
            /// </summary>
            Omf,
            /// <summary>
            /// PDF
            /// </summary>
            Pdf
        };

        /// <summary>
        /// A new EbookFile reports DotBook until FileFormat is set, because an unset enum field
        /// holds 0.
        /// </summary>
        private FileFormatType fileFormat;

        /// <summary>
        /// ファイル形式。
        /// </summary>
        public FileFormatType FileFormat
        {
            get { return fileFormat; }
            set { fileFormat = value; }
        }

        /// <summary>
        /// Free-form text. Nothing checks that it fits the chosen FileFormat.
        /// </summary>
        private string fileVersion;

        /// <summary>
        /// バージョン
        /// </summary>
        public string FileVersion
        {
            get { return fileVersion; }
            set { fileVersion = value; }
        }
    }

    /// <summary>
    /// ジャンル。
    /// </summary>
    public class Genre
    {
        /// <summary>
        /// Name and kana are set separately, and nothing keeps them consistent.
        /// </summary>
        private string name;

        /// <summary>
        /// ジャンル名。
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string kana;

        /// <summary>
        /// ジャンル名のフリガナ。
        /// </summary>
        public string Kana
        {
            get { return kana; }
            set { kana = value; }
        }
    }

    /// <summary>
    /// 出版社。
    /// </summary>
    public class Publisher
    {
        /// <summary>
        /// As in Genre, the name and its reading are independent values with no consistency check.
        /// </summary>
        private string name;

        /// <summary>
        /// 出版社名。
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string kana;

        /// <summary>
        /// 出版社名のフリガナ。
        /// </summary>
        public string Kana
        {
            get { return kana; }
            set { kana = value; }
        }
    }
}
