/*
 * Joins caller and provider in one process. One fixture starts EsbStandIn, whose registry maps the
 * Demo namespace to DemoUrl, and a loopback listener that feeds each posted body to DemoHandler.
 * It then writes the default config and configures the library. Tests in the "joined" collection
 * share this state and run one at a time. Reconfigure and Wait let them change the config and poll
 * for the effect. Recorder collects EsbStandIn's lines by kind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Ant.SOA.Core.Config;
using Ant.SOA.Interface.Demo;
using Ant.SOA.Interface.Demo.Entities;
using Ant.SOA.Stubs.Esb;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ant.SOA.Tests
{
    [CollectionDefinition("joined")]
    public class JoinedCollection : ICollectionFixture<Joined>
    {
    }

    /// <summary>
    /// Caller and provider joined in-process: the default config points the library at a loopback
    /// listener that hands each request to the example's handler, and at the ESB stand-in.
    /// </summary>
    public sealed class Joined : IDisposable
    {
        /// <summary>
        /// Each URL gets its own free port when the fixture is built. DeadUrl is never opened, so
        /// calls sent there fail.
        /// </summary>
        public readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;
        public readonly string EsbPrefix = string.Format("http://127.0.0.1:{0}/", FreePort());
        public readonly string DemoUrl = string.Format("http://127.0.0.1:{0}/demo.ashx/", FreePort());
        public readonly string DeadUrl = string.Format("http://127.0.0.1:{0}/", FreePort());
        public readonly Recorder Esb = new Recorder();
        private readonly EsbStandIn _esb;
        private readonly HttpListener _provider = new HttpListener();

        public Joined()
        {
            // The registry answers interface URL lookups for the Demo namespace with DemoUrl, and
            // every message is written to Esb.
            _esb = new EsbStandIn(EsbPrefix, new Dictionary<string, string> { { "Ant.SOA.Interface.Demo", DemoUrl } }, Esb);
            _esb.Start();
            _provider.Prefixes.Add(DemoUrl);
            _provider.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            // The directory is created first because the config file goes under App_Data/Config,
            // which the tests also read for the SOAConfig cache files.
            Directory.CreateDirectory(BaseDir + "App_Data/Config/SOAConfig");
            File.WriteAllText(ConfigPath, Config());
            // Entities are found among the loaded Ant.SOA.Interface.* assemblies.
            Assert.NotNull(typeof(AddRequest).Assembly);
            // This load without an argument reads ConfigPath, the file that Reconfigure rewrites.
            SOAConfigurator.Configurate();
        }

        public string ConfigPath
        {
            get { return BaseDir + "App_Data/Config/Ant.SOA.Interface.Config"; }
        }

        /// <summary>
        /// Builds the default config. dataTrace sets the DataTraceSwitch flag, greet false drops
        /// the Greet method, and esbPrefix replaces the ESB and log URLs. The Offline namespace
        /// always points at DeadUrl.
        /// </summary>
        public string Config(bool dataTrace = true, bool greet = true, string esbPrefix = null)
        {
            return string.Format(@"<Ant.SOA.Interface>
  <ProtocolVersion>201204261002</ProtocolVersion>
  <AccountID>6f9619ff-8b86-d011-b42d-00c04fc964ff</AccountID>
  <SOASwitch><EnableESB flag=""true""/><DataTraceSwitch flag=""{0}""/><RemoteUrl flag=""true""/></SOASwitch>
  <UrlList>
    <UrlConfig><Namespace>Ant.SOA.ESB</Namespace><Url>{1}esb</Url></UrlConfig>
    <UrlConfig><Namespace>Ant.SOA.ESB.Log</Namespace><Url>{1}log</Url></UrlConfig>
    <UrlConfig><Namespace>Ant.SOA.Interface.Offline</Namespace><Url>{2}</Url></UrlConfig>
  </UrlList>
  <InterfaceList>
    <Namespace key=""Demo"" value=""Ant.SOA.Interface.Demo"">
      <Method name=""Add"" request=""AddRequest"" response=""AddResponse""/>{3}
    </Namespace>
  </InterfaceList>
</Ant.SOA.Interface>", dataTrace ? "true" : "false", esbPrefix ?? EsbPrefix, DeadUrl,
                greet ? @"<Method name=""Greet"" request=""GreetRequest"" response=""GreetResponse""/>" : "");
        }

        /// <summary>
        /// Rewrites the config file and waits until the library has read it again.
        /// </summary>
        public void Reconfigure(string config, Func<bool> reloaded)
        {
            File.WriteAllText(ConfigPath, config);
            // A load already in progress is not enough: the call waits until the caller's own
            // check sees the new state.
            Assert.True(Wait(reloaded), "the config was not read again");
        }

        /// <summary>
        /// Polls every 100 ms; with the default 15000 it gives up after about 150 tries, returning
        /// false rather than throwing.
        /// </summary>
        public static bool Wait(Func<bool> condition, int milliseconds = 15000)
        {
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > end) return false;
                Thread.Sleep(100);
            }
            return true;
        }

        /// <summary>
        /// Binding to port 0 lets the system pick a free loopback port, which is released again for
        /// the caller to bind.
        /// </summary>
        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Handles posted requests one at a time on this background thread and ends when closing
        /// the listener makes GetContext throw.
        /// </summary>
        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _provider.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                var body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                // The whole body is read first, because the worker request serves it as a
                // preloaded entity body.
                var request = new WorkerRequest(body.ToArray());
                var httpContext = new HttpContext(request);
                // HttpContext.Current is set for the handler and cleared afterwards, so no context
                // leaks into the next request.
                HttpContext.Current = httpContext;
                new DemoHandler().ProcessRequest(httpContext);
                // Flush pushes the handler's output into the WorkerRequest's Output, which is then
                // copied to the real response.
                httpContext.Response.Flush();
                HttpContext.Current = null;
                var reply = request.Output.ToArray();
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _provider.Close();
            _esb.Stop();
        }

        /// <summary>
        /// A minimal ASP.NET worker request: a POST to demo.ashx with a preloaded body, whose
        /// response bytes are kept in memory.
        /// </summary>
        private sealed class WorkerRequest : SimpleWorkerRequest
        {
            private readonly byte[] _body;
            public readonly MemoryStream Output = new MemoryStream();

            public WorkerRequest(byte[] body) : base("demo.ashx", "", TextWriter.Null)
            {
                _body = body;
            }

            public override string GetHttpVerbName() { return "POST"; }
            public override byte[] GetPreloadedEntityBody() { return _body; }
            public override int GetPreloadedEntityBodyLength() { return _body.Length; }
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }
            /// <summary>
            /// Content-Length is the only known header answered; every other one is null.
            /// </summary>
            public override string GetKnownRequestHeader(int index) { return index == HeaderContentLength ? _body.Length.ToString() : null; }
            public override void SendResponseFromMemory(byte[] data, int length) { Output.Write(data, 0, length); }
        }
    }

    /// <summary>
    /// The stand-in's output: one line per message, its kind and its JSON.
    /// </summary>
    public sealed class Recorder : StringWriter
    {
        /// <summary>
        /// The lock is this Recorder, the same object EsbStandIn locks while writing, so a read
        /// never sees a half-written line. Lines are split on '\n' and kept when they begin with
        /// the kind and a space.
        /// </summary>
        public string[] Lines(string kind)
        {
            lock (this)
            {
                return ToString().Split('\n').Where(line => line.StartsWith(kind + " ")).ToArray();
            }
        }

        public string WaitFor(string kind, string part)
        {
            string found = null;
            // The line found by the last poll is kept, so a failed assertion can print the whole
            // recorded output.
            Joined.Wait(() => (found = Lines(kind).FirstOrDefault(line => line.Contains(part))) != null);
            Assert.True(found != null, string.Format("no {0} line with {1}:\n{2}", kind, part, ToString()));
            return found;
        }
    }
}
