/*
 * Tests the communication layer against the loopback communication server. Several tests connect
 * the shared CommAPIWrapper.Instance through SimController, which gives the server a simulator
 * parameter file. They then run BulkSender, ErrorLogReader or EC_CommsWrapperMany and block on a
 * ManualResetEventSlim until the completion callback sets it. FakeEthernetServer takes the
 * server's place on a TCP port so one test can see how bulk requests are packed and how surplus
 * replies are handled. The remaining tests check parsing types (BulkMsgExt, ParamAboutData,
 * EC_ObjectDef) and the shipped parameter database without a connection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using GeneralComms;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using Tests.CommServer;
using Xunit;

namespace Tests.GeneralComms
{
    /// <summary>
    /// CommAPIWrapper.Instance connected to the communication server on loopback, whose Simulator
    /// reads stubs/controller.par plus the lines a test adds.
    /// </summary>
    internal static class SimController
    {
        /// <summary>
        /// Resolves a path from the repository root. CallerFilePath fills here with this source
        /// file's compile-time path, and the two ".." steps climb from tests/018_GeneralComms to
        /// the root. This means the source tree must exist at that path when the tests run.
        /// </summary>
        internal static string RepoFile(string relative, [CallerFilePath] string here = "") =>
            Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", relative));

        /// <summary>
        /// Builds the simulator text from stubs/controller.par plus extraParLines, starts the
        /// loopback server's simulator with it, and connects the singleton wrapper over the
        /// Simulator channel. The test fails unless Connect returns Success. Every caller pairs it
        /// with Disconnect in a finally block.
        /// </summary>
        public static void Connect(string extraParLines = "")
        {
            // The Simulator appends repeated names, so the stand-in's lines for the names a test sets are left out.
            string Name(string line) => line.Split('=', '[')[0].Trim().ToLowerInvariant();
            var set = extraParLines.Split('\n').Select(Name).ToHashSet();
            // Comment lines are always kept. Other lines are dropped when their name appears in
            // the set, and the kept lines stay in file order.
            var stand = File.ReadAllLines(RepoFile("stubs/controller.par")).Where(l => l.TrimStart().StartsWith("//") || !set.Contains(Name(l)));
            // The extra lines go after the base text, so each name they set is defined only by
            // them.
            LoopbackServer.WithSimulator(string.Join("\n", stand) + "\n" + extraParLines);
            var res = CommAPIWrapper.Instance.Connect(new ConnectionData { Name = "sim", CommChannelType = ChannelType.Simulator }, false);
            Assert.Equal(ConnectResult.Success, res);
        }

        /// <summary>
        /// Called from finally blocks so a failed assertion does not leave the shared singleton
        /// connected for the next test.
        /// </summary>
        public static void Disconnect() => CommAPIWrapper.Instance.Disconnect();
    }

    /// <summary>
    /// Tests in this xUnit collection run one at a time. They share CommAPIWrapper.Instance,
    /// CommAPI.ServerPort and the server's simulator.
    /// </summary>
    [Collection("loopback server")]
    public class GeneralCommsTests
    {
        /// <summary>
        /// Runs one BulkSender batch synchronously. OnDone is assigned before Send so a completion
        /// raised on another thread cannot be missed, and the test fails if it does not arrive
        /// within 10 seconds.
        /// </summary>
        private static (List<SyvaZoEventArgs> results, string error) RunBulk(BulkSender sender, List<string> commands)
        {
            List<SyvaZoEventArgs> results = null;
            string error = null;
            using var done = new ManualResetEventSlim();
            sender.OnDone = (r, e) => { results = r; error = e; done.Set(); };
            sender.Send(commands);
            Assert.True(done.Wait(10000));
            return (results, error);
        }

        [Fact]
        public void BulkSender_CollectsRepliesInOrder_AndHaltsOnErrorOnlyWhenAsked()
        {
            // These three lines replace all of controller.par's AUserParam entries, because Name
            // ignores the index.
            SimController.Connect("AUserParam[1] = 11\nAUserParam[2] = 22\nAUserParam[3] = 33");
            try
            {
                // With default options, results come back in command order. Each entry carries the
                // text sent (MsgSent) and the reply (MsgReceived), and success gives error as ""
                // rather than null.
                var (results, error) = RunBulk(new BulkSender(), new List<string> { "AUserParam[1]", "AUserParam[2]", "AUserParam[3]" });
                Assert.Equal("", error);
                Assert.Equal(new[] { "11", "22", "33" }, results.Select(r => r.MsgReceived));
                Assert.Equal("AUserParam[2]", results[1].MsgSent);

                // The unknown mnemonic in the middle of this list drives the two runs below.
                var cmds = new List<string> { "AUserParam[1]", "ANoSuchThing", "AUserParam[3]" };
                (results, error) = RunBulk(new BulkSender(isNotifyOnFault: false), cmds);
                // With default halting, the batch stops at the unknown mnemonic. Only the first
                // reply and the failing entry are collected, and error starts with the failing
                // command followed by ": ".
                Assert.Equal(2, results.Count);
                Assert.StartsWith("ANoSuchThing: ", error);

                (results, error) = RunBulk(new BulkSender(haltOnError: false, isNotifyOnFault: false), cmds);
                // With haltOnError false, the failure stays inside results rather than in error.
                // All three entries return, the middle one flagged IsError, and the third still
                // answers 33.
                Assert.Equal("", error);
                Assert.Equal(3, results.Count);
                Assert.True(results[1].IsError);
                Assert.Equal("33", results[2].MsgReceived);
            }
            finally
            {
                SimController.Disconnect();
            }
        }

        /// <summary>
        /// Takes the communication server's part for an Ethernet channel on loopback: answers Open,
        /// answers each bulk request with one number per command (the command's UserParam index,
        /// plus extra ones when asked), and every other request with "2".
        /// </summary>
        private sealed class FakeEthernetServer : IDisposable
        {
            /// <summary>
            /// Port 0 lets the OS pick a free port, which the constructor reads back from
            /// LocalEndpoint.
            /// </summary>
            private readonly TcpListener _Listener = new TcpListener(IPAddress.Loopback, 0);
            /// <summary>
            /// Captured at construction so Dispose can put back the port that later tests expect.
            /// </summary>
            private readonly int _OldPort = CommAPI.ServerPort;
            /// <summary>
            /// Holds one entry per bulk request: the number of distinct UserParam indexes it
            /// carried. The serve thread appends to it under a lock on the list itself.
            /// </summary>
            public List<int> BulkSizes { get; } = new List<int>();
            /// <summary>
            /// Sets how many "0" values are appended after the real ones in every bulk reply.
            /// </summary>
            public int ExtraReplies { get; set; }

            /// <summary>
            /// The listener is started before its port is published in CommAPI.ServerPort, so a
            /// Connect made after construction reaches it. The background thread does not keep the
            /// process alive.
            /// </summary>
            public FakeEthernetServer()
            {
                _Listener.Start();
                CommAPI.ServerPort = ((IPEndPoint)_Listener.LocalEndpoint).Port;
                new Thread(Serve) { IsBackground = true }.Start();
            }

            /// <summary>
            /// Accepts a single connection and serves it until the peer closes it (Receive returns
            /// 0) or a SocketException ends the loop.
            /// </summary>
            private void Serve()
            {
                try
                {
                    using var s = _Listener.AcceptSocket();
                    var buff = new byte[200000];
                    var sb = new StringBuilder();
                    int n;
                    while ((n = s.Receive(buff)) > 0)
                    {
                        // Latin1 maps each byte to one char, so a request split across reads is
                        // reassembled byte for byte.
                        sb.Append(Encoding.Latin1.GetString(buff, 0, n));
                        // A request can arrive in pieces. Parsing waits for the ">\r" terminator
                        // and keeps the partial text otherwise.
                        if (!sb.ToString().EndsWith(">\r"))
                            continue;
                        // Field 1 is the request kind and field 3 the message text. The buffer is
                        // cleared so the next request starts fresh.
                        string[] req = sb.ToString().Split("#@#");
                        sb.Clear();
                        string reply = null;
                        if (req[1] == "Open")
                            reply = "OpenEnded_1.0.0.0";
                        else if (req[1] == "Message" && req[3].StartsWith("@#BM:"))
                        {
                            // Collects the distinct UserParam indexes in order of first
                            // appearance. For a bulk of AUserParam[1]..[10], this gives "1".."10",
                            // so each command's reply value is its own index.
                            var idx = Regex.Matches(req[3], @"UserParam\[(\d+)\]").Select(m => m.Groups[1].Value).Distinct().ToList();
                            lock (BulkSizes) BulkSizes.Add(idx.Count);
                            // The values are joined with '>'. With ExtraReplies = 1 and three
                            // commands, the reply is "1>2>3>0": one value more than there were
                            // commands.
                            reply = string.Join(">", idx.Concat(Enumerable.Repeat("0", ExtraReplies)));
                        }
                        else if (req[1] == "Message")
                            reply = "2";
                        // A reply that comes back while BulkSender.Send is still running is dropped
                        // as a collision: answer after a network-like delay.
                        Thread.Sleep(50);
                        // Requests of any other kind get no reply.
                        if (reply != null)
                            s.Send(Encoding.Latin1.GetBytes(reply + ">\r"));
                    }
                }
                catch (SocketException) { }
            }

            /// <summary>
            /// Restores the previous port before stopping, so a later Connect does not aim at the
            /// closed listener.
            /// </summary>
            public void Dispose()
            {
                CommAPI.ServerPort = _OldPort;
                _Listener.Stop();
            }
        }

        [Fact]
        public void BulkSender_PacksMsgsInBulkCommands_SplitsRepliesOnGt_AndRejectsSurplusReplies()
        {
            // Created before Connect so the Ethernet channel opens against this listener's port.
            using var server = new FakeEthernetServer();
            Assert.Equal(ConnectResult.Success, CommAPIWrapper.Instance.Connect(new ConnectionData { Name = "eth", CommChannelType = ChannelType.Ethernet }, false));
            try
            {
                // With 10 messages per bulk, 23 commands go out as bulks of 10, 10 and 3, which
                // BulkSizes records in that order.
                Assert.Equal(10, CommAPIWrapper.MsgsInBulk);
                var cmds = Enumerable.Range(1, 23).Select(i => $"AUserParam[{i}]").ToList();
                var (results, error) = RunBulk(new BulkSender(), cmds);
                Assert.Equal("", error);
                Assert.Equal(new[] { 10, 10, 3 }, server.BulkSizes);
                // Each value is the command's own index. Getting 1..23 in order shows the three
                // replies were split on '>' and reassembled in command order.
                Assert.Equal(Enumerable.Range(1, 23).Select(i => i.ToString()), results.Select(r => r.MsgReceived));
                Assert.Equal("AUserParam[23]", results[22].MsgSent);

                // Each bulk reply now carries one surplus value: three commands get four values,
                // and BulkSender reports an error.
                server.ExtraReplies = 1;
                (results, error) = RunBulk(new BulkSender(), cmds.Take(3).ToList());
                Assert.Equal("PC Suite: ERR 4002", error);
            }
            finally
            {
                // Acts on the same singleton wrapper, here connected over Ethernet.
                SimController.Disconnect();
            }
        }

        [Fact]
        public void ErrorLogReader_ReadsTheWholeLog_NewestFirst_WithAxisAndThread()
        {
            // Four entries fill ErrLog[1..8]: code (top byte: axis + 1, or 0x10 + thread), time.
            SimController.Connect(string.Join("\n",
                "AErrLog[1] = " + (0x01000000 | 4015), "AErrLog[2] = 100",
                "AErrLog[3] = " + (0x12000000 | 4016), "AErrLog[4] = 300",
                "AErrLog[5] = 4017", "AErrLog[6] = 200",
                "AErrLog[7] = " + (0x02000000 | 4018), "AErrLog[8] = 400"));
            try
            {
                // The report rows are later split on '\n', the separator passed here.
                var reader = new ErrorLogReader("\n");
                string text = null;
                using var done = new ManualResetEventSlim();
                reader.ErrorLogReadyEvent += (s, e) => { text = e.Message; done.Set(); };
                // Either event ends the wait. An error message is prefixed so the row checks fail
                // on its text instead of timing out.
                reader.ErrorEvent += (s, e) => { text = "error: " + e.Message; done.Set(); };
                reader.Start();
                Assert.True(done.Wait(10000));

                Assert.Equal(4, reader.NumOfLogEntries);
                // Skip(2) drops the two lines that precede the entry rows.
                var rows = text.Split('\n', StringSplitOptions.RemoveEmptyEntries).Skip(2).ToList();
                Assert.Equal(4, rows.Count);
                // Rows are ordered newest first by time. Entry 4 (time 400, top byte 0x02) is axis
                // B. Entry 2 (300, 0x12) is thread 2. Entry 3 (200) has no top byte and gets no
                // suffix. Entry 1 (100, 0x01) is axis A.
                Assert.Contains("\t4018(B)", rows[0]);
                Assert.Contains("\t4016(Thread 2)", rows[1]);
                Assert.Contains("\t4017\t", rows[2]);
                Assert.Contains("\t4015(A)", rows[3]);
            }
            finally
            {
                SimController.Disconnect();
            }
        }

        [Fact]
        public void BulkMsgExt_ParsesAssignments_SetsAndClearsBits_AndTakesTheDefault()
        {
            // Parses "param=value" into Param and Value. A plain assignment does not need to query
            // the current value.
            var msg = new BulkMsgExt("AUserParam[2]=15", false);
            Assert.Equal("AUserParam[2]", msg.Param);
            Assert.Equal(15, msg.Value);
            Assert.False(msg.NeedQuery);
            // A missing '=' or a non-numeric value throws ArgumentException.
            Assert.Throws<ArgumentException>(() => new BulkMsgExt("AUserParam[2]", false));
            Assert.Throws<ArgumentException>(() => new BulkMsgExt("AUserParam[2]=x", false));

            // The second argument acts as a mask. Setting it on a current value of 5 gives 5 | 2 =
            // 7, so a download is needed. When the current value is already 7, nothing changes and
            // no download is needed.
            var setBit = new BulkMsgExt("AOutPort=0", 2, true);
            Assert.True(setBit.NeedQuery);
            Assert.True(setBit.IsNeedDownload(new SyvaZoEventArgs("5", "AOutPort")));
            Assert.Equal(7, setBit.Value);
            Assert.False(setBit.IsNeedDownload(new SyvaZoEventArgs("7", "AOutPort")));
            // Clearing with mask 1 turns 7 into 7 & ~1 = 6.
            var clearBit = new BulkMsgExt("AOutPort=0", 1, false);
            Assert.True(clearBit.IsNeedDownload(new SyvaZoEventArgs("7", "AOutPort")));
            Assert.Equal(6, clearBit.Value);

            // A parameter database with one default and one dynamic pointer.
            string db = Path.Combine(Path.GetTempPath(), $"gc-test-{Guid.NewGuid():N}.db");
            // A tab-separated database line for each entry. The assertions below show Accel's
            // DefaultStr resolves to 1234.
            File.WriteAllText(db, "Accel\t3\tint\tASOI\t0\t0\t100000\t1234\nDynPtr\t9\tint\tAD\t0\t0\t10\t0\n");
            try
            {
                // InitContainerFromFile returns "" on success. It loads the shared container that
                // BulkMsgExt resolves DefaultStr against.
                Assert.Equal("", CommAPIWrapper.MessagesContainer.InitContainerFromFile(db));
                Assert.Equal(1234, new BulkMsgExt("AAccel=" + BulkMsgExt.DefaultStr, false).Value);
                // DefaultStr is rejected for the dynamic pointer and for a mnemonic absent from
                // the database.
                Assert.Throws<ArgumentException>(() => new BulkMsgExt("ADynPtr=" + BulkMsgExt.DefaultStr, false));
                Assert.Throws<ArgumentException>(() => new BulkMsgExt("ANoSuchThing=" + BulkMsgExt.DefaultStr, false));
            }
            finally
            {
                File.Delete(db);
            }
        }

        [Fact]
        public void ParamAboutData_ReadsTheFirstReply_AndTellsBadReplies()
        {
            // A reply is a list of state,min,max,default records separated by ';', and only the
            // first record is read. State 1 means connected and 2 means disconnected. Any other
            // state, or too few fields, is a format error, and an "ERR" reply is BadReply.
            var ok = new ParamAboutData(null, new SyvaZoEventArgs("1,10,100,50;2,0,0,0", "AParamAbout"));
            Assert.Equal(ParamAboutData.QueryState.RemoteConnected, ok.State);
            Assert.Equal((10, 100, 50), (ok.Min, ok.Max, ok.Default));
            Assert.Equal(ParamAboutData.QueryState.RemoteDisconnected, new ParamAboutData(null, new SyvaZoEventArgs("2,0,0,0", "x")).State);
            Assert.Equal(ParamAboutData.QueryState.BadReplyFormat, new ParamAboutData(null, new SyvaZoEventArgs("3,10,100,50", "x")).State);
            Assert.Equal(ParamAboutData.QueryState.BadReplyFormat, new ParamAboutData(null, new SyvaZoEventArgs("1,10", "x")).State);
            Assert.Equal(ParamAboutData.QueryState.BadReply, new ParamAboutData(null, new SyvaZoEventArgs("ERR 4015", "x")).State);
        }

        [Fact]
        public void EC_ObjectDef_KeysSelectSdoOrEsc_AndEscTakesSubindex124Only()
        {
            // The last argument switches from SDO keys (query 0, assign 1) to ESC keys (2, 3).
            // With that flag set, a second argument of 4 is accepted and 3 throws.
            var sdo = new EC_ObjectDef(0x6040, 3, 0, false);
            Assert.Equal((0, 1), (sdo.QueryKey, sdo.AssignKey));
            var esc = new EC_ObjectDef(0x1000, 4, 0, true);
            Assert.Equal((2, 3), (esc.QueryKey, esc.AssignKey));
            Assert.Throws<ArgumentException>(() => new EC_ObjectDef(0x1000, 3, 0, true));
        }

        [Fact]
        public void InjectTypeCombo_FromTheShippedDatabase_ListsEachInjectTypeAtItsOwnIndex()
        {
            // The keys Services.PopulateComboBoxFromDB lists (those within Min .. Max, in order):
            // the tuning pages send the combo's SelectedIndex as the InjectType.
            var container = new ControllerMessagesContainer();
            // Loads the database from the client library's source tree into a new container,
            // leaving the shared one untouched.
            Assert.Equal("", container.InitContainerFromFile(SimController.RepoFile("014_ZalmeVan/src/SyvaZo/Data/SyvaZoParams.db")));
            var msg = container.GetDataFromMnemonic("InjectType");
            // Keys of the first index's value table that fall within MinValue..MaxValue. The list
            // is null if the entry has no extended info, which fails the comparison below.
            var listed = msg.ExtendedInfo?.Indexes[0].Values.Keys.Where(k => k >= msg.MinValue && k <= msg.MaxValue).ToList();
            // The listed keys must equal the enum's integer values in ascending order, position by
            // position.
            Assert.Equal(Enum.GetValues<TuningCommons.InjectTypes>().Select(t => (int)t), listed);
        }

        [Fact]
        public void FeedForwardFilterCount_IsFFFiltOnsArraySize_AndTheStandInAnswersIt()
        {
            // Tuning > PIV's Filters.Connect: the feed-forward filter row shows as many filters as
            // the count taken from the shipped database's FFFiltOn.
            SimController.Connect();
            try
            {
                var ffw = new FilterType(FilterTypes.FFW);
                // Reads the filter count from the connected controller. With the unmodified
                // parameter file, it must equal MaxNumOfFFWFilters.
                Assert.Equal(FilterType.MaxNumOfFFWFilters, ffw.VerifyNumOfFiltersOnConnect());
                // Reads every filter parameter on axis A in one batch. Six results and no error
                // show the simulator answers each of them.
                var (results, error) = RunBulk(new BulkSender(), ffw.GetFilterParams().Select(p => "A" + p).ToList());
                Assert.Equal("", error);
                Assert.Equal(6, results.Count);
            }
            finally
            {
                SimController.Disconnect();
            }
        }

        [Fact]
        public void EC_CommsWrapperMany_StartsAFollowUpBatchFromItsDoneHandler()
        {
            // Only ECATData[5] is non-zero, and the asserted 7 shows the read's value comes from
            // it.
            SimController.Connect("AECATData[1] = 0\nAECATData[2] = 0\nAECATData[3] = 0\nAECATData[4] = 0\nAECATData[5] = 7");
            try
            {
                var many = new EC_CommsWrapperMany();
                var reads = new List<EC_ObjectDef> { new EC_ObjectDef(0x6040, 0) };
                int batches = 0, lastVal = 0;
                string error = null;
                using var done = new ManualResetEventSlim();
                many.OnError = e => { error = e; done.Set(); };
                // The first completion starts a second ReadMany from inside the done handler. The
                // wait ends only if the wrapper accepts that new batch and completes it.
                many.OnDoneRead = r =>
                {
                    lastVal = r[0].Val;
                    if (++batches == 1) many.ReadMany(reads);
                    else done.Set();
                };
                many.ReadMany(reads);
                Assert.True(done.Wait(10000));
                Assert.Null(error);
                Assert.Equal((2, 7), (batches, lastVal));
            }
            finally
            {
                SimController.Disconnect();
            }
        }
    }
}
