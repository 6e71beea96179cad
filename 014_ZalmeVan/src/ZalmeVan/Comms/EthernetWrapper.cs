/*
 * Keeps a TCP command connection to a controller and, for AGM800 products, an optional push
 * connection. It receives on each asynchronously and hands every chunk to handlers through that
 * connection's own bounded queue. Each receive callback copies exactly the bytes read into a new
 * array, queues it, and then re-arms the receive. Two long-running consumer tasks, started in the
 * constructor, drain the queues and raise MsgReceived or PushMsgReceived, so handlers run off the
 * socket callback thread. Socket failures are reported through SocketError, and the consumers end
 * on token cancellation or ExplicitlyDiscard.
 */
using System;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using ZalmeVan.Comms;
using SyvaZo.Shared;

namespace ZalmeVan.Comms
{
    internal class EthernetWrapper
    {
        /// <summary>
        /// At 262144 bytes (256 KiB), this sets both the size of each receive buffer and the OS
        /// receive buffer of every socket.
        /// </summary>
        private const int RecvBuffSize = 262144;
        /// <summary>
        /// Each buffer is reused by every read on its socket. Only one read per socket is
        /// outstanding, because the next BeginReceive is issued after the previous data has been
        /// copied out.
        /// </summary>
        private readonly byte[] _RecvBuffer = new byte[RecvBuffSize];
        private readonly byte[] _PushRecvBuffer = new byte[RecvBuffSize];
        /// <summary>
        /// The queue is bounded at 10000 chunks. When it is full, Add in the receive callback
        /// blocks, so the socket is not read again until the consumer catches up.
        /// </summary>
        private readonly BlockingCollection<byte[]> _RecvQueue = new BlockingCollection<byte[]>(10000);
        private readonly BlockingCollection<byte[]> _PushRecvQueue = new BlockingCollection<byte[]>(10000);
        private Socket _CommSocket;
        private Socket _PushCommSocket;

        public event Action<byte[]> MsgReceived;
        public event Action<byte[]> PushMsgReceived;
        public event Action<string> SocketError;

        public string Host { get; private set; }
        public int Port { get; private set; }
        public int PushPort { get; private set; }

        /// <summary>
        /// The consumers start before any connection exists and run until the token is cancelled or
        /// CompleteAdding is called. The source itself is not kept.
        /// </summary>
        public EthernetWrapper(CancellationTokenSource cancellationTokenSource)
        {
            StartCosumer(_RecvQueue, "Main", data =>
            {
                MsgReceived?.Invoke(data);
            }, cancellationTokenSource.Token);

            StartCosumer(_PushRecvQueue, "UP", data =>
            {
                PushMsgReceived?.Invoke(data);
            }, cancellationTokenSource.Token);
        }

        private void StartCosumer(BlockingCollection<byte[]> queue, string name, Action<byte[]> onReceiced, CancellationToken token)
        {
            // LongRunning gives each consumer its own thread, because it blocks for the whole life
            // of the wrapper.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // This blocks until an item arrives. After CompleteAdding it ends normally
                    // once the queue is empty, whereas cancellation throws
                    // OperationCanceledException instead.
                    foreach (var data in queue.GetConsumingEnumerable(token))
                    {
                        try
                        {
                            // A handler exception is only logged, and the loop moves on to the
                            // next chunk.
                            onReceiced?.Invoke(data);
                        }
                        catch (Exception ex)
                        {
                            GlobalLogger.LogDebug("EthernetWrapper", $"{name} MsgReceived handler exception: {ex.Message}");
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    GlobalLogger.LogDebug("EthernetWrapper", $"{name} background thread canceled by 'CancellationToken'");
                }
                catch (ObjectDisposedException)
                {
                    GlobalLogger.LogDebug("EthernetWrapper", $"{name} BlockingCollection disposed");
                }
                catch (Exception ex)
                {
                    GlobalLogger.LogDebug("EthernetWrapper", $"Unexpected exception in {name} background thread: {ex.Message}");
                }
            }, TaskCreationOptions.LongRunning);
        }

        public void Connect(SocketMessageData connData)
        {
            // These must be set first, because CreateAndConnectSocket connects to Host.
            Host = connData.Data.ET_IP_Str;
            Port = connData.Data.ET_Port;
            PushPort = connData.Data.ET_Push_Port;

            // A failure on the command socket propagates to the caller; only push-socket failures
            // are swallowed below.
            _CommSocket = CreateAndConnectSocket(connData, Port);
            _CommSocket.BeginReceive(_RecvBuffer, 0, _RecvBuffer.Length, 0, DoReceive, _CommSocket);

            if (connData.Data.IsAGM800)
            {
                try
                {
                    // A failed push connection is not fatal: it is logged, the field is left null,
                    // and the wrapper runs with the command channel only.
                    _PushCommSocket = CreateAndConnectSocket(connData, connData.Data.ET_Push_Port);
                    _PushCommSocket.BeginReceive(_PushRecvBuffer, 0, _PushRecvBuffer.Length, 0, PushDoReceive, _PushCommSocket);
                }
                catch (Exception ex)
                {
                    GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "EthernetWrapper", $"Push socket connect failed ({Host}:{PushPort}): {ex.Message}. Continuing without Push socket.");
                    _PushCommSocket = null;
                }
            }
            else
            {
                GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "EthernetWrapper", $"Push socket skipped (not AGM800 product)");
                _PushCommSocket = null;
            }

            GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "EthernetWrapper", "Connect() successful");
        }

        private Socket CreateAndConnectSocket(SocketMessageData connData, int port)
        {
            // ReceiveTimeout 0 means no timeout. SendTimeout 200 ms makes a stalled Send throw,
            // and Send then treats that as a failure and disconnects.
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)
            {
                ReceiveTimeout = 0,
                SendTimeout = 200,
                Blocking = true,
                NoDelay = true
            };

            // SetFastACK catches SocketException itself, so a socket error while setting fast ACK
            // does not stop the connect.
            SetFastACK(socket, connData);

            try
            {
                socket.Connect(Host, port);
            }
            catch
            {
                socket.Close();
                throw;
            }

            // Linger enabled with a zero timeout makes Close reset the connection at once and
            // discard unsent data, instead of closing gracefully.
            LingerOption lingerOption = new LingerOption(true, 0);
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Linger, lingerOption);

            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, RecvBuffSize);
            return socket;
        }

        public void Disconnect()
        {
            // Errors are ignored so that both sockets always get a close attempt. The fields are
            // not cleared, and pending receives end with ObjectDisposedException, which the
            // callbacks log as expected.
            try { _CommSocket?.Close(); } catch { }
            try { _PushCommSocket?.Close(); } catch { }
        }

        /// <summary>
        /// Returns false instead of throwing. Any failure closes both sockets, including a call
        /// made before Connect, where _CommSocket is null, so the caller must connect again.
        /// </summary>
        public bool Send(byte[] msg)
        {
            try
            {
                GlobalLogger.LogDebugExt("EthernetWrapper", "Send: " + BitConverter.ToString(msg));
                _CommSocket.Send(msg);
                return true;
            }
            catch (Exception ex)
            {
                Disconnect();
                GlobalLogger.Log(GlobalLogger.LogTypes.Fault, "EthernetWrapper", "Send() ex: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Consumers drain whatever is already queued and then exit. A later Add from a receive
        /// callback throws InvalidOperationException, which reaches the general catch and raises
        /// SocketError.
        /// </summary>
        public void ExplicitlyDiscard()
        {
            GlobalLogger.LogDebug("EthernetWrapper", "Explicitly cancel background thread by 'CompleteAdding'");
            _RecvQueue.CompleteAdding();
            _PushRecvQueue.CompleteAdding();
        }

        private static void SetFastACK(Socket sock, SocketMessageData connData)
        {
            // A connection name containing "NO_ACK" opts out of fast ACK entirely.
            if (!connData.Data.Name.Contains("NO_ACK"))
            {
                try
                {
                    var platformId = Environment.OSVersion.Platform;

                    if (platformId == PlatformID.Win32NT)
                    {
                        GlobalLogger.LogDebug("EthernetWrapper", $"Connect() setting 'Fast ACK' on '{platformId}' platform...");

                        var IOC_IN = 0x80000000;
                        var IOC_VENDOR = 0x18000000;
                        // The bits combine to 0x98000017; the high bit is set, so the value
                        // exceeds int.MaxValue and needs an unchecked cast.
                        var SIO_TCP_SET_ACK_FREQUENCY = unchecked((int)(IOC_IN | IOC_VENDOR | 23));

                        // An input of 1 asks Windows to acknowledge every segment instead of
                        // delaying ACKs.
                        var optionInValue = BitConverter.GetBytes(1);
                        var optionOutValue = new byte[128];
                        sock.IOControl(SIO_TCP_SET_ACK_FREQUENCY, optionInValue, optionOutValue);
                    }
                    else if (platformId == PlatformID.Unix)
                    {
                        GlobalLogger.LogDebug("EthernetWrapper", $"Connect() setting 'Fast ACK' on '{platformId}' platform...");

                        // On Unix this sets TCP_QUICKACK through libc, and its failures also
                        // arrive as SocketException.
                        LinuxSocketExtensions.SetQuickAck(sock, true);
                    }
                    else
                    {
                        GlobalLogger.LogDebug("EthernetWrapper", $"Connect() setting 'Fast ACK' is NOT SUPPORTED on '{platformId}' platform!");
                    }
                }
                catch (SocketException ex)
                {
                    GlobalLogger.LogDebug("EthernetWrapper", "Connect() FAILED setting 'Fast ACK': " + ex.Message);
                }
            }
            else
            {
                GlobalLogger.LogDebug("EthernetWrapper", "Connect() 'Fast ACK' is EXPLICITLY NOT SET!!");
            }
        }

        /// <summary>
        /// Asynchronous receive callback for the Push server.
        /// Same as DoReceive but writes to _PushRecvQueue.
        /// </summary>
        private void PushDoReceive(IAsyncResult ar)
        {
            // With no push socket set, this returns without reading or re-arming.
            if (_PushCommSocket == null)
                return;

            try
            {
                // This overload reports socket errors through the out value instead of throwing. A
                // non-success value is turned into an exception so that one catch path raises
                // SocketError.
                var socket = (Socket)ar.AsyncState;
                var nBytes = socket.EndReceive(ar, out SocketError ex);
                if (ex != System.Net.Sockets.SocketError.Success)
                {
                    throw new Exception(ex.ToString());
                }

                // Zero bytes means the peer closed the connection. The receive is not re-armed, so
                // this channel goes quiet without raising SocketError.
                if (nBytes == 0)
                {
                    GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "EthernetWrapper", "PushDoReceive() nBytes == 0 (EXPECTED)");
                    return;
                }

                // A fresh array is needed because the buffer is reused by the next read; a 37-byte
                // read yields a 37-byte chunk. Chunks follow TCP reads, not message boundaries.
                var tmp = new byte[nBytes];

                GlobalLogger.LogDebugExt("EthernetWrapper", $"PushDoReceive() nBytes={nBytes}; _PushRecvBuffer.Length={_PushRecvBuffer.Length}; tmp.Length={tmp.Length}");

                Array.Copy(_PushRecvBuffer, tmp, nBytes);

                if (GlobalLogger.ExtendedLogEnabled)
                {
                    LogDebugExtRx(tmp);
                }

                // This can block while the queue already holds 10000 chunks.
                _PushRecvQueue.Add(tmp);

                // Re-arming happens only after the copy, so the next read cannot overwrite data
                // that has not been copied yet.
                socket.BeginReceive(_PushRecvBuffer, 0, _PushRecvBuffer.Length, 0, PushDoReceive, socket);
            }
            catch (ObjectDisposedException)
            {
                // Reached after Disconnect has closed the socket. It is only logged, and
                // SocketError is not raised.
                GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "EthernetWrapper", "PushDoReceive() ObjectDisposedException (EXPECTED)");
            }
            catch (Exception ex)
            {
                GlobalLogger.LogDebug("EthernetWrapper", $"PushDoReceive() Socket operation EXCEPTION: {ex.Message}");
                // Any other failure is reported once through SocketError, and this receive loop
                // ends.
                SocketError?.Invoke(CommCommons.FatalErrorStr($"{CommCommons.ETHERNET_SOCKET_ERROR} Socket error: {ex.Message}"));
            }
        }

        /// <summary>
        /// Same flow as PushDoReceive, but for the command socket and its queue, and without the
        /// null check.
        /// </summary>
        private void DoReceive(IAsyncResult ar)
        {
            try
            {
                var socket = (Socket)ar.AsyncState;
                var nBytes = socket.EndReceive(ar, out SocketError ex);
                if (ex != System.Net.Sockets.SocketError.Success)
                {
                    throw new Exception(ex.ToString());
                }

                if (nBytes == 0)
                {
                    GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "EthernetWrapper", "DoReceive() nBytes == 0 (EXPECTED)");
                    return;
                }

                var tmp = new byte[nBytes];

                GlobalLogger.LogDebugExt("EthernetWrapper", $"DoReceive() nBytes={nBytes}; _RecvBuffer.Length={_RecvBuffer.Length}; tmp.Length={tmp.Length}");

                Array.Copy(_RecvBuffer, tmp, nBytes);

                if (GlobalLogger.ExtendedLogEnabled)
                {
                    LogDebugExtRx(tmp);
                }

                _RecvQueue.Add(tmp);

                socket.BeginReceive(_RecvBuffer, 0, _RecvBuffer.Length, 0, DoReceive, socket);
            }
            catch (ObjectDisposedException)
            {
                GlobalLogger.Log(GlobalLogger.LogTypes.Debug, "EthernetWrapper", "DoReceive() ObjectDisposedException (EXPECTED)");
            }
            catch (Exception ex)
            {
                GlobalLogger.LogDebug("EthernetWrapper", "DoReceive() Socket operation EXCEPTION: " + ex.Message);
                SocketError?.Invoke(CommCommons.FatalErrorStr($"{CommCommons.ETHERNET_SOCKET_ERROR} Socket error: {ex.Message}"));
            }
        }

        private static void LogDebugExtRx(byte[] tmp)
        {
            byte[] msg;

            // At most the first 100 bytes are logged: a 250-byte chunk logs 100 bytes with
            // tmp.Length=250. The text says DoReceive even when the data is push data.
            if (tmp.Length > 100)
            {
                msg = new byte[100];
                Array.Copy(tmp, msg, 100);
            }
            else
            {
                msg = tmp;
            }

            GlobalLogger.LogDebugExt("EthernetWrapper", $"DoReceive() tmp.Length={tmp.Length}; Data ({msg.Length} bytes): {BitConverter.ToString(msg)}");
        }
    }
}
