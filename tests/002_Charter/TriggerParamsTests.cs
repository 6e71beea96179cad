/*
 * Checks recorder parameter names and trigger download commands against a simulated controller,
 * and checks equality of recording headers. The first test loads the repository's parameter file
 * into the loopback simulator, connects through CommAPIWrapper, queries RecParamsResolver and
 * TriggerParams, and disconnects in finally. The second test builds header objects directly, with
 * no connection.
 */
using System.IO;
using System.Runtime.CompilerServices;
using CharterLib;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using Tests.CommServer;
using Xunit;

namespace Tests.Charter
{
    /// <summary>
    /// The recorder's command names and trigger download commands, through the client library
    /// connected to the simulator (stubs/controller.par: 16 recorded vectors, and the parameter
    /// database has RecDataB, RecTrigsLogic and RecTrigValMax, so the advanced recorder is used).
    /// </summary>
    [Collection("loopback server")]
    public class TriggerParamsTests
    {
        /// <summary>
        /// CallerFilePath gives this source file's path at compile time. Two levels up from its
        /// folder is the repository root, so the file is found whatever the working directory.
        /// </summary>
        private static string RepoFile(string relative, [CallerFilePath] string here = "") =>
            Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", relative));

        [Fact]
        public void AdvancedRecorder_SuffixesNames_AndWritesTheSystemsTriggerSlot()
        {
            LoopbackServer.WithSimulator(File.ReadAllText(RepoFile("stubs/controller.par")));
            // Everything below uses the shared CommAPIWrapper connection, so a failed connect
            // stops the test before any resolver call.
            Assert.Equal(ConnectResult.Success, CommAPIWrapper.Instance.Connect(new ConnectionData { Name = "sim", CommChannelType = ChannelType.Simulator }, false));
            try
            {
                // These are static and are read before any resolver exists, so they depend on the
                // connected controller's parameters.
                Assert.True(RecParamsResolver.HeaderV3);
                Assert.False(RecParamsResolver.NoAdvancedRec);
                // Recorder 2 uses the B-suffixed data and parameter names and index 2 in the
                // per-recorder arrays.
                var resolver = new RecParamsResolver(2);
                Assert.Equal("RecDataB", resolver.RecData);
                Assert.Equal("RecParamB", resolver.RecParam);
                Assert.Equal("RecLength[2]", resolver.RecLength);
                Assert.Equal("RecUploadNext[2], 5", resolver.GetRecUploadNext(5));
                Assert.Equal("RecDataB[3]", resolver.GetRecDataNumOfRecItemsQry());

                // The expected trigger source is the value the message container holds for PosRef
                // on axis A, not the mnemonic text.
                var posRef = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("PosRef").GetCanMessage("A");
                // The expected strings show the value order: 5 becomes RecTrigTyp, 100 RecTrigVal,
                // -1 RecTrigMask and 7 RecTrigValMax. The 20 becomes RecTrigPos[2].
                var commands = TriggerParams.GetSingleTrigDownloadCommands("A", new TriggerParamsValues(5, "APosRef", 100, -1, 7), 20, 2);
                Assert.Equal(new[]
                {
                    "ARecTrigTyp[4]=5", $"ARecTrigSrc[4]={posRef}", "ARecTrigVal[4]=100", "ARecTrigMask[4]=-1", "ARecTrigValMax[4]=7", "ARecTrigPos[2]=20"
                }, commands);

                // A source the parameter table does not know is sent as 0.
                Assert.Equal("ARecTrigSrc[1]=0", TriggerParams.GetDownloadCommandsNoRecTrigPos("A", new TriggerParamsValues(1, "ANoSuchParam", 0, -1), 1, 1)[1]);
            }
            finally
            {
                // Disconnecting in finally leaves the shared connection closed for the next test
                // in the collection, even after a failed assert.
                CommAPIWrapper.Instance.Disconnect();
            }
        }

        [Fact]
        public void RecordingHeaders_WithMoreOrFewerParameters_AreNotEqual()
        {
            // global:: is needed because inside Tests.Charter the bare name Charter would resolve
            // to this namespace.
            var one = new global::Charter.DataRecHeader();
            var two = new global::Charter.DataRecHeader();
            one.Params.Add(new global::Charter.RecParamHeader(100, "APosRef", 0));
            two.Params.Add(new global::Charter.RecParamHeader(100, "APosRef", 0));
            two.Params.Add(new global::Charter.RecParamHeader(200, "AVelRef", 0));
            // One list is the prefix of the other, so checking both directions shows that equal
            // leading entries are not enough: the counts must match.
            Assert.False(one.IsEqual(two));
            Assert.False(two.IsEqual(one));

            // The DataRec namespace has its own header types, which must follow the same rule.
            var oneRec = new global::Charter.DataRec.DataRecHeader();
            var twoRec = new global::Charter.DataRec.DataRecHeader();
            oneRec.Params.Add(new global::Charter.DataRec.RecParamHeader(100, "APosRef", 0));
            twoRec.Params.Add(new global::Charter.DataRec.RecParamHeader(100, "APosRef", 0));
            twoRec.Params.Add(new global::Charter.DataRec.RecParamHeader(200, "AVelRef", 0));
            Assert.False(oneRec.IsEqual(twoRec));
            Assert.False(twoRec.IsEqual(oneRec));
        }
    }
}
