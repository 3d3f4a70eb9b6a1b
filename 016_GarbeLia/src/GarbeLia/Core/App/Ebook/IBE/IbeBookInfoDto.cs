/*
 * Maps the XML book-information response from the web server onto objects for XmlSerializer. The
 * response root carries status and message, plus an optional body holding one program with its
 * title, authors, publisher, genre and item. Element text lands in name properties, and attributes
 * such as kana or IDs land in sibling properties. The nested classes carry prefixed XmlType names,
 * so their XML type names stay distinct from other classes called Title, Author and so on.
 */
using System.Xml.Serialization;

namespace GarbeLia.Core.App.Ebook.IBE
{
    /// <summary>
    /// Webサーバから提供される本の情報ファイルのDTOクラス
    /// </summary>
    [XmlRoot("response")]
    public class IbeBookInfoDto
    {
        /// <summary>
        /// Numeric status from the response; text that is not an integer makes deserialization
        /// fail.
        /// </summary>
        [XmlElement("status")]
        public int status { get; set; }

        [XmlElement("message")]
        public string message { get; set; }

        /// <summary>
        /// IsNullable lets an xsi:nil body come through as null, so check body before reading
        /// program.
        /// </summary>
        [XmlElement("body", IsNullable = true)]
        public IbeBookInfo body { get; set; }

        public class IbeBookInfo
        {
            [XmlElement("program")]
            public Program program { get; set; }

            [XmlType("IbeBookInfoDtoProgram")]
            public class Program
            {
                [XmlAttribute("programId")]
                public string programId { get; set; }

                /// <summary>
                /// Parsed as short; a non-numeric or out-of-range attribute value fails
                /// deserialization.
                /// </summary>
                [XmlAttribute("programType")]
                public short programType { get; set; }

                [XmlElement("baseisbn", IsNullable = true)]
                public string baseisbn { get; set; }

                [XmlElement("title")]
                public Title title { get; set; }

                [XmlElement("description", IsNullable = true)]
                public string description { get; set; }

                /// <summary>
                /// An array with XmlElement means each repeated author element directly under
                /// program becomes one entry, with no wrapper element.
                /// </summary>
                [XmlElement("author", IsNullable = true)]
                public Author[] authors { get; set; }

                [XmlElement("publisher")]
                public Publisher publisher { get; set; }

                /// <summary>
                /// Kept as raw text; no date parsing happens here.
                /// </summary>
                [XmlElement("publicationDate")]
                public string publicationDate { get; set; }

                [XmlElement("genre")]
                public Genre genre { get; set; }

                [XmlElement("item")]
                public Item item { get; set; }

                [XmlType("IbeBookInfoDtoTitle")]
                public class Title
                {
                    /// <summary>
                    /// The element's text becomes name, while kana comes from an attribute on the
                    /// same element.
                    /// </summary>
                    [XmlText]
                    public string name { get; set; }

                    [XmlAttribute("kana")]
                    public string kana { get; set; }
                }

                [XmlType("IbeBookInfoDtoAuthor")]
                public class Author
                {
                    [XmlText]
                    public string name { get; set; }

                    [XmlAttribute("kana")]
                    public string kana { get; set; }
                }

                [XmlType("IbeBookInfoDtoPublisher")]
                public class Publisher
                {
                    [XmlText]
                    public string name { get; set; }

                    [XmlAttribute("publisherId")]
                    public string publisherId { get; set; }

                    [XmlAttribute("kana")]
                    public string kana { get; set; }
                }

                [XmlType("IbeBookInfoDtoGenre")]
                public class Genre
                {
                    [XmlText]
                    public string name { get; set; }

                    [XmlAttribute("genreId")]
                    public string genreId { get; set; }
                }

                [XmlType("IbeBookInfoDtoItem")]
                public class Item
                {
                    /// <summary>
                    /// Item is read from attributes only; text content inside the element is not
                    /// mapped.
                    /// </summary>
                    [XmlAttribute("itemId")]
                    public string itemId { get; set; }

                    [XmlAttribute("itemType")]
                    public string itemType { get; set; }
                }
            }

        }
    }
}
