/*
 * Builds the normal response for one request. GetRespondContent takes the current request from
 * SOARequestEntityFactory, copies its method name and namespace into the log entry, and constructs
 * an SOABusinessInvoker with this instance. It then serializes the header and the invoker's
 * ResponseEntity. If any of those steps throws, ExceptionSOARespond builds the content from the
 * exception and the current header instead. On both paths, the finally block stamps the send time
 * and hands the log entry to ESBFunctionalityHandle.BeginSaveLog.
 */
using System;
using Ant.SOA.Core.Assert;
using Ant.SOA.Core.Entities;
using Ant.SOA.Core.Enums;
using Ant.SOA.Core.Exceptions;
using Ant.SOA.Core.Config;

namespace Ant.SOA.Core.Respond.SOARespondImpl
{
    /// <summary>
    /// SOAResponse的具体实现
    /// </summary>
    internal sealed class SOARespond : ISOARespond
    {
        private readonly IRespondBuilder _contentBuilder;
        /// <summary>
        /// 日志服务端实例
        /// </summary>
        private LogServerDataEntity LogSrvData { get; set; }
        /// <summary>
        /// 响应头
        /// </summary>
        public ResponseHeaderEntity ResponseHeader { get; private set; }

        #region 构造

        public SOARespond(Type handlerType)
        {
            this.HandlerType = handlerType;
            _contentBuilder = new RespondBuilder();
            // The header starts as a C4000 placeholder. The log entry copies its ReqUID, so a log
            // and its response share one request id.
            this.ResponseHeader = new ResponseHeaderEntity(ResponseCode.AppError.C4000, "未初始化ResponseHeaderEntity");
            this.LogSrvData = new LogServerDataEntity{ReqUID=ResponseHeader.ReqUID};
        }

        #endregion 构造

        #region ISOARespond接口实现

        public Type HandlerType { get; private set; }

        public ISOARequestEntity Request { get; private set; }

        public string GetRespondContent()
        {
            try
            {
                SOAConfigHelper.CheckEsbUrlConfig("服务端");
                Request = SOARequestEntityFactory.GetSOARequest();
                InitLogSrvData(Request);
                // Request and the log fields are set before the invoker is constructed with this
                // instance.
                SOABusinessInvoker invoker = new SOABusinessInvoker(this);
                
                ResponseHeader.InterfaceProcessEnd = DateTime.Now;
                _contentBuilder.AppendHeader(ResponseHeader);
                _contentBuilder.AppendBody(invoker.ResponseEntity);

                return _contentBuilder.GetContent();
            }
            catch (Exception ex)
            {
                // The same ResponseHeader object is passed on, so values already set on it, such
                // as ReqUID, reach the error content.
                return new ExceptionSOARespond(ex, ResponseHeader).GetRespondContent();
            }
            finally
            {
                // This runs on success and failure alike, so each call sends one log entry. If the
                // failure came before InitLogSrvData, MethodName and Namespace are unset.
                LogSrvData.RspSentTime = DateTime.Now;
                Entities.ESB.ESBFunctionalityHandle.Instance.BeginSaveLog(LogSrvData);
            }
        }

        #endregion ISOARespond接口实现

        private void InitLogSrvData(ISOARequestEntity request)
        {
            LogSrvData.MethodName = request.Header.MethodName;
            LogSrvData.Namespace = request.Header.Namespace;
        }
    }
}
