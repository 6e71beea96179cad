/*
 * Changes the IPv4 address of a wired adapter by running netsh with elevation, and remembers the
 * adapter and its former address in static fields. RevertIP_ChangeIfNeed later restores that
 * address, or DHCP. SetStaticIP_IfNeed and SetStaticIPOnAdapter both overwrite that state, so a
 * revert undoes only the most recent successful change. Errors are returned as strings rather than
 * thrown, and an empty string means success. ResetARP clears one ARP cache entry, and
 * ShowAdapterSelectionWindow hands the choice of adapter to a dialog.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using SyvaZo.Services;

namespace PCSuite.HelperClasses
{
    internal static class EthernetServices
    {
        /// <summary>
        /// Shared by both setters and the revert. Being static, there is one record per process,
        /// overwritten on each successful change.
        /// </summary>
        private static NetworkInterface                 _PrevIP_Nic;
        private static UnicastIPAddressInformation      _PrevIP;
        
        public static string SetStaticIP_IfNeed(string subnet)
        {
            string deviceIpv4 = subnet + ".0";
            string mask = "255.255.0.0";
            try
            {
                var adapters = NetworkInterface.GetAllNetworkInterfaces();
                var ethernets= adapters.Where(d => d.NetworkInterfaceType == NetworkInterfaceType.Ethernet);

                var adaptersList = new System.Collections.Generic.List<NetworkInterface>();
                var ipbalist     = new System.Collections.Generic.List<UnicastIPAddressInformation>();

                
                // Each IPv4 address is added together with its adapter at the same index, so
                // adaptersList[i] owns ipbalist[i]. An adapter with two IPv4 addresses appears
                // twice.
                foreach (NetworkInterface adapter in ethernets)
                    foreach (UnicastIPAddressInformation ip in adapter.GetIPProperties().UnicastAddresses)
                        if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            adaptersList.Add(adapter);
                            ipbalist.Add(ip);
                        }

                if (adaptersList.Count == 0)
                    return "No network interfaces detected!";
                
                // Nothing is changed if any wired adapter already has exactly this address and
                // mask. The comparison is made on the textual form.
                if (ipbalist.Any(d => d.Address.ToString() == deviceIpv4 && d.IPv4Mask.ToString() == mask))
                    return "";

                IPAddress parsedIp;
                if (!IPAddress.TryParse(deviceIpv4, out parsedIp) || parsedIp.AddressFamily != AddressFamily.InterNetwork)
                    throw new Exception("Invalid IP address");
                
                // The first listed adapter is the one changed, whatever subnet it is currently on.
                string cmd = $"interface ip set address name=\"{adaptersList[0].Name}\" static {parsedIp} {mask}";
                
                // Verb runas requires UseShellExecute to be true and requests elevation, which
                // netsh needs to change an adapter address.
                var p = Process.Start(new ProcessStartInfo("netsh", cmd) { UseShellExecute = true, Verb = "runas", WindowStyle = ProcessWindowStyle.Hidden });
                if(p == null)
                    throw new Exception("Failed running 'netsh' utility");
                // A netsh still running after 5 s, or a non-zero exit code, becomes a failure
                // message in the catch below.
                if(!p.WaitForExit(5000))
                    throw new Exception("Timeout");
                if(p.ExitCode != 0)
                    throw new Exception($"'netsh' exited with code {p.ExitCode}");
                
                // Saved only after netsh succeeded. The address saved was read before the change,
                // and the revert uses it later.
                _PrevIP_Nic = adaptersList[0];
                _PrevIP = ipbalist[0];

                // Blocks the caller for 4 s before reporting success.
                Thread.Sleep(4000);

                return "";
            }
            catch (Exception e)
            {
                // Any failure, including an invalid subnet, becomes a message that tells the user
                // which address and mask to set by hand.
                return $"Failed setting the IP address. Ex: {e.Message}\nPlease set the IP manually:\nIP: {deviceIpv4}\nMask: {mask}";
            }
        }


        /// <summary>
        /// The wired adapters that have an IPv4 address (only Preferred addresses when
        /// preferredOnly); a lookup failure is reported in Error.
        /// </summary>
        public static ARPTools.EthernetLookupResults GetActiveEthernetAdapters(bool preferredOnly)
        {
            return ARPTools.GetInterNetworkEthernetInterfaces(preferredOnly);
        }

        /// <summary>
        /// Gives the adapter the static address subnet.hostId with the mask, as SetStaticIP_IfNeed
        /// does for the first adapter, and remembers its former address for
        /// RevertIP_ChangeIfNeed. Returns an empty string on success, otherwise the reason.
        /// </summary>
        public static string SetStaticIPOnAdapter(ARPTools.LookupResult adapter, string subnet, int hostId, string mask)
        {
            // For subnet "10.5.3" and hostId 7 the address is 10.5.3.7. The mask is passed to
            // netsh unchanged.
            string ipv4 = $"{subnet}.{hostId}";
            try
            {
                IPAddress parsedIp;
                if (!IPAddress.TryParse(ipv4, out parsedIp) || parsedIp.AddressFamily != AddressFamily.InterNetwork)
                    throw new Exception("Invalid IP address");

                NetworkInterface nic = adapter.Ipv4Interface;
                // Read before netsh runs, so the revert gets the pre-change address. It is null
                // when the adapter has no IPv4 address, which later makes the revert do nothing.
                var prevIP = nic.GetIPProperties().UnicastAddresses.FirstOrDefault(ip => ip.Address.AddressFamily == AddressFamily.InterNetwork);
                string cmd = $"interface ip set address name=\"{nic.Name}\" static {parsedIp} {mask}";
                var p = Process.Start(new ProcessStartInfo("netsh", cmd) { UseShellExecute = true, Verb = "runas", WindowStyle = ProcessWindowStyle.Hidden });
                if (p == null)
                    throw new Exception("Failed running 'netsh' utility");
                if (!p.WaitForExit(5000))
                    throw new Exception("Timeout");
                if (p.ExitCode != 0)
                    throw new Exception($"'netsh' exited with code {p.ExitCode}");

                _PrevIP_Nic = nic;
                _PrevIP = prevIP;
                return "";
            }
            catch (Exception e)
            {
                // Unlike the other methods, this returns the bare exception text, leaving the
                // caller to compose the user-facing message.
                return e.Message;
            }
        }

        /// <summary>
        /// Opens the adapter window for the controller at deviceIp: when an adapter is already on
        /// the subnet it only checks that the controller answers, otherwise the user picks the
        /// adapter to set. True once the controller answers; false when the user closes it first.
        /// </summary>
        public static bool ShowAdapterSelectionWindow(string subnet, string deviceIp, Window owner)
        {
            // Only Preferred addresses count when deciding whether some adapter already has the
            // subnet. That flag selects the mode the window opens in.
            bool isConfigured = GetActiveEthernetAdapters(true).IsSubnetSetOnAny(subnet + ".");
            var wnd = new SetNetworkAdapterWindow(subnet, deviceIp, owner, isConfigured);
            // ShowDialog returns a nullable bool, so both null and false give false.
            return wnd.ShowDialog() == true;
        }

        public static string ResetARP(string ip)
        {
            try
            {
                IPAddress parsedIp;
                if (!IPAddress.TryParse(ip, out parsedIp))
                    throw new Exception("Invalid IP address");

                string cmd = "-d " + parsedIp;
                
                var p = Process.Start(new ProcessStartInfo("arp", cmd) { UseShellExecute = true, Verb = "runas", WindowStyle = ProcessWindowStyle.Hidden });
                // Success means only that arp started. The process is not awaited, and its exit
                // code is not checked.
                if(p == null)
                    throw new Exception("Failed running 'arp' utility");
                
                return "";
            }
            catch (Exception e)
            {
                return $"Failed clearing ARP cache. Ex: {e.Message}";
            }
        }

        public static string RevertIP_ChangeIfNeed()
        {
            // With no recorded change, or when the changed adapter had no IPv4 address, there is
            // nothing to restore and success is reported.
            if(_PrevIP == null || _PrevIP_Nic == null)
                return "";
            
            string cmd = $"interface ip set address name=\"{_PrevIP_Nic.Name}\" ";
            try
            {
                // The DHCP flag is read from the adapter's current properties at revert time. When
                // it is set, the adapter goes back to DHCP instead of the saved static address.
                if (_PrevIP_Nic.GetIPProperties().GetIPv4Properties().IsDhcpEnabled)
                    cmd += "dhcp";
                else
                    cmd += $"static {_PrevIP.Address} {_PrevIP.IPv4Mask}";
                
                
                var p = Process.Start(new ProcessStartInfo("netsh", cmd) { UseShellExecute = true, Verb = "runas", WindowStyle = ProcessWindowStyle.Hidden });
                if(p == null)
                    throw new Exception("Failed running 'netsh' utility");
                // Only a timeout counts as failure here; the exit code isn't checked.
                if(!p.WaitForExit(5000))
                    throw new Exception("Timeout");
                
                // The saved state is kept, so a second call repeats the same netsh command.
                return "";
            }
            catch (Exception e)
            {
                return $"Failed reverting LAN adapter settings:\nName: {_PrevIP_Nic.Name}\nIP address:{_PrevIP.Address}\nMask: {_PrevIP.IPv4Mask}.\nEx: {e.Message}";
            }
        }
    }
}
