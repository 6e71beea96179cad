/*
 * Turns controller command strings into binary frames sent over TCP through EthernetWrapper, and
 * rebuilds the byte chunks that come back into text replies for the OnMsgReceived callback. Send
 * picks the framing from the message prefix: ordinary commands get a one-byte type header before
 * the RxTxHelper encoding, while "@#" prefixes select bulk, raw or 32-bit value frames. Send sets
 * the mode flags _ContMsg and _AsciiBulkMsg, and HandleReply may set _ContIntMsg; MsgRecieved
 * reads these flags to choose how incoming bytes are parsed. Bytes collect in _RxBuff across
 * receive callbacks until a reply is complete, then the flags are cleared and the text, ending in
 * '\r', is delivered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;

using RalraVel;

using SyvaZo.InternalServices;
using SyvaZo.Services;
using SyvaZo.Shared;

namespace ZalmeVan.Comms
{
    internal class Communicator_Ethernet : ICommunicator
    {
        public Action<string> OnMsgReceived { get; }

        public int InternalTimeoutMs { get; set; }

        static Communicator_Ethernet()
        {
            // The multi-byte arrays are headers placed in front of the SBC, SBCB and BMC/BMCB
            // payloads in SendSpecialMessage, and the single-byte ones are leading type bytes.
            MsgTypeNormal = new byte[] { 0 };
            MsgTypeSBC = new byte[] { 1, 1, 0xD5 };
            MsgTypeSBCB = new byte[] { 1, 2, 0xBD };
            MsgTypeBMC = new byte[] { 2 };
            MsgTypeBMCB = new byte[] { 2 };
            MsgTypeBMCCode = new byte[] { 1, 0xD5 };
            MsgTypeBMCBCode = new byte[] { 2, 0xBD };

            // Reply prefixes that switch HandleReply into packed-integer continuation mode; the
            // first entry, in list order, that a reply starts with is the one used.
            _ContIntResps = new List<string>
            {
                "RecUploadOK;",
                "AxisStatusOK;",
                "RecUpload;",
                "RecUploadA;",
                "RecUploadB;",
                "AxSt;"
            };

            // Length of the longest prefix (12, from "RecUploadOK;"), so HandleReply only has to
            // decode that many leading bytes as text to test for a match.
            _ContIntRespsMaxLen = _ContIntResps.Max(d => d.Length);
        }

        /// <summary>
        /// Reply text gathered across receive callbacks; it is cleared at each Send and after each
        /// delivered reply.
        /// </summary>
        private readonly StringBuilder _RxBuff = new StringBuilder();
        private readonly RxTxHelper _RxTxHelper = new RxTxHelper();

        public Communicator_Ethernet(Action<string> onMsgReceived)
        {
            OnMsgReceived = onMsgReceived;

            _Comm = new EthernetWrapper();
            // Every received TCP chunk is handed to MsgRecieved from the wrapper's receive
            // callback.
            _Comm.MsgReceived += MsgRecieved;
        }

        public void Open(SocketMessageData connData)
        {
            // Skips reconnecting when the wrapper already holds this IP and port, which Connect
            // records.
            if (_Comm.Port == connData.Data.ET_Port && _Comm.Server == connData.Data.ET_IP_Str)
                return;

            ConnectException.ValidateConnectionAvailable(connData.Data);

            ARPTools.PingAddress(connData.Data.ET_IP_Str);
            // An unreachable address is reported as a ConnectException with EthernetFailARP before
            // any TCP connect is tried.
            if (!ARPTools.PingAddress(connData.Data.ET_IP_Str))
                throw new ConnectException(ConnectResult.EthernetFailARP);
            
            // Only the AL1250 controller type asks the wrapper for the fast-ACK socket setting.
            var isAL1250 = connData.Data.ControllerType == BelneRio.AL1250;

            _Comm.Connect(connData.Data.ET_IP_Str, connData.Data.ET_Port, isAL1250);
        }

        public void Close()
        {
            _Comm.Disconnect();
        }

        public void Send(string message)
        {
            // Text left from an earlier, unfinished reply is dropped, so it never prefixes the
            // reply to this message.
            _RxBuff.Clear();

            #region Special messages

            // Prefix routing: "@#BM:" and "@#BMI:" become bulk frames with lead byte 0x02 or 0x03,
            // "@#CT:" is stripped and sent normally with continuation parsing turned on, and the
            // other "@#" forms go to SendSpecialMessage.
            if (message.StartsWith("@#"))
            {
                if (message.StartsWith("@#BM:"))
                {
                    var bulkMessage = message.Substring("@#BM:".Length);

                    SendBulkMessage(0x02, bulkMessage);
                    return;
                }
                if (message.StartsWith("@#BMI:"))
                {
                    var bulkMessage = message.Substring("@#BMI:".Length);

                    SendBulkMessage(0x03, bulkMessage);
                    return;
                }
                if (message.StartsWith("@#CT:"))
                {
                    // Makes HandleReply append raw reply characters until a '>' arrives, instead
                    // of running the normal RxTxHelper conversion.
                    _ContMsg = true;
                    message = message.Substring("@#CT:".Length);
                }
                else if (SendSpecialMessage(message))
                    return;
            }
            #endregion Special messages

            // Reached for plain messages, for "@#CT:" messages after stripping, and whenever
            // SendSpecialMessage returns false, including for any "@#" prefix it does not
            // recognise; the whole string is then encoded as a normal frame.
            var txBuff = _RxTxHelper.ConvertSyvaZoMsgToTx(message);
            
            // A normal frame carries MsgTypeNormal as its first byte, followed by the converted
            // payload.
            _Comm.Send(CommCommons.Combine(MsgTypeNormal, txBuff));
        }

        /// <summary>
        /// Reads the fields in groups of three: the first field of each group is not read, the
        /// second is a dash-separated list of decimal byte values, and the third says how many of
        /// those values to emit. With comma and dash separators, prefix 0x02 and "A,10-20-30,3",
        /// the frame is 0x02, 3, 10, 20, 30. Fields after the last full group are ignored, and a
        /// count larger than the list throws IndexOutOfRangeException.
        /// </summary>
        private void SendBulkMessage(byte prefix, string message)
        {
            var parts = message.Split(RxTxHelper.S_Comma, StringSplitOptions.RemoveEmptyEntries);
            var bytes = new List<byte> { prefix };

            for (var i = 0; i < parts.Length / 3; i++)
            {
                var idx = i * 3;
                var hexBytes = parts[idx + 1].Split(RxTxHelper.S_Dash, StringSplitOptions.RemoveEmptyEntries);
                var lenTx = byte.Parse(parts[idx + 2]);
                
                bytes.Add(lenTx);

                for (var j = 0; j < lenTx; j++)
                {
                    bytes.Add(byte.Parse(hexBytes[j]));
                }
            }

            _Comm.Send(bytes.ToArray());
        }

        /// <summary>
        /// Returns the socket send result for a recognised prefix, or false when no prefix matches
        /// or an "@#EA:" value is empty. Every branch removes the prefix and also the message's
        /// final character, so "@#BUP:abc;" sends the bytes of "abc"; a message made of the prefix
        /// alone makes Substring throw.
        /// </summary>
        private bool SendSpecialMessage(string message)
        {
            if (message.StartsWith("@#FW:"))
            {
                var fw = message.Substring("@#FW:".Length, message.Length - "@#FW:".Length - 1);
                // The firmware payload is sent raw, with one leading "@#" removed when present.
                if (fw.StartsWith("@#"))
                    fw = fw.Remove(0, "@#".Length);
                return _Comm.Send(CommCommons.GetBytes(fw));
            }

            if (message.StartsWith("@#BUP:"))
            {
                var val = message.Substring("@#BUP:".Length, message.Length - "@#BUP:".Length - 1);
                return _Comm.Send(CommCommons.GetBytes(val));
            }

            if (message.StartsWith("@#SBC:"))
            {
                var val = message.Substring("@#SBC:".Length, message.Length - "@#SBC:".Length - 1);
                // The comma-separated values are converted by GetBytesFrom32BitStringArray and
                // placed after the SBC header.
                return _Comm.Send(CommCommons.Combine(MsgTypeSBC, CommCommons.GetBytesFrom32BitStringArray(val.Split(','))));
            }

            if (message.StartsWith("@#SBCB:"))
            {
                var val = message.Substring("@#SBCB:".Length, message.Length - "@#SBCB:".Length - 1);
                return _Comm.Send(CommCommons.Combine(MsgTypeSBCB, CommCommons.GetBytesFrom32BitStringArray(val.Split(','))));
            }

            if (message.StartsWith("@#BMC:"))
            {
                var val = message.Substring("@#BMC:".Length, message.Length - "@#BMC:".Length - 1);
                // Each ';'-separated line becomes one record: a length byte, the two
                // MsgTypeBMCCode bytes, then the line's comma values as 32-bit data. The length
                // covers the code and the data, so the line "5,6" gives 2*4+2 = 10, followed by 10
                // bytes; more than 63 values on a line overflow the byte cast.
                var lines = val.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                var res = CommCommons.Combine(MsgTypeBMC);

                foreach (var line in lines)
                {
                    var components = line.Split(',');
                    res = CommCommons.Combine(res, new[] { (byte)(components.Length * sizeof(int) + 2) });
                    res = CommCommons.Combine(res, MsgTypeBMCCode);
                    res = CommCommons.Combine(res, CommCommons.GetBytesFrom32BitStringArray(components));
                }
                return _Comm.Send(res);
            }

            if (message.StartsWith("@#BMCB:"))
            {
                var val = message.Substring("@#BMCB:".Length, message.Length - "@#BMCB:".Length - 1);
                var lines = val.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                // Same record layout as the BMC branch, using the BMCB header and code bytes.
                var res = CommCommons.Combine(MsgTypeBMCB);

                foreach (var line in lines)
                {
                    var components = line.Split(',');
                    res = CommCommons.Combine(res, new[] { (byte)(components.Length * sizeof(int) + 2) });
                    res = CommCommons.Combine(res, MsgTypeBMCBCode);
                    res = CommCommons.Combine(res, CommCommons.GetBytesFrom32BitStringArray(components));
                }
                return _Comm.Send(res);
            }

            if (message.StartsWith("@#EA:"))
            {
                var val = message.Substring("@#EA:".Length, message.Length - "@#EA:".Length - 1);

                if (val.Length == 0)
                    return false;

                _AsciiBulkMsg = val[0] == 'L' || val[0] == 'l' || val[0] == 'I' || val[0] == 'i';
                
                return _Comm.Send(CommCommons.GetBytes(val + "\0"));
            }
            
            return false;
        }

        /// <summary>
        /// Picks one of three parsers: raw ASCII when _AsciiBulkMsg is set, HandleBulkReply when no
        /// continuation mode is active and the first byte is 0x02 or 0x03, and HandleReply
        /// otherwise. Reading msg[0] works because EthernetWrapper does not raise empty chunks.
        /// </summary>
        private void MsgRecieved(byte[] msg)
        {
            if (_AsciiBulkMsg)
            {
                foreach (var c in msg)
                {
                    _RxBuff.Append((char)c);
                }

                // In ASCII mode each chunk counts as a whole reply and is closed with '\r' at
                // once.
                _RxBuff.Append('\r');
            }
            else if (!_ContMsg && !_ContIntMsg && (msg[0] == 0x2 || msg[0] == 0x3))
            {
                HandleBulkReply(msg);
            }
            else
            {
                // An incomplete reply returns here and keeps _RxBuff and the mode flags, so the
                // next chunk continues it.
                if (!HandleReply(msg))
                    return;

                // add response terminator
                _RxBuff.Append(">\r");
            }

            // The mode flags are reset only after a complete reply, so each one covers exactly one
            // exchange.
            _ContMsg = false;
            _ContIntMsg = false;
            _AsciiBulkMsg = false;

            var res = _RxBuff.ToString();

            _RxBuff.Clear();

            OnMsgReceived?.Invoke(res);
        }

        /// <summary>
        /// Decodes a chain of records, each a length byte followed by that many data bytes. Length
        /// 0 gives "OK", 2 gives "ERR " plus the byte-reversed 16-bit value, 4 gives the
        /// byte-reversed 32-bit value, and any other length adds no text. Records are joined with
        /// '&gt;', so after the lead byte the data 00 04 a b c d yields "OK&gt;" followed by the
        /// number built from a b c d.
        /// </summary>
        private void HandleBulkReply(byte[] msg)
        {
            msg = msg.Skip(1).ToArray(); // ignore first command byte

            while (msg.Length != 0)
            {
                var cmdLen = msg[0];

                // A record whose data runs past the end of the chunk stops decoding, and its bytes
                // are discarded rather than carried to the next chunk.
                if (msg.Length <= cmdLen)
                    break; // incomplete command data

                if (_RxBuff.Length > 0)
                    _RxBuff.Append('>');

                if (cmdLen == 0)
                {
                    _RxBuff.Append("OK");
                }
                else if (cmdLen == 2)
                {
                    _RxBuff.Append("ERR").Append(" ").Append(CommCommons.ReverseBytesInt16(BitConverter.ToInt16(msg, 1)));
                }
                else if (cmdLen == 4)
                {
                    _RxBuff.Append(CommCommons.ReverseBytesInt32(BitConverter.ToInt32(msg, 1)));
                }

                // Moves past the length byte and its data bytes.
                msg = msg.Skip(cmdLen + 1).ToArray(); // remove the current command
            }

            _RxBuff.Append('\r').ToString();
        }

        // returns true if message complète
        private bool HandleReply(byte[] msg)
        {
            var parseHintLength = 0;

            // Prefix detection runs only on the first chunk of a reply; later chunks of an integer
            // continuation are read from offset 0 because parseHintLength stays 0.
            if (_RxBuff.Length == 0)
            {
                var msgStr = CommCommons.GetString(msg, _ContIntRespsMaxLen);

                var match = _ContIntResps.Find(d => msgStr.StartsWith(d));

                if (!string.IsNullOrEmpty(match))
                {
                    _ContIntMsg = true;
                    parseHintLength = match.Length;
                }
            }

            // Integer continuation layout: after the prefix come 5-byte records, each a 4-byte
            // value (byte-reversed through ReverseBytesInt32) and one separator byte, with '>'
            // marking the last. For "AxSt;" followed by two records whose separators are ',' and
            // '>', the buffer gets "v1,v2" and true is returned; leftover bytes shorter than a
            // record are ignored.
            if (_ContIntMsg)
            {
                var idx = parseHintLength;

                for (var i = 0; i < (msg.Length - parseHintLength) / 5; i++)
                {
                    _RxBuff.Append(CommCommons.ReverseBytesInt32(BitConverter.ToInt32(msg, idx)));

                    if (Convert.ToChar(msg[idx + 4]) == '>')
                        return true;

                    _RxBuff.Append(',');

                    idx += 5;
                }

                // terminal char not found yet, let's not add the termination char
                return false;
            }
            
            if (_ContMsg)
            {
                // In continuation mode a 4-byte chunk is taken as an error reply and formatted by
                // AppendErrString starting from its second byte.
                if (msg.Length == 4)
                {
                    _RxTxHelper.AppendErrString(msg, 1, _RxBuff);
                    return true;
                }

                // Otherwise bytes are appended as characters up to and including '>', and anything
                // after it in the chunk is dropped.
                foreach (var c in msg)
                {
                    var character = Convert.ToChar(c);
                    _RxBuff.Append(character);

                    if (character == '>')
                        return true; // cont data already complète
                }
                return false;
            }

            // A normal reply drops its leading type byte; RxTxHelper fills the buffer and decides
            // whether the reply is complete.
            msg = msg.Skip(1).ToArray();
            return _RxTxHelper.ConvertRxToSyvaZoMsg(msg, msg.Length, _RxBuff);
        }

        /// <summary>
        /// Set by an "@#CT:" send and cleared once that reply completes.
        /// </summary>
        private bool _ContMsg;
        /// <summary>
        /// Set when a reply starts with one of _ContIntResps, and kept across chunks until a '&gt;'
        /// separator is found.
        /// </summary>
        private bool _ContIntMsg;

        private static readonly List<string> _ContIntResps;
        private static readonly byte[] MsgTypeNormal;
        private static readonly byte[] MsgTypeSBC;
        private static readonly byte[] MsgTypeSBCB;
        private static readonly byte[] MsgTypeBMC;
        private static readonly byte[] MsgTypeBMCB;
        private static readonly byte[] MsgTypeBMCCode;
        private static readonly byte[] MsgTypeBMCBCode;
        private static readonly int _ContIntRespsMaxLen;
        private const byte MsgTypeBM = 0x2;
        private const byte MsgTypeBMI = 0x3;
        private bool _AsciiBulkMsg;
        private readonly EthernetWrapper _Comm;
    }
}
