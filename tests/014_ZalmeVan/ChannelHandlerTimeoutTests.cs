/*
 * Checks ChannelHandler's timeout path with a link that records requests and never replies. Two
 * clients open the channel and each sends a request with a 150 ms timeout, while the reply
 * callback collects what the handler hands back. The test waits for four replies. The third and
 * fourth must carry the same fatal timeout text, and afterwards the link, both sockets and the
 * user count must all be closed or zero.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using SyvaZo.Services;
using SyvaZo.Shared;
using ZalmeVan;
using ZalmeVan.Comms;
using Xunit;

namespace Tests.CommServer
{
    public class ChannelHandlerTimeoutTests
    {
        /// <summary>A hardware link that takes requests and never answers.</summary>
        private sealed class SilentCommunicator : ICommunicator
        {
            public Action<string> OnMsgReceived { get; set; }
            public readonly List<string> Sent = new List<string>();
            public bool Closed;
            public void Open(SocketMessageData connData) { }
            /// <summary>
            /// Locked because the handler may call Send from its own thread.
            /// </summary>
            public void Send(string message) { lock (Sent) Sent.Add(message); }
            public void Close() { Closed = true; }
            public void ExplicitlyDiscard() { }
        }

        private sealed class SilentFactory : ICommunicatorFactory
        {
            public readonly SilentCommunicator Communicator = new SilentCommunicator();
            /// <summary>
            /// Returns the one shared communicator whatever the channel type, and keeps its
            /// callback.
            /// </summary>
            public ICommunicator Create(ChannelType channelType, Action<string> onMsgReceived, Action<byte[]> onPushReceived, CancellationTokenSource cts, string simParamsFile)
            {
                Communicator.OnMsgReceived = onMsgReceived;
                return Communicator;
            }
        }

        private sealed class ClientSocket : IServerSocket
        {
            public ClientSocket(int id) { UserId = id; }
            public int UserId { get; }
            public bool Closed;
            public void Send(byte[] data) { }
            public void Close() { Closed = true; }
            public void SetReceiveCallback(AsyncCallback callback) { }
            public byte[] GetReceivedData(IAsyncResult ar) => new byte[0];
        }

        /// <summary>
        /// Frames a request as serialized connection data, type, timeout and request joined by
        /// "#@#" and ended by "&gt;\r". For example, (a, "Message", 150, "sp") gives
        /// "&lt;cd&gt;#@#Message#@#150#@#sp&gt;\r".
        /// </summary>
        private static SocketMessageData Msg(ClientSocket client, string type, int timeoutMs, string request)
        {
            var cd = new ConnectionData { Name = "t", ControllerType = 0, CommChannelType = ChannelType.Simulator }.Serialize();
            return new SocketMessageData($"{cd}#@#{type}#@#{timeoutMs}#@#{request}>\r", client);
        }

        [Fact]
        public void Timeout_RepliesFatalToEveryWaitingUser_AndClosesChannel()
        {
            var factory = new SilentFactory();
            var replies = new List<SocketMessageData>();
            var done = new ManualResetEventSlim();
            // The reply list is locked because replies may arrive on the handler's thread; the
            // fourth one releases the test.
            var handler = new ChannelHandler("Simulator", _ => { }, m =>
            {
                lock (replies) { replies.Add(m); if (replies.Count == 4) done.Set(); }
            }, (b, k) => { }, factory);

            var a = new ClientSocket(1);
            var b = new ClientSocket(2);
            handler.Open(Msg(a, "Open", 1000, "Open"), null);
            handler.Open(Msg(b, "Open", 1000, "Open"), null);
            handler.Send(Msg(a, "Message", 150, "sp"));
            handler.Send(Msg(b, "Message", 150, "ac"));

            Assert.True(done.Wait(5000));
            // the sockets and the link are closed right after the last reply is handed on
            Assert.True(SpinWait.SpinUntil(() => factory.Communicator.Closed, 5000));
            // "ac" waits behind "sp", and the timeout ends the channel before it reaches the link.
            Assert.Equal(new[] { "sp" }, factory.Communicator.Sent);   // one request in flight at a time
            var fatal = replies[2];
            // The fatal text carries the 150 ms timeout, the request in flight and the hardware
            // name given as the handler's first argument.
            Assert.StartsWith("!@#FATAL: Timeout (150 ms); Sent: sp; To HW: Simulator", fatal.Reply);
            Assert.EndsWith(">\r", fatal.Reply);
            Assert.Equal(fatal.Reply, replies[3].Reply);                 // the queued user gets it too
            Assert.True(a.Closed && b.Closed);
            Assert.Equal(0, handler.NumOfUsers);
        }
    }
}
