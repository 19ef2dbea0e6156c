/*
 * Data contract that describes where an entity assembly is deployed: the machine, HTTP host and
 * physical path of the application, plus the entity namespace and the entity version as strings.
 */
using System.Runtime.Serialization;

namespace Ant.SOA.Core.Entities.ESB
{
    /// <summary>
    /// Each member uses a short wire name starting with "e", and these names define the serialized
    /// form, so changing a Name breaks existing senders and readers.
    /// </summary>
    [DataContract]
    public class EntityDeploymentInfoEntity
    {
        /// <summary>
        /// 客户端计算机标识
        /// </summary>
        [DataMember(Name = "ec")]
        public string ComputerName { get; set; }

        /// <summary>
        /// http应用程序标识
        /// </summary>
        [DataMember(Name = "eh")]
        public string HttpHost { get; set; }

        /// <summary>
        /// 物理根路径
        /// </summary>
        [DataMember(Name = "ep")]
        public string PhysicalPath { get; set; }

        /// <summary>
        /// 实体命名空间
        /// </summary>
        [DataMember(Name = "en")]
        public string EntityNamespace { get; set; }

        /// <summary>
        /// 实体版本
        /// </summary>
        [DataMember(Name = "ev")]
        public string EntityVersion { get; set; }
    }
}
