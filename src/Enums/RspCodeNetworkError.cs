using System;

namespace Ant.SOA.Core.Enums
{
    /// <summary>
    /// 网络异常
    /// </summary>
    [Obsolete("请使用ResponseCode.NetworkError")]
    public enum RspCodeNetworkError
    {
        /// <summary>
        /// 锁定10分钟，当同一账户同一分钟内超过10次交易，即10TPS/10MIN限制
        /// </summary>
        C3000 = 3000,

        /// <summary>
        /// 网络延迟异常
        /// </summary>
        C3001 = 3001,

        /// <summary>
        /// 在请求峰值优先保证1000TPS的高峰通过
        /// </summary>
        C3002 = 3002,

        /// <summary>
        /// 服务不可用
        /// </summary>
        C3003 = 3003
    }
}
