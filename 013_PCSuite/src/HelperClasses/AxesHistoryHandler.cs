/*
 * Remembers the last selected axis for each controller, identified by its MACAddressStr, and
 * persists the list as one settings string. The constructor parses that string, and
 * GetLastAxisByMac and SetLastAxisByMac work on the in-memory list. Nothing is written back until
 * Save runs.
 */
using SyvaZo;
using GeneralServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PCSuite.HelperClasses
{
    internal class AxesHistoryHandler
    {
        private class AxisByMac
        {
            public string MAC { get; }
            public string Axis { get; set; }
            public  AxisByMac(string mac, string axis) { MAC = mac; Axis = axis;}
        }

        private readonly List<AxisByMac> _AxesHistory = new List<AxisByMac>();
        private readonly char[] _SepEntries = new char[] { ';' };
        private readonly char[] _SepMacAxis = new char[] { ':' };
        public AxesHistoryHandler() 
        {
            string hist = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("AxesHistoryByMac", "");
            // The format is "mac:axis;" repeated; an entry that does not split into exactly two
            // parts is skipped.
            string[] sp = hist.Split(_SepEntries, StringSplitOptions.RemoveEmptyEntries);
            foreach (string entry in sp)
            {
                string[] spa = entry.Split(_SepMacAxis, StringSplitOptions.RemoveEmptyEntries);
                if (spa.Length == 2)
                {
                    _AxesHistory.Add(new AxisByMac(spa[0], spa[1]));
                }
            }
        }

        public string GetLastAxisByMac() 
        {
            string mac = CommAPIWrapper.IdentityContainer.Connectivity.MACAddressStr;
            AxisByMac axm = _AxesHistory.FirstOrDefault(d => d.MAC == mac);
            // A controller with no entry defaults to axis "A".
            return axm is null ? "A" : axm.Axis;
        }

        /// <summary>
        /// A known controller is updated in place and keeps its position. A new one is appended,
        /// and beyond 100 entries the earliest added is dropped, so the list never exceeds 100.
        /// </summary>
        public void SetLastAxisByMac(string axis)
        {
            string mac = CommAPIWrapper.IdentityContainer.Connectivity.MACAddressStr;
            AxisByMac axm = _AxesHistory.FirstOrDefault(d => d.MAC == mac);
            if (axm != null)
            {
                axm.Axis = axis;
                return;
            }
            _AxesHistory.Add(new AxisByMac(mac, axis));
            if (_AxesHistory.Count > 100)
            {
                _AxesHistory.RemoveAt(0);
            }
        }
        public void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (AxisByMac axm in _AxesHistory)
            {
                // Each entry is followed by ';', and RemoveEmptyEntries ignores the resulting
                // trailing empty piece when reading.
                sb.Append(axm.MAC).Append(_SepMacAxis[0]).Append(axm.Axis).Append(_SepEntries[0]);
            }
            SettingsHandler.Instance.SetSettingsData("AxesHistoryByMac", sb.ToString());
        }

    }
}
