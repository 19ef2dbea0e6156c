using System;

namespace Ant.SOA.Core.Enums
{
    /// <summary>
    /// 操作的数据异常
    /// </summary>
    [Obsolete("请使用ResponseCode.DataError")]
    public enum RspCodeDataError
    {
        /// <summary>
        /// 数据统计超过
        /// </summary>
        C2000 = 2000,

        /// <summary>
        /// 操作的数据不正确
        /// </summary>
        C2001 = 2001,

        /// <summary>
        /// 操作的数据未找到
        /// </summary>
        C2002 = 2002,

        /// <summary>
        /// 操作的数据已存在相同记录
        /// </summary>
        C2003 = 2003,

        /// <summary>
        /// 提交的用户账户余额不足
        /// </summary>
        C2004 = 2004,

        /// <summary>
        /// 该商品无法预约
        /// </summary>
        C2005 = 2005
    }
}
