/*
 * Converts between comma-separated text messages and raw controller bytes. ConvertSyvaZoMsgToTx
 * takes a dash-separated list of decimal bytes out of the text. ConvertRxToSyvaZoMsg turns a reply
 * into text, choosing the format by the reply's length, and appends it to a StringBuilder the
 * caller owns. When it returns false the reply is partial, and more text follows in the same
 * buffer.
 */
using System;
using System.Linq;
using System.Text;

namespace SyvaZo.InternalServices
{
    internal class RxTxHelper
    {
        public static readonly char[] S_Comma = new char[] { ',' };
        public static readonly char[] S_Dash = new char[] { '-' };

        public byte[] ConvertSyvaZoMsgToTx(string message)
        {
            // Empty fields are dropped, so ",," does not shift the offsets used below.
            string[] sArray = message.Split(S_Comma, StringSplitOptions.RemoveEmptyEntries);
            // With four fields the byte list is the third field, otherwise it is the second, and
            // the field after it is the byte count; for example "a,b,10-20-30,3" gives the bytes
            // 10, 20, 30.
            int offset = sArray.Length == 4 ? 2 : 1;
            string[] sByteArray = sArray[offset].Split(S_Dash, StringSplitOptions.RemoveEmptyEntries);
            int len = Int32.Parse(sArray[offset + 1]);

            byte[] aBytes = new byte[len];
            // Only the first len entries of the list are parsed.
            for (int i = 0; i < len; i++)
            {
                aBytes[i] = Byte.Parse(sByteArray[i]);
            }
            return aBytes;
        }

        public void AppendErrString(byte[] rx, int startIdx, StringBuilder aacBuff)
        {
            // BitConverter reads the two bytes in machine byte order, and the value goes through
            // CommCommons.ReverseBytesInt16 before it is appended as a decimal number.
            aacBuff.Append("ERR").Append(" ").Append(CommCommons.ReverseBytesInt16(BitConverter.ToInt16(rx, startIdx)));
        }

        //This function take the response from the controller's messages
        //then re-transform them into string (from Byte array)
        public bool ConvertRxToSyvaZoMsg(byte[] rx, int rxLen, StringBuilder aacBuff)
        {

            // Returns false only when a five-byte reply ends in a comma or an eight-byte reply has
            // no '>'; lengths that are not listed append nothing and return true.
            switch (rxLen)
            {
                case 1:
                    if (Convert.ToChar(rx[0]) == '>')
                        aacBuff.Append("OK");
                    else if (Convert.ToChar(rx[0]) == '?')
                        aacBuff.Append("PASSWORD:");
                    break;
                case 2:
                    // BOOT OK
                    if (Convert.ToChar(rx[0]) == '!' && Convert.ToChar(rx[1]) == '>')
                        aacBuff.Append("BOOT OK");
                    break;
                case 3:
                    // ERR xx
                    AppendErrString(rx, 0, aacBuff);
                    break;
                case 4:
                    // BOOT ERR xx
                    if (Convert.ToChar(rx[0]) == '!')
                        aacBuff.Append("BOOT ").Append("ERR").Append(" ").Append(CommCommons.ReverseBytesInt16(BitConverter.ToInt16(rx, 1)));
                    break;
                case 5:
                    // 32-bit value OR continue Query response
                    if (Convert.ToChar(rx[4]) == '>')
                        aacBuff.Append(CommCommons.ReverseBytesInt32(BitConverter.ToInt32(rx, 0)));
                    else if (Convert.ToChar(rx[4]) == ',')
                    {
                        aacBuff.Append(CommCommons.ReverseBytesInt32(BitConverter.ToInt32(rx, 0))).Append(',');
                        return false;
                    }
                    break;
                case 6:
                    // BOOT mode, and BitConverter value
                    if (Convert.ToChar(rx[4]) == '!' && Convert.ToChar(rx[5]) == '>')
                        aacBuff.Append(CommCommons.ReverseBytesInt32(BitConverter.ToInt32(rx, 0))).Append("BOOT");
                    break;
                case 8:
                    // string, terminated by >
                    foreach (byte b in rx.Take(rxLen))
                    {
                        Char c = Convert.ToChar(b);
                        // The '>' ends the text and is not appended.
                        if (c == '>')
                            return true;
                        aacBuff.Append(c);
                    }
                    return false;
            }
            return true;
        }
    }
}
