using System;

namespace Ant.SOA.Core.Enums
{
    /// <summary>
    /// 配置表异常
    /// </summary>
    [Obsolete("请使用ResponseCode.ConfigError")]
    public enum RspCodeConfigError
    {
        /// <summary>
        /// Url未配置
        /// </summary>
        C7000 = 7000,

        /// <summary>
        /// Url未启用
        /// </summary>
        C7001 = 7001,

        /// <summary>
        /// Url未设置或未启用/账户权限操作异常
        /// </summary>
        C7002 = 7002,

        /// <summary>
        /// Url设置有冲突
        /// </summary>
        C7003 = 7003
    }
}
