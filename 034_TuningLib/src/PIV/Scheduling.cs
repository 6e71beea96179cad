/*
 * Hosts the scheduling-mode page for one axis: a combo box chooses among fourteen modes, and the
 * selected mode's parameter panel is shown below it. Two DataControlsSync objects work in a chain.
 * _ModeDCS transfers the mode value. When it ends, it starts _SubToolDCS, which transfers the
 * current panel's parameters and then raises the page's own end event. Connect must run before
 * RefreshAll or ApplyAll, because it binds the mode mnemonic and sets Axis. The selection handler,
 * the upload chain and the _IsUploading flag share _CurrSched, so the mode value is always
 * transferred before the parameters that depend on it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons.Logging;

namespace TuningLib.PIV
{
    /// <summary>
    /// Interaction logic for Scheduling.xaml
    /// </summary>
    public partial class Scheduling : UserControl, ISnapshotPage
    {
        /// <summary>
        /// Raised after every selection change with the chosen index, where a negative index is
        /// reported as 0.
        /// </summary>
        internal Action<int> SchedulingModeChanged { get; set; }

        /// <summary>
        /// Transfers only the scheduling-mode value; its end events start the parameter transfer
        /// rather than ending the page's operation.
        /// </summary>
        private readonly DataControlsSync _ModeDCS;
        /// <summary>
        /// Transfers the parameters of whichever panel is in _CurrSched; its commands are rebound
        /// each time a transfer starts.
        /// </summary>
        private readonly DataControlsSync _SubToolDCS;
        private readonly List<ModeContainer> _Modes;
        /// <summary>
        /// Null for the modes without a panel (None, Manual/DInput and Unknown), which makes the
        /// chain finish after the mode value alone.
        /// </summary>
        private IScheduling _CurrSched;
        /// <summary>
        /// True from RefreshAll until the upload ends or fails; while it is set, a selection change
        /// does not start its own parameter upload.
        /// </summary>
        private bool _IsUploading;
        /// <summary>
        /// The flags are set by the DataControlsSync change callbacks and cleared once a transfer
        /// or a Disconnect has accounted for them.
        /// </summary>
        internal bool IsDataChanged => _SchedModeChanged || _SchedParamsChanged;
        private bool _SchedModeChanged;
        private bool _SchedParamsChanged;
        internal string Axis { get; set; }
        /// <summary>
        /// After Connect this holds exactly one binding, the mode mnemonic to the combo box.
        /// </summary>
        private readonly List<MsgToControlArgs> _Commands = new List<MsgToControlArgs>();
        private const string ToolStr = "Scheduling";
        private readonly MainToolType.Types _MainTool;
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        /// <summary>
        /// Creates a new instance of the Scheduling class
        /// </summary>
        /// <param name="mainTool">Current tool</param>
        public Scheduling([NotNull] MainToolType.Types mainTool)
        {
            InitializeComponent();

            _MainTool = mainTool;
            // The names are numbered 0 to 12 in list order, and the combo box items are added in
            // the same order, so SelectedIndex picks the entry at the same position; the code
            // below also addresses entries 8 to 12 by index. Shared panel classes still get
            // separate instances per mode.
            _Modes = new List<ModeContainer>
            {
                new ModeContainer(null, "0 – None", "Control filter scheduling is off. Control set number 1 is always used."),
                new ModeContainer(null, "1 – Manual/DInput", "The active control set can be controlled manually (by writing to ScheduleSet), or it can be controlled using one of the digital inputs by proper setting of DInMode[]."),
                new ModeContainer(new Shceduling_ForOptimalSettlingByTime(), "2 – Optimal settling by time", "Control Set 1 is used during motion, Control Set 2 is used during settling and Set 3 is used at all other times.\nSettling is a user defined time, in msec, that starts from end-of-motion."),
                new ModeContainer(new Scheduling_ForOptimalSettlingByInTarget(), "3 – Optimal settling by in-target", "Control Set 1 is used during motion, Control Set 2 is used during settling and Control Set 3 is used at all other times.\nSettling is the time from end-of-motion till the axis is settled into the target position (in-target)."),
                new ModeContainer(new Scheduling_ByVelocityRange(), "4 – By velocity range", "Control Set 1 is used while velocity is below ScheduleVel[1], Control Set 2 is used while velocity is below ScheduleVel[2] (and above ScheduleVel[1]) and so on … Control Set 5 is used while velocity is above ScheduleVel[4].\nabs(Vel[1]) (absolute of filtered velocity) is used for these scheduling decisions."),
                new ModeContainer(new Scheduling_ByPositionRange(), "5 – By position range", "Control Set 1 is used while position is below SchedulePos[1], Control Set 2 is used while position is below SchedulePos[2] (and above SchedulePos[1]) and so on … Control Set 5 is used while position is above SchedulePos[4]."),
                new ModeContainer(new Scheduling_ForQuietStanding(), "6 – For quiet standing", "Control Set 2 is used during motions and for a defined time following the end of a motion. Control Set 1 is used at all other times (when standing in position)."),
                new ModeContainer(new Scheduling_ByPulseDirectionPulses(), "7 – By Pulse/Direction pulses", "Control Set 1 is used after a user defined time of no input pulses at the pulse/direction input port. Control Set 2 is used at all other times (during incoming pulses and for this defined time after the last pulse)."),
                new ModeContainer(new Scheduling_ByTemperatureRange(), "8 – By temperature range", "Set 1 is used while MotorTemp is below ScheduleTemp[1], Set 2 is used while MotorTemp is below ScheduleTemp[2] (and above ScheduleTemp[1]) and so on … Set 5 is used while MotorTemp is above ScheduleTemp[4]."),
                new ModeContainer(new Scheduling_ByVelocityRange(), "9 – By velocity range - interpolated", "An interpolation between control set (i) and control set (i+1) is used in the range of velocity between ScheduleVel[i-1] and ScheduleVel[i], for i=1 to 4. ScheduleVel[0] is considered to be 0. Control set 5 is used while velocity is above ScheduleVel[4]."),
                new ModeContainer(new Scheduling_ByPositionRange(), "10 – By position range - interpolated", "An interpolation between control set (i) and control set (i+1) is used in the range of position between SchedulePos[i-1] and SchedulePos[i], for i=1 to 4. SchedulePos[0] is considered to be 0. Control set 5 is used while position is above SchedulePos[4]."),
                new ModeContainer(new Scheduling_ByPulseDirectionPulses(), "11 - CNCA corner gain scheduling", "To be used for CNCA motions only, to improve tracking performance in corners and after the corners.\nThe 1st set is used when not in motion and non - motion segments.\nThe 2nd set is used during linear motion segments.\nThe 3rd is used during all other motion segments (targeting corners).\nThe 4th set is used for a user defined time after ending the usage of the 3rd set."),
                new ModeContainer(new Scheduling_ByPulseDirectionPulses(), "12 - CNCB corner gain scheduling", "To be used for CNCB motions only, to improve tracking performance in corners and after the corners.\nThe 1st set is used when not in motion and non - motion segments.\nThe 2nd set is used during linear motion segments.\nThe 3rd is used during all other motion segments (targeting corners).\nThe 4th set is used for a user defined time after ending the usage of the 3rd set."),
                new ModeContainer(null, DataControlsSync.UnknownStr, "Unknown scheduling mode")
            };

            foreach (ModeContainer mode in _Modes)
            {
                CBOX_SchedulingMode.Items.Add(new ComboBoxItem { Content = mode.Name });
            }

            // Any change reported on the mode control marks the mode as edited.
            _ModeDCS = new DataControlsSync(ToolStr, () =>
            {
                _SchedModeChanged = true;
            });
            // Ending the mode transfer starts the parameter transfer.
            _ModeDCS.UploadEndedEvent += StartUploadingSubTool;
            _ModeDCS.DownloadEndedEvent += StartDownloadingSubTool;
            _ModeDCS.ErrorEvent += ErrorEventHandler;

            // Edits on the panel controls mark the parameters as edited, separately from the mode.
            _SubToolDCS = new DataControlsSync(ToolStr, () =>
            {
                _SchedParamsChanged = true;
            });
            // Only the end of the parameter transfer ends the whole operation for listeners.
            _SubToolDCS.UploadEndedEvent += UploadEndedEventHandler;
            _SubToolDCS.DownloadEndedEvent += DownloadEndedEventHandler;
            _SubToolDCS.ErrorEvent += ErrorEventHandler;

            (_Modes[9].Ui as Scheduling_ByVelocityRange)?.SetInstructionAndTooltips("Velocity threshold (", ") for the interpolated velocity range scheduling");
            (_Modes[10].Ui as Scheduling_ByPositionRange)?.SetInstructionAndTooltips("Position threshold (", ") for the interpolated position range scheduling");

            // Modes 11 and 12 reuse the pulse/direction panel class but have their own instances,
            // so relabelling them leaves mode 7's label untouched.
            if (_Modes[11].Ui is Scheduling_ByPulseDirectionPulses ui11)
            {
                ui11.LBL_Param.Content = "Use 4'th control set for:";
            }
            if (_Modes[12].Ui is Scheduling_ByPulseDirectionPulses ui12)
            {
                ui12.LBL_Param.Content = "Use 4'th control set for:";
            }
        }

        [SuppressMessage("Globalization", "CA1305:Specify IFormatProvider", Justification = "Need only for Statuses")]
        public void Connect(string axis)
        {
            Axis = axis;

            (_Modes[8].Ui as Scheduling_ByTemperatureRange)?.InitCommandList();

            // The mnemonic metadata decides both the address of the mode value and how many modes
            // the connected drive accepts.
            var msg = SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ScheduleMode");
            // Example: with MaxValue 11, item 11 stays visible and item 12 is collapsed.
            var mnemonic = msg.IsArray ? "ScheduleMode[2]" : "ScheduleMode";
            (CBOX_SchedulingMode.Items[11] as ComboBoxItem).Visibility = msg.MaxValue >= 11 ? Visibility.Visible : Visibility.Collapsed;
            (CBOX_SchedulingMode.Items[12] as ComboBoxItem).Visibility = msg.MaxValue >= 12 ? Visibility.Visible : Visibility.Collapsed;

            _Commands.Clear();
            _Commands.Add(new MsgToControlArgs(mnemonic, CBOX_SchedulingMode, null));

            // Binds the combo box to the mode mnemonic; _Commands is filled first.
            _ModeDCS.InitCommands(_Commands, null); // Must be at the end after defining the commands
        }

        public void Disconnect()
        {
            // Clearing the change flags here stops a stale edited state from carrying over to the
            // next connection.
            _ModeDCS.ClearControls();
            _SchedModeChanged = false;
            _SchedParamsChanged = false;
        }

        public void RefreshAll()
        {
            // Set before the upload starts so the selection change caused by the arriving mode
            // value does not start a second parameter upload.
            _IsUploading = true;
            _ModeDCS.StartUploading(Axis);
        }

        public void ApplyAll()
        {
            _ModeDCS.StartDownloading(Axis);
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            // Current control config is not applicable for gantry, so skip snapshot
            if (_MainTool == MainToolType.Types.Gantry)
            {
                return;
            }
            // Collects the mode mnemonic plus the parameters of every mode's panel, not just the
            // selected one, so a snapshot covers all scheduling settings.
            var msgs = _Commands.Select(d => d.Message).ToList();
            foreach (var mode in _Modes.Where(d => d.Ui != null))
            {
                foreach (var command in mode.Ui.Commands)
                {
                    msgs.Add(command.Message);
                }
            }
            p.AppendParams(msgs);
        }

        #region Internal events handler

        /// <summary>
        /// Indexed by scheduling mode, parallel to _Modes. NumOfSets equals the length of
        /// HeaderLabels; modes 11 and 12 each have their own corner entry.
        /// </summary>
        internal static List<SchedulingDisplayData> SchedDataDisp { get; } = new List<SchedulingDisplayData>()
        {
            new SchedulingDisplayData { Name = "Scheduling: None", NumOfSets = 1, HeaderLabels = new []{ "1" }},
            new SchedulingDisplayData { Name = "Scheduling: Manual/DInput", NumOfSets = 5, HeaderLabels = new []{ "1", "2", "3", "4", "5" }},
            new SchedulingDisplayData { Name = "Scheduling for optimal settling by time", NumOfSets = 3, HeaderLabels = new []{ "InMotion", "InSettling", "InPosition" }},
            new SchedulingDisplayData { Name = "Scheduling for optimal settling by in-target", NumOfSets = 3, HeaderLabels = new []{ "InMotion", "InSettling", "InPosition" }},
            new SchedulingDisplayData { Name = "Scheduling by velocity range", NumOfSets = 5, HeaderLabels = new []{ "Vel < Th 1", "Vel < Th 2", "Vel < Th 3", "Vel < Th 4", "Vel > Th 4" }},
            new SchedulingDisplayData { Name = "Scheduling by position range", NumOfSets = 5, HeaderLabels = new []{ "Pos < Th 1", "Pos < Th 2", "Pos < Th 3", "Pos < Th 4", "Pos > Th 4" }},
            new SchedulingDisplayData { Name = "Scheduling for quiet standing", NumOfSets = 2, HeaderLabels = new []{ "InPosition", "At motion" }},
            new SchedulingDisplayData { Name = "Scheduling by Pulse/Direction pulses", NumOfSets = 2, HeaderLabels = new []{ "No P/D", "At motion" }},
            new SchedulingDisplayData { Name = "Scheduling by temperature range", NumOfSets = 5, HeaderLabels = new []{ "Tmp < Th 1", "Tmp < Th 2", "Tmp < Th 3", "Tmp < Th 4", "Tmp > Th 4" }},
            new SchedulingDisplayData { Name = "Scheduling by velocity range - interpolated", NumOfSets = 5, HeaderLabels = new []{ "Vel = 0", "Vel = Th 1", "Vel = Th 2", "Vel = Th 3", "Vel >= Th 4" }},
            new SchedulingDisplayData { Name = "Scheduling by position range - interpolated", NumOfSets = 5, HeaderLabels = new []{ "Pos = 0", "Pos = Th 1", "Pos = Th 2", "Pos = Th 3", "Pos >= Th 4" }},
            new SchedulingDisplayData { Name = "Scheduling for CNC corners gain", NumOfSets = 4, HeaderLabels = new []{ "non-motion", "linear seg.", "in corners", "past corners" }},
            new SchedulingDisplayData { Name = "Scheduling for CNC corners gain", NumOfSets = 4, HeaderLabels = new []{ "non-motion", "linear seg.", "in corners", "past corners" }},
            new SchedulingDisplayData { Name = "Scheduling: Unknown", NumOfSets = 5, HeaderLabels = new []{ "1", "2", "3", "4", "5" }}
        };

        /// <summary>
        /// Runs when the mode upload ends, and is also called directly after a user selection
        /// change.
        /// </summary>
        private void StartUploadingSubTool(object sender, SimpleEvent_EventArgs e)
        {
            _SchedModeChanged = false; //Taken into account already, make sure doesn't become true while uploading
            if (_CurrSched == null)
            {
                // Without a panel, a real upload ends here; after a plain selection change
                // (_IsUploading false) nothing more is done.
                if (_IsUploading)
                {
                    UploadEndedEventHandler(this, e);
                }
                // Ignore download end event
            }
            else
            {
                // Dispatcher.Invoke runs the rebinding on the control's UI thread and waits for
                // it, so the commands point at the current panel before StartUploading begins.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    _SubToolDCS.InitCommands(_CurrSched.Commands, null); // Must be at the end after defining the commands
                }));
                _SubToolDCS.StartUploading(Axis);
            }
        }

        /// <summary>
        /// Runs when the mode download ends, so the mode is written before the parameters of the
        /// panel that mode uses.
        /// </summary>
        private void StartDownloadingSubTool(object sender, SimpleEvent_EventArgs e)
        {
            _SchedModeChanged = false; //Taken into account already, make sure doesn't become true while uploading
            if (_CurrSched == null)
            {
                // With no panel, the download is complete once the mode is written.
                DownloadEndedEventHandler(this, e);
            }
            else
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    _SubToolDCS.InitCommands(_CurrSched.Commands, null); // Must be at the end after defining the commands
                }));
                _SubToolDCS.StartDownloading(Axis);
            }
        }

        private void UploadEndedEventHandler([NotNull] object sender, SimpleEvent_EventArgs e)
        {
            // Clearing this re-enables the parameter upload on later user selection changes.
            _IsUploading = false;
            _SchedParamsChanged = false; //Taken into account already, make sure doesn't become true while uploading
            UploadEndedEvent?.Invoke(this, e);
        }

        private void DownloadEndedEventHandler([NotNull] object sender, SimpleEvent_EventArgs e)
        {
            _SchedParamsChanged = false; //Taken into account already, make sure doesn't become true while uploading
            DownloadEndedEvent?.Invoke(this, e);
        }

        private void ErrorEventHandler([NotNull] object sender, SimpleEvent_EventArgs e)
        {
            // A failure at either stage also ends the upload state, so later selection changes
            // upload again; the original sender is passed through to listeners.
            _IsUploading = false;
            ErrorEvent?.Invoke(sender, e);
        }

        private void CBOX_SchedulingMode_SelectionChanged([NotNull] object sender, SelectionChangedEventArgs e)
        {
            BTN_Info.ForceHideInfo();
            var i = CBOX_SchedulingMode.SelectedIndex;
            // A cleared selection falls back to mode 0 (None).
            if (i < 0)
            {
                i = 0;
            }
            // Only indices 2 to 12 have a panel. For example, i = 1 (Manual/DInput) or i = 13
            // (Unknown) gives false, so the description goes to the general message box and the
            // info button is hidden.
            var hasData = (i >= 2) && (i < _Modes.Count - 1);
            BTN_Info.Visibility = hasData ? Visibility.Visible : Visibility.Collapsed;
            TBOX_GeneralMessage.Visibility = hasData ? Visibility.Collapsed : Visibility.Visible;
            TBOX_GeneralMessage.Text = hasData ? "" : _Modes[i].Description;
            TBLOCK_About.Text = hasData ? _Modes[i].Description : "";
            _CurrSched = _Modes[i].Ui;
            CC_Main.Content = _CurrSched;
            // During RefreshAll the mode upload's end event starts the parameter upload instead,
            // so this branch is skipped to avoid a second one.
            if (!_IsUploading)
            {
                StartUploadingSubTool(this, new SimpleEvent_EventArgs());
            }
            SchedulingModeChanged?.Invoke(i);
        }

        #endregion
    }
}
