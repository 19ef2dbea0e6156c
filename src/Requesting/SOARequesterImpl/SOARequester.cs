/*
 * Sends a request for one method and records the outcome in a monitor log. Both constructors store
 * the response entity type on the header, pick the HTTP requesting object through
 * SOARequestingFactory and check the ESB URL configuration. The first constructor, used by
 * SOAMethod, builds the header and takes the shared log; the second, used by SOAHttpHelper, takes
 * a header and builds its log from the entity and header. GetResponse makes the call and turns any
 * exception into an ExceptionSOAResponseEntity stamped with the start time. Either way it copies
 * timing, codes and identifiers from the response into the log before saving it.
 */
using Ant.SOA.Core.Entities;
using Ant.SOA.Core.Entities.ESB;
using Ant.SOA.Core.Requesting.HttpRequesting;
using Ant.SOA.Core.Enums;
using System;
using Ant.SOA.Core.Config;

namespace Ant.SOA.Core.Requesting.SOARequesterImpl
{
    internal  sealed class SOARequester : ISOARequester
    {
        private readonly ISOAHttpRequesting _soaRequesting;
        private readonly RequestHeaderEntity _requestHeader;
        private readonly IRequestEntity _requestEntity;
        private readonly Type _responseEntityType;
        private readonly MonitorLogEntity _monitorLog;
        /// <summary>
        /// 创建SOARequester实例
        /// </summary>
        /// <param name="methodConfig">方法配置参数</param>
        /// <param name="requestEntity">请求实体</param>
        /// <param name="responseEntityType">响应实体类型</param>
        public SOARequester(SOAIoCMethodConfig methodConfig,IRequestEntity requestEntity,Type responseEntityType,MonitorLogEntity log)
        {
            _monitorLog = log;
            _requestEntity = requestEntity;
            _responseEntityType = responseEntityType;
            // The timeout and response type come from the method configuration, so every requester
            // for that method uses the configured timeout.
            _requestHeader = new RequestHeaderEntity(methodConfig.MethodName, methodConfig.MethodVersion)
            {
                RequestTimeout = methodConfig.Timeout,
                ResponseEntityType = responseEntityType
            };
            _soaRequesting = SOARequestingFactory.GetRequesting(requestEntity, _requestHeader);
            // The URL check runs after the requesting object is built, so an entity or header
            // error is raised before a missing ESB URL is reported.
            SOAConfigHelper.CheckEsbUrlConfig("接入端");
        }

        /// <summary>
        /// 创建SOARequester实例
        /// </summary>
        /// <param name="header">SOA请求报文头实体</param>
        /// <param name="requestEntity"> SOA请求实体</param>
        /// <param name="responseEntityType">响应实体类型</param>
        public SOARequester(RequestHeaderEntity header, IRequestEntity requestEntity, Type responseEntityType = null)
        {
            _requestEntity = requestEntity;
            _requestHeader = header;
            _responseEntityType = responseEntityType;
            // This writes to the caller's header object, so a header reused across calls carries
            // the most recent response type, or null when none was given.
            _requestHeader.ResponseEntityType =_responseEntityType;
            _soaRequesting = SOARequestingFactory.GetRequesting(requestEntity, _requestHeader);
            _monitorLog = new MonitorLogEntity(requestEntity, header);
            SOAConfigHelper.CheckEsbUrlConfig("接入端");
        }

        /// <summary>
        /// 获取请求的响应
        /// </summary>
        /// <returns></returns>
        public ISOAResponseEntity GetResponse()
        {
            // This initial entity is replaced by the result of the call or the catch, so it is
            // never returned.
            ISOAResponseEntity responseEntity = new SOAResponseEntity();
            responseEntity.BodyType = _responseEntityType;
            DateTime start = DateTime.Now;
            try
            {
                responseEntity = _soaRequesting.GetResponse();
            }
            catch (Exception ex)
            {
                responseEntity = new ExceptionSOAResponseEntity(ex, start);
            }
            finally
            {
                // The finally block runs after both success and failure, so a log entry is saved
                // either way.
                _monitorLog.InputData = _soaRequesting==null?"":_soaRequesting.GetLogRequestingData();
                _monitorLog.BeginTime = responseEntity.Header.InterfaceProcessStart;
                _monitorLog.EndTime = responseEntity.Header.InterfaceProcessEnd;
                _monitorLog.Exception = responseEntity.Header.RspExceptionMessage;
                _monitorLog.ExceptionStack = responseEntity.Header.RspException;
                _monitorLog.ReqSentTime = responseEntity.RequestTime;
                _monitorLog.RspRcvdTime = responseEntity.ResponseTime;
                _monitorLog.RspCode = responseEntity.Header.RspCode;
                _monitorLog.RspDesc = responseEntity.Header.RspDesc;
                _monitorLog.DstSrvName = responseEntity.Header.DstSystemName;
                _monitorLog.ReqUID = responseEntity.Header.ReqUID;
                _monitorLog.TransacationId = responseEntity.TransacationID;
                _monitorLog.RequestUrl = responseEntity.RequestUrl;
                ESBFunctionalityHandle.Instance.BeginSaveLog(_soaRequesting,responseEntity);
            }
            return responseEntity;
        }

    }

}
