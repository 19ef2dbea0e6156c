/*
 * Base exception of the framework, carrying a response code and a classification of which side is
 * at fault. When no classification is given, it comes from the assembly that invoked the
 * constructor: Caller if that assembly bears SOAAssemblyFlag, Provider if it does not, and SOA if
 * reading its attributes throws. The public constructors replace a null or absent response code
 * with AppError C4000. Both values are written into serialization data and read back from it.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using Ant.SOA.Core.Attributes;
using Ant.SOA.Core.Enums;
using Ant.SOA.Core.Permission;

namespace Ant.SOA.Core.Exceptions
{

    [Serializable]
    public class SOAException : ApplicationException
    {
        private Enum _rspCode;
        public Enum RspCode
        {
            get { return _rspCode; }
            set { _rspCode = value; }
        }

        #region  _exceptionType
        private SOAExceptionType _exceptionType = SOAExceptionType.Unspecified;

        internal SOAExceptionType ExceptionType
        {
            get
            {
                return _exceptionType;
            }
            set
            {
                _exceptionType = value;
            }
        }

        private SOAExceptionType GetExceptionTypeByAssembly(Assembly assembly)
        {
            try
            {
                var attrs = assembly.GetCustomAttributes(typeof(SOAAssemblyFlag), false);
                // An SOAAssemblyFlag attribute on the assembly means Caller.
                return (attrs.Length > 0 && attrs[0] != null) ? SOAExceptionType.Caller : SOAExceptionType.Provider;
            }
            catch (Exception)
            {
                return SOAExceptionType.SOA;
            }
        }
        #endregion

        public SOAException(Enum rspCode, string message)
            : base(message)
        {
            RspCode = rspCode ?? ResponseCode.AppError.C4000;
            // The classification is taken from the assembly of the method that invoked this
            // constructor.
            ExceptionType = GetExceptionTypeByAssembly(Assembly.GetCallingAssembly());
        }

        public SOAException(string message)
            : base(message)
        {

            RspCode = ResponseCode.AppError.C4000;
            ExceptionType = GetExceptionTypeByAssembly(Assembly.GetCallingAssembly());
        }

        public SOAException(Enum rspCode, string message, Exception inner)
            : base(message, inner)
        {
            RspCode = rspCode ?? ResponseCode.AppError.C4000;
            ExceptionType = GetExceptionTypeByAssembly(Assembly.GetCallingAssembly());
        }

        /// <summary>
        /// Framework code can set the classification directly; only Unspecified triggers the
        /// assembly lookup. This overload leaves RspCode null.
        /// </summary>
        internal SOAException(string message, SOAExceptionType exceptionType= SOAExceptionType.Unspecified, Exception innerEx=null) :base(message,innerEx)
        {
            ExceptionType = exceptionType;
            if (exceptionType == SOAExceptionType.Unspecified) ExceptionType = GetExceptionTypeByAssembly(Assembly.GetCallingAssembly());
        }


        public SOAException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key names must match those written in GetObjectData.
            RspCode = (Enum)info.GetValue("RspCode", typeof(Enum));
            ExceptionType = (SOAExceptionType)info.GetValue("ExceptionType", typeof(SOAExceptionType));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("RspCode", RspCode, typeof(Enum));
            info.AddValue("ExceptionType", ExceptionType);
        }

    }
}
