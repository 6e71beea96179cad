/*
 * Holds default connection settings for the Ethernet, RS-232 and CAN channels, as plain ints.
 */
namespace SyvaZo.Shared
{
    public static class ConnectionDataDefaults
    {
        public const int DCD_ControllerType = -1;
        /// <summary>
        /// Stored as the int value of ChannelType.Ethernet, which is 2, so it follows the enum.
        /// </summary>
        public const int DCD_ChannelType = (int)ChannelType.Ethernet;
        public const int DCD_Rs232_BaudRate = 115200;
        public const int DCD_Rs232_Parity = 0;
        public const int DCD_Rs232_DataBits = 8;
        public const int DCD_Rs232_StopBits = 1;
        public const int DCD_CAN_BaudRate = 1000000;
        public const int DCD_CAN_Channel = 0;  //Kvaser Channel 0
        public const int DCD_CAN_SendAddress = 0x40;
        public const int DCD_CAN_ReceiveAddress = 0x41;
        public const int DCD_CAN_Delay = 6;
        public const int DCD_ET_Port = 50000;
        /// <summary>
        /// The four octets of the IPv4 address are kept as separate ints, in dotted-decimal order
        /// from 1 to 4.
        /// </summary>
        public const int DCD_IP_1 = 172;
        public const int DCD_IP_2 = 1;
        public const int DCD_IP_3 = 1;
        public const int DCD_IP_4 = 101;
    }
}
