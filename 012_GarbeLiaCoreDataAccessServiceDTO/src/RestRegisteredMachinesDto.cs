/*
 * Reads a list of registered devices: each machine element becomes a Machine, with its name from a
 * child element and its machineId from an attribute.
 */
using System.Xml.Serialization;

namespace GarbeLia.Core.DataAccess.Service.DTO
{
    /// <summary>
    /// 端末情報を設定するオブジェクトクラス
    /// </summary>
    public class RestRegisteredMachinesDto
    {
        [XmlElement("machine")]
        public Machine[] machine { get; set; }
        #region サブクラス
        [XmlType("RestMachine")]
        public class Machine
        {
            [XmlElement("name")]
            public string name { get; set; }

            [XmlAttribute("machineId")]
            public string machineId { get; set; }
        }
        #endregion
    }
}
