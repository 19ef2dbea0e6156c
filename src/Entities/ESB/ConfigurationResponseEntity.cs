/*
 * Data contract that returns a log priority setting as one byte, serialized under the short name
 * "lc".
 */
using System.Runtime.Serialization;
using Ant.SOA.Core.Enums;
using Ant.SOA.Core.Utility;

namespace Ant.SOA.Core.Entities.ESB
{
    [DataContract]
    public class ConfigurationResponseEntity
    {
        /// <summary>
        /// 获取或设置日志优先级
        /// </summary>
        [DataMember(Name = "lc")]
        public byte LogPriorityConfig { get; set; }
    }
}
