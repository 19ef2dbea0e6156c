/*
 * Resolves a method name to a method object within one configured interface namespace. It passes
 * one shared monitor log entity on to the method, so the method's name and version are recorded in
 * it. Any failure during lookup is caught and turned into an ExceptionSOAMethod, so GetMethod
 * returns an ISOAMethod instead of throwing, and its requesters report the error later.
 */
using Ant.SOA.Core.Config;
using Ant.SOA.Core.Entities.ESB;
using Ant.SOA.Core.Assert;
using Ant.SOA.Core.Enums;
using System.Reflection;
using Ant.SOA.Core.Requesting.SOAMethodImpl;

namespace Ant.SOA.Core.Requesting.SOAInterfaceImpl
{
    internal sealed class SOAInterface : ISOAInterface
    {
        private readonly SOAIoCInterfaceConfig _interfaceConfig;
        private readonly Assembly _entityAssembly;
        private readonly MonitorLogEntity _monitorLog;

        public SOAInterface(SOAIoCInterfaceConfig interfaceConfig, Assembly entityAssembly,MonitorLogEntity log)
        {
            _interfaceConfig = interfaceConfig;
            _entityAssembly = entityAssembly;
            _monitorLog = log;
        }
        public ISOAMethod GetMethod(string methodName)
        {   
            try
            {
                // The raw name is logged first, so it is recorded even if the checks below fail;
                // on success it is replaced by the spelling from the configuration.
                _monitorLog.MethodName = methodName;
                SOADebugger.AssertIsNotNullOrWhiteSpace(methodName,new Exceptions.SOACallerException("方法名不能为空",ResponseCode.ParamError.C1001));
                SOAIoCMethodConfig methodConfig = GetMethodConfig(methodName);
                SOADebugger.AssertIsNotNull(methodConfig,new Exceptions.SOACallerException(string.Format("命名空间{0}中未查询到配置的方法名：{1}",_interfaceConfig.NamespaceValue,methodName),ResponseCode.ConfigError.C7004));
                _monitorLog.MethodName = methodConfig.MethodName;
                _monitorLog.MethodVersion = methodConfig.MethodVersion;
                return new SOAMethod(methodConfig, _entityAssembly,_monitorLog);
            }
            catch (System.Exception ex)
            {
                return new ExceptionSOAMethod(ex,_monitorLog);                
            }
        }

        /// <summary>
        /// 通过查询参数方法名称未获取方法配置
        /// </summary>
        /// <param name="methodName">方法名称</param>
        /// <returns>方法配置</returns>
        private SOAIoCMethodConfig GetMethodConfig(string methodName)
        {
            // A null or empty method list raises config error C7004 here. Otherwise the search
            // ignores case, so "getuser" matches "GetUser", the first match wins, and no match
            // returns null for the caller's assert.
            SOADebugger.Assert(_interfaceConfig
            , p => p.MethodList != null && p.MethodList.Count > 0
            , new Exceptions.SOACallerException(string.Format("命名空间{0}未获取到方法配置", _interfaceConfig.NamespaceValue), ResponseCode.ConfigError.C7004));

            return _interfaceConfig.MethodList.Find(p
                => methodName.Equals(p.MethodName, System.StringComparison.OrdinalIgnoreCase));
        }
    }
}
