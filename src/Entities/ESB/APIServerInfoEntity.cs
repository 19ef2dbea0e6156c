using System.Runtime.Serialization;

namespace Ant.SOA.Core.Entities.ESB
{
    /// <summary>
    /// 服务端WEB应用程序信息数据合约
    /// </summary>
    [DataContract]
    public class APIServerInfoEntity
    {
        /// <summary>
        /// 计算机标识
        /// </summary>
        [DataMember(Name = "sc")]
        public string ComputerName { get; set; }

        /// <summary>
        /// http应用程序标识
        /// </summary>
        [DataMember(Name = "sh")]
        public string HttpHost { get; set; }

        /// <summary>
        /// 物理根路径
        /// </summary>
        [DataMember(Name = "sp")]
        public string PhysicalPath { get; set; }

        /// <summary>
        /// Core版本
        /// </summary>
        [DataMember(Name = "sv")]
        public string CoreVersion { get; set; }

        /// <summary>
        /// Core接口版本
        /// </summary>
        [DataMember(Name = "si")]
        public string CoreInterfaceVersion { get; set; }

        /// <summary>
        /// 配置
        /// </summary>
        [DataMember(Name = "sf")]
        public string ServerConfigInfo { get; set; }
    }
}
