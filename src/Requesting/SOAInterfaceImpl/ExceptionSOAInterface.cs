using Ant.SOA.Core.Entities.ESB;
using Ant.SOA.Core.Requesting.SOAMethodImpl;
using System;

namespace Ant.SOA.Core.Requesting.SOAInterfaceImpl
{
    /// <summary>
    /// 错误SOA接口
    /// </summary>
    internal sealed class ExceptionSOAInterface : ISOAInterface
    {
        /// <summary>
        /// SOA方法
        /// </summary>
        public ExceptionSOAMethod SOAMethod
        {
            get;
            set;
        }

        /// <summary>
        /// 错误SOA接口
        /// </summary>
        /// <param name="ex"></param>
        internal ExceptionSOAInterface(Exception ex, MonitorLogEntity log)
        {
            // The failure and the log are bound once here, so every call through this interface
            // reports that same failure.
            SOAMethod = new ExceptionSOAMethod(ex, log);
        }

        /// <summary>
        /// 错误SOA接口
        /// </summary>
        /// <param name="methodName"></param>
        /// <returns></returns>
        public ISOAMethod GetMethod(string methodName)
        {
            // The method name is ignored; every lookup returns the same error method.
            return SOAMethod;
        }
    }
}
