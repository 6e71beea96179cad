/*
 * Exercises the connection bar's helpers and the motor turn-off against the simulator behind the
 * shared loopback server. The collection attribute keeps these tests from running in parallel with
 * other users of that server. ConnectSimulator loads the controller stub, optionally with a
 * different axis count, and connects the CommAPIWrapper singleton. Every test that connects
 * disconnects in finally, so the next one starts disconnected. The settings test also restores the
 * value it overwrote, because settings outlive the test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GeneralServices;
using PCSuite.HelperClasses;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using Tests.CommServer;
using Xunit;

namespace Tests.MainProgram
{
    /// <summary>
    /// The connection bar's helpers against the communication server's simulator: the saved
    /// connections list, the axis list of the connected controller and the per-controller axis
    /// history; and the downloads' turn-off of running programs before a firmware download.
    /// </summary>
    [Collection("loopback server")]
    public class ConnectionsTests
    {
        /// <summary>
        /// Rewrites the stub's axis-count line. For example, axes = 4 turns "AIdentity[16] = 2"
        /// into "AIdentity[16] = 4". If the stub's text differs, Replace changes nothing and the
        /// simulator keeps its own count.
        /// </summary>
        private static void ConnectSimulator(int axes)
        {
            string par = File.ReadAllText(MenuFileTests.RepoFile("stubs/controller.par"))
                .Replace("AIdentity[16] = 2", $"AIdentity[16] = {axes}");
            LoopbackServer.WithSimulator(par);
            ConnectResult res = CommAPIWrapper.Instance.Connect(new ConnectionData { Name = "sim", CommChannelType = ChannelType.Simulator }, false);
            Assert.Equal(ConnectResult.Success, res);
        }

        [Fact]
        public void ConnectionsList_WrittenAndReadBack()
        {
            // The GUID in the name keeps parallel runs from sharing a file.
            string file = Path.Combine(Path.GetTempPath(), $"conn-{System.Guid.NewGuid():N}.xml");
            var list = new List<ConnectionData>
            {
                new ConnectionData { Name = "eth", ControllerType = 11, CommChannelType = ChannelType.Ethernet, ET_IP_1 = 127, ET_IP_4 = 1 },
                new ConnectionData { Name = "can", ControllerType = 11, CommChannelType = ChannelType.CAN, CAN_SendAddress = 0x50, CAN_ReceiveAddress = 0x30 },
                new ConnectionData { Name = "unknown product", ControllerType = 9999, CommChannelType = ChannelType.Ethernet },
            };
            ConnHandlerList.Instance.WriteList(list, file, false);
            List<ConnectionData> read = ConnHandlerList.Instance.ReadListFromFile(file, false);
            File.Delete(file);

            // The unknown product is dropped, and a CAN receive address is always send + 1.
            Assert.Equal(new[] { "eth", "can" }, read.Select(d => d.Name));
            // Comparing serialized forms checks every field of the Ethernet entry in one
            // assertion.
            Assert.Equal(list[0].Serialize(), read[0].Serialize());
            Assert.Equal(ChannelType.CAN, read[1].CommChannelType);
            // The file was written with receive address 0x30, but 0x50 + 1 = 0x51 is read back.
            Assert.Equal(0x51, read[1].CAN_ReceiveAddress);
        }

        [Fact]
        public void AxisCombo_ListsTheAxesOfAFourAxisController()
        {
            ConnectSimulator(4);
            try
            {
                var combo = new AxisComboBoxM();
                int changes = 0;
                combo.AxisSelectionChangedEvent = () => changes++;
                // Connecting with "B" selects index 1 in the A–D list.
                combo.Connect("B");

                Assert.Equal(new[] { "A axis", "B axis", "C axis", "D axis" }, combo.AxisLettersList);
                Assert.Equal(1, combo.SelectedAxisIndex);
                Assert.Equal("B", combo.AxisLetter);
                // An unknown letter leaves the selection at B. Over the three calls Connect("B"),
                // SetAxis("Z") and SetAxis("D"), the callback fires twice.
                combo.SetAxis("Z");
                Assert.Equal("B", combo.AxisLetter);
                combo.SetAxis("D");
                Assert.Equal("D", combo.AxisLetter);
                Assert.Equal(2, changes);
            }
            finally
            {
                CommAPIWrapper.Instance.Disconnect();
            }
        }

        [Fact]
        public void AxesHistory_RemembersTheAxisOfEachController()
        {
            // The user's stored history is kept here and put back in finally.
            string saved = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("AxesHistoryByMac", "");
            ConnectSimulator(2);
            try
            {
                // Seeds two valid entries and one malformed "bad" entry. The simulator's MAC
                // 02-00-00-00-00-01 is not among them, so the lookup returns "A". After setting B
                // and saving, "bad" is gone and the MAC's entry is appended.
                SettingsHandler.Instance.SetSettingsData("AxesHistoryByMac", "aa:B;bad;bb:C;");
                var history = new AxesHistoryHandler();
                Assert.Equal("A", history.GetLastAxisByMac());
                history.SetLastAxisByMac("B");
                history.Save();
                Assert.Equal("aa:B;bb:C;02-00-00-00-00-01:B;",
                    SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("AxesHistoryByMac", ""));
                // A new handler reads back from the settings store, which shows that Save
                // persisted the value.
                Assert.Equal("B", new AxesHistoryHandler().GetLastAxisByMac());
            }
            finally
            {
                CommAPIWrapper.Instance.Disconnect();
                SettingsHandler.Instance.SetSettingsData("AxesHistoryByMac", saved);
            }
        }

        [Fact]
        public void TurnOff_ReportsAFailedProgramHalt()
        {
            // A controller that refuses the halt of the user programs (no AProgHaltAll in its list).
            string par = File.ReadAllText(MenuFileTests.RepoFile("stubs/controller.par"));
            // The stub is split on '\n' only, so each line may keep a trailing '\r'. Trim removes
            // it before the line is compared with "AProgHaltAll".
            LoopbackServer.WithSimulator(string.Join("\n", par.Split('\n').Where(l => l.Trim() != "AProgHaltAll")));
            ConnectResult res = CommAPIWrapper.Instance.Connect(new ConnectionData { Name = "sim", CommChannelType = ChannelType.Simulator }, false);
            Assert.Equal(ConnectResult.Success, res);
            try
            {
                // BlockingCollection lets the test thread wait, with a timeout, for the callback
                // raised on another thread.
                var results = new System.Collections.Concurrent.BlockingCollection<string>();
                var handler = new HandleUserProgAndMotors { MotorsTurnedOff = err => results.Add(err) };
                handler.StartTurnOff(new List<int> { 1 }, new List<char> { 'A' });

                // The download must not go on: the first result is the error, not success ("").
                Assert.True(results.TryTake(out string first, 10000));
                // An empty string is the success result, so any other first result means the halt
                // failure was reported.
                Assert.NotEqual("", first);
            }
            finally
            {
                CommAPIWrapper.Instance.Disconnect();
            }
        }
    }
}
