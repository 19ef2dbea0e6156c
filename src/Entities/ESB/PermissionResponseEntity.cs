/*
 * Result of a permission check: a success flag, a response code and description, and a log
 * priority, each serialized under a short name.
 */
using System.Runtime.Serialization;
using Ant.SOA.Core.Enums;
using Ant.SOA.Core.Utility;

namespace Ant.SOA.Core.Entities.ESB
{
    /// <summary>
    /// 权限验证返回实体
    /// </summary>
    [DataContract]
    public class PermissionResponseEntity
    {
        /// <summary>
        /// 是否请求成功
        /// 如果请求成功，忽略其他字段
        /// </summary>
        [DataMember(Name = "is")]
        public bool IsSuc { get; set; }

        /// <summary>
        /// 响应码
        /// </summary>
        [DataMember(Name = "rc")]
        public string RspCode { get; set; }

        /// <summary>
        /// 响应描述
        /// </summary>
        [DataMember(Name = "rd")]
        public string RspDesc { get; set; }

        /// <summary>
        /// 获取或设置日志优先级
        /// </summary>
        [DataMember(Name = "lp")]
        public byte LogPriority
        {
            // LogPriority is backed by _logPriority, so a response that never assigns it still
            // reports the initial value.
            get
            {
                return _logPriority;
            }
            set
            {
                _logPriority = value;
            }
        }
        /// <summary>
        /// An instance created with new starts at priority 1 instead of the byte default of 0.
        /// </summary>
        private byte _logPriority = 1;
    }
}
