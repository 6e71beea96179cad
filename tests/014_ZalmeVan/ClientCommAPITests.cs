/*
 * Runs CommAPI instances against the loopback server's simulator, which is set to read the
 * controller stub. The tests cover the identity read at connect, a parameter round trip, the error
 * text for an unknown mnemonic and user-unit scaling. ConnectSimulator changes settings on the
 * shared server model, and each test disconnects in finally so the connection does not leak into
 * the next one.
 */
using System.IO;
using System.Runtime.CompilerServices;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Services.UserUnits;
using SyvaZo.Shared;
using Tests.CommServer;
using Xunit;

namespace Tests.Client
{
    /// <summary>
    /// CommAPI against the communication server on loopback, with the server's Simulator reading the
    /// controller stand-in stubs/controller.par.
    /// </summary>
    [Collection("loopback server")]
    public class ClientCommAPITests
    {
        /// <summary>
        /// CallerFilePath supplies this source file's path at compile time, and the relative path
        /// is resolved two levels above its folder.
        /// </summary>
        internal static string RepoFile(string relative, [CallerFilePath] string here = "") =>
            Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", relative));

        private static CommAPI ConnectSimulator()
        {
            // These settings stay on the shared server model for the later tests in the collection
            // as well.
            var model = LoopbackServer.Model;
            model.AllowSim = true;
            model.SimParamsFile = RepoFile("stubs/controller.par");
            var api = new CommAPI();
            var res = api.Connect(new ConnectionData { Name = "sim", CommChannelType = ChannelType.Simulator }, false);
            Assert.Equal(ConnectResult.Success, res);
            return api;
        }

        [Fact]
        public void Connect_ReadsIdentity_ThenReadsAndWritesAParameter()
        {
            var api = ConnectSimulator();
            try
            {
                Assert.True(api.IsConnected);
                Assert.Equal(11, api.IdentityContainer.ProductType);
                Assert.Equal(2, api.IdentityContainer.NumberOfAxes);
                Assert.Equal("1.2.3", api.IdentityContainer.FPGAVersionStr);
                Assert.Equal("02-00-00-00-00-01", api.IdentityContainer.Connectivity.MACAddressStr);
                Assert.True(api.MessagesContainer.Contains("Speed"));

                Assert.False(api.SendReceive(new SyvaZoMessage("ASpeed=1234")).IsError);
                var read = api.SendReceive(new SyvaZoMessage("ASpeed"));
                Assert.False(read.IsError);
                // The simulator keeps the written value, so the read returns the text "1234".
                Assert.Equal("1234", read.MsgReceived);
            }
            finally
            {
                api.Disconnect();
            }
            Assert.False(api.IsConnected);
        }

        [Fact]
        public void UnknownMnemonic_ComesBackAsErrorText()
        {
            var api = ConnectSimulator();
            try
            {
                var e = api.SendReceive(new SyvaZoMessage("ANoSuchThing"));
                Assert.True(e.IsError);
                Assert.Equal("Unresolved parameter (error 4015)", ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e));
            }
            finally
            {
                api.Disconnect();
            }
        }

        [Fact]
        public void UserUnits_AreWrittenAndReadInUnitsOfTheAxis()
        {
            var api = ConnectSimulator();
            try
            {
                var mc = api.MessagesContainer;
                Assert.True(mc.UserUnitsSupported);
                // Axis A gets factor 200; a factor of 0 is refused for axis B.
                Assert.Equal(UUErrors.None, mc.TrySetUnitsSync(api, UUGroups.CountsPerSec, 'A', "mm/s", 200));
                Assert.Equal(UUErrors.InvalidFactor, mc.TrySetUnitsSync(api, UUGroups.CountsPerSec, 'B', "mm/s", 0));
                Assert.Equal("mm/s", mc.TryGetUserUnitsGroup(UUGroups.CountsPerSec).AxisUnits('A').Units);

                api.ApplyUserUnits = true;
                // With user units on, 2.5 mm/s is written and read back as 2.5. With them off, the
                // raw value shows 2.5 × 200 = 500.
                Assert.False(api.SendReceive(new SyvaZoMessage("ASpeed=2.5")).IsError);
                Assert.Equal("2.5", api.SendReceive(new SyvaZoMessage("ASpeed")).MsgReceived);
                api.ApplyUserUnits = false;
                Assert.Equal("500", api.SendReceive(new SyvaZoMessage("ASpeed")).MsgReceived);
            }
            finally
            {
                // Resets axis A to no units and factor 1 before disconnecting, because the call
                // needs the connection.
                api.MessagesContainer.TrySetUnitsSync(api, UUGroups.CountsPerSec, 'A', "", 1);
                api.Disconnect();
            }
        }
    }
}
