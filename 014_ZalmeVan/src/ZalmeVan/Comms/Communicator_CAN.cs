/*
 * Adapts the CAN wrapper to the communicator interface: Open maps the requested baud rate and
 * opens the channel, and Send turns command text into CAN frames. Messages starting with "@#" are
 * routed by their prefix. Firmware and user-program uploads are cut into 8-byte frames, with
 * optional pauses, and end with a one-byte carriage-return frame. "@#BUP:" data goes out as a
 * single frame, and "@#CT:" text loses its prefix and is sent like a normal command. Replies come
 * back through the callback passed on to the wrapper.
 */
using SyvaZo.InternalServices;
using SyvaZo.Services;
using SyvaZo.Shared;
using System;
using System.Text;
using System.Threading;

namespace ZalmeVan.Comms
{
    internal class Communicator_CAN : ICommunicator
    {
        private readonly CanBusWrapper _CanBusWrapper;
        private const int CANMsgLen = 8;
        public Action<string> OnMsgReceived { get; }

        /// <summary>
        /// Only the first byte is used, set to '\r' in the constructor; it goes out as a one-byte
        /// frame after every upload.
        /// </summary>
        private readonly byte[] _CANTerminator = new byte[CANMsgLen];
        private readonly RxTxHelper _RxTxHelper = new RxTxHelper();

        public Communicator_CAN(Action<string> onMsgReceived)
        {
            OnMsgReceived = onMsgReceived;
            _CanBusWrapper = new CanBusWrapper(onMsgReceived);

            _CANTerminator[0] = Convert.ToByte('\r');
        }

        public void Open(SocketMessageData connData)
        {
            int BaudRate;
            // Only these six rates are accepted. The negative values are CANlib's predefined
            // bitrate codes. Any other rate raises InvalidCANBaud before the channel is touched.
            switch (connData.Data.CAN_BaudRate)
            {
                case 1000000:
                    BaudRate = -1;
                    break;
                case 500000:
                    BaudRate = -2;
                    break;
                case 250000:
                    BaudRate = -3;
                    break;
                case 125000:
                    BaudRate = -4;
                    break;
                case 100000:
                    BaudRate = -5;
                    break;
                case 62000:
                    BaudRate = -6;
                    break;
                default:
                    throw new ConnectException(ConnectResult.InvalidCANBaud);
            }

            _CanBusWrapper.InitChannel(connData.Data.CAN_Channel, BaudRate, connData.Data.CAN_SendAddress);
        }

        public void Send(string message)
        {
            if (message.StartsWith("@#"))
            {
                if (message.StartsWith("@#FW:"))
                {
                    // Removes the prefix and the message's last character. A payload that itself
                    // starts with "@#" waits 100 ms after its last frame. Other firmware is sent
                    // with no pauses.
                    string base64str = message.Substring("@#FW:".Length, message.Length - "@#FW:".Length - 1);
                    int special = 0;
                    if (base64str.StartsWith("@#"))
                    {
                        base64str = base64str.Remove(0, "@#".Length);
                        special = 100;
                    }
                    SendUserProgOrFirmware(base64str, 0, special);
                    return;
                }

                if (message.StartsWith("@#UP:"))
                {
                    string base64str = message.Substring("@#UP:".Length, message.Length - "@#UP:".Length - 1);
                    // A user program pauses 2 ms after every frame, including the last, and has no
                    // extra pause at the end.
                    SendUserProgOrFirmware(base64str, 2, 0);
                    return;
                }

                if (message.StartsWith("@#BUP:"))
                {
                    string ClearUP = message.Substring("@#BUP:".Length, message.Length - "@#BUP:".Length - 1);
                    byte[] Data = CommCommons.GetBytes(ClearUP);
                    // Always sent as a single frame of CANMsgLen bytes, whatever length the
                    // decoded data has.
                    _CanBusWrapper.Send(Data, CANMsgLen);
                    return;
                }

                if (message.StartsWith("@#CT:"))
                    message = message.Substring("@#CT:".Length);

            }

            byte[] SyvaZoMsg = _RxTxHelper.ConvertSyvaZoMsgToTx(message);
            _CanBusWrapper.Send(SyvaZoMsg, SyvaZoMsg.Length);
        }

        public void Close()
        {
            _CanBusWrapper.Close();
        }

        public void ExplicitlyDiscard()
        {
            // no buffers here
        }

        private void SendUserProgOrFirmware(string message, int delayBetweenPartsMsec, int delayAfterSendMsec)
        {
            byte[] ByteArray = CommCommons.GetBytes(message);

            // Cuts the bytes into 8-byte frames and pads the last one with zeros. For example, 20
            // bytes give frames starting at 0, 8 and 16; the third holds 4 data bytes and 4 zero
            // bytes.
            for (int index = 0; index < ByteArray.Length; index += CANMsgLen)
            {
                int length = CANMsgLen;
                if (ByteArray.Length - index < CANMsgLen)
                    length = ByteArray.Length - index;

                byte[] ArrayToSend = new byte[CANMsgLen];
                Array.Copy(ByteArray, index, ArrayToSend, 0, length);
                _CanBusWrapper.Send(ArrayToSend, CANMsgLen);

                if (delayBetweenPartsMsec != 0)
                    Thread.Sleep(delayBetweenPartsMsec);
            }

            if (delayAfterSendMsec != 0)
                Thread.Sleep(delayAfterSendMsec);

            #region CAN29 Demand
            // Every upload ends with a single-byte frame holding '\r'.
            _CanBusWrapper.Send(_CANTerminator, 1);
            #endregion

        }


    }
}
