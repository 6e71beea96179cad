/*
 * Converts between the text form of client commands and raw controller bytes. ConvertSyvaZoMsgToTx
 * turns a comma and dash separated text command into a byte buffer to send. ConvertRxToSyvaZoMsg
 * writes a binary reply as text into the caller's StringBuilder, choosing the decoding by reply
 * length and telling the caller whether more data follows. Numbers in replies are read most
 * significant byte first by chaining CommCommons' byte reversal onto BitConverter.
 */
using System;
using System.Text;

namespace SyvaZo.InternalServices
{
    internal class RxTxHelper
    {
        public static readonly char[] S_Comma = new char[] { ',' };
        public static readonly char[] S_Dash = new char[] { '-' };
        /// <summary>
        /// Takes the third comma field as the byte list when there are four fields, otherwise the
        /// second, and the field after it as the count. Example: "AASBTX,123,50-49,2" has four
        /// fields, so "50-49" with count 2 gives {50, 49}. The count must not exceed the number of
        /// dash values or the loop throws, and each value must fit in a byte.
        /// </summary>
        public byte[] ConvertSyvaZoMsgToTx(String message)
        {
            //ex: AASBTX,123,50-49,2
            String[] split = message.Split(S_Comma, StringSplitOptions.RemoveEmptyEntries);
            int startIndexing = split.Length == 4 ? 2 : 1;
            String[] txBytes = split[startIndexing].Split(S_Dash, StringSplitOptions.RemoveEmptyEntries);
            int length = int.Parse(split[startIndexing + 1]);
            byte[] writeBuffer = new byte[length];

            for (int i = 0; i < length; i++)
                writeBuffer[i] = Byte.Parse(txBytes[i]);
            return writeBuffer;
        }

        /// <summary>
        /// Reads the two bytes at startIdx as one value, most significant byte first, and appends
        /// it as "ERR n".
        /// </summary>
        public void AppendErrString(byte[] rx, int startIdx, StringBuilder aacBuff)
        {
            aacBuff.Append(CommCommons.ErrPrefix).Append(" ").Append(BitConverter.ToInt16(rx, startIdx).ReverseBytesInt16());
        }

        /// <summary>
        /// Returns false when the reply announces that more data follows (a trailing comma, or a
        /// bulk chunk without '&gt;'), true otherwise; lengths with no case, such as 7, append
        /// nothing and return true.
        /// </summary>
        public bool ConvertRxToSyvaZoMsg(byte[] rx, int rxLen, StringBuilder aacBuff)
        {
            switch (rxLen)
            {
                // A single byte other than '>' or '?' appends nothing.
                case 1://OK '>'
                    if (rx[0] == CommCommons.ReplyEnd[0])
                        aacBuff.Append(CommCommons.ReplyOK);
                    else if (rx[0] == '?')// '?'
                    {
                        aacBuff.Append(CommCommons.PasswordCmd);
                    }
                    break;
                case 2://BOOT OK '!>'
                    if (rx[0] == '!' && rx[1] == CommCommons.ReplyEnd[0])
                        aacBuff.Append(CommCommons.BootPrefix).Append(" ").Append(CommCommons.ReplyOK);
                    break;
                case 3://ERR '$XX>'
                    AppendErrString(rx, 0, aacBuff);
                    break;
                case 4://BOOT ERR '!$XX>'
                    if (rx[0] == '!')
                        aacBuff.Append(CommCommons.BootPrefix).Append(" ").Append(CommCommons.ErrPrefix).Append(" ").Append(BitConverter.ToInt16(rx, 1).ReverseBytesInt16());
                    break;
                // Example: bytes 00 00 01 2C followed by '>' append 300; the same four bytes
                // followed by ',' append "300," and return false.
                case 5://int data with OK or START '####>', '####,'
                    if (rx[4] == CommCommons.ReplyEnd[0])
                        aacBuff.Append(BitConverter.ToInt32(rx, 0).ReverseBytesInt32());
                    else if (rx[4] == ',')
                    {
                        aacBuff.Append(BitConverter.ToInt32(rx, 0).ReverseBytesInt32()).Append(',');
                        return false;
                    }
                    break;
                case 6://int data with ERR '####!>',
                    if (rx[4] == '!' && rx[5] == CommCommons.ReplyEnd[0])
                    {
                        aacBuff.Append(BitConverter.ToInt32(rx, 0).ReverseBytesInt32()).Append(CommCommons.BootPrefix);
                    }
                    break;
                // Copies bytes as characters until '>' and returns true there; if no '>' appears,
                // the text so far is kept and false asks for the next chunk.
                case 8://Bulk message
                    foreach (byte item in rx)
                    {
                        var c = Convert.ToChar(item);
                        if (c == CommCommons.ReplyEnd[0])
                        {
                            return true;
                        }
                        else
                        {
                            aacBuff.Append(c);
                        }
                    }
                    return false;
                // Same as the five-byte case, but with an eight-byte value at offsets 0-7 and the
                // marker at offset 8.
                case 9://5.4 cont data with OK or START '########>', '########,'
                    if (rx[8] == CommCommons.ReplyEnd[0])
                        aacBuff.Append(BitConverter.ToInt64(rx, 0).ReverseBytesInt64());
                    else if (rx[8] == ',')
                    {
                        aacBuff.Append(BitConverter.ToInt64(rx, 0).ReverseBytesInt64()).Append(',');
                        return false;
                    }
                    break;
            }
            return true;
        }

    }
}
