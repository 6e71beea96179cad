/*
 * Round-trips ConnectionData through Serialize and Deserialize. It checks that the channel type,
 * the channel key string, the controller type, an empty name and the RS-232 parity all come back
 * unchanged.
 */
using SyvaZo.Services;
using SyvaZo.Shared;
using Xunit;

namespace Tests.CommServer
{
    public class ConnectionDataTests
    {
        /// <summary>The server learns the channel type from the field count alone.</summary>
        [Theory]
        [InlineData(ChannelType.Simulator, "Simulator")]
        [InlineData(ChannelType.Ethernet, "10.0.0.7")]
        [InlineData(ChannelType.RS_232, "COM3")]
        [InlineData(ChannelType.CAN, "CAN_64")]
        [InlineData(ChannelType.User1UDP, "User1_UDP_10.0.0.7")]
        [InlineData(ChannelType.User1RS232, "User1_RS232_COM3")]
        public void Serialized_KeepsChannelTypeAndKey(ChannelType type, string key)
        {
            var cd = new ConnectionData { Name = "c", ControllerType = 11, CommChannelType = type, ET_IP_1 = 10, ET_IP_2 = 0, ET_IP_3 = 0, ET_IP_4 = 7, Rs232_PortName = "COM3" };

            // Deserialize is static and builds a new object, so the assertions read only what
            // survived the serialized string.
            var back = ConnectionData.Deserialize(cd.Serialize());

            Assert.Equal(type, back.CommChannelType);
            Assert.Equal(key, back.GetChannelKeyStr());
            Assert.Equal(11, back.ControllerType);
        }

        /// <summary>An empty name keeps its field, and the saved RS-232 parity comes back.</summary>
        [Fact]
        public void Serialized_KeepsAnEmptyNameAndTheParity()
        {
            var ethernet = new ConnectionData { Name = "", ControllerType = 11, CommChannelType = ChannelType.Ethernet, ET_IP_1 = 10, ET_IP_2 = 0, ET_IP_3 = 0, ET_IP_4 = 7 };
            Assert.Equal("10.0.0.7", ConnectionData.Deserialize(ethernet.Serialize()).GetChannelKeyStr());

            // Parity is set only here; the theory cases leave it at its default value.
            var rs232 = new ConnectionData { Name = "c", ControllerType = 11, CommChannelType = ChannelType.RS_232, Rs232_PortName = "COM3", Rs232_Parity = System.IO.Ports.Parity.Even };
            Assert.Equal(System.IO.Ports.Parity.Even, ConnectionData.Deserialize(rs232.Serialize()).Rs232_Parity);
        }
    }
}
