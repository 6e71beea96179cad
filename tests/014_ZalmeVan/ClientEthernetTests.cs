/*
 * Connects CommAPI over Ethernet to a socket server written in the test. The server listens on a
 * free loopback port, points the static CommAPI.ServerPort at it and serves one connection on a
 * background thread. The server splits each request into "#@#" fields ending in ">\r", answers by
 * request type and keeps every request. One test decodes the sent messages with RxTxHelper into
 * their binary form. The other runs a user program download twice and checks the frames it sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SyvaZo;
using SyvaZo.Extensions;
using SyvaZo.InternalServices;
using SyvaZo.Services;
using SyvaZo.Shared;
using Xunit;

namespace Tests.Client
{
    /// <summary>
    /// CommAPI on an Ethernet connection, against a socket on loopback that takes the server's part:
    /// it answers Open, answers whether the program is the channel's one user, answers every other
    /// request with "2", and keeps the requests it got.
    /// </summary>
    [Collection("loopback server")]
    public class ClientEthernetTests
    {
        private sealed class FakeServer : IDisposable
        {
            /// <summary>
            /// Port 0 lets the operating system choose a free port; the constructor reads back the
            /// chosen one.
            /// </summary>
            private readonly TcpListener _Listener = new TcpListener(IPAddress.Loopback, 0);
            /// <summary>
            /// ServerPort is static, so the previous value is kept and restored in Dispose.
            /// </summary>
            private readonly int _OldPort = CommAPI.ServerPort;
            private readonly Thread _Thread;
            public List<string> Requests { get; } = new List<string>();
            /// <summary>The answer to @#IA:IsSingleChannelUser.</summary>
            public bool SingleUser { get; set; } = true;

            public FakeServer()
            {
                _Listener.Start();
                CommAPI.ServerPort = ((IPEndPoint)_Listener.LocalEndpoint).Port;
                _Thread = new Thread(Serve) { IsBackground = true };
                _Thread.Start();
            }

            private void Serve()
            {
                // Only one connection is accepted. The loop ends when the client closes, or when a
                // receive times out after 10 s and throws the SocketException caught below.
                using var s = _Listener.AcceptSocket();
                s.ReceiveTimeout = 10000;
                var buff = new byte[200000];
                var sb = new StringBuilder();
                try
                {
                    while (true)
                    {
                        int n = s.Receive(buff);
                        if (n == 0)
                            return;
                        // Latin1 maps each byte to one char and back, so the binary payload of
                        // download frames survives the string handling.
                        sb.Append(Encoding.Latin1.GetString(buff, 0, n));
                        // Keeps reading until the text ends with ">\r", so a request split across
                        // several receives is joined before it is handled.
                        if (!sb.ToString().EndsWith(">\r"))
                            continue;
                        string req = sb.ToString();
                        sb.Clear();
                        lock (Requests) Requests.Add(req);
                        string type = req.Split("#@#")[1];
                        if (type == "Open")
                            s.Send(Encoding.Latin1.GetBytes("OpenEnded_1.0.0.0>\r"));
                        else if (type == "Message")
                            s.Send(Encoding.Latin1.GetBytes(req.Contains("@#BUP:") ? "OK>\r" : req.Contains("@#IA:IsSingleChannelUser") ? $"{SingleUser}>\r" : "2>\r"));
                    }
                }
                catch (SocketException) { }
            }

            /// <summary>The request field of each Message request, without its end.</summary>
            public List<string> Messages()
            {
                lock (Requests)
                    return Requests.Select(r => r.Split("#@#")).Where(f => f[1] == "Message").Select(f => f[3].Substring(0, f[3].Length - 2)).ToList();
            }

            public void Dispose()
            {
                // Restored first, so a later connect does not target the port that Stop is
                // closing.
                CommAPI.ServerPort = _OldPort;
                _Listener.Stop();
            }
        }

        private static CommAPI ConnectEthernet()
        {
            var api = new CommAPI();
            Assert.Equal(ConnectResult.Success, api.Connect(new ConnectionData { Name = "eth", CommChannelType = ChannelType.Ethernet }, false));
            return api;
        }

        [Fact]
        public void EthernetCommand_DecodesBackThroughRxTxHelper()
        {
            using var server = new FakeServer();
            var api = ConnectEthernet();
            Assert.False(api.SendReceive(new SyvaZoMessage("BAccFFW[2]=1000")).IsError);
            api.SendReceive(new SyvaZoMessage("AMotionStat"));
            var bad = api.SendReceive(new SyvaZoMessage("ANoSuchThing"));
            api.Disconnect();

            var sent = server.Messages();
            // The unknown mnemonic gets its error without reaching the server, so the last two
            // messages sent are the write and the read.
            string write = sent[sent.Count - 2], read = sent[sent.Count - 1];
            Assert.True(bad.IsError);
            Assert.Equal(CommCommons.SIM_UNRESOLVED_PARAM, ControllerErrorInterpreter.Instance.GetErrorCodeFromErrorString(bad.MsgReceived));

            // A write becomes 8 bytes: a 4-byte parameter code followed by the 4-byte value 1000.
            // A read is only the 4-byte code. Each field is byte-reversed compared with
            // BitConverter's reading, hence ReverseBytesInt32.
            byte[] w = new RxTxHelper().ConvertSyvaZoMsgToTx(write);
            Assert.Equal(8, w.Length);
            int ccc = BitConverter.ToInt32(w, 0).ReverseBytesInt32();
            Assert.Equal("BAccFFW[2]", CanDescriptionBuilder.GetParameterFromCanDescription(ccc, api.MessagesContainer));
            Assert.Equal(1000, BitConverter.ToInt32(w, 4).ReverseBytesInt32());

            byte[] r = new RxTxHelper().ConvertSyvaZoMsgToTx(read);
            Assert.Equal(4, r.Length);
            Assert.Equal("AMotionStat", CanDescriptionBuilder.GetParameterFromCanDescription(BitConverter.ToInt32(r, 0).ReverseBytesInt32(), api.MessagesContainer));
        }

        [Fact]
        public void UserProgramDownload_SendsFramedRequests()
        {
            using var server = new FakeServer();
            var api = ConnectEthernet();
            // The header's task line should register task 1 as "Main", and its variable line
            // should map "speed" to AUserVar[3].
            string header = "% 1\r% 01-01-26\r% p.cup\r% 0\r% 0\r% 0\r% 88\r% 0\rT001@5N:Main$$$$\rVspeed$$$$@AUserVar[3]$$$$\r";
            // The body is the header followed by 600 bytes that repeat 0 to 60.
            byte[] body = Encoding.Latin1.GetBytes(header).Concat(Enumerable.Range(0, 600).Select(i => (byte)(i % 61))).ToArray();
            string file = Path.Combine(Path.GetTempPath(), $"client-test-{Guid.NewGuid():N}.cupb2");
            // Two version lines come before the body in the file, and only the body may reach the
            // controller.
            File.WriteAllBytes(file, Encoding.Latin1.GetBytes("FileVersion:1.0.0\nFirmwareVersion:3.0\n").Concat(body).ToArray());
            try
            {
                var dl = new SyvaZoDownloadUP();
                var progress = new List<int>();
                string result = null;
                using var ended = new ManualResetEventSlim();
                dl.OnProgress += p => progress.Add(p);
                dl.OnProcessEnded += s => { result = s; ended.Set(); };
                // While the server says the program is not the channel's only user, the download
                // ends with NonSingleErr, and neither an erase nor a frame is sent.
                server.SingleUser = false;
                dl.DownloadUserProgram(api, file);
                Assert.True(ended.Wait(10000));
                Assert.Equal(CommCommons.NonSingleErr, result);
                Assert.DoesNotContain(server.Messages(), m => m.StartsWith("@#BUP:") || m.StartsWith("AProgErase"));

                server.SingleUser = true;
                ended.Reset();
                int before = server.Messages().Count;
                dl.DownloadUserProgram(api, file);
                Assert.True(ended.Wait(10000));
                Assert.Equal("", result);

                var sent = server.Messages().Skip(before).ToList();
                // The expected five messages are the single-user check, the erase and three
                // download frames.
                Assert.Equal(5, sent.Count);
                Assert.Equal("@#IA:IsSingleChannelUser", sent[0]);
                Assert.StartsWith("AProgErase,", sent[1]);
                Assert.All(sent.Skip(2), f => Assert.StartsWith("@#BUP:", f));
                Assert.All(sent.Skip(2), f => Assert.EndsWith("\r", f));
                // Cuts each frame's "@#BUP:" prefix and its trailing '\r', then joins the frames.
                // The result must equal the body byte for byte.
                string frames = string.Concat(sent.Skip(2).Select(f => f.Substring("@#BUP:".Length, f.Length - "@#BUP:".Length - 1)));
                Assert.Equal(body, Encoding.Latin1.GetBytes(frames));
                Assert.Equal(100, progress.Last());
                Assert.Equal("Main", api.UserProgAdapter.TaskNames[1]);
                Assert.Equal("AUserVar[3]", api.UserProgAdapter.GlobalVars["speed"]);
                // Locked because the server thread still adds requests. The download frames must
                // carry the DownloadUPBin timeout.
                lock (server.Requests)
                    Assert.Contains(server.Requests, r => r.Contains($"#@#Message#@#{TimeoutMs.DownloadUPBin}#@#@#BUP:"));
            }
            finally
            {
                api.Disconnect();
                File.Delete(file);
            }
        }
    }
}
