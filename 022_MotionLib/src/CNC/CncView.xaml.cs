/*
 * The CNC group's member axes, settings and run control for the CNC page. One AxisMember row per
 * controller axis chooses the members and their encoder factors (CNC{group}EncFactNu/Dn, where
 * the controller has them); the trajectory view's continuity mode combo and end error count box
 * and the shared position filter are handed in, so that these settings travel with the group.
 * RefreshAll reads the settings back; GetApplyAllMessages gives them as messages for the page to
 * send before the group's Clear and trajectory. A status cycle on the active axis tells whether
 * the group is in motion (MotionStat with the group's motion mode), paused (CNC{group}Pause) and
 * which segment it performs (CNC{group}Status), which SegmentPerformed reports to the page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using QualaTix;
using MotionLib.CNC.Segments;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using StatusesLib;

namespace MotionLib.CNC
{
    public partial class CncView : StyledUserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Section of the CNC file that holds the member axes (the G-code converter writes it too).
        /// </summary>
        public const string CncViewSectionXml = "CNCView";

        #region Properties

        public Action AxisMembersChanged { get; set; }
        /// <summary>
        /// Raised with the index of the segment the group performs, each time it changes while in
        /// motion.
        /// </summary>
        public Action<int> SegmentPerformed { get; set; }

        public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                _StatusHandler.Axis = value;
            }
        }

        /// <summary>
        /// A member, encoder factor or continuity mode edit, or a position filter edit, since the
        /// last refresh or apply.
        /// </summary>
        public bool DataChanged => _DataChanged || _PosFilt.DataChanged;

        public bool IsInMotion { get; private set; }

        public bool IsDownloadGood
        {
            get => _IsDownloadGood;
            set { _IsDownloadGood = value; OnPropertyChanged(); }
        }
        public int ProgressBarValue
        {
            get => _ProgressBarValue;
            set { _ProgressBarValue = value; OnPropertyChanged(); }
        }
        public int ProgressBarMaximum
        {
            get => _ProgressBarMaximum;
            set { _ProgressBarMaximum = value; OnPropertyChanged(); }
        }
        public string ProgressBarText
        {
            get => _ProgressBarText;
            set { _ProgressBarText = value; OnPropertyChanged(); }
        }
        public Visibility ProgressBarVisibility
        {
            get => _ProgressBarVisibility;
            set { _ProgressBarVisibility = value; OnPropertyChanged(); }
        }

        #endregion

        #region Fields

        private readonly TextBox _EndErrCnt;
        private readonly ComboBox _EndSegMod;
        private readonly PosFilter _PosFilt;
        private readonly List<AxisMember> _Members = new List<AxisMember>();

        private readonly DataControlsUL _Uploader = new DataControlsUL();
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");
        private readonly APISendWrapper _RunControlSOM = new APISendWrapper(true);
        private readonly SmartIntTextBox _MotionStat = new SmartIntTextBox();
        private readonly SmartIntTextBox _MotionMode = new SmartIntTextBox();
        private readonly SmartIntTextBox _Pause = new SmartIntTextBox();
        private readonly SmartIntTextBox _Segment = new SmartIntTextBox();

        private string _Axis;
        private char _Group = 'A';
        private bool _Connected;
        private bool _DataChanged;
        /// <summary>
        /// Set while values come from the controller or a file, so that they are not taken for
        /// edits.
        /// </summary>
        private bool _Loading;
        private bool _IsPaused;
        private int _LastSegment = -1;

        private bool _IsDownloadGood = true;
        private int _ProgressBarValue;
        private int _ProgressBarMaximum = 1;
        private string _ProgressBarText;
        private Visibility _ProgressBarVisibility = Visibility.Hidden;

        #endregion

        public CncView(TextBox endErrCntStatusTextBox, ComboBox endSegModComboBox, PosFilter posFilt)
        {
            InitializeComponent();
            DataContext = this;

            _EndErrCnt = endErrCntStatusTextBox;
            _EndSegMod = endSegModComboBox;
            _PosFilt = posFilt;

            _EndSegMod.SelectionChanged += (s, e) => OnDataChanged();
            _Uploader.OnDone += _ => Dispatcher.Invoke(() =>
            {
                _Loading = false;
                ClearDataChanged();
            });
            _StatusHandler.CommandsCycleEnded += CycleEnded;
        }

        #region Connection

        public void Connect(string axis)
        {
            _Axis = axis;
            _Connected = true;

            // One row per controller axis; those past the motor axes are hidden and never members.
            _Members.Clear();
            SP_Members.Children.Clear();
            for (int i = 0; i < CommAPIWrapper.Instance.MaxNumOfAxes; i++)
            {
                var member = new AxisMember
                {
                    AxisChar = NumbersHelper.ToAxis(i),
                    ForCNC = true,
                    Visibility = i < CommAPIWrapper.IdentityContainer.NumOfMotorAxes ? Visibility.Visible : Visibility.Collapsed,
                };
                member.DataChanged += OnDataChanged;
                member.CheckedChanged += OnMemberCheckedChanged;
                _Members.Add(member);
                SP_Members.Children.Add(member);
            }

            StartStatuses();
            RefreshAll();
        }

        public void Disconnect()
        {
            _Connected = false;
            _StatusHandler.Disconnect(true);
            IsInMotion = false;
            _LastSegment = -1;
            ProgressBarVisibility = Visibility.Hidden;
            _DataChanged = false;
            _PosFilt.DataChanged = false;
        }

        /// <summary>
        /// Points the settings, the position filter and the statuses at CNC group A or B.
        /// </summary>
        public void SetActiveGroup(char group)
        {
            _Group = group;
            Helper_Seg.Group = group;
            _PosFilt.CNCGroup = group;

            if (!_Connected)
                return;

            StartStatuses();
            RefreshAll();
        }

        #endregion

        #region Settings

        public void RefreshAll()
        {
            if (!_Connected)
                return;

            _Loading = true;
            var commands = new List<MsgToControlArgs>();
            if (IsEncFactsSupported)
            {
                foreach (var member in _Members.Where(m => m.Visibility == Visibility.Visible))
                {
                    string axis = member.AxisChar.ToString();
                    commands.Add(new MsgToControlArgs(CncMessages.GroupMnemonic(_Group, CncMessages.EncFactNu), member.SITB_EncFactNu, axis));
                    commands.Add(new MsgToControlArgs(CncMessages.GroupMnemonic(_Group, CncMessages.EncFactDn), member.SITB_EncFactDn, axis));
                }
            }
            if (IsEndSegModSupported)
                commands.Add(new MsgToControlArgs(CncMessages.GroupMnemonic(_Group, CncMessages.EndSegMod), _EndSegMod));

            _Uploader.StartUploading(commands, _Axis);
            if (Helper_Seg.NeedPosFilt)
                _PosFilt.StartUploading(_Axis);
        }

        /// <summary>
        /// The settings as messages: member encoder factors, continuity mode, position filter. The
        /// changed marks are cleared once the list is built, as the position filter does.
        /// </summary>
        public List<string> GetApplyAllMessages()
        {
            var messages = CncMessages.GetApplyAllMessages(_Axis, _Group, GetMemberEncFacts(), IsEncFactsSupported,
                IsEndSegModSupported ? _EndSegMod.SelectedIndex : (int?)null, GetPosFiltValues());
            ClearDataChanged();
            return messages;
        }

        /// <summary>
        /// The position filter alone, sent with every Begin; empty where the group has no filter.
        /// </summary>
        public List<string> GetPosFiltMessages()
        {
            return CncMessages.GetPosFiltMessages(_Axis, GetPosFiltValues());
        }

        /// <summary>
        /// Member axis letters in axis order; safe from any thread.
        /// </summary>
        public List<char> GetMemberAxes()
        {
            return _Members.Where(m => m.IsChecked).Select(m => m.AxisChar).ToList();
        }

        /// <summary>
        /// Empty when the settings can be sent, else what is wrong.
        /// </summary>
        public string IsDataValid()
        {
            var members = _Members.Where(m => m.IsChecked).ToList();
            if (members.Count == 0)
                return Local.CncView_IsDataValid_NoMemberAxesDefined;

            if (members.Any(m => !m.EncFactValid))
                return Local.CncView_IsDataValid_InvalidEncoderFactors;

            return "";
        }

        /// <summary>
        /// The settings' lines of a user program: the encoder factors and the position filter.
        /// The continuity mode is written by the trajectory.
        /// </summary>
        public string GetUserProgramStr()
        {
            var sb = new StringBuilder();
            sb.Append("//\r\n// CNC settings\r\n//\r\n");
            foreach (string message in CncMessages.GetApplyAllMessages(_Axis, _Group, GetMemberEncFacts(), IsEncFactsSupported, null, GetPosFiltValues()))
                sb.Append(message).Append("\r\n");
            return sb.ToString();
        }

        public void WriteToXml(XmlTextWriterExt writer)
        {
            writer.StartSection(CncViewSectionXml, 1);
            foreach (var member in _Members)
                member.WriteToXml(writer);
            writer.EndSection(1);
        }

        /// <summary>
        /// Reads the member axes; a missing node or a member this controller hides throws.
        /// </summary>
        public void ReadFromXml(string root, XmlHandler reader)
        {
            _Loading = true;
            try
            {
                foreach (var member in _Members)
                    member.ReadFromXml($"{root}/{CncViewSectionXml}", reader);
            }
            finally
            {
                _Loading = false;
                AxisMembersChanged?.Invoke();
            }
        }

        #endregion

        #region Run control

        /// <summary>
        /// Pauses a running trajectory, or continues a paused one.
        /// </summary>
        public void PauseContinueCNC()
        {
            _RunControlSOM.SendMessage(_Axis, $"{CncMessages.GroupMnemonic(_Group, "Pause")}={(_IsPaused ? 0 : 1)}");
        }

        public void StopCNC()
        {
            _RunControlSOM.SendMessage(_Axis, $"StopCNC{_Group}");
        }

        #endregion

        #region Helpers

        private bool IsEncFactsSupported => _Members.Count > 0 && _Members[0].EncFactsSupported;

        private bool IsEndSegModSupported => CommAPIWrapper.Features_01.CNC_Feature_3_Supported;

        private List<(char Axis, int EncFactNu, int EncFactDn)> GetMemberEncFacts()
        {
            return _Members.Where(m => m.IsChecked).Select(m => (m.AxisChar, m.EncFactNu, m.EncFactDn)).ToList();
        }

        private List<KeyValuePair<string, int>> GetPosFiltValues()
        {
            if (!_Connected || !Helper_Seg.NeedPosFilt)
                return new List<KeyValuePair<string, int>>();

            return _PosFilt.GetParamsToDownload().Select(a => new KeyValuePair<string, int>(a.Message, a.GetDownloadValue())).ToList();
        }

        private void OnDataChanged()
        {
            if (!_Loading)
                _DataChanged = true;
        }

        private void OnMemberCheckedChanged()
        {
            if (_Loading)
                return;
            _DataChanged = true;
            AxisMembersChanged?.Invoke();
        }

        private void ClearDataChanged()
        {
            _DataChanged = false;
            foreach (var member in _Members)
                member.ClearDataChanged();
            GeneralComms.Services.SetControlColorNotModified(_EndSegMod);
        }

        /// <summary>
        /// Shows the encoder factors where the group has them, and polls the active axis's motion state and the group's pause flag and segment, and the end
        /// error count where the continuity mode is shown.
        /// </summary>
        private void StartStatuses()
        {
            // The encoder factors are the group's own, so they show only where it has them.
            bool encFactsSupported = CommAPIWrapper.MessagesContainer.Contains(CncMessages.GroupMnemonic(_Group, CncMessages.EncFactNu));
            foreach (var member in _Members)
                member.EncFactsSupported = encFactsSupported;
            TBLOCK_EncRatio.Visibility = encFactsSupported ? Visibility.Visible : Visibility.Hidden;

            _StatusHandler.Disconnect(false);
            var commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("MotionStat", _MotionStat) { SkipStatusHandling = true },
                new MsgToControlArgs("MotionMode", _MotionMode),
                new MsgToControlArgs(CncMessages.GroupMnemonic(_Group, "Pause"), _Pause),
                new MsgToControlArgs(CncMessages.GroupMnemonic(_Group, "Status"), _Segment),
            };
            if (IsEndSegModSupported)
                commands.Add(new MsgToControlArgs(CncMessages.GroupMnemonic(_Group, "EndErrCnt"), _EndErrCnt) { IsStatus = true });
            _StatusHandler.Connect(_Axis, commands);
        }

        /// <summary>
        /// Group A runs in motion mode 11 and group B in 17, as the page starts them.
        /// </summary>
        private void CycleEnded()
        {
            Dispatcher.Invoke(() =>
            {
                IsInMotion = _MotionStat.Value != 0 && _MotionMode.Value == (_Group == 'A' ? 11 : 17);
                _IsPaused = _Pause.Value != 0;
                if (!IsInMotion)
                {
                    _LastSegment = -1;
                    return;
                }
                if (_Segment.Value == _LastSegment)
                    return;
                _LastSegment = _Segment.Value;
                SegmentPerformed?.Invoke(_LastSegment);
            });
        }

        #endregion

        #region INPC

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
