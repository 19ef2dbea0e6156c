/*
 * Creates the response object for a handler type. Each call returns a new SOARespond, which does
 * its work when GetRespondContent runs.
 */
using Ant.SOA.Core.Respond.SOARespondImpl;
using System;
namespace Ant.SOA.Core.Respond
{
    /// <summary>
    /// SOAResponse工厂类
    /// </summary>
    internal static class SOARespondFactory
    {
        /// <summary>
        /// 获取响应实例
        /// </summary>
        public static ISOARespond GetRespond(Type handlerType)
        {
            return new SOARespond(handlerType);
        }
    }
}
