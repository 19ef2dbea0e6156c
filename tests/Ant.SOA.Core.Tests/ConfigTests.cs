/*
 * Tests config loading. Loads that must not disturb the process-wide config run in a fresh
 * AppDomain through ConfigProbe. Reload changes the shared config file through Joined and waits
 * until the library has read it again. Loading checks that a call made during the first load
 * blocks until the load completes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Ant.SOA.Core.Config;
using Ant.SOA.Core.Exceptions;
using Ant.SOA.Core.Requesting;
using Ant.SOA.Core.Utility.Serialization;
using Xunit;

namespace Ant.SOA.Tests
{
    /// <summary>
    /// Each load runs in its own AppDomain, since SOAConfig is one per process.
    /// </summary>
    public class ConfigTests
    {
        /// <summary>
        /// Shares the Joined fixture because it rewrites the config that every other test uses.
        /// </summary>
        [Collection("joined")]
        public class Reload
        {
            private readonly Joined _joined;

            public Reload(Joined joined)
            {
                _joined = joined;
            }

            /// <summary>
            /// Returns only the response code, which is all the reload checks need.
            /// </summary>
            private static string Greet(string param)
            {
                return SOAIoCFactory.GetInterface("Demo").GetMethod("Greet").GetRequester(param).GetResponse().Header.RspCode;
            }

            [Fact]
            public void AChangedFileIsReadAgain()
            {
                // Both codes come before any request is sent: 7004 for a method not configured,
                // 1003 for a configured one whose Lang breaks its rule.
                _joined.Reconfigure(_joined.Config(greet: false), () => Greet("lang=EN") == "7004");
                // The finally block restores the full config, so later tests see Greet again even
                // if this assertion fails.
                try
                {
                    Assert.Equal("0000", SOAIoCFactory.GetInterface("Demo").GetMethod("Add").GetRequester("a=1&b=1").GetResponse().Header.RspCode);
                }
                finally
                {
                    _joined.Reconfigure(_joined.Config(), () => Greet("lang=EN") == "1003");
                }
            }
        }

        /// <summary>
        /// Deriving from MarshalByRefObject lets the probe run in the new domain while the test
        /// calls it through a proxy. The Recorder it gets is a TextWriter, and so a
        /// MarshalByRefObject, which lets the probe read the main domain's recorded lines.
        /// </summary>
        public class ConfigProbe : MarshalByRefObject
        {
            /// <summary>
            /// Loads the file, calls Add under each key and, given the stand-in's output, waits there
            /// for each call's monitor log before the domain is unloaded.
            /// </summary>
            public string Load(string path, string[] keys, Recorder esb)
            {
                // The contract assembly is loaded before the config, as a program does.
                Assembly.Load("Ant.SOA.Interface.Demo");
                try
                {
                    // A load failure surfaces as an SOAException. Its code is formatted as a
                    // number, which gives results like "load 7000".
                    SOAConfigurator.Configurate(new FileInfo(path));
                }
                catch (SOAException ex)
                {
                    return "load " + ex.RspCode.ToString("d");
                }
                var codes = keys.Select(key => SOAIoCFactory.GetInterface(key).GetMethod("Add").GetRequester("a=1").GetResponse().Header.RspCode).ToArray();
                // Monitor logs are posted in the background, so the probe waits for one per key
                // before the domain is unloaded.
                if (esb != null) Joined.Wait(() => keys.All(key => esb.Lines("monitorlog").Any(line => line.Contains(key))));
                // Equal codes collapse to one, so four calls that each answer 7004 return just
                // "7004".
                return string.Join(",", codes.Distinct());
            }

            /// <summary>
            /// Loads the file on another thread and calls Add while the load waits for the interface
            /// URLs from the ESB at esbPrefix, which answers that one lookup two seconds late and stops.
            /// </summary>
            public string CallWhileLoading(string path, string esbPrefix, string demoUrl)
            {
                Assembly.Load("Ant.SOA.Interface.Demo");
                // A bare listener plays the ESB for this load. It takes only the first request,
                // the interface URL lookup.
                var esb = new HttpListener();
                esb.Prefixes.Add(esbPrefix);
                esb.Start();
                // The load runs on its own thread because it blocks until the lookup is answered.
                var load = new Thread(() => SOAConfigurator.Configurate(new FileInfo(path)));
                load.Start();
                var pending = esb.BeginGetContext(null, null);
                // If the load sends no lookup within 15 seconds, the probe gives up with "no
                // lookup".
                if (!pending.AsyncWaitHandle.WaitOne(15000)) return "no lookup";
                var lookup = esb.EndGetContext(pending);
                // The reply is held back for two seconds so the call below starts while the load
                // is still waiting. The listener is then closed, so later ESB requests find
                // nothing there.
                new Thread(() =>
                {
                    Thread.Sleep(2000);
                    var urls = Encoding.UTF8.GetBytes(new Dictionary<string, string> { { "Ant.SOA.Interface.Demo", demoUrl } }.ToSerialize(SerializerType.JSON));
                    lookup.Response.OutputStream.Write(urls, 0, urls.Length);
                    lookup.Response.Close();
                    esb.Close();
                }).Start();
                // A "0000" here means the call waited for the load and got the Demo URL from the
                // delayed reply.
                var code = SOAIoCFactory.GetInterface("Demo").GetMethod("Add").GetRequester("a=1&b=2").GetResponse().Header.RspCode;
                // The load thread is joined before returning, so the domain is not unloaded while
                // it runs.
                load.Join();
                return code;
            }
        }

        [Collection("joined")]
        public class Loading
        {
            private readonly Joined _joined;

            public Loading(Joined joined)
            {
                _joined = joined;
            }

            [Fact]
            public void ACallDuringTheFirstLoadWaitsForIt()
            {
                // A config whose ESB prefix is a fresh free port, where the probe starts its own
                // listener.
                var path = Path.GetTempFileName();
                var esbPrefix = string.Format("http://127.0.0.1:{0}/", Joined.FreePort());
                File.WriteAllText(path, _joined.Config(esbPrefix: esbPrefix));
                Assert.Equal("0000", InNewDomain(probe => probe.CallWhileLoading(path, esbPrefix, _joined.DemoUrl)));
                File.Delete(path);
            }
        }

        internal static string LoadInNewDomain(string path, Recorder esb = null, params string[] keys)
        {
            // With no keys the probe calls under "Nope", which the config lacks.
            return InNewDomain(probe => probe.Load(path, keys.Length == 0 ? new[] { "Nope" } : keys, esb));
        }

        private static string InNewDomain(Func<ConfigProbe, string> run)
        {
            // The new domain copies this domain's setup, so it has the same base directory and
            // assembly probing.
            var domain = AppDomain.CreateDomain("config", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                return run((ConfigProbe)domain.CreateInstanceAndUnwrap(typeof(ConfigProbe).Assembly.FullName, typeof(ConfigProbe).FullName));
            }
            finally
            {
                // The domain is unloaded in finally, which clears its process-wide config.
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void ConfiguredFileGivesInterfacesAndMissingFileGives7000()
        {
            var path = Path.GetTempFileName();
            // A minimal config with only Demo and Add; calling under the key "Nope" gives 7004.
            File.WriteAllText(path, "<Ant.SOA.Interface><ProtocolVersion>201204261002</ProtocolVersion><AccountID>6f9619ff-8b86-d011-b42d-00c04fc964ff</AccountID>"
                + "<InterfaceList><Namespace key=\"Demo\" value=\"Ant.SOA.Interface.Demo\"><Method name=\"Add\" request=\"AddRequest\" response=\"AddResponse\"/></Namespace></InterfaceList></Ant.SOA.Interface>");
            Assert.Equal("7004", LoadInNewDomain(path));
            // A missing file and a truncated file both make the load itself throw 7000.
            Assert.Equal("load 7000", LoadInNewDomain(path + ".missing"));
            File.WriteAllText(path, "<Ant.SOA.Interface><ProtocolVersion>");
            Assert.Equal("load 7000", LoadInNewDomain(path));
            File.WriteAllText(path, "<Ant.SOA.Interface><ProtocolVersion>201204261002</ProtocolVersion><AccountID>not a guid</AccountID></Ant.SOA.Interface>");
            // A non-GUID AccountID does not stop the load; the call then answers 7002, so no
            // "load" prefix appears.
            Assert.Equal("7002", LoadInNewDomain(path));
            File.Delete(path);
        }
    }
}
