/*
 * Talks to the controller over a serial port. Open applies the port settings, discards pending
 * input and starts an asynchronous read loop that re-arms itself after every chunk. Chunks collect
 * in _RxBuff until one ends with RS232ReplyEndStr, and the collected text is then delivered with
 * '\r' appended. Send writes the command bytes unchanged.
 */
using System;
using System.IO.Ports;
using System.Text;
using SyvaZo.InternalServices;
using SyvaZo.Services;
using SyvaZo.Shared;

namespace ZalmeVan.Comms
{
    internal class Communicator_RS232 : ICommunicator
    {
        public Action<string> OnMsgReceived { get; private set; }

        private readonly SerialPort _Port = new SerialPort();

        private StringBuilder _RxBuff = new StringBuilder();
        private byte[] _PortBuffer;

        public Communicator_RS232(Action<string> onMsgReceived)
        {
            OnMsgReceived = onMsgReceived;
        }

        public void Open(SocketMessageData connData)
        {
            // A port that is already open keeps its settings, and the new connection data is
            // ignored.
            if (_Port.IsOpen)
                return;

            ConnectException.ValidateConnectionAvailable(connData.Data);
            _Port.PortName = connData.Data.Rs232_PortName;
            _Port.BaudRate = connData.Data.Rs232_BaudRate;
            _Port.Parity = connData.Data.Rs232_Parity;
            _Port.DataBits = connData.Data.Rs232_DataBits;
            _Port.StopBits = connData.Data.Rs232_StopBit;

            _Port.Open();
            _Port.ReadExisting(); //flush rs232 read buffer
            // The buffer matches the driver's receive buffer size, so one read can take everything
            // available.
            _PortBuffer = new byte[_Port.ReadBufferSize];
            KickOffRead();
        }

        public void Close()
        {
            // The callback is cleared before the port closes, so a read that completes during
            // closing delivers nothing.
            OnMsgReceived = null;
            _Port.Close();
        }

        public void ExplicitlyDiscard()
        {
            // no buffers here
        }

        public void Send(string message)
        {
            byte[] Msg = CommCommons.GetBytes(message);
            _Port.Write(Msg, 0, Msg.Length);
        }

        private void KickOffRead()
        {
            if (_Port.IsOpen)
                _Port.BaseStream.BeginRead(_PortBuffer, 0, _PortBuffer.Length, HandleRead, null);
        }

        private void HandleRead(IAsyncResult ar)
        {
            // After Close, the read loop ends here without re-arming.
            if (!_Port.IsOpen)
                return;

            try
            {
                int actualLength = _Port.BaseStream.EndRead(ar);
                // Returning here skips KickOffRead, so a zero-length read ends the read loop.
                if (actualLength == 0)
                {
                    GlobalLogger.LogDebug($"RS_232_Communicator: {nameof(HandleRead)}()", "actualLength==0");
                    return;
                }


                byte[] received = new byte[actualLength];
                Buffer.BlockCopy(_PortBuffer, 0, received, 0, actualLength);
                string str = CommCommons.GetString(received, -1);
                HandleReceivedMessage(str);
            }
            catch (Exception ex)
            {
                // The error is reported as fatal-error text, and the read is still re-armed below.
                OnMsgReceived?.Invoke(CommCommons.FatalErrorStr("Error: RS_232 HandleRead() Ex: " + ex.Message));
            }

            KickOffRead();
        }

        private void HandleReceivedMessage(string message)
        {
            _RxBuff.Append(message);
            // The end marker is checked only on the newest chunk, not on the collected text.
            if (!message.EndsWith(CommCommons.RS232ReplyEndStr))
                return;

            string Msg = _RxBuff.Append('\r').ToString();
            _RxBuff.Clear();
            OnMsgReceived?.Invoke(Msg);
        }
    }
}
