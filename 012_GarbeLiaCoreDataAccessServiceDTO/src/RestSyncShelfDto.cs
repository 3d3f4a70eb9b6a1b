/*
 * Carries shelf sync data. The download body has a shelfList holding a num count and repeated
 * shelf elements. RestSyncShelfUploadDto writes the same count and Shelf objects under a shelfList
 * root, so one Shelf type serves both directions.
 */
using System.Xml.Serialization;

namespace GarbeLia.Core.DataAccess.Service.DTO
{
    /// <summary>
    /// 本棚同期用オブジェクトクラス
    /// </summary>
    public class RestSyncShelfDto
    {
        /// <summary>
        /// The single shelfList element; null when the body does not contain it.
        /// </summary>
        [XmlElement("shelfList")]
        public ShelfList shelfList { get; set; }

        #region サブクラス
        [XmlType("RestSyncShelfList")]
        public class ShelfList
        {
            /// <summary>
            /// 件数
            /// </summary>
            [XmlElement("num")]
            public int num { get; set; }

            /// <summary>
            /// Shelf elements sit directly in shelfList, next to num, with no wrapper element.
            /// </summary>
            [XmlElement("shelf")]
            public Shelf[] shelf { get; set; }

            #region サブクラス
            /// <summary>
            /// shelfId is an attribute and the other fields are child elements; the numeric fields
            /// are value types, so a missing element leaves 0.
            /// </summary>
            [XmlType("RestSyncShelf")]
            public class Shelf
            {
                /// <summary>
                /// 本棚ID
                /// </summary>
                [XmlAttribute("shelfId")]
                public string shelfId { get; set; }

                /// <summary>
                /// 本棚名
                /// </summary>
                [XmlElement("name")]
                public string name { get; set; }
                /// <summary>
                /// 本棚を並べた際の位置(前の本棚のIndexと梱包数が入る)
                /// </summary>
                [XmlElement("shelfIndex")]
                public long shelfIndex { get; set; }

                /// <summary>
                /// 本棚のタイプ(0:本棚、3:書庫)
                /// </summary>
                [XmlElement("shelfType")]
                public short shelfType { get; set; }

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
            }
            #endregion
        }
        #endregion
    }

    /// <summary>
    /// 本棚同期アップロード用オブジェクトクラス
    /// </summary>
    [XmlRoot("shelfList")]
    public class RestSyncShelfUploadDto
    {
        /// <summary>
        /// num is written exactly as set; nothing here ties it to the length of shelf, so the
        /// caller fills in both.
        /// </summary>
        [XmlElement("num")]
        public int num { get; set; }

        /// <summary>
        /// Reuses the download Shelf type, so shelves received from a sync can be sent back
        /// unchanged.
        /// </summary>
        [XmlElement("shelf")]
        public RestSyncShelfDto.ShelfList.Shelf[] shelf { get; set; }
    }
}
