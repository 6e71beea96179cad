/*
 * Talks to the controller over a serial port: outgoing strings are written as bytes, and incoming
 * bytes are read by an asynchronous read loop on the port's base stream that restarts itself.
 * Chunks are decoded to text and collected until one ends with CommCommons.RS232ReplyEndStr, and
 * then the reply plus '\r' goes to OnMsgReceived.
 */
using System;
using System.IO.Ports;
using System.Text;

using RalraVel;

namespace ZalmeVan.Comms
{
    internal class Communicator_RS232 : ICommunicator
    {
        public Action<string> OnMsgReceived { get; private set; }

        public int InternalTimeoutMs { get; set; }

        public Communicator_RS232(Action<string> onMsgReceived)
        {
            OnMsgReceived = onMsgReceived;
        }

        public void Open(SocketMessageData connData)
        {
            // Returns at once when the port is already open, so settings in a new connData are not
            // applied.
            if (_Port.IsOpen)
                return;

            ConnectException.ValidateConnectionAvailable(connData.Data);
            
            _Port.PortName = connData.Data.Rs232_PortName;
            _Port.BaudRate = connData.Data.Rs232_BaudRate;
            _Port.Parity = connData.Data.Rs232_Parity;
            _Port.DataBits = connData.Data.Rs232_DataBits;
            _Port.StopBits = connData.Data.Rs232_StopBit;

            _Port.Open();
            // Discards bytes already waiting, so stale data does not prefix the first reply.
            _Port.ReadExisting();

            // Sized to the port's ReadBufferSize; each read fills at most this much.
            _PortBuffer = new byte[_Port.ReadBufferSize];

            KickOffRead();
        }

        public void Close()
        {
            // Cleared before closing, so a read that completes during shutdown delivers nothing.
            OnMsgReceived = null;

            _Port.Close();
        }

        public void Send(string message)
        {
            byte[] bytes = CommCommons.GetBytes(message);

            _Port.Write(bytes, 0, bytes.Length);
        }

        #region Port

        private void KickOffRead()
        {
            if (_Port.IsOpen)
                _Port.BaseStream.BeginRead(_PortBuffer, 0, _PortBuffer.Length, HandleRead, null);
        }

        private void HandleRead(IAsyncResult ar)
        {
            if (!_Port.IsOpen)
            {
                return;
            }

            try
            {
                var actualLength = _Port.BaseStream.EndRead(ar);

                // A zero-length read returns without calling KickOffRead, which ends the read
                // loop.
                if (actualLength == 0)
                {
                    GlobalLogger.LogDebug($"RS_232_Communicator: HandleRead()", "actualLength==0");
                    return;
                }
                
                var actualBytes = new byte[actualLength];
                
                System.Buffer.BlockCopy(_PortBuffer, 0, actualBytes, 0, actualLength);
                
                var actualAsciiString = CommCommons.GetString(actualBytes);

                HandleReceivedMessage(actualAsciiString);
            }
            catch (Exception ex)
            {
                // A read failure reaches the caller as a "!@#FATAL" reply in the usual
                // '>\r'-terminated form, and reading is restarted below.
                OnMsgReceived?.Invoke($"!@#FATAL: Error: RS_232 HandleRead() Ex: {ex.Message}>\r");
            }
            
            KickOffRead();
        }

        private void HandleReceivedMessage(string message)
        {
            _RxBuff.Append(message);

            // Only the newly received chunk is checked for the terminator, not the whole buffer.
            if (message.EndsWith(CommCommons.RS232ReplyEndStr))
            {
                var reply = _RxBuff.Append('\r').ToString();

                _RxBuff.Clear();

                OnMsgReceived?.Invoke(reply);
            }
        }

        #endregion Port

        private readonly SerialPort _Port = new SerialPort();
        private byte[] _PortBuffer;
        private StringBuilder _RxBuff = new StringBuilder();
    }
}
