/*
 * Turns an exception caught during an SOA call into a response entity whose Header carries a
 * response code, a description and exception text. The constructor stamps the request and response
 * times, then picks a path by exception kind. An SOAException keeps its own code. A WebException
 * is split into timeout or connect-failure network codes. Anything else goes to ExceptionHandle,
 * which wraps it as AppError C4000. If the mapping itself throws, the catch still builds a C4000
 * header holding both exceptions. The GetBody-style accessors return null when BodyJson is blank
 * and defer to the base class otherwise.
 */
using System;
using System.IO;
using System.Net;
using Ant.SOA.Core.Entities.ESB;
using Ant.SOA.Core.Enums;
using Ant.SOA.Core.Exceptions;

namespace Ant.SOA.Core.Entities
{
    /// <summary>
    /// 异常响应实体
    /// </summary>
    public class ExceptionSOAResponseEntity : SOAResponseEntity, ISOAResponseEntity
    {
        /// <summary>
        /// 异常响应实体
        /// </summary>
        /// <param name="ex">异常</param>
        internal ExceptionSOAResponseEntity(Exception ex, DateTime startTime)
        {
            // RequestTime comes from the caller, so the span covers the whole failed call;
            // ResponseTime is the moment the exception is converted.
            RequestTime = startTime;
            ResponseTime = DateTime.Now;

            try
            {
                // SOAException is tested first, so a thrown SOA error keeps its own response code
                // instead of being wrapped as C4000.
                if (ex is SOAException)
                {
                    SOAExceptionHandle(ex as SOAException);
                }
                else if (ex is WebException)
                {
                    WebExceptionHandle(ex as WebException);
                }
                else
                {
                    ExceptionHandle(ex);
                }
            }
            catch (Exception mappingEx)
            {
                // This is the fallback when a handler throws, for example on a failed cast in
                // ExceptionHandle: the header still gets code 4000, with the original exception in
                // RspException and the mapping failure in RspInnerException.
                Header = new ResponseHeaderEntity(ResponseCode.AppError.C4000, mappingEx.Message)
                {
                    RspException = ex.ToString(),
                    RspInnerException = mappingEx.ToString()
                };
            }
        }

        /// <summary>
        /// Normalises ex to an SOAException and builds the header from it; webException is the body
        /// text read from a failed HTTP response, and it is appended to RspInnerException.
        /// </summary>
        private void ExceptionHandle(Exception ex, string webException = "")
        {
            SOAException soaexp;
            if (ex is SOAException)
            {
                soaexp = (SOAException)ex;
            }
            else
            {
                if (ex.InnerException != null)
                {
                    // An inner exception whose type name contains "SOA" is cast directly to
                    // SOAException; if that cast fails, the constructor's catch builds the
                    // fallback header.
                    if (ex.InnerException.GetType().Name.Contains("SOA"))
                    {
                        soaexp = (SOAException)ex.InnerException;
                    }
                    else
                    {
                        // The wrapper's own inner exception is ex.InnerException, not ex, so
                        // RspInnerException later shows the inner exception's text.
                        soaexp =
                            new SOAException(ResponseCode.AppError.C4000,
                                string.Format("请求发生错误[{0}]", ex.InnerException), ex.InnerException);
                    }
                }
                else
                {
                    soaexp = new SOAException(ResponseCode.AppError.C4000, string.Format("请求发生错误[{0}]", ex.Message), ex);
                }
            }

            // DstSystemName is cleared because the header constructor fills it with this machine's
            // name.
            Header = new ResponseHeaderEntity(soaexp.RspCode, soaexp.Message)
            {
                RspException = soaexp.ToString(),
                DstSystemName = string.Empty
            };

            if (soaexp.InnerException != null)
                Header.RspInnerException = soaexp.InnerException.ToString();

            // This runs even when soaexp has no inner exception: RspInnerException is then null,
            // and null plus a string gives just webException, possibly an empty string.
            Header.RspInnerException += webException;
        }

        /// <summary>
        /// Maps a WebException by whether a response arrived. With no response, Timeout gives 3003
        /// and ConnectFailure gives 3001. With a response, ProtocolError carrying HTTP 408 gives
        /// 3003. Every other case goes to ExceptionHandle along with the response body text.
        /// </summary>
        private void WebExceptionHandle(WebException wex)
        {
            // Read up front so the fallback paths can attach the server's error body; it is empty
            // when there is no response.
            string webExceptionResponse = GetWebExceptionResponse(wex);
            if (wex.Response == null)
            {
                switch (wex.Status)
                {
                    //类库发现客户端超时的异常时候，会获取不到Response，会抛出WebException，引起状态是ReceiveFailure或者是Timeout的WebException异常。
                    case WebExceptionStatus.Timeout:
                        Header = new ResponseHeaderEntity(ResponseCode.NetworkError.C3003, string.Format("请求发生错误[{0}]", wex.Message))
                        {
                            RspException = wex.ToString(),
                            DstSystemName = string.Empty
                        };
                        if (wex.InnerException != null) Header.RspInnerException = wex.InnerException.ToString();
                        break;
                    case WebExceptionStatus.ConnectFailure:
                        Header = new ResponseHeaderEntity(ResponseCode.NetworkError.C3001, string.Format("请求发生错误[{0}]", wex.Message))
                        {
                            RspException = wex.ToString(),
                            DstSystemName = string.Empty
                        };
                        if (wex.InnerException != null) Header.RspInnerException = wex.InnerException.ToString();
                        break;
                    default:
                        ExceptionHandle(wex, webExceptionResponse);
                        break;
                }
            }
            else
            {
                switch (wex.Status)
                {
                    //类库发现服务端超时的异常时候，会获取Response，但状态是RequestTimeout的异常，会抛出WebException，引起状态是ProtocolError的WebException异常。
                    case WebExceptionStatus.ProtocolError:
                        // Only an HttpWebResponse exposes a status code; HTTP 408 RequestTimeout
                        // is reported as network timeout 3003 instead of an application error.
                        if ((wex.Response is HttpWebResponse)
                            && ((HttpWebResponse)wex.Response).StatusCode.Equals(HttpStatusCode.RequestTimeout))
                        {
                            Header = new ResponseHeaderEntity(ResponseCode.NetworkError.C3003, string.Format("请求发生错误[{0}]", wex.Message))
                            {
                                RspException = wex.ToString(),
                                DstSystemName = string.Empty
                            };
                            if (wex.InnerException != null) Header.RspInnerException = wex.InnerException.ToString();
                        }
                        else
                        {
                            ExceptionHandle(wex, webExceptionResponse);
                        }
                        break;
                    default:
                        ExceptionHandle(wex, webExceptionResponse);
                        break;
                }
            }
        }

        /// <summary>
        /// Copies the SOAException's own response code and message into the header unchanged, plus
        /// its inner exception text when there is one.
        /// </summary>
        private void SOAExceptionHandle(SOAException ex)
        {
            Header = new ResponseHeaderEntity(ex.RspCode, ex.Message)
            {
                RspException = ex.ToString(),
                DstSystemName = string.Empty
            };
            if (ex.InnerException != null)
                Header.RspInnerException = ex.InnerException.ToString();
        }

        /// <summary>
        /// Returns the failed response's body as text, or "" when there is no response, no stream,
        /// or reading throws, so a broken body never replaces the original exception.
        /// </summary>
        private static string GetWebExceptionResponse(WebException exception)
        {
            try
            {
                if (exception.Response == null)
                    return "";
                using (Stream responseStream = exception.Response.GetResponseStream())
                {
                    if (responseStream == null)
                        return "";
                    using (StreamReader streamReader = new StreamReader(responseStream))
                    {
                        return streamReader.ReadToEnd();
                    }
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 获取异常消息体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public new T GetBody<T>() where T : class, IResonseEntity
        {
            // The new modifier hides the base method only when the call is made through this type;
            // a null, empty or whitespace BodyJson returns null without trying to deserialize.
            if (!string.IsNullOrWhiteSpace(BodyJson))
            {
                return base.GetBody<T>();
            }
            return null;
        }

        /// <summary>
        /// 获取异常消息体
        /// </summary>
        /// <returns></returns>
        public new IResonseEntity GetBody()
        {
            // Same blank-BodyJson guard as the generic overload, returning null instead of calling
            // the base deserialization.
            if (!string.IsNullOrWhiteSpace(BodyJson))
            {
                return base.GetBody();
            }
            return null;
        }

        /// <summary>
        /// 获取SOA动态实体
        /// </summary>
        /// <returns></returns>
        public object GetSOADynamicBody()
        {
            // Returns null for a blank BodyJson; otherwise the base class builds the SOA dynamic
            // object.
            if (!string.IsNullOrWhiteSpace(BodyJson))
            {
                return base.GetSOADynamicBody();
            }
            return null;
        }

        /// <summary>
        /// 获取第三方的 动态实体
        /// </summary>
        /// <returns></returns>
        public object GetDynamicBody()
        {
            // Returns null for a blank BodyJson; otherwise the base class builds the third-party
            // dynamic object.
            if (!string.IsNullOrWhiteSpace(BodyJson))
            {
                return base.GetDynamicBody();
            }
            return null;
        }
    }
}
