/*
 * Carries text annotation sync data in both directions. A download body gives a total, a revision
 * and an annotationList of annotation elements. The upload class reuses the same Annotation type
 * under an annotationList root, so records read from the server and records sent back share one
 * XML shape. Each annotation also carries its own rev alongside the body-level rev.
 */
using System.Xml.Serialization;

namespace GarbeLia.Core.DataAccess.Service.DTO
{
    /// <summary> 
    /// 本文注釈同期用オブジェクトクラス
    /// </summary>
    public class RestSyncAnnotationDto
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
        /// Wrapper element around the annotations; null when the body has no annotationList
        /// element.
        /// </summary>
        [XmlElement("annotationList")]
        public AnnotationList annotationList { get; set; }

        #region サブクラス

        /// <summary>
        /// The distinct XmlType name keeps this nested list type from clashing with the list types
        /// of the other sync DTOs in one serializer.
        /// </summary>
        [XmlType("RestSyncAnnotationList")]
        public class AnnotationList
        {
            /// <summary>
            /// Annotation elements sit directly inside annotationList, with no extra wrapper
            /// element between them.
            /// </summary>
            [XmlElement("annotation")]
            public Annotation[] annotation { get; set; }

            #region サブクラス
            /// <summary>
            /// The identity fields annotationId, bookId and programId are attributes, and the rest
            /// are child elements; color, bookmark and rev are value types, so their text must
            /// parse as numbers and a missing element leaves 0.
            /// </summary>
            [XmlType("RestSyncAnnotation")]
            public class Annotation
            {
                /// <summary>
                /// アノテーションID
                /// </summary>
                [XmlAttribute("annotationId")]
                public string annotationId { get; set; }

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
                /// 開始地点
                /// </summary>
                [XmlElement("start")]
                public string start { get; set; }

                /// <summary>
                /// 終了地点
                /// </summary>
                [XmlElement("end")]
                public string end { get; set; }

                /// <summary>
                /// コメント
                /// </summary>
                [XmlElement("comment")]
                public string comment { get; set; }

                /// <summary>
                /// 色
                /// </summary>
                [XmlElement("color")]
                public int color { get; set; }

                /// <summary>
                /// テキストを含んだHTML情報
                /// </summary>
                [XmlElement("annotationBody")]
                public string annotationBody { get; set; }

                /// <summary>
                /// しおりを同期対象とするかどうかのフラグ
                /// </summary>
                [XmlElement("bookmark")]
                public short bookmark { get; set; }

                /// <summary>
                /// シェルフリビジョン
                /// シェルフリビジョンは次回クライアントからの本文注釈の差分取得用
                /// </summary>
                [XmlElement("rev")]
                public long rev { get; set; }
            }
            #endregion
        }

        #endregion
    }

    /// <summary>
    /// 本文注釈同期アップロード用オブジェクトクラス
    /// </summary>
    [XmlRoot("annotationList")]
    public class RestSyncAnnotationUploadDto
    {
        /// <summary>
        /// The upload root is annotationList with annotation elements directly beneath it, matching
        /// the inner list of the download shape, so objects received by a sync can be sent back as
        /// they are.
        /// </summary>
        [XmlElement("annotation")]
        public RestSyncAnnotationDto.AnnotationList.Annotation[] annotation { get; set; }
    }
}
