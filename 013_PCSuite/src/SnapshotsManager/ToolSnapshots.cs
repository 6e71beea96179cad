/*
 * Holds one tool page's snapshots per axis, plus the facts about its parameter list that the
 * restore flow needs. SetAxis points AxisSnaps at the list for an axis, creating it on first use.
 * SetDefaultParams rebuilds the parameter text and the motor-on, in-motion and filter flags from
 * the page. Clear empties every axis list without removing it.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;


namespace PCSuite.SnapshotsManager
{
    public class ToolSnapshots : INotifyPropertyChanged
    {
        private string _ToolName;
        private string _DefaultParams;
        private AxisSnapshots _AxisSnaps;
        /// <summary>
        /// Keyed by axis string; entries are created by SetAxis and never removed.
        /// </summary>
        private readonly Dictionary<string, AxisSnapshots> _AxesSnapshots = new Dictionary<string, AxisSnapshots>();
        /// <summary>
        /// Writing any of these mnemonics makes a restore append a CalcFilters command.
        /// </summary>
        private static readonly List<string> _CalcFiltParams = new List<string>() { "PosFiltOn", "PosFiltDef", "VelFiltOn", "VelFiltDef" };

        public string ToolName
        {
            get { return _ToolName; }
            private set { _ToolName = value; OnPropertyChanged(nameof(ToolName)); }
        }
        public string DefaultParams
        {
            get { return _DefaultParams; }
            set { _DefaultParams = value; OnPropertyChanged(nameof(DefaultParams)); }
        }
        public AxisSnapshots AxisSnaps
        {
            get => _AxisSnaps;
            set { _AxisSnaps = value; OnPropertyChanged(nameof(AxisSnaps)); }
        }

        public bool RequireCalcFilt { get; private set; }
        /// <summary>
        /// True when at least one parameter is restricted, which makes a restore read the
        /// controller state first.
        /// </summary>
        public bool RequireCheck => MotorOnParams.Count > 0 || InMotionParams.Count > 0;
        public List<string> MotorOnParams { get; } = new List<string>();
        public List<string> InMotionParams { get; } = new List<string>();


        public ToolSnapshots(string toolName)
        {
            ToolName = toolName;
        }

        public void SetAxis(string axis)
        {
            if (!_AxesSnapshots.ContainsKey(axis))
            {
                _AxesSnapshots.Add(axis, new AxisSnapshots());
            }
            AxisSnaps = _AxesSnapshots[axis];
        }

        /// <summary>
        /// Mnemonics are matched without their index suffix. For example, "PosFiltDef[2]" becomes
        /// "PosFiltDef", which sets RequireCalcFilt, while the full "PosFiltDef[2]" is what goes
        /// into the lists. A parameter barred with the motor on goes only into MotorOnParams, even
        /// if it is also barred in motion. One unknown to MessagesContainer (md null) goes into
        /// neither list, since null never equals false.
        /// </summary>
        public void SetDefaultParams(ISnapshotPage isp)
        {
            SnapshotParams sParams = new SnapshotParams();
            isp.AppendSnapshotParams(sParams);

            StringBuilder sb = new StringBuilder();
            RequireCalcFilt = false;
            MotorOnParams.Clear();
            InMotionParams.Clear();
            foreach (string mn in sParams.Parameters)
            {
                sb.Append(mn).Append('\n');
                // pos > 0 leaves a name that starts with '[' unchanged.
                int pos = mn.IndexOf('[');
                string mnemonic = pos > 0 ? mn.Substring(0, pos) : mn;
                if (!RequireCalcFilt)
                {
                    RequireCalcFilt = _CalcFiltParams.Find(d => d.Equals(mnemonic, StringComparison.CurrentCultureIgnoreCase)) != null;
                }
                MessageData md = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(mnemonic);
                if (md?.OKMotorOn == false)
                {
                    MotorOnParams.Add(mn);
                }
                else if (md?.OKInMotion == false)
                {
                    InMotionParams.Add(mn);
                }
            }
            // One parameter per line, with the trailing newline removed.
            DefaultParams = sb.ToString().TrimEnd('\n');
        }

        /// <summary>
        /// The axis entries remain, so AxisSnaps still points at a live list that is now empty.
        /// </summary>
        public void Clear()
        {
            foreach (KeyValuePair<string, AxisSnapshots> kvp in _AxesSnapshots)
            {
                kvp.Value.Clear();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
