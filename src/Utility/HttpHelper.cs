/*
 * Runs HTTP work for SOA calls. GetResponse POSTs a UTF-8 string and returns the reply text.
 * GetRequest reads the body of the current ASP.NET request. Before sending,
 * AddRequestTrackToRequestHeader copies call-chain tracking values from the current HttpContext
 * into the outgoing headers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace Ant.SOA.Core.Utility
{
    /// <summary>
    /// Http请求工具。
    /// </summary>
    class HttpHelper
    {
        private const string RequestTrackAppIdKey = "tcrt_appid";
        private const string RequestTrackTransactionKey = "tcrt_tranid";
        /// <summary>
        /// 以Post方式请求指定Url,并获得响应内容
        /// </summary>
        /// <param name="url">要请求的URl</param>
        /// <param name="data">请求的内容</param>
        /// <param name="timeout">超时时间（毫秒）</param>
        public static string GetResponse(string url, string data,int timeout = 30000)
        {
            if (string.IsNullOrWhiteSpace(url)) throw new Exception("请求url为空");
            // A null body is sent as an empty one with ContentLength 0.
            if (data == null) data = "";
            var request = WebRequest.Create(url) as HttpWebRequest;
            // A URL scheme that does not produce an HttpWebRequest gives null instead of an
            // exception.
            if (request == null) return null;
            request.Timeout = timeout;
            request.Method = "POST";
            // ContentLength is the UTF-8 byte count, not the character count. For example, "中" is
            // one character but three bytes.
            byte[] content = Encoding.UTF8.GetBytes(data);


            request.ContentType = "application/xml;charset=utf-8";
            request.ContentLength = content.Length;


            // Headers have to be added before GetRequestStream. HttpWebRequest does not allow
            // header changes once the stream is open.
            AddRequestTrackToRequestHeader(request);

            using (var stream = request.GetRequestStream())
            {
                stream.Write(content, 0, content.Length);
                // Non-success HTTP statuses and timeouts surface as WebException from this call,
                // so no text is returned for them.
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        if (responseStream == null) { return null; }
                        using (var reader = new StreamReader(responseStream))
                        {
                            return reader.ReadToEnd();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取Request数据
        /// </summary>
        public static string GetRequest()
        {
            // Returns "" outside a request context and for an empty or whitespace body. The input
            // stream is disposed, so it can be read only once.
            if (HttpContext.Current == null) return "";
            using (Stream stream = HttpContext.Current.Request.InputStream)
            {
                string content;
                using (var sr = new StreamReader(stream))
                {
                    content = sr.ReadToEnd();
                    sr.Close();
                }
                stream.Close();
                return string.IsNullOrWhiteSpace(content) ? "" : content;
            }
        }


        /// <summary>
        /// 把调用链的跟踪信息（如请求的应用、交易）加入到Soa请求的Http头信息中
        /// </summary>
        private static void AddRequestTrackToRequestHeader(HttpWebRequest httpWebRequest)
        {
            try
            {
                var context = HttpContext.Current;
                if (context == null)
                    return;
                // The app id comes from application-wide state and the transaction id from
                // per-request Items. Values are trimmed, and blank ones are skipped.
                var objTmsAppId = context.Application[RequestTrackAppIdKey];
                if (objTmsAppId != null && objTmsAppId.ToString().Trim().Length > 0)
                {
                    httpWebRequest.Headers.Add(RequestTrackAppIdKey, objTmsAppId.ToString().Trim());
                }

                // set tran id;
                var objTmsTranId = context.Items[RequestTrackTransactionKey];
                if (objTmsTranId != null && objTmsTranId.ToString().Trim().Length > 0)
                {
                    httpWebRequest.Headers.Add(RequestTrackTransactionKey, objTmsTranId.ToString().Trim());
                }
            }
            catch(Exception e)
            {
                // Errors are only written to debug output, and the request goes ahead without the
                // tracking headers.
                Debug.WriteLine("soa AddRequestTrackToRequestHeader error:"+e);
            }
        }
    }
}
