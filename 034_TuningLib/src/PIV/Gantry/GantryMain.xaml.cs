/*
 * Hosts the gantry tuning page. Connect picks a plain or scheduled parameter panel, depending on
 * whether the controller knows ScheduleGntry, and wires that panel's buttons. It then builds the
 * command list and sets Axis, which relabels the page and registers the list with a
 * DataControlsSync. Refresh uploads through that sync object. Apply and gantry-on first read
 * status from the linear axis, then download, and gantry-on then sends the enable commands.
 * _IsSettingGantryOn carries the chosen action across these asynchronous steps, and every error is
 * shown in a modal dialog before ErrorEvent is raised.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls;
using StatusesLib;
using static QualaTix.Local;
using static Charter.Design.DesignControllerData;

namespace TuningLib.PIV.Gantry
{
    /// <summary>
    /// Interaction logic for GantryMain.xaml
    /// </summary>
    public partial class GantryMain : StyledUserControl, IMainToolPIV, ISnapshotPage
    {
        #region Events

        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        #endregion Events

        #region Properties

        public bool ButtonsVisible
        {
            set => SP_CommandButtons.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        public Visibility ButtonsVisibility
        {
            set => SP_CommandButtons.Visibility = value;
        }

        public bool IsDataChanged { get; private set; }

        public static bool SimpleYaw => !CommAPIWrapper.MessagesContainer.Contains("GantryYawRef");

        public static bool SupportsScheduling => CommAPIWrapper.MessagesContainer.Contains("ScheduleGntry");

        public static bool PosKiSup {
            get
            {
                // GetDataFromMnemonic can return null, and the null-conditional then makes the
                // comparison false, so a missing mnemonic and a MaxValue of 0 both mean
                // unsupported.
                var supported = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("GantryPosKi");
                return supported?.MaxValue > 0;
            }
        }

        public TextBox LinearPos => TBOX_LinearPos;

        public TextBox Yaw => TBOX_Yaw;

        public TextBox GantryOn => TBOX_GantryOn;

        public TextBox DualLoopStat => TBOX_DualLoopOn;

        private string _Axis;

        public string Axis
        {
            get => _Axis;
            // Uses _GantryParams, so Axis must only be set after Connect has created the panel.
            // The last step registers _Commands with the sync object, so the list must already be
            // complete when this runs.
            set
            {
                _Axis = value;
                bool linear = GantryAxes.IsLinear(value);
                GantryAxes gntAxes = GantryAxes.Axes(value);
                SP_ForHidingByAxis.Visibility = linear || SimpleYaw ? Visibility.Visible : Visibility.Collapsed; //hide it in case it's Yaw and compatibility mode is on
                Canvas.SetTop(SP_ForHidingByAxis, MainCanvasHeight); //make sure it's hidden
                TBLOCK_GType.Text = GantryAxes.AxisType(value);
                BTN_SetDataRec.ToolTip = Format(SetDataRecToolTip, gntAxes.Linear, gntAxes.Yaw);

                TBLOCK_Note1.Text = Format(Note1, gntAxes.Linear, gntAxes.Yaw);
                TBLOCK_Note2.Text = Format(Note2, gntAxes.Linear, gntAxes.Yaw);
                // With axes X and Y this shows "XGantryFdbk=(XPos+YPos)/2" and
                // "YGantryFdbk=XPos-YPos-GantryOffset".
                TBLOCK_Note3.Text = $"{gntAxes.Linear}GantryFdbk=({gntAxes.Linear}Pos+{gntAxes.Yaw}Pos)/2\n{gntAxes.Yaw}GantryFdbk={gntAxes.Linear}Pos-{gntAxes.Yaw}Pos-GantryOffset";

                string linearOrYaw = GantryAxes.LinearAxis(value);
                TBOX_GantryOn.ToolTip = Format(GantryOnToolTip, linearOrYaw,linearOrYaw, GantryAxes.OtherAxis(value));

                _GantryParams.SetLinearOrYaw(value);
                _GantryOffsetArgs.SetAxis(GantryAxes.LinearAxis(value));
                _DataControlsSync.InitCommands(_Commands, null);
            }
        }

        /// <summary>
        /// The same height sets the canvas minimum in Connect and places SP_ForHidingByAxis at the
        /// canvas bottom in the Axis setter.
        /// </summary>
        private int MainCanvasHeight => SupportsScheduling ? 270 : 235; 

        #endregion

        #region Private Members

        /// <summary>
        /// Shared list: rebuilt on each Connect, registered in the Axis setter and appended to
        /// snapshots.
        /// </summary>
        private readonly List<MsgToControlArgs> _Commands = new List<MsgToControlArgs>();

        private readonly APISendWrapper _SendCommand = new APISendWrapper(true);

        private readonly BulkSender _SendBulk = new BulkSender(true);

        /// <summary>
        /// These two senders suppress their own error messages, and their OnDone handlers report
        /// failures through ErrorEventHandler instead.
        /// </summary>
        private readonly BulkSender _GetPreDownloadInfo = new BulkSender(true) { SuppressErrorMessage = true };

        private readonly BulkSender _SendGantryOn = new BulkSender(true) { SuppressErrorMessage = true };

        private readonly DataControlsSync _DataControlsSync;

        private readonly MsgToControlArgs _GantryOffsetArgs;

        /// <summary>
        /// True only when GantryOffset exists and is writable, because a missing mnemonic gives
        /// null and null == false is false.
        /// </summary>
        private bool _GantryOffsetRW;

        private IGantryParams _GantryParams;

        /// <summary>
        /// Set in StartDownloading and read later in GotPreDownloadInfo and
        /// DownloadEndedEventHandler to tell gantry-on apart from a plain apply.
        /// </summary>
        private bool _IsSettingGantryOn;

        #endregion Private Members

        #region Constructor

        public GantryMain(MainToolType.Types mainTool)
        {
            InitializeComponent();

            BTN_SetDataRec.Visibility = mainTool == MainToolType.Types.FloatingGantry ? Visibility.Collapsed : Visibility.Visible;

            // The callback marks the page as changed, and upload or download completion clears the
            // mark again.
            _DataControlsSync = new DataControlsSync("Gantry", () => IsDataChanged = true);
            _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
            _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
            _DataControlsSync.ErrorEvent += ErrorEventHandler;
            _SendCommand.ErrorEvent += ErrorEventHandler;

            _GetPreDownloadInfo.OnDone += GotPreDownloadInfo;
            _SendGantryOn.OnDone += DoneGantryOn;
            _GantryOffsetArgs = new MsgToControlArgs("GantryOffset", SFTB_GantryOffset);
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Sends to the current Axis only, while the panel's motor buttons send to both axes.
        /// </summary>
        public void MotorOn()
        {
            _SendCommand.SendMessage(Axis, "MotorOn=1");
        }

        public void MotorOff()
        {
            _SendCommand.SendMessage(Axis, "MotorOn=0");
        }

        /// <summary>
        /// The index must be valid for SchedDataDisp, and Connect must have run first.
        /// </summary>
        public void SetSchedulingMode(int index)
        {
            TBLOCK_SchedMode.Text = "(" + Scheduling.SchedulingMain.SchedDataDisp[index].Name + ")";
            _GantryParams.SetSchedulingMode(index);
        }

        public void Connect(string axis)
        {
            CANVAS_Main.MinHeight = MainCanvasHeight;
            TBLOCK_SchedMode.Visibility = SupportsScheduling ? Visibility.Visible : Visibility.Collapsed;
            _GantryParams = !SupportsScheduling ? new GantryParams() : new GantrySchedParams();
            _GantryParams.BtnGantryOn.Click += BTN_GantryOn_OnClick;
            _GantryParams.BtnGantryOff.Click += BTN_GantryOff_OnClick;
            _GantryParams.BtnMotorsOn.Click += BTN_MotorsOn_OnClick;
            _GantryParams.BtnMotorsOff.Click += BTN_MotorsOff_OnClick;
            _GantryParams.BtnHoming.Click += BTN_PerformHoming_OnClick;
            _GantryParams.SetScalingSupported(AnyScalingSupported);
            CC_Params.Content = _GantryParams;

            _GantryOffsetRW = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("GantryOffset")?.ReadOnly == false;
            SP_GantryOffset.Visibility = _GantryOffsetRW ? Visibility.Visible : Visibility.Collapsed;

            // Clearing first keeps repeated Connect calls from adding duplicate entries.
            _Commands.Clear();
            _Commands.AddRange(_GantryParams.GetParams());
            if(_GantryOffsetRW)
            {
                _Commands.Add(_GantryOffsetArgs);
            }

            // Assigned last because the setter passes the finished _Commands list to the sync
            // object.
            Axis = axis;
        }

        public void Disconnect()
        {
            _DataControlsSync.ClearControls();
            TBOX_GantryOn.Text = "";
            IsDataChanged = false;
        }

        public void RefreshAll()
        {
            StartUploading();
        }

        public void ApplyAll()
        {
            StartDownloading(false);
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            p.AppendParams(_Commands);
        }

        #endregion Public Methods

        #region Private Methods

        private void StartUploading()
        {
            _DataControlsSync.StartUploading(Axis);
        }

        /// <summary>
        /// Upload is done
        /// </summary>
        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            IsDataChanged = false;
            UploadEndedEvent?.Invoke(this, e);
        }

        private void StartDownloading(bool isSettingGantryOn)
        {
            _IsSettingGantryOn = isSettingGantryOn;
            string linear = GantryAxes.LinearAxis(Axis);
            // The order matters: GotPreDownloadInfo reads index 0 as MotionStat, 1 as MotorOn and
            // 2 as GantryOn.
            List<string> sendError = new List<string>{ $"{linear}MotionStat" };
            if(_GantryOffsetRW)
            {
                sendError.Add($"{linear}MotorOn");
                sendError.Add($"{linear}GantryOn");
            }
            _GetPreDownloadInfo.Send(sendError);
        }

        private void GotPreDownloadInfo(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                ErrorEventHandler(this, new SimpleEvent_EventArgs(state));
                return;
            }

            // Gantry mode is refused unless the linear axis MotionStat reads exactly "0". A plain
            // apply skips this check.
            if (_IsSettingGantryOn && results[0].MsgReceived != "0")
            {
                ErrorEventHandler(this, new SimpleEvent_EventArgs(Format(Error_CantSwitchToGantryMode, "MotionStat")));
                return;
            }

            // The offset is left out of the download when both MotorOn and GantryOn read nonzero,
            // so results "0","1","1" skip it and "0","1","0" send it. When the offset is not
            // writable, the short-circuit keeps indexes 1 and 2, which do not exist then, from
            // being read.
            _GantryOffsetArgs.DontDownload = _GantryOffsetRW && results[1].MsgReceived != "0" && results[2].MsgReceived != "0";

            _DataControlsSync.StartDownloading(Axis, false);
        }

        /// <summary>
        /// Download is done
        /// </summary>
        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            IsDataChanged = false;
            // Only a plain apply raises DownloadEndedEvent; the gantry-on path ends without it.
            if (!_IsSettingGantryOn)
            {
                DownloadEndedEvent?.Invoke(this, e);
                return;
            }

            GantryAxes gntAxes = GantryAxes.Axes(Axis);
            List<string> gantryOnCommands = new List<string>();
            // With a read-only offset and axes X and Y this sends "XMotorOn=1", "YMotorOn=1",
            // "XGantryOn=1". With a writable offset only "XGantryOn=1" is sent.
            if(!_GantryOffsetRW)
            {
                gantryOnCommands.Add($"{gntAxes.Linear}MotorOn=1");
                gantryOnCommands.Add($"{gntAxes.Yaw}MotorOn=1");
            }
            gantryOnCommands.Add($"{gntAxes.Linear}GantryOn=1");
            _SendGantryOn.Send(gantryOnCommands);
        }

        /// <summary>
        /// Reports only failures; a success raises no event.
        /// </summary>
        private void DoneGantryOn(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                ErrorEventHandler(this, new SimpleEvent_EventArgs(state));
            }
        }

        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            ModalDialogHandler.Instance.Show("Gantry", e.Message);
            ErrorEvent?.Invoke(sender, e);
        }

        private void BTN_MotorsOn_OnClick(object sender, RoutedEventArgs e)
        {
            SendBothAxes("MotorOn=1");
        }

        private void BTN_MotorsOff_OnClick(object sender, RoutedEventArgs e)
        {
            SendBothAxes("MotorOn=0");
        }

        private void BTN_PerformHoming_OnClick(object sender, RoutedEventArgs e)
        {
            // Any text other than GantryOn_OFF blocks homing, including the empty text left by
            // Disconnect.
            if (TBOX_GantryOn.Text == GantryOn_OFF)
            {
                SendBothAxes("HomingOn=1");
            }
            else
            {
                ModalDialogHandler.Instance.Show("Gantry", Error_HomingNotAllowedWhenGantryModeIsOn);
            }
        }

        private void BTN_GantryOn_OnClick(object sender, RoutedEventArgs e)
        {
            StartDownloading(true);
        }

        private void BTN_GantryOff_OnClick(object sender, RoutedEventArgs e)
        {
            // Gantry off goes straight to the linear axis, with no status read and no download.
            _SendCommand.SendMessage(GantryAxes.LinearAxis(Axis), "GantryOn=0");
        }

        private void SendBothAxes(string cmd)
        {
            // Puts each axis name in front of cmd, so "HomingOn=1" with X and Y gives
            // "XHomingOn=1" and "YHomingOn=1" in one bulk send.
            GantryAxes gntAxes = GantryAxes.Axes(Axis);
            _SendBulk.Send(new List<string> { gntAxes.Linear + cmd, gntAxes.Yaw + cmd });
        }
        #endregion Private Methods
    }
}
