/*
 * Turns an exception captured earlier in the chain into a response and a monitor log entry.
 * GetResponse uses the exception directly when it is an SOAException, otherwise wraps it with code
 * C4000. It then fills the log with the exception type, messages, stacks, response code and
 * description, starts saving the log and returns an ExceptionSOAResponseEntity.
 */
using Ant.SOA.Core.Entities;
using Ant.SOA.Core.Entities.ESB;
using Ant.SOA.Core.Enums;
using Ant.SOA.Core.Exceptions;
using System;

namespace Ant.SOA.Core.Requesting.SOARequesterImpl
{
    internal  sealed class ExceptionSOARequester : ISOARequester
    {
        private readonly Exception _passException;
        private readonly MonitorLogEntity _monitorLog;

        public ExceptionSOARequester(Exception ex,MonitorLogEntity log)
        {
            // Null arguments are replaced here, so GetResponse always has a message to read and a
            // log to write to.
            _passException = ex??new SOAException(ResponseCode.AppError.C4000,"异常传递错误");
            _monitorLog = log ?? new MonitorLogEntity();
        }

        public ISOAResponseEntity GetResponse()
        {
            SOAException soaEx;
            if (_passException is SOAException)
            {
                soaEx = (SOAException)_passException;
            }
            else
            {
                soaEx = new SOAException(ResponseCode.AppError.C4000, "异常捕获", _passException);
            }
            _monitorLog.ExceptionType = soaEx.ExceptionType.GetHashCode();
            _monitorLog.Exception = _passException.Message;
            _monitorLog.ExceptionStack = _passException.StackTrace;
            if(_passException.InnerException != null)
            {
                _monitorLog.InnerException = _passException.InnerException.Message;
                _monitorLog.InnerExceptionStack = _passException.InnerException.StackTrace;
            }
            // The "d" format writes the enum's numeric value rather than its name.
            _monitorLog.RspCode = soaEx.RspCode.ToString("d");
            _monitorLog.RspDesc = soaEx.Message;
            ESBFunctionalityHandle.Instance.BeginSaveLog(_monitorLog);
            return new ExceptionSOAResponseEntity(_passException,DateTime.Now);
        }
    }
}
