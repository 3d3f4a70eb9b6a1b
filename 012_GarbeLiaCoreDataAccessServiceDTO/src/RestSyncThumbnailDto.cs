/*
 * Holds a thumbnail URL read from a thumbnailUrl element, with one class for the download reply
 * and an identically shaped one for the upload reply.
 */
using System.Xml.Serialization;

namespace GarbeLia.Core.DataAccess.Service.DTO
{
    /// <summary>
    /// サムネイルダウンロード用 オブジェクトクラス
    /// </summary>
    public class RestDownloadThumbnailUrlDto
    {
        [XmlElement("thumbnailUrl")]
        public string thumbnailUrl { get; set;}
    }

    /// <summary>
    /// サムネイルアップロード用 オブジェクトクラス
    /// </summary>
    public class RestSyncUploadThumbnailDto
    {
        [XmlElement("thumbnailUrl")]
        public string thumbnailUrl { get; set; }
    }
}
