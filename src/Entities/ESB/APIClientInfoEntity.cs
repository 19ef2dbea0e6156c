using System;
using System.Runtime.Serialization;

namespace Ant.SOA.Core.Entities.ESB
{
    /// <summary>
    /// 客户端WEB应用程序信息数据合约
    /// </summary>
    [DataContract]
    public class APIClientInfoEntity
    {
        /// <summary>
        /// 客户端计算机标识
        /// </summary>
        [DataMember(Name = "cc")]
        public string ComputerName { get; set; }

        /// <summary>
        /// http应用程序标识
        /// </summary>
        [DataMember(Name = "ch")]
        public string HttpHost { get; set; }

        /// <summary>
        /// 物理根路径
        /// </summary>
        [DataMember(Name = "cp")]
        public string PhysicalPath { get; set; }

        /// <summary>
        /// Core版本
        /// </summary>
        [DataMember(Name = "cv")]
        public string CoreVersion { get; set; }

        /// <summary>
        /// 配置
        /// </summary>
        [DataMember(Name = "ci")]
        public string ClientConfigInfo { get; set; }

        /// <summary>
        /// 客户端标识
        /// </summary>
        [DataMember(Name = "id")]
        public Guid ItemId { get; set; }

        /// <summary>
        /// 账户标识
        /// </summary>
        [DataMember(Name = "aid")]
        public Guid AccountID { get; set; }
    }
}
