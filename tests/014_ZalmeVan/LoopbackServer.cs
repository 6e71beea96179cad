using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SyvaZo.Services;
using SyvaZo.Shared;
using ZalmeVan;
using Xunit;

namespace Tests.CommServer
{
    /// <summary>
    /// The communication server as the host program runs it, headless: one SyvaZoServerModel per
    /// test process (it binds 127.0.0.1 on the OS port and has no close), and clients that speak its
    /// socket protocol over loopback. Test classes that use it join the "loopback server" collection,
    /// so they run one after another.
    /// </summary>
    internal static class LoopbackServer
    {
        private static readonly Lazy<SyvaZoServerModel> _Model = new Lazy<SyvaZoServerModel>(() =>
        {
            // Another test run may hold the port for a moment: retry for up to 30 s.
            for (int attempt = 1; ; attempt++)
            {
                try { return new SyvaZoServerModel(); }
                catch (SocketException) when (attempt < 60) { Thread.Sleep(500); }
            }
        });

        public static SyvaZoServerModel Model => _Model.Value;

        public static int Port => SyvaZo.InternalServices.CommCommons.GetOS_SpecificSocketPort();

        /// <summary>Server with the Simulator allowed and reading the given parameters text.</summary>
        public static SyvaZoServerModel WithSimulator(string parFileText)
        {
            var path = Path.Combine(Path.GetTempPath(), $"srv-test-{Guid.NewGuid():N}.par");
            File.WriteAllText(path, parFileText);
            Model.AllowSim = true;
            Model.SimParamsFile = path;
            return Model;
        }

        public static string SimulatorConnection(string name) =>
            new ConnectionData { Name = name, ControllerType = 0, CommChannelType = ChannelType.Simulator }.Serialize();
    }

    [CollectionDefinition("loopback server", DisableParallelization = true)]
    public class LoopbackServerCollection { }

    /// <summary>One client connection to the server: each request waits for its reply.</summary>
    internal sealed class ServerClient : IDisposable
    {
        private readonly Socket _Sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        private readonly string _ConnData;

        public ServerClient(string connectionData)
        {
            _ConnData = connectionData;
            _Sock.ReceiveTimeout = 5000;
            _Sock.SendTimeout = 5000;
            _Sock.Connect(new IPEndPoint(IPAddress.Loopback, LoopbackServer.Port));
        }

        /// <summary>Sends "data#@#type#@#timeout#@#request&gt;\r" and returns the reply up to its "&gt;\r".</summary>
        public string Request(string type, string request, int timeoutMs = 1000)
        {
            _Sock.Send(Encoding.ASCII.GetBytes($"{_ConnData}#@#{type}#@#{timeoutMs}#@#{request}>\r"));
            return ReadReply();
        }

        public string ReadReply()
        {
            var sb = new StringBuilder();
            var buff = new byte[4096];
            while (!sb.ToString().EndsWith(">\r"))
            {
                int n = _Sock.Receive(buff);
                if (n == 0) break;
                sb.Append(Encoding.ASCII.GetString(buff, 0, n));
            }
            return sb.ToString();
        }

        /// <summary>True once the server has closed this connection (waits up to 5 s).</summary>
        public bool IsClosedByServer()
        {
            try { return _Sock.Receive(new byte[16]) == 0; }
            catch (SocketException) { return true; }
        }

        public void Dispose()
        {
            try { _Sock.Send(Encoding.ASCII.GetBytes($"{_ConnData}#@#Close#@#1000#@#Close>\r")); } catch (SocketException) { }
            _Sock.Dispose();
        }
    }
}
