using System.Xml.Serialization;

namespace GarbeLia.Core.DataAccess.Service.DTO
{
    /// <summary>
    /// ライセンス関連
    /// </summary>
    public class RestLicenseUrlDto
    {
        /// <summary>
        /// ライセンス業務　一般ライセンス取得
        /// </summary>
        [XmlElement("grant")]
        public string grant { get; set; }

        /// <summary>
        /// ライセンス業務　一般ライセンス継続
        /// </summary>
        [XmlElement("ensure")]
        public string ensure { get; set; }

        /// <summary>
        /// ライセンス業務　一般ライセンス再取得
        /// </summary>
        [XmlElement("regrant")]
        public string regrant { get; set; }
    }
}
