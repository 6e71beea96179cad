using System;

namespace SyvaZo.InternalServices
{
    internal class CanFromByteToString
    {
        internal string TranslateCanMessageToString(byte[] recievedMessage, int messageLength, ref string continuousReply)
        {
            string translatedMessage = "";
            switch (messageLength)
            {
                case 1: // hardware or string termination
                    if (Convert.ToChar(recievedMessage[0]) == '>')
                    {
                        // The termination characters will be > followed by \r
                        if (continuousReply != null)
                        {
                            translatedMessage = continuousReply + ">\r";
                            continuousReply = null;
                        }
                        else
                        {
                            translatedMessage = "OK>\r";
                        }
                    }
                    else if (Convert.ToChar(recievedMessage[0]) == '?') // unlikely to come from message, but OK
                    {
                        translatedMessage = "PASSWORD:>\r";
                    }

                    break;

                case 2: // Boot command only
                    if (Convert.ToChar(recievedMessage[0]) == '!' && Convert.ToChar(recievedMessage[1]) == '>')
                    {
                        translatedMessage = "BOOT OK>\r";
                    }

                    break;

                case 3: // hardware error message
                    short errCode = BitConverter.ToInt16(recievedMessage, 0);
                    translatedMessage = $"ERR {errCode.ReverseBytesInt16()}>\r";
                    break;

                case 4: // Boot error message
                    if (Convert.ToChar(recievedMessage[0]) == '!')
                    {
                        errCode = BitConverter.ToInt16(recievedMessage, 1);
                        translatedMessage = $"BOOT ERR {errCode.ReverseBytesInt16()}>\r";
                    }
                    break;

                case 5: // either a termination of a string with bytes remaining, or a continuing string (no termination)
                    if (Convert.ToChar(recievedMessage[4]) == '>')
                    {
                        // Termination
                        // The bytes represent a little-endian integer containing the string - according to the API documentation translate this back to a decimal string
                        // the termination is indicated by a > and \r following the string of bytes - and any string still being built must now be completed by adding those bytes, and clearing the string
                        int termVal = BitConverter.ToInt32(recievedMessage, 0);
                        termVal = termVal.ReverseBytesInt32();
                        if (continuousReply != null)
                        {
                            translatedMessage = continuousReply + termVal.ToString() + ">\r";
                            continuousReply = null;
                        }
                        else
                        {
                            translatedMessage = termVal.ToString() + ">\r";
                        }
                    }
                    else if (Convert.ToChar(recievedMessage[4]) == ',') // Continuing string 
                    {
                        //The bytes represent a little-endian integer
                        int contVal = BitConverter.ToInt32(recievedMessage, 0);

                        // The bytes have to be the reverse of the int using the ReverseBytes function and then add the , to the continuous string
                        // Don't terminate the string
                        // Messages don't have to be complete messages, so build the message until terminated
                        if (continuousReply == null)
                            continuousReply = "";
                        continuousReply += contVal.ReverseBytesInt32().ToString() + ",";
                    }
                    break;

                case 6: // Either a boot strings 6 bytes or a 32-bit error (non-boot)
                    if (Convert.ToChar(recievedMessage[0]) == '!') // termination error code
                    {
                        int errorCode = BitConverter.ToInt32(recievedMessage, 1);
                        int errorStatus = errorCode.ReverseBytesInt32();
                        translatedMessage = $"{errorStatus}>\r";
                    }
                    else if (Convert.ToChar(recievedMessage[4]) == '!' && Convert.ToChar(recievedMessage[5]) == '>') // terminated boot string
                    {
                        // we got a termination character indicating the end of a boot string of 6 bytes.
                        int errorCode = BitConverter.ToInt32(recievedMessage, 0);
                        int errorStatus = errorCode.ReverseBytesInt32();
                        translatedMessage = $"{errorStatus}BOOT>\r";
                    }
                    break;

                case 8: // A strings between 0 and 20 chracters inclusively, but packed into the 8 bytes so each byte is a character. We need to build the string and terminate on the > character and CR bytes.
                    bool testTermination = false;
                    foreach (var thisByte in recievedMessage)
                    {
                        var readchar = Convert.ToChar(thisByte);

                        // If strings are broken up between message sets, the setting of continuousReply must be maintained.
                        if (readchar == '>')
                        {
                            testTermination = true;
                            break; // we know we can break out now, since any bytes following are stuffing bytes from the CAN protocol
                        }

                        continuousReply += readchar.ToString();
                    }

                    // This does not check the very last character of the string is \r for unsolicited messages
                    if (testTermination)
                    {
                        translatedMessage = continuousReply + ">\r";
                        continuousReply = null;
                    }
                    else
                        return ""; // we haven't built a whole command string yet (e.g. "1.3"), so keep checking for more bytes!

                    break;

                    // This is not a full set of cases for all possible message lengths (such as 18-24), because we know those cases do not occur. 
            }

            return translatedMessage;
        }
    }
}
