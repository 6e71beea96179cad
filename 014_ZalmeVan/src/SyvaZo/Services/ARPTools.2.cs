/*
 * Finds Ethernet adapters that have IPv4 addresses, checks by string prefix whether any of them
 * sits on a given subnet, and probes hosts for presence. GetInterNetworkEthernetInterfaces builds
 * the EthernetLookupResults that the subnet checks and the mismatch message then read.
 * GetSubnetActiveIPs sweeps a three-octet subnet by calling PingAddress for hosts 1 to 254 on
 * separate threads. PingAddress sends an ARP request through iphlpapi.dll and falls back to an
 * ICMP ping when that library can't be loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace SyvaZo.Services
{
    public static class ARPTools
    {
        private static bool IsOnSubnet(IPAddress ip, string subnet)
        {
            var text = ip.ToString();
            var prefix = subnet.Length == 0 || subnet.EndsWith(".") ? subnet : subnet + ".";
            return text.StartsWith(prefix) || text == subnet;
        }

        public class LookupResult
        {
            public NetworkInterface Ipv4Interface { get; }

            public List<IPAddress> Ipv4IPs { get; } = new List<IPAddress>();

            public LookupResult(NetworkInterface ipv4Interface)
            {
                Ipv4Interface = ipv4Interface;
            }

            /// <summary>
            /// Returns false both when no address matches and when the check throws, such as for a
            /// null subnet.
            /// </summary>
            public bool DoesIpv4SubnetMatch(string subnet)
            {
                try
                {
                    return Ipv4IPs.Any(d => IsOnSubnet(d, subnet));
                }
                catch
                {
                    return false;
                }
            }
        }

        public class EthernetLookupResults
        {
            public bool IsSubnetSetOnAny(string subnet)
            {
                try
                {
                    return Results.Any(d => d.Ipv4IPs.Any(ip => IsOnSubnet(ip, subnet)));
                }
                catch (Exception)
                {
                    return false;
                }
            }

            public string GetSubnetMismatchString(string requiredSubnet)
            {
                // Only the first listed adapter and its first IPv4 address are named, with "NA"
                // used when either is missing.
                var name = Results.Count > 0 ? Results[0].Ipv4Interface.Name : "NA";
                var ip = Results.Count > 0 && Results[0].Ipv4IPs.Count > 0 ? Results[0].Ipv4IPs[0].ToString() : "NA";

                return $"The required subnet mask '{requiredSubnet}' isn't set on any Ethernet adapter." +
                    $"\nAttempt setting it automatically on adapter '{name}', currently set to '{ip}'?" +
                    "\n\n(NOTE: Elevated privileges may be requested!)";
            }

            /// <summary>
            /// Holds the message of an exception raised during the lookup; Results then keeps
            /// whatever rows were added before the failure.
            /// </summary>
            public string Error { get; set; } = "";

            public List<LookupResult> Results { get; private set; } = new List<LookupResult>();
        }

        public static EthernetLookupResults GetInterNetworkEthernetInterfaces()
        {
            var ret = new EthernetLookupResults();

            try
            {
                // Adapters whose description contains "Bluetooth" are dropped even when reported
                // as Ethernet.
                var eInterfaces = NetworkInterface.GetAllNetworkInterfaces()
                .Where(d => d.NetworkInterfaceType == NetworkInterfaceType.Ethernet && !d.Description.Contains("Bluetooth")).ToList();

                foreach (var d in eInterfaces)
                {
                    LookupResult lrow = null;

                    foreach (var addr in d.GetIPProperties().UnicastAddresses)
                    {
                        if (addr.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            // it's IPv4 connection
                            if (lrow == null)
                            {
                                // The row is created on the first IPv4 address, so adapters with
                                // no IPv4 address never appear in Results.
                                lrow = new LookupResult(d);
                                ret.Results.Add(lrow);
                            }

                            lrow.Ipv4IPs.Add(addr.Address);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ret.Error = e.Message;
            }

            return ret;
        }

        public static List<IPAddress> GetSubnetActiveIPs(string DeviceSubnet)
        {
            var foundAddresses = new List<IPAddress>();
            var threads = new List<System.Threading.Thread>();

            // One thread per host number 1 to 254; DeviceSubnet must be three octets such as
            // "172.1.1" for the text to parse as an address.
            for (int i = 1; i < 255; i++)
                threads.Add(new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(o =>
                {
                    var testIp = IPAddress.Parse($"{DeviceSubnet}.{o}");

                    if (PingAddress(testIp))
                        lock (foundAddresses)
                            foundAddresses.Add(testIp);
                })));

            // Starts are spaced 50 ms apart, so launching all 254 threads takes at least about
            // 12.7 seconds, and the Join loop then waits for every probe. Hits are added under a
            // lock in completion order, not numeric order.
            int c = 1;
            foreach (var t in threads)
            {
                t.Start(c++);
                System.Threading.Thread.Sleep(50);
            }

            foreach (var t in threads)
                t.Join();

            return foundAddresses;
        }

        //*** Ping address ***
        [System.Runtime.InteropServices.DllImport("iphlpapi.dll", ExactSpelling = true)]
        private static extern int SendARP(uint DestIP, uint SrcIP, byte[] pMacAddr, ref int PhyAddrLen);

        public static bool PingAddress(string deviceIP)
        {
            return PingAddress(IPAddress.Parse(deviceIP));
        }

        public static bool PingAddress(IPAddress deviceIP)
        {
            try
            {
                var macAddr = new byte[6];
                int macAddrLen = macAddr.Length;

                // The target host IP address as int
                uint iIP = BitConverter.ToUInt32(deviceIP.GetAddressBytes(), 0);

                // ToUInt32 keeps the address bytes in their network order in memory. A zero return
                // from SendARP counts as reachable; the MAC written into macAddr is not used.
                return SendARP(iIP, 0, macAddr, ref macAddrLen) == 0;
            }
            catch (DllNotFoundException)
            {
                // Reached when iphlpapi.dll can't be loaded; Ping.Send then uses its default
                // timeout.
                using (var pinger = new Ping())
                    return pinger.Send(deviceIP).Status == IPStatus.Success;
            }
        }
    }
}
