/*
 * Drives a multi-axis vector motion from a WPF panel: it reads controller parameters into
 * on-screen boxes, writes them back and issues motion commands. Uploads and downloads share one
 * rebuilt list of message-name and control pairs, which goes to the uploader (RefreshAll) or the
 * downloader (StartApplyAll); their completion handlers enable the panel again. Beginning a vector
 * is a chain of steps: validation, a download of the chosen linear or arc parameters, per-axis
 * mode and motor-on commands, and finally the DownloadBeforeBeginEnded callback. A status handler
 * polls the vector status into a hidden box whose change event rewrites the status text and the
 * begin, pause and stop buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using SyvaZo.Services;
using StatusesLib;
using GeneralComms;
using GeneralServices;
using MotionLib.CNC;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using System.Windows.Threading;

namespace MotionLib
{
    public partial class VectorMotion : UserControl
	{
        public const string VectorStr = "Vector Motion";

        /// <summary>
        /// Active axis letter string; its first character selects a member index, and uploads,
        /// downloads and pause or stop messages go to this axis.
        /// </summary>
        private string _Axis;
        private readonly APISendWrapper _PauseContinueStopSOM = new APISendWrapper(true);
        /// <summary>
        /// Only VecMotionStat is polled; the status handler writes it into the hidden
        /// _VecMotionStat box.
        /// </summary>
        private readonly List<MsgToControlArgs> _StatusCommands;
        /// <summary>
        /// Rebuilt by both RefreshAll and StartApplyAll and handed to the uploader or downloader;
        /// each of them first disables the panel, and only the completion handlers enable it again.
        /// </summary>
        private readonly List<MsgToControlArgs> _CommandsList = new List<MsgToControlArgs>();
        private readonly DataControlsUL _Uploader = new DataControlsUL();
        private readonly DataControlsDL _Downloader = new DataControlsDL();
        private readonly BulkSender _StartMotionSender = new BulkSender(true);
        private readonly BulkSender _AllAxesCommandsSender = new BulkSender(true);
        /// <summary>
        /// The three lists are parallel: index 0 is axis A through index 7 for H, so index i in one
        /// list refers to the same axis in the others.
        /// </summary>
        private readonly List<AxisMember> _AxisMembers;
        private readonly List<SmartIntTextBox> _TargetsList;
        private readonly List<SmartIntTextBox> _ArcCentersList;
        private readonly StatusHandler _StatusHandler = new StatusHandler("AlwaysUpdate", null, null, null);

        /// <summary>
        /// These boxes are never placed in the layout; they only hold values for messages that have
        /// no visible field.
        /// </summary>
        private readonly SmartIntTextBox _VecPauseTB = new SmartIntTextBox();
        private readonly SmartIntTextBox _VecMemberAxes = new SmartIntTextBox();
        /// <summary>
        /// Always holds 0 and is paired with RelTrgt for every axis in linear mode.
        /// </summary>
        private readonly SmartIntTextBox _RecTrgtDummy = new SmartIntTextBox{ Value = 0 };
        private readonly SmartIntTextBox _VecMotionStat = new SmartIntTextBox();
        /// <summary>
        /// Set by StartApplyAll and read when the download ends to decide whether to go on and
        /// start the motion.
        /// </summary>
        private bool _IsBeginVector;

        private const string _PauseStr = "Pause Vector";
        private const string _ContinueStr = "Continue Vector";

        /// <summary>
        /// Set by any edit to a member, target, centre, speed or combo box; cleared after an upload
        /// finishes and on Disconnect, but not after a download.
        /// </summary>
        public bool IsDataChanged { get; private set; }
        public Action AxisMembersChanged;
        public Func<string> IsEasyDataRecValid;
        public Action DownloadBeforeBeginEnded;

        /// <summary>
        /// Setting the axis also makes it a member and starts a full upload, so the panel stays
        /// disabled until that upload ends.
        /// </summary>
        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                _StatusHandler.Axis = value;
                ForceAxisToBeMemberIfNeed(value);
                RefreshAll();
            }
        }

        public VectorMotion()
        {
            InitializeComponent();

            _StatusCommands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("VecMotionStat", _VecMotionStat)
            };
            // Each new polled status value rebuilds the status text and the button states.
            _VecMotionStat.DataChangedEvent += UpdateVecMotionStat;
            _Uploader.OnDone += UploaderOnUploadingEndedEvent;
            _Downloader.OnDone += DownloaderOnDownloadingEndedEvent;
            // The send result is not inspected here; the panel is enabled again either way.
            _AllAxesCommandsSender.OnDone += (r, e) => SetControlIsEnabled(true);
            // Last link of Begin Vector: the outer DownloadBeforeBeginEnded callback runs only
            // when the start commands report no error.
            _StartMotionSender.OnDone += (r, e) =>
            {
                SetControlIsEnabled(true);
                if (string.IsNullOrEmpty(e))
                    DownloadBeforeBeginEnded?.Invoke();
            };

            _TargetsList = new List<SmartIntTextBox> { SITB_A_Target, SITB_B_Target, SITB_C_Target, SITB_D_Target,
                SITB_E_Target, SITB_F_Target, SITB_G_Target, SITB_H_Target };
            _ArcCentersList = new List<SmartIntTextBox> { SITB_A_Center, SITB_B_Center, SITB_C_Center, SITB_D_Center,
                SITB_E_Center, SITB_F_Center, SITB_G_Center, SITB_H_Center };
            _AxisMembers = new List<AxisMember> { Member_A, Member_B, Member_C, Member_D, Member_E, Member_F, Member_G, Member_H };

            // Members start unchecked, hidden and with ratio 256; Connect later shows the ones the
            // controller reports.
            for (var i = 0; i < _AxisMembers.Count; i++)
            {
                var axisMember = _AxisMembers[i];
                axisMember.IsChecked = false;
                axisMember.Ratio = 256;
                axisMember.Visibility = Visibility.Hidden;
                axisMember.DataChanged += () => { IsDataChanged = true; };
                // The for variable is shared by all iterations, so the handler captures a copy;
                // without it every handler would see i as 8 and index past the end of the lists.
                var index = i;
                axisMember.CheckedChanged += () =>
                {
                    AxisMembersChanged?.Invoke();
                    _TargetsList[index].Visibility = axisMember.IsChecked ? Visibility.Visible : Visibility.Hidden;
                    _ArcCentersList[index].Visibility = axisMember.IsChecked ? Visibility.Visible : Visibility.Hidden;
                };

                _TargetsList[i].Visibility = Visibility.Hidden;
                _ArcCentersList[i].Visibility = Visibility.Hidden;
                _TargetsList[i].DataChangedEvent += box => { IsDataChanged = true; };
                _ArcCentersList[i].DataChangedEvent += box => { IsDataChanged = true; };
            }
            SITB_Speed.DataChangedEvent += box => { IsDataChanged = true; };
            SITB_Accel.DataChangedEvent += box => { IsDataChanged = true; };
            SITB_Decel.DataChangedEvent += box => { IsDataChanged = true; };
            SITB_EmergDecel.DataChangedEvent += box => { IsDataChanged = true; };
            CBOX_Smooth.SelectionChanged += (sender, args) => { IsDataChanged = true; };
            CBOX_ArcMotionDir.SelectionChanged += (sender, args) => { IsDataChanged = true; };

            // Stays disabled until a connected upload completes.
            SetControlIsEnabled(false);
        }

        public void Connect(string axis)
        {
            // Assigns the field directly, so the Axis setter's own upload does not run; RefreshAll
            // below runs it once.
            _Axis = axis;
            ForceAxisToBeMemberIfNeed(axis);
            CommonCommands.InitSmoothCombo(CBOX_Smooth, true);
            // Only the first NumOfMotorAxes members are shown; e.g. with 4 axes, E through H stay
            // hidden and are skipped by AddParamsForLinear and AddParamsForArc, which filter on
            // visibility.
            for (var i = 0; i < CommAPIWrapper.IdentityContainer.NumOfMotorAxes; i++)
            {
                var axisMember = _AxisMembers[i];
                axisMember.Visibility = Visibility.Visible;
                _TargetsList[i].Visibility = axisMember.IsChecked ? Visibility.Visible : Visibility.Hidden;
                _ArcCentersList[i].Visibility = axisMember.IsChecked ? Visibility.Visible : Visibility.Hidden;
            }
            _VecMotionStat.Value = -1;
            _StatusHandler.Connect(axis, _StatusCommands);
            RefreshAll();
        }

        public void Disconnect()
        {
            for (var i = 0; i < _AxisMembers.Count; i++)
            {
                _AxisMembers[i].Visibility = Visibility.Hidden;
                _AxisMembers[i].ClearDataChanged();
                _TargetsList[i].Visibility = Visibility.Hidden;
                _ArcCentersList[i].Visibility = Visibility.Hidden;
            }
            _StatusHandler.Disconnect(true);
            SetControlIsEnabled(false);
            IsDataChanged = false;
        }

        /// <summary>
        /// Reads every setting back from the controller: the common vector parameters, a ratio for
        /// each checked member, both the linear and the arc per-axis values, and VecPause. Both Add
        /// methods add AbsTrgt, so each visible axis's target appears twice in this list.
        /// </summary>
        public void RefreshAll()
        {
            SetControlIsEnabled(false);
            InitCommandsList();
            foreach (var axisMember in _AxisMembers.Where(d => d.IsChecked))
                _CommandsList.Add(new MsgToControlArgs("VecEncRatio", axisMember.SITB_Ratio, axisMember.AxisChar.ToString()));
            AddParamsForLinear();
            AddParamsForArc();
            _CommandsList.Add(new MsgToControlArgs("VecPause", _VecPauseTB));
            _Uploader.StartUploading(_CommandsList, Axis);
        }

        public void ApplyAll()
        {
            StartApplyAll(false);
        }

        /// <summary>
        /// Runs on the dispatcher so it can be called from any thread; the list index maps to a
        /// letter, e.g. index 2 gives 'C'.
        /// </summary>
        public List<char> GetMemberAxes()
        {
            var memberAxesList = new List<char>();
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                for (var i = 0; i < _AxisMembers.Count; i++)
                {
                    if (_AxisMembers[i].IsChecked)
                        memberAxesList.Add((char) ('A' + i));
                }
            }));
            return memberAxesList;
        }

        private void BTN_MotorOn_OnClick(object sender, RoutedEventArgs e)
        {
            ApplyCommandForAllMemberAxes("MotorOn=1");
        }

        private void BTN_MotorOff_OnClick(object sender, RoutedEventArgs e)
        {
            ApplyCommandForAllMemberAxes("MotorOn=0");
        }

        private void BTN_ZeroPosition_OnClick(object sender, RoutedEventArgs e)
        {
            ApplyCommandForAllMemberAxes("SetPosition,0");
        }

        private void BTN_Stop_OnClick(object sender, RoutedEventArgs e)
        {
            ApplyCommandForAllMemberAxes("StopVec");
        }

        private void BTN_Abort_OnClick(object sender, RoutedEventArgs e)
        {
            ApplyCommandForAllMemberAxes("Abort");
        }

        /// <summary>
        /// Prefixes the command with each member letter, e.g. members A and C with "MotorOn=1" give
        /// "AMotorOn=1" and "CMotorOn=1"; when no axis is checked nothing is sent and the panel
        /// stays enabled.
        /// </summary>
        private void ApplyCommandForAllMemberAxes(string command)
        {
            var membersAxes = GetMemberAxes();
            if (membersAxes.Count == 0)
                return;

            SetControlIsEnabled(false);
            var allAxesCommands = membersAxes.Select(axis => $"{axis}{command}").ToList();
            _AllAxesCommandsSender.Send(allAxesCommands);
        }

        /// <summary>
        /// The button caption is the only pause state kept here: "Pause Vector" sends VecPause=1
        /// and flips the caption, any other caption sends VecPause=0. The message goes to the
        /// active axis only, not to every member.
        /// </summary>
        private void BTN_PauseContinueVector_OnClick(object sender, RoutedEventArgs e)
        {
            if ((string) BTN_PauseContinueVector.Content == _PauseStr)
            {
                _PauseContinueStopSOM.SendMessage(Axis, "VecPause=1");
                BTN_PauseContinueVector.Content = _ContinueStr;
            }
            else
            {
                _PauseContinueStopSOM.SendMessage(Axis, "VecPause=0");
                BTN_PauseContinueVector.Content = _PauseStr;
            }
        }

        /// <summary>
        /// The Stop button sends StopVec to each member with its letter prefix, but this handler
        /// sends it once to the active axis. It resets the three buttons at once instead of waiting
        /// for the next status poll.
        /// </summary>
        private void BTN_StopVector_OnClick(object sender, RoutedEventArgs e)
        {
            _PauseContinueStopSOM.SendMessage(Axis, "StopVec");
            BTN_PauseContinueVector.Content = _PauseStr;
            BTN_PauseContinueVector.IsEnabled = false;
            BTN_StopVector.IsEnabled = false;
            BTN_BeginVector.IsEnabled = true;
        }

        /// <summary>
        /// The checks run in order, and the first failure shows a dialog and stops: the active axis
        /// must be a member, the fields must be valid, then the data recorder check runs. A null
        /// IsEasyDataRecValid yields null and passes.
        /// </summary>
        private void BTN_BeginVector_OnClick(object sender, RoutedEventArgs e)
        {            
            if (!GetMemberAxes().Contains(_Axis[0]))
            {
                ModalDialogHandler.Instance.Show(VectorStr,
                    "Can't initiate Vector Motion motion if PC Suite active" + AxisHelper.AxisPostfix + " (" + _Axis +
                    ") is not a member of the Vector Motion motion");
                return;
            }            

            var valid = IsDataValid();
            if (!string.IsNullOrEmpty(valid))
            {
                ModalDialogHandler.Instance.Show(VectorStr, valid);
                return;
            }

            var dataRecValid = IsEasyDataRecValid?.Invoke(); // Data recorder validity check
            if (!string.IsNullOrEmpty(dataRecValid))
            {
                ModalDialogHandler.Instance.Force(VectorStr, @"Easy Data Recording: " + dataRecValid, default(EDialogTheme));
                return;
            }

            StartApplyAll(true);
        }

        private void BTN_RefreshAll_OnClick(object sender, RoutedEventArgs e)
        {
            RefreshAll();
        }

        private void BTN_ApplyAll_OnClick(object sender, RoutedEventArgs e)
        {
            ApplyAll();
        }

        /// <summary>
        /// Expects the axis to start with a letter from A to H; e.g. "C" gives index 2. An axis
        /// that is already checked is left alone; otherwise it is checked and its target and centre
        /// boxes are shown.
        /// </summary>
        private void ForceAxisToBeMemberIfNeed(string axis)
        {
            var index = axis[0] - 'A';
            if (_AxisMembers[index].IsChecked) 
                return;
            _AxisMembers[index].IsChecked = true;
            _TargetsList[index].Visibility = Visibility.Visible;
            _ArcCentersList[index].Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The error argument is not examined; the pause caption comes from the uploaded VecPause
        /// value, so 0 shows "Pause Vector" and any other value shows "Continue Vector".
        /// </summary>
        private void UploaderOnUploadingEndedEvent(string err)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                BTN_PauseContinueVector.Content = _VecPauseTB.Value == 0 ? _PauseStr : _ContinueStr;
            }));
            SetControlIsEnabled(true);
            IsDataChanged = false;
        }

        /// <summary>
        /// Each checked member sets its bit, e.g. A and C checked give 1 | 4 = 5. The mask must be
        /// stored before the download starts, because the list holds the box and not the number.
        /// Only the parameters for the selected mode are sent; member ratios and VecPause are not
        /// in this list.
        /// </summary>
        private void StartApplyAll(bool isBeginVec)
        {
            _IsBeginVector = isBeginVec;
            SetControlIsEnabled(false);
            var memberAxes = 0;
            for (var i = 0; i < _AxisMembers.Count; i++)
                if (_AxisMembers[i].IsChecked)
                    memberAxes |= (1 << i);
            _VecMemberAxes.Value = memberAxes;

            InitCommandsList();
            if (RB_Linear.IsChecked == true)
                AddParamsForLinear();
            else // RB_Arc is checked
                AddParamsForArc();

            _Downloader.StartDownloading(_CommandsList, Axis);
        }

        /// <summary>
        /// On an error, or after a plain Apply All, the panel is enabled and the chain stops. For
        /// Begin Vector, all MotionMode commands go before any MotorOn, e.g. "AMotionMode=16",
        /// "CMotionMode=16", "AMotorOn=1", "CMotorOn=1"; the panel stays disabled until
        /// _StartMotionSender finishes.
        /// </summary>
        private void DownloaderOnDownloadingEndedEvent(string err)
        {
            if (!string.IsNullOrEmpty(err) || !_IsBeginVector)
            {
                SetControlIsEnabled(true);
                return;
            }

            var membersAxes = GetMemberAxes();
            var cmds = membersAxes.Select(axis => $"{axis}MotionMode=16").ToList();
            cmds.AddRange(membersAxes.Select(axis => $"{axis}MotorOn=1"));
            _StartMotionSender.Send(cmds);
        }

        /// <summary>
        /// Bit 0 decides between motion and no motion. When it is set, bits 1 up to Length-2 are
        /// tested and bit i adds MotionStatTexts[i+1], so the index never passes the array end;
        /// e.g. 5 (bits 0 and 2) gives "In motion, " plus MotionStatTexts[3].
        /// </summary>
        private void UpdateVecMotionStat(SmartIntTextBox smartIntTextBox)
        {
            var stat = smartIntTextBox.Value;
            string text;
            if ((stat & 0x1) == 0)
            {
                text = "No motion";
                SetButtonsState(false);
            }
            else
            {
                text = "In motion";
                SetButtonsState(true);
                for (var i = 1; i < ControllerErrorInterpreter.MotionStatTexts.Length - 1; i++)
                {
                    var mask = 1 << i;
                    if ((stat & mask) == mask)
                        text += ", " + ControllerErrorInterpreter.MotionStatTexts[i + 1];
                }
            }
            TBLOCK_VecMotionStat.Text = text + @" (???)";
        }

        /// <summary>
        /// Uses the dispatcher so it can run from any thread; Begin is enabled only when no motion
        /// is reported, and Stop and Pause only during motion.
        /// </summary>
        private void SetButtonsState(bool isInVectorMotion)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (isInVectorMotion)
                {
                    BTN_BeginVector.IsEnabled = false;
                    BTN_StopVector.IsEnabled = true;
                    BTN_PauseContinueVector.IsEnabled = true;
                }
                else
                {
                    BTN_BeginVector.IsEnabled = true;
                    BTN_StopVector.IsEnabled = false;
                    BTN_PauseContinueVector.IsEnabled = false;
                }
            }));
        }

        /// <summary>
        /// Returns the first problem found, or an empty string when there is none; 65 is 'A', so
        /// index 1 reports axis B. Only checked members are tested: their targets in linear mode or
        /// their centres in arc mode.
        /// </summary>
        private string IsDataValid()
        {
            if (_AxisMembers.Where(d => d.IsChecked).ToList().Count == 0)
                return "No member axes defined";
            for (var i = 0; i < _AxisMembers.Count; i++)
            {
                if (!_AxisMembers[i].IsChecked) continue;
                if (!_AxisMembers[i].IsValid)
                {
                    var axisChar = (char) (65 + i);
                    return string.Format("{0} Encoder ratio value must be larger than 256", axisChar);
                }
                if (RB_Linear.IsChecked == true && !_TargetsList[i].IsValid)
                {
                    var axisChar = (char)(65 + i);
                    return string.Format("Invalid {0} Target value", axisChar);
                }
                if (RB_Arc.IsChecked == true && !_ArcCentersList[i].IsValid)
                {
                    var axisChar = (char)(65 + i);
                    return string.Format("Invalid {0} Arc Center value", axisChar);
                }
            }
            return "";
        }

        /// <summary>
        /// Clears the shared list and starts it again with the vector parameters common to both
        /// modes; the jerk message name comes from the messages container rather than a fixed
        /// string.
        /// </summary>
        private void InitCommandsList()
        {
            _CommandsList.Clear();
            var jerkMessage = CommAPIWrapper.MessagesContainer.GetJerkMessage();
            _CommandsList.Add(new MsgToControlArgs("VecSpeed", SITB_Speed));
            _CommandsList.Add(new MsgToControlArgs("VecAccel", SITB_Accel));
            _CommandsList.Add(new MsgToControlArgs("VecDecel", SITB_Decel));
            _CommandsList.Add(new MsgToControlArgs(jerkMessage, CBOX_Smooth));
            _CommandsList.Add(new MsgToControlArgs("VecEmrgDec", SITB_EmergDecel));
            _CommandsList.Add(new MsgToControlArgs("VecArcDir", CBOX_ArcMotionDir));
            _CommandsList.Add(new MsgToControlArgs("VecMemberAxes", _VecMemberAxes));
        }

        /// <summary>
        /// Filters on visibility, not on the check box, so every axis shown after Connect sends its
        /// target, whether or not it is a member.
        /// </summary>
        private void AddParamsForLinear()
        {
            for (var i = 0; i < _AxisMembers.Count; i++)
            {
                if (_AxisMembers[i].Visibility != Visibility.Visible) 
                    continue;
                var axisChar = ((char) (65 + i)).ToString();
                _CommandsList.Add(new MsgToControlArgs("AbsTrgt", _TargetsList[i], axisChar));
                _CommandsList.Add(new MsgToControlArgs("RelTrgt", _RecTrgtDummy, axisChar));
            }
        }

        /// <summary>
        /// Uses the same visibility filter as the linear case; each visible axis sends its target
        /// and its arc centre.
        /// </summary>
        private void AddParamsForArc()
        {
            for (var i = 0; i < _AxisMembers.Count; i++)
            {
                if (_AxisMembers[i].Visibility != Visibility.Visible) 
                    continue;
                var axisChar = ((char) (65 + i)).ToString();
                _CommandsList.Add(new MsgToControlArgs("AbsTrgt", _TargetsList[i], axisChar));
                _CommandsList.Add(new MsgToControlArgs("VecArcCenter", _ArcCentersList[i], axisChar));
            }
        }

        /// <summary>
        /// Enables or disables the whole panel through the dispatcher, so completion callbacks can
        /// call it from any thread.
        /// </summary>
        private void SetControlIsEnabled(bool isEnabled)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = isEnabled;
            }));
        }
	}
}
