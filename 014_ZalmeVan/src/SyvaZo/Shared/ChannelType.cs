/*
 * Numbers the communication channels; Ethernet is the default channel.
 */
namespace SyvaZo.Shared
{
    public enum ChannelType
    {
        RS_232 = 0,
        CAN = 1,
        Ethernet = 2,
        Simulator = 3,
        User1UDP = 4,
        User1RS232 = 5
    }
}
