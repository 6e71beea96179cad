/*
 * Defines an exception that carries a ConnectResult code, and a static check run before connecting
 * that throws it when the selected link cannot be used. Serial links pass only if the port is
 * currently listed by the OS. Ethernet links go through a chain of interface checks that ends in a
 * ping of the controller. CAN and simulator links always pass, and an unrecognised channel type
 * fails.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Net.NetworkInformation;
using SyvaZo.Services;
using SyvaZo.Shared;

namespace ZalmeVan.Comms
{
    internal class ConnectException : Exception
    {
        public ConnectResult ConnectResult { get; }

        public ConnectException(ConnectResult connectResult)
        {
            ConnectResult = connectResult;
        }

        public static void ValidateConnectionAvailable(ConnectionData data)
        {
            switch (data.CommChannelType)
            {
                case ChannelType.RS_232:
                    var portNames = SerialPort.GetPortNames();
                    // The port name must be among the OS's current port names, and string equality
                    // is case-sensitive, so "com3" does not match "COM3".
                    if (!portNames.Contains(data.Rs232_PortName))
                        throw new ConnectException(ConnectResult.RequiredConnectionUnavailable);
                    break;
                case ChannelType.Ethernet:
                    ValidateEthernetConnected(data);
                    break;
                case ChannelType.CAN:
                // CAN and simulator links are not checked at all here.
                case ChannelType.Simulator:
                    break;
                default:
                    throw new ConnectException(ConnectResult.RequiredConnectionUnavailable);
            }
        }

        private static void ValidateEthernetConnected(ConnectionData data)
        {
            var lookup = ARPTools.GetInterNetworkEthernetInterfaces(true);
            // A failed interface lookup is reported as the generic unavailable result, which is
            // distinct from an empty interface list.
            if (!string.IsNullOrEmpty(lookup.Error))
            {
                throw new ConnectException(ConnectResult.RequiredConnectionUnavailable);
            }

            if (lookup.Results.Count == 0)
            {
                throw new ConnectException(ConnectResult.NoEthernetInterfaces);
            }

            // This passes if any interface at all is up, whatever its subnet; subnet matching
            // comes after.
            var ethConnected = lookup.Results.Any(x => x.Ipv4Interface.OperationalStatus == OperationalStatus.Up);
            if (!ethConnected)
            {
                throw new ConnectException(ConnectResult.EthernetInterfaceDisconnected);
            }

            // The subnet is the first three octets, for example "172.1.1" with the defaults.
            var subnet = $"{data.ET_IP_1}.{data.ET_IP_2}.{data.ET_IP_3}";

            var matches = lookup.Results.Where(x => x.DoesIpv4SubnetMatch(subnet)).ToList();
            if (ethConnected && matches.Count == 0)
            {
                throw new ConnectException(ConnectResult.EthernetInterfaceMismatch);
            }

            if (matches.Count > 0)
            {
                // Matching interfaces exist but every one of them is down, which gives a different
                // result from having no match at all.
                bool allDisconnected = matches.All(x => x.Ipv4Interface.OperationalStatus != OperationalStatus.Up);
                if (allDisconnected)
                {
                    throw new ConnectException(ConnectResult.EthernetInterfaceDisconnected);
                }
            }

            // With the defaults this pings 172.1.1.101. An octet that does not parse makes
            // IPAddress.Parse throw FormatException, not ConnectException.
            if (!ARPTools.PingAddress(System.Net.IPAddress.Parse($"{subnet}.{data.ET_IP_4}")))
            {
                throw new ConnectException(ConnectResult.RequiredConnectionUnavailable);
            }
        }
    }
}
