using System.Xml.Serialization;

namespace GarbeLia.Core.DataAccess.Service.DTO
{
    /// <summary>
    /// Gateway APIから返却されたログイン情報を設定するオブジェクトクラス
    /// </summary>
    public class RestLoginDto
    {
        /// <summary>
        /// アサーションID
        /// </summary>
        [XmlElement("assertionId")]
        public string assertionId { get; set; }

        /// <summary>
        /// ビューアuserId
        /// </summary>
        [XmlElement("bookwebId")]
        public string bookwebId { get; set; }

        /// <summary>
        /// 会員ID
        /// </summary>
        [XmlElement("memberId")]
        public string memberId { get; set; }
    }
}
