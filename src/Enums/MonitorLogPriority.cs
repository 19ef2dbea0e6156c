namespace Ant.SOA.Core.Enums
{
    /// <summary>
    /// 监控日志级别
    /// </summary>
    public enum MonitorLogPriority
    {
        /// <summary>
        /// 不需要处理
        /// </summary>
        First = 1,

        /// <summary>
        /// 调查[默认]
        /// </summary>
        Second = 2,

        /// <summary>
        /// 修复
        /// </summary>
        Third = 3,

        /// <summary>
        /// 紧急
        /// </summary>
        Fouth = 4
    }
}
