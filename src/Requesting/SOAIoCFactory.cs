/*
 * Turns a namespace key from configuration into an interface object. It fills a new monitor log,
 * checks the caller and IoC configuration, and finds the interface config by key, ignoring case.
 * It then locates the entity assembly for the configured namespace value and records the namespace
 * and entity version in the log. The same log travels on to SOAInterface and from there to methods
 * and requesters. Every failure is wrapped in an ExceptionSOAInterface carrying that log, so the
 * method returns an object rather than throwing.
 */
using Ant.SOA.Core.Assert;
using Ant.SOA.Core.Config;
using Ant.SOA.Core.Entities.ESB;
using Ant.SOA.Core.Enums;
using Ant.SOA.Core.Exceptions;
using Ant.SOA.Core.Requesting.SOAInterfaceImpl;
using Ant.SOA.Core.SOAAssembly;
using System;
using System.Reflection;
namespace Ant.SOA.Core.Requesting
{
    public static class SOAIoCFactory
    {

        /// <summary>
        /// 获取一个面向接口服务
        /// </summary>
        /// <param name="namespaceKey">配置文件中命名空间配置对应的key值</param>
        /// <returns>返回接口服务实例</returns>
        public static ISOAInterface GetInterface(string namespaceKey)
        {
            MonitorLogEntity log = new MonitorLogEntity();
            try
            {
                InitMonitorLog(log);
                SOAConfigHelper.CheckCallerConfig();
                SOADebugger.Assert(SOAConfigHelper.HasIoCConfig,new SOACallerException("未读取到IOC相关配置",ResponseCode.ConfigError.C7004));
                SOADebugger.Assert(namespaceKey, p => !string.IsNullOrWhiteSpace(p), new SOACallerException("namespaceKey不能为空",ResponseCode.ParamError.C1001));

                SOAIoCConfig iocConfig = SOAConfig.Instance.IoCConfig;
                // The key is trimmed and lowercased, so " Orders " becomes "orders"; the Equals
                // below also ignores case.
                string cleanKey = namespaceKey.Trim().ToLower();
                SOAIoCInterfaceConfig interfaceConfig = iocConfig.InterfaceList
                    .Find(p => p.NamespaceKey.Equals(cleanKey,StringComparison.OrdinalIgnoreCase));//查询命名空间

                SOADebugger.Assert(interfaceConfig, p => p != null, new SOACallerException(string.Format("配置中未包含key值为“{0}”的命名空间", namespaceKey), ResponseCode.ConfigError.C7004));

                // The assembly is the first loaded entity assembly whose full name starts with the
                // namespace value; null means none matched.
                Assembly entityAssembly = SOAAssemblyHelper.GetAssembly(interfaceConfig.NamespaceValue);//查询实体程序集
                SOADebugger.AssertIsNotNull(entityAssembly,new SOACallerException(string.Format("通过命名空间：“{0}”未获取到程序集", interfaceConfig.NamespaceValue), null));
                log.NameSpace = interfaceConfig.NamespaceValue;
                log.EntityVersion = entityAssembly.GetName().Version.ToString();
                return new SOAInterface(interfaceConfig, entityAssembly,log);//返回
            }
            catch (Exception ex)
            {
                return new ExceptionSOAInterface(ex,log);
            }
        }

        /// <summary>
        /// Writes the start time, this assembly's version, the machine name, the account and the
        /// protocol version into the passed log. An InvalidOperationException is swallowed, leaving
        /// whatever fields were already set. Any other exception is rethrown to GetInterface's
        /// catch.
        /// </summary>
        private static void InitMonitorLog(MonitorLogEntity log)
        {
            try
            {
                log = log ?? new MonitorLogEntity();
                log.BeginTime = DateTime.Now;
                log.CoreVersion = Assembly.GetCallingAssembly().GetName().Version.ToString();
                log.SrcSrvName = Environment.MachineName;
                log.AccountID = SOAConfig.Instance.AccountID;
                log.ProtocolVersion = SOAConfig.Instance.ProtocolVersion;                
            }
            catch (InvalidOperationException){ }
            catch (Exception ex)
            {
                log = new MonitorLogEntity()
                {
                    Exception = ex.Message,
                    ExceptionStack = ex.StackTrace                   
                };
                if(ex.InnerException != null)
                {
                    log.InnerException = ex.InnerException.Message;
                    log.InnerExceptionStack = ex.InnerException.StackTrace;
                }
                throw;
            }
        }
    }
}
