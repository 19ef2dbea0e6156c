using System.Runtime.Serialization;

namespace Ant.SOA.Core.Entities
{
    /// <summary>
    /// 异常日志实体类
    /// </summary>
    [DataContract]
    public class ExceptionLogEntity
    {
        /// <summary>
        /// 计算机名称
        /// </summary> 
        [DataMember(Name = "cn")]
        public string ComputerName { get; set; }

        /// <summary>
        /// 站点物理路径
        /// </summary>
        [DataMember(Name = "pp")]
        public string PhysicalPath { get; set; }

        /// <summary>
        /// 核心目录版本
        /// </summary>
        [DataMember(Name = "cv")]
        public string CoreVersion { get; set; }

        /// <summary>
        /// 异常信息
        /// </summary>
        [DataMember(Name = "ex")]
        public string Exception { get; set; }

        /// <summary>
        /// 异常堆栈信息    
        /// </summary>
        [DataMember(Name = "es")]
        public string ExceptionStack { get; set; }

        /// <summary>
        /// 内部异常信息
        /// </summary>
        [DataMember(Name = "iex")]
        public string InnerException { get; set; }

        /// <summary>
        /// 内部异常堆栈信息
        /// </summary>
        [DataMember(Name = "ies")]
        public string InnerExceptionStack { get; set; }

        /// <summary>
        /// 消息类型 0 发送 1 接受
        /// </summary>
        [DataMember(Name = "lt")]
        public byte LogType { get; set; }

        /// <summary>
        /// 剩余次数
        /// </summary>
        [DataMember(Name = "t")]
        public int Times { get; set; }
    }
}
