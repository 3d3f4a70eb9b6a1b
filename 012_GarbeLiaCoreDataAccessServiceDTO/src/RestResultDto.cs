/*
 * Same envelope as RestResponseDto, but rooted at results like RestStatusDto; body is deserialized
 * as T and stays null when the body element is absent.
 */
using System.Xml.Serialization;

namespace GarbeLia.Core.DataAccess.Service.DTO
{
    /// <summary>
    /// Gateway APIから返却された正常レスポンス情報を設定するオブジェクトクラス
    /// </summary>
    /// <typeparam name="T">Gateway APIから返却されたBody情報を設定するジェネリックタイプ。<br/>
    /// (メッセージ以降の情報が入る)</typeparam>
    [XmlRoot("results")]
    public class RestResultDto<T> : RestStatusDto
    {
        [XmlElement("status")]
        public override int status { get; set; }

        [XmlElement("message")]
        public override string message { get; set; }

        [XmlElement("body", IsNullable = true)]
        public T body { get; set; }
    }
}
