/*
 * Holds the settings for one connection over Ethernet, CAN, RS-232, the User1 UDP or RS-232 links
 * or simulation, with a default for each value. Serialize writes the name, the controller type and
 * the active channel's fields, joined by "!@!". Deserialize rebuilds an object by counting those
 * fields, since each channel type writes a different number of them. GetChannelTypeStr and
 * GetChannelKeyStr describe or key the channel, and Clone returns a new object with the same
 * settings.
 */
using SyvaZo.Shared;
using System;
using System.IO.Ports;

namespace SyvaZo.Services
{
    /// <summary>
    /// Holds information regarding comms connection
    /// </summary>
    public class ConnectionData
    {
        public string Name { get; set; } = "New Connection";

        /// <summary>
        /// -1 is the value NameToId returns for an unknown name, so a new object names no product
        /// until this is set.
        /// </summary>
        public int ControllerType { get; set; } = ConnectionDataDefaults.DCD_ControllerType;

        /// <summary>
        /// Channel type
        /// </summary>
        public ChannelType CommChannelType { get; set; } = ChannelType.Ethernet;

        public bool IsUser1 => CommChannelType == ChannelType.User1UDP || CommChannelType == ChannelType.User1RS232;

        /// <summary>
        /// RS-232 port name
        /// </summary>
        public string Rs232_PortName { get; set; } = "COM4";

        /// <summary>
        /// RS-232 baud rate
        /// </summary>
        public int Rs232_BaudRate { get; set; } = ConnectionDataDefaults.DCD_Rs232_BaudRate;

        /// <summary>
        /// RS-232 stop bits
        /// </summary>
        public StopBits Rs232_StopBit { get; set; } = StopBits.One;

        /// <summary>
        /// Serialize does not write this value, and Deserialize sets it to 8 for RS-232.
        /// </summary>
        public int Rs232_DataBits { get; set; } = ConnectionDataDefaults.DCD_Rs232_DataBits;

        /// <summary>
        /// RS-232 parity
        /// </summary>
        public Parity Rs232_Parity { get; set; }

        /// <summary>
        /// RS-232 cable type
        /// </summary>
        public int Rs232_CableType { get; set; }

        /// <summary>
        /// CAN baud rate
        /// </summary>
        public int CAN_BaudRate { get; set; } = ConnectionDataDefaults.DCD_CAN_BaudRate;

        /// <summary>
        /// CAN send address
        /// </summary>
        public int CAN_SendAddress { get; set; } = ConnectionDataDefaults.DCD_CAN_SendAddress;

        /// <summary>
        /// CAN receive address
        /// </summary>
        public int CAN_ReceiveAddress { get; set; } = ConnectionDataDefaults.DCD_CAN_ReceiveAddress;

        /// <summary>
        /// Anti-stall delay on a CAN-bus with >2 controllers
        /// </summary>
        public int CAN_Delay { get; set; } = ConnectionDataDefaults.DCD_CAN_Delay;

        /// <summary>
        /// CAN channel number
        /// </summary>
        public int CAN_Channel { get; set; }

        /// <summary>
        /// Ethernet port
        /// </summary>
        public int ET_Port { get; set; } = ConnectionDataDefaults.DCD_ET_Port;

        /// <summary>
        /// Computed on each read rather than stored: the default port 50000 gives 50010, and
        /// changing ET_Port moves it too.
        /// </summary>
        public int ET_Push_Port => ET_Port + 10;

        /// <summary>
        /// Ethernet first byte
        /// </summary>
        public int ET_IP_1 { get; set; } = ConnectionDataDefaults.DCD_IP_1;

        /// <summary>
        /// Ethernet second byte
        /// </summary>
        public int ET_IP_2 { get; set; } = ConnectionDataDefaults.DCD_IP_2;

        /// <summary>
        /// Ethernet third byte
        /// </summary>
        public int ET_IP_3 { get; set; } = ConnectionDataDefaults.DCD_IP_3;

        /// <summary>
        /// Ethernet fourth byte
        /// </summary>
        public int ET_IP_4 { get; set; } = ConnectionDataDefaults.DCD_IP_4;

        /// <summary>
        /// Returns the IP xxx.xxx.xxx.xxx as string
        /// </summary>
        public string ET_IP_Str
        {
            get
            {
                return String.Format("{0}.{1}.{2}.{3}", ET_IP_1, ET_IP_2, ET_IP_3, ET_IP_4);
            }
        }

        /// <summary>
        /// Field separator for the serialized text. A Name containing it would split into extra
        /// fields and change the field count that Deserialize relies on.
        /// </summary>
        const string ConnDataSeparator = "!@!";

        /// <summary>
        /// Matches the ET_IP_1..4 defaults. The subnet form "172.1.1" is the three-octet prefix
        /// that GetSubnetActiveIPs and the subnet checks in ARPTools take.
        /// </summary>
        public static string ET_IP_Default => String.Format("{0}.{1}.{2}.{3}", ConnectionDataDefaults.DCD_IP_1, ConnectionDataDefaults.DCD_IP_2, ConnectionDataDefaults.DCD_IP_3, ConnectionDataDefaults.DCD_IP_4);

        public static string ET_IP_DefaultSubnet => String.Format("{0}.{1}.{2}", ConnectionDataDefaults.DCD_IP_1, ConnectionDataDefaults.DCD_IP_2, ConnectionDataDefaults.DCD_IP_3);

        /// <summary>
        /// True for AGM800 drives
        /// </summary>
        public bool IsAGM800
        {
            get { return ProductTypes.IsAGM800(ControllerType); }
        }

        /// <summary>
        /// True for EtherCAT drives
        /// </summary>
        public bool IsEC
        {
            get { return ProductTypes.IsEtherCAT(ControllerType); }
        }

        public string Serialize()
        {
            var res = String.Format("{0}{1}{2}{3}", Name, ConnDataSeparator, ControllerType, ConnDataSeparator);
            switch (CommChannelType)
            {
                case ChannelType.Simulator:
                    // Gives three fields in all, the count Deserialize reads as Simulator; the
                    // word itself is never checked.
                    res += "Simulator";
                    break;
                case ChannelType.CAN:
                    // Gives seven fields: name, type, baud rate, channel, send address, receive
                    // address and delay.
                    res += String.Format("{0}{1}", CAN_BaudRate, ConnDataSeparator)
                        + String.Format("{0}{1}", CAN_Channel, ConnDataSeparator)
                        + String.Format("{0}{1}", CAN_SendAddress, ConnDataSeparator)
                        + String.Format("{0}{1}", CAN_ReceiveAddress, ConnDataSeparator)
                        + String.Format("{0}", CAN_Delay);
                    break;
                case ChannelType.RS_232:
                    // Gives five fields: name, type, port, baud rate and parity name. Data bits,
                    // stop bits and cable type are not written.
                    res += Rs232_PortName + ConnDataSeparator
                        + String.Format("{0}{1}", Rs232_BaudRate, ConnDataSeparator)
                        + String.Format("{0}", Rs232_Parity);
                    break;
                case ChannelType.Ethernet:
                    // Gives four fields, the last being the dotted IP text.
                    res += String.Format("{0}{1}", ET_Port, ConnDataSeparator)
                        + ET_IP_Str;
                    break;
                case ChannelType.User1UDP:
                    // Gives six fields: Ethernet's four and two fillers that keep the count apart.
                    res += String.Format("{0}{1}{2}{1}DUMMY1{1}DUMMY2", ET_Port, ConnDataSeparator, ET_IP_Str);
                    break;
                case ChannelType.User1RS232:
                    // Gives eight fields: RS-232's five and three fillers that keep the count apart.
                    res += String.Format("{0}{1}{2}{1}{3}{1}DUMMY1{1}DUMMY2{1}DUMMY3", Rs232_PortName, ConnDataSeparator, Rs232_BaudRate, Rs232_Parity);
                    break;
                default:
                    // Reached only for a CommChannelType value outside the six members handled
                    // above.
                    throw new Exception(String.Format("Invalid CommChannelType: {0}", CommChannelType));
            }
            return res;
        }

        static readonly string[] _ConnDataSeparatorArr = new string[] { ConnDataSeparator };
        public static ConnectionData Deserialize(string serialized)
        {
            // Empty entries are kept, so an empty Name stays in the first field. Text with fewer
            // than two fields throws IndexOutOfRangeException, and a non-numeric controller type
            // throws FormatException.
            var parts = serialized.Split(_ConnDataSeparatorArr, StringSplitOptions.None);

            var res = new ConnectionData()
            {
                Name = parts[0],
                ControllerType = Int32.Parse(parts[1])
            };

            // The field count alone selects the channel type: 3, 4, 5, 6, 7 or 8. Any other count
            // throws FormatException.
            switch (parts.Length)
            {
                case 3: // Simulator
                    res.CommChannelType = ChannelType.Simulator;
                    break;

                case 7: // CAN
                    res.CommChannelType = ChannelType.CAN;
                    res.CAN_BaudRate = Int32.Parse(parts[2]);
                    res.CAN_Channel = Int32.Parse(parts[3]);
                    res.CAN_SendAddress = Int32.Parse(parts[4]);
                    res.CAN_ReceiveAddress = Int32.Parse(parts[5]);
                    res.CAN_Delay = Int32.Parse(parts[6]);
                    break;

                case 5: // COM
                    res.CommChannelType = ChannelType.RS_232;
                    res.Rs232_PortName = parts[2];
                    res.Rs232_BaudRate = Int32.Parse(parts[3]);
                    // Parity is read from parts[4]. Data bits and stop bits are not saved, so
                    // they come back as 8 data bits and one stop bit.
                    res.Rs232_Parity = (Parity)Enum.Parse(typeof(Parity), parts[4]);
                    res.Rs232_DataBits = 8;
                    res.Rs232_StopBit = StopBits.One;
                    break;

                case 8: // User1 COM
                    res.CommChannelType = ChannelType.User1RS232;
                    res.Rs232_PortName = parts[2];
                    res.Rs232_BaudRate = Int32.Parse(parts[3]);
                    res.Rs232_Parity = (Parity)Enum.Parse(typeof(Parity), parts[4]);
                    res.Rs232_DataBits = 8;
                    res.Rs232_StopBit = StopBits.One;
                    break;

                case 4: // Ethernet
                case 6: // User1 UDP
                    res.CommChannelType = parts.Length == 4 ? ChannelType.Ethernet : ChannelType.User1UDP;
                    res.ET_Port = Int32.Parse(parts[2]);
                    // The IP needs four dot-separated numbers. Fewer throw
                    // IndexOutOfRangeException, and any beyond the fourth are ignored.
                    var ipParts = parts[3].Split(new char[] { '.' });
                    res.ET_IP_1 = Int32.Parse(ipParts[0]);
                    res.ET_IP_2 = Int32.Parse(ipParts[1]);
                    res.ET_IP_3 = Int32.Parse(ipParts[2]);
                    res.ET_IP_4 = Int32.Parse(ipParts[3]);
                    break;

                default:
                    throw new FormatException("Failed parsing SocketMessageData: " + serialized);
            }
            return res;
        }

        public string GetChannelTypeStr()
        {
            switch (CommChannelType)
            {
                case ChannelType.Simulator:
                    return "Simulator";
                case ChannelType.CAN:
                    return String.Format("{0} ({1})",
                        CommChannelType, CAN_SendAddress);
                case ChannelType.RS_232:
                    return String.Format("{0} ({1})",
                        CommChannelType, Rs232_PortName);
                case ChannelType.Ethernet:
                    return String.Format("{0} ({1})",
                        CommChannelType, ET_IP_Str);
                case ChannelType.User1UDP:
                    return String.Format("{0} (UDP: {1})", CommChannelType, ET_IP_Str);
                case ChannelType.User1RS232:
                    return String.Format("{0} (User1: {1})", CommChannelType, Rs232_PortName);
                default:
                    throw new ArgumentException(String.Format("invalid type! {0}", CommChannelType));
            }
        }

        public string GetChannelKeyStr()
        {
            switch (CommChannelType)
            {
                case ChannelType.Simulator:
                    return "Simulator";
                case ChannelType.CAN:
                    return String.Format("CAN_{0}", CAN_SendAddress);
                case ChannelType.RS_232:
                    return Rs232_PortName;
                case ChannelType.Ethernet:
                    return ET_IP_Str;
                case ChannelType.User1UDP:
                    return "User1_UDP_" + ET_IP_Str;
                case ChannelType.User1RS232:
                    return "User1_RS232_" + Rs232_PortName;
                default:
                    throw new ArgumentException(String.Format("invalid type! {0}", CommChannelType));
            }
        }

        public ConnectionData Clone()
        {
            // Every settings property, Rs232_CableType included, is copied.
            return new ConnectionData()
            {
                CAN_BaudRate = this.CAN_BaudRate,
                CAN_Channel = this.CAN_Channel,
                CAN_Delay = this.CAN_Delay,
                CAN_ReceiveAddress = this.CAN_ReceiveAddress,
                CAN_SendAddress = this.CAN_SendAddress,
                CommChannelType = this.CommChannelType,
                ControllerType = this.ControllerType,
                ET_IP_1 = this.ET_IP_1,
                ET_IP_2 = this.ET_IP_2,
                ET_IP_3 = this.ET_IP_3,
                ET_IP_4 = this.ET_IP_4,
                ET_Port = this.ET_Port,
                Name = this.Name,
                Rs232_BaudRate = this.Rs232_BaudRate,
                Rs232_DataBits = this.Rs232_DataBits,
                Rs232_PortName = this.Rs232_PortName,
                Rs232_Parity = this.Rs232_Parity,
                Rs232_StopBit = this.Rs232_StopBit,
                Rs232_CableType = this.Rs232_CableType,
            };
        }
    }
}
