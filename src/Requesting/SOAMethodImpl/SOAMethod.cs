/*
 * Builds requesters for one configured method. The constructor looks up the request and response
 * entity types by name in the entity assembly and throws if either is missing;
 * SOAInterface.GetMethod turns that into an ExceptionSOAMethod. The GetRequester overloads create
 * or accept a request entity, record its type name in the shared monitor log and wrap it in an
 * SOARequester. Any failure in them is caught and returned as an ExceptionSOARequester. The string
 * overload parses an "&"-joined parameter string into a dictionary and delegates to the dictionary
 * overload.
 */
using Ant.SOA.Core.Entities;
using Ant.SOA.Core.Assert;
using Ant.SOA.Core.Config;
using Ant.SOA.Core.Entities.ESB;
using Ant.SOA.Core.Enums;
using Ant.SOA.Core.Exceptions;
using Ant.SOA.Core.Requesting.SOARequesterImpl;
using Ant.SOA.Core.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ant.SOA.Core.Requesting.SOAMethodImpl
{
    internal sealed class SOAMethod : ISOAMethod
    {
        private readonly SOAIoCMethodConfig _methodConfig;
        private readonly Assembly _entityAssembly;
        private Type _requestEntityType, _responseEntityType;
        private readonly MonitorLogEntity _monitorLog;
        public SOAMethod(SOAIoCMethodConfig methodConfig, Assembly entityAssembly,MonitorLogEntity log)
        {
            _monitorLog = log;
            _methodConfig = methodConfig;
            _entityAssembly = entityAssembly;
            SetEntityTypes();
        }

        

        /// <summary>
        /// 通过解析“&”连接的参数字符串获取请求实体并组装成请求器
        /// </summary>
        /// <param name="param">参数字符串，每个参数之间用“&”链接</param>
        /// <returns>返回请求器实例</returns>
        public ISOARequester GetRequester(string param)
        {
            try
            {
                // A null, empty or whitespace string skips parsing and still yields a requester
                // for a default entity, through the empty dictionary below.
                if (!string.IsNullOrWhiteSpace(param))
                {
                    Dictionary<string, string> paramDic = UtilTools.GetParamDictionary(param);
                    // The catch here covers parsing errors; errors while building the requester
                    // are already caught inside the dictionary overload.
                    return GetRequester(paramDic);
                }
                
            }
            catch (Exception ex)
            {
                return new ExceptionSOARequester(ex,_monitorLog);
            }
            return GetRequester(new Dictionary<string, string>());
        }

        /// <summary>
        /// 通过参数Dictionary集合获取请求实体并组装成请求器
        /// </summary>
        /// <param name="param">参数Dictionary集合，属性参数value为对应请求实体属性的值</param>
        /// <returns>返回请求器实例</returns>
        public ISOARequester GetRequester(Dictionary<string, string> param)
        {
            try
            {
                IRequestEntity requestEntity = GetEntity(param);
                _monitorLog.EntityName = requestEntity.GetType().FullName;
                // SOARequester's constructor creates the HTTP requesting object, which validates
                // the entity and header, so such errors also end up as an ExceptionSOARequester.
                return new SOARequester(_methodConfig, requestEntity, _responseEntityType,_monitorLog);
            }
            catch (Exception ex)
            {

                return new ExceptionSOARequester(ex,_monitorLog);
            }
            
        }

        /// <summary>
        ///  通过请求实体获取请求器
        /// </summary>
        /// <param name="requestEntity">请求实体</param>
        /// <returns>返回请求器实例</returns>
        public ISOARequester GetRequester(IRequestEntity requestEntity)
        {
            try
            {
                SOADebugger.AssertIsNotNull(requestEntity, new SOACallerException("请求实体不能为空"));
                _monitorLog.EntityName = requestEntity.GetType().FullName;
                return new SOARequester(_methodConfig, requestEntity, _responseEntityType,_monitorLog);
            }
            catch (Exception ex)
            {
                return new ExceptionSOARequester(ex,_monitorLog);
            }
        }

        /// <summary>
        /// 通过方法名称未获取请求实体和响应实体类型，并将类型信息储存已便获取时使用
        /// </summary>
        private void SetEntityTypes()
        {
            List<Type> entityTypeList = _entityAssembly.GetTypes().ToList();
            // Only the simple type name is compared, ignoring case. If two namespaces in the
            // assembly hold the same name, the first type in GetTypes order is taken.
            Type requestEntityType = entityTypeList.Find(t => t.Name.ToLower() == _methodConfig.RequestEntityName.ToLower());
            SOADebugger.AssertIsNotNull(requestEntityType, new SOAException(ResponseCode.ConfigError.C7004, string.Format("未通过配置的请求实体名称{0}获取到类型", _methodConfig.RequestEntityName)));
            this._requestEntityType = requestEntityType;
            Type responseEntityType = entityTypeList.Find(t => t.Name.ToLower() == _methodConfig.ResponseEntityName.ToLower());
            SOADebugger.AssertIsNotNull(responseEntityType, new SOAException(ResponseCode.ConfigError.C7004, string.Format("未通过配置的响应实体名称{0}获取到类型", _methodConfig.ResponseEntityName)));
            _responseEntityType = responseEntityType;
        }

        /// <summary>
        /// 生成一个新的实体
        /// </summary>
        /// <returns>返回BaseEntity请求实体实例</returns>
        private IRequestEntity GetNewInstance()
        {
            try
            {
                // The as cast yields null when the type does not implement IRequestEntity, and the
                // assert turns that into an error. Any error here, including one from Activator,
                // is rewrapped by the catch with code C4000.
                IRequestEntity entity = Activator.CreateInstance(_requestEntityType) as IRequestEntity;
                SOADebugger.AssertIsNotNull(entity, new SOACallerException("创建请求实体失败"));
                return entity;
            }
            catch(Exception ex)
            {
                throw new SOACallerException("创建实体失败",ResponseCode.AppError.C4000,ex);
            }
        }

        /// <summary>
        /// 通过BHEntity原型生成一个新的请求实体并初始化实体属性
        /// </summary>
        /// <param name="paramDic">参数Dictionary集合，参数名称为请求实体中属性名称，参数值为对应属性值</param>
        /// <returns>返回请求实体</returns>
        private IRequestEntity GetEntity(Dictionary<string, string> paramDic)
        {
            IRequestEntity reqEntity = GetNewInstance();
            if (paramDic == null || paramDic.Count == 0) return reqEntity;
            Type entityType = reqEntity.GetType();
            PropertyInfo[] propertyList = entityType.GetProperties();
            List<string> keyList = paramDic.Keys.ToList();
            // Each public property is matched to a dictionary key, ignoring case, and keys with no
            // matching property are ignored. If both "Name" and "name" are present, the first in
            // key order wins. String values are converted to the property type by Convertor.
            foreach (PropertyInfo info in propertyList)
            {
                string property = keyList.Find(p => p.Equals(info.Name, StringComparison.OrdinalIgnoreCase));
                if (string.IsNullOrWhiteSpace(property)) continue;
                info.SetValue(reqEntity, Convertor.ConvertByType(paramDic[property], info.PropertyType), null);
            }
            return reqEntity;
        }
    }
}
