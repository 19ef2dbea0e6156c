/*
 * Static helpers that send a request with a header and entity built by the caller, bypassing the
 * IoC configuration path. Both build an SOARequester and return its response. An exception thrown
 * while building the requester becomes an ExceptionSOAResponseEntity stamped with the start time.
 */
using Ant.SOA.Core.Entities;
using Ant.SOA.Core.Requesting.SOARequesterImpl;
using System;

namespace Ant.SOA.Core.SOAHttp
{
    public class SOAHttpHelper
    {
        public static SOAResponseEntity<T> GetResposne<T>(IRequestEntity entity, RequestHeaderEntity header)
           where T:class,IResonseEntity
        {
            DateTime start = DateTime.Now;
            try
            {
                ISOAResponseEntity soaRes = new SOARequester(header, entity, typeof(T)).GetResponse();
                // The as cast passes null to the generic wrapper when the response is not an
                // SOAResponseEntity.
                return new SOAResponseEntity<T>(soaRes as SOAResponseEntity);
            }
            catch (Exception ex)
            {
                return new SOAResponseEntity<T>(new ExceptionSOAResponseEntity(ex, start));
            }
        }

        /// <summary>
        /// 检索响应
        /// </summary>
        /// <param name="entity">请求实体</param>
        /// <param name="header">报文头</param>
        /// <returns>一个ISOAResponseEntity实例对象</returns>
        public static ISOAResponseEntity GetResponse(IRequestEntity entity, RequestHeaderEntity header)
        {
            DateTime start = DateTime.Now;
            try
            {
                return new SOARequester(header, entity).GetResponse();
            }
            catch (Exception ex)
            {
                return  new ExceptionSOAResponseEntity(ex, start);
            }
        }
    }
    
}
