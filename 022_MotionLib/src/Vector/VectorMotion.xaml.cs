/*
 * Edits, uploads and downloads the parameters of a multi-axis vector motion and can then start
 * that motion on every member axis. RefreshAll rebuilds the command list and uploads it from the
 * controller through the DataControlsSync instance, with the position filter uploading its own
 * values next to it. ApplyAll and BeginVector rebuild the list and download it instead. When the
 * download ends, BeginVector's path goes on to send the start commands. The page stays disabled
 * while any upload, download or bulk send is running.
 */
using GeneralComms;
using GeneralServices;
using MotionLib.CNC;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace MotionLib.Vector
{
    /// <summary>
    /// Interaction logic for VectorMotion.xaml
    /// </summary>
    public partial class VectorMotion: ISnapshotPage
    {
        /// <summary>
        /// Serves as the name of the DataControlsSync instance and as the title of error dialogs.
        /// </summary>
        public const String VectorStr = "Vector Motion";

        #region Properties

        /// <summary>
        /// Bound as the page's DataContext; its OnRefreshMembers event is forwarded to
        /// AxisMembersChanged.
        /// </summary>
        public VectorModel VectorM { get; } = new VectorModel();

        public Action AxisMembersChanged { get; set; }

        /// <summary>
        /// Returns an error text; BeginVector treats a null or empty result as valid.
        /// </summary>
        public Func<String> IsEasyDataRecValid { get; set; }

        bool _DataChanged;
        /// <summary>
        /// True if this page or the position filter has unsaved edits; clearing it clears both
        /// flags, while setting it true sets only this page's flag.
        /// </summary>
        public bool DataChanged
        {
            get => _DataChanged || _PosFilt.DataChanged;
            private set
            {
                _DataChanged = value;
                if (!value)
                    _PosFilt.DataChanged = false;
            }
        }

        string _Axis;
        /// <summary>
        /// Setting the axis retargets the model and starts a full upload for the new axis.
        /// </summary>
        public String Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                VectorM.ChangeAxis(value);
                RefreshAll();
            }
        }

        /// <summary>
        /// Raised only after the start commands were sent with an empty error string.
        /// </summary>
        public Action DownloadBeforeBeginEnded { get; set; }

        #endregion

        #region Member Vars

        /// <summary>
        /// Cleared and refilled by InitCommandsList before every upload and download.
        /// </summary>
        readonly List<MsgToControlArgs> _CommandsList = new List<MsgToControlArgs>();

        readonly CNC.PosFilter _PosFilt;
        readonly DataControlsSync _DCS;

        /// <summary>
        /// Kept separate so that only a finished start sequence raises DownloadBeforeBeginEnded.
        /// </summary>
        readonly BulkSender _StartMotionSender = new BulkSender(true);
        readonly BulkSender _AllAxesCommandsSender = new BulkSender(true);

        /// <summary>
        /// Set by StartApplyAll and read in DownloadEnded to decide whether the motion is started.
        /// </summary>
        bool _IsBeginVector;

        /// <summary>
        /// Created in code rather than in XAML; it carries VecType (0 linear, 1 arc) through the
        /// sync, and the radio buttons mirror it.
        /// </summary>
        readonly SmartIntTextBox _VecTypeTB = new SmartIntTextBox();

        #endregion

        #region Initiation and Loading

        public VectorMotion(CNC.PosFilter posFilt)
        {
            InitializeComponent();

            DataContext = VectorM;
            VectorM.OnRefreshMembers += () => AxisMembersChanged?.Invoke();

            _PosFilt = posFilt;
            // The callback marks the page dirty whenever a synced control is edited.
            _DCS = new DataControlsSync(VectorStr, () => DataChanged = true);
            _DCS.UploadEndedEvent += UploadEnded;
            _DCS.DownloadEndedEvent += DownloadEnded;
            _DCS.ErrorEvent += (s, e) => SetControlIsEnabled(true);

            _AllAxesCommandsSender.OnDone += (r, e) => SetControlIsEnabled(true);
            // e is the error text; an empty value means every command was accepted.
            _StartMotionSender.OnDone += (r, e) =>
            {
                SetControlIsEnabled(true);
                if (String.IsNullOrEmpty(e))
                    DownloadBeforeBeginEnded?.Invoke();
            };

            // start callbacks
            RB_Linear.Checked += (s, e) =>
            {
                _VecTypeTB.Value = 0;   // IMPORTANT! Use var instead of property, as this control is disabled
                RB_Linear.Background = Commons.CLR_Blue;
                VectorM.IsArc = false;
            };
            RB_Arc.Checked += (s, e) =>
            {
                _VecTypeTB.Value = 1;   // IMPORTANT! Use var instead of property, as this control is disabled
                RB_Arc.Background = Commons.CLR_Blue;
                VectorM.IsArc = true;
            };

            // Each command is prefixed with each member axis name, so axis "A" with MotorOn=1
            // becomes "AMotorOn=1".
            BTN_MotorOn.Click += (s, e) => ApplyCommandForAllMemberAxes("MotorOn=1");
            BTN_MotorOff.Click += (s, e) => ApplyCommandForAllMemberAxes("MotorOn=0");
            BTN_ZeroPosition.Click += (s, e) => ApplyCommandForAllMemberAxes("SetPosition,0");
            BTN_Stop.Click += (s, e) => ApplyCommandForAllMemberAxes("StopVec");
            BTN_Abort.Click += (s, e) => ApplyCommandForAllMemberAxes("Abort");
            // end callbacks

            SetControlIsEnabled(false);
        }

        public void Connect(string axis)
        {
            // Writes the field and not the Axis property, which avoids ChangeAxis and a second
            // RefreshAll.
            _Axis = axis;

            JerkHandler.InitSmoothCombo(CBOX_VecJerk, true);

            VectorM.Connect(axis);
            RefreshAll();
        }

        public void Disconnect()
        {
            VectorM.Disconnect();

            SetControlIsEnabled(false);
            DataChanged = false;
        }

        void ApplyCommandForAllMemberAxes(string command)
        {
            var axes = VectorM.MemberAxes;
            // With no member axes nothing is sent and the enabled state is left unchanged.
            if (axes.Count == 0)
                return;

            SetControlIsEnabled(false);

            var allAxesCommandsList = axes.Select(axis => axis + command).ToList();
            _AllAxesCommandsSender.Send(allAxesCommandsList);
        }

        /// <summary>
        /// Uses Dispatcher.Invoke so that sender and sync callbacks running off the UI thread can
        /// call it; the call blocks until the UI thread has applied the change.
        /// </summary>
        void SetControlIsEnabled(bool isEnabled)
            => Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => IsEnabled = isEnabled));

        #endregion

        #region Refresh and Apply

        public void RefreshAll()
        {
            SetControlIsEnabled(false);
            // The position filter is not added to the list here because it uploads itself on the
            // next line.
            InitCommandsList(true);
            _DCS.StartUploading(Axis);
            _PosFilt.StartUploading(Axis);
        }

        public void ApplyAll() => StartApplyAll(false);

        public void BeginVector()
        {
            try
            {
                // error checking - defaults
                if (SITB_Speed.Value == 0)
                    throw new Exception("Can’t perform motion at zero speed.");

                // error checking - data
                VectorM.IsDataValid();

                // error checking - EasyDataRec
                var edrError = IsEasyDataRecValid?.Invoke();
                if (!String.IsNullOrEmpty(edrError))
                    throw new Exception("Easy Data Recording: " + edrError);

                StartApplyAll(true);            
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(VectorStr, ex.Message, EDialogTheme.ERR, "", "");
            }
        }

        void StartApplyAll(bool isBeginVec)
        {
            // Must be set before the download starts, because DownloadEnded reads it.
            _IsBeginVector = isBeginVec;

            SetControlIsEnabled(false);
            InitCommandsList(false);
            _DCS.StartDownloading(Axis, false);
        }

        void UploadEnded(object sender, SimpleEvent_EventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (_VecTypeTB.Value == 0)  // _VecTypeTB.Value NOT VectorM.IsArc (is changed during downloads!) 
                    RB_Linear.IsChecked = true;
                else
                    RB_Arc.IsChecked = true;

                // Setting IsChecked fires the Checked handlers, which paint the button blue, so
                // both backgrounds are reset afterward.
                RB_Linear.Background = RB_Arc.Background = Brushes.White;
            }));

            SetControlIsEnabled(true);
            // The uploaded values become the new baseline, which also clears the position filter's
            // flag.
            DataChanged = false;
        }

        void DownloadEnded(object sender, SimpleEvent_EventArgs e)
        {
            DataChanged = false;
            Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() => RB_Linear.Background = RB_Arc.Background = Brushes.White));

            // For a plain apply, only the controls are re-enabled.
            if (!_IsBeginVector)
            {
                SetControlIsEnabled(true);
                return;
            }

            // start the motions
            var axes = VectorM.MemberAxes;
            // With member axes A and B this sends AMotionMode=16, BMotionMode=16, AMotorOn=1 and
            // BMotorOn=1, so every mode is set before any motor is turned on.
            var start = axes.Select(axis => $"{axis}{"MotionMode"}={16}").ToList();
            // motor on for all member axes
            start.AddRange(axes.Select(axis => $"{axis}{"MotorOn"}=1"));
            // start!
            _StartMotionSender.Send(start);
        }

        void InitCommandsList(bool isRefresh)
        {
            _CommandsList.Clear();

            // While a vector motion runs, the type, jerk, arc direction and circle count are still
            // uploaded but never downloaded; speed, accelerations and emergency decel can still be
            // changed.
            _CommandsList.Add(new MsgToControlArgs("VecType", _VecTypeTB, null) { DontDownload = VectorM.InVecMotion });
            _CommandsList.Add(new MsgToControlArgs("VecSpeed", SITB_Speed, null));
            _CommandsList.Add(new MsgToControlArgs("VecAccel", SITB_Accel, null));
            _CommandsList.Add(new MsgToControlArgs("VecDecel", SITB_Decel, null));
            _CommandsList.Add(new MsgToControlArgs("VecJerk", CBOX_VecJerk, null) { DontDownload = VectorM.InVecMotion });
            _CommandsList.Add(new MsgToControlArgs("VecEmrgDec", SITB_EmergDecel, null));
            _CommandsList.Add(new MsgToControlArgs("VecArcDir", CBOX_VecArcDir, null) { DontDownload = VectorM.InVecMotion });
            _CommandsList.Add(new MsgToControlArgs("VecNumCircles", SITB_VecNumCycles, null) { DontDownload = VectorM.InVecMotion });

            if (!VectorM.InVecMotion)       // NEVER download these parameter while vector is in progress 
            {
                _CommandsList.AddRange(VectorM.GetParams(isRefresh));

                // On a refresh the filter uploads through its own StartUploading, so its
                // parameters join the list only for downloads.
                if (!isRefresh)             // download only
                    _CommandsList.AddRange(_PosFilt.GetParamsToDownload());
            }

            // Must run before StartUploading or StartDownloading so the sync works on the current
            // list.
            _DCS.InitCommands(_CommandsList, null); 
        }

        #endregion

        #region Snapshots

        public void AppendSnapshotParams(SnapshotParams p)
        {
            // The saved set adds VecMemberAxes, which the download command list does not contain.
            p.ToolNote = "'AbsTrgt' and 'VecArcCenter' parameters are NOT saved to Snapshots";
            p.AppendParams(new List<string>
            {
                "VecType", "VecSpeed", "VecAccel", "VecDecel", "VecJerk", "VecEmrgDec", "VecArcDir", "VecNumCircles", "VecMemberAxes",
            });
        }

        #endregion
    }
}
