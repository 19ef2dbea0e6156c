using System;

namespace Ant.SOA.Core.Enums
{
    /// <summary>
    /// "参数问题
    /// </summary>
    [Obsolete("请使用ResponseCode.ParamError")]
    public enum RspCodeParamError
    {
        /// <summary>
        /// 服务器预留
        /// </summary>
        C1000 = 1000,

        /// <summary>
        /// 业务Body报文错误
        /// </summary>
        C1001 = 1001,

        /// <summary>
        /// 存在重复/已经处理的请求
        /// </summary>
        C1002 = 1002,

        /// <summary>
        /// 账户名或帐不正确/email错误
        /// </summary>
        C1003 = 1003
    }
}
