namespace Ant.SOA.Core.Entities
{
    /// <summary>
    /// 请求实体定义
    /// </summary>
    internal interface ISOARequestEntity
    {
        /// <summary>
        /// 请求消息头
        /// </summary>
        RequestHeaderEntity Header { get; }

        /// <summary>
        /// 请求消息体
        /// </summary>
        IRequestEntity Body { get; }
    }
}
