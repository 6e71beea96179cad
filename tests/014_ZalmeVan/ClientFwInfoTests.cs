/*
 * Checks that a firmware file is accepted only when its ;FwInfo header lines match the controller
 * type and the version in a companion .ver file. It also checks that the download path refuses a
 * file without that header before it does anything. The test builds three files in a uniquely
 * named temporary directory, parses one into SyvaZoFwInfo and calls ValidateFwFiles against
 * several ConnectionData values. The finally block removes the directory and everything in it.
 */
using System;
using System.IO;
using SyvaZo.Extensions;
using SyvaZo.Services;
using Xunit;

namespace Tests.Client
{
    public class ClientFwInfoTests
    {
        [Fact]
        public void ValidateFwFiles_RefusesWhatDoesNotMatch()
        {
            string dir = Path.Combine(Path.GetTempPath(), $"client-fw-{Guid.NewGuid():N}");
            Directory.CreateDirectory(dir);
            try
            {
                string fw = Path.Combine(dir, "fw.hex"), ver = Path.Combine(dir, "fw.ver"), bare = Path.Combine(dir, "bare.hex");
                // The header lines start with ';' and come before the Intel HEX end-of-file
                // record. FwVersion v3.10 is expected back as "3.10", without the leading v.
                File.WriteAllText(fw, ";FwInfo: ProductType=AGD301orAGC301\n;FwInfo: FwVersion=v3.10\n;FwInfo: MaxContCl=10\n:00000001FF\n");
                File.WriteAllText(ver, "Version: 3.10\n");
                File.WriteAllText(bare, ":00000001FF\n");
                var any = new ConnectionData();
                var agd301 = new ConnectionData { ControllerType = 11 };
                var agm800 = new ConnectionData { ControllerType = 10 };

                var info = new SyvaZoFwInfo(fw, agd301);
                Assert.True(info.DataValid);
                Assert.Equal("3.10", info.FwVersion);
                info.ValidateFwFiles(agd301, ver);
                // A ConnectionData with no controller type set also passes the check.
                info.ValidateFwFiles(any, ver);

                // Assert.Throws matches System.Exception exactly, so each of these failures must
                // throw that base type and not a subclass.
                Assert.Throws<Exception>(() => new SyvaZoFwInfo(bare, agd301).ValidateFwFiles(agd301, ver));
                Assert.Throws<Exception>(() => info.ValidateFwFiles(agm800, ver));
                Assert.Throws<Exception>(() => info.ValidateFwFiles(agd301, Path.Combine(dir, "missing.ver")));
                // Rewriting the .ver file after parsing makes the same info object fail, so the
                // version file is read again on each call.
                File.WriteAllText(ver, "Version: 3.11\n");
                Assert.Throws<Exception>(() => info.ValidateFwFiles(agd301, ver));

                // The download refuses such a file before it connects or sends anything.
                var api = new SyvaZo.CommAPI();
                var dl = new SyvaZoDownloadFW();
                string result = null;
                bool started = false;
                using var ended = new System.Threading.ManualResetEventSlim();
                dl.OnDownloadStarted += () => started = true;
                dl.OnProcessEnded += r => { result = r; ended.Set(); };
                dl.StartDownloading(api, agd301, bare, "", SyvaZoFwInfo.Targets.DontApply);
                // The result arrives through OnProcessEnded, which may be raised after
                // StartDownloading returns, so the test waits on the event for up to 5 s before
                // reading result.
                Assert.True(ended.Wait(5000));
                Assert.StartsWith("Invalid firmware file", result);
                Assert.False(started);
                Assert.False(api.IsConnected);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
