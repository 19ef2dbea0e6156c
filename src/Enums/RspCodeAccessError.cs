using System;

namespace Ant.SOA.Core.Enums
{
    /// <summary>
    /// 访问异常（来路不正）
    /// </summary>
    [Obsolete("请使用ResponseCode.AccessError")]
    public enum RspCodeAccessError
    {
        /// <summary>
        /// 授权服务器最多重试5次后仍然无法连接
        /// </summary>
        C5000 = 5000,

        /// <summary>
        /// 请求合法性校验异常
        /// </summary>
        C5001 = 5001
    }
}
