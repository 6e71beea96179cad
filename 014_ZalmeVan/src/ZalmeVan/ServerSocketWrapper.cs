/*
 * Wraps one accepted client socket and gives it a user id from a static counter that starts at 1,
 * which SocketMessageData exposes as UserId. Send, Close and SetReceiveCallback log failures
 * instead of throwing. GetReceivedData throws, so the receive callback learns of a closed or
 * failed socket.
 */
using System;
using System.Net.Sockets;
using SyvaZo.InternalServices;

namespace ZalmeVan
{
    internal class ServerSocketWrapper : IServerSocket
    {
        Socket _Sock;
        
        public int UserId { get; }
        private static int _UserIdCounter = 1;
        /// <summary>
        /// Restarts numbering at 1 for wrappers created afterwards; ids already assigned keep their
        /// values.
        /// </summary>
        internal static void ResetUserIdCounter() { _UserIdCounter = 1; }

        public ServerSocketWrapper(Socket socket)
        {
            _Sock  = socket;
            UserId = _UserIdCounter++;
        }

        /// <summary>
        /// One receive reads at most 100000 bytes; anything longer arrives over several callbacks.
        /// </summary>
        readonly byte[] _RxBuff = new byte[100000];

        public void Send(byte[] data)
        {
            try
            {
                if (_Sock == null) throw new Exception("Socket is disposed!!");
                
                _Sock.Send(data);
            }
            catch (Exception e) { GlobalLogger.LogDebug("ServerSocketWrapper.Send()", $"UserId={UserId}: {e.Message}"); }
        }

        public void Close()
        {
            try
            {
                if (_Sock == null) throw new Exception("Socket is disposed!!");

                _Sock.Close();
                // Clearing the reference makes later calls report a disposed socket.
                _Sock = null;
            }
            catch (Exception e) {GlobalLogger.LogDebug("ServerSocketWrapper.Close()", $"UserId={UserId}: {e.Message}"); }
        }

        public void SetReceiveCallback(AsyncCallback callback)
        {
            try
            {
                if (_Sock == null) throw new Exception("Socket is disposed!!");

                // Passes this wrapper as the async state, so the callback can reach it and call
                // GetReceivedData.
                _Sock.BeginReceive(_RxBuff, 0, _RxBuff.Length, SocketFlags.None, callback, this);
            }
            catch (Exception e) { GlobalLogger.LogDebug("ServerSocketWrapper.SetReceiveCallback()", $"UserId={UserId}: {e.Message}"); }
        }

        public byte[] GetReceivedData(IAsyncResult ar)
        {
            if (_Sock == null) throw new Exception($"ServerSocketWrapper.GetReceivedData() UserId={UserId}; Socket is disposed!!");

            int readNow = _Sock.EndReceive(ar, out SocketError errorCode);
            if (errorCode != SocketError.Success) throw new Exception($"ServerSocketWrapper.GetReceivedData() UserId={UserId}; Failed _Sock.EndReceive(); SocketError: {errorCode}");

            // Returns a copy of only the bytes read, since the buffer is reused by the next
            // receive; zero bytes read gives an empty array.
            byte[] ret = new byte[readNow];
            Array.Copy(_RxBuff, ret, readNow);

            return ret;
        }
    }
}
