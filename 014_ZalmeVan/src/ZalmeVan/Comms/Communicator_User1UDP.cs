/*
 * Wraps Base64 payloads in a small framed protocol over UDP through UDPServer2. Each outgoing
 * datagram holds a four-byte sync word, the current _Counter, a length byte, the payload and an
 * additive checksum. Each reply is checked for RXSync, the same counter value, length limits and
 * its checksum before its payload is delivered as Base64 followed by ">\r". A valid reply
 * increments _Counter, which pairs requests with replies, and every failure reaches OnMsgReceived
 * as an "ERR" string.
 */
using System;
using System.Threading.Tasks;

using ZalmeVan;

namespace ZalmeVan.Comms
{
    internal class Communicator_User1UDP : ICommunicator
    {
        public Action<string> OnMsgReceived { get; private set; }

        public int InternalTimeoutMs { get; set; }

        public Communicator_User1UDP(Action<string> onMsgReceived)
        {
            // BitConverter writes the sync word in the machine's byte order, and the receive side
            // reads RXSync the same way.
            _TxSyncBytes = BitConverter.GetBytes(TXSync);

            OnMsgReceived = onMsgReceived;
        }
        
        public void Open(SocketMessageData connData)
        {
            _UdpServer = new UDPServer2
            {
                OnMsgReceived = HandleReceivedMessage
            };

            _UdpServer.Start(connData.Data.ET_IP_Str, connData.Data.ET_Port);
        }

        public void Send(string message)
        {
            var payload = Convert.FromBase64String(message);

            if (payload.Length > MaxPayloadLen)
            {
                InvokeError($"ERR666_1: Payload length exceeded: {payload.Length} ({MaxPayloadLen})>\r");
                return;
            }

            // Layout: bytes 0-3 hold the sync word, byte 4 the counter, byte 5 the length, then
            // come the payload and one checksum byte; a 2-byte payload makes a 9-byte datagram
            // with the checksum at index 8.
            var output = new byte[HeaderLen + payload.Length + 1];

            _TxSyncBytes.CopyTo(output, 0);

            output[4] = _Counter;
            output[5] = (byte) payload.Length;

            payload.CopyTo(output, 6);

            // The checksum is the byte sum of everything before it, wrapping modulo 256 because
            // the addition is done on a byte.
            for (var i = 0; i < output.Length - 1; i++)
                output[output.Length - 1] += output[i];

            _UdpServer.Send(output);
        }

        public void Close()
        {
            OnMsgReceived = null;

            _UdpServer.Stop();
        }

        public void ExplicitlyDiscard()
        {
            // no buffers here
        }

        private void HandleReceivedMessage(byte[] rx)
        {
            try
            {
                var sync = BitConverter.ToUInt32(rx, 0);
                if (sync != RXSync)
                    throw new ArgumentException($"666_2: Invalid RX Sync received: {sync:X} ({RXSync:X})");

                // The reply must carry the counter that was sent; _Counter only advances after a
                // valid reply.
                if (rx[4] != _Counter)
                    throw new ArgumentException($"666_3: Message counter mismatch: {rx[4]} ({_Counter})");

                var msgLen = rx[5];
                if (msgLen > MaxPayloadLen)
                    throw new ArgumentException($"666_4: Payload length exceeded: {msgLen} ({MaxPayloadLen})");

                // Bytes beyond the declared payload and its checksum are ignored; a datagram too
                // short for its header and checksum fails with an exception that is also reported
                // as ERR.
                var rxPayloadLength = rx.Length - HeaderLen - ChecksumLen;
                if (msgLen > rxPayloadLength)
                    throw new ArgumentException($"666_5: Payload length mismatch: {msgLen} ({rxPayloadLength})");
                
                // A frame holding only a header and checksum is reported as User1Timeout.
                if (rxPayloadLength == 0)
                    throw new ArgumentException("666_6: User1Timeout");
                
                // checksum:
                var checksum = rx[HeaderLen + msgLen];
                byte calcCheckSum = 0;
                for (var i = 0; i < HeaderLen + msgLen; i++)
                    calcCheckSum += rx[i];

                if (calcCheckSum != checksum)
                    throw new ArgumentException($"666_7: Invalid checksum: {calcCheckSum} ({checksum})");
                
                var output = new byte[msgLen];

                Array.Copy(rx, HeaderLen, output, 0, msgLen);

                var base64 = Convert.ToBase64String(output);

                _Counter++;

                OnMsgReceived?.Invoke($"{base64}>\r");
            }
            catch (Exception ex)
            {
                InvokeError($"ERR {ex.Message}>\r");
            }
        }

        /// <summary>
        /// Delivers errors from a new task, so the callback runs after Send or the receive handler
        /// has returned, not inside them.
        /// </summary>
        private void InvokeError(string err)
        {
            new Task(() => OnMsgReceived?.Invoke(err)).Start();
        }        

        private UDPServer2 _UdpServer;

        private readonly byte[] _TxSyncBytes;
        private byte _Counter;

        #region Protocol Constants

        private const uint TXSync = 0xDEAFBE4B;
        private const uint RXSync = 0xCDAB5B7C;
        private const int HeaderLen = 6;
        private const int MaxPayloadLen = 120;
        private const int ChecksumLen = 1;

        #endregion Protocol Constants
    }
}
