/*
 * Adapts an Ethernet connection to the communicator interface. Each outgoing command is framed
 * with a leading message-type byte or byte sequence, and replies raised by EthernetWrapper are
 * turned back into text. Send empties the reply buffers and chooses bulk, binary-coordinate,
 * firmware, raw ASCII or plain framing from the "@#" prefix. Some prefixes set _ContMsg or
 * _AsciiBulkMsg, which tell MsgReceived how to read the next reply. A reply may arrive in several
 * pieces; it is delivered, and every flag reset, only once HandleReply reports it complete. Push
 * messages and socket errors go straight to the callbacks.
 */
using SyvaZo.InternalServices;
using SyvaZo.Services;
using SyvaZo.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace ZalmeVan.Comms
{
    internal class Communicator_Ethernet : ICommunicator
    {
        /// <summary>
        /// A single zero byte placed in front of every plain command.
        /// </summary>
        private static readonly byte[] MsgTypeNormal = new byte[1];
        private static readonly byte[] MsgTypeSBC = { 1, 1, 213 };
        private static readonly byte[] MsgTypeSBCB = { 1, 2, 189 };
        private static readonly byte[] MsgTypeBMC = { 2 };
        private static readonly byte[] MsgTypeBMCB = { 2 };
        private static readonly byte[] MsgTypeBMCCode = { 1, 213 };
        private static readonly byte[] MsgTypeBMCBCode = { 2, 189 };


        /// <summary>
        /// The first byte of a bulk request and of its reply. A reply starting with either value is
        /// decoded as a bulk reply when no continuous or text mode is active.
        /// </summary>
        private const byte MsgTypeBM = 2;
        private const byte MsgTypeBMI = 3;
        private const string V1 = "V1";
        /// <summary>
        /// Reply headers after which the controller streams binary integers: 64-bit values after
        /// headers starting with V1, 32-bit values after the others. Only the first
        /// ContIntRespsMaxLen characters of a reply are searched for them.
        /// </summary>
        private static readonly List<string> ContIntResps = new List<string>() { "RecUploadOK;", "RecUpload;", "V1RecUpload;", "AxisStatusOK;", "AxSt;", "V1AxSt;" };
        private static readonly int ContIntRespsMaxLen = ContIntResps.Max(d => d.Length);

        /// <summary>
        /// Set by "@#CT:" and cleared after each delivered reply; while set, the reply is read as
        /// text up to '&gt;'.
        /// </summary>
        private bool _ContMsg;
        /// <summary>
        /// 0 means no continuous integers, 1 means 32-bit values and 2 means 64-bit values; set
        /// from the reply header.
        /// </summary>
        private int _ContIntVer;
        public Action<string> OnMsgReceived { get; }
        public Action<byte[]> OnPushMsgReceived { get; }
        /// <summary>
        /// Set by "@#EA:" commands starting with L or I; the reply is then passed on as raw
        /// characters.
        /// </summary>
        private bool _AsciiBulkMsg;
        private readonly EthernetWrapper _Comm;
        private readonly StringBuilder _RxBuff = new StringBuilder();
        private readonly List<byte> _ContRxBuff = new List<byte>();
        private readonly RxTxHelper _RxTxHelper = new RxTxHelper();

        public Communicator_Ethernet(Action<string> onMsgReceived, Action<byte[]> onPushMsgReceived, CancellationTokenSource cancellationTokenSource)
        {
            OnMsgReceived = onMsgReceived;
            OnPushMsgReceived = onPushMsgReceived;

            _Comm = new EthernetWrapper(cancellationTokenSource);
            _Comm.MsgReceived += MsgReceived;
            _Comm.PushMsgReceived += msg => OnPushMsgReceived(msg);
            _Comm.SocketError += err => OnMsgReceived(err);
        }


        public void Open(SocketMessageData connData)
        {
            // Already connected to the same host and port, so nothing needs to be done.
            if (_Comm.Port == connData.Data.ET_Port && _Comm.Host == connData.Data.ET_IP_Str)
                return;

            ConnectException.ValidateConnectionAvailable(connData.Data);
            ARPTools.PingAddress(connData.Data.ET_IP_Str);
            if (!ARPTools.PingAddress(connData.Data.ET_IP_Str))
                throw new ConnectException(ConnectResult.EthernetFailARP);

            _Comm.Connect(connData);
        }

        public void Close()
        {
            _Comm.Disconnect();
        }

        public void ExplicitlyDiscard()
        {
            _Comm.ExplicitlyDiscard();
        }

        public void Send(string message)
        {
            // Both buffers are emptied first, so an unfinished reply to an earlier command is
            // dropped.
            _RxBuff.Clear();
            _ContRxBuff.Clear();

            if (message.StartsWith("@#"))
            {
                if (message.StartsWith("@#BM:"))
                {
                    SendBulkMessage(MsgTypeBM, message.Substring("@#BM:".Length));
                    return;
                }

                if (message.StartsWith("@#BMI:"))
                {
                    SendBulkMessage(MsgTypeBMI, message.Substring("@#BMI:".Length));
                    return;
                }

                if (message.StartsWith("@#CT:"))
                {
                    // Keeps plain framing for the command but marks the reply as continuous text.
                    _ContMsg = true;
                    message = message.Substring("@#CT:".Length);
                }
                else if (SendSpecialMessage(message))
                    return;

            }

            byte[] SyvaZoMsg = _RxTxHelper.ConvertSyvaZoMsgToTx(message);
            _Comm.Send(CommCommons.Combine(MsgTypeNormal, SyvaZoMsg));
        }

        private void SendBulkMessage(byte prefix, string message)
        {
            // Splits the text on S_Comma into groups of three fields. The first field of a group
            // is not used, the second holds byte values split on S_Dash, and the third holds their
            // count. The frame is the prefix followed, for each group, by the count and that many
            // bytes. Seven fields give only two groups, since 7 / 3 is 2. A count larger than the
            // number of listed bytes throws.
            string[] messages = message.Split(RxTxHelper.S_Comma, StringSplitOptions.RemoveEmptyEntries);

            List<byte> response = new List<byte> { prefix };
            for (int currentMessage = 0; currentMessage < messages.Length / 3; currentMessage++)
            {
                int basecurrentMessage = currentMessage * 3;
                string[] chars = messages[basecurrentMessage + 1].Split(RxTxHelper.S_Dash, StringSplitOptions.RemoveEmptyEntries);
                var charCount = byte.Parse(messages[basecurrentMessage + 2]);
                response.Add(charCount);

                for (int i = 0; i < charCount; i++)
                    response.Add(byte.Parse(chars[i]));
            }

            _Comm.Send(response.ToArray());
        }

        /// <summary>
        /// Returns true when the message had one of these prefixes and was sent. Otherwise it
        /// returns false, and Send falls back to plain framing. Every branch removes the prefix and
        /// the message's last character.
        /// </summary>
        private bool SendSpecialMessage(string message)
        {
            if (message.StartsWith("@#FW:"))
            {
                string base64str = message.Substring("@#FW:".Length, message.Length - "@#FW:".Length - 1);
                if (base64str.StartsWith("@#"))
                {
                    base64str = base64str.Remove(0, "@#".Length);
                }

                return _Comm.Send(CommCommons.GetBytes(base64str));
            }

            if (message.StartsWith("@#BUP:"))
            {
                string ClearUP = message.Substring("@#BUP:".Length, message.Length - "@#BUP:".Length - 1);
                return _Comm.Send(CommCommons.GetBytes(ClearUP));
            }

            if (message.StartsWith("@#SBC:"))
            {
                string Payload = message.Substring("@#SBC:".Length, message.Length - "@#SBC:".Length - 1);
                // The comma-separated values go out as 32-bit fields after the three-byte SBC
                // marker; SBCB differs only in its marker.
                return _Comm.Send(CommCommons.Combine(MsgTypeSBC, CommCommons.GetBytesFrom32BitStringArray(Payload.Split(','))));
            }

            if (message.StartsWith("@#SBCB:"))
            {
                string Payload = message.Substring("@#SBCB:".Length, message.Length - "@#SBCB:".Length - 1);
                return _Comm.Send(CommCommons.Combine(MsgTypeSBCB, CommCommons.GetBytesFrom32BitStringArray(Payload.Split(','))));
            }

            if (message.StartsWith("@#BMC:"))
            {
                string Messages = message.Substring("@#BMC:".Length, message.Length - "@#BMC:".Length - 1);
                string[] delims = { ";" };
                string[] AllMessages = Messages.Split(delims, StringSplitOptions.RemoveEmptyEntries);

                // For each ';' group of comma-separated values, the frame gets a length byte, the
                // two-byte code and 4 bytes per value. The length covers the values plus the code,
                // so "10,20,30" gives 3 * 4 + 2 = 14. A single byte holds this only up to 63
                // values (254).
                byte[] MsgToSend = CommCommons.Combine(MsgTypeBMC);
                foreach (string Msg in AllMessages)
                {
                    string[] PointsIndex = Msg.Split(',');
                    byte[] res = { (byte)(PointsIndex.Length * 4 + 2) };
                    MsgToSend = CommCommons.Combine(MsgToSend, res);
                    MsgToSend = CommCommons.Combine(MsgToSend, MsgTypeBMCCode);
                    MsgToSend = CommCommons.Combine(MsgToSend, CommCommons.GetBytesFrom32BitStringArray(PointsIndex));
                }

                return _Comm.Send(MsgToSend);
            }

            if (message.StartsWith("@#BMCB:"))
            {
                string Messages = message.Substring("@#BMCB:".Length, message.Length - "@#BMCB:".Length - 1);
                string[] delims = { ";" };
                string[] AllMessages = Messages.Split(delims, StringSplitOptions.RemoveEmptyEntries);

                byte[] MsgToSend = CommCommons.Combine(MsgTypeBMCB);
                foreach (string Msg in AllMessages)
                {
                    string[] PointsIndex = Msg.Split(',');
                    byte[] res = { (byte)(PointsIndex.Length * 4 + 2) };
                    MsgToSend = CommCommons.Combine(MsgToSend, res);
                    MsgToSend = CommCommons.Combine(MsgToSend, MsgTypeBMCBCode);
                    MsgToSend = CommCommons.Combine(MsgToSend, CommCommons.GetBytesFrom32BitStringArray(PointsIndex));
                }

                return _Comm.Send(MsgToSend);
            }

            if (message.StartsWith("@#EA:"))
            {
                string msg = message.Substring("@#EA:".Length, message.Length - "@#EA:".Length - 1);
                // An empty payload is not handled here and gets plain framing instead. Otherwise
                // the text is sent with a terminating zero byte.
                if (msg.Length == 0) return false;
                _AsciiBulkMsg = msg[0] == 'L' || msg[0] == 'l' || msg[0] == 'I' || msg[0] == 'i';
                return _Comm.Send(CommCommons.GetBytes(msg + '\0'));
            }

            return false;
        }

        /// <summary>
        /// Runs for every packet from EthernetWrapper. A raw ASCII reply is delivered at once with
        /// only '\r' added. Otherwise a bulk reply is decoded in one pass, and any other reply goes
        /// through HandleReply. While HandleReply returns false, the partial reply stays buffered
        /// and the flags are kept for the next packet.
        /// </summary>
        private void MsgReceived(byte[] msg)
        {
            if (_AsciiBulkMsg)
            {
                foreach (byte b in msg)
                    _RxBuff.Append((char)b);

                _RxBuff.Append('\r');
            }
            else
            {
                if ((_ContMsg == false) && (_ContIntVer == 0) && ((msg[0] == MsgTypeBM) || (msg[0] == MsgTypeBMI)))
                    HandleBulkReply(msg);
                else
                {
                    if (HandleReply(msg) == false)
                        return;

                    // Handle continious response
                    if (_ContIntVer == 1)
                    {
                        var renContIntegers = _ContRxBuff.ToArray();
                        // A 32-bit value plus the byte after it takes 5 bytes, and the final
                        // following byte is the '>' terminator. For ten collected bytes, values
                        // are read at offsets 0 and 5, and the loop stops at 10.
                        for (int i = 0; i + sizeof(int) <= renContIntegers.Length; i += 5)
                            _RxBuff.Append(SyvaZo.InternalServices.CommCommons.ReverseBytesInt32(BitConverter.ToInt32(renContIntegers, i))).Append(',');

                        // Removes the comma after the last value.
                        if (_RxBuff.Length > 0)
                            _RxBuff.Remove(_RxBuff.Length - 1, 1);
                    }
                    else if (_ContIntVer == 2)
                    {
                        var renContIntegers = _ContRxBuff.ToArray();
                        // Same pattern for 64-bit values, 9 bytes per value.
                        for (int i = 0; i + sizeof(long) <= renContIntegers.Length; i += 9)
                            _RxBuff.Append(SyvaZo.InternalServices.CommCommons.ReverseBytesInt64(BitConverter.ToInt64(renContIntegers, i))).Append(',');

                        if (_RxBuff.Length > 0)
                            _RxBuff.Remove(_RxBuff.Length - 1, 1);
                    }

                    _RxBuff.Append(">\r");
                }
            }

            // Resetting here closes the reply: the next packet is checked for a continuous header
            // again and read with the normal framing.
            _ContMsg = false;
            _ContIntVer = 0;
            _AsciiBulkMsg = false;
            string strMessage = _RxBuff.ToString();
            _RxBuff.Clear();
            _ContRxBuff.Clear();

            OnMsgReceived?.Invoke(strMessage);
        }

        /// <summary>
        /// Skips the type byte, then reads records made of a size byte followed by that many data
        /// bytes. Size 0 gives "OK", 2 gives "ERR" with a 16-bit code, 4 and 8 give a 32- or 64-bit
        /// value, and other sizes produce no text. Records are joined by '&gt;', and a record that
        /// runs past the end stops decoding. For example, {2, 0, 4, b1, b2, b3, b4} gives "OK&gt;",
        /// then the Int32 from b1..b4, then "\r".
        /// </summary>
        private void HandleBulkReply(byte[] msg)
        {
            int offset = 1;
            while (offset < msg.Length)
            {
                if (_RxBuff.Length > 0)
                    _RxBuff.Append('>');

                byte status = msg[offset];
                if (offset + 1 + status > msg.Length)
                    break;

                switch (status)
                {
                    case 0x00:
                        _RxBuff.Append("OK");
                        break;
                    case 0x02:
                        _RxBuff.Append("ERR").Append(" ").Append(SyvaZo.InternalServices.CommCommons.ReverseBytesInt16(BitConverter.ToInt16(msg, offset + 1)));
                        break;
                    case 0x04:
                        _RxBuff.Append(SyvaZo.InternalServices.CommCommons.ReverseBytesInt32(BitConverter.ToInt32(msg, offset + 1)));
                        break;
                    case 0x08:
                        _RxBuff.Append(SyvaZo.InternalServices.CommCommons.ReverseBytesInt64(BitConverter.ToInt64(msg, offset + 1)));
                        break;
                }

                offset += status + 1;
            }

            _RxBuff.Append('\r');
        }

        /// <summary>
        /// Returns true once the reply is complete.
        /// </summary>
        private bool HandleReply(byte[] msg)
        {
            // Only the first piece of a reply can carry a continuous header. The header is cut off
            // and the rest is collected as binary data.
            if (_RxBuff.Length == 0)
            {
                string msgStr = CommCommons.GetString(msg, ContIntRespsMaxLen);
                string contIntReply = ContIntResps.Find(d => msgStr.StartsWith(d));
                if (contIntReply != null)
                {
                    _ContIntVer = contIntReply.StartsWith(V1) ? 2 : 1;
                    _ContRxBuff.Clear();
                    msg = msg.Skip(contIntReply.Length).ToArray();
                }
            }

            if (_ContIntVer > 0)
            {
                _ContRxBuff.AddRange(msg);
                // The binary stream is complete once the last byte received is '>'.
                return _ContRxBuff.Count > 0 && _ContRxBuff.Last() == '>';
            }

            if (_ContMsg)
            {
                // In continuous text mode, a 4-byte packet is an error reply, formatted from its
                // second byte on. Any other packet adds characters until '>', which completes the
                // reply and is not copied.
                if (msg.Length == 4)
                {
                    _RxTxHelper.AppendErrString(msg, 1, _RxBuff);
                    return true;
                }

                foreach (byte b in msg)
                {
                    char ch = Convert.ToChar(b);
                    if (ch == '>')
                        return true;
                    _RxBuff.Append(ch);
                }

                return false;
            }

            // Drops the type byte and lets the helper convert the rest; the helper also decides
            // whether the reply is complete.
            msg = msg.Skip(1).ToArray();

            return _RxTxHelper.ConvertRxToSyvaZoMsg(msg, msg.Length, _RxBuff);
        }
    }
}
