/*
 * Holds the settings of one controller connection (simulator, Ethernet, CAN, RS-232 or one of the
 * two User1 channels) and turns them into a single "!@!"-separated string and back. Serialize
 * writes Name and ControllerType followed by the fields of the current channel type. Deserialize
 * has no type tag to read and picks the channel type from the number of fields, so each type must
 * keep a distinct count. GetChannelTypeStr and GetChannelKeyStr derive display and key strings
 * from the same type, and Clone copies every settable property.
 */
using SyvaZo.Shared;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Security.AccessControl;
using System.Security.Principal;

namespace SyvaZo.Services
{
    public class ConnectionData
    {
        private const string ConnDataSeparator = "!@!";
        /// <summary>
        /// String.Split needs the separator as an array to split on a multi-character string.
        /// </summary>
        private static readonly string[] _ConnDataSeparatorArr = new string[] { ConnDataSeparator };

        public string Name { get; set; } = "New Connection";

        public int ControllerType { get; set; } = -1;

        /// <summary>
        /// True for exactly the two User1 channel types; it is derived from CommChannelType, so
        /// Clone needs no copy of it.
        /// </summary>
        public bool IsUser1 => CommChannelType == ChannelType.User1UDP || CommChannelType == ChannelType.User1RS232;

        public ChannelType CommChannelType { get; set; } = ChannelType.Ethernet;

        public System.IO.Ports.Parity Rs232_Parity { get; set; }

        public string Rs232_PortName { get; set; } = "COM4";

        public int Rs232_BaudRate { get; set; } = 115_200;

        public System.IO.Ports.StopBits Rs232_StopBit { get; set; } = System.IO.Ports.StopBits.One;

        public int Rs232_DataBits { get; set; } = 8;

        public int Rs232_CableType { get; set; } //0 = Standard; 1 = AG300 Cable; 2 = AG300 Cable (R),3=NdriveC Cable. *Only for controller AGD200/AGC300+ (that use RS-232)

        public int CAN_BaudRate { get; set; } = 1_000_000;

        public int CAN_SendAddress { get; set; } = 0b01000000;

        public int CAN_ReceiveAddress { get; set; } = 0b01000001;

        public int CAN_Channel { get; set; }

        public int CAN_Delay { get; set; } = 6;

        public int ET_Port { get; set; } = 50_000;

        public int ET_IP_1 { get; set; } = 172;

        public int ET_IP_2 { get; set; } = 1;

        public int ET_IP_3 { get; set; } = 1;

        public int ET_IP_4 { get; set; } = 0b01100101;

        public string ET_IP_Str => $"{ET_IP_1}.{ET_IP_2}.{ET_IP_3}.{ET_IP_4}";

        public static string ET_IP_Default => $"{172}.{1}.{1}.{0b01100101}";

        public static string ET_IP_DefaultSubnet => $"{172}.{1}.{1}";

        public string Serialize()
        {
            var common = $"{Name}{ConnDataSeparator}{ControllerType}{ConnDataSeparator}";

            // Field counts after splitting are Simulator 3, Ethernet 4, RS_232 5, User1UDP 6, CAN
            // 7 and User1RS232 8. The fixed DUMMY fields raise the User1 counts so they differ
            // from Ethernet and RS_232.
            switch (CommChannelType)
            {
                case ChannelType.Simulator:
                    return common + "Simulator";

                case ChannelType.User1UDP:
                    return common + $"{ET_Port}{ConnDataSeparator}" +
                        $"{ET_IP_Str}{ConnDataSeparator}" +
                        $"{"DUMMY1"}{ConnDataSeparator}" +
                        $"{"DUMMY2"}";

                case ChannelType.CAN:
                    return common + $"{CAN_BaudRate}{ConnDataSeparator}" +
                        $"{CAN_Channel}{ConnDataSeparator}" +
                        $"{CAN_SendAddress}{ConnDataSeparator}" +
                        $"{CAN_ReceiveAddress}{ConnDataSeparator}" +
                        $"{CAN_Delay}";

                // Parity is written by its enum name, and data bits, stop bits and cable type are
                // not written at all.
                case ChannelType.RS_232:
                    return common + $"{Rs232_PortName}{ConnDataSeparator}" +
                        $"{Rs232_BaudRate}{ConnDataSeparator}" +
                        $"{Rs232_Parity}";

                case ChannelType.User1RS232:
                    return common + $"{Rs232_PortName}{ConnDataSeparator}" +
                        $"{Rs232_BaudRate}{ConnDataSeparator}" +
                        $"{Rs232_Parity}{ConnDataSeparator}" +
                        $"{"DUMMY1"}{ConnDataSeparator}" +
                        $"{"DUMMY2"}{ConnDataSeparator}" +
                        $"{"DUMMY3"}";

                case ChannelType.Ethernet:
                    return common + $"{ET_Port}{ConnDataSeparator}" +
                        $"{ET_IP_Str}";
            }

            // Reached for any channel type not listed above, instead of returning a partial
            // string.
            throw new Exception($"Invalid CommChannelType: {CommChannelType}");
        }

        public static ConnectionData Deserialize(string serialized)
        {
            // Empty entries are kept, so an empty Name or any field equal to "" keeps its place;
            // a Name containing "!@!" shifts the count and changes the detected type.
            var sp = serialized.Split(_ConnDataSeparatorArr, StringSplitOptions.None);

            // int.Parse throws if the second field isn't an integer, and text with no separator
            // fails on sp[1] with IndexOutOfRangeException.
            var cd = new ConnectionData
            {
                Name = sp[0],
                ControllerType = int.Parse(sp[1])
            };

            switch (sp.Length)
            {
                case 3:
                    {
                        cd.CommChannelType = ChannelType.Simulator;
                        return cd;
                    }

                case 6:
                    {
                        cd.CommChannelType = ChannelType.User1UDP;
                        cd.ET_Port = Int32.Parse(sp[2]);

                        // The address is split into four numbers with no range check: fewer than
                        // four parts throws, and extra parts are ignored.
                        var ip = sp[3].Split(new char[] { '.' });
                        cd.ET_IP_1 = Int32.Parse(ip[0]);
                        cd.ET_IP_2 = Int32.Parse(ip[1]);
                        cd.ET_IP_3 = Int32.Parse(ip[2]);
                        cd.ET_IP_4 = Int32.Parse(ip[3]);
                        return cd;
                    }

                case 7:
                    {
                        cd.CommChannelType = ChannelType.CAN;
                        cd.CAN_BaudRate = Int32.Parse(sp[2]);
                        cd.CAN_Channel = Int32.Parse(sp[3]);
                        cd.CAN_SendAddress = Int32.Parse(sp[4]);
                        cd.CAN_ReceiveAddress = Int32.Parse(sp[5]);
                        cd.CAN_Delay = Int32.Parse(sp[6]);
                        return cd;
                    }

                case 5:
                    {
                        cd.CommChannelType = ChannelType.RS_232;
                        cd.Rs232_PortName = sp[2];
                        cd.Rs232_BaudRate = Int32.Parse(sp[3]);
                        // The parity field is read back from its stored name.
                        cd.Rs232_Parity = (Parity)Enum.Parse(typeof(Parity), sp[4]);
                        // Data bits and stop bits are reset to the defaults because they aren't
                        // stored, and Rs232_CableType keeps its default of 0.
                        cd.Rs232_DataBits = 8;
                        cd.Rs232_StopBit = StopBits.One;
                        return cd;
                    }

                case 8:
                    {
                        cd.CommChannelType = ChannelType.User1RS232;
                        cd.Rs232_PortName = sp[2];
                        cd.Rs232_BaudRate = Int32.Parse(sp[3]);
                        // The three DUMMY fields in sp[5] to sp[7] are not read.
                        cd.Rs232_Parity = (Parity)Enum.Parse(typeof(Parity), sp[4]);
                        cd.Rs232_DataBits = 8;
                        cd.Rs232_StopBit = StopBits.One;
                        return cd;
                    }

                case 4:
                    {
                        cd.CommChannelType = ChannelType.Ethernet;
                        cd.ET_Port = Int32.Parse(sp[2]);

                        var ip = sp[3].Split(new char[] { '.' });
                        cd.ET_IP_1 = Int32.Parse(ip[0]);
                        cd.ET_IP_2 = Int32.Parse(ip[1]);
                        cd.ET_IP_3 = Int32.Parse(ip[2]);
                        cd.ET_IP_4 = Int32.Parse(ip[3]);
                        return cd;
                    }
            }

            // Any count not handled above, such as 2 or more than 8, ends here.
            throw new FormatException("Failed parsing SocketMessageData: " + serialized);
        }

        public string GetChannelTypeStr()
        {
            switch (CommChannelType)
            {
                case ChannelType.Simulator:
                    return "Simulator";

                case ChannelType.User1UDP:
                    return $"{CommChannelType} (UDP: {ET_IP_Str})";

                case ChannelType.CAN:
                    return $"{CommChannelType} ({CAN_SendAddress})";

                case ChannelType.RS_232:
                    return $"{CommChannelType} ({Rs232_PortName})";

                case ChannelType.User1RS232:
                    return $"{CommChannelType} (User1: {Rs232_PortName})";

                case ChannelType.Ethernet:
                    return $"{CommChannelType} ({ET_IP_Str})";
            }

            throw new System.ArgumentException($"invalid type! {CommChannelType}");
        }

        /// <summary>
        /// The key uses only the addressing detail. Two Ethernet entries differing only in Name or
        /// ET_Port get the same key, as do two CAN entries with the same send address.
        /// </summary>
        public string GetChannelKeyStr()
        {
            switch (CommChannelType)
            {
                case ChannelType.Simulator:
                    return "Simulator";

                case ChannelType.User1UDP:
                    return "User1_UDP_" + ET_IP_Str;

                case ChannelType.CAN:
                    return $"CAN_{CAN_SendAddress}";

                case ChannelType.RS_232:
                    return $"{Rs232_PortName}";

                case ChannelType.User1RS232:
                    return "User1_RS232_" + $"{Rs232_PortName}";

                case ChannelType.Ethernet:
                    return $"{ET_IP_Str}";
            }

            throw new System.ArgumentException($"invalid type! {CommChannelType}");
        }

        /// <summary>
        /// Copies every settable property into a new instance, so later changes to the copy leave
        /// the original unchanged.
        /// </summary>
        public ConnectionData Clone()
        {
            return new ConnectionData
            {
                CAN_BaudRate = CAN_BaudRate,
                CAN_Channel = CAN_Channel,
                CAN_Delay = CAN_Delay,
                CAN_ReceiveAddress = CAN_ReceiveAddress,
                CAN_SendAddress = CAN_SendAddress,
                CommChannelType = CommChannelType,
                ControllerType = ControllerType,
                ET_IP_1 = ET_IP_1,
                ET_IP_2 = ET_IP_2,
                ET_IP_3 = ET_IP_3,
                ET_IP_4 = ET_IP_4,
                ET_Port = ET_Port,
                Name = Name,
                Rs232_BaudRate = Rs232_BaudRate,
                Rs232_CableType = Rs232_CableType,
                Rs232_DataBits = Rs232_DataBits,
                Rs232_PortName = Rs232_PortName,
                Rs232_Parity = Rs232_Parity,
                Rs232_StopBit = Rs232_StopBit
            };
        }
    }
}
