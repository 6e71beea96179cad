/*
 * Keeps one VectorAxis per controller axis, tracks which ones are vector members, and polls vector
 * and motion status through a StatusHandler bound to the active axis. Connect or ChangeAxis arms a
 * one-shot refresh. When the next status cycle ends, CycleEnded runs on the UI dispatcher and
 * updates the motion text and flags. It then restores the member selection from the controller
 * mask while in vector motion, or from the settings saved for the active axis otherwise.
 * IsDataValid is meant to pass before GetParams builds the outgoing commands, which start with the
 * member bit mask.
 */
using SyvaZo;
using GeneralComms;
using GeneralServices;
using MotionLib.CNC;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using StatusesLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MotionLib.Vector
{
    public class VectorModel : INotifyPropertyChanged
    {
        public Action OnRefreshMembers { get; set; }
        /// <summary>
        /// Prefix of the settings key; the active axis letter is appended, so each active axis
        /// keeps its own saved member list.
        /// </summary>
        public const string MemberAxesByAxis = "VectorMemberAxes_";

        #region Properties

        private bool _NoStatuses;
        public bool NoStatuses
        {
            get { return _NoStatuses; }
            set { _NoStatuses = value; OnPropertyChanged(nameof(NoStatuses)); }
        }

        private string _VecMotStatTxt;
        public string VecMotStatTxt
        {
            get { return _VecMotStatTxt; }
            set { _VecMotStatTxt = value; OnPropertyChanged(nameof(VecMotStatTxt)); }
        }

        private bool _VecPaused;
        public bool VecPaused
        {
            get { return _VecPaused; }
            set { _VecPaused = value; OnPropertyChanged(nameof(VecPaused)); }
        }

        /// <summary>
        /// Letters of the member axes in VectorAxes order, so the first entry is always the
        /// lowest-index member; IsDataValid relies on this order.
        /// </summary>
        public List<char> MemberAxes => VectorAxes.Where(d => d.IsMember).Select(d => d.CTRL_Axis.AxisChar).ToList();

        private bool _IsArc;
        public bool IsArc
        {
            get { return _IsArc; }
            // Pushes the value to every axis; no property change notification is raised for IsArc
            // itself.
            set 
            {
                _IsArc = value;
                foreach (VectorAxis vecAxis in VectorAxes)
                    vecAxis.SetIsArc(value);
            }
        }

        private bool _Connected;
        public bool Connected
        {
            get { return _Connected; }
            set { _Connected = value; OnPropertyChanged(nameof(Connected)); }
        }

        private bool _InVecMotion;
        public bool InVecMotion
        {
            get { return _InVecMotion; }
            set { _InVecMotion = value; OnPropertyChanged(nameof(InVecMotion)); }
        }

        public List<VectorAxis> VectorAxes { get; } = new List<VectorAxis>();
        #endregion Properties
        #region Fields

        /// <summary>
        /// Polls _Commands for the active axis and raises CommandsCycleEnded after each pass.
        /// </summary>
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");
        private readonly SmartIntTextBox _VecMotionStat = new SmartIntTextBox();
        private readonly SmartIntTextBox _VecMemberAxes = new SmartIntTextBox();
        private readonly SmartIntTextBox _MotionStat = new SmartIntTextBox();
        private readonly SmartIntTextBox _MotionMode = new SmartIntTextBox();
        /// <summary>
        /// Kept apart from _VecMemberAxes: this one holds the outgoing mask built by GetParams,
        /// while _VecMemberAxes receives the polled value, so building commands does not overwrite
        /// the status readback.
        /// </summary>
        private readonly SmartIntTextBox _VecMemberAxesA = new SmartIntTextBox();
        private readonly List<MsgToControlArgs> _Commands;
        /// <summary>
        /// Maps the polled VecMotionStat code to display text; codes outside 0 to 5 are shown as
        /// "Unknown (n)".
        /// </summary>
        private readonly Dictionary<int, string> _VecMotStats = new Dictionary<int, string>() { { 0, "Not in motion" }, { 1, "In Motion" }, { 2, "Paused" }, { 3, "Stopped" }, { 4, "Accelerating" }, { 5, "Decelerating" } };
        private string _Axis;
        /// <summary>
        /// Set by Connect and ChangeAxis and cleared by the first CycleEnded after them, so the
        /// member restore happens once per connect or axis change rather than on every cycle.
        /// </summary>
        private bool _Refreshing;


        #endregion Fields
        #region C'tor

        public VectorModel()
        {
            // One VectorAxis per possible axis, lettered by index through NumbersHelper.ToAxis;
            // every checkbox change re-runs RefreshMembers.
            for (int i = 0; i < CommAPIWrapper.Instance.MaxNumOfAxes; i++)
            {
                VectorAxis newAxis = new VectorAxis();
                newAxis.CTRL_Axis.AxisChar = NumbersHelper.ToAxis(i);
                newAxis.CTRL_Axis.IsChecked = false;
                newAxis.CTRL_Axis.CheckedChanged += RefreshMembers;
                VectorAxes.Add(newAxis);
            }

            // Readbacks polled each cycle; MotionStat and MotionMode decide InVecMotion, and the
            // other two feed the status text and the member restore.
            _Commands = new List<MsgToControlArgs>()
            {
                new MsgToControlArgs("VecMotionStat", _VecMotionStat, null),
                new MsgToControlArgs("VecMemberAxes", _VecMemberAxes, null),

                new MsgToControlArgs("MotionStat", _MotionStat, null) { UserStatInst = new MsgToControlArgs.UserStatusInstructions(1, 0, "N0") },
                new MsgToControlArgs("MotionMode", _MotionMode, null),
            };


            _StatusHandler.CommandsCycleEnded += CycleEnded;
            _StatusHandler.StatusRefreshEnableChanged += delegate (bool isEnabled)
            {
                NoStatuses = !isEnabled;
            };
        }
        #endregion C'tor


        public void Connect(string axis)
        {
            // Axes at or beyond the connected unit's motor axis count are marked unsupported, and
            // GetParams later skips them.
            for (int i = 0; i < VectorAxes.Count; i++)
            {
                VectorAxes[i].CTRL_Axis.EncFactsSupported = false;
                VectorAxes[i].SetIsSupported(i < CommAPIWrapper.IdentityContainer.NumOfMotorAxes);
            }

            Connected = true;

            _Axis = axis;
            _Refreshing = true;
            _StatusHandler.Connect(axis, _Commands);
        }

        public void ChangeAxis(string axis)
        {
            _Axis = axis;
            _Refreshing = true;
            _StatusHandler.Axis = axis;
        }

        /// <summary>
        /// Throws ArgumentException with an operator-facing message on the first broken rule.
        /// Example: members A and C with IsArc set pass the count checks; with B active, the
        /// membership check fails; with C active, the order check asks for A.
        /// </summary>
        public void IsDataValid()
        {
            List<char> axes = MemberAxes;
            if (axes.Count < 2) throw new ArgumentException("At least 2 member axes must be defined");
            if (IsArc && axes.Count != 2) throw new ArgumentException("'Arc' motion requires exactly 2 member axes");


            // Per-axis checks run before the active-axis checks, so an axis data error is reported
            // first.
            foreach (VectorAxis vecAxis in VectorAxes.Where(d => d.IsMember)) vecAxis.IsDataValid(IsArc);

            if (!axes.Contains(_Axis[0]))
            {
                string membAxes = "";
                foreach (var membAxis in axes) membAxes += $"{membAxis},";
                throw new ArgumentException("Vector motion can begin only if the Active axis is a member of the requested vector motion. " +
                    $"(Now the Active axis is '{_Axis}' and the defined members are: {membAxes.TrimEnd(',')})");
            }

            // axes is ordered by index, so axes[0] is the lowest member.
            if (_Axis[0] != axes[0])
                throw new ArgumentException($"Vector motion can begin only if the Active axis is the first (lower) axis in the members list. Please change the Active axis to '{axes[0]}'");
        }

        /// <summary>
        /// When isRefresh is false, the member mask command comes first, followed by each supported
        /// axis's parameters; on refresh, only the axis parameters are returned.
        /// </summary>
        public List<MsgToControlArgs> GetParams(bool isRefresh)
        {
            var cmdArgs = new List<MsgToControlArgs>();

            // Vector member axes selection
            if (!isRefresh)
            {
                _VecMemberAxesA.Value = 0;
                for (int i = 0; i < VectorAxes.Count; i++)
                {
                    // Example: members A and C give 1<<0 | 1<<2 = 5.
                    if (VectorAxes[i].IsMember) _VecMemberAxesA.Value |= 1 << i; // Axis number is determined by index in bit mask (Axis A is bit 0, B is bit 1 etc...)
                }
                cmdArgs.Add(new MsgToControlArgs("VecMemberAxes", _VecMemberAxesA, null));
            }


            // Unsupported axes contribute nothing, even if they are checked.
            foreach (VectorAxis axis in VectorAxes.Where(d => d.IsSupported)) cmdArgs.AddRange(axis.GetParams(isRefresh, IsArc));

            return cmdArgs;
        }


        public void Disconnect()
        {
            _StatusHandler.Disconnect(true);
            VecMotStatTxt = "";
            Connected = false;
        }


        private void CycleEnded()
        {
            // The status cycle ends off the UI thread; invoking through the textbox dispatcher
            // makes the bound properties and checkbox states change on the UI thread.
            _MotionStat.Dispatcher.Invoke(() =>
            {
                // Counts as vector motion only when the motion status is nonzero and the motion
                // mode equals 0x10.
                InVecMotion = _MotionStat.Value != 0 && _MotionMode.Value == 0x10;

                int motStat = _VecMotionStat.Value;
                VecMotStatTxt = _VecMotStats.ContainsKey(motStat) ? _VecMotStats[motStat] : $"Unknown ({motStat})";
                // Code 2 is the "Paused" entry in _VecMotStats.
                VecPaused = motStat == 2;

                if (_Refreshing)
                {
                    _Refreshing = false;
                    // During motion, the controller's mask decides the members; otherwise the
                    // selection saved for the active axis is used.
                    if (InVecMotion)
                    {
                        int membersMask = _VecMemberAxes.Value;
                        for (int i = 0; i < VectorAxes.Count; i++)
                        {
                            int bitMask = 1 << i; // Axis number is determined by index in bit mask (Axis A is bit 0, B is bit 1 etc...)
                            // Example: a mask of 5 checks A and C and unchecks every other axis.
                            VectorAxes[i].CTRL_Axis.IsChecked = (membersMask & bitMask) > 0;
                        }
                    }
                    else
                    {
                        bool[] members = new bool[VectorAxes.Count];
                        try
                        {
                            // The saved value is read as comma-separated booleans in axis order.
                            string buff = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail($"{MemberAxesByAxis}{_Axis}", "");
                            members = buff.Split(',').Select(d => bool.Parse(d)).ToArray();
                        }
                        catch { }
                        // A saved list shorter than VectorAxes leaves the remaining axes
                        // unchecked; extra entries are ignored.
                        for (int i = 0; i < VectorAxes.Count; i++) VectorAxes[i].CTRL_Axis.IsChecked = i < members.Length && members[i];
                    }
                    // Runs once more after every checkbox is set, so the prime marking and the
                    // OnRefreshMembers callback reflect the full restored set.
                    RefreshMembers();
                }
            });
        }

        private void RefreshMembers()
        {
            // Clearing all first keeps at most one prime axis, and one is marked only while in
            // vector motion: the lowest-index member.
            foreach (VectorAxis axis in VectorAxes) axis.SetIsPrime(false);
            if (InVecMotion)
            {
                var firstMemb = VectorAxes.FirstOrDefault(d => d.IsMember);
                firstMemb?.SetIsPrime(true);
            }

            OnRefreshMembers?.Invoke();
        }


        #region INPC

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INPC
    }
}
