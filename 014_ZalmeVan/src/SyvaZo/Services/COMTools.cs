/*
 * The serial ports a controller can be reached on.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;

namespace SyvaZo.Services
{
    public static class COMTools
    {
        /// <summary>
        /// The serial ports of the machine, sorted. Only USB serial adapters are offered unless
        /// allPorts is set; where the port's device can't be told, every port is offered.
        /// </summary>
        public static List<string> GetFTDI_COMs(bool allPorts)
        {
            var ports = SerialPort.GetPortNames().OrderBy(p => p).ToList();
            if (allPorts || !System.OperatingSystem.IsLinux())
                return ports;
            var usb = ports.Where(p => p.Contains("USB")).ToList();
            return usb.Count > 0 ? usb : ports;
        }
    }
}
