/*
 * Carries an exception captured during method lookup. Every GetRequester overload ignores its
 * argument and returns the same ExceptionSOARequester, which reports and logs the error when its
 * response is requested.
 */
using Ant.SOA.Core.Entities;
using Ant.SOA.Core.Entities.ESB;
using Ant.SOA.Core.Requesting.SOARequesterImpl;
using System;
using System.Collections.Generic;

namespace Ant.SOA.Core.Requesting.SOAMethodImpl
{
    internal  sealed class ExceptionSOAMethod:ISOAMethod
    {
        internal ExceptionSOAMethod(Exception ex,MonitorLogEntity log)
        {
            Requester = new ExceptionSOARequester(ex,log);
        }

        private ExceptionSOARequester Requester { get; set; }
      
    

        public ISOARequester GetRequester(string param)
        {
            return Requester;
        }

        public ISOARequester GetRequester(Dictionary<string, string> param)
        {
            return Requester;
        }

        public ISOARequester GetRequester(IRequestEntity requestObj)
        {
            return Requester;
        }
    }
}
