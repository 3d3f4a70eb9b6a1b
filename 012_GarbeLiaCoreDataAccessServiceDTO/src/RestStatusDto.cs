using System.Xml.Serialization;

namespace GarbeLia.Core.DataAccess.Service.DTO
{
    /// <summary>
    /// Gateway APIから返却されたメッセージを設定するオブジェクトクラス
    /// </summary>
    [XmlRoot("results")]
    public class RestStatusDto
    {
        #region プロパティ
        /// <summary>
        /// ステータス
        /// </summary>
        [XmlElement("status")]
        public virtual int status { get; set; }

        /// <summary>
        /// メッセージ
        /// </summary>
        [XmlElement("message")]
        public virtual string message { get; set; }
        #endregion
    }
}
