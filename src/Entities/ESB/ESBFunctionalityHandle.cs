/*
 * Sends monitoring logs and internal exception reports to an ESB service, and asks it for
 * interface URLs, through HttpHelper with JSON bodies prefixed by an ESBActionType name. Log and
 * exception posts start with delegate BeginInvoke so that callers return at once, and each network
 * call sits inside a try block. Before a log post, CheckIsDisabled consults the config switch and
 * a five-minute back-off that ESBRequestError sets after a failed post. It also needs both
 * configured URLs to be non-blank, and it checks an ESB status that is fetched at most every five
 * minutes. The back-off flag, its timestamp and the cached status live on the single shared
 * instance and are read and written by the background threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ant.SOA.Core.Utility;
using Ant.SOA.Core.Utility.Serialization;
using Ant.SOA.Core.Config;
using Ant.SOA.Core.Enums;
using Ant.SOA.Core.SOAAssembly;
using Ant.SOA.Core.Requesting;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;

namespace Ant.SOA.Core.Entities.ESB
{
    /// <summary>
    /// Reached only through Instance; the private constructor keeps outside code from creating a
    /// second copy.
    /// </summary>
    internal class ESBFunctionalityHandle
    {
        /// <summary>
        /// 单例
        /// </summary>
        private static volatile ESBFunctionalityHandle _instance;

        /// <summary>
        /// Lock object for the second null test in Instance, so two threads racing on first access
        /// still create one instance.
        /// </summary>
        private static readonly object SyncObj = new object();

        /// <summary>
        /// 禁用ESB分钟数
        /// </summary>
        private const int DisableMinutes = 5;

        /// <summary>
        /// Timeout for log posts; the URL lookups use 30000 ms, and the status and exception calls
        /// use 3000 ms.
        /// </summary>
        private const int ESBRequestTimeoutMilliseconds = 5000;

        /// <summary>
        /// Minutes between ESB status fetches in IsDisableByESBStatus.
        /// </summary>
        private const int CheckESBStatusPeriod = 5;//检查ESB是否可用的频率

        /// <summary>
        /// Back-off flag: ESBRequestError sets it, and IsDisableByError clears it once
        /// DisableMinutes have passed since _disabledTime.
        /// </summary>
        private bool _isDisableESB ;

        private DateTime _disabledTime;

        /// <summary>
        /// Starts at DateTime.MinValue, so the first IsDisableByESBStatus call always fetches the
        /// status.
        /// </summary>
        private DateTime _lastCheckESBStatusTime;

        /// <summary>
        /// Starts in the constructor's Disable/Disable state, but it is replaced by a fetched
        /// status before it is first read. GetESBStatus also locks on whichever instance is
        /// current.
        /// </summary>
        private ESBStatusEntity _esbStatus = new ESBStatusEntity();

        private ESBFunctionalityHandle()
        {
        }

        public static ESBFunctionalityHandle Instance
        {
            get
            {
                // Double-checked creation: the volatile field lets this unlocked test skip the
                // lock once the instance exists.
                if (_instance == null)
                {
                    lock (SyncObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new ESBFunctionalityHandle();
                        }
                    }
                }
                return _instance;
            }
        }

        private static string ESBUrl
        {
            get
            {
                try
                {
                    // Any lookup failure returns an empty string, which CheckIsDisabled treats
                    // as a reason to skip sending.
                    return SOAConfig.Instance.GetUrl(SOAConst.SOA_ESB_URL_NAMESPACE).Url;
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Log posts go to this URL, while status, URL and exception calls go to ESBUrl; an empty
        /// result also makes CheckIsDisabled report disabled.
        /// </summary>
        private static string LogUrl
        {
            get
            {
                try
                {
                    return SOAConfig.Instance.GetUrl(SOAConst.SOA_ESB_LOG_URL_NAMESPACE).Url;
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Read from SOAConfig on each access rather than cached. When it is true, the ESB requests
        /// in this class are skipped.
        /// </summary>
        private bool ConfigDisableESB
        {
            get
            {
                return !SOAConfig.Instance.SOASwitch.EnableESB;
            }
        }
        /// <summary>
        /// 与ESB通讯异常时，暂时禁用ESB
        /// </summary>
        public void ESBRequestError()
        {
            // Starts the back-off: after an error at 10:00:00, IsDisableByError reports disabled
            // until 10:05:00. PostLogToESB calls this from its catch block.
            _isDisableESB = true;
            _disabledTime = DateTime.Now;
        }

        public void BeginSaveLog(ISOAHttpRequesting requesting, ISOAResponseEntity responseEntity)
        {
            // A null requesting or responseEntity yields a null log, which PostLogToESB drops
            // after its disabled check.
            BeginSaveLog(ProcessToMonitorLogEntity(requesting,responseEntity));
        }

        /// <summary>
        /// Posts a MonitorLogEntity, or the provider's LogServerDataEntity as logSrv followed by its JSON.
        /// </summary>
        public void BeginSaveLog(object log)
        {
            try
            {
                var postLogToESB = new Action<object>(PostLogToESB);
                // BeginInvoke runs PostLogToESB on a thread-pool thread and returns at once; no
                // callback or state is passed.
                postLogToESB.BeginInvoke(log, null, null);
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Copies request header, response header and timing data into a log entity. It returns
        /// null when either input is null, and an exception from the property reads reaches the
        /// caller of BeginSaveLog.
        /// </summary>
        private MonitorLogEntity ProcessToMonitorLogEntity(ISOAHttpRequesting requesting, ISOAResponseEntity responseEntity)
        {

            if (requesting == null || responseEntity == null)
            {
                return null;
            }
            var header = requesting.RequestHeader;

            var reqEntity = requesting.RequestEntity;
            var inputData = requesting.GetLogRequestingData();
            var logEntity = new MonitorLogEntity
                                     {
                                         AccountID = header.AccountID,
                                         BeginTime = responseEntity.Header.InterfaceProcessStart,
                                         EndTime = responseEntity.Header.InterfaceProcessEnd,
                                         CoreVersion = Assembly.GetCallingAssembly().GetName().Version.ToString(),
                                         ExceptionStack = responseEntity.Header.RspException,
                                         InputData = inputData,
                                         MethodName = header.MethodName,
                                         MethodVersion = header.MethodVersion.HasValue ? header.MethodVersion.Value : 0,
                                         NameSpace = header.Namespace,
                                         ProtocolVersion = header.Version,
                                         ReqSentTime = responseEntity.RequestTime,
                                         RspRcvdTime = responseEntity.ResponseTime,
                                         RspCode = responseEntity.Header.RspCode,
                                         RspDesc = responseEntity.Header.RspDesc,
                                         DstSrvName = responseEntity.Header.DstSystemName ?? "",
                                         ReqUID = responseEntity.Header.ReqUID,
                                         SrcSrvName = header.ComputerName,
                                         TransacationId = responseEntity.TransacationID,
                                         RequestUrl = responseEntity.RequestUrl
                                     };
            // Entity name and version come from the request entity's type and its assembly; they
            // stay unset when there is no request entity.
            if (reqEntity != null)
            {
                logEntity.EntityVersion = reqEntity.EntityType.Assembly.GetName().Version.ToString();
                logEntity.EntityName = reqEntity.EntityType.FullName;
            }


            //http 通讯异常
            if (!string.IsNullOrWhiteSpace(responseEntity.Header.RspDesc))
            {
                // Exception text comes from RspDesc here, but the block below overwrites it when
                // RspExceptionMessage is also present. ExceptionStack keeps the header's
                // RspException unless the long-text branch replaces it.
                logEntity.Exception = responseEntity.Header.RspDesc;
                // Text longer than 512 characters is cut to its first 500 characters, and the full
                // text moves to ExceptionStack. A 600-character RspDesc logs 500 characters here
                // and all 600 there, while a 510-character one is kept whole.
                if (logEntity.Exception.Length > 512)
                {
                    logEntity.Exception = logEntity.Exception.Substring(0, 500);
                    logEntity.ExceptionStack = responseEntity.Header.RspDesc;
                }
            }
            //内部过滤器抛出的异常
            if (!string.IsNullOrWhiteSpace(responseEntity.Header.RspExceptionMessage))
            {
                // Takes precedence over RspDesc; long text is cut to 500 characters without being
                // copied to ExceptionStack.
                logEntity.Exception = responseEntity.Header.RspExceptionMessage;
                if (logEntity.Exception.Length > 512)
                {
                    logEntity.Exception = logEntity.Exception.Substring(0, 500);
                }
            }
            //http 通讯的异常
            if (!string.IsNullOrWhiteSpace(responseEntity.Header.RspInnerException))
            {
                // The same 512/500 rule applies to the inner exception, and the full long text
                // goes to InnerExceptionStack.
                logEntity.InnerException = responseEntity.Header.RspInnerException;
                if (logEntity.InnerException.Length > 512)
                {
                    logEntity.InnerException = logEntity.InnerException.Substring(0, 500);
                    logEntity.InnerExceptionStack = responseEntity.Header.RspInnerException;
                }
            }
            //内部的异常
            if (!string.IsNullOrWhiteSpace(responseEntity.Header.RspInnerExceptionMessage))
            {
                // Overrides RspInnerException when both are set; cutting the text here leaves
                // InnerExceptionStack as it was set earlier.
                logEntity.InnerException = responseEntity.Header.RspInnerExceptionMessage;
                if (logEntity.InnerException.Length > 512)
                {
                    logEntity.InnerException = logEntity.InnerException.Substring(0, 500);
                }
            }
            return logEntity;

        }


        private void PostLogToESB(object log)
        {
            try
            {
                // The disabled check runs before the null check, so even a null log can trigger a
                // status fetch over the network.
                if (CheckIsDisabled())
                {
                    return;
                }
                if (log == null)
                {
                    return;
                }
                var sendData = (log is LogServerDataEntity ? ESBActionType.logSrv.ToString() : "") + SerializerFactory.ToSerialize(log, SerializerType.JSON);
                // The response is not read. Any failure here, in serialization or in the HTTP
                // call, starts the five-minute back-off through ESBRequestError.
                HttpHelper.GetResponse(LogUrl, sendData, ESBRequestTimeoutMilliseconds);
            }
            catch (Exception)
            {
                ESBRequestError();
            }

        }
        #region ESB 提供的接口
        /// <summary>
        /// 获取核心类库的URI
        /// </summary>
        /// <returns></returns>
        public UrlConfig GetUrlConfig(string key)
        {
            try
            {
                // Only the config switch is checked; the error back-off and status checks in
                // CheckIsDisabled don't apply to URL lookups.
                if (ConfigDisableESB)
                {
                    return null;
                }
                // The request body is the InterfaceUrl action name followed directly by a JSON
                // list that holds only the key.
                var actionString = string.Format("{0}{1}",ESBActionType.InterfaceUrl, SerializerFactory.ToSerialize(new List<string>{key}, SerializerType.JSON));
                //请求ESB接入点，获取URL
                var urlResponse = HttpHelper.GetResponse(ESBUrl, actionString,30000);
                if (!string.IsNullOrWhiteSpace(urlResponse))
                {
                    var urlDictionary = SerializerFactory
                                .ToObject<Dictionary<string, string>>(urlResponse, SerializerType.JSON);
                    if (urlDictionary != null && urlDictionary.Count > 0)
                    {
                        // If the response lacks the key, the indexer throws KeyNotFoundException,
                        // which the catch reports before null is returned.
                        return new UrlConfig
                        {
                            Url = urlDictionary[key],
                            NameSpace = key,
                        };
                    }
                }
            }
            catch (Exception e)
            {
                // Reports the failure to the ESB exception endpoint asynchronously; null is then
                // returned.
                SOAInnerExceptionHandler.Handle(e);
            }
            return null;
        }

        /// <summary>
        /// Asks for the URLs of every import namespace in one call and returns the service's
        /// key-to-URL map. It returns null when ESB is switched off, when there are no namespaces,
        /// when the response is blank, or when anything throws.
        /// </summary>
        public Dictionary<string,string> GetInterfaceUrlDictionary()
        {

            try
            {
                if (ConfigDisableESB)
                {
                    return null;
                }
                var importNamespaceList = SOAAssemblyHelper.GetImportNamespaceList();
                if (importNamespaceList == null || !importNamespaceList.Any()) return null;
                var actionString = string.Format("{0}{1}", ESBActionType.InterfaceUrl,
                                                 SerializerFactory.ToSerialize(importNamespaceList, SerializerType.JSON));
                //请求ESB接入点，获取URL
                var urlResponse = HttpHelper.GetResponse(ESBUrl, actionString, 30000);
                if (!string.IsNullOrWhiteSpace(urlResponse))
                {
                    return SerializerFactory
                        .ToObject<Dictionary<string, string>>(urlResponse, SerializerType.JSON);
                }
            }
            catch (Exception)
            {
                
            }

            return null;
        }

        public void AsyncHandleException(SOAInnerExceptionHandler handler)
        {
            try
            {
                if (ConfigDisableESB)
                {
                    return;
                }
                var handleException = new Action<SOAInnerExceptionHandler>(HandleException);
                // Runs HandleException on a thread-pool thread, where the config switch is tested
                // again.
                handleException.BeginInvoke(handler, null, null);
            }
            catch (Exception)
            {

            }
        }
        private void HandleException(SOAInnerExceptionHandler handler)
        {
            try
            {
                if (ConfigDisableESB)
                {
                    return;
                }
                if (handler == null)
                {
                    return;
                }
                // Failures of this post are swallowed and, unlike failed log posts, don't start
                // the back-off.
                var actionString = string.Format("{0}{1}", ESBActionType.HandleException, SerializerFactory.ToSerialize(handler, SerializerType.JSON));
                //向ESB发送
                HttpHelper.GetResponse(ESBUrl, actionString, 3000);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Fetches the ESB status. If the lock isn't won or the response is blank, it falls through
        /// to a default entity that marks both handlers disabled, and an exception gives the same
        /// state explicitly.
        /// </summary>
        private ESBStatusEntity GetESBStatus()
        {
            try
            {

                var locked = false;
                // IsDisableByESBStatus replaces _esbStatus, so the object locked is kept to be released.
                var lockedStatus = _esbStatus;
                // Waits up to 3100 ms for a thread that is already fetching; a thread that gets
                // the lock after waiting still makes its own request.
                Monitor.TryEnter(lockedStatus, 3100, ref locked);
                if (locked)
                {
                    try
                    {
                        var esbResponse = HttpHelper.GetResponse(ESBUrl, ESBActionType.ESBStatus.ToString(), 3000);
                        if (!string.IsNullOrWhiteSpace(esbResponse))
                        {
                            return SerializerFactory
                                        .ToObject<ESBStatusEntity>(esbResponse, SerializerType.JSON);
                        }
                    }
                    finally
                    {
                        Monitor.Exit(lockedStatus);
                    }
                }

            }
            catch (Exception )
            {
                return new ESBStatusEntity { EsbLogHandlerStatus = ESBStatusEntity.Status.Disable, ESBHandlerStatus = ESBStatusEntity.Status.Disable };
            }
            // Reached on lock timeout or a blank response. The constructor's defaults keep log
            // sending disabled until the next fetch, five minutes later.
            return new ESBStatusEntity();
        }

        #endregion

        #region 禁用ESB处理,私有方法
        /// <summary>
        /// 是否禁用ESB
        /// </summary>
        /// <returns></returns>
        private bool CheckIsDisabled()
        {
            //ESB模块已被核心类库配置为关闭
            if (ConfigDisableESB)
            {
                return true;
            }
            //当禁用ESB的功能已被触发
            if (IsDisableByError())
            {
                return true;
            }
            //ESB地址为空的话
            if (string.IsNullOrWhiteSpace(LogUrl) || string.IsNullOrWhiteSpace(ESBUrl))
            {
                return true;
            }
            // Checked last because it may make a network request; the earlier tests short-circuit
            // it.
            if (IsDisableByESBStatus())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 通过ESB的状态判时是否禁用ESB
        /// </summary>
        /// <returns></returns>
        private bool IsDisableByESBStatus()
        {

            // CompareTo less than 1 means the deadline is at or before now, so status is fetched
            // when CheckESBStatusPeriod minutes have passed.
            if (_lastCheckESBStatusTime.AddMinutes(CheckESBStatusPeriod).CompareTo(DateTime.Now) < 1)
            {
                // Example: a fetch at 10:00 makes any call at or after 10:05 fetch again. The
                // timestamp is written after the fetch, so calls that arrive meanwhile also see an
                // expired time and wait on GetESBStatus's lock.
                _esbStatus = GetESBStatus();
                _lastCheckESBStatusTime = DateTime.Now;
            }
            // Only the log handler status gates sending; ESBHandlerStatus is not read in this
            // class.
            return _esbStatus.EsbLogHandlerStatus== ESBStatusEntity.Status.Disable;
        }

        /// <summary>
        /// 通讯异常，禁用ESB
        /// </summary>
        /// <returns></returns>
        private bool IsDisableByError()
        {
            if (_isDisableESB)
            {
                // Example: disabled at 10:00:00, this returns true until 10:05:00, and from then
                // on it clears the flag and returns false.
                if (_disabledTime.AddMinutes(DisableMinutes).CompareTo(DateTime.Now) < 1)
                {
                    _isDisableESB = false;
                    return false;
                }
                return true;
            }
            return false;
        }
        #endregion
    }

    #region ESB可用状态实体
    /// <summary>
    /// Status reply that GetESBStatus deserializes; its data contract members are the two handler
    /// states.
    /// </summary>
    [DataContract]
    public class ESBStatusEntity
    {
        public enum Status
        {
            Enable = 0,
            Disable = 1
        }

        /// <summary>
        /// Both states start as Disable, which is what GetESBStatus's fallback paths return.
        /// </summary>
        public ESBStatusEntity()
        {
            ESBHandlerStatus = Status.Disable;
            EsbLogHandlerStatus = Status.Disable;
        }    

   
        [DataMember]
        public Status ESBHandlerStatus { get; set; }
        [DataMember]
        public Status EsbLogHandlerStatus { get; set; }
    }
    #endregion
}
