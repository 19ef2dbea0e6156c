using System;

namespace Ant.SOA.Core.Enums
{
    /// <summary>
    /// "Web后台异常
    /// </summary>
    [Obsolete("请使用ResponseCode.AppError")]
    public enum RspCodeAppError
    {
        /// <summary>
        /// 未指定后台系统异常逻辑时的默认类型
        /// </summary>
        C4000 = 4000,
    }
}
