// Stand-in for the ESB, the maker's central service that cannot be had. It answers what the library
// asks at the ESB URL (ESBStatus, InterfaceUrl from its registry) and records, one line per message,
// what it is sent there and at the log URL (HandleException, monitor logs, logSrv, datatracker).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Ant.SOA.Core.Entities.ESB;
using Ant.SOA.Core.Enums;
using Ant.SOA.Core.Utility.Serialization;

namespace Ant.SOA.Stubs.Esb
{
    /// <summary>
    /// Listens on prefix; the ESB URL is prefix + "esb", the log URL prefix + "log".
    /// </summary>
    public class EsbStandIn
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, string> _registry;
        private readonly TextWriter _output;

        public EsbStandIn(string prefix, IDictionary<string, string> registry, TextWriter output)
        {
            _listener.Prefixes.Add(prefix);
            _registry = new Dictionary<string, string>(registry, StringComparer.OrdinalIgnoreCase);
            _output = output;
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            var path = context.Request.Url.AbsolutePath.TrimEnd('/');
            var reply = path.EndsWith("/esb") ? AnswerEsb(body) : path.EndsWith("/log") ? AnswerLog(body) : null;
            if (reply == null)
            {
                context.Response.StatusCode = 404;
                reply = "";
            }
            var bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = "text/plain";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private string AnswerEsb(string body)
        {
            if (body == ESBActionType.ESBStatus.ToString())
            {
                Record(body, "");
                return new ESBStatusEntity { ESBHandlerStatus = ESBStatusEntity.Status.Enable, EsbLogHandlerStatus = ESBStatusEntity.Status.Enable }.ToSerialize(SerializerType.JSON);
            }
            var lookup = ESBActionType.InterfaceUrl.ToString();
            if (body.StartsWith(lookup))
            {
                var names = body.Substring(lookup.Length).ToObject<List<string>>(SerializerType.JSON) ?? new List<string>();
                var found = names.Where(_registry.ContainsKey).Distinct().ToDictionary(name => name, name => _registry[name]);
                var answer = found.ToSerialize(SerializerType.JSON);
                Record(lookup, body.Substring(lookup.Length) + " -> " + answer);
                return answer;
            }
            return RecordAction(body, ESBActionType.HandleException);
        }

        private string AnswerLog(string body)
        {
            return RecordAction(body, ESBActionType.datatracker) ?? RecordAction(body, ESBActionType.logSrv) ?? Record("monitorlog", body);
        }

        /// <summary>
        /// Records a body of the form action + JSON; null when the body is another action.
        /// </summary>
        private string RecordAction(string body, ESBActionType action)
        {
            var name = action.ToString();
            return body.StartsWith(name) ? Record(name, body.Substring(name.Length)) : null;
        }

        private string Record(string kind, string json)
        {
            lock (_output)
            {
                _output.WriteLine("{0} {1}", kind, json);
                _output.Flush();
            }
            return "";
        }
    }
}
