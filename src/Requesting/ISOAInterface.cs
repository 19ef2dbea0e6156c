using System.Collections.Generic;
using Ant.SOA.Core.Entities;

namespace Ant.SOA.Core.Requesting
{
    /// <summary>
    /// SOA接口基类定义
    /// </summary>
    public interface ISOAInterface
    {
        /// <summary>
        /// 获取请求方法对象
        /// </summary>
        /// <param name="methodName">请求方法名称</param>
        /// <returns></returns>
        ISOAMethod GetMethod(string methodName);
    }

    /// <summary>
    /// SOA接口定义
    /// </summary>
    public interface ISOAMethod
    {
        /// <summary>
        /// 获取请求器对象
        /// </summary>
        /// <param name="param">请求参数</param>
        /// <returns></returns>
        ISOARequester GetRequester(string param);

        /// <summary>
        /// 获取请求器对象
        /// </summary>
        /// <param name="param">请求param字典</param>
        /// <returns></returns>
        ISOARequester GetRequester(Dictionary<string, string> param);

        /// <summary>
        /// 获取请求器对象
        /// </summary>
        /// <param name="requestObj">request对象</param>
        /// <returns></returns>
        ISOARequester GetRequester(IRequestEntity requestObj);
    }

    /// <summary>
    /// SOA请求方法定义
    /// </summary>
    public interface ISOARequester
    {
        /// <summary>
        /// 获取服务的响应对象
        /// </summary>
        /// <returns></returns>
        ISOAResponseEntity GetResponse();
    }
}
