/*
 * Keeps a per-MAC record of the last chosen axis. The record is loaded once from the
 * AxesHistoryByMac setting when the handler is constructed. The Get and Set methods then read and
 * change it in memory for the MAC currently held by IdentityContainer. Changes are written back to
 * the setting only when Save is called.
 */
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
            public string Axis{ get; set; }
            public AxisByMac(string mac, string axis)
            {
                MAC = mac;
                Axis= axis;
            }
        }
        
        private readonly List<AxisByMac> _AxesHistory = new List<AxisByMac>();
        
        private readonly char[] _SepEntries  = { ';' };
        private readonly char[] _SepMacAxis  = { ':' };
        
        public AxesHistoryHandler()
        {
            string allData = GeneralServices.SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("AxesHistoryByMac", "");
            // The stored form is mac:axis pairs, each ended by ';'. An entry that doesn't split
            // into exactly two non-empty parts is skipped.
            string[] entries = allData.Split(_SepEntries, StringSplitOptions.RemoveEmptyEntries);
            foreach (var entry in entries)
            {
                string[] ax = entry.Split(_SepMacAxis, StringSplitOptions.RemoveEmptyEntries);
                if(ax.Length == 2)
                    _AxesHistory.Add(new AxisByMac(ax[0], ax[1]));
            }
        }
        
        public string GetLastAxisByMac()
        {
            string mac = SyvaZo.CommAPIWrapper.IdentityContainer.MACAddressStr;
            var data = _AxesHistory.FirstOrDefault(d => d.MAC == mac);
            // A MAC with no recorded entry gets the default axis "A".
            return data == null ? "A" : data.Axis;
        }
        
        public void SetLastAxisByMac(string axis)
        {
            string mac = SyvaZo.CommAPIWrapper.IdentityContainer.MACAddressStr;

            var dataFound = _AxesHistory.FirstOrDefault(d => d.MAC == mac);
            if (dataFound != null)
            {
                // Updating keeps the entry's position in the list, so only newly added MACs count
                // as newest for the 100-entry cap.
                dataFound.Axis = axis;
                return;
            }
            _AxesHistory.Add(new AxisByMac(mac, axis));
            // When the 101st distinct MAC is added, the first entry in the list (the oldest added)
            // is dropped.
            if (_AxesHistory.Count > 100)
                _AxesHistory.RemoveAt(0);
        }
        
        public void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var ax in _AxesHistory)
            {
                sb.Append(ax.MAC);
                sb.Append(_SepMacAxis[0].ToString());
                sb.Append(ax.Axis);
                sb.Append(_SepEntries[0].ToString());
            }

            GeneralServices.SettingsHandler.Instance.SetSettingsData("AxesHistoryByMac", sb.ToString());
        }
    }
}
