using System;
using System.Net.Sockets;
using SyvaZo.InternalServices;

namespace ZalmeVan
{
	internal class ClientSocketWrapper
	{
		#region members
		private readonly Socket _Sock;
		public int UserId { get; }

		/// <summary>
		/// Incremented without synchronization; accepts are serialized because the next BeginAccept
		/// is queued only inside the accept callback.
		/// </summary>
		private static int _UserIdCounter = 1;
		#endregion

		public ClientSocketWrapper(Socket socket)
		{
			_Sock = socket;
			UserId = _UserIdCounter++;
		}

        /// <summary>
        /// One buffer per client, reused by each receive; a message larger than 100000 bytes
        /// arrives over several receives.
        /// </summary>
        readonly byte[] _RxBuff = new byte[100000];

        public void Send(byte[] data)
		{
			try
			{
				// Send errors are only logged, so a caller never learns that a reply was lost.
				_Sock.Send(data);
			} catch (Exception e)
			{
				GlobalLogger.LogDebug("ClientSocketWrapper.Send()", e.Message);
			}
		}

		public void Close()
		{
			try
			{
				_Sock.Close();
			}
			catch (Exception e)
			{
				GlobalLogger.LogDebug("ClientSocketWrapper.Close()", e.Message);
			}
		}

		// OnSyvaZoRequest
		public void SetReceiveCallback(AsyncCallback callback)
		{
			try
			{
				_Sock.BeginReceive(_RxBuff, 0, _RxBuff.Length, SocketFlags.None, callback, this);
			}
			catch (Exception)
			{
				// Don't print this error, as it might be a socket that closed - in this case a 'close' message will arrive (0 size rx data)
				// in OnSyvaZoRequest and the closure cannot be traced back to the corrspondent UserID, therefore resulting with that 'phantom'
				// channel that doesn't seem to ever deconstruct
			}
		}

		// OnSyvaZoRequest
		public byte[] GetRecievedData(IAsyncResult ar)
		{
			int dataSize = _Sock.EndReceive(ar, out var socketError);
			if (socketError != SocketError.Success)
			{
				throw new Exception($"Failed _Sock.EndReceive(); SocketError: {socketError}");
			}

            byte[] data = new byte[dataSize];
            // A copy is returned because the buffer is overwritten by the next receive.
            Array.Copy(_RxBuff, data, dataSize);
			return data;
		}
	}
}
