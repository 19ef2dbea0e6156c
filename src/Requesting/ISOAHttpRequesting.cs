using Ant.SOA.Core.Entities;

namespace Ant.SOA.Core.Requesting
{
    /// <summary>
    /// SOAHttp传输协议实现[框架内部文件]
    /// </summary>
    internal interface ISOAHttpRequesting
    {
        /// <summary>
        /// 请求超时设置
        /// </summary>
        int RequestingTimeout { get; }

        /// <summary>
        /// 获取请求的数据
        /// </summary>
        string RequestingData { get; }

        /// <summary>
        /// 请求的URL
        /// </summary>
        string RequestingUrl { get; }

        /// <summary>
        /// 获得服务响应的内容
        /// </summary>
        /// <returns></returns>
        ISOAResponseEntity GetResponse();

        /// <summary>
        /// 获取记录日志的请求内容
        /// </summary>
        /// <returns></returns>
        string GetLogRequestingData();

        /// <summary>
        /// 获取请求消息头对象
        /// </summary>
        RequestHeaderEntity RequestHeader { get; }

        /// <summary>
        /// 获取请求消息体对象
        /// </summary>
        IRequestEntity RequestEntity { get; }
    }
}
