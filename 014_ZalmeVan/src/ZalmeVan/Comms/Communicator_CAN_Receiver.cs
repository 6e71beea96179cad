/*
 * Drains the CAN bus until a read reports zero length or throws. Each frame's bytes and length go
 * to the byte-to-string translator, which may build up or clear the caller's partial reply. Each
 * non-empty translated string reaches the callback. On a throw, the bus is closed and a FATAL
 * string goes to the callback.
 */
using System;
using SyvaZo.InternalServices;

namespace ZalmeVan.Comms
{
    /// <summary>
    /// This component receives messages from the CAN bus.
    /// </summary>
    internal class Communicator_CAN_Receiver
    {
        /// <summary>
        /// An action used to pass received CAN messages to the main
        /// program. 
        /// </summary>
        private readonly Action<string> MsgReceivedEvent;
        private readonly CanFromByteToString _CanToString = new CanFromByteToString();

        public Communicator_CAN_Receiver(Action<string> msgReceivedEvent)
        {
            MsgReceivedEvent = msgReceivedEvent;
        }

        public void ReadOnce(CanBusWrapper canBusWrapper, ref string continuousReply)
        {
            while (true)
            {
                byte[] recievedMessage;
                int recMsgLength = 0;
                try
                {
                    canBusWrapper.Read(out recievedMessage, ref recMsgLength);
                }
                catch (Exception ex)
                {
                    canBusWrapper.Close();
                    MsgReceivedEvent?.Invoke("!@#FATAL: CAN ReadOnce() Ex: " + ex.Message + ">\r");
                    break;
                }

                // Zero length ends this call, but continuousReply keeps any unterminated text so
                // the next ReadOnce call can continue it.
                if (0 == recMsgLength)
                {
                    break; // no more messages
                }

                var parsedMessage = _CanToString.TranslateCanMessageToString(recievedMessage, recMsgLength, ref continuousReply);

                // Empty means the frame was only buffered or not recognised.
                if (parsedMessage != "")
                {
                    MsgReceivedEvent?.Invoke(parsedMessage);
                }
            }
        }
    }
}
