/*
 * Drives the simulator channel of the shared loopback communication server through ServerClient
 * requests. It covers reads and writes of parameters from a small parameters text, the error
 * replies to bad requests, refusal when the simulator is disabled, and exclusive use of a channel
 * that two clients share. The class joins the loopback server collection, so its tests run one at
 * a time against the single SyvaZoServerModel. Each test first points the model at a fresh
 * parameters file through WithSimulator, and every client opens its channel with an Open request
 * before it sends messages.
 */
using Xunit;

namespace Tests.CommServer
{
    [Collection("loopback server")]
    public class ServerSimulatorTests
    {
        /// <summary>
        /// The parameters text holds a comment line, a scalar sp, a two-element array ac, and kill,
        /// a name with no value that the tests send as a command.
        /// </summary>
        private const string ParFile = "// test controller\nsp = 1000\nac[1]=5\nac[2]=7\nkill\n";

        [Fact]
        public void SimulatorChannel_AnswersReadAndWrite_OverLoopback()
        {
            LoopbackServer.WithSimulator(ParFile);
            using (var client = new ServerClient(LoopbackServer.SimulatorConnection("rw")))
            {
                Assert.StartsWith("OpenEnded_", client.Request("Open", "Open"));
                // Names are matched regardless of case: AC[2] reads the ac[2]=7 line.
                Assert.Equal("7>\r", client.Request("Message", "AC[2]"));
                // An assignment is answered with OK, and the next read returns the new value.
                Assert.Equal("OK>\r", client.Request("Message", "ac[2]=100"));
                Assert.Equal("100>\r", client.Request("Message", "ac[2]"));
                Assert.Equal("1000>\r", client.Request("Message", "sp"));
                Assert.Equal("OK>\r", client.Request("Message", "kill"));
            }
        }

        [Theory]
        [InlineData("nosuch", "ERR 4015>\r")]   // unknown parameter
        [InlineData("ac[3]", "ERR 4016>\r")]    // index beyond the array
        [InlineData("kill=1", "ERR 4017>\r")]   // a command cannot be assigned
        [InlineData("sp=abc", "ERR 4018>\r")]   // a value must be an integer
        public void SimulatorChannel_RepliesErrorCode(string request, string expected)
        {
            LoopbackServer.WithSimulator(ParFile);
            using (var client = new ServerClient(LoopbackServer.SimulatorConnection("err")))
            {
                client.Request("Open", "Open");
                Assert.Equal(expected, client.Request("Message", request));
                // the channel stays usable after an error reply
                Assert.Equal("1000>\r", client.Request("Message", "sp"));
            }
        }

        [Fact]
        public void SimulatorChannel_WhenSimNotAllowed_IsRefusedAndClosed()
        {
            var model = LoopbackServer.WithSimulator(ParFile);
            // AllowSim lives on the shared model, so the finally block turns it back on for the
            // other tests in the collection.
            model.AllowSim = false;
            try
            {
                using (var client = new ServerClient(LoopbackServer.SimulatorConnection("nosim")))
                {
                    Assert.Equal("!@#FATAL: SimNotEnabled>\r", client.Request("Open", "Open"));
                    // The fatal reply is followed by the server closing the socket; Dispose then
                    // swallows the failed Close send.
                    Assert.True(client.IsClosedByServer());
                }
            }
            finally { model.AllowSim = true; }
        }

        [Fact]
        public void SharedChannel_ExclusiveHolderOnly_UntilStopped()
        {
            LoopbackServer.WithSimulator(ParFile);
            using (var holder = new ServerClient(LoopbackServer.SimulatorConnection("holder")))
            using (var other = new ServerClient(LoopbackServer.SimulatorConnection("other")))
            {
                holder.Request("Open", "Open");
                other.Request("Open", "Open");
                // Both clients have opened the same simulator channel, so the holder is not its
                // only user.
                Assert.Equal("False>\r", holder.Request("Message", "@#IA:IsSingleChannelUser"));

                Assert.Equal("OK>\r", holder.Request("Message", "@#IA:StartExclusiveComms"));
                Assert.Equal("ERR 4007>\r", other.Request("Message", "@#IA:StartExclusiveComms"));
                // While the holder has exclusive use, the other client's plain messages are
                // refused as well, not only its exclusive requests.
                Assert.Equal("ERR 4010>\r", other.Request("Message", "sp"));
                Assert.Equal("1000>\r", holder.Request("Message", "sp"));
                Assert.Equal("ERR 4009>\r", other.Request("Message", "@#IA:StopExclusiveComms"));

                Assert.Equal("OK>\r", holder.Request("Message", "@#IA:StopExclusiveComms"));
                // After the stop, the other client can read again without reopening the channel.
                Assert.Equal("1000>\r", other.Request("Message", "sp"));
            }
        }
    }
}
