/*
 * Turns an exception into response content made only of a response header. The constructor
 * substitutes a C4000 exception or header when either argument is null, so GetRespondContent can
 * dereference both. GetRespondContent takes the code from an SOAException (otherwise C4000) and
 * copies the message and stack traces into the header. It then stamps the end time and serializes
 * the header through a RespondBuilder. HandlerType and Request are not assigned in this class.
 */
using System;
using Ant.SOA.Core.Assert;
using Ant.SOA.Core.Entities;
using Ant.SOA.Core.Exceptions;

namespace Ant.SOA.Core.Respond.SOARespondImpl
{
    /// <summary>
    /// 通过Exception创建的SOAResponse
    /// </summary>
    internal sealed class ExceptionSOARespond : ISOARespond
    {
        private readonly Exception _exception;
        private readonly IRespondBuilder _contentBuilder;

        public ExceptionSOARespond(Exception ex, ResponseHeaderEntity header)
        {
            _exception = ex ?? new SOAException(Enums.ResponseCode.AppError.C4000, "错误捕获异常");
            _contentBuilder = new RespondBuilder();
            ResponseHeader = header ?? new ResponseHeaderEntity(Enums.ResponseCode.AppError.C4000, "请求头部未初始化");
        }

        #region ISOARespond接口实现

        public Type HandlerType { get; private set; }
        public ISOARequestEntity Request { get; private set; }
        public ResponseHeaderEntity ResponseHeader { get; private set; }

        public string GetRespondContent()
        {
            string rspCode = Enums.ResponseCode.GetRspCode(Enums.ResponseCode.AppError.C4000);
            SOAException soaException = _exception as SOAException;
            if (soaException != null)
            {
                rspCode = Enums.ResponseCode.GetRspCode(soaException.RspCode);
            }
            string rspDesc = _exception.Message;

            // A blank code, or one starting with "0", is not reported as-is; it falls back to the
            // C4000 code.
            if (string.IsNullOrWhiteSpace(rspCode) || rspCode.StartsWith("0"))
            {
                rspCode = Enums.ResponseCode.GetRspCode(Enums.ResponseCode.AppError.C4000);
            }

            //序列化响应头 用于返回供调试
            ResponseHeader.RspCode = rspCode;
            // Description and exception message carry the same text.
            ResponseHeader.RspDesc = rspDesc;
            ResponseHeader.RspExceptionMessage = _exception.Message;
            ResponseHeader.RspException = _exception.StackTrace;
            // Only one level of inner exception is recorded; deeper ones are dropped.
            if (_exception.InnerException != null)
            {
                ResponseHeader.RspInnerExceptionMessage = _exception.InnerException.Message;
                ResponseHeader.RspInnerException = _exception.InnerException.StackTrace;
            }

            ResponseHeader.InterfaceProcessEnd = DateTime.Now;
            _contentBuilder.AppendHeader(ResponseHeader);
            return _contentBuilder.GetContent();
        }

        #endregion ISOARespond接口实现
    }
}
