/*
 * An SOAException always classed as Caller; this replaces the assembly-based class set by the base
 * constructor, and a null code still falls back to C4000 there.
 */
using System;
using Ant.SOA.Core.Enums;

namespace Ant.SOA.Core.Exceptions
{
    [Serializable]
    sealed class SOACallerException : SOAException
    {
        public SOACallerException(string message, Enum rspCode = null, Exception innerEx = null)
                : base(rspCode, message, innerEx)
        {
            ExceptionType=SOAExceptionType.Caller;
        }
    }
}
