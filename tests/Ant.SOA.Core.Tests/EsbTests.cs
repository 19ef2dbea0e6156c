/*
 * Checks what the library sends to the ESB and log URLs by waiting for EsbStandIn's recorded
 * lines: monitor and service logs of one call, logs posted together from a fresh AppDomain,
 * interface URL lookups with their cache file, data tracking under its switch, and the report of
 * an unreadable permission cache.
 */
using System;
using System.IO;
using System.Linq;
using Ant.SOA.Core.DataTrack;
using Ant.SOA.Core.Permission;
using Ant.SOA.Core.Requesting;
using Xunit;

namespace Ant.SOA.Tests
{
    [Collection("joined")]
    public class EsbTests
    {
        private readonly Joined _joined;

        public EsbTests(Joined joined)
        {
            _joined = joined;
        }

        [Fact]
        public void ACallIsLoggedByTheCallerAndTheProvider()
        {
            var response = SOAIoCFactory.GetInterface("Demo").GetMethod("Add").GetRequester("a=20&b=22").GetResponse();
            var id = response.Header.ReqUID.ToString();
            // The call's monitor log is found by its ReqUID and must name the method and the
            // success code.
            var monitor = _joined.Esb.WaitFor("monitorlog", id);
            Assert.Contains("\"mn\":\"Add\"", monitor);
            Assert.Contains("\"rc\":\"0000\"", monitor);
            // The provider's service log for the same request names the contract namespace.
            Assert.Contains("\"n\":\"Ant.SOA.Interface.Demo\"", _joined.Esb.WaitFor("logSrv", id));
        }

        [Fact]
        public void LogsPostedTogetherAtStartAllReachTheEsb()
        {
            // A fresh AppDomain has not checked the ESB status yet: each of these failed calls
            // posts its monitor log at once, and each post checks the status first.
            var path = Path.GetTempFileName();
            File.WriteAllText(path, _joined.Config());
            // Each fresh GUID is an unconfigured key, so every call fails with 7004 and its
            // monitor log can be found by that key.
            var keys = new[] { Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid() }.Select(key => key.ToString()).ToArray();
            Assert.Equal("7004", ConfigTests.LoadInNewDomain(path, _joined.Esb, keys));
            File.Delete(path);
            foreach (var key in keys)
            {
                _joined.Esb.WaitFor("monitorlog", key);
            }
        }

        [Fact]
        public void RemoteUrlsComeFromTheEsbOrElseFromTheirCache()
        {
            // EsbStandIn records a lookup as its names, "->" and its answer; the answer must
            // include the Demo namespace.
            Assert.Contains("Ant.SOA.Interface.Demo", _joined.Esb.WaitFor("InterfaceUrl", "->"));
            var cache = File.ReadAllText(_joined.BaseDir + "App_Data/Config/SOAConfig/Ant.SOA.Interface.Url.Config");
            // The cache holds JSON, which escapes "/" as "\/", so the URL is matched in that form.
            Assert.Contains(_joined.DemoUrl.Replace("/", "\\/"), cache);

            // Where the ESB does not answer, a fresh load reads the Demo URL from the cache file.
            var path = Path.GetTempFileName();
            // With the ESB at DeadUrl no lookup is answered, so "0000" shows the Demo URL was read
            // from the cache written earlier.
            File.WriteAllText(path, _joined.Config(esbPrefix: _joined.DeadUrl));
            Assert.Equal("0000", ConfigTests.LoadInNewDomain(path, null, "Demo"));
            File.Delete(path);
        }

        [Fact]
        public void DataIsTrackedOnlyWhileTheSwitchIsOn()
        {
            var on = new SOADataTracker(Guid.NewGuid().ToString());
            on.AddData("on");
            on.Record();
            // With the switch on, the record reaches the log URL and is found by its tracker key.
            _joined.Esb.WaitFor("datatracker", on.TrackerKey);

            // The wait ends once the library has read the new config and the switch reads false.
            _joined.Reconfigure(_joined.Config(dataTrace: false), () => !on.TrackerSwitch);
            try
            {
                var off = new SOADataTracker(Guid.NewGuid().ToString());
                off.AddData("off");
                off.Record();
                // There is nothing to wait for when no record is sent, so a fixed second passes
                // before the check for absence.
                System.Threading.Thread.Sleep(1000);
                Assert.Empty(Array.FindAll(_joined.Esb.Lines("datatracker"), line => line.Contains(off.TrackerKey)));
            }
            finally
            {
                _joined.Reconfigure(_joined.Config(), () => on.TrackerSwitch);
            }
        }

        [Fact]
        public void AnUnreadablePermissionCacheIsReportedToTheEsb()
        {
            var path = _joined.BaseDir + "App_Data/Config/SOAConfig/Ant.SOA.Interface.Permission.Config";
            // Text that is not JSON makes the cache unreadable. The refresh must report a
            // HandleException that mentions ReadCacheFromFile, and the file is deleted in finally.
            File.WriteAllText(path, "not json");
            try
            {
                PermissionRefresh.Refresh();
                _joined.Esb.WaitFor("HandleException", "ReadCacheFromFile");
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
