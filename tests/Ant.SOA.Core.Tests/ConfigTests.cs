using System;
using System.IO;
using Ant.SOA.Core.Config;
using Ant.SOA.Core.Exceptions;
using Ant.SOA.Core.Requesting;
using Xunit;

namespace Ant.SOA.Tests
{
    /// <summary>
    /// Each load runs in its own AppDomain, since SOAConfig is one per process.
    /// </summary>
    public class ConfigTests
    {
        public class ConfigProbe : MarshalByRefObject
        {
            public string Load(string path)
            {
                try
                {
                    SOAConfigurator.Configurate(new FileInfo(path));
                }
                catch (SOAException ex)
                {
                    return "load " + ex.RspCode.ToString("d");
                }
                return SOAIoCFactory.GetInterface("Nope").GetMethod("Add").GetRequester("a=1").GetResponse().Header.RspCode;
            }
        }

        private static string LoadInNewDomain(string path)
        {
            var domain = AppDomain.CreateDomain("config", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var probe = (ConfigProbe)domain.CreateInstanceAndUnwrap(typeof(ConfigProbe).Assembly.FullName, typeof(ConfigProbe).FullName);
                return probe.Load(path);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void ConfiguredFileGivesInterfacesAndMissingFileGives7000()
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "<Ant.SOA.Interface><ProtocolVersion>201204261002</ProtocolVersion><AccountID>6f9619ff-8b86-d011-b42d-00c04fc964ff</AccountID>"
                + "<InterfaceList><Namespace key=\"Demo\" value=\"Ant.SOA.Interface.Demo\"><Method name=\"Add\" request=\"AddRequest\" response=\"AddResponse\"/></Namespace></InterfaceList></Ant.SOA.Interface>");
            Assert.Equal("7004", LoadInNewDomain(path));
            Assert.Equal("load 7000", LoadInNewDomain(path + ".missing"));
        }
    }
}
