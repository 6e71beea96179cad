/*
 * Finds local Ethernet adapters that have IPv4 addresses and checks which hosts in a three-octet
 * address range answer. GetInterNetworkEthernetInterfaces collects adapters into an
 * EthernetLookupResults object. Its methods then test whether a wanted address prefix is set on
 * any adapter, or build a prompt text when it is not. PingAddress probes one host with a Windows
 * ARP request and falls back to an ICMP ping when the native library cannot be loaded.
 * GetSubnetActiveIPs runs that probe on one thread per host address.
 */
using System;
using System.Net;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace SyvaZo.Services
{
    /// <summary>
    /// Convenience ARP tools
    /// </summary>
    public static class ARPTools
    {
        /// <summary>
        /// SendARP from the Windows IP Helper library resolves an IPv4 address to a hardware
        /// address on the local network and returns 0 on success. PhyAddrLen passes the buffer size
        /// in and the resolved address length out.
        /// </summary>
        [DllImport("iphlpapi.dll", ExactSpelling = true)]
        static extern int SendARP(uint DestIP, uint SrcIP, byte[] pMacAddr, ref int PhyAddrLen);

        /// <summary>
        /// Convenience method to obtain the names of Cynevex enabled interfaces
        /// </summary>
        public static EthernetLookupResults GetInterNetworkEthernetInterfaces(bool preferredOnly)
        {
            // The result object is always returned. On failure, Error holds the exception message
            // and Results keeps whatever adapters were added before the exception.
            var parseRes = new EthernetLookupResults();
            try
            {
                // Keeps only adapters reported as Ethernet and drops those whose description
                // contains "Bluetooth", matched with exact casing.
                var interfaces = NetworkInterface
                    .GetAllNetworkInterfaces()
                    .Where((d) => d.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    .Where((d) => !d.Description.Contains("Bluetooth"))
                    .ToList();

                foreach (var netIfc in interfaces)
                {
                    // Create a result object only if InterNetwork-enabled
                    LookupResult lookupResult = null;

                    // Search its IPv4 unicast addresses if InterNetwork-enabled
                    foreach (var ipInfo in netIfc.GetIPProperties().UnicastAddresses)
                    {
                        // Only IPv4 addresses count, so an adapter that has only IPv6 addresses
                        // never gets a LookupResult.
                        if (ipInfo.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            // If it should be the preferred interface, is it?
                            if (!preferredOnly || (ipInfo.DuplicateAddressDetectionState == DuplicateAddressDetectionState.Preferred))
                            {
                                // The entry is created on the first qualifying address, so each
                                // adapter appears once in Results however many IPv4 addresses it
                                // has. Adapters with none are left out. With preferredOnly set,
                                // only addresses whose duplicate-address check ended in the
                                // Preferred state qualify.
                                if (lookupResult == null)
                                {
                                    lookupResult = new LookupResult(netIfc);
                                    parseRes.Results.Add(lookupResult);
                                }

                                // Couple this interface with its found ipv4 IP
                                lookupResult.Ipv4IPs.Add(ipInfo.Address);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                parseRes.Error = ex.Message;
            }

            return parseRes;
        }

        /// <summary>
        ///  Detects active Cynevex device working on the specific subnet (a.b.c)
        /// </summary>
        public static List<IPAddress> GetSubnetActiveIPs(string DeviceSubnet)
        {
            //This will contain a list of working IP's on the specific subnet
            List<IPAddress> foundAddresses = new List<IPAddress>();
            List<Thread> threads = new List<Thread>();

            // Loop through all 256 IP's
            for (int i = 0; i <= 255; i++)
            {
                // Initialize our new thread, with our desired code to execute
                threads.Add(new Thread(new ParameterizedThreadStart((object ip) =>
                {
                    // Set up the value for this thread
                    var address = IPAddress.Parse(String.Format("{0}.{1}", DeviceSubnet, ip));

                    // Ping the device by using the IP address
                    var isActive = PingAddress(address);
                    // Threads add to the shared list at the same time, so each add takes the lock.
                    // Addresses end up in the order hosts replied, not in numeric order.
                    if (isActive)
                    {
                        lock (foundAddresses)
                        {
                            foundAddresses.Add(address);
                        }
                    }
                })));
            }

            // Each thread gets its octet through Start's argument rather than the loop variable i.
            // This gives every thread its own value, 0 to 255, in start order.
            var idxArg = 0;
            // Initialize the threads with a small timeout
            foreach (Thread ipThread in threads)
            {
                ipThread.Start(idxArg++);
                // Starts are spaced 50 ms apart, so launching all 256 threads takes at least 12.8
                // seconds before the waiting begins.
                Thread.Sleep(50);
            };

            // Wait for the threads to finish
            foreach (Thread ipThread in threads)
            {
                // Blocks until every probe has finished, so the list is complete when returned.
                // Total time also depends on how long unanswered probes take.
                ipThread.Join();
            }

            return foundAddresses;
        }

        /// <summary>
        /// Ping the specified IPv4 address
        /// </summary>
        public static bool PingAddress(string deviceIP)
        {
            // IPAddress.Parse throws FormatException for text that is not an address.
            return PingAddress(IPAddress.Parse(deviceIP));
        }

        /// <summary>
        /// Returns true when the host answered an ARP request. When iphlpapi.dll cannot be loaded,
        /// it returns true when the host answered an ICMP echo instead.
        /// </summary>
        public static bool PingAddress(IPAddress deviceIP)
        {
            // Try using Windows' ARP imports
            try
            {
                // Allocate a temporary buffer
                var abytes = new byte[6];
                // SendARP rewrites len with the returned address length, but the address bytes are
                // never read. GetAddressBytes gives the octets in network order, and on a
                // little-endian host ToUInt32 keeps that byte order in memory, which is the form
                // SendARP takes. A SrcIP of 0 lets Windows choose the source interface.
                var len = abytes.Length;

                // Turn our IP address bytes into unsigned integer
                var destIP = BitConverter.ToUInt32(deviceIP.GetAddressBytes(), 0);

                // Record the result as an integer
                // Anything beside 0 indicates an error
                int result = SendARP(destIP, 0, abytes, ref len);

                // No error -> true -> Success
                return result == 0;
            }
            catch (DllNotFoundException)
            {
                // Try using .NET 'Ping'. This will not work on VM hosted environments.
                using (var pingSender = new Ping())
                {
                    // Uses Ping's default timeout. Any status other than Success, such as TimedOut,
                    // counts as no reply.
                    var pingReply = pingSender.Send(deviceIP);
                    return pingReply.Status == IPStatus.Success;
                }
            }
        }

        /// <summary>
        /// Holds an ARP lookup result
        /// </summary>
        public class LookupResult
        {
            /// <summary>
            /// The parsed network interface
            /// </summary>
            public NetworkInterface Ipv4Interface { get; }

            /// <summary>
            /// The list of IPv4 IPs associated with the interface
            /// </summary>
            public List<IPAddress> Ipv4IPs { get; } = new List<IPAddress>();

            public LookupResult(NetworkInterface ipv4Interface)
            {
                Ipv4Interface = ipv4Interface;
            }

            public bool DoesIpv4SubnetMatch(string subnet)
            {
                try
                {
                    return Ipv4IPs.Any(d => d.ToString().StartsWith(subnet.TrimEnd('.') + "."));
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Describes an interface lookup result
        /// </summary>
        public class EthernetLookupResults
        {
            /// <summary>
            /// Holds lookup error information
            /// </summary>
            public string Error { get; set; }= "";

            /// <summary>
            /// Holds the list of found IP addresses per interface
            /// </summary>
            public List<LookupResult> Results { get; private set; }
                = new List<LookupResult>();

            /// <summary>
            /// True if the specified subnet pattern matches any of the ARP Ipv4 IPs
            /// </summary>
            public bool IsSubnetSetOnAny(string subnet)
            {
                try
                {
                    // Tests every adapter's addresses for the subnet text followed by a dot, so
                    // only whole octets match. Returns false when Results is empty.
                    return Results.Any(d => d.Ipv4IPs.Any(ip => ip.ToString().StartsWith(subnet.TrimEnd('.') + ".")));
                }
                catch (Exception)
                {
                    return false;
                }
            }

            /// <summary>
            /// Get the Ethernet connection error string
            /// </summary>
            public string GetSubnetMismatchString(string requiredSubnet)
            {
                // Only the first adapter found is named, and only its first IPv4 address is shown,
                // in full. "NA" stands in for either one when it is missing.
                var adapterName = Results.Count > 0 ? Results[0].Ipv4Interface.Name : "NA";
                var adapterSubnet = Results.Count > 0 && Results[0].Ipv4IPs.Count > 0 ? Results[0].Ipv4IPs[0].ToString() : "NA";
                return "The required subnet mask '" + requiredSubnet + "' isn't set on any Ethernet adapter." + "\n"
                    + "Attempt setting it automatically on adapter '" + adapterName + "', currently set to '" + adapterSubnet + "'?" + "\n\n"
                    + "(NOTE: Elevated privileges may be requested!)";
            }
        }
    }
}
