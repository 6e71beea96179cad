/*
 * Chooses which live capture device to record on and builds the matching packet filter.
 * SelectDevice first looks for a non-loopback device whose IPv4 address shares the target's first
 * three octets. If none is found, it tries Windows network interfaces matched by GUID or
 * description, then a ranking of address ranges from GetSubnetPriority, then the first
 * non-loopback device, and finally the first device of all. Any exception during selection yields
 * null. BuildBpfFilter and NeedsCaptureRestart take the same connection info, letting callers
 * filter to one host and TCP port and decide when capture must restart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using SharpPcap;
using SharpPcap.LibPcap;

namespace SyvaZoSniffer
{
    /// <summary>
    /// Capture device selection logic for the sniffer engine.
    /// Selects the best network interface from available capture devices.
    /// </summary>
    internal static class DeviceSelector
    {
        /// <summary>
        /// Selects a capture device for the given connection info.
        /// </summary>
        public static ILiveDevice SelectDevice(SnifferConnectionInfo connectionInfo, ISnifferLogger logger)
        {
            try
            {
                var devices = CaptureDeviceList.Instance;
                // An empty list returns null right away, so every later fallback can rely on at
                // least one device existing.
                if (devices.Count == 0)
                {
                    logger.LogDebug("DeviceSelector", "No capture devices available");
                    return null;
                }

                LogAvailableDevices(devices, logger);

                if (connectionInfo != null)
                {
                    string targetIp = connectionInfo.Ip;
                    int lastDotIndex = targetIp.LastIndexOf('.');
                    string targetSubnet = lastDotIndex > 0 ? targetIp.Substring(0, lastDotIndex) : targetIp;

                    logger.LogDebug("DeviceSelector", $"Looking for device matching target IP: {connectionInfo.Ip}");

                    var matchedDevice = FindDeviceForSubnet(devices, targetSubnet, logger);
                    if (matchedDevice != null)
                    {
                        logger.LogDebug("DeviceSelector", $"Selected device for subnet {targetSubnet}: {matchedDevice.Name}");
                        return matchedDevice;
                    }

                    logger.LogDebug("DeviceSelector", $"No device found for subnet {targetSubnet}, using fallback");
                }

                // Reached when no connection info was given or no device matched the subnet.
                return SelectByPriority(devices, logger);
            }
            catch (Exception ex)
            {
                // Includes type names, giving for example "IOException: outer -> Inner:
                // Win32Exception: inner".
                string errorMsg = ex.InnerException != null
                    ? $"{ex.GetType().Name}: {ex.Message} -> Inner: {ex.InnerException.GetType().Name}: {ex.InnerException.Message}"
                    : $"{ex.GetType().Name}: {ex.Message}";
                logger.LogFault("DeviceSelector.SelectDevice", errorMsg);
                return null;
            }
        }

        /// <summary>
        /// Determines if capture needs to restart due to connection change.
        /// </summary>
        internal static bool NeedsCaptureRestart(SnifferConnectionInfo current, SnifferConnectionInfo incoming)
        {
            // With no current connection, nothing is being captured for a target, so a restart is
            // always requested.
            if (current == null) return true;
            return current.Ip != incoming.Ip || current.Port != incoming.Port;
        }

        /// <summary>
        /// Builds the BPF filter string based on connection info.
        /// </summary>
        internal static string BuildBpfFilter(SnifferConnectionInfo connectionInfo)
        {
            if (connectionInfo == null) return null;
            return $"host {connectionInfo.Ip} and tcp port {connectionInfo.Port}";
        }

        /// <summary>
        /// Gets the priority for a subnet (lower number = higher priority).
        /// </summary>
        internal static int GetSubnetPriority(string ipAddress)
        {
            // Lower is better. Loopback and link-local addresses get int.MaxValue, the same value
            // SelectByPriority starts from, so its strict comparison can never pick them.
            if (string.IsNullOrEmpty(ipAddress)) return int.MaxValue;
            if (ipAddress.StartsWith("169.254.") || ipAddress.StartsWith("127.")) return int.MaxValue;
            if (ipAddress.StartsWith("172.")) return 1;
            if (ipAddress.StartsWith("192.168.")) return 2;
            if (ipAddress.StartsWith("10.")) return 3;
            return 4;
        }

        private static ILiveDevice FindDeviceForSubnet(CaptureDeviceList devices, string targetSubnet, ISnifferLogger logger)
        {
            try
            {
                logger.LogDebugExt("DeviceSelector", $"Looking for capture device matching subnet {targetSubnet}.*");

                foreach (var device in devices)
                {
                    // Only LibPcapLiveDevice exposes Addresses. Other device types are skipped
                    // here but can still be matched through the Windows interface path.
                    var libPcapDevice = device as LibPcapLiveDevice;
                    if (libPcapDevice == null) continue;
                    if (IsLoopback(libPcapDevice.Name)) continue;

                    foreach (var addr in libPcapDevice.Addresses)
                    {
                        if (addr.Addr?.ipAddress == null) continue;

                        if (addr.Addr.ipAddress.AddressFamily == AddressFamily.InterNetwork)
                        {
                            string ip = addr.Addr.ipAddress.ToString();
                            if (ip.StartsWith(targetSubnet + "."))
                            {
                                logger.LogDebug("DeviceSelector",
                                    $"Found device by IP: {libPcapDevice.Name} ({libPcapDevice.Description}) - IP: {ip}");
                                // The first match in enumeration order wins, even if a later
                                // device also matches.
                                return device;
                            }
                        }
                    }
                }

                // Reached when no device reports a matching IPv4 address itself.
                return FindDeviceViaWindowsNic(devices, targetSubnet, logger);
            }
            catch (Exception ex)
            {
                logger.LogFault("DeviceSelector.FindDeviceForSubnet", ex.Message);
                return null;
            }
        }

        private static ILiveDevice FindDeviceViaWindowsNic(CaptureDeviceList devices, string targetSubnet, ISnifferLogger logger)
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return null;

            try
            {
                // Only interfaces that are up are considered, so a matching but disconnected
                // adapter is ignored.
                var nics = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up)
                    .ToList();

                foreach (var nic in nics)
                {
                    var ipProps = nic.GetIPProperties();
                    var matchingAddr = ipProps.UnicastAddresses
                        .FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork &&
                                             a.Address.ToString().StartsWith(targetSubnet + "."));

                    if (matchingAddr == null) continue;

                    logger.LogDebugExt("DeviceSelector", $"Found Windows NIC for subnet: {nic.Name} ({nic.Description}) - ID: {nic.Id}");
                    foreach (var device in devices)
                    {
                        // A device whose name contains the interface Id is preferred over all
                        // devices; only if none matches is a device description containing the
                        // interface description accepted, first such device in order.
                        if (device.Name.IndexOf(nic.Id, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            logger.LogDebug("DeviceSelector", $"Matched device by GUID: {device.Name}");
                            return device;
                        }
                    }
                    foreach (var device in devices)
                    {
                        if (device.Description != null &&
                            device.Description.IndexOf(nic.Description, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            logger.LogDebug("DeviceSelector", $"Matched device by description: {device.Name} ({device.Description})");
                            return device;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogFault("DeviceSelector.FindDeviceViaWindowsNic", ex.Message);
            }

            // Also reached after an exception, which is logged and then treated as no match.
            logger.LogDebug("DeviceSelector", $"No device found for subnet {targetSubnet}");
            return null;
        }

        private static ILiveDevice SelectByPriority(CaptureDeviceList devices, ISnifferLogger logger)
        {
            ILiveDevice bestDevice = null;
            // Ties keep the first device seen, because a later address replaces the best only when
            // its priority is strictly lower.
            int bestPriority = int.MaxValue;

            foreach (var device in devices)
            {
                var libPcapDevice = device as LibPcapLiveDevice;
                if (libPcapDevice == null) continue;
                if (IsLoopback(libPcapDevice.Name)) continue;

                foreach (var addr in libPcapDevice.Addresses)
                {
                    if (addr.Addr?.ipAddress == null) continue;

                    if (addr.Addr.ipAddress.AddressFamily == AddressFamily.InterNetwork)
                    {
                        string ip = addr.Addr.ipAddress.ToString();
                        int priority = GetSubnetPriority(ip);
                        if (priority < bestPriority)
                        {
                            bestPriority = priority;
                            bestDevice = device;
                            logger.LogDebugExt("DeviceSelector",
                                $"Device {libPcapDevice.Name} has IP {ip}, priority {priority}");
                        }
                    }
                }
            }

            if (bestDevice != null)
            {
                logger.LogDebug("DeviceSelector", $"Fallback: selected device by IP priority: {bestDevice.Name} (priority {bestPriority})");
                return bestDevice;
            }

            // Second tier: the first non-loopback libpcap device, even one with no IPv4 address.
            foreach (var device in devices)
            {
                var libPcapDevice = device as LibPcapLiveDevice;
                if (libPcapDevice == null) continue;
                if (IsLoopback(libPcapDevice.Name)) continue;
                logger.LogDebug("DeviceSelector", $"Fallback: using first available device: {libPcapDevice.Name}");
                return device;
            }

            // SelectDevice has already checked that the list is not empty, so this is non-null
            // there. It may be a loopback or non-libpcap device.
            var firstDevice = devices.FirstOrDefault();
            if (firstDevice != null)
            {
                logger.LogDebug("DeviceSelector", $"Last resort: using first device: {firstDevice.Name}");
            }
            return firstDevice;
        }

        private static void LogAvailableDevices(CaptureDeviceList devices, ISnifferLogger logger)
        {
            // Listing is diagnostic only, so its errors are logged and swallowed and never stop
            // device selection.
            try
            {
                logger.LogDebugExt("DeviceSelector", $"Available capture devices ({devices.Count}):");
                foreach (var device in devices)
                {
                    var libPcapDevice = device as LibPcapLiveDevice;
                    if (libPcapDevice != null)
                    {
                        var ips = new System.Collections.Generic.List<string>();
                        foreach (var addr in libPcapDevice.Addresses)
                        {
                            if (addr.Addr?.ipAddress != null &&
                                addr.Addr.ipAddress.AddressFamily == AddressFamily.InterNetwork)
                            {
                                ips.Add(addr.Addr.ipAddress.ToString());
                            }
                        }
                        string ipInfo = ips.Count > 0 ? string.Join(", ", ips) : "no IPv4";
                        logger.LogDebugExt("DeviceSelector",
                            $"  - {device.Name} ({device.Description ?? "no desc"}) [{ipInfo}]");
                    }
                    else
                    {
                        logger.LogDebugExt("DeviceSelector",
                            $"  - {device.Name} ({device.Description ?? "no desc"})");
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogFault("DeviceSelector.LogAvailableDevices", ex.Message);
            }
        }

        private static bool IsLoopback(string deviceName)
        {
            // Matches by name alone: any device whose name contains "Loopback", in any letter
            // case, is treated as loopback.
            return deviceName.IndexOf("Loopback", StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
