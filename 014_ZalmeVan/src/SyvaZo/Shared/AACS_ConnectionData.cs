namespace SyvaZo.Shared
{
    public enum ChannelType
    {
        RS_232 = 0,
        CAN = 1,
        Ethernet = 2,
        Simulator = 3,
    }

    public static class ConnectionDataDefaults
    {
        public const int DCD_ControllerType = -1;
        /// <summary>
        /// Stored as the integer cast of ChannelType.Ethernet, which is 2.
        /// </summary>
        public const int DCD_ChannelType = (int)ChannelType.Ethernet;

        //RS232
        public const int DCD_Rs232_BaudRate = 115200;
        public const int DCD_Rs232_Parity = 0;
        public const int DCD_Rs232_DataBits = 8;
        public const int DCD_Rs232_StopBits = 1;

        //CAN
        public const int DCD_CAN_BaudRate = 1000000;
        public const int DCD_CAN_Channel = 0;
        public const int DCD_CAN_SendAddress = 0x40;//64
        public const int DCD_CAN_ReceiveAddress = 0x41;//65
        public const int DCD_CAN_Delay = 6;

        //ETHERNET
        public const int DCD_ET_Port = 50000;
        /// <summary>
        /// ValidateEthernetConnected joins the first three parts into the subnet, "172.1.1", and
        /// appends the fourth part as the host.
        /// </summary>
        public const int DCD_IP_1 = 172;
        public const int DCD_IP_2 = 1;
        public const int DCD_IP_3 = 1;
        public const int DCD_IP_4 = 101;
    }
}
