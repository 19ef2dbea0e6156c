/*
 * Holds server-side identity and timing data for one handled request, serialized by DataContract
 * under the short member names given in each attribute.
 */
using System;
using System.Runtime.Serialization;

namespace Ant.SOA.Core.Entities
{
    /// <summary>
    /// 服务端日志数据实体
    /// </summary>
    [DataContract]
    public class LogServerDataEntity
    {
        /// <summary>
        /// 请求包ID
        /// </summary>
        [DataMember(Name = "m")]
        public Guid ReqUID { get; set; }

        /// <summary>
        /// 服务端
        /// </summary>
        [DataMember(Name = "c")]
        public string ComputerName { get; set; }

        /// <summary>
        /// 请求接收时间
        /// </summary>
        [DataMember(Name = "r")]
        public DateTime ReqRcvdTime { get; set; }

        /// <summary>
        /// 响应发送时间
        /// </summary>
        [DataMember(Name = "s")]
        public DateTime RspSentTime { get; set; }

        /// <summary>
        /// 方法名
        /// </summary>
        [DataMember(Name = "mn")]
        public string MethodName { get; set; }

        /// <summary>
        /// 命名空间
        /// </summary>
        [DataMember(Name = "n")]
        public string Namespace { get; set; }

        /// <summary>
        /// 日志优先级
        /// </summary>
        [DataMember(Name = "l")]
        public int LogPriority { get; set; }

        /// <summary>
        /// Defaults ComputerName to this machine and sets both timestamps to the same instant;
        /// until RspSentTime is assigned again, the two times match and the measured span is zero.
        /// </summary>
        public LogServerDataEntity()
        {
            ComputerName = Environment.MachineName;
            RspSentTime = ReqRcvdTime = DateTime.Now;
        }
    }
}
