using System.Xml.Serialization;

namespace GarbeLia.Core.DataAccess.Service.DTO
{
    /// <summary>
    /// ダウンロード可能判定用オブジェクトクラス
    /// </summary>
    public class RestCheckContentDownloadableDto
    {
        /// <summary>
        /// ダウンロードフラグ
        /// 1：ダウンロード可 0：ダウンロード不可
        /// </summary>
        [XmlElement("downloadFlg")]
        public short downloadFlg { get; set; }
    }
}
