using System;

namespace Ant.SOA.Core.Enums
{
    /// <summary>
    /// 请求状态异常
    /// </summary>
    [Obsolete("请使用ResponseCode.Success")]
    public enum RspCodeSuccess
    {
        /// <summary>
        /// 成功
        /// </summary>
        C0000 = 0,

        /// <summary>
        /// 成功但存在警告
        /// </summary>
        C0001 = 1
    }
}
