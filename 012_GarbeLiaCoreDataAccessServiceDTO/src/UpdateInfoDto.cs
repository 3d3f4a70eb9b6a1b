using System.Xml.Serialization;

namespace GarbeLia.Core.DataAccess.Service.DTO
{
    /// <summary>
    /// システム自動更新情報を設定するオブジェクトクラス
    /// </summary>
    public class UpdateInfoDto
    {
        /// <summary>
        /// バージョン
        /// </summary>
        [XmlElement("version")]
        public string version { get; set; }

        /// <summary>
        /// リリース日
        /// </summary>
        [XmlElement("date")]
        public string date { get; set; }

        /// <summary>
        /// ダウンロードページURL
        /// </summary>
        [XmlElement("downloadPageUrl")]
        public string downloadPageUrl { get; set; }

        /// <summary>
        /// リリースノート
        /// </summary>
        [XmlElement("releaseNote")]
        public string[] releaseNote { get; set; }
    }
}
