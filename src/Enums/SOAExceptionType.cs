namespace Ant.SOA.Core.Enums
{
    /// <summary>
    /// SOA异常类型
    /// </summary>
    public enum SOAExceptionType
    {
        /// <summary>
        /// [默认值][表示未知的异常]
        /// </summary>
        Unspecified,

        /// <summary>
        /// [表示SOA框架的异常]
        /// </summary>
        SOA,

        /// <summary>
        /// [表示服务提供者的异常]
        /// </summary>
        Provider,

        /// <summary>
        /// [表示服务调用方的异常]
        /// </summary>
        Caller
    }
}
