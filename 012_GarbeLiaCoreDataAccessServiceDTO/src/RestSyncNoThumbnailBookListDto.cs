/*
 * Reads the list of books that lack thumbnails: bookList holds repeated bookId elements, each read
 * into a BookId whose text is the book ID and whose programId attribute names the program.
 */
using System.Xml.Serialization;

namespace GarbeLia.Core.DataAccess.Service.DTO
{
    /// <summary>
    /// サムネイルがない書籍一覧取得用オブジェクトクラス
    /// </summary>
    public class RestSyncNoThumbnailBookListDto
    {
        [XmlElement("bookList")]
        public BookList bookList { get; set; }

        #region サブクラス
        [XmlType("RestSyncNoThumbnailBookList")]
        public class BookList
        {
            /// <summary>
            /// The bookId elements sit directly in bookList, with no wrapper element.
            /// </summary>
            [XmlElement("bookId")]
            public BookId[] bookId { get; set; }

            #region サブクラス
            [XmlType("RestSyncNoThumbnailBookListBookId")]
            public class BookId
            {
                /// <summary>
                /// 書籍ID
                /// </summary>
                [XmlText]
                public string bookId { get; set; }

                /// <summary>
                /// プログラムＩｄ
                /// </summary>
                [XmlAttribute("programId")]
                public string programId { get; set; }
            }
            #endregion
        }
        #endregion
    }
}
