/*
 * Maps the XML body of a book detail reply onto nested objects for XmlSerializer. A program
 * element holds one book's metadata: title, authors, publisher and genre each come as element text
 * plus attributes, and one item element lists the book's files by format. Every nested class
 * carries its own XmlType name, so it does not clash with the sync DTO classes that share simple
 * names such as Title or Author. The page count is the one value converted by hand, through a
 * string property, so that a blank element becomes null instead of failing to parse.
 */
using System.Xml;
using System.Xml.Serialization;

namespace GarbeLia.Core.DataAccess.Service.DTO
{
    /// <summary>
    /// 書誌詳細情報を設定するオブジェクトクラス
    /// </summary>
    public class RestItemDetailDto
    {
        /// <summary>
        /// The single program element of the body; it stays null when the element is missing, so
        /// callers check it before reading any detail.
        /// </summary>
        [XmlElement("program")]
        public Program program { get; set; }
        #region サブクラス

        /// <summary>
        /// Attributes give the program's identity and type, and child elements give its metadata;
        /// the XmlType name keeps this type distinct from other nested classes with the same simple
        /// name in one serializer.
        /// </summary>
        [XmlType("RestItemDetailProgram")]
        public class Program
        {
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
            /// プログラム種別がコミック（1コンテンツ＝1書籍）（""）の場合、書籍IDと同じ番号になる。
            /// プログラム種別がテキスト、コミック（1コンテンツ＝1巻）の場合、
            /// 書籍IDにとは違うISBN番号になることがある（"978-4840100846"）。
            /// 存在しない場合はブランク。
            /// </summary>
            [XmlElement("baseisbn",IsNullable=true)]
            public string baseisbn { get; set; }


            /// <summary>
            /// タイトルの属性情報。
            /// ルビタグがついている場合はその内容も含めます。
            /// またlangタグ等のタグが付いている場合もタグはそのままに、
            /// その内容も含めて以下タグ内に記述。
            /// </summary>
            [XmlElement("title")]
            public Title title { get; set; }

            /// <summary>
            /// テキストの場合、巻数不明の場合ブランク、
            /// コミックの場合巻数が入ります。
            /// </summary>
            [XmlElement("series")]
            public string series { get; set; }

            /// <summary>
            /// 原題。
            /// </summary>
            [XmlElement("translationOfTitle",IsNullable=true)]
            public string translationOfTitle { get; set; }

            /// <summary>
            /// 本の裏表紙に書いてある本の内容を表す紹介文等。
            /// 内容見本画像がある場合は、descriptionに含まれている。
            /// </summary>
            [XmlElement("description",IsNullable=true)]
            public string description { get; set; }

            /// <summary>
            /// 作者の属性情報。ルビタグがついている場合はその内容も含める。
            /// またlangタグ等のタグが付いている場合もタグはそのままに、
            /// その内容も含めて以下タグ内に記述。
            /// </summary>
            [XmlElement("author", IsNullable = true)]
            public Author[] authors { get; set; }

            /// <summary>
            /// 出版社の属性情報。ルビタグがついている場合はその内容も含める。
            /// またlangタグ等のタグが付いている場合もタグはそのままに、
            /// その内容も含めて以下タグ内に記述。
            /// </summary>
            [XmlElement("publisher")]
            public Publisher publisher { get; set; }

            /// <summary>
            /// YYYY-MM-DD形式。
            /// （2012-08-22）
            /// </summary>
            [XmlElement("publicationDate")]
            public string publicationDate { get; set; }

            /// <summary>
            /// サムネイル画像情報。
            /// サムネイル画像がない場合はブランクにての返却となります。
            /// 
            /// <item>
            /// サーバー上の書籍画像パス。
            /// </item>
            /// </summary>
            [XmlElement("thumbnail",IsNullable=true)]
            public string thumbnail { get; set; }

            /// <summary>
            /// ジャンルの属性情報。
            /// ルビタグがついている場合はその内容も含めています。
            /// またlangタグ等のタグが付いている場合もタグはそのままに、
            /// その内容も含めて以下タグ内に記述。
            /// </summary>
            [XmlElement("genre")]
            public Genre genre { get; set; }

            /// <summary>
            /// 本のページ数
            /// 数値の入っていない場合はブランクにての返却となります。
            /// </summary>
            [XmlIgnore]
            public int? numberOfPages { get; set; }

            /// <summary>
            /// numberOfPages要素の文字列表現（ブランクの場合はnull）
            /// </summary>
            [XmlElement("numberOfPages",IsNullable=true)]
            public string numberOfPagesText
            {
                // Writes the count through XmlConvert in invariant form, so 312 becomes "312";
                // with no count it returns null, which the IsNullable element writes as a nil
                // element.
                get { return numberOfPages.HasValue ? XmlConvert.ToString(numberOfPages.Value) : null; }
                // Blank or whitespace-only text such as "" or "  " sets the count to null;
                // otherwise the trimmed text must be an integer, so " 312 " gives 312, while text
                // such as "abc" or a value beyond int range makes XmlConvert throw.
                set { numberOfPages = string.IsNullOrWhiteSpace(value) ? (int?)null : XmlConvert.ToInt32(value.Trim()); }
            }

            /// <summary>
            /// 日本十進分類記号の情報。（日本十進分類法：NDC）
            /// 記号の入っていない場合はブランク
            /// </summary>
            [XmlElement("ndc",IsNullable=true)]
            public string ndc { get; set; }

            /// <summary>
            /// The one item element of the program, with its kind, file paths, size and device
            /// data; null when the program has no item element.
            /// </summary>
            [XmlElement("item")]
            public Item item { get; set; }

            #region サブクラス
            /// <summary>
            /// The title element's text becomes name and its kana attribute becomes the reading;
            /// the XmlType name separates it from the sync DTO's title type with the same members.
            /// </summary>
            [XmlType("RestItemDetailTitle")]
            public class Title
            {
                /// <summary>
                /// Filled from the text content of the title element, not from a child element.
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
            /// One object per author element; authors is declared with XmlElement rather than
            /// XmlArray, so repeated author elements sit directly under program with no wrapper
            /// element.
            /// </summary>
            [XmlType("RestItemDetailAuthor")]
            public class Author
            {
                /// <summary>
                /// Filled from the author element's text content.
                /// </summary>
                [XmlText]
                public string name { get; set; }

                [XmlAttribute("kana")]
                public string kana { get; set; }
            }

            /// <summary>
            /// The publisher element's text is the name, and publisherId and kana come from
            /// attributes; a missing attribute leaves its property null.
            /// </summary>
            [XmlType("RestItemDetailPublisher")]
            public class Publisher
            {
                /// <summary>
                /// Filled from the publisher element's text content.
                /// </summary>
                [XmlText]
                public string name { get; set; }

                /// <summary>
                /// Identifier of the publisher, read from an attribute rather than a child element.
                /// </summary>
                [XmlAttribute("publisherId")]
                public string publisherId { get; set; }

                [XmlAttribute("kana")]
                public string kana { get; set; }
            }

            /// <summary>
            /// Same shape as Publisher: the text is the genre name, with genreId and kana taken
            /// from attributes.
            /// </summary>
            [XmlType("RestItemDetailGenre")]
            public class Genre
            {
                [XmlText]
                public string name { get; set; }

                [XmlAttribute("genreId")]
                public string genreId { get; set; }

                [XmlAttribute("kana")]
                public string kana { get; set; }
            }

            /// <summary>
            /// itemId and itemType are attributes; fileUrl, reviewId and orderId are repeated
            /// elements with no wrapper; deviceTypeCode and iapFlag are value types, so their text
            /// must parse as numbers and a missing element leaves 0.
            /// </summary>
            [XmlType("RestItemDetailItem")]
            public class Item
            {
                /// <summary>
                /// アイテムID
                /// 0：書籍本体
                /// 1：体験版
                /// 2：巻順ファイル
                /// 99：カバー
                /// 
                /// 他
                /// </summary>
                [XmlAttribute("itemId")]
                public string itemId { get; set; }

                /// <summary>
                /// アイテム種別
                /// <item>
                /// "iba"：専用アプリ専用の書籍
                /// </item>
                /// </summary>
                [XmlAttribute("itemType")]
                public string itemType { get; set; }

                /// <summary>
                /// ファイルのパス
                /// 例）
                /// <item>
                /// HTMLファイル
                /// /usr/books/4534/BK2XM1054302NH/Data
                /// </item>
                /// <item>
                /// PDFファイル
                /// /usr/books/1715/BK2XM1171519NH/BK2XM1171519NH.pdf
                /// </item>
                /// <item>
                /// EPUBファイル
                /// /usr/books/4779/BK2XM3003827NH/BK2XM3003827NH.epub
                /// </item>
                /// <item>
                /// 他
                /// </item>
                /// </summary>
                [XmlElement("fileUrl", IsNullable = true)]
                public FileUrl[] fileUrl { get; set; }

                /// <summary>
                /// ファイルのバイト数
                /// 
                /// HTMLファイルの場合がありますが、払出時にはHTMLファイルのトップは免費閲覧ページになるので、
                /// 全体読込むにはこのバイト数の公開サーバーにアクセスしてください。
                /// ("1"→1バイト を意味します)
                /// </summary>
                [XmlElement("size",IsNullable=true)]
                public string size { get; set; }

                /// <summary>
                /// レビューID
                /// コンテンツが書評である場合に、情報が入っている。
                /// </summary>
                [XmlElement("reviewId",IsNullable=true)]
                public string[] reviewId { get; set; }

                /// <summary>
                /// 注文ID
                /// 書籍本体で、出版社注文あるいはオンデマンド作成した際に
                /// 情報が入っている。
                /// </summary>
                [XmlElement("orderId",IsNullable=true)]
                public string[] orderId { get; set; }

                /// <summary>
                /// 販売種別ごとのデバイス対応コード
                /// </summary>
                [XmlElement("deviceTypeCode")]
                public ulong deviceTypeCode { get; set; }

                /// <summary>
                /// IAPフラグ
                /// 0:IAP非対応
                /// 1:IAP対応
                /// </summary>
                [XmlElement("iapFlag")]
                public short iapFlag { get; set; }

                #region サブクラス
                /// <summary>
                /// One fileUrl element per available format: its text is the path and its
                /// attributes give format, version and size, so a caller chooses an entry by
                /// formatId.
                /// </summary>
                [XmlType("RestItemDetailFileUrl")]
                public class FileUrl
                {
                    /// <summary>
                    /// The file path, taken from the element text; fileSize is a long attribute,
                    /// which must be an integer when present and is 0 when absent.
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
            #endregion
        }
        #endregion
    }
}
