/*
 * Hosts the force (current) tuning panels for one axis, arranges them to suit the window size, and
 * drives the device-communication chains behind them. Refresh uploads every panel parameter
 * through one shared sync object, sometimes after checking the saved injection settings, and then
 * uploads the compensation table when the axis supports it. Apply downloads the same parameters
 * and then writes the table bounds and the table. A force command is checked, gated on the
 * operation mode, downloaded with its injection type, started, and can set up and start data
 * recording. Replies can arrive off the UI thread, so UI changes go through Dispatcher.Invoke, and
 * EnableControl locks the panels during each chain and unlocks them when it ends.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using Charter;
using DataRecLib;
using DataRecLib.Models;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib;
using MotionLib.PTP;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.Behaviors;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using StatusesLib;
using TuningLib;
using TuningLib.Current;
using TuningLib.Force;
using TuningLib.Spring;
using static GeneralComms.TuningCommons;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for Tuning_ForceControl.xaml
    /// </summary>
    public partial class Tuning_ForceControl : StyledUserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Used as the title of every dialog this page opens and as the name given to the parameter
        /// sync object.
        /// </summary>
        public static string ToolNameL => MenuIcons.S_TuneForce;

        #region Graphic

        /// <summary>
        /// Assigned only through SetGraphicControl; the auto-recording steps use it only while
        /// _ExternalGraphicsEnabled is false.
        /// </summary>
        GraphicViewerControl _GraphicViewerControl;

        #endregion Graphic

        #region Members / Properties

        /// <summary>
        /// These strings are the tab button keys: the click handlers switch on them and save the
        /// clicked key to settings, so changing a value changes which saved tab a restored layout
        /// can click.
        /// </summary>
        private const string ForceTuningStr = "Frc. (Curr.) Tune";
        private const string ForceTuningLongStr = "Force (Current) Tuning";
        private const string ModeSwitchingStr = "Mode Switching";
        private const string CommandSourceStr = "Command Src.";
        private const string CommandSourceLongStr = "Command Source";
        private const string SlowApproachStr = "Slow Approach";
        private const string SlowApproachLongStr = "Slow Approach Before Contact";
        private const string StepCommandStr = "Step Command";
        private const string StepCommandLongStr = "Step Command for Force (Current) Tuning";
        /// <summary>
        /// Shared key that ties the table's chart data to the modal chart that
        /// ShowCompFiltTableGraph opens.
        /// </summary>
        private const string CompFiltGraphParent = "CompFiltTableGraph";

        /// <summary>
        /// Built in the constructor, not here, because it needs _ModeSwitching and the measurement
        /// view model.
        /// </summary>
        private readonly ForceTuning _ForceTuning;
        private readonly ModeSwitching _ModeSwitching = new ModeSwitching();
        private readonly CommandSource _CommandSource = new CommandSource();
        private readonly SlowApproach _SlowApproach = new SlowApproach();
        private readonly PointToPoint _PTP = new PointToPoint
        {
            ApplyCancelButtonsVisibility = Visibility.Hidden
        };
        private readonly StepCommand _StepCommand = new StepCommand();
        /// <summary>
        /// Sends the start-injection command set at the end of the force-command chain; its
        /// completion goes to DoneStartInject.
        /// </summary>
        private readonly BulkSender _StartInjection = new BulkSender(true);
        /// <summary>
        /// Each of these wrappers has its own completion handler, so a reply is always routed to
        /// the step that sent the request.
        /// </summary>
        private readonly APISendWrapper _GetOperationMode = new APISendWrapper(true);
        private readonly APISendWrapper _GetMotorOnForForceFilt = new APISendWrapper(true);
        private readonly APISendWrapper _GetForce = new APISendWrapper(true);
        /// <summary>
        /// Turns the motor and the injection off when a panel raises its disable event.
        /// </summary>
        private readonly MotionGeneralServices _DisableCmd = new MotionGeneralServices();
        /// <summary>
        /// Combined parameter list of all panels, rebuilt each time NoForceSensor is set and handed
        /// to _DataControlsSync; it is also what the force-command check validates.
        /// </summary>
        private readonly List<MsgToControlArgs> _Commands = new List<MsgToControlArgs>();
        private readonly ToolDisabledNotice _DisabledNotice = new ToolDisabledNotice
        {
            DisabledText = Local.Force_DisabledNotice
        };
        /// <summary>
        /// Runs one move-wait-read cycle per position; its IsCanceled flag is set by Cancel or on
        /// page exit and checked each time a cycle ends.
        /// </summary>
        private readonly SpringMeasureCycleRunner _ForceMeasureCycle = new SpringMeasureCycleRunner();
        private readonly DataControlsUL _CompFiltTableUploader = new DataControlsUL();
        private readonly DataControlsDL _CompFiltTableDownloader = new DataControlsDL();
        /// <summary>
        /// Reads the motion parameters before a measurement and restores them in
        /// CompFilt_CompleteMeasure.
        /// </summary>
        private readonly RevertParams _CompFiltRevertParams = new RevertParams(false);
        /// <summary>
        /// Checks and, if needed, switches the motor on before a compensation measurement begins.
        /// </summary>
        private readonly APISendWrapper _CompFiltPrelimSOM = new APISendWrapper(true);
        /// <summary>
        /// One reading per measured position, in the order measured; its count drives both the
        /// progress display and the end of the loop.
        /// </summary>
        private readonly List<CompFiltMeasureResult> _CompFiltMeasureResults = new List<CompFiltMeasureResult>();
        /// <summary>
        /// Set in Connect; when false, Disconnect and AxisChanged return at once and only the
        /// disabled notice is shown.
        /// </summary>
        private bool _IsSupported = true;
        public MeasuredBW_Model MeasureBW_M { get; } = new MeasuredBW_Model();
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();
        /// <summary>
        /// Reused for every read in the predefined-settings check; GotPredefParamReply tells the
        /// replies apart by the message that was sent.
        /// </summary>
        private readonly APISendWrapper _GetPredef = new APISendWrapper(true);

        /// <summary>
        /// Holds _Commands and does the bulk upload and download; its end events continue the
        /// refresh and apply chains.
        /// </summary>
        private readonly GeneralComms.DataControlsSync _DataControlsSync;
        private readonly MeasurementTable _CompFiltTable;

        /// <summary>
        /// True from StartForceMeasurement until CompFilt_CompleteMeasure; IsCanExitPage uses it to
        /// ask before leaving mid-measurement.
        /// </summary>
        private bool _IsCompFiltMeasuring;
        /// <summary>
        /// Snapshot of the measurement inputs taken at start, so editing the inputs during a run
        /// does not change the run in progress.
        /// </summary>
        private int _CompFilt_FromPos, _CompFilt_ToPos, _CompFilt_NumOfPos, _CompFilt_WaitTimeMs;
        private long _CompFilt_Velocity;
        /// <summary>
        /// Spacing between measured positions and the target of the cycle now running.
        /// </summary>
        private int _CompFilt_MeasurePosGap, _CompFilt_CurrentMeasurePos;

        private string _Axis;
        /// <summary>
        /// _DataChanged is set by the sync callback and cleared by EnableControl; _IsWithInjectType
        /// picks the path after a download; the two column flags decide where UpdateDataRecColumn
        /// puts the table and the recorder.
        /// </summary>
        private bool _DataChanged, _ExternalGraphicsEnabled, _IsWithInjectType, _MiddleColumnVisible, _CompFiltColumnVisible;
        /// <summary>
        /// The InjectType entry of _Commands; its DontDownload flag is switched so that only the
        /// force-command path writes the injection type.
        /// </summary>
        private MsgToControlArgs _InjectTypeArgs;
        private readonly ResponsiveLayoutManager _layout;

        private bool _PerformAutoDataRec;
        /// <summary>
        /// Saved to settings on every assignment; when true and graphics are not forfeited, a force
        /// command starts recording and the disable event stops it.
        /// </summary>
        public bool PerformAutoDataRec
        {
            get { return _PerformAutoDataRec; }
            set
            {
                SettingsHandler.Instance.SetSettingsData("Force_PerformAutoDataRec", value.ToString());
                _PerformAutoDataRec = value;
                OnPropertyChanged("PerformAutoDataRec");
            }
        }

        private bool _UsePredefDataRecSetting;
        /// <summary>
        /// Saved to settings; when true and graphics are not forfeited, the recorder is set up from
        /// the current force reading before the command goes on.
        /// </summary>
        public bool UsePredefDataRecSetting
        {
            get { return _UsePredefDataRecSetting; }
            set
            {
                SettingsHandler.Instance.SetSettingsData("Force_UsePredefDataRecSetting", value.ToString());
                _UsePredefDataRecSetting = value;
                OnPropertyChanged("UsePredefDataRecSetting");
            }
        }

        private Visibility _TuneControlsVisibility;
        /// <summary>
        /// Visible only in the Compact layout and collapsed in the two larger ones; raises
        /// PropertyChanged for bindings on this page.
        /// </summary>
        public Visibility TuneControlsVisibility
        {
            get { return _TuneControlsVisibility; }
            set
            {
                _TuneControlsVisibility = value;
                OnPropertyChanged("TuneControlsVisibility");
            }
        }

        private bool _NoForceSensor;
        /// <summary>
        /// Each assignment, even with an unchanged value, re-initializes four panels, rebuilds and
        /// re-registers the command list and then runs a full RefreshAll, so setting it in Connect
        /// also performs the first upload.
        /// </summary>
        public bool NoForceSensor
        {
            get { return _NoForceSensor; }
            set
            {
                _NoForceSensor = value;
                SettingsHandler.Instance.SetSettingsData("Force_NoForceSensor", value.ToString());
                OnPropertyChanged("NoForceSensor");

                // The panels get the new flag before their Parameters are collected below.
                _ForceTuning.Initialize(_Axis, value);
                _StepCommand.Initialize(_Axis, value);
                _CommandSource.Initialize(_Axis, value);
                _ModeSwitching.Initialize(_Axis, value);

                _Commands.Clear();
                _Commands.AddRange(_ForceTuning.Parameters);
                _Commands.AddRange(_StepCommand.Parameters);
                _Commands.AddRange(_CommandSource.Parameters);
                _Commands.AddRange(_ModeSwitching.Parameters);
                _Commands.AddRange(_SlowApproach.Parameters);

                // The table gap parameter is synced only when the table is supported and a force
                // sensor is used.
                if (_ForceTuning.CompFiltSupported && !value)
                {
                    _Commands.Add(new MsgToControlArgs("CompTbleGap", _CompFiltTable.GapControl));
                }

                // Without a sensor the table column is hidden whatever tab is chosen; with one,
                // the force panel re-reports its tab state, which reopens the column through
                // CompFiltTabSelectedEvent.
                if (value)
                {
                    _CompFiltColumnVisible = false;
                    DP_CompFilt.Visibility = Visibility.Collapsed;
                    UpdateDataRecColumn();
                }
                else
                {
                    _ForceTuning.RefreshTabState();
                }

                // Registered only after the list is complete, so the sync object sees the
                // parameters of the current sensor mode.
                _DataControlsSync.InitCommands(_Commands);

                // Kept so StartDownloading can switch whether the injection type is downloaded.
                _InjectTypeArgs = _Commands.Find(d => d.Message == "InjectType");

                RefreshAll();
            }
        }

        #endregion Members / Properties

        #region Constructor

        /// <summary>
        /// The sub-panels, events and tab bars are wired here before any connect; the page starts
        /// locked until the first refresh unlocks it.
        /// </summary>
        public Tuning_ForceControl()
        {
            InitializeComponent();
            DataContext = this;

            // Measure runs only while the view model reports IsEnabled, and Display Last only once
            // a table has been filled.
            var measureVM = new MeasureControlVM();
            measureVM.MeasureCommand = new RelayCommand(_ => StartForceMeasurement(), _ => measureVM.IsEnabled);
            // Cancel only sets a flag; the running cycle finishes and CompFilt_CycleEnded then
            // stops the sequence.
            measureVM.CancelCommand = new RelayCommand(_ => _ForceMeasureCycle.IsCanceled = true, null);
            measureVM.DisplayLastCommand = new RelayCommand(_ => ShowCompFiltTableGraph(), _ => measureVM.CanDisplayLast);
            _ForceTuning = new ForceTuning(_ModeSwitching, measureVM)
            {
                DataContext = this
            };
            _StepCommand.DataContext = this;
            // Both panels raise the same apply and disable events, so one handler pair serves both
            // buttons.
            _ForceTuning.ApplyForceCommandEvent += ApplyForceCommandEventHandler;
            _StepCommand.ApplyForceCommandEvent += ApplyForceCommandEventHandler;
            _ForceTuning.DisableForceCommandEvent += DisableForceCommandEventHandler;
            _StepCommand.DisableForceCommandEvent += DisableForceCommandEventHandler;

            // The callback marks unsaved changes whenever a synced control is edited.
            _DataControlsSync = new GeneralComms.DataControlsSync(ToolNameL, () => _DataChanged = true);
            _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
            _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
            // Errors in the refresh, apply and mode-read chains unlock the panels but keep the
            // unsaved flag, because nothing reached the device.
            _DataControlsSync.ErrorEvent += (sender, args) => { EnableControl(true, false); };

            _StartInjection.OnDone += DoneStartInject;

            _GetOperationMode.ServiceEndedEvent += GotOperationMode;
            _GetOperationMode.ErrorEvent += (sender, args) => { EnableControl(true, false); };

            _DisableCmd.ErrorEvent += ((o, args) => { EnableControl(true, false); });

            // Errors in the force, motor-state and predefined-settings reads unlock the panels and
            // clear the unsaved flag.
            _GetForce.ErrorEvent += (sender, args) => { EnableControl(true, true); };
            _GetForce.ServiceEndedEvent += GotForce;

            _GetMotorOnForForceFilt.ErrorEvent += (sender, args) => { EnableControl(true, true); };
            _GetMotorOnForForceFilt.ServiceEndedEvent += GotMotorOnForForceFilt;

            _GetPredef.ErrorEvent += (sender, args) => { EnableControl(true, true); };
            _GetPredef.ServiceEndedEvent += GotPredefParamReply;

            // The compact bar carries all six panels, since only one content area is shown in that
            // layout.
            TAB_CompactView.AddButton(ForceTuningStr, Local.Tab_ForceTuning);
            TAB_CompactView.AddButton(ModeSwitchingStr, Local.Tab_ModeSwitching);
            TAB_CompactView.AddButton(CommandSourceStr, Local.Tab_CommandSource);
            TAB_CompactView.AddButton(SlowApproachStr, Local.Tab_SlowApproach);
            TAB_CompactView.AddButton("Point to Point", Local.Tab_PtpFull);
            TAB_CompactView.AddButton(StepCommandStr, Local.Tab_StepCommandStr);
            TAB_CompactView.ButtonClickedEvent += TAB_CompactView_Clicked;

            // Single-button bars are clicked at once so their only tab shows as selected.
            TAB_Tuning.AddButton(ForceTuningLongStr, Local.Tab_ForceTuningLongStr);
            TAB_Tuning.ClickButton(ForceTuningLongStr);

            TAB_TuneAndMode.AddButton(ForceTuningLongStr, Local.Tab_ForceTuningLongStr);
            TAB_TuneAndMode.AddButton(ModeSwitchingStr, Local.Tab_ModeSwitching);
            TAB_TuneAndMode.ButtonClickedEvent += TAB_TuneAndMode_Clicked;

            TAB_CommandAndPtp.AddButton(CommandSourceLongStr, Local.Tab_CommandSourceLongStr);
            TAB_CommandAndPtp.AddButton("Point to Point", Local.Tab_PtpFull);
            TAB_CommandAndPtp.ButtonClickedEvent += TAB_CommandAndPtp_Clicked;

            TAB_CmdApprchPtpStep.AddButton(CommandSourceLongStr, Local.Tab_CommandSourceLongStr);
            TAB_CmdApprchPtpStep.AddButton(SlowApproachStr, Local.Tab_SlowApproach);
            TAB_CmdApprchPtpStep.AddButton("Point to Point", Local.Tab_PtpFull);
            TAB_CmdApprchPtpStep.AddButton(StepCommandStr, Local.Tab_StepCommandStr);
            TAB_CmdApprchPtpStep.ButtonClickedEvent += TAB_CmdApprchPtpStep_Clicked;

            TAB_Mode.AddButton(ModeSwitchingStr, Local.Tab_ModeSwitching);
            TAB_Mode.ClickButton(ModeSwitchingStr);

            TAB_Approach.AddButton(SlowApproachLongStr, Local.Tab_SlowApproachLongStr);
            TAB_Approach.ClickButton(SlowApproachLongStr);

            TAB_Step.AddButton(StepCommandLongStr, Local.Tab_StepCommandLongStr);
            TAB_Step.ClickButton(StepCommandLongStr);

            // Assigning through the properties writes the values back to settings and raises
            // PropertyChanged.
            PerformAutoDataRec = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("Force_PerformAutoDataRec", true);
            UsePredefDataRecSetting = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("Force_UsePredefDataRecSetting", true);

            // Hidden until the compensation tab is selected and the table is supported.
            DP_CompFilt.Visibility = Visibility.Collapsed;
            _CompFiltTable = new MeasurementTable("CompFiltTble", "Force [force-units]", "Force, in force-units",
                                                  "Force [force-units]", "Force", CompFiltGraphParent, Local.CompFiltTableTitle);
            CC_CompFiltTable.Content = _CompFiltTable;
            // Measurement chain: RevertParams read ends in CompFilt_ContinueStartMeasure, each
            // cycle ends in CompFilt_CycleEnded, and any error ends in CompFilt_CompleteMeasure so
            // the motion parameters are restored.
            _ForceMeasureCycle.CycleEnded += CompFilt_CycleEnded;
            _ForceMeasureCycle.ErrorEvent += CompFilt_CycleError;
            _CompFiltTableUploader.OnDone += CompFiltTableUploaded;
            _CompFiltTableDownloader.OnDone += s => ContinueAfterCompFiltDownload();
            _CompFiltRevertParams.OnDoneRead += CompFilt_ContinueStartMeasure;
            _CompFiltRevertParams.OnError += s => CompFilt_CompleteMeasure();
            _CompFiltPrelimSOM.ServiceEndedEvent += CompFiltPrelimSOM_OnServiceEndedEvent;
            _CompFiltPrelimSOM.ErrorEvent += (s, e) => { EnableControl(true, false); CompFilt_CompleteMeasure(); };
            // The table column shows only while its tab is selected and the axis supports it; the
            // recorder column is then moved aside.
            _ForceTuning.CompFiltTabSelectedEvent += isSelected =>
                                                     {
                                                         _CompFiltColumnVisible = isSelected && _ForceTuning.CompFiltSupported;
                                                         DP_CompFilt.Visibility = _CompFiltColumnVisible ? Visibility.Visible : Visibility.Collapsed;
                                                         UpdateDataRecColumn();
                                                     };

            // WideTall needs width of at least 1540 and height of at least 935, NarrowTall needs
            // only the height, and anything else falls back to Compact; for example 1600 by 900
            // gives Compact.
            _layout = new ResponsiveLayoutManager()
                .AddMode("WideTall", (w, h) => w >= 1540 && h >= 935)
                .AddMode("NarrowTall", (w, h) => h >= 935)
                .SetDefault("Compact");

            _layout.ModeChanged += OnLayoutModeChanged;
            _layout.Attach(this);
            // Locked until the first refresh finishes; false together with true clears the unsaved
            // flag.
            EnableControl(false, true);
        }
        #endregion Constructor

        /// <summary>
        /// Passes the estimated bandwidth text and tooltip straight to the bound model.
        /// </summary>
        public void SetEstimatedBW(string result, string tooltip)
        {
            MeasureBW_M.SetEstimatedBW(result, tooltip);
        }

        #region IMainTool

        /// <summary>
        /// Support is judged by whether the message container knows ForceCmdSlope; without it the
        /// disabled notice replaces the panels and nothing is connected.
        /// </summary>
        public void Connect(string axis)
        {
            _Axis = axis;
            _IsSupported = CommAPIWrapper.MessagesContainer.Contains("ForceCmdSlope");

            if (!_IsSupported)
            {
                // The compact layout is applied directly so the notice fills the single content
                // area whatever the window size.
                OnLayoutModeChanged(null, "Compact");
                CC_0_1.Content = _DisabledNotice;
                return;
            }

            // Re-applies the layout for the current size, replacing any notice placed there on an
            // earlier unsupported connect.
            _layout.ForceEvaluate();

            _ForceTuning.Connect(axis);
            _SlowApproach.Connect(axis);
            _PTP.Connect(axis);
            _StepCommand.Connect(axis);

            if (_ForceTuning.CompFiltSupported)
            {
                // Prepares the table only when the force panel reports that the axis supports it.
                _CompFiltTable.InitTableSupported();
            }

            // Without ModeSwitchPos the sensor checkbox is disabled and the flag is forced to
            // false, which also writes false to the saved setting.
            bool isModeSwitchSupported = CommAPIWrapper.MessagesContainer.Contains("ModeSwitchPos");
            SP_NoForceSensor.IsEnabled = isModeSwitchSupported;
            if (isModeSwitchSupported)
            {
                NoForceSensor = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("Force_NoForceSensor", false);
                return;
            }
            NoForceSensor = false;
        }
        /// <summary>
        /// Does nothing when the axis was unsupported, because Connect then set up none of the
        /// panels.
        /// </summary>
        public void Disconnect()
        {
            if (!_IsSupported) { return; }

            _ForceTuning.Disconnect();
            _CommandSource.Disconnect();
            _SlowApproach.Disconnect();
            _PTP.Disconnect();
            _StepCommand.Disconnect();

            // The table column is hidden and the synced controls are cleared so that stale values
            // are not shown or sent after reconnecting.
            _CompFiltColumnVisible = false;
            DP_CompFilt.Visibility = Visibility.Collapsed;
            _DataControlsSync.ClearControls();
            EnableControl(false, true);
        }
        /// <summary>
        /// During a measurement a Yes answer sets the cancel flag and lets the page close while the
        /// current cycle finishes; otherwise the usual lose-changes question is asked only if
        /// something changed.
        /// </summary>
        public bool IsCanExitPage()
        {
            if (_IsCompFiltMeasuring)
            {
                var ret = ModalDialogHandler.Instance.Show(ToolNameL, Local.CompFilt_MeasureInProgress, EDialogTheme.Default,
                                                           Local.Yes, Local.No);
                if (ret)
                {
                    _ForceMeasureCycle.IsCanceled = true;
                }
                return ret;
            }
            return !IsDataChanged() || ModalDialogHandler.Instance.Show(ToolNameL, CommonStrings.LooseChanges, EDialogTheme.Default, Local.Yes, Local.No);
        }
        /// <summary>
        /// Combines this page's synced controls with the force filter and point-to-point panels,
        /// which keep their own change flags.
        /// </summary>
        public bool IsDataChanged()
        {
            return _DataChanged || _ForceTuning.ForceFltDataChanged || _PTP.IsDataChanged;
        }
        public bool IsAllowedConnected()
        {
            return true;
        }
        public bool DoShowCommunicationCombo()
        {
            return true;
        }
        public bool DoShowGeneralButtons()
        {
            return true;
        }
        public bool DoShowAxisCombo()
        {
            return true;
        }
        /// <summary>
        /// The axis is stored before the support check; the point-to-point panel takes it by
        /// property, and a full refresh follows so all panels show the new axis.
        /// </summary>
        public void AxisChanged(string axis)
        {
            _Axis = axis;

            if (!_IsSupported) { return; }

            _ForceTuning.ChangeAxis(axis);
            _ModeSwitching.ChangeAxis(axis);
            _CommandSource.ChangeAxis(axis);
            _SlowApproach.ChangeAxis(axis);
            _PTP.Axis = axis;

            _StepCommand.ChangeAxis(axis);

            RefreshAll();
        }
        public void ViewChanged(string newView)
        {
        }
        #endregion IMainTool

        #region IRecordingTool

        /// <summary>
        /// The cast throws InvalidCastException if the host passes any other type.
        /// </summary>
        public void SetGraphicControl(object graphicViewerControl)
        {
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }
        public bool IsGraphicControlEnabledInCurrentView()
        {
            return true;
        }
        /// <summary>
        /// While forfeited, a placeholder takes the recorder's place and every auto-recording step
        /// is skipped; a force command with auto-recording on is refused.
        /// </summary>
        public void ForfeitGraphicControl(bool doForfeit)
        {
            if (doForfeit)
            {
                _ExternalGraphicsEnabled = true;
                CC_DataRec.Content = _FloatingDataRecUsed;
            }
            else
            {
                _ExternalGraphicsEnabled = false;
                CC_DataRec.Content = _GraphicViewerControl;
            }
        }
        #endregion IRecordingTool

        #region IApplyOrRefreshData

        /// <summary>
        /// Locks without clearing the unsaved flag, refreshes the force filter and point-to-point
        /// panels on their own, then starts the main upload directly or after the
        /// predefined-settings check, which always ends in StartUploading.
        /// </summary>
        public void RefreshAll()
        {
            EnableControl(false, false);

            _ForceTuning.RefreshForceFlt();
            _PTP.RefreshAll();

            if (_StepCommand.UsePredefCHECKB.IsChecked.GetValueOrDefault())
            {
                ValidatePredefParams();
            }
            else
            {
                _DataControlsSync.StartUploading(_Axis);
            }
        }

        /// <summary>
        /// An invalid command-source table aborts before anything is locked or sent.
        /// </summary>
        public void ApplyAll()
        {
            if (!_CommandSource.IsTableDataValid)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, Local.InvalidDataCommandSource, EDialogTheme.Default, "", "");
                return;
            }

            EnableControl(false, false);

            _PTP.ApplyAll();
            // The motor state is read alongside the main download; the reply decides whether the
            // force filter is applied.
            _GetMotorOnForForceFilt.SendMessage(_Axis, "MotorOn");
            StartDownloading(false);
        }
        /// <summary>
        /// The force filter is applied only when the reply is exactly "0"; any other reply leaves
        /// it unapplied.
        /// </summary>
        private void GotMotorOnForForceFilt(object sender, SyvaZoEventArgs e)
        {
            if (e.MsgReceived == "0")
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => _ForceTuning.ApplyForceFlt()));
            }
        }
        #endregion IApplyOrRefreshData

        #region IPageWithStatus
        public void SetStatusControl(object statusControl)
        {
            StatusContainer.Content = statusControl;
        }
        #endregion IPageWithStatus

        #region ISnapshotPage

        /// <summary>
        /// Uses ParametersS for mode switching and the step command, and each panel's own method
        /// for tuning and point-to-point.
        /// </summary>
        public void AppendSnapshotParams(SnapshotParams p)
        {
            _ForceTuning.AppendSnapshotParams(p);
            p.AppendParams(_ModeSwitching.ParametersS);
            p.AppendParams(_CommandSource.Parameters);
            p.AppendParams(_SlowApproach.Parameters);
            _PTP.AppendSnapshotParams(p);
            p.AppendParams(_StepCommand.ParametersS);
        }

        #endregion ISnapshotPage

        #region Events Handlers

        private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e)
        {
            RefreshAll();
        }
        private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e)
        {
            ApplyAll();
        }
        #region Tabs Logic

        /// <summary>
        /// Switches the single compact content area and saves the chosen key so SetLayout_Compact
        /// can restore it.
        /// </summary>
        private void TAB_CompactView_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            switch (e.Message)
            {
                case ForceTuningStr:
                    CC_0_1.Content = _ForceTuning;
                    break;
                case CommandSourceStr:
                    CC_0_1.Content = _CommandSource;
                    break;
                case SlowApproachStr:
                    CC_0_1.Content = _SlowApproach;
                    break;
                case ModeSwitchingStr:
                    CC_0_1.Content = _ModeSwitching;
                    break;
                case "Point to Point":
                    CC_0_1.Content = _PTP;
                    break;
                case StepCommandStr:
                    CC_0_1.Content = _StepCommand;
                    break;
            }
            SettingsHandler.Instance.SetSettingsData("Force_SubTool_Compact", e.Message);
        }

        /// <summary>
        /// Saves under its own key, so each layout restores its own last tab.
        /// </summary>
        private void TAB_TuneAndMode_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            switch (e.Message)
            {
                case ForceTuningLongStr:
                    CC_0_1.Content = _ForceTuning;
                    break;

                case ModeSwitchingStr:
                    CC_0_1.Content = _ModeSwitching;
                    break;
            }
            SettingsHandler.Instance.SetSettingsData("Force_SubTool_TuneAndMode", e.Message);
        }
        private void TAB_CommandAndPtp_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            switch (e.Message)
            {
                case CommandSourceLongStr:
                    CC_1_2.Content = _CommandSource;
                    break;

                case "Point to Point":
                    CC_1_2.Content = _PTP;
                    break;
            }
            SettingsHandler.Instance.SetSettingsData("Force_SubTool_CommandAndPtp", e.Message);
        }
        private void TAB_CmdApprchPtpStep_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            switch (e.Message)
            {
                case CommandSourceLongStr:
                    CC_0_2.Content = _CommandSource;
                    break;

                case SlowApproachStr:
                    CC_0_2.Content = _SlowApproach;
                    break;

                case "Point to Point":
                    CC_0_2.Content = _PTP;
                    break;

                case StepCommandStr:
                    CC_0_2.Content = _StepCommand;
                    break;
            }
            SettingsHandler.Instance.SetSettingsData("Force_SubTool_CommandAndStep", e.Message);
        }

        /// <summary>
        /// Each panel is one element instance that WPF allows in only one parent at a time, so all
        /// three areas are emptied before the new layout places the panels again.
        /// </summary>
        private void OnLayoutModeChanged(string oldMode, string newMode)
        {
            CC_0_1.Content = null;
            CC_0_2.Content = null;
            CC_1_2.Content = null;
            switch (newMode)
            {
                case "WideTall":
                    SetLayout_WideTall();
                    break;
                case "NarrowTall":
                    SetLayout_NarrowTall();
                    break;
                case "Compact":
                    SetLayout_Compact();
                    break;
            }
        }
        /// <summary>
        /// Fixed placement without tabs: tuning on top, mode switching below, and the middle column
        /// holding command, approach and step.
        /// </summary>
        private void SetLayout_WideTall()
        {
            TAB_CompactView.Visibility = Visibility.Collapsed;
            TAB_TuneAndMode.Visibility = Visibility.Collapsed;
            TAB_Tuning.Visibility = Visibility.Visible;

            Grid.SetRowSpan(DP_0_1, 1);
            CC_0_1.Content = _ForceTuning;

            TAB_CmdApprchPtpStep.Visibility = Visibility.Collapsed;
            TAB_Mode.Visibility = Visibility.Visible;
            DP_0_2.Visibility = Visibility.Visible;
            CC_0_2.Content = _ModeSwitching;

            TuneControlsVisibility = Visibility.Collapsed;
            SetMiddleColumn(true);
        }
        /// <summary>
        /// Middle column hidden; the two tab bars restore their last saved tab, which fills the
        /// upper and lower areas.
        /// </summary>
        private void SetLayout_NarrowTall()
        {
            TuneControlsVisibility = Visibility.Collapsed;
            SetMiddleColumn(false);
            TAB_CompactView.Visibility = Visibility.Collapsed;
            TAB_Tuning.Visibility = Visibility.Collapsed;
            TAB_TuneAndMode.Visibility = Visibility.Visible;
            TAB_TuneAndMode.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("Force_SubTool_TuneAndMode", ForceTuningLongStr));
            Grid.SetRowSpan(DP_0_1, 1);
            TAB_Mode.Visibility = Visibility.Collapsed;
            TAB_CmdApprchPtpStep.Visibility = Visibility.Visible;
            DP_0_2.Visibility = Visibility.Visible;
            TAB_CmdApprchPtpStep.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("Force_SubTool_CommandAndStep", CommandSourceLongStr));
        }
        /// <summary>
        /// One area spans both rows and shows whichever of the six panels was last chosen.
        /// </summary>
        private void SetLayout_Compact()
        {
            TAB_Tuning.Visibility = Visibility.Collapsed;
            TAB_TuneAndMode.Visibility = Visibility.Collapsed;
            DP_0_2.Visibility = Visibility.Collapsed;
            SetMiddleColumn(false);
            Grid.SetRowSpan(DP_0_1, 2);
            TuneControlsVisibility = Visibility.Visible;
            TAB_CompactView.Visibility = Visibility.Visible;
            TAB_CompactView.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("Force_SubTool_Compact", ForceTuningStr));
        }

        /// <summary>
        /// Visible takes its width from the TuneMidColWidth resource, and FindResource throws if
        /// that is not found; hidden makes the column Auto and empties its areas so the panels can
        /// sit elsewhere.
        /// </summary>
        private void SetMiddleColumn(bool isVisible)
        {
            _MiddleColumnVisible = isVisible;

            MainGrid.ColumnDefinitions[1].Width = isVisible ? (GridLength)FindResource("TuneMidColWidth") : GridLength.Auto;
            if (isVisible)
            {
                _PTP.SetView(true);
                DP_CommandAndPtp.Visibility = Visibility.Visible;
                TAB_CommandAndPtp.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("Force_SubTool_CommandAndPtp", CommandSourceLongStr));
                DP_Approach.Visibility = Visibility.Visible;
                CC_Approach.Content = _SlowApproach;
                DP_Step.Visibility = Visibility.Visible;
                CC_Step.Content = _StepCommand;
            }
            else
            {
                _PTP.SetView(false);
                DP_CommandAndPtp.Visibility = Visibility.Collapsed;
                CC_1_2.Content = null;
                DP_Approach.Visibility = Visibility.Collapsed;
                CC_Approach.Content = null;
                DP_Step.Visibility = Visibility.Collapsed;
                CC_Step.Content = null;
            }

            UpdateDataRecColumn();
        }
        /// <summary>
        /// The table moves to column 2 beside the middle column or to column 1 without it, and the
        /// recorder takes what is left; for example, middle hidden and table shown puts the
        /// recorder in columns 2 and 3, and neither shown gives it columns 1 to 3.
        /// </summary>
        private void UpdateDataRecColumn()
        {
            Grid.SetColumn(DP_CompFilt, _MiddleColumnVisible ? 2 : 1);
            if (_MiddleColumnVisible)
            {
                Grid.SetColumn(CC_DataRec, 3);
                Grid.SetColumnSpan(CC_DataRec, 1);
            }
            else if (_CompFiltColumnVisible)
            {
                Grid.SetColumn(CC_DataRec, 2);
                Grid.SetColumnSpan(CC_DataRec, 2);
            }
            else
            {
                Grid.SetColumn(CC_DataRec, 1);
                Grid.SetColumnSpan(CC_DataRec, 3);
            }
        }
        #endregion Tabs Logic

        #region Data Refresh + Apply

        /// <summary>
        /// With the table supported, the panels stay locked until CompFiltTableUploaded unlocks
        /// them; otherwise they unlock here and the unsaved flag clears.
        /// </summary>
        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs args)
        {
            if (_ForceTuning.CompFiltSupported)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                                                                        () => _CompFiltTableUploader.StartUploading(
                                                                                                                    _CompFiltTable.GetTableCommands(),
                                                                                                                    _Axis)));
                return;
            }

            EnableControl(true);
        }

        /// <summary>
        /// Only the force-command path downloads the injection type; the flag is also kept for
        /// ContinueAfterCompFiltDownload.
        /// </summary>
        private void StartDownloading(bool isWithInject)
        {
            _IsWithInjectType = isWithInject;
            _InjectTypeArgs.DontDownload = !isWithInject;
            _DataControlsSync.StartDownloading(_Axis, true);
        }

        /// <summary>
        /// With the table supported, the table bounds are written first, each as axis, name, '='
        /// and value, so axis "X" with start 1000 sends "XCompTbleInit=1000"; success hands off to
        /// the table downloader, whose completion goes on to ContinueAfterCompFiltDownload, and a failure goes straight
        /// on to ContinueAfterCompFiltDownload.
        /// </summary>
        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs args)
        {
            if (_ForceTuning.CompFiltSupported)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                                                                        () =>
                                                                        {
                                                                            var fromPos = _ForceTuning.CompFiltMeasInputs.FromPosControl.Value;
                                                                            var numOfPos = _ForceTuning.CompFiltMeasInputs.NumOfPositionsControl.Value;

                                                                            var sSOMs = new List<string>
                                                                                        {
                                                                                            string.Format("{0}{1}={2}", _Axis, "CompTbleInit", fromPos),
                                                                                            string.Format("{0}{1}={2}", _Axis, "CompTbleEnd", numOfPos)
                                                                                        };

                                                                            // A new sender is made for each download, so
                                                                            // handlers never pile up on a shared one.
                                                                            var compFiltSOMSender = new BulkSender(true);
                                                                            compFiltSOMSender.OnDone += (r, e) =>
                                                                                                        {
                                                                                                            if (string.IsNullOrEmpty(e))
                                                                                                            {
                                                                                                                List<MsgToControlArgs>
                                                                                                                    cmds = _CompFiltTable.GetTableCommands();

                                                                                                                _CompFiltTableDownloader.StartDownloading(cmds, _Axis, false);
                                                                                                                return;
                                                                                                            }

                                                                                                            ContinueAfterCompFiltDownload();
                                                                                                        };
                                                                            compFiltSOMSender.Send(sSOMs);
                                                                        }));
                return;
            }

            ContinueAfterCompFiltDownload();
        }

        /// <summary>
        /// On the force-command path the injection starts; on plain Apply the panels unlock and the
        /// unsaved flag clears.
        /// </summary>
        private void ContinueAfterCompFiltDownload()
        {
            if (_IsWithInjectType)
            {
                // The injection point follows the sensor mode: current without a sensor, force
                // with one.
                InjectPoints injectPoint = NoForceSensor ?
                                               InjectPoints.Current :
                                               InjectPoints.Force;
                var injectType = InjectTypes.None;

                // Invoke is synchronous, so the combo index is read on the UI thread before Send
                // uses it, and it replaces the initial value.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                                                                        () =>
                                                                        {
                                                                            injectType = (InjectTypes)_StepCommand.InjectTypeCBOX.SelectedIndex;
                                                                        }));

                _StartInjection.Send(GetStartInjectCommands(_Axis, injectPoint, injectType));
            }
            else
            {
                EnableControl(true);
            }
        }

        #endregion Data Refresh + Apply

        #region Controls Events

        /// <summary>
        /// Checks run in order and each failure shows a message and stops: auto-recording with
        /// forfeited graphics, zero injection frequency, an invalid command-source table, then
        /// invalid synced parameters.
        /// </summary>
        private void ApplyForceCommandEventHandler()
        {
            if (_ExternalGraphicsEnabled && PerformAutoDataRec)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, Local.Force_AutoRecordingNotAvailable, EDialogTheme.Default, "", "");
                return;
            }

            if (_StepCommand.InjectFreqValue == 0)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, Local.Format(Local.Force_FrequencyZero, "Force"),
                                                 EDialogTheme.Default, "", "");
                return;
            }
            if (!_CommandSource.IsTableDataValid)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, Local.Force_InvalidCommandSource, EDialogTheme.Default, "", "");
                return;
            }

            string invalidDataControl = _DataControlsSync.GetInvalidDataControls((_Commands));
            if (!string.IsNullOrEmpty(invalidDataControl))
            {
                ModalDialogHandler.Instance.Show(ToolNameL,
                                                 Local.Format(Local.Force_InvalidParameters, invalidDataControl),
                                                 EDialogTheme.Default, "", "");
                return;
            }

            // Index 0 counts as no injection; index 3 is then selected with a warning, and the
            // command goes on.
            if (_StepCommand.InjectTypeCBOX.SelectedIndex == 0)
            {
                _StepCommand.InjectTypeCBOX.SelectedIndex = 3;
                ModalDialogHandler.Instance.Show(ToolNameL, Local.Force_NoInjectionSelected, EDialogTheme.Warning, "", "");
            }

            // Locked without clearing the unsaved flag; the chain continues in GotOperationMode.
            EnableControl(false, false);

            _GetOperationMode.SendMessage(_Axis, "OperationMode");
        }
        /// <summary>
        /// A reply that does not parse counts as 0; with a sensor only mode 4 lets the command go
        /// on, and without one any mode does, so a reply of "2" with a sensor shows that mode's
        /// text and stops.
        /// </summary>
        private void GotOperationMode(object sender, SyvaZoEventArgs e)
        {
            int operMode = 0;
            int.TryParse(e.MsgReceived, out operMode);
            //if not ready for Force command, show message
            if (!NoForceSensor && operMode != 4)
            {
                string strOperMode = StatusTexts.GetOperationModeText(operMode, -1);
                ModalDialogHandler.Instance.Show(ToolNameL,
                                                 Local.Format(Local.Force_WrongOperationMode, "Force", strOperMode),
                                                 EDialogTheme.Default, "", "");
                EnableControl(true, false);
                return;
            }

            StartDownloading(true);
        }
        /// <summary>
        /// A non-empty state means the injection start failed, so the panels unlock with the
        /// unsaved flag kept.
        /// </summary>
        private void DoneStartInject(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                EnableControl(true, false);
                return;
            }

            // The current force is read only when predefined recording is wanted and the recorder
            // is on this page; otherwise the chain goes straight on.
            if (!_ExternalGraphicsEnabled && UsePredefDataRecSetting)
            {
                _GetForce.SendMessage(_Axis, "Force");
                return;
            }
            ContinueCommandAfterInjectType();
        }

        /// <summary>
        /// The recording length is one injection period with a sensor and two without it, as 1 or 2
        /// divided by InjectFreqValue; with 5 that gives 0.2 or 0.4, and a frequency of 0 was
        /// already refused in ApplyForceCommandEventHandler.
        /// </summary>
        private void GotForce(object sender, SyvaZoEventArgs e)
        {
            double commandAmp = 0, duration = NoForceSensor ? 2 : 1;
            double res;
            double.TryParse(e.MsgReceived, out res);
            Dispatcher.Invoke(DispatcherPriority.Normal,
                              new Action(
                                         () =>
                                         {
                                             commandAmp = _StepCommand.CommandAmpValue;
                                             duration = duration / _StepCommand.InjectFreqValue;
                                         }));

            RecDataSetup recSetup = AutoDataRecSetup.Get(new AutoDataRecArgs(NoForceSensor ?
                                AutoDataRecTargets.PC :
                                AutoDataRecTargets.Force, _Axis, commandAmp, duration));

            // The measured force is added to the first trigger value, so a trigger of 50 with a
            // current force of 200 fires at 250; an unparsed reply adds 0.
            recSetup.TriggersParamsMgr.TriggersParams[0].TrigValsContainer.RecTrigVal += (int)Math.Round(res);
            _GraphicViewerControl.SetRecordingData(recSetup);

            ContinueCommandAfterInjectType();
        }

        /// <summary>
        /// Last step of the force command: recording starts if wanted, then the panels unlock and
        /// the unsaved flag clears.
        /// </summary>
        private void ContinueCommandAfterInjectType()
        {
            if (!_ExternalGraphicsEnabled && PerformAutoDataRec)
            {
                _GraphicViewerControl.StartExtAutoRecording();
            }

            EnableControl(true);
        }

        /// <summary>
        /// Motor off and injection off are sent one after the other, and any recording started by
        /// the command is stopped.
        /// </summary>
        private void DisableForceCommandEventHandler()
        {
            _DisableCmd.MotorOff(_Axis);
            _DisableCmd.SetInjectType(_Axis, (int)InjectTypes.None);

            if (!_ExternalGraphicsEnabled && PerformAutoDataRec)
            {
                _GraphicViewerControl.StopExtAutoRecording();
            }
        }

        #endregion Controls Events

        #region Predef Parameters

        /// <summary>
        /// Starts a chain of reads, InjectType, InjectPoint, InjectFreq and then InjectForceA or
        /// InjectCurrDC, continued in GotPredefParamReply.
        /// </summary>
        private void ValidatePredefParams()
        {
            _GetPredef.SendMessage(_Axis, "InjectType");
        }
        /// <summary>
        /// All replies come through one wrapper, so the step is chosen from the message that was
        /// sent; a reply that does not parse reads as 0.
        /// </summary>
        private void GotPredefParamReply(object sender, SyvaZoEventArgs e)
        {
            int res;
            int.TryParse(e.MsgReceived, out res);

            if (e.MsgSent.Contains("InjectType"))
            {
                // No injection on the device, or an injection point other than force, ends the
                // check with the checkbox left on.
                if (res == 0) //none
                {
                    FinishPredefCheck(true);
                    return;
                }

                _GetPredef.SendMessage(_Axis, "InjectPoint");
                return;
            }
            if (e.MsgSent.Contains("InjectPoint"))
            {
                if (res != (int)InjectPoints.Force)
                {
                    FinishPredefCheck(true);
                    return;
                }

                _GetPredef.SendMessage(_Axis, "InjectFreq");
                return;
            }
            if (e.MsgSent.Contains("InjectFreq"))
            {
                MsgToControlArgs freqCtrl = _StepCommand.Parameters.Find(d => d.Message.EqualsOIC("InjectFreq"));

                // A frequency that differs from the panel's download value unchecks predefined
                // use; otherwise the amplitude matching the sensor mode is read next.
                if (res != freqCtrl.GetDownloadValue())
                {
                    FinishPredefCheck(false);
                    return;
                }

                _GetPredef.SendMessage(_Axis, NoForceSensor ? "InjectCurrDC" : "InjectForceA");
                return;
            }
            if (e.MsgSent.Contains("InjectForceA"))
            {
                MsgToControlArgs forceCtrl = _StepCommand.Parameters.Find(d => d.Message.EqualsOIC("InjectForceA"));

                // The last read decides the outcome: the checkbox stays on only if the device
                // amplitude equals the panel's download value.
                FinishPredefCheck(res == forceCtrl.GetDownloadValue());
                return;
            }
            if (e.MsgSent.Contains("InjectCurrDC"))
            {
                MsgToControlArgs currCtrl = _StepCommand.Parameters.Find(d => d.Message.EqualsOIC("InjectCurrDC"));

                FinishPredefCheck(res == currCtrl.GetDownloadValue());
                return;
            }
        }
        /// <summary>
        /// The checkbox is cleared on the UI thread when the settings differ, and the main upload
        /// starts in every case.
        /// </summary>
        private void FinishPredefCheck(bool isPredefOK)
        {
            if (!isPredefOK)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal,
                                  new Action(() => { _StepCommand.UsePredefCHECKB.IsChecked = false; }));
            }
            _DataControlsSync.StartUploading(_Axis);
        }
        #endregion Predef Parameters

        #region Compensation Filter

        /// <summary>
        /// The inputs are copied once and the wait time becomes milliseconds, so 0.25 s gives 250;
        /// the results are cleared and the chain starts by reading the motor state.
        /// </summary>
        private void StartForceMeasurement()
        {
            if (!ValidateCompFiltParams())
            {
                return;
            }

            MeasurementInputs measInputs = _ForceTuning.CompFiltMeasInputs;

            _CompFilt_FromPos = measInputs.FromPosControl.Value;
            _CompFilt_ToPos = measInputs.ToPosControl.Value;
            _CompFilt_NumOfPos = measInputs.NumOfPositionsControl.Value;
            _CompFilt_Velocity = measInputs.VelToUseControl.LongValue;
            _CompFilt_WaitTimeMs = (int)Math.Round(measInputs.WaitTimeSecControl.Value*1000);

            EnableControl(false, false);
            _ForceTuning.MeasureVM.StartMeasure(_CompFilt_NumOfPos);

            _ForceMeasureCycle.IsCanceled = false;
            _IsCompFiltMeasuring = true;
            _CompFiltMeasureResults.Clear();
            _CompFiltPrelimSOM.SendMessage(_Axis, "MotorOn");
        }

        /// <summary>
        /// Rules: start below end, 5 to TableLen positions, positive velocity, at least one count
        /// per position, and a confirmation for a wait under 0.1 s or over 3 s; each hard failure
        /// is thrown as ArgumentException so one dialog reports it.
        /// </summary>
        private bool ValidateCompFiltParams()
        {
            try
            {
                MeasurementInputs measInputs = _ForceTuning.CompFiltMeasInputs;

                if (measInputs.FromPosControl.Value >= measInputs.ToPosControl.Value)
                {
                    throw new ArgumentException(Local.CompFilt_FromLessThanTo);
                }
                if (measInputs.NumOfPositionsControl.Value < 5 ||
                    measInputs.NumOfPositionsControl.Value > _CompFiltTable.TableLen)
                {
                    throw new ArgumentException(Local.Format(Local.Spring_InvalidNumPositions, 5, _CompFiltTable.TableLen));
                }
                if (measInputs.VelToUseControl.Value <= 0)
                {
                    throw new ArgumentException(Local.Spring_VelocityMustBePositive);
                }

                int numOfPos = measInputs.NumOfPositionsControl.Value;
                // For example, positions 0 to 3 with 5 positions is refused, because the range of
                // 3 counts is less than 5.
                if (Math.Abs(measInputs.ToPosControl.Value - measInputs.FromPosControl.Value) < numOfPos)
                {
                    throw new ArgumentException(Local.Format(Local.Spring_MinMotionRange, numOfPos, "counts"));
                }

                if (measInputs.WaitTimeSecControl.Value < 0.1
                    && !ModalDialogHandler.Instance.Show(ToolNameL, Local.Spring_WaitTimeSmall,
                                                         EDialogTheme.Default, Local.Continue, Local.Cancel))
                    return false;
                if (measInputs.WaitTimeSecControl.Value > 3
                    && !ModalDialogHandler.Instance.Show(ToolNameL, Local.Spring_WaitTimeLarge,
                                                         EDialogTheme.Default, Local.Continue, Local.Cancel))
                    return false;
            }
            catch (ArgumentException e)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, Local.Format(Local.Spring_InvalidParams, e.Message),
                                                 EDialogTheme.Default, "", "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Substring(1) drops the first character of the sent text, so a sent "XMotorOn" compares
        /// as "MotorOn"; a motor already on starts at once, otherwise it is switched on and the
        /// reply to that write starts the measurement without being inspected.
        /// </summary>
        private void CompFiltPrelimSOM_OnServiceEndedEvent(object sender, SyvaZoEventArgs e)
        {
            string msgSent = e.MsgSent.Substring(1);

            if (msgSent == "MotorOn")
            {
                if (e.MsgReceived == "1")
                {
                    CompFilt_StartMeasure();
                }
                else
                {
                    _CompFiltPrelimSOM.SendMessage(_Axis, "MotorOn=1");
                }
                return;
            }
            if (msgSent == "MotorOn=1")
            {
                CompFilt_StartMeasure();
            }
        }

        /// <summary>
        /// Panels unlock so the page stays usable, but Measure is disabled; the motion parameters
        /// are read so CompFilt_CompleteMeasure can restore them.
        /// </summary>
        private void CompFilt_StartMeasure()
        {
            EnableControl(true, false);

            CompFilt_UpdateProgressBar();

            Dispatcher.Invoke(DispatcherPriority.Normal,
                              new Action(() => { _ForceTuning.MeasureVM.SetMeasureEnabled(false); }));

            _CompFiltRevertParams.Read(_Axis, new List<string>() { "MotionMode", "Speed", "Accel", "Decel" });
        }

        /// <summary>
        /// The gap is floor((to - from) / (n - 1)), with n at least 5 so no division by zero; 0 to
        /// 1000 with 6 positions gives a gap of 200 and ends at 1000, while 7 positions give 166
        /// and end at 996.
        /// </summary>
        private void CompFilt_ContinueStartMeasure()
        {
            _CompFilt_CurrentMeasurePos = _CompFilt_FromPos;
            _CompFilt_MeasurePosGap = (int)Math.Floor((double)(_CompFilt_ToPos - _CompFilt_FromPos) / (_CompFilt_NumOfPos - 1));

            _ForceMeasureCycle.StartMeasureCycle(_Axis, _CompFilt_CurrentMeasurePos,
                                                 _CompFilt_Velocity, _CompFilt_WaitTimeMs, "Force");
        }

        /// <summary>
        /// Cancel is checked before the reading is stored, so a cancelled cycle's reading is
        /// dropped; the sequence ends once the count reaches the number of positions.
        /// </summary>
        private void CompFilt_CycleEnded(long position, int forceValue)
        {
            if (_ForceMeasureCycle.IsCanceled)
            {
                CompFilt_CompleteMeasure();
                return;
            }

            _CompFiltMeasureResults.Add(new CompFiltMeasureResult(position, forceValue));

            if (_CompFiltMeasureResults.Count < _CompFilt_NumOfPos)
            {
                CompFilt_UpdateProgressBar();

                _CompFilt_CurrentMeasurePos += _CompFilt_MeasurePosGap;
                _ForceMeasureCycle.StartMeasureCycle(_Axis, _CompFilt_CurrentMeasurePos,
                                                     _CompFilt_Velocity, _CompFilt_WaitTimeMs, "Force");
                return;
            }

            CompFilt_CompleteMeasure();
            // Called after completion so the table is filled once the motion parameters have been
            // asked to revert.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(CompFilt_PopulateTable));
        }

        /// <summary>
        /// The failed position is shown one-based, as count + 1 out of the total, together with its
        /// target and the error text.
        /// </summary>
        private void CompFilt_CycleError(string err)
        {
            ModalDialogHandler.Instance.Show(ToolNameL,
                                             Local.Format(Local.Spring_MeasureCycleFailed,
                                                          string.Format("{0} / {1}", _CompFiltMeasureResults.Count + 1, _CompFilt_NumOfPos),
                                                          _CompFilt_CurrentMeasurePos, err),
                                             EDialogTheme.Default, "", "");
            CompFilt_CompleteMeasure();
        }

        /// <summary>
        /// Every end path comes here: finish, cancel, cycle error, parameter-read error and
        /// motor-check error.
        /// </summary>
        private void CompFilt_CompleteMeasure()
        {
            _IsCompFiltMeasuring = false;
            _CompFiltRevertParams.Revert();
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { _ForceTuning.MeasureVM.CompleteMeasure(); }));
        }

        /// <summary>
        /// Row 0 receives positions and row 1 forces; entries past the measured count are zeroed,
        /// so a 20-entry table with 6 readings zeroes entries 6 to 19, and the gap control takes
        /// the measured spacing.
        /// </summary>
        private void CompFilt_PopulateTable()
        {
            int tableLen = _CompFiltTable.TableLen;
            for (int i=0; i < tableLen; i++)
            {
                long position;
                int forceValue;

                if (i < _CompFiltMeasureResults.Count)
                {
                    position = _CompFiltMeasureResults[i].Position;
                    forceValue = _CompFiltMeasureResults[i].ForceValue;
                }
                else
                {
                    position = forceValue = 0;
                }

                _CompFiltTable.Table.TableData[0][i].SetDoubleValue(position);
                _CompFiltTable.Table.TableData[1][i].SetDoubleValue(forceValue);
            }
            _CompFiltTable.GapControl.Value = _CompFilt_MeasurePosGap;
            _CompFiltTable.SyncChartData();

            _ForceTuning.MeasureVM.SetDisplayLastEnabled(true);
            ShowCompFiltTableGraph();
        }

        /// <summary>
        /// Shows the number of the position about to be measured, so the first call shows 1 of n.
        /// </summary>
        private void CompFilt_UpdateProgressBar()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal,
                              new Action(
                                         () =>
                                         {
                                             _ForceTuning.MeasureVM.UpdateProgress(_CompFiltMeasureResults.Count + 1, _CompFilt_NumOfPos);
                                         }));
        }

        private void ShowCompFiltTableGraph()
        {
            ModalChart.Show(CompFiltGraphParent, Local.ForceTableChart, true);
        }

        /// <summary>
        /// After a good upload the position row is rebuilt from the start input plus i times the
        /// uploaded gap, so start 100 with gap 50 gives 100, 150, 200; the panels unlock either
        /// way.
        /// </summary>
        private void CompFiltTableUploaded(string err)
        {
            if (string.IsNullOrEmpty(err))
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                    () =>
                    {
                        int fromPos = _ForceTuning.CompFiltMeasInputs.FromPosControl.Value;
                        int gap = _CompFiltTable.GapControl.Value;
                        int tableLen = _CompFiltTable.TableLen;
                        for (int i = 0; i < tableLen; i += 1)
                        {
                            _CompFiltTable.Table.TableData[0][i].SetDoubleValue(fromPos);
                            fromPos += gap;
                        }
                    }));
            }

            EnableControl(true, true);
        }
        #endregion Compensation Filter

        #region Misc Functions

        /// <summary>
        /// Invoke is synchronous, so the controls are changed before the method returns; the
        /// default clears the unsaved flag, and error paths pass false to keep it.
        /// </summary>
        private void EnableControl(bool isEnabled, bool isClearDataChanged = true)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                () =>
                {
                    CC_0_1.IsEnabled = isEnabled;
                    CC_0_2.IsEnabled = isEnabled;
                    CC_Approach.IsEnabled = isEnabled;
                    CC_Step.IsEnabled = isEnabled;
                    CC_1_2.IsEnabled = isEnabled;
                    DP_CompFilt.IsEnabled = isEnabled;
                    BTN_RefreshAll.IsEnabled = isEnabled;
                    BTN_ApplyAll.IsEnabled = isEnabled;
                }));

            if (isClearDataChanged) { _DataChanged = false; }
        }
        #endregion Misc Functions

        #endregion Events Handlers

        #region INotifyPropertyChanged members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion INotifyPropertyChanged members
        /// <summary>
        /// One measured pair: the position the cycle reported and the force read there.
        /// </summary>
        private struct CompFiltMeasureResult
        {
            public long Position { get; }
            public int ForceValue { get; }

            public CompFiltMeasureResult(long position, int forceValue)
            {
                Position = position;
                ForceValue = forceValue;
            }
        }
    }
}
