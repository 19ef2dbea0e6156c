/*
 * Captures an exception's message and stack, one level of inner exception, the core assembly
 * version and the machine name. It then hands the record to ESBFunctionalityHandle for an
 * asynchronous post to the ESB. Handle is the only way in, since the constructor is private, and
 * ToString renders the same fields as labelled lines.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

namespace Ant.SOA.Core.Entities.ESB
{
    [DataContract]
    public class SOAInnerExceptionHandler
    {
        /// <summary>
        /// A null exception leaves the message fields null. Any failure while reading is swallowed,
        /// and the fields set so far are kept.
        /// </summary>
        private SOAInnerExceptionHandler(Exception ex)
        {
            try
            {
                CoreVersion = GetType().Assembly.GetName().Version.ToString();
                MachineName = Environment.MachineName;
                if (ex != null)
                {
                    Message = ex.Message;
                    ExceptionStact = ex.StackTrace;
                    if (ex.InnerException != null)
                    {
                        InnerMessage = ex.InnerException.Message;
                        InnerExceptionStact = ex.InnerException.StackTrace;

                    }
                }
            }
            catch (Exception)
            {
                
            }
        }
        /// <summary>
        /// The record is always built, but AsyncHandleException drops it when ESB is switched off
        /// in config.
        /// </summary>
        internal static void Handle(Exception ex)
        {
            ESBFunctionalityHandle.Instance.AsyncHandleException(new SOAInnerExceptionHandler(ex));
        }
        /// <summary>
        /// The DataMember names give the short keys used when the record is serialized as a data
        /// contract.
        /// </summary>
        [DataMember(Name = "cv")]
        public string CoreVersion { get; set; }

        [DataMember(Name = "mn")]
        public string MachineName { get; set; }

        [DataMember(Name = "msg")]
        public string Message { get; set; }

        [DataMember(Name = "es")]
        public string ExceptionStact { get; set; }

        [DataMember(Name = "imsg")]
        public string InnerMessage { get; set; }

        [DataMember(Name = "ies")]
        public string InnerExceptionStact { get; set; }

        /// <summary>
        /// AppendFormat turns null fields into empty text, so all six labels are always printed.
        /// </summary>
        public override string ToString()
        {
            var strb = new StringBuilder();
            strb.AppendFormat("[核心类库]：{0}{1}",CoreVersion,Environment.NewLine);
            strb.AppendFormat("[机器]：{0}{1}", MachineName, Environment.NewLine);
            strb.AppendFormat("[错误消息]：{0}{1}", Message, Environment.NewLine);
            strb.AppendFormat("[错误堆栈]：{0}{1}", ExceptionStact, Environment.NewLine);
            strb.AppendFormat("[内部错误消息]：{0}{1}", InnerMessage, Environment.NewLine);
            strb.AppendFormat("[内部错误堆栈]：{0}{1}", InnerExceptionStact, Environment.NewLine);
            return strb.ToString();
        }
    }
}
