/*
 * A WPF page for setting up gantry mode, in which one axis drives the linear motion and a paired
 * axis drives the yaw. Connect must run first: it picks a scheduled or plain parameter panel,
 * wires that panel's buttons, loads its parameter commands into _Commands and then sets Axis,
 * which fills in the labels and initializes DataControlsSync. Refresh and apply go through
 * DataControlsSync, but every download first asks for the MotionStat of the linear axis. Switching
 * gantry on is a chain of callbacks: MotionStat check, parameter download, motor on for the linear
 * axis, motor on for the yaw axis, then GantryOn=1 to the linear axis.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using MotionLib;
using PCSuiteCommons;
using PCSuiteControls;


namespace TuningLib.PIV
{
    public partial class Gantry : IMainToolPIV, ISnapshotPage
    {

        /// <summary>
        /// Parameter commands taken from the current panel; the sync object, snapshots and every
        /// download use this same list.
        /// </summary>
        private readonly List<MsgToControlArgs> _Commands = new List<MsgToControlArgs>();
        private string _Axis;
        internal const string GantryPosGain = "GantryPosGain";
        internal const string GantryAccFFW = "GantryAccFFW";
        internal const string GantryVelGain = "GantryVelGain";
        internal const string GantryVelKi = "GantryVelKi";
        /// <summary>
        /// Null until Connect runs; the Axis setter and SetSchedulingMode use it without a null
        /// check.
        /// </summary>
        private IGantryParams _GantryParams;
        private readonly DataControlsSync _DataControlsSync;
        private readonly MotionGeneralServices _MotionGeneralServices = new MotionGeneralServices();
        /// <summary>
        /// _SendMotorOn and _GetMotionStat are separate instances, so their ServiceEndedEvent
        /// handlers react only to the gantry-on chain and not to the plain motor buttons, which use
        /// _MotionGeneralServices.
        /// </summary>
        private readonly MotionGeneralServices _SendMotorOn = new MotionGeneralServices();
        private readonly MotionGeneralServices _GetMotionStat = new MotionGeneralServices();
        private readonly APISendWrapper _SendHomingOn = new APISendWrapper(true);
        private readonly APISendWrapper _SendGantryOn = new APISendWrapper(true);
        /// <summary>
        /// Set on each StartDownloading call and read later by GotMotionStat and
        /// DownloadEndedEventHandler to decide whether the gantry-on chain continues.
        /// </summary>
        private bool _IsSettingGantryOn;
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        public Visibility ButtonsVisibility
        {
            set
            {
                SP_CommandButtons.Visibility = value;
            }
        }

        public bool IsDataChanged { get; private set; }

        /// <summary>
        /// True when the controller has no GantryYawRef mnemonic.
        /// </summary>
        public static bool SimpleYaw
        {
            get { return CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("GantryYawRef") == null; }
        }

        public TextBox LinearPos { get { return TBOX_LinearPos; } }

        public TextBox Yaw { get { return TBOX_Yaw; } }

        public TextBox GantryOn { get { return TBOX_GantryOn; } }

        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                var isLinear = GantryAxes.IsLinear(value);
                var gantryAxes = GantryAxes.Axes(value);
                // The section is hidden only for a yaw axis when a yaw reference exists.
                SP_ForHidingByAxis.Visibility = isLinear || SimpleYaw ?
                                                Visibility.Visible : Visibility.Collapsed;
                TBLOCK_GType.Text = GantryAxes.AxisType(value);
                BTN_SetDataRec.ToolTip = "Defines typical data recording setup for the Linear and Yaw " +
                    "motions of " + gantryAxes.Linear + " and " + gantryAxes.Yaw + " axes";
                TBLOCK_Note1.Text = "Axis " + gantryAxes.Linear +
                                    " is used for Linear motion profile, control and feedback\n" +
                                    "Axis " + gantryAxes.Yaw + " is used for Yaw reference, control and feedback";
                TBLOCK_Note2.Text = "For proper operation of the Gantry mode, " + gantryAxes.Linear +
                                    " and " + gantryAxes.Yaw + " axes user-units must be set identically";
                TBLOCK_Note3.Text = gantryAxes.Linear + "GantryFdbk=(" + gantryAxes.Linear + "Pos+" +
                                      gantryAxes.Yaw + "Pos)/2\n" + gantryAxes.Yaw +
                                      "GantryFdbk=" + gantryAxes.Linear + "Pos-" + gantryAxes.Yaw + "Pos-GantryOffset";
                // The panel is switched to the linear or yaw parameter set before InitCommands
                // binds _Commands to the controls.
                _GantryParams.SetLinearOrYaw(value);
                _DataControlsSync.InitCommands(_Commands, null);
            }
        }

        public static bool SupportsScheduling()
        {
            // Scheduling is detected by GantryPosGain being an array parameter; a missing mnemonic
            // means no scheduling.
            MessageData data = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(GantryPosGain);
            return data != null && data.IsArray;
        }

        public Gantry(MainToolType.Types mainTool)
        {
            InitializeComponent();
            BTN_SetDataRec.Visibility = mainTool == MainToolType.Types.FloatingGantry ?
                       Visibility.Collapsed : Visibility.Visible;
            // The callback marks the page as changed whenever a bound control is edited.
            _DataControlsSync = new DataControlsSync("Gantry", () => IsDataChanged = true);
            _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
            _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
            _DataControlsSync.ErrorEvent += ErrorEventHandler;
            _MotionGeneralServices.ErrorEvent += ErrorEventHandler;
            _GetMotionStat.ErrorEvent += ErrorEventHandler;
            _GetMotionStat.ServiceEndedEvent += GotMotionStat;
            _SendMotorOn.ServiceEndedEvent += SentMotorOn;
        }

        public void MotorOn()
        {
            _MotionGeneralServices.MotorOn(Axis);
        }

        public void MotorOff()
        {
            _MotionGeneralServices.MotorOff(Axis);
        }

        public void SetSchedulingMode(int index)
        {
            // The index goes straight into Scheduling.SchedDataDisp, so it must be in that list's
            // range.
            TBLOCK_SchedMode.Text = "(" + Scheduling.SchedDataDisp[index].Name + ")";
            _GantryParams.SetSchedulingMode(index);
        }

        public void Connect(string axis)
        {
            var supportsScheduling = SupportsScheduling();
            CANVAS_Main.MinHeight = supportsScheduling ? 275 : 235;
            TBLOCK_SchedMode.Visibility = supportsScheduling ? Visibility.Visible : Visibility.Collapsed;
            // A new panel is built on each Connect, so the button handlers below go onto the new
            // instance.
            _GantryParams = supportsScheduling ? (IGantryParams)new GantrySchedParams() : new GantryParams();
            _GantryParams.BtnGantryOn.Click += BTN_GantryOn_OnClick;
            _GantryParams.BtnGantryOff.Click += BTN_GantryOff_OnClick;
            _GantryParams.BtnMotorsOn.Click += BTN_MotorsOn_OnClick;
            _GantryParams.BtnMotorsOff.Click += BTN_MotorsOff_OnClick;
            _GantryParams.BtnHoming.Click += BTN_PerformHoming_OnClick;
            CC_Params.Content = _GantryParams;
            // Clearing first keeps a repeated Connect from adding the parameters twice.
            _Commands.Clear();
            _Commands.AddRange(_GantryParams.GetParams());
            // The setter runs last because it needs _GantryParams and the filled _Commands.
            Axis = axis;
        }

        public void Disconnect()
        {
            _DataControlsSync.ClearControls();
            TBOX_GantryOn.Text = "";
            // Only the GantryOn box is cleared by hand, because DataControlsSync.ClearControls
            // handles the other controls.
            IsDataChanged = false;
        }

        public void RefreshAll()
        {
            StartUploading();
        }

        public void ApplyAll()
        {
            // A plain apply passes false, so GotMotionStat downloads whatever MotionStat holds.
            StartDownloading(false);
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            p.AppendParams(_Commands);
        }

        private void StartUploading()
        {
            _DataControlsSync.StartUploading(Axis);
        }

        private void StartDownloading(bool isSettingGantryOn)
        {
            _IsSettingGantryOn = isSettingGantryOn;
            // Only the linear axis's MotionStat is queried; the download itself starts in
            // GotMotionStat.
            _GetMotionStat.GetMotionStat(GantryAxes.LinearAxis(Axis));
        }

        private void GotMotionStat(object s, SyvaZoEventArgs args)
        {
            // When gantry is being switched on, any reply other than the exact string "0" stops
            // the chain before the download, and the dialog is the only result.
            if (_IsSettingGantryOn && args.MsgReceived != "0")
            {
                const string title = "Gantry";
                const string text = "Can't switch to Gantry mode while MotionStat != 0";
                ModalDialogHandler.Instance.Show(title, text);
                return;
            }
            _DataControlsSync.StartDownloading(Axis, false);
        }

        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            IsDataChanged = false;
            if (UploadEndedEvent != null) UploadEndedEvent(this, e);
        }

        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            IsDataChanged = false;
            // During gantry-on the page does not raise DownloadEndedEvent; instead the linear
            // motor is enabled, and SentMotorOn takes the chain further.
            if (_IsSettingGantryOn)
            {
                _SendMotorOn.MotorOn(GantryAxes.LinearAxis(Axis));
                return;
            }
            if (DownloadEndedEvent != null) DownloadEndedEvent(this, e);
        }

        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            // The original sender is passed on, so listeners see which service failed.
            if (ErrorEvent != null) ErrorEvent(sender, e);
        }

        private void BTN_MotorsOn_OnClick(object sender, RoutedEventArgs e)
        {
            var gantryAxes = GantryAxes.Axes(Axis);
            _MotionGeneralServices.MotorOn(gantryAxes.Linear);
            _MotionGeneralServices.MotorOn(gantryAxes.Yaw);
        }

        private void BTN_MotorsOff_OnClick(object sender, RoutedEventArgs e)
        {
            var gantryAxes = GantryAxes.Axes(Axis);
            _MotionGeneralServices.MotorOff(gantryAxes.Linear);
            _MotionGeneralServices.MotorOff(gantryAxes.Yaw);
        }

        private void BTN_PerformHoming_OnClick(object sender, RoutedEventArgs e)
        {
            // Homing is allowed only when the box reads exactly "OFF"; an empty box after
            // Disconnect counts as not OFF and shows the dialog.
            if (TBOX_GantryOn.Text == "OFF")
            {
                var gantryAxes = GantryAxes.Axes(Axis);
                // HomingOn=1 goes to both axes one after the other.
                _SendHomingOn.SendMessage(gantryAxes.Linear, "HomingOn=1");
                _SendHomingOn.SendMessage(gantryAxes.Yaw, "HomingOn=1");
            }
            else
            {
                const string title = "Gantry";
                const string text = "Homing isn't allowed when Gantry mode is ON";
                ModalDialogHandler.Instance.Show(title, text);
            }
        }

        private void BTN_GantryOn_OnClick(object sender, RoutedEventArgs e)
        {
            StartDownloading(true);
        }

        private void SentMotorOn(object sender, SyvaZoEventArgs args)
        {
            var gantryAxes = GantryAxes.Axes(Axis);
            // The finished motor-on is identified by the axis name at the start of the sent
            // message: the linear motor leads to the yaw motor, and the yaw motor leads to
            // GantryOn=1. If one axis name is a prefix of the other, the linear branch matches
            // first.
            if (args.MsgSent.StartsWith(gantryAxes.Linear))
                _SendMotorOn.MotorOn(gantryAxes.Yaw);
            else if (args.MsgSent.StartsWith(gantryAxes.Yaw))
                _SendGantryOn.SendMessage(gantryAxes.Linear, "GantryOn=1");
        }

        private void BTN_GantryOff_OnClick(object sender, RoutedEventArgs e)
        {
            var gantryAxes = GantryAxes.Axes(Axis);
            // GantryOn=0 goes only to the linear axis, without a MotionStat check or a download.
            _SendGantryOn.SendMessage(gantryAxes.Linear, "GantryOn=0");
        }
    }
}
