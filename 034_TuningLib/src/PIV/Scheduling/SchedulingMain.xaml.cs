/*
 * Lets the user pick a gain scheduling mode for one axis and edit the parameters that mode needs,
 * keeping both in step with the controller. Each entry of _Modes pairs a combo box item with an
 * optional editor, and its index equals the ScheduleMode value. Reading and writing run in two
 * chained stages. First, _ModeDCS handles the mode mnemonic, plus ScheduleGntry when supported.
 * When that stage ends, the current editor's commands are loaded into _SubToolDCS, and its end
 * raises this page's own upload or download event. Connect must run before RefreshAll or ApplyAll,
 * since it sets Axis and builds the command lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using SyvaZo;
using GeneralServices;
using GeneralComms;
using TuningLib.PIV.Gantry;
using PCSuiteControls;
using PCSuiteCommons;
using QualaTix;

namespace TuningLib.PIV.Scheduling
{
    /// <summary>
    /// Interaction logic for SchedulingMain.xaml
    /// </summary>
    public partial class SchedulingMain : StyledUserControl, ISnapshotPage
    {
        /// <summary>
        /// One entry per ScheduleMode value, in value order, so a combo box index, a mode value and
        /// a _Modes index are interchangeable; the last entry, named with
        /// DataControlsSync.UnknownStr, has no editor.
        /// </summary>
        private readonly List<ModeContainer> _Modes;

        /// <summary>
        /// Syncs the mode selection and, when supported, ScheduleGntry; its upload and download end
        /// events start the second stage on _SubToolDCS.
        /// </summary>
        private readonly DataControlsSync _ModeDCS;
        /// <summary>
        /// Syncs the parameters of whichever editor is current; its command list is replaced each
        /// time a stage starts, so it only ever covers one mode.
        /// </summary>
        private readonly DataControlsSync _SubToolDCS;
        /// <summary>
        /// Editor of the selected mode, or null for None, Manual D input and the unknown entry, in
        /// which case the parameter stage is skipped.
        /// </summary>
        private IScheduling _CurrSched;
        /// <summary>
        /// True from RefreshAll until the chained upload ends or fails; while set, a selection
        /// change caused by the upload does not start its own parameter upload, because the end of
        /// the mode upload starts it.
        /// </summary>
        private bool _IsUploading;

        /// <summary>
        /// Set by the data-changed callbacks of the two syncs; the mode flag is cleared when the
        /// parameter stage starts, the parameter flag when it ends, and both by Disconnect.
        /// </summary>
        private bool _SchedModeChanged, _SchedParamsChanged;
        internal bool IsDataChanged { get { return _SchedModeChanged || _SchedParamsChanged; } }

        private const string ToolStr = "Scheduling";
        private readonly MainToolType.Types _MainTool;
        private bool IsGantry { get { return _MainTool == MainToolType.Types.Gantry || _MainTool == MainToolType.Types.FloatingGantry; } }

        internal string Axis { get; set; }
        /// <summary>
        /// Invoked with the selected index after every selection change, including those caused by
        /// an upload.
        /// </summary>
        internal Action<int> SchedulingModeChanged { get; set; }

        private readonly List<MsgToControlArgs> _Commands = new List<MsgToControlArgs>();
        /// <summary>
        /// Writes ScheduleGntry directly when the check box is clicked, outside either sync.
        /// </summary>
        private readonly APISendWrapper _SetScheduleGntry = new APISendWrapper(true);

        /// <summary>
        /// Never shown; it only receives the uploaded ScheduleGntry text so UploadEndedEventHandler
        /// can turn it into the check box state.
        /// </summary>
        private readonly TextBox _TBOX_ScheduleGntry = new TextBox();
        /// <summary>
        /// Shared by _Commands and the current editor's command list; marked DontDownload and
        /// IgnoreDataChanged, and the value is written by the check box click handler.
        /// </summary>
        private readonly MsgToControlArgs _ScheduleGntryArgs;

        public SchedulingMain(MainToolType.Types mainTool)
        {
            InitializeComponent();

            _MainTool = mainTool;

            _Modes = new List<ModeContainer>();

            // Modes built with a null type get no editor, so selecting them shows only their
            // description.
            _Modes.Add(new ModeContainer(null, Local.Mode_None, Local.Description_None));
            _Modes.Add(new ModeContainer(null, Local.Mode_ManualDInput, Local.Description_ManualDInput));
            _Modes.Add(new ModeContainer(typeof(OptimalSettlingByTime), Local.Mode_OptimalSettlingByTime, Local.Description_OptimalSettlingByTime));
            _Modes.Add(new ModeContainer(typeof(OptimalSettlingByInTarget), Local.Mode_OptimalSettlingByInTarget, Local.Description_OptimalSettlingByInTarget));
            _Modes.Add(new ModeContainer(typeof(VelocityRange), Local.Mode_ByVelocityRange, Local.Format(Local.Description_ByVelocityRange, "ScheduleVel", "ScheduleVel", "ScheduleVel", "ScheduleVel")));
            _Modes.Add(new ModeContainer(typeof(PositionRange), Local.Mode_ByPositionRange, Local.Description_ByPositionRange));
            _Modes.Add(new ModeContainer(typeof(QuietStanding), Local.Mode_QuietStanding, Local.Description_QuietStanding));
            _Modes.Add(new ModeContainer(typeof(PulseDirectionPulses), Local.Mode_ByPulseDirection, Local.Description_ByPulseDirection));
            _Modes.Add(new ModeContainer(typeof(TemperatureRange), Local.Mode_ByTemperatureRange, Local.Format(Local.Description_ByTemperatureRange, "MotorTemp", "MotorTemp", "MotorTemp")));
            // The interpolated velocity and position modes reuse the editor types of their plain
            // counterparts but get separate instances, whose texts are then set through their
            // fixed indices 9 and 10.
            _Modes.Add(new ModeContainer(typeof(VelocityRange), Local.Mode_ByVelocityRangeInterpolated, Local.Format(Local.Description_ByVelocityRangeInterpolated, "ScheduleVel", "ScheduleVel", "ScheduleVel")));
            _Modes.Add(new ModeContainer(typeof(PositionRange), Local.Mode_ByPositionRangeInterpolated, Local.Description_ByPositionRangeInterpolated));
            _Modes.Add(new ModeContainer(typeof(PulseDirectionPulses), Local.Mode_CNCA_CornersGain, Local.Description_CNCA_CornersGain));
            _Modes.Add(new ModeContainer(typeof(PulseDirectionPulses), Local.Mode_CNCB_CornersGain, Local.Description_CNCB_CornersGain));
            _Modes.Add(new ModeContainer(null, DataControlsSync.UnknownStr, Local.Description_Unknown));

            // Items follow _Modes order, so SelectedIndex indexes _Modes directly.
            foreach (var m in _Modes)
                CBOX_SchedulingMode.Items.Add(new ComboBoxItem() { Content = m.Name });

            _ModeDCS = new DataControlsSync(ToolStr, () => { _SchedModeChanged = true; });
            // Chaining: a finished mode upload or download starts the same operation for the
            // current editor's parameters.
            _ModeDCS.UploadEndedEvent += StartUploadingSubTool;
            _ModeDCS.DownloadEndedEvent += StartDownloadingSubTool;
            _ModeDCS.ErrorEvent += ErrorEventHandler;

            _SubToolDCS = new DataControlsSync(ToolStr, () => { _SchedParamsChanged = true; });
            // Only the parameter stage's end is passed outward, so a RefreshAll or ApplyAll yields
            // one end event, raised after both stages.
            _SubToolDCS.UploadEndedEvent += UploadEndedEventHandler;
            _SubToolDCS.DownloadEndedEvent += DownloadEndedEventHandler;
            _SubToolDCS.ErrorEvent += ErrorEventHandler;

            (_Modes[9].Ui as VelocityRange).SetInstructionAndTooltips("Velocity threshold (", ") for the interpolated velocity range scheduling");
            (_Modes[10].Ui as PositionRange).SetInstructionAndTooltips("Position threshold (", ") for the interpolated position range scheduling");

            (_Modes[11].Ui as PulseDirectionPulses).LBL_Param.Content = Local.Content_UseFourthControlSet; // CNCA_CornersGain
            (_Modes[12].Ui as PulseDirectionPulses).LBL_Param.Content = Local.Content_UseFourthControlSet; // CNCB_CornersGain

            // Gantry tools use the opposite value. Checked sends 1 on a gantry and 0 otherwise,
            // and unchecked sends 1 minus that. For example, a non-gantry axis with the box
            // checked sends ScheduleGntry=0.
            int valWhenChecked = IsGantry ? 1 : 0;
            CHECKB_ScheduleGntry.Click += (s, e) =>
            {
                // _ScheduleGntryArgs is read at click time, and it is assigned before the
                // constructor returns, so it is set by the time any click can occur.
                _SetScheduleGntry.SendMessage(Axis, $"{_ScheduleGntryArgs.Message}={(CHECKB_ScheduleGntry.IsChecked != true ? 1 - valWhenChecked : valWhenChecked)}");
            };

            _ScheduleGntryArgs = new MsgToControlArgs("ScheduleGntry", _TBOX_ScheduleGntry)
            {
                DontDownload = true,
                IgnoreDataChanged = true,
            };
        }

        /// <summary>
        /// Sets Axis, rebuilds the temperature editor's command list and _Commands, and chooses the
        /// gantry or non-gantry texts; must precede the first RefreshAll.
        /// </summary>
        public void Connect(string axis)
        {
            Axis = axis;

            (_Modes[8].Ui as TemperatureRange).InitCommandList();

            // When unsupported, the check box is hidden and held checked, the same fixed state
            // UploadEndedEventHandler sets.
            var supportScheduleGntry = GantryMain.SupportsScheduling;
            CHECKB_ScheduleGntry.Visibility = supportScheduleGntry ? Visibility.Visible : Visibility.Collapsed;
            if (!supportScheduleGntry)
                CHECKB_ScheduleGntry.IsChecked = true;
            if (supportScheduleGntry && IsGantry)
            {
                CHECKB_ScheduleGntry.Content = Local.Gantry_ActivateGainScheduling;
                CHECKB_ScheduleGntry.ToolTip = Local.Format(Local.Gantry_ToolTip, "ScheduleGntry");

                TBLOCK_Info1.Text = Local.Gantry_Info1;
                TBLOCK_Info2.Text = Local.Gantry_Info2;
            }
            else
            {
                CHECKB_ScheduleGntry.Content = Local.NonGantry_ActivateGainScheduling;
                CHECKB_ScheduleGntry.ToolTip = Local.Format(Local.NonGantry_ToolTip, "ScheduleGntry");

                TBLOCK_Info1.Text = Local.NonGantry_Info1;
                TBLOCK_Info2.Text = Local.SchedulingMain_SchedulingRulesInfo;
            }

            // Where ScheduleMode is an array, element 2 holds the mode; its MaxValue also decides
            // whether the corner gain items 11 and 12 are offered.
            var mdata = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ScheduleMode");
            var modeMnem = mdata.IsArray ? "ScheduleMode[2]" : "ScheduleMode";

            // 11 is CNCA_CornersGain
            (CBOX_SchedulingMode.Items[11] as ComboBoxItem).Visibility = mdata.MaxValue >= 11 ? Visibility.Visible : Visibility.Collapsed;
            // 12 is CNCB_CornersGain
            (CBOX_SchedulingMode.Items[12] as ComboBoxItem).Visibility = mdata.MaxValue >= 12 ? Visibility.Visible : Visibility.Collapsed;

            // Cleared first so repeated Connect calls do not pile up commands.
            _Commands.Clear();
            _Commands.Add(new MsgToControlArgs(modeMnem, CBOX_SchedulingMode));
            if (supportScheduleGntry)
                _Commands.Add(_ScheduleGntryArgs);

            _ModeDCS.InitCommands(_Commands);
        }

        /// <summary>
        /// Axis and the command lists stay as they are; only the mode controls are cleared and both
        /// change flags reset.
        /// </summary>
        public void Disconnect()
        {
            _ModeDCS.ClearControls();
            _SchedModeChanged = _SchedParamsChanged = false;
        }

        /// <summary>
        /// _IsUploading is set before the upload starts, so the selection change the mode upload
        /// causes does not start a second parameter upload.
        /// </summary>
        public void RefreshAll()
        {
            _IsUploading = true;
            _ModeDCS.StartUploading(Axis);
        }

        /// <summary>
        /// The parameter stage downloads whichever editor is current when the mode stage ends.
        /// </summary>
        public void ApplyAll() { _ModeDCS.StartDownloading(Axis, false); }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            // Gantry tools without scheduling support add nothing.
            if (IsGantry && !GantryMain.SupportsScheduling)
                return;

            // Collects the mode mnemonic, ScheduleGntry if present, and the parameters of every
            // mode that has an editor, not only the selected one. Editors sharing a type are
            // separate instances, each adding its own list.
            var lst = _Commands.Select(d => d.Message).ToList();
            foreach (var param in _Modes.Where(d => d.Ui != null))
                foreach (var d in param.Ui.Commands)
                    lst.Add(d.Message);

            p.AppendParams(lst);
        }

        private void CBOX_SchedulingMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BTN_Info.ForceHideInfo();

            // No selection (-1) is treated as mode 0, None.
            var selSchedMode = CBOX_SchedulingMode.SelectedIndex;
            if (selSchedMode < 0)
                selSchedMode = 0;

            // Modes 2 through 12 have help behind BTN_Info and show their description in
            // TBLOCK_About. None, Manual D input and the unknown entry (0, 1, 13) show it as plain
            // text instead. For example, index 1 gives hasHelp false.
            var hasHelp = selSchedMode >= 2 && selSchedMode < _Modes.Count - 1;
            BTN_Info.Visibility = hasHelp ? Visibility.Visible : Visibility.Collapsed;
            TBOX_GeneralMessage.Visibility = hasHelp ? Visibility.Collapsed : Visibility.Visible;
            TBOX_GeneralMessage.Text = hasHelp ? "" : _Modes[selSchedMode].Description;

            TBLOCK_About.Text = hasHelp ? _Modes[selSchedMode].Description : "";

            // For modes without an editor this is null, which empties CC_Main.
            _CurrSched = _Modes[selSchedMode].Ui;
            CC_Main.Content = _CurrSched;

            // A user's selection loads the new mode's parameters at once; during RefreshAll, the
            // end of the mode upload does it instead.
            if (!_IsUploading)
                StartUploadingSubTool(this, new SimpleEvent_EventArgs());

            SchedulingModeChanged?.Invoke(selSchedMode);
        }

        #region Events

        /// <summary>
        /// Upload and download end events fire once the parameter stage finishes or is skipped;
        /// ErrorEvent fires for a failure in either stage.
        /// </summary>
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        /// <summary>
        /// Indexed by ScheduleMode value, parallel to _Modes; each entry gives one header label per
        /// column for that mode, e.g. five for velocity range: four thresholds plus the
        /// above-threshold-4 default.
        /// </summary>
        internal static List<SchedulingDisplayData> SchedDataDisp { get; } = new List<SchedulingDisplayData>()
        {
            // The order of the next list must match the ScheduleMode values
            // None
            new SchedulingDisplayData() { Name = Local.Scheduling_None, HeaderLabels = new string[] { "1" } },
            // Manual D'input
            new SchedulingDisplayData() { Name = Local.Scheduling_ManualDInput, HeaderLabels = new string[] { "1", "2", "3", "4", "5" } },
            // Optimal settling by time - in motion, in settling and in position
            new SchedulingDisplayData() { Name = Local.Scheduling_OptimalSettlingByTime, HeaderLabels = new string[] { Local.HeaderLabel_InMotion, Local.HeaderLabel_InSettling, Local.HeaderLabel_InPosition } },
            // Optimal settling by in target - in motion, in settling and in position
            new SchedulingDisplayData() { Name = Local.Scheduling_OptimalSettlingByInTarget, HeaderLabels = new string[] { Local.HeaderLabel_InMotion, Local.HeaderLabel_InSettling, Local.HeaderLabel_InPosition } },
            // By velocity range - 4 velocity ranges and the default that is always true
            new SchedulingDisplayData() { Name = Local.Scheduling_ByVelocityRange, HeaderLabels = new string[] { Local.HeaderLabel_VelTh1, Local.HeaderLabel_VelTh2, Local.HeaderLabel_VelTh3, Local.HeaderLabel_VelTh4, Local.HeaderLabel_VelGtTh4 } },
            // By position range - 4 position ranges and the default that is always true
            new SchedulingDisplayData() { Name = Local.Scheduling_ByPositionRange, HeaderLabels = new string[] { Local.HeaderLabel_PosTh1, Local.HeaderLabel_PosTh2, Local.HeaderLabel_PosTh3, Local.HeaderLabel_PosTh4, Local.HeaderLabel_PosGtTh4 } },
            // Quiet Standing - at position and during motion
            new SchedulingDisplayData() { Name = Local.Scheduling_QuietStanding, HeaderLabels = new string[] { Local.HeaderLabel_InPosition, Local.HeaderLabel_AtMotion } },
            // By PD - no PD and at motion
            new SchedulingDisplayData() { Name = Local.Scheduling_ByPulseDirection, HeaderLabels = new string[] { Local.HeaderLabel_NoPD, Local.HeaderLabel_AtMotion } },
            // By temperature range - 4 temperature ranges and the default that is always true
            new SchedulingDisplayData() { Name = Local.Scheduling_ByTemperatureRange, HeaderLabels = new string[] { Local.HeaderLabel_TmpTh1, Local.HeaderLabel_TmpTh2, Local.HeaderLabel_TmpTh3, Local.HeaderLabel_TmpTh4, Local.HeaderLabel_TmpGtTh4 } },
            // By velocity range interpolated - velocity 0 and 3 velocity ranges and the default that is always true
            new SchedulingDisplayData() { Name = Local.Scheduling_ByVelocityRangeInterpolated, HeaderLabels = new string[] { Local.HeaderLabel_VelEq0, Local.HeaderLabel_VelEqTh1, Local.HeaderLabel_VelEqTh2, Local.HeaderLabel_VelEqTh3, Local.HeaderLabel_VelGeTh4 } },
            // By position range interpolated - position 0 and 3 position ranges and the default that is always true
            new SchedulingDisplayData() { Name = Local.Scheduling_ByPositionRangeInterpolated, HeaderLabels = new string[] { Local.HeaderLabel_PosEq0, Local.HeaderLabel_PosEqTh1, Local.HeaderLabel_PosEqTh2, Local.HeaderLabel_PosEqTh3, Local.HeaderLabel_PosGeTh4 } },
            // CNCA_CornersGain - non-motion, linear segments, in corners and past corners
            new SchedulingDisplayData() { Name = Local.Scheduling_CNCA_CornersGain, HeaderLabels = new string[] { Local.HeaderLabel_NonMotion, Local.HeaderLabel_LinearSeg, Local.HeaderLabel_InCorners, Local.HeaderLabel_PastCorners } },
            // CNCB_CornersGain - non-motion, linear segments, in corners and past corners
            new SchedulingDisplayData() { Name = Local.Scheduling_CNCB_CornersGain, HeaderLabels = new string[] { Local.HeaderLabel_NonMotion, Local.HeaderLabel_LinearSeg, Local.HeaderLabel_InCorners, Local.HeaderLabel_PastCorners } },
            // Unknown
            new SchedulingDisplayData() { Name = Local.Scheduling_Unknown, HeaderLabels = new string[] { "1", "2", "3", "4", "5" } },
        };

        /// <summary>
        /// Runs when the mode upload ends or the user changes mode. With no editor, an ongoing
        /// RefreshAll is finished directly, while a user selection of such a mode does nothing
        /// more.
        /// </summary>
        private void StartUploadingSubTool(object sender, SimpleEvent_EventArgs e)
        {
            _SchedModeChanged = false;
            if (_CurrSched == null)
            {
                if (_IsUploading)
                    UploadEndedEventHandler(this, e);
                return;
            }

            // InitCommands touches controls, so it runs on the UI thread whichever thread raised
            // the event. ScheduleGntry is added to the editor's list only once, so it is read back
            // with the parameters.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                              new Action(() =>
            {
                if (GantryMain.SupportsScheduling && !_CurrSched.Commands.Contains(_ScheduleGntryArgs))
                    _CurrSched.Commands.Add(_ScheduleGntryArgs);

                _SubToolDCS.InitCommands(_CurrSched.Commands);
            }));

            _SubToolDCS.StartUploading(Axis);
        }

        /// <summary>
        /// Runs when the mode download ends; with no editor, the download is finished at once.
        /// </summary>
        private void StartDownloadingSubTool(object sender, SimpleEvent_EventArgs e)
        {
            _SchedModeChanged = false;
            if (_CurrSched == null)
            {
                DownloadEndedEventHandler(this, e);
                return;
            }

            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                              new Action(() => { _SubToolDCS.InitCommands(_CurrSched.Commands); }));

            _SubToolDCS.StartDownloading(Axis, false);
        }

        /// <summary>
        /// Final step of an upload: clears the flags, sets the check box from the uploaded
        /// ScheduleGntry text, then notifies listeners.
        /// </summary>
        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            _IsUploading = false;
            _SchedParamsChanged = false;

            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                              new Action(() => {
                                  // In the case that current main tool doesn't support ScheduleGntry,
                                  // the checkbox will be hidden, and the value of ScheduleGntry will be
                                  // fixed as active ScheduleGntry
                                  if (GantryMain.SupportsScheduling)
                                  {
                                      // Inverse of the click mapping: a gantry shows checked when
                                      // the value is exactly "1", any other axis when it is not.
                                      // For example, a non-gantry axis reading 0 shows checked.
                                      bool rdValue = _TBOX_ScheduleGntry.Text == "1";
                                      CHECKB_ScheduleGntry.IsChecked = IsGantry ? rdValue : !rdValue;
                                  }
                                  else
                                      CHECKB_ScheduleGntry.IsChecked = true;
                              }));
            UploadEndedEvent?.Invoke(this, e);
        }

        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            _SchedParamsChanged = false;
            DownloadEndedEvent?.Invoke(this, e);
        }

        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            // Clearing _IsUploading lets a later user selection start its own parameter upload
            // again.
            _IsUploading = false;
            ErrorEvent?.Invoke(sender, e);
        }

        #endregion
    }

    /// <summary>
    /// Pairs a mode's display name and description with its editor, created once per container.
    /// </summary>
    public class ModeContainer
    {
        public Type Type { get; }
        public string Name { get; }
        public string Description { get; }
        public IScheduling Ui { get; }

        public ModeContainer(Type t, string name, string descr)
        {
            Type = t;
            Name = name;
            Description = descr;

            // The type needs a parameterless constructor; a type that is not IScheduling leaves Ui
            // null, and so does a null type.
            if (t != null)
                Ui = Activator.CreateInstance(t) as IScheduling;
        }
    }

    public class SchedulingDisplayData
    {
        public string Name { get; set; }
        public string[] HeaderLabels { get; set; }

        public SchedulingDisplayData()
        {
            // Starts with one empty label so HeaderLabels is never null before it is set.
            HeaderLabels = new string[] { "" };
        }
    }
}
