/*
 * Carries book sync data. The download body is a bookList with a total, a next value for the
 * following page and repeated book elements. Each Book combines the bibliographic fields also
 * found in the item detail reply with shelf placement, revision, purchase and encryption state,
 * and rental and redownload limits. RestSyncSingleBookDto reads one Book under a program element,
 * and RestSyncBookUploadDto sends Books back under a bookList root, so all three share one Book
 * shape. Here numberOfPages is read directly as int?, so only a missing or nil element gives null
 * and any other text must parse as an integer.
 */
using System.Xml.Serialization;

namespace GarbeLia.Core.DataAccess.Service.DTO
{
    /// <summary>
    /// 本同期用オブジェクトクラス
    /// </summary>
    public class RestSyncBookDto
    {
        /// <summary>
        /// The single bookList element of the download body; null when the element is missing.
        /// </summary>
        [XmlElement("bookList")]
        public BookList bookList { get; set; }

        #region サブクラス

        /// <summary>
        /// One page of sync results. next carries the data for requesting the following page, and
        /// book elements sit directly in bookList; total is a short, so a count above 32767 cannot
        /// be deserialized.
        /// </summary>
        [XmlType("RestSyncBookList")]
        public class BookList
        {
            /// <summary>
            /// 件数
            /// </summary>
            [XmlElement("total")]
            public short total { get; set; }

            /// <summary>
            /// 次ページへの遷移データ
            /// </summary>
           [XmlElement("next")]
            public string next { get; set; }

            /// <summary>
            /// 本データ
            /// </summary>
            [XmlElement("book")]
            public Book[] book { get; set; }

            #region サブクラス
            /// <summary>
            /// 本情報を設定するオブジェクトクラス
            /// </summary>
            [XmlType("RestSyncBook")]
            public class Book
            {
                /// <summary>
                /// 書籍ID
                /// </summary>
                [XmlAttribute("bookId")]
                public string bookId { get; set; }

                /// <summary>
                /// プログラムID
                /// </summary>
                [XmlAttribute("programId")]
                public string programId { get; set; }

                /// <summary>
                /// プログラム種別
                /// 0：テキスト
                /// 1：コミック（1コンテンツ＝1書籍）
                /// </summary>
                [XmlAttribute("programType")]
                public short programType { get; set; }

                /// <summary>
                /// 書籍本体のISBN番号。
                /// プログラム種別がコミック（1コンテンツ＝1書籍）の場合、
                /// 書籍IDと同じ番号になる。
                /// プログラム種別がテキスト、コミック（1コンテンツ＝1巻）の場合、
                /// 書籍IDとは違うISBN番号になることがある。
                /// 存在しない場合はブランク。
                /// </summary>
                [XmlElement("baseisbn",IsNullable=true)]
                public string baseisbn { get; set; }

                /// <summary>
                /// タイトル
                /// </summary>
                [XmlElement("title")]
                public Title title { get; set; }

                /// <summary>
                /// 本の裏表紙に書いてある本の内容を表す紹介文等
                /// </summary>
                [XmlElement("description",IsNullable=true)]
                public string description { get; set; }

                /// <summary>
                /// 作者の属性情報。ルビタグがついている場合はその内容も含める
                /// </summary>
                [XmlElement("author", IsNullable = true)]
                public Author[] authors { get; set; }

                /// <summary>
                /// 出版社の属性情報。ルビタグがついている場合はその内容も含める
                /// </summary>
                [XmlElement("publisher")]
                public Publisher publisher { get; set; }

                /// <summary>
                /// YYYY-MM-DD形式
                /// </summary>
                [XmlElement("publicationDate")]
                public string publicationDate { get; set; }

                /// <summary>
                /// サムネイル画像
                /// </summary>
                [XmlElement("thumbnail",IsNullable=true)]
                public string thumbnail { get; set; }

                /// <summary>
                /// ジャンルの属性情報。ルビタグがついている場合はその内容も含める
                /// </summary>
                [XmlElement("genre")]
                public Genre genre { get; set; }

                /// <summary>
                /// 本のページ数
                /// </summary>
                [XmlElement("numberOfPages",IsNullable=true)]
                public int? numberOfPages { get; set; }

                /// <summary>
                /// The item element with file paths, size, device code and purchasing device type;
                /// null when the book element has no item.
                /// </summary>
                [XmlElement("item")]
                public Item item { get; set; }

                /// <summary>
                /// 本棚ID
                /// </summary>
                [XmlElement("shelfId")]
                public string shelfId { get; set; }

                /// <summary>
                /// 本棚での本の位置
                /// </summary>
                [XmlElement("shelfPosition")]
                public long shelfPosition { get; set; }

                /// <summary>
                /// 画面右側の本を表示させるかどうか
                /// </summary>
                [XmlElement("viewMode")]
                public short viewMode { get; set; }

                /// <summary>
                /// リビジョン(バッチや他端末利用時に更新された場合に+1される)
                /// </summary>
                [XmlElement("rev")]
                public long rev { get; set; }

                /// <summary>
                /// 最終更新日
                /// </summary>
                [XmlElement("lastUpdate")]
                public long lastUpdate { get; set; }

                /// <summary>
                /// 購入状態
                /// </summary>
                [XmlElement("contentType")]
                public short contentType { get; set; }

                /// <summary>
                /// 暗号化ファイルかどうかのフラグ
                /// 0：暗号化しない
                /// 1：暗号化する
                /// </summary>
                [XmlElement("encryptFlag")]
                public short? encryptFlag { get; set; }

                /// <summary>
                /// ダウンロード日
                /// </summary>
                [XmlElement("cdate")]
                public long cdate { get; set; }

                /// <summary>
                /// m/d:再ダウンロード可能な球面となった. n/a:まだ再ダウンロード可能でない
                /// </summary>
                [XmlElement("delete")]
                public string delete { get; set; }

                /// <summary>
                /// リミット情報
                /// </summary>
                [XmlElement("availableLimit")]
                public AvailableLimit availableLimit { get; set; }

                #region サブクラス
                /// <summary>
                /// The element text is the title and the kana attribute its reading; the XmlType
                /// name RestSyncBookTitle keeps it apart from the item detail title type, which has
                /// the same members.
                /// </summary>
                [XmlType("RestSyncBookTitle")]
                public class Title
                {
                    /// <summary>
                    /// Filled from the title element's text content, not from a child element.
                    /// </summary>
                    [XmlText]
                    public string name { get; set; }

                    /// <summary>
                    /// The reading of the title; null when the kana attribute is missing.
                    /// </summary>
                    [XmlAttribute("kana")]
                    public string kana { get; set; }
                }

                /// <summary>
                /// One object per author element; authors is a flat array, so author elements
                /// appear directly under book with no wrapper element.
                /// </summary>
                [XmlType("RestSyncBookAuthor")]
                public class Author
                {
                    /// <summary>
                    /// Filled from the author element's text content.
                    /// </summary>
                    [XmlText]
                    public string name { get; set; }

                    /// <summary>
                    /// The reading of the author's name; null when the attribute is missing.
                    /// </summary>
                    [XmlAttribute("kana")]
                    public string kana { get; set; }
                }

                /// <summary>
                /// The text is the publisher name, and publisherId and kana come from attributes of
                /// the same element.
                /// </summary>
                [XmlType("RestSyncBookPublisher")]
                public class Publisher
                {
                    /// <summary>
                    /// Filled from the publisher element's text content.
                    /// </summary>
                    [XmlText]
                    public string name { get; set; }

                    /// <summary>
                    /// Publisher identifier, read from an attribute rather than a child element.
                    /// </summary>
                    [XmlAttribute("publisherId")]
                    public string publisherId { get; set; }

                    /// <summary>
                    /// The reading of the publisher name; null when the attribute is missing.
                    /// </summary>
                    [XmlAttribute("kana")]
                    public string kana { get; set; }
                }

                /// <summary>
                /// Same shape as Publisher: the text is the genre name, with genreId and kana taken
                /// from attributes.
                /// </summary>
                [XmlType("RestSyncBookGenre")]
                public class Genre
                {
                    /// <summary>
                    /// Filled from the genre element's text content.
                    /// </summary>
                    [XmlText]
                    public string name { get; set; }

                    /// <summary>
                    /// Genre identifier, read from an attribute.
                    /// </summary>
                    [XmlAttribute("genreId")]
                    public string genreId { get; set; }

                    /// <summary>
                    /// The reading of the genre name; null when the attribute is missing.
                    /// </summary>
                    [XmlAttribute("kana")]
                    public string kana { get; set; }
                }

                /// <summary>
                /// Unlike the item detail Item, reviewId and orderId here are single strings rather
                /// than arrays, and purchaseDeviceType is nullable; deviceTypeCode is a ulong, so
                /// it is 0 when its element is absent.
                /// </summary>
                [XmlType("RestSyncBookItem")]
                public class Item
                {
                    /// <summary>
                    /// アイテムID
                    /// 0：書籍本体
                    /// 1：体験版
                    /// 2：巻順ファイル
                    /// 99：カバー
                    /// </summary>
                    [XmlAttribute("itemId")]
                    public string itemId { get; set; }

                    /// <summary>
                    /// アイテム種別
                    /// """：書籍本体
                    /// "exm"：体験版
                    /// </summary>
                    [XmlAttribute("itemType")]
                    public string itemType { get; set; }

                    /// <summary>
                    /// ファイルのパス
                    /// 例）
                    /// ・HTMLファイル
                    /// 　　/usr/books/4534/BK2XM1054302NH/Data
                    /// ・PDFファイル
                    /// 　　/usr/books/1715/BK2XM1171519NH/BK2XM1171519NH.pdf
                    /// ・EPUBファイル
                    /// 　　/usr/books/4779/BK2XM3003827NH/BK2XM3003827NH.epub
                    /// </summary>
           [XmlElement("fileUrl", IsNullable = true)]
                    public FileUrl[] fileUrl { get; set; }

                    /// <summary>
                    /// ファイルのバイト数
                    /// HTMLファイルの場合がありますが、払出時にはHTMLファイルのトップは免費閲覧ページになるので、
                    /// 全体読込むにはこのバイト数の公開サーバーにアクセスしてください。
                    /// </summary>
                    [XmlElement("size", IsNullable = true)]
                    public string size { get; set; }

                    /// <summary>
                    /// レビューID
                    /// コンテンツが書評である場合に、情報が入っている。
                    /// </summary>
                    [XmlElement("reviewId",IsNullable=true)]
                    public string reviewId { get; set; }

                    /// <summary>
                    /// 注文ID
                    /// 書籍本体で、出版社注文あるいはオンデマンド作成した際に情報が入っている。
                    /// </summary>
                    [XmlElement("orderId",IsNullable=true)]
                    public string orderId { get; set; }

                    /// <summary>
                    /// 販売種別ごとのデバイス対応コード
                    /// </summary>
                    [XmlElement("deviceTypeCode")]
                    public ulong deviceTypeCode { get; set; }

                    /// <summary>
                    /// 購入した端末種別
                    /// 1：PC
                    /// 2：モバイル
                    /// </summary>
                    [XmlElement("purchaseDeviceType",IsNullable=true)]
                    public short? purchaseDeviceType { get; set; }


                    #region サブクラス
                    /// <summary>
                    /// One fileUrl element per format, with the same shape as the item detail
                    /// FileUrl; a caller chooses an entry by formatId.
                    /// </summary>
                    [XmlType("RestSyncBookFileUrl")]
                    public class FileUrl
                    {
                        /// <summary>
                        /// The file path from the element text; the fileSize attribute must be an
                        /// integer when present and is 0 when absent.
                        /// </summary>
                        [XmlText]
                        public string url { get; set; }

                        /// <summary>
                        /// コンテント形式（epub, pdf, html4mac, html4, html3,html3r, html2chBE, html2chW5等）
                        /// </summary>
                        [XmlAttribute("formatId")]
                        public string formatId { get; set; }

                        /// <summary>
                        /// コンテント形式バージョン（1.0等）
                        /// </summary>
                        [XmlAttribute("formatVer")]
                        public string formatVer { get; set; }

                        /// <summary>
                        /// ファイルサイズ
                        /// </summary>
                        [XmlAttribute("fileSize")]
                        public long fileSize { get; set; }
                    }
                    #endregion
                }
                /// <summary>
                /// リミット情報
                /// </summary>
                [XmlType("RestSyncBookAvailableLimit")]
                public class AvailableLimit
                {
                    /// <summary>
                    /// 貸し出しフラグ
                    /// </summary>
                    [XmlElement("rentalFlag")]
                    public short? rentalFlag { get; set; }

                    /// <summary>
                    /// 読込リミットに達したかどうかのフラグ
                    /// </summary>
                    [XmlElement("readingLimitOver")]
                    public short? readingLimitOver { get; set; }

                    /// <summary>
                    /// 残りの読み込み可能時間(秒単位)
                    /// </summary>
                    [XmlElement("readingLimit")]
                    public long? readingLimit { get; set; }

                    /// <summary>
                    /// 読込リミット近いの通知を行ったかのフラグ(未使用)
                    /// </summary>
                    [XmlElement("readingNotificationDate")]
                    public long? readingNotificationDate { get; set; }

                    /// <summary>
                    /// 再ダウンロードリミットに達したかどうかのフラグ
                    /// </summary>
                    [XmlElement("redownloadLimitOver")]
                    public short? redownloadLimitOver { get; set; }

                    /// <summary>
                    /// 残りの再ダウンロード可能時間(秒単位)
                    /// </summary>
                    [XmlElement("redownloadLimit")]
                    public long? redownloadLimit { get; set; }

                    /// <summary>
                    /// 再ダウンロードリミット近いの通知を行ったかのフラグ（未使用）
                    /// </summary>
                    [XmlElement("redownloadNotificationDate")]
                    public long? redownloadNotificationDate { get; set; }
                }
                #endregion

            }
            #endregion
        }
        #endregion
    }
    /// <summary>
    /// シングル本同期用オブジェクトクラス
    /// </summary>
    public class RestSyncSingleBookDto
    {
        /// <summary>
        /// A single-book reply puts the book under a program element and reads it into the same
        /// Book type as the list sync, so shelf, revision and limit fields are filled when present.
        /// </summary>
        [XmlElement("program")]
        public RestSyncBookDto.BookList.Book program { get; set; }
    }

    /// <summary>
    /// 本同期アップロード用オブジェクトクラス
    /// </summary>
    [XmlRoot("bookList")]
    public class RestSyncBookUploadDto
    {
        /// <summary>
        /// The upload root is bookList with book elements directly beneath it; unlike the download
        /// BookList, no total or next is written.
        /// </summary>
        [XmlElement("book")]
        public RestSyncBookDto.BookList.Book[] book { get; set; }
    }
}
