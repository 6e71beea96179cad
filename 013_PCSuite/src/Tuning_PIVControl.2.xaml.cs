/*
 * Hosts PIV tuning for either the angular-velocity tool or the gantry tool, and arranges the
 * handler's tuning, filter, scheduling and step pages, a point-to-point page and a recording
 * viewer into one of three layouts chosen by the control's size. The constructor picks tab labels
 * by tool type and routes the PIV handler's recording events to the current graphic viewer. Its
 * completion events re-enable the page. Connect and AxisChanged pass the axis to the PIV handler,
 * the PTP control and, for gantry only, a status handler. That status handler feeds a hidden text
 * box whose value switches the PTP and Step pages on or off. Tab clicks swap content into shared
 * content controls and store the choice in SettingsHandler, and every relayout reads those stored
 * choices back, so the page reopens on the same tabs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib.PTP;
using PCSuiteCommons;
using PCSuiteControls;
using PCSuiteControls.ImageControls;
using StatusesLib;
using TuningLib.PIV;
using static PCSuiteCommons.NumbersHelper;

namespace PCSuite
{
    public partial class Tuning_PIVControl : UserControl, IMainTool, ITuningPage, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage
    {
        /// <summary>
        /// Owns the tuning, filter, scheduling and step-command pages placed in this control; its
        /// events drive the recording viewer and the enabled state.
        /// </summary>
        private readonly PIV_Handler _PIV_Handler;
        /// <summary>
        /// Called with the previous and the required graph name; it is invoked without a null
        /// check, so it must be assigned before Loaded or any relayout.
        /// </summary>
        public Action<string, string> RequestGraphicViewerControl { get; set; }
        /// <summary>
        /// The recording lambdas wired in the constructor dereference this, so SetGraphicControl
        /// must run before the handler raises recording events.
        /// </summary>
        private GraphicViewerControl _CurrentGraphicViewer;
        private string _Axis;
        /// <summary>
        /// Its own Apply/Cancel buttons are collapsed because the page-level ApplyAll and
        /// RefreshAll drive it.
        /// </summary>
        private readonly PointToPoint _PTP = new PointToPoint { ApplyCancelButtonsVisibility = Visibility.Collapsed };
        /// <summary>
        /// Name of the graph last requested, read from settings with "PTP" as default and kept
        /// current by NavigateGraphControl.
        /// </summary>
        private string _CurrentGV_Str = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(PIV_GraphStr, "PTP");
        /// <summary>
        /// Shown in place of the PTP or Step page whenever _PtpAndStepDisabled is set.
        /// </summary>
        private readonly ToolDisabledNotice _PtpAndStepDisabledNotice = new ToolDisabledNotice
        {
            DisabledSmlText = "The Motion tools are available only when Gantry mode is ON\nRefer to 'Gantry Linear Tune' tab"
        };
        private readonly GantryNotation _GantryNotation = new GantryNotation();
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();
        /// <summary>
        /// True while the viewer is hosted elsewhere; CC_DataRec then shows a placeholder instead
        /// of the viewer.
        /// </summary>
        private bool _IsGVC_Forfeited;

        /// <summary>
        /// Set by HandleGantryViewByAxis: true on a gantry yaw axis when Gantry.SimpleYaw is false;
        /// never set for the angular-velocity tool.
        /// </summary>
        private bool _HidePtpStep;

        /// <summary>
        /// This and _GantryOn are created only for the gantry tool and stay null otherwise, hence
        /// the null checks in Disconnect and AxisChanged.
        /// </summary>
        private readonly StatusHandler _StatusHandler;
        private readonly TextBox _GantryOn;
        /// <summary>
        /// Set from the gantry-on status; when true, PTP and Step tabs show the disabled notice.
        /// </summary>
        private bool _PtpAndStepDisabled;

        private const string PIV_GraphStr = "PIV_Graph";
        public const string PosFiltersStr = "Pos Filters";
        public const string VelFiltersStr = "Vel Filters";
        public const string SchedulingStr = "Scheduling";
        public const string NotationsStr = "Notations";
        private const string StepStr = "Step...";
        private const string StepFullStr = "Step Command for PIV Tuning";

        public event SimpleEvent InternalToolChangedEvent;

        public string ToolStr { get; }
        public MainToolType.Types ToolType { get; }
        /// <summary>
        /// For angular velocity both names are equal; for gantry they are the linear and yaw
        /// labels, and tab buttons are renamed between them on axis change.
        /// </summary>
        private string ATuningStr { get; }
        private string BTuningStr { get; }
        private string PTPFullStr { get; }
        private string PTPTabStr { get; }
        /// <summary>
        /// The yaw PTP labels are assigned only for gantry and stay null for angular velocity.
        /// </summary>
        private string PTPFullStrY { get; }
        private string PTPTabStrY { get; }

        /// <summary>
        /// Accepts either the linear or the yaw full PTP label, so large-view clicks are handled
        /// the same on both gantry axes.
        /// </summary>
        private bool PTPFull(string str)
        {
            return str == PTPFullStr || str == PTPFullStrY;
        }

        private bool PTPTab(string str)
        {
            return str == PTPTabStr || str == PTPTabStrY;
        }

        /// <summary>
        /// InitializeComponent runs first because the switch writes to named XAML controls, and the
        /// labels it sets must exist before the tab strips are filled below; any other tool type
        /// throws ArgumentException.
        /// </summary>
        public Tuning_PIVControl(MainToolType.Types toolType)
        {
            InitializeComponent();
            ToolType = toolType;
            ToolStr = MainToolType.ToolNameByType(toolType);
            switch (toolType)
            {
                case MainToolType.Types.AngularVelocity:
                    LBL_Title.Content = ToolStr + " Control";
                    ATuningStr = ToolStr + " Tuning";
                    BTuningStr = ToolStr + " Tuning";
                    PTPTabStr = "PTP";
                    PTPFullStr = "Point to Point";

                    // Angular velocity puts Scheduling on this strip; gantry starts with
                    // Notations, which Connect may rename to Scheduling.
                    TAB_Scheduling.AddButton(SchedulingStr);
                    TAB_Scheduling.ClickButton(SchedulingStr);
                    break;
                case MainToolType.Types.Gantry:
                    LBL_Title.Content = ToolStr;
                    ATuningStr = "Linear Tune";
                    BTuningStr = "Yaw Tune";
                    PTPTabStr = "Linear PTP";
                    PTPFullStr = "Linear Point to Point";

                    PTPTabStrY = "Yaw PTP";
                    PTPFullStrY = "Yaw Point to Point";

                    // Gantry has no previous/next navigation, so these buttons are hidden.
                    BTN_Prev.Visibility = Visibility.Hidden;
                    BTN_Next.Visibility = Visibility.Hidden;

                    TAB_Scheduling.AddButton(NotationsStr);
                    TAB_Scheduling.ClickButton(NotationsStr);

                    // _GantryOn is never placed in the layout; it only receives the "GantryOn"
                    // status value, and each text change re-evaluates the PTP/Step availability.
                    _StatusHandler = new StatusHandler("AlwaysUpdate");
                    _GantryOn = new TextBox();
                    _GantryOn.TextChanged += UpdateGantryOnState;
                    break;
                default:
                    throw new ArgumentException($"main tool {toolType} not implemented!");
            }

            _PIV_Handler = new PIV_Handler(toolType);
            // The step command's own Apply/Cancel is hidden since applying goes through ApplyAll.
            _PIV_Handler.Command.ApplyCancelButtonsVisibility = Visibility.Hidden;
            _PIV_Handler.SetRecordingDataEvent += data => { _CurrentGraphicViewer.SetRecordingData(data); };
            _PIV_Handler.StartAutoRecordingEvent += () => { _CurrentGraphicViewer.StartExtAutoRecording(); };
            _PIV_Handler.StopRecordingEvent += () => { _CurrentGraphicViewer.StopExtAutoRecording(); };
            // Download, upload and error events all re-enable the page, pairing with the disabling
            // done in ApplyAll, RefreshAll and AxisChanged.
            _PIV_Handler.DownloadEndedEvent += (o, e) => { EnableConnectedControl(true); };
            _PIV_Handler.UploadEndedEvent += (o, e) => { EnableConnectedControl(true); };
            _PIV_Handler.ErrorEvent += (o, e) => { EnableConnectedControl(true); };
            _PIV_Handler.ApplyCommandStarted += () => { EnableConnectedControl(false); };
            _PIV_Handler.ApplyCommandEnded += () => { EnableConnectedControl(true); };

            // The compact strip carries every page on one row; its fourth tab is Notations for
            // gantry and Scheduling otherwise.
            TAB_CompactView.AddButton(ATuningStr);
            TAB_CompactView.AddButton(PosFiltersStr);
            TAB_CompactView.AddButton(VelFiltersStr);
            if (ToolType == MainToolType.Types.Gantry)
            {
                TAB_CompactView.AddButton(NotationsStr);
            }
            else
            {
                TAB_CompactView.AddButton(SchedulingStr);
            }
            TAB_CompactView.AddButton(PTPTabStr);
            TAB_CompactView.AddButton(StepStr);
            TAB_CompactView.ButtonClickedEvent += TAB_CompactView_Clicked;

            TAB_TuneAndFilters.AddButton(ATuningStr);
            TAB_TuneAndFilters.AddButton(PosFiltersStr);
            TAB_TuneAndFilters.AddButton(VelFiltersStr);
            TAB_TuneAndFilters.ButtonClickedEvent += TAB_TuneAndFilters_Clicked;

            TAB_Tune_PIV.AddButton(ATuningStr);
            TAB_Tune_PIV.ClickButton(ATuningStr);

            TAB_LargeViewFilters.AddButton(PosFiltersStr);
            TAB_LargeViewFilters.AddButton(VelFiltersStr);
            TAB_LargeViewFilters.ButtonClickedEvent += TAB_LargeViewFilters_Clicked;

            // The large view uses the full labels, matched later by PTPFull and StepFullStr.
            TAB_LargeViewPIV_PTP.AddButton(PTPFullStr);
            TAB_LargeViewPIV_PTP.AddButton(StepFullStr);
            TAB_LargeViewPIV_PTP.ButtonClickedEvent += TAB_LargeViewPIV_PTP_Clicked;

            // The page starts disabled and is re-enabled only by a handler completion or error
            // event.
            EnableConnectedControl(false);
        }

        public void SetPrevNextButtonsState(bool prevEnabled, bool nextEnabled)
        {
            BTN_Prev.IsEnabled = prevEnabled;
            BTN_Next.IsEnabled = nextEnabled;
        }

        /// <summary>
        /// For gantry, an unsupported axis returns before any handler connects, leaving the
        /// disabled notice shown; AxisChanged later calls Connect once a supported axis is chosen.
        /// </summary>
        public void Connect(string axis)
        {
            _Axis = axis;
            if (ToolType == MainToolType.Types.Gantry && !HandleGantryViewByAxis(axis))
            {
                return;
            }
            _PIV_Handler.Connect(axis);
            _PTP.Connect(axis);
            if (ToolType == MainToolType.Types.Gantry)
            {
                var gantry = (Gantry)_PIV_Handler.MainTool;
                var axes = GantryAxes.Axes(_Axis);
                // GantryOn is read from the linear axis into _GantryOn; feedback for the linear
                // and yaw axes goes straight into the gantry tool's display controls.
                _StatusHandler.Connect(axis, new List<MsgToControlArgs>
                {
                    new MsgToControlArgs("GantryOn", _GantryOn, axes.Linear),
                    new MsgToControlArgs("GantryFdbk", gantry.LinearPos, axes.Linear),
                    new MsgToControlArgs("GantryFdbk", gantry.Yaw, axes.Yaw)
                });
                if (Gantry.SupportsScheduling())
                {
                    // When scheduling is supported the Notations tab becomes Scheduling on both
                    // strips, matching the relayout, which then places the scheduling page rather
                    // than the notation.
                    TAB_CompactView.RenameButton(NotationsStr, SchedulingStr);
                    TAB_Scheduling.RenameButton(NotationsStr, SchedulingStr);
                }
            }
        }

        public void Disconnect()
        {
            _StatusHandler?.Disconnect(true);
            _PIV_Handler.Disconnect();
            _PTP.Disconnect();
            EnableConnectedControl(false);
        }

        /// <summary>
        /// Asks for confirmation only when the PIV handler or PTP reports changes, and returns the
        /// dialog's answer as permission to leave.
        /// </summary>
        public bool IsCanExitPage()
        {
            if (!IsDataChanged())
            {
                return true;
            }
            return ModalDialogHandler.Instance.Show(ToolStr + "/PTP Controls", "Are you sure you wish to lose your changes?", EDialogTheme.Default, "Yes", "No");
        }

        public bool IsDataChanged() => _PIV_Handler.IsDataChanged || _PTP.IsDataChanged;
        public bool IsAllowedConnected() => true;
        public bool DoShowCommunicationCombo() => true;
        public bool DoShowGeneralButtons() => true;
        public bool DoShowAxisCombo() => true;

        /// <summary>
        /// For gantry, moving to an unsupported axis stores it and disconnects; moving from an
        /// unsupported axis to a supported one needs a full Connect because the handlers were
        /// disconnected. Otherwise the axis is simply retargeted.
        /// </summary>
        public void AxisChanged(string axis)
        {
            if (ToolType == MainToolType.Types.Gantry)
            {
                if(!HandleGantryViewByAxis(axis))
                {
                    // Stored before Disconnect so that the next AxisChanged can see the previous
                    // axis was unsupported and reconnect.
                    _Axis = axis;
                    Disconnect();
                    return;
                }
                if (IsAxisSupportedByGantry(axis) && !IsAxisSupportedByGantry(_Axis))
                {
                    Connect(axis);
                    return;
                }
            }
            // Disabled until a handler completion or error event re-enables the page.
            EnableConnectedControl(false);
            _Axis = axis;

            _PIV_Handler.Axis = axis;
            _PTP.Axis = axis;
            if (_StatusHandler != null)
            {
                _StatusHandler.Axis = axis;
            }
        }
        public void ViewChanged(string newView) { /* nothing to do */ }
        /// <summary>
        /// Routes the viewer's bandwidth estimate to the PIV handler; the viewer is shown here only
        /// when it has not been forfeited.
        /// </summary>
        public void SetGraphicControl(object graphicViewerControl)
        {
            _CurrentGraphicViewer = (GraphicViewerControl)graphicViewerControl;
            _CurrentGraphicViewer.UpdateEstimateBW = (string result, string tooltip) => { _PIV_Handler.SetEstimatedBW(result, tooltip); };

            if (!_IsGVC_Forfeited)
            {
                CC_DataRec.Content = _CurrentGraphicViewer;
            }
        }
        public bool IsGraphicControlEnabledInCurrentView() => true;
        /// <summary>
        /// Swaps between the placeholder and the viewer and tells the handler whether graphics are
        /// external.
        /// </summary>
        public void ForfeitGraphicControl(bool doForfeit)
        {
            _IsGVC_Forfeited = doForfeit;
            if (doForfeit)
            {
                CC_DataRec.Content = _FloatingDataRecUsed;
                _PIV_Handler.ExternalGraphicsEnabled = true;
            }
            else
            {
                CC_DataRec.Content = _CurrentGraphicViewer;
                _PIV_Handler.ExternalGraphicsEnabled = false;
            }
        }

        public void ApplyAll()
        {
            // The main grid is hidden for an axis the gantry does not support, so nothing is
            // applied then.
            if (GRID_Main.Visibility != Visibility.Visible)
            {
                return;
            }
            EnableConnectedControl(false);
            _PIV_Handler.ApplyAll();
            // PTP is applied only when IsPtpActive allows it; the PIV handler is always applied.
            if (IsPtpActive(_Axis))
            {
                _PTP.ApplyAll();
            }
        }

        public void RefreshAll()
        {
            if (GRID_Main.Visibility != Visibility.Visible)
            {
                return;
            }
            EnableConnectedControl(false);
            _PIV_Handler.RefreshAll();
            if (IsPtpActive(_Axis))
            {
                _PTP.RefreshAll();
            }
        }

        public void SetStatusControl(object statusControl)
        {
            StatusContainer.Content = statusControl;
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            _PTP.AppendSnapshotParams(p);
            _PIV_Handler.AppendSnapshotParams(p);
        }

        /// <summary>
        /// A value of exactly "0" means gantry off; any other text counts as on. The relayout then
        /// swaps the notice in or out.
        /// </summary>
        private void UpdateGantryOnState(object o, TextChangedEventArgs args)
        {
            var gantry = (Gantry)_PIV_Handler.MainTool;
            if (_GantryOn.Text == "0")
            {
                gantry.GantryOn.Text = "OFF";
                _PtpAndStepDisabled = true;
            }
            else
            {
                gantry.GantryOn.Text = "ON";
                _PtpAndStepDisabled = false;
            }

            SetViewAccordingToActualSize();
        }

        private static bool IsAxisSupportedByGantry(string axis)
        {
            // The axis index, as returned by ToAxisIdx, must not exceed GantryAxes.MaxAxisIdx.
            return axis.ToAxisIdx() <= GantryAxes.MaxAxisIdx;
        }

        private bool IsPtpActive(string axis)
        {
            // Always true for angular velocity; for gantry only when the axis is the linear axis
            // of the current pair and gantry mode is on.
            return ToolType != MainToolType.Types.Gantry || (axis == GantryAxes.LinearAxis(_Axis) && !_PtpAndStepDisabled);
        }

        private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e)
        {
            RefreshAll();
        }

        private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e)
        {
            ApplyAll();
        }

        private void BTN_Prev_Click(object sender, RoutedEventArgs e)
        {
            InternalToolChangedEvent?.Invoke(this, new SimpleEvent_EventArgs("Prev"));
        }

        private void BTN_Next_Click(object sender, RoutedEventArgs e)
        {
            InternalToolChangedEvent?.Invoke(this, new SimpleEvent_EventArgs("Next"));
        }

        /// <summary>
        /// Returns false and shows the notice for an unsupported axis; otherwise it labels the tabs
        /// for the linear or yaw side and relayouts.
        /// </summary>
        private bool HandleGantryViewByAxis(string axis)
        {
            _HidePtpStep = !Gantry.SimpleYaw && (! GantryAxes.IsLinear(axis));

            if (!IsAxisSupportedByGantry(axis))
            {
                GRID_Main.Visibility = Visibility.Hidden;
                // The last letter is 'A' plus MaxAxisIdx; for example an index of 3 gives the
                // range 'A' to 'D'.
                var axisRange = CommonStrings.IsMultiGantrySupported ? $"Servo ('A' to '{(char)('A' +  GantryAxes.MaxAxisIdx)}')" : "A and B";
                var axisGantry = CommonStrings.IsMultiGantrySupported ? "a Servo axis" : "A or B";
                CTRL_DisabledNotice.DisabledText = $"Gantry mode is operational for {axisRange} axes only.\nPlease change the active axis to {axisGantry} to use the Gantry tool.";
                CTRL_DisabledNotice.Visibility = Visibility.Visible;
                return false;
            }
            CTRL_DisabledNotice.Visibility = Visibility.Hidden;
            GRID_Main.Visibility = Visibility.Visible;
            var axes = GantryAxes.Axes(axis);
            // With SimpleYaw the yaw side keeps its PTP tab under the yaw label; without it, the
            // yaw side drops PTP and Step and the linear side adds them back.
            if (axis == axes.Linear)
            {
                TAB_CompactView.RenameButton(BTuningStr, ATuningStr);
                TAB_TuneAndFilters.RenameButton(BTuningStr, ATuningStr);
                TAB_Tune_PIV.RenameButton(BTuningStr, ATuningStr);
                if (Gantry.SimpleYaw)
                {
                    TAB_CompactView.RenameButton(PTPTabStrY, PTPTabStr);
                }
                else
                {
                    TAB_CompactView.AddButton(PTPTabStr);
                    TAB_CompactView.AddButton(StepStr);
                }
            }
            else if (axis == axes.Yaw)
            {
                TAB_CompactView.RenameButton(ATuningStr, BTuningStr);
                TAB_TuneAndFilters.RenameButton(ATuningStr, BTuningStr);
                TAB_Tune_PIV.RenameButton(ATuningStr, BTuningStr);
                if (Gantry.SimpleYaw)
                {
                    TAB_CompactView.RenameButton(PTPTabStr, PTPTabStrY);
                }
                else
                {
                    TAB_CompactView.RemoveButton(PTPTabStr);
                    TAB_CompactView.RemoveButton(StepStr);
                }
            }
            SetViewAccordingToActualSize();
            return true;
        }

        /// <summary>
        /// Passes the old and new graph names to the host, then stores the new one so the next load
        /// requests it.
        /// </summary>
        private void NavigateGraphControl(string requiredGraph)
        {
            RequestGraphicViewerControl(_CurrentGV_Str, requiredGraph);
            _CurrentGV_Str = requiredGraph;
            SettingsHandler.Instance.SetSettingsData(PIV_GraphStr, _CurrentGV_Str);
        }

        private void TAB_CompactView_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            var finalTab = e.Message;
            // Both tuning labels are stored as ATuningStr, so the saved value works whichever
            // label the strip currently shows.
            if (e.Message == ATuningStr || e.Message == BTuningStr)
            {
                finalTab = ATuningStr;
                CC_0_1.Content = _PIV_Handler.MainTool;
            }
            else if (e.Message == PosFiltersStr)
            {
                CC_0_1.Content = _PIV_Handler.PosFilters;
            }
            else if (e.Message == VelFiltersStr)
            {
                CC_0_1.Content = _PIV_Handler.VelFilters;
            }
            else if (e.Message == SchedulingStr)
            {
                CC_0_1.Content = _PIV_Handler.Scheduling;
            }
            else if (e.Message == NotationsStr)
            {
                CC_0_1.Content = _GantryNotation;
            }
            else if (PTPTab(e.Message))
            {
                // Writes the large-view key too, so switching to the large layout opens the same
                // page.
                SettingsHandler.Instance.SetSettingsData(ToolStr + "_SubTool_PTPorPIV", PTPFullStr);
                if (_PtpAndStepDisabled)
                {
                    CC_0_1.Content = _PtpAndStepDisabledNotice;
                }
                else
                {
                    CC_0_1.Content = _PTP;
                }
                NavigateGraphControl("PTP");
            }
            else if (e.Message == StepStr)
            {
                // The compact Step tab maps to the full step label of the large view.
                SettingsHandler.Instance.SetSettingsData(ToolStr + "_SubTool_PTPorPIV", StepFullStr);
                if (_PtpAndStepDisabled)
                {
                    CC_0_1.Content = _PtpAndStepDisabledNotice;
                }
                else
                {
                    CC_0_1.Content = _PIV_Handler.Command;
                }
                NavigateGraphControl("PIV");
            }
            // Stored for the compact layout's restore in SetViewAccordingToActualSize.
            SettingsHandler.Instance.SetSettingsData(ToolStr + "_SubTool_Compact", finalTab);
        }

        private void TAB_TuneAndFilters_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            var finalTab = e.Message;
            if (e.Message == ATuningStr || e.Message == BTuningStr)
            {
                finalTab = ATuningStr;
                CC_0_1.Content =  _PIV_Handler.MainTool;
            }
            else if (e.Message == PosFiltersStr)
            {
                CC_0_1.Content = _PIV_Handler.PosFilters;
            }
            else if (e.Message == VelFiltersStr)
            {
                CC_0_1.Content = _PIV_Handler.VelFilters;
            }
            SettingsHandler.Instance.SetSettingsData(ToolStr + "_SubTool_TuneAndFilters", finalTab);
        }

        private void TAB_LargeViewFilters_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            switch (e.Message)
            {
                case PosFiltersStr:
                    CC_LV_Filters.Content = _PIV_Handler.PosFilters;
                    break;
                case VelFiltersStr:
                    CC_LV_Filters.Content = _PIV_Handler.VelFilters;
                    break;
            }
            SettingsHandler.Instance.SetSettingsData(ToolStr + "_SubTool_Filter", e.Message);
        }

        private void TAB_LargeViewPIV_PTP_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            // Keeps the compact choice in step: picking PTP when compact was on Step moves it to
            // the PTP tab, and picking Step when compact was on PTP moves it to Step.
            var currentEqPiv = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(ToolStr + "_SubTool_Compact", ATuningStr);
            if (PTPFull(e.Message))
            {
                if (currentEqPiv == StepStr)
                {
                    SettingsHandler.Instance.SetSettingsData(ToolStr + "_SubTool_Compact", PTPTabStr);
                }
                if (_PtpAndStepDisabled)
                {
                    CC_LV_PTP_PIV.Content = _PtpAndStepDisabledNotice;
                }
                else
                {
                    CC_LV_PTP_PIV.Content = _PTP;
                }
                NavigateGraphControl("PTP");
            }
            else if (e.Message == StepFullStr)
            {
                if (PTPTab(currentEqPiv))
                {
                    SettingsHandler.Instance.SetSettingsData(ToolStr + "_SubTool_Compact", StepStr);
                }
                if (_PtpAndStepDisabled)
                {
                    CC_LV_PTP_PIV.Content = _PtpAndStepDisabledNotice;
                }
                else
                {
                    CC_LV_PTP_PIV.Content = _PIV_Handler.Command;
                }
                NavigateGraphControl("PIV");
            }
            // Stores the clicked full label, read back when the large or medium layout is built.
            SettingsHandler.Instance.SetSettingsData(ToolStr + "_SubTool_PTPorPIV", e.Message);
        }

        private void EnableConnectedControl(bool isEnabled)
        {
            // Runs synchronously on the UI thread so handler events raised on other threads can
            // toggle the page.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => { IsEnabled = isEnabled; }));
        }

        /// <summary>
        /// Width below 1515 gives the compact layout; otherwise height below 860 gives the medium
        /// one, else the large one. For example 1400x900 is compact, 1600x800 medium and 1600x900
        /// large.
        /// </summary>
        private void SetViewAccordingToActualSize()
        {
            if (_HidePtpStep)
            {
                DP_LV_PTP_PIV.Visibility = Visibility.Hidden;
            }

            // The graph is re-requested from the stored setting on every relayout.
            NavigateGraphControl(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(PIV_GraphStr, "PTP"));
            if (ActualWidth < 1515)
            {
                TAB_Tune_PIV.Visibility = Visibility.Hidden;
                TAB_TuneAndFilters.Visibility = Visibility.Hidden;
                // The large-view hosts are emptied so the shared page instances can be placed in
                // CC_0_1, since a WPF element can have only one parent.
                CC_0_1.Content = null;

                CC_LV_Filters.Content = null;
                DP_LV_Filters.Visibility = Visibility.Hidden;

                CC_Scheduling.Content = null;
                DP_Scheduling.Visibility = Visibility.Hidden;

                CC_LV_PTP_PIV.Content = null;
                DP_LV_PTP_PIV.Visibility = Visibility.Hidden;

                _PIV_Handler.MainTool.ButtonsVisibility = Visibility.Visible;
                TAB_CompactView.Visibility = Visibility.Visible;
                var currentTab = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(ToolStr + "_SubTool_Compact", ATuningStr);
                // On a yaw axis without PTP/Step the stored PTP or Step choice falls back to the
                // tuning tab.
                if (_HidePtpStep)
                {
                    if (PTPTab(currentTab) || currentTab == StepStr)
                    {
                        currentTab = ATuningStr;
                    }
                }
                TAB_CompactView.ClickButton(currentTab);
                // Only one of the two tuning labels exists at a time because of renaming, so
                // clicking both reaches whichever one is present; the PTP labels are handled the
                // same way.
                if (currentTab == ATuningStr)
                {
                    TAB_CompactView.ClickButton(BTuningStr);
                }
                else if (PTPTabStrY != null && PTPTab(currentTab))
                {
                    TAB_CompactView.ClickButton(currentTab == PTPTabStr ? PTPTabStrY : PTPTabStr);
                }

                _PIV_Handler.Command.SetView(false);
                _PTP.SetView(false);

                Grid.SetColumn(CC_DataRec, 1);
                Grid.SetColumnSpan(CC_DataRec, 2);
                Grid.SetRowSpan(DP_0_1, 2);
                // Returning here skips the shared medium/large steps below.
                return;
            }
            else if (ActualHeight < 860)
            {
                TAB_CompactView.Visibility = Visibility.Hidden;
                TAB_Tune_PIV.Visibility = Visibility.Hidden;

                CC_LV_Filters.Content = null;
                DP_LV_Filters.Visibility = Visibility.Hidden;

                Grid.SetRowSpan(DP_0_1, 2);
                TAB_TuneAndFilters.Visibility = Visibility.Visible;
                // The medium layout restores its own stored choice, defaulting to position
                // filters.
                TAB_TuneAndFilters.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(ToolStr + "_SubTool_TuneAndFilters", PosFiltersStr));
            }
            else
            {
                TAB_CompactView.Visibility = Visibility.Hidden;
                TAB_TuneAndFilters.Visibility = Visibility.Hidden;
                Grid.SetRowSpan(DP_0_1, 1);

                TAB_Tune_PIV.Visibility = Visibility.Visible;
                CC_0_1.Content = _PIV_Handler.MainTool;

                DP_LV_Filters.Visibility = Visibility.Visible;
                TAB_LargeViewFilters.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(ToolStr + "_SubTool_Filter", PosFiltersStr));
            }

            // Without the PTP/Step panel the recording viewer spans two columns instead of one.
            if (_HidePtpStep)
            {
                Grid.SetColumn(CC_DataRec, 1);
                Grid.SetColumnSpan(CC_DataRec, 2);
            }
            else
            {
                Grid.SetColumn(CC_DataRec, 2);
                Grid.SetColumnSpan(CC_DataRec, 1);
            }

            _PIV_Handler.Command.SetView(true);
            _PTP.SetView(true);

            _PIV_Handler.MainTool.ButtonsVisibility = Visibility.Hidden;

            DP_Scheduling.Visibility = Visibility.Visible;
            // Gantry without scheduling support shows the notation page in the scheduling slot.
            if (ToolType == MainToolType.Types.Gantry && !Gantry.SupportsScheduling())
            {
                CC_Scheduling.Content = _GantryNotation;
            }
            else
            {
                CC_Scheduling.Content = _PIV_Handler.Scheduling;
            }

            if (!_HidePtpStep)
            {
                DP_LV_PTP_PIV.Visibility = Visibility.Visible;
                // The large PTP/Step panel restores the stored page, defaulting to the full PTP
                // label.
                TAB_LargeViewPIV_PTP.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(ToolStr + "_SubTool_PTPorPIV", PTPFullStr));
            }
            
        }

        private void Tuning_PIVControl_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetViewAccordingToActualSize();
        }

        private void Tuning_PIVControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Passing null as the previous graph asks the host for the stored graph without naming
            // one to leave.
            RequestGraphicViewerControl(null, _CurrentGV_Str);
        }

        private void Tuning_PIVControl_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Releases the viewer from this host so it can be placed elsewhere.
            CC_DataRec.Content = null;
        }
    }
}
