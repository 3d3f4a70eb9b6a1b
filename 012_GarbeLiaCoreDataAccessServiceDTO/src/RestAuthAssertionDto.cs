using System.Xml.Serialization;

namespace GarbeLia.Core.DataAccess.Service.DTO
{
    /// <summary>
    /// 認証assertion情報のRestオブジェクトクラス
    /// </summary>
    public class RestAuthAssertionDto
    {
        /// <summary>
        /// 会員ID
        /// </summary>
        [XmlElement("memberId")]
        public string memberId { get; set; }

        /// <summary>
        /// パスワード(sha1)
        /// </summary>
        [XmlElement("password")]
        public string password { get; set; }
    }
}
