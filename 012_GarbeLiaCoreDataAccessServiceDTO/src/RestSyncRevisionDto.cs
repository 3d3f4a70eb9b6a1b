using System.Xml.Serialization;

namespace GarbeLia.Core.DataAccess.Service.DTO
{
    /// <summary>
    /// リビジョン同期用オブジェクトクラス
    /// </summary>
    public class RestSyncRevisionDto
    {
        /// <summary>
        /// リビジョン
        /// </summary>
        [XmlElement("rev")]
        public long rev { get; set; }
    }
}
