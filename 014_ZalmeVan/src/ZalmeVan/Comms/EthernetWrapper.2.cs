/*
 * Owns one TCP client socket: Connect sets it up, connects it and starts an asynchronous receive
 * loop that hands each received chunk, as a new byte array, to the MsgReceived event. Send writes
 * a whole frame synchronously and reports failure by closing the socket and returning false, and
 * Disconnect closes it, which ends the receive loop through ObjectDisposedException. Chunks follow
 * TCP delivery rather than message boundaries, so subscribers must reassemble replies themselves.
 */
using System;
using System.Net.Sockets;
using RalraVel;

namespace ZalmeVan.Comms
{
    internal class EthernetWrapper
    {
        public string Server { get; private set; }

        public int Port { get; private set; }

        public event Action<byte[]> MsgReceived;

        public void Connect(string server, int port, bool setFastAck)
        {
            Port = port;
            Server = server;

            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            try
            {

            // On Windows 10 or later this asks the TCP stack to acknowledge every received segment
            // (ACK frequency 1) instead of delaying ACKs.
            if (setFastAck)
            {
                var platformId = Environment.OSVersion;

                if (platformId.Platform == PlatformID.Win32NT && platformId.Version.Major >= 10)
                {
                    GlobalLogger.Log(GlobalLogger.LogTypes.Debug, this.GetType().Name, $"Connect() setting 'Fast ACK'");
                
                    const int SIO_TCP_SET_ACK_FREQUENCY = unchecked((int)0x98000017);
                    byte[] inValue = new byte[128];
                    socket.IOControl(SIO_TCP_SET_ACK_FREQUENCY, BitConverter.GetBytes(1), inValue);
                }
            }

            socket.Connect(Server, port);
            }
            catch
            {
                // A failed option call or connect releases the half-made socket before rethrowing.
                socket.Close();
                throw;
            }
            // Receives never time out, while a blocking send gives up after 200 ms and throws into
            // Send's catch.
            socket.ReceiveTimeout = 0;
            socket.SendTimeout = 200;
            socket.Blocking = true;

            // Nagle's algorithm is turned off, so small command frames go out at once.
            socket.NoDelay = true;
            _CommSocket = socket;
            // Linger on with zero seconds makes Close reset the connection at once and discard
            // unsent data.
            LingerOption lingerOption = new LingerOption(true, 0);
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Linger, lingerOption);
            // The 2,000,000-byte OS receive buffer lets large replies queue while the 1450-byte
            // user buffer drains them.
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, 2000000);

            socket.BeginReceive(_RecvBuffer, 0, _RecvBuffer.Length, SocketFlags.None, DoReceive, this);

            GlobalLogger.Log(GlobalLogger.LogTypes.Debug, this.GetType().Name, $"Connect() successful");
        }

        public void Disconnect()
        {
            _CommSocket?.Close();
        }

        public bool Send(byte[] msg)
        {
            try
            {
                GlobalLogger.LogDebugExt(this.GetType().Name, "Send: " + BitConverter.ToString(msg));

                _CommSocket.Send(msg);
                
                return true;
            }
            catch (Exception ex)
            {
                // Any send error closes the socket, so later sends also fail and return false
                // until Connect runs again.
                Disconnect();

                GlobalLogger.Log(GlobalLogger.LogTypes.Fault, this.GetType().Name, $"Send() ex: {ex.Message}");
                return false;
            }
        }

        #region Callbacks

        private void DoReceive(IAsyncResult ar)
        {
            try
            {
                int nBytes = _CommSocket.EndReceive(ar, out SocketError se);

                if (se != SocketError.Success)
                    GlobalLogger.LogDebug(this.GetType().Name, $"DoReceive() err: {se}");

                // Zero bytes means the peer closed the connection; the loop stops without
                // re-arming.
                if (nBytes == 0)
                {
                    GlobalLogger.Log(GlobalLogger.LogTypes.Debug, this.GetType().Name, $"DoReceive() nBytes == 0 (EXPECTED)");
                    return;
                }

                // Copied because _RecvBuffer is reused by the next receive.
                byte[] buf = new byte[nBytes];
                Array.Copy(_RecvBuffer, buf, nBytes);
                
                GlobalLogger.LogDebugExt(this.GetType().Name, $"DoReceive() nBytes={nBytes}: " + BitConverter.ToString(buf));

                // The next receive is posted only after the handlers return, so deliveries never
                // overlap.
                MsgReceived?.Invoke(buf);

                _CommSocket.BeginReceive(_RecvBuffer, 0, _RecvBuffer.Length, SocketFlags.None, DoReceive, this); 
            }
            catch (ObjectDisposedException)
            {
                GlobalLogger.Log(GlobalLogger.LogTypes.Debug, this.GetType().Name, $"DoReceive() ObjectDisposedException (EXPECTED)");
            }
            catch (Exception ex)
            {
                // Any other exception is logged and ends the receive loop.
                GlobalLogger.LogDebug(this.GetType().Name, $"DoReceive() ex: {ex.Message}");
            }
        }
        #endregion Callbacks

        private Socket _CommSocket;

        private readonly byte[] _RecvBuffer = new byte[1450];
    }
}
