/*
 * Carries reading position sync data. The download body gives a total, a revision and a
 * bookmarkList with one bookmark element per book, keyed by the bookId attribute. The upload class
 * wraps the same Bookmark type under a bookmarkList root, so received records can be sent back in
 * the same shape. Most position fields are nullable and accept nil elements, so they come through
 * as null rather than zero.
 */
using System.Xml.Serialization;

namespace GarbeLia.Core.DataAccess.Service.DTO
{
    /// <summary>
    /// しおり同期用オブジェクトクラス
    /// </summary>
    public class RestSyncBookmarkDto
    {
        /// <summary>
        /// 件数
        /// </summary>
        [XmlElement("total")]
        public int total { get; set; }

        /// <summary>
        /// リビジョン
        /// </summary>
        [XmlElement("rev")]
        public long rev { get; set; }

        /// <summary>
        /// Wrapper element around the bookmarks; null when the body has no bookmarkList element.
        /// </summary>
        [XmlElement("bookmarkList")]
        public BookmarkList bookmarkList { get; set; }

        #region サブクラス

        /// <summary>
        /// The distinct XmlType name keeps this list type from clashing with the other sync list
        /// types in one serializer.
        /// </summary>
        [XmlType("RestSyncBookmarkList")]
        public class BookmarkList
        {
            /// <summary>
            /// Bookmark elements sit directly inside bookmarkList, with no extra wrapper element.
            /// </summary>
            [XmlElement("bookmark")]
            public Bookmark[] bookmark { get; set; }

            #region サブクラス
            /// <summary>
            /// fontSize, position, lastReadingDate and delete are nullable and read a nil element
            /// as null; lastTurning and rev are plain values, so their text must parse and a
            /// missing element leaves 0.
            /// </summary>
            [XmlType("RestSyncBookmark")]
            public class Bookmark
            {
                /// <summary>
                /// 書籍ID
                /// </summary>
                [XmlAttribute("bookId")]
                public string bookId { get; set; }

                /// <summary>
                /// 文字変更した文字サイズ（0以下なら初期値）
                /// </summary>
                [XmlElement("fontSize", IsNullable = true)]
                public double? fontSize { get; set; }

                /// <summary>
                /// しおりを付けた際の場所（playTime入っているはず）
                /// </summary>
                [XmlElement("position", IsNullable = true)]
                public long? position { get; set; }

                /// <summary>
                /// 最終リーディングした時間
                /// </summary>
                [XmlElement("lastReadingDate", IsNullable = true)]
                public long? lastReadingDate { get; set; }

                /// <summary>
                /// 最終ページめくり方向（0：右、1：左）
                /// </summary>
                [XmlElement("lastTurning")]
                public short lastTurning { get; set; }

                /// <summary>
                /// deleteがNULLのレコードから同期する。
                /// </summary>
                [XmlElement("delete",IsNullable=true)]
                public short? delete { get; set; }

                /// <summary>
                /// シェルフリビジョン
                /// シェルフリビジョンは次回クライアントからのしおり同期時の差分取得用
                /// </summary>
                [XmlElement("rev")]
                public long rev { get; set; }
            }
            #endregion
        }

        #endregion
    }

    /// <summary>
    /// しおり同期アップロード用オブジェクトクラス
    /// </summary>
    [XmlRoot("bookmarkList")]
    public class RestSyncBookmarkUploadDto
    {
        /// <summary>
        /// The upload root is bookmarkList with bookmark elements directly beneath it; no total or
        /// rev is written, unlike the download body.
        /// </summary>
        [XmlElement("bookmark")]
        public RestSyncBookmarkDto.BookmarkList.Bookmark[] bookmark { get; set; }
    }
}
