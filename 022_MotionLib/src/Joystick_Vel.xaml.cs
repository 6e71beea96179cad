/*
 * Drives a joystick-velocity motion page for one axis, following the same request and callback
 * chain as the position page but with the JoyVel modes. A refresh reads the device motion mode,
 * sets the Direct/Indirect radio buttons and uploads the other values. Apply and begin-motion read
 * the mode again and then download, either just the mode argument (direct) or everything after a
 * jerk check (indirect). A begin-motion request finally starts the motion through MoveHandling.
 * The page stays disabled from each request until FinishAction or ErrorEventHandler runs.
 */
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace MotionLib
{
    public partial class Joystick_Vel : UserControl, ISnapshotPage
    {
        private string _Axis;
        /// <summary>
        /// Chooses which branch of GotMotionModeEventHandler runs: true after RefreshAll, false
        /// after StartDownloading.
        /// </summary>
        private bool _IsUploading;
        private readonly List<MsgToControlArgs> _Commands;
        private readonly SmartIntTextBox _SITB_MotionMode;
        /// <summary>
        /// None means apply only; a JoyVel mode means start that motion after the download
        /// completes.
        /// </summary>
        private EMotionMode _BeginMotionMode;
        private readonly DataControlsSync _DataControlsSync;
        private readonly DataControlsDL _DirectMoveDownloader;
        private readonly List<MsgToControlArgs> _DirectMoveCommands;
        /// <summary>
        /// The same instance sits in both command lists, so its DontDownload value affects the
        /// direct and the indirect download alike.
        /// </summary>
        private readonly MsgToControlArgs _MotionModeArgs; // special arg for when in direct mode, but mode wasn't download
        private readonly MotionGeneralServices _GetJerk;
        private readonly MotionGeneralServices _GetMotionMode;
        private readonly MotionGeneralServices _GetMotionStat;
        private readonly MoveHandling _MoveHandling;

        #region Public

        public const string JoyVelStr = "Joystick Velocity";

        /// <summary>
        /// Raised through the DataControlsSync callback on edits and reset when an action finishes
        /// or the page disconnects.
        /// </summary>
        public bool IsDataChanged { get; private set; }

        public string Axis
        {
            get { return _Axis; }
            // Assigning an axis triggers a full refresh immediately.
            set
            {
                _Axis = value;
                CTRL_Buttons.Axis = value;
                RefreshAll();
            }
        }

        public Joystick_Vel()
        {
            _Commands = new List<MsgToControlArgs>();
            _DirectMoveCommands = new List<MsgToControlArgs>();
            _DirectMoveDownloader = new DataControlsDL();
            _SITB_MotionMode = new SmartIntTextBox { IsSuppressDataChangedEvent = true };
            _GetJerk = new MotionGeneralServices();
            _GetMotionMode = new MotionGeneralServices();
            _GetMotionStat = new MotionGeneralServices();
            _MoveHandling = new MoveHandling();

            InitializeComponent();

            _DataControlsSync = new DataControlsSync(JoyVelStr, () => IsDataChanged = true);
            _DataControlsSync.UploadEndedEvent += (s, e) => FinishAction();
            _DataControlsSync.DownloadEndedEvent += (s, e) => DownloadEndedEventHandler("");
            _DataControlsSync.ErrorEvent += ErrorEventHandler;
            _DirectMoveDownloader.OnDone += DownloadEndedEventHandler;
            _GetJerk.ServiceEndedEvent += ContinueDownloadingForIndirect;
            _GetJerk.ErrorEvent += ErrorEventHandler;
            _GetMotionMode.ServiceEndedEvent += GotMotionModeEventHandler;
            _GetMotionMode.ErrorEvent += ErrorEventHandler;
            _GetMotionStat.ServiceEndedEvent += GotMotionStat;
            _GetMotionStat.ErrorEvent += ErrorEventHandler;
            _MoveHandling.MotionStartedEvent += (sender, args) => FinishAction();
            _MoveHandling.ErrorEvent += ErrorEventHandler;
            CTRL_Buttons.BTN_RefreshAll.Click += (sender, args) => RefreshAll();
            CTRL_Buttons.BTN_ApplyAll.Click += (sender, args) => ApplyAll();


            // Excluded from upload because the mode is read separately and shown through the radio
            // buttons rather than through this box.
            _MotionModeArgs = new MsgToControlArgs("MotionMode", _SITB_MotionMode) { DontUpload = true };
            _Commands.Add(_MotionModeArgs);

            // Appends the shared motion parameters after the mode argument, so _Commands holds the
            // mode first.
            CTRL_MotionsCommon.AddToCommandsList(_Commands);

            _DirectMoveCommands.Add(_MotionModeArgs);

            // Enabled only once a refresh or action completes.
            IsEnabled = false;
        }

        public void SetInPortIndex(string idx)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                TBLOCK_AnalogInputAxis.Text = idx;
            }));
        }

        public void SetInPortVal(string text, Brush fg, string tooltip)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                TBOX_InPort.Text = text;
                TBOX_InPort.Foreground = fg;
                TBOX_InPort.ToolTip = tooltip;
            }));
        }

        /// <summary>
        /// Prepares the smoothing data and the command list before setting Axis, since the setter
        /// starts a refresh that uses them.
        /// </summary>
        public void Connect(string axis)
        {
            CTRL_MotionsCommon.RefreshSmoothData();
            _DataControlsSync.InitCommands(_Commands);
            Axis = axis;
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            p.AppendParams(_Commands);
        }

        public void Disconnect()
        {
            TBOX_InPort.Text = "";
            _DataControlsSync.ClearControls();
            IsDataChanged = false;
            IsEnabled = false;
        }

        /// <summary>
        /// Flags the coming mode reply as an upload, so the handler will set the radio buttons and
        /// upload the values.
        /// </summary>
        public void RefreshAll()
        {
            IsEnabled = false;
            _IsUploading = true;
            _GetMotionMode.GetMotionMode(_Axis);
        }

        #endregion Public

        #region Private

        public void ApplyAll()
        {
            StartDownloading(EMotionMode.None);
        }

        /// <summary>
        /// Records what should happen after the download, then asks for the current mode so the
        /// handler can compare it with the selection.
        /// </summary>
        private void StartDownloading(EMotionMode afterDownloadMotionMode)
        {
            IsEnabled = false;
            _BeginMotionMode = afterDownloadMotionMode;
            _IsUploading = false;
            _GetMotionMode.GetMotionMode(_Axis);
        }

        private void GotMotionModeEventHandler(object sender, SyvaZoEventArgs e)
        {
            // An unparsable reply yields 0.
            int.TryParse(e.MsgReceived, out int AppMotionMode);
            if (_IsUploading)
            {
                // Any reported mode other than JoyVelDirect selects Indirect.
                if (AppMotionMode == (int)EMotionMode.JoyVelDirect)
                    Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { RADIO_DirectMode.IsChecked = true; }));
                else
                    Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { RADIO_IndirectMode.IsChecked = true; }));
                _DataControlsSync.StartUploading(Axis);
            }
            else
            {
                var currMode = EMotionMode.None;
                // Synchronous Invoke guarantees currMode holds the radio selection before it is
                // compared; the box value becomes what the mode argument downloads.
                Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    currMode = (RADIO_DirectMode.IsChecked == true ? EMotionMode.JoyVelDirect : EMotionMode.JoyVelIndirect);
                    _SITB_MotionMode.Value = (int)currMode;
                }));

                if (_BeginMotionMode == EMotionMode.None)
                {
                    // True when the device already runs the selected mode, so only the other
                    // values are written.
                    _MotionModeArgs.DontDownload = AppMotionMode == (int)currMode;

                    if (currMode == EMotionMode.JoyVelDirect)
                        _DirectMoveDownloader.StartDownloading(_DirectMoveCommands, Axis);
                    else if (currMode == EMotionMode.JoyVelIndirect)
                        _GetJerk.IsCanDownloadJerk(Axis);
                }
                else
                {
                    // Begin-motion path: the mode chosen in GotMotionStat decides the branch, and
                    // the indirect branch never downloads the mode argument.
                    if (_BeginMotionMode == EMotionMode.JoyVelDirect)
                        _DirectMoveDownloader.StartDownloading(_DirectMoveCommands, Axis);
                    else if (_BeginMotionMode == EMotionMode.JoyVelIndirect)
                    {
                        _MotionModeArgs.DontDownload = true;
                        _GetJerk.IsCanDownloadJerk(Axis);
                    }
                }
            }
        }

        private void ContinueDownloadingForIndirect(object sender, SyvaZoEventArgs e)
        {
            // Any reply other than "JerkOK" turns the smoothing download off, but the full
            // download still starts.
            CTRL_MotionsCommon.IsDownloadSmooth = e.MsgReceived == "JerkOK";
            _DataControlsSync.StartDownloading(Axis);
        }

        private void DownloadEndedEventHandler(string err)
        {
            // A non-empty string comes only from DataControlsDL and is routed to the error
            // handler.
            if (!string.IsNullOrEmpty(err))
            {
                ErrorEventHandler(this, new SimpleEvent_EventArgs(err));
                return;
            }

            // With no pending motion, the apply is complete; otherwise MoveHandling starts the
            // motion and its MotionStartedEvent calls FinishAction.
            if (_BeginMotionMode == EMotionMode.None)
            {
                FinishAction();
                return;
            }

            _MoveHandling.Start(Axis, _BeginMotionMode);
        }

        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            // Only re-enables the page; the changed-data flag is untouched.
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    IsEnabled = true;
                }));
        }

        private void BTN_BeginMotion_Click(object sender, RoutedEventArgs e)
        {
            // Goes straight to the motion-status query; this page has no zero-speed check before
            // it.
            _GetMotionStat.GetMotionStat(Axis);
        }

        private void GotMotionStat(object sender, SyvaZoEventArgs e)
        {
            // A status other than "0" refuses the motion, shows the dialog and re-enables the
            // page.
            if (e.MsgReceived != "0")
            {
                ModalDialogHandler.Instance.Show(JoyVelStr, MoveHandling.GetErrStr(JoyVelStr), EDialogTheme.Error);

                ErrorEventHandler(this, new SimpleEvent_EventArgs());
                return;
            }

            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                // Runs on the UI thread because it reads the radio button; the selected JoyVel
                // mode becomes _BeginMotionMode.
                StartDownloading(RADIO_DirectMode.IsChecked == true ? EMotionMode.JoyVelDirect : EMotionMode.JoyVelIndirect);
            }));
        }

        private void FinishAction()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                IsEnabled = true;
            }));
            // Reset after the UI re-enable has run, because Invoke waits for it.
            IsDataChanged = false;
        }

        #endregion Private
    }
}
