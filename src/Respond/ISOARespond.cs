using System;
using Ant.SOA.Core.Entities;

namespace Ant.SOA.Core.Respond
{
    /// <summary>
    /// SOA响应
    /// </summary>
    internal interface ISOARespond
    {
        /// <summary>
        /// 响应Header
        /// </summary>
        ResponseHeaderEntity ResponseHeader { get; }

        /// <summary>
        /// 当前响应请求的业务处理类型
        /// </summary>
        Type HandlerType { get; }

        /// <summary>
        /// 当前请求对象
        /// </summary>
        ISOARequestEntity Request { get; }

        /// <summary>
        /// 获取响应的内容
        /// </summary>
        /// <returns></returns>
        string GetRespondContent();
    }
}
