/*
 * Serves an HTTP request by asking SOARespondFactory for a responder keyed on the concrete
 * handler's runtime type, then writing its content as plain text.
 */
using Ant.SOA.Core.Respond;
using System.Web;

namespace Ant.SOA.Interface.Handler
{
    /// <summary>
    /// SOA请求基础Handler
    /// </summary>
    public abstract class BaseHandler : IHandler, IHttpHandler
    {
        /// <summary>
        /// 处理请求
        /// </summary>
        /// <param name="context"></param>
        public void ProcessRequest(HttpContext context)
        {
            string respond = SOARespondFactory.GetRespond(this.GetType()).GetRespondContent();
            context.Response.ContentType = "text/plain";
            context.Response.Write(respond);
        }


        public bool IsReusable
        {
            get
            {
                // Returning false makes ASP.NET create a new handler instance for each request.
                return false;
            }
        }
    }
}
