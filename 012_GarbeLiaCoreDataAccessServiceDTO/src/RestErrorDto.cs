/*
 * Reads a Gateway API error reply rooted at response, redeclaring the status and message elements
 * inherited from RestStatusDto.
 */
using System.Xml.Serialization;

namespace GarbeLia.Core.DataAccess.Service.DTO
{
    /// <summary>
    /// Gateway APIから返却されたエラー情報を設定するオブジェクトクラス
    /// </summary>
    [XmlRoot("response")]
    public class RestErrorDto : RestStatusDto
    {
        [XmlElement("status")]
        public override int status { get; set; }

        [XmlElement("message")]
        public override string message { get; set; }
    }
}
