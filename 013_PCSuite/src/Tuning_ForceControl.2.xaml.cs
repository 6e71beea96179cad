/*
 * Hosts the force (current) tuning sub-panels, places them in one of three layouts chosen from the
 * control's actual size, and keeps their parameters in step with the controller through
 * DataControlsSync. Refresh can first read the controller's inject parameters to decide whether
 * the predefined step setup still matches, then uploads everything. Applying a force command runs
 * a chain of asynchronous replies: operation mode check, parameter download with injection, inject
 * point, motor on, inject type, an optional force read that tunes the recording setup, and finally
 * the recording start. EnableControl locks the panels while a chain runs, and every end or error
 * handler unlocks them. Shared state is the current axis, the pending-change flag and the inject
 * flag read by the download handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using SyvaZo.Services;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib;
using MotionLib.PTP;
using QualaTix;
using PCSuiteControls;
using StatusesLib;
using TuningLib;
using TuningLib.Force;
using static MotionLib.MotionGeneralServices;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for Tuning_ForceControl.xaml
    /// </summary>
    public partial class Tuning_ForceControl : UserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Used as the tool name passed to DataControlsSync and as the title of every dialog this
        /// page shows.
        /// </summary>
        public static string ToolNameL { get { return MenuIcons.S_TuneForce; } }

        /// <summary>
        /// Tab captions. The clicked button's caption comes back as the event message, so the
        /// switch cases match against these same constants.
        /// </summary>
        private const string _ForceTuningStr = "Frc. (Curr.) Tune";
        private const string _ForceTuningLongStr = "Force (Current) Tuning";
        private const string _ModeSwitchingStr = "Mode Switching";
        private const string _CommandSourceStr = "Command Src.";
        private const string _CommandSourceLongStr = "Command Source";
        private const string _SlowApproachStr = "Slow Approach";
        private const string _SlowApproachLongStr = "Slow Approach Before Contact";
        private const string _StepCommandStr = "Step Command";
        private const string _StepCommandLongStr = "Step Command for Force (Current) Tuning";
        private const string _PointToPointStr = "Point to Point";

        /// <summary>
        /// Settings keys that store the last chosen tab for each layout; the layout code reads them
        /// back to re-select that tab.
        /// </summary>
        private const string _CompactViewSourceStr = "Force_SubTool_Compact";
        private const string _TuneAndModeStr = "Force_SubTool_TuneAndMode";
        private const string _CommandNPtpStr = "Force_SubTool_CommandAndPtp";
        private const string _CommandNStepStr = "Force_SubTool_CommandAndStep";

        /// <summary>
        /// The InjectType mnemonic. The NoForceSensor setter uses it to find that parameter's entry
        /// in _Commands.
        /// </summary>
        private const string _InjectTypeStr = "InjectType";
        /// <summary>
        /// Connect looks for this mnemonic, in upper case, in the controller's message table to
        /// decide whether the tool is supported at all.
        /// </summary>
        private const string _ForceCmdSlopeStr = "ForceCmdSlope";

        /// <summary>
        /// _ModeSwitching is created by its field initializer, which runs before this body, so
        /// ForceTuning receives a live instance. Both ForceTuning and StepCommand raise the same
        /// apply and disable events, so either panel can start or stop the injection chain.
        /// </summary>
        public Tuning_ForceControl()
        {
            InitializeComponent();
            DataContext = this;

            _ForceTuning = new ForceTuning(_ModeSwitching) { DataContext = this };
            _StepCommand.DataContext = this;
            _ForceTuning.ApplyForceCommandEvent += ApplyForceCommandEventHandler;
            _StepCommand.ApplyForceCommandEvent += ApplyForceCommandEventHandler;
            _ForceTuning.DisableForceCommandEvent += DisableForceCommandEventHandler;
            _StepCommand.DisableForceCommandEvent += DisableForceCommandEventHandler;

            // Any edit in a synced control sets _DataChanged. Upload end unlocks and clears the
            // flag, while download end goes to a handler that may continue the injection chain.
            // Error paths pass false, so pending changes stay flagged.
            _DataControlsSync = new DataControlsSync(ToolNameL, () => _DataChanged = true);
            _DataControlsSync.UploadEndedEvent += (sender, args) => EnableControl(true);
            _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
            _DataControlsSync.ErrorEvent += (sender, args) => EnableControl(true, false);

            _MotionGeneralServices.ServiceEndedEvent += MotionGeneralServicesOnServiceEndedEvent;
            _MotionGeneralServices.ErrorEvent += (sender, args) => EnableControl(true, false);

            _TuningGeneralServices.ServiceEndedEvent += GetOperationModeOnServiceEndedEvent;
            _TuningGeneralServices.ErrorEvent += (sender, args) => EnableControl(true, false);

            _DisableCmd.ErrorEvent += (sender, args) => EnableControl(true, false);

            // A failure while reading force or predefined values unlocks the controls and clears
            // the change flag, unlike the other error paths.
            _GetForce.ErrorEvent += (sender, args) => EnableControl(true);
            _GetForce.ServiceEndedEvent += GotForce;

            _GetPredef.ErrorEvent += (sender, args) => EnableControl(true);
            _GetPredef.ServiceEndedEvent += GotPredefParamReply;

            // Multi-button bars are only filled here; the layout code later clicks the saved tab
            // on them, which places the matching panel.
            TAB_CompactView.AddButton(_ForceTuningStr);
            TAB_CompactView.AddButton(_ModeSwitchingStr);
            TAB_CompactView.AddButton(_CommandSourceStr);
            TAB_CompactView.AddButton(_SlowApproachStr);
            TAB_CompactView.AddButton(_PointToPointStr);
            TAB_CompactView.AddButton(_StepCommandStr);
            TAB_CompactView.ButtonClickedEvent += TAB_CompactView_Clicked;

            // Single-button bars are clicked at once so their only tab shows as selected; they
            // have no click handler.
            TAB_Tuning.AddButton(_ForceTuningLongStr);
            TAB_Tuning.ClickButton(_ForceTuningLongStr);

            TAB_TuneAndMode.AddButton(_ForceTuningLongStr);
            TAB_TuneAndMode.AddButton(_ModeSwitchingStr);
            TAB_TuneAndMode.ButtonClickedEvent += TAB_TuneAndMode_Clicked;

            TAB_CommandAndPtp.AddButton(_CommandSourceLongStr);
            TAB_CommandAndPtp.AddButton(_PointToPointStr);
            TAB_CommandAndPtp.ButtonClickedEvent += TAB_CommandAndPtp_Clicked;

            TAB_CmdApprchPtpStep.AddButton(_CommandSourceLongStr);
            TAB_CmdApprchPtpStep.AddButton(_SlowApproachStr);
            TAB_CmdApprchPtpStep.AddButton(_PointToPointStr);
            TAB_CmdApprchPtpStep.AddButton(_StepCommandStr);
            TAB_CmdApprchPtpStep.ButtonClickedEvent += TAB_CmdApprchPtpStep_Clicked;

            TAB_Mode.AddButton(_ModeSwitchingStr);
            TAB_Mode.ClickButton(_ModeSwitchingStr);

            TAB_Approach.AddButton(_SlowApproachLongStr);
            TAB_Approach.ClickButton(_SlowApproachLongStr);

            TAB_Step.AddButton(_StepCommandLongStr);
            TAB_Step.ClickButton(_StepCommandLongStr);

            // Assigning through the properties writes the value straight back to settings and
            // raises PropertyChanged. A missing setting gives true.
            PerformAutoDataRec = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("Force_PerformAutoDataRec", true);
            UsePredefDataRecSetting = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("Force_UsePredefDataRecSetting", true);

            // Controls stay locked until the first upload ends. That upload is started from the
            // NoForceSensor setter during Connect.
            EnableControl(false);
        }

        /// <summary>
        /// Forwards to the bound bandwidth model.
        /// </summary>
        public void SetEstimatedBW(string result, string tooltip)
        {
            MeasureBW_M.SetEstimatedBW(result, tooltip);
        }

        private DataRecLib.GraphicViewerControl _GraphicViewerControl;

        /// <summary>
        /// When the controller lacks the support mnemonic, the compact layout is forced and its
        /// content is replaced with the disabled notice. Otherwise the layout follows the size and
        /// the panels get the axis. Assigning NoForceSensor always runs its setter, which
        /// re-initialises the panels, rebuilds the command list and starts RefreshAll.
        /// </summary>
        public void Connect(string axis)
        {
            _Axis = axis;

            _IsSupported = SyvaZo.CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey(_ForceCmdSlopeStr.ToUpper());
            if(_IsSupported == false)
            {
                SetCompactView();
                CC_0_1.Content = _DisabledNotice;
            }
            else
            {
                SetViewAccordingToActualSize();

                _ForceTuning.Connect(axis);
                _SlowApproach.Connect(axis);
                _PTP.Connect(axis);
                _StepCommand.Connect(axis);

                // Check if the controller supports the FCS parameters
                bool isAllowedFCS_1 = SyvaZo.CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("ModeSwitchPos".ToLower());
                // When the controller lacks the ModeSwitchPos mnemonic, the checkbox is disabled
                // and NoForceSensor is forced to false.
                SP_NoForceSensor.IsEnabled = isAllowedFCS_1;

                // if FCS parameters are supportd by Controller, get 'Force_NoForceSensor' and use it, otherwise 'No Force Sensor' is always disabled
                if(isAllowedFCS_1)
                    NoForceSensor = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("Force_NoForceSensor", false);
                else
                    NoForceSensor = false;
            }
        }

        /// <summary>
        /// Nothing was connected when the tool is unsupported, so there is nothing to tear down.
        /// </summary>
        public void Disconnect()
        {
            if(_IsSupported == false) 
                return;

            _ForceTuning.Disconnect();
            _CommandSource.Disconnect();
            _SlowApproach.Disconnect();
            _PTP.Disconnect();
            _StepCommand.Disconnect();

            // Clearing the synced controls and locking the page keeps stale values from one
            // connection out of the next one.
            _DataControlsSync.ClearControls();

            EnableControl(false);
        }

        /// <summary>
        /// Returns true at once when nothing changed; otherwise the dialog answer decides whether
        /// to leave and lose changes.
        /// </summary>
        public bool IsCanExitPage()
        {
            return (!IsDataChanged() || ModalDialogHandler.Instance.Show(ToolNameL, "Are you sure you wish to lose your changes?", EDialogTheme.Question,
                                                                        "Yes",
                                                                        "No"));
        }

        /// <summary>
        /// PointToPoint keeps its own change flag apart from the sync flag, so both are checked.
        /// </summary>
        public bool IsDataChanged()
        {
            return _DataChanged || _PTP.IsDataChanged;
        }

        public bool IsAllowedConnected() { return true; }
        public bool DoShowCommunicationCombo() { return true; }
        public bool DoShowGeneralButtons() { return true; }
        public bool DoShowAxisCombo() { return true; }

        private bool _ExternalGraphicsEnabled;

        /// <summary>
        /// The axis is stored even when the tool is unsupported, so a later call sees the current
        /// axis. A supported page switches every panel and then reloads all values for the new
        /// axis.
        /// </summary>
        public void AxisChanged(string axis)
        {
            _Axis = axis;
            if (_IsSupported == false) 
                return;

            _ForceTuning.ChangeAxis(axis);
            _ModeSwitching.ChangeAxis(axis);
            _CommandSource.ChangeAxis(axis);
            _SlowApproach.ChangeAxis(axis);
            _PTP.Axis = axis;
            _StepCommand.ChangeAxis(axis);

            RefreshAll();
        }

        public void ViewChanged(string newView) { }

        /// <summary>
        /// The object must be a GraphicViewerControl, or the cast throws. It becomes the docked
        /// recording view used by the injection chain.
        /// </summary>
        public void SetGraphicControl(object graphicViewerControl)
        {
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }

        public bool IsGraphicControlEnabledInCurrentView() { return true; }

        /// <summary>
        /// While an external window holds the recording, a placeholder is shown and
        /// _ExternalGraphicsEnabled stops the chain from driving the docked recorder.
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

        /// <summary>
        /// The Command Source table is checked first; an invalid table stops Apply before anything
        /// is locked. PTP applies its own data. The download runs without injection, so
        /// DownloadEndedEventHandler only unlocks the controls.
        /// </summary>
        public void ApplyAll()
        {
            if (!_CommandSource.IsTableDataValid)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Invalid data at 'Command Source' tab.", EDialogTheme.Question, "", "");
                return;
            }
            EnableControl(false, false);
            _PTP.ApplyAll();
            StartDownloading(false);
        }

        /// <summary>
        /// With the predefined checkbox ticked, the inject-parameter check runs first and starts
        /// the upload itself when it ends. Otherwise the upload starts at once. In both cases the
        /// upload end unlocks the controls.
        /// </summary>
        public void RefreshAll()
        {
            EnableControl(false, false);
            _PTP.RefreshAll();
            if(_StepCommand.UsePredefCHECKB.IsChecked==true)
                ValidatePredefParams();
            else
                _DataControlsSync.StartUploading(_Axis);
        }

        public void SetStatusControl(object statusControl) { StatusContainer.Content = statusControl; }

        /// <summary>
        /// Adds each panel's parameters to the snapshot; PTP parameters are not part of it.
        /// </summary>
        public void AppendSnapshotParams(SnapshotParams p)
        {
            p.AppendParams(_ForceTuning.ParametersS);
            p.AppendParams(_StepCommand.ParametersS);
            p.AppendParams(_CommandSource.Parameters);
            p.AppendParams(_ModeSwitching.ParametersS);
            p.AppendParams(_SlowApproach.Parameters);
        }

        #region button clicks

        private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e) { RefreshAll(); }
        private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e) { ApplyAll(); }

        /// <summary>
        /// In the compact layout every panel shares CC_0_1. The message is saved even when it
        /// matches no case, and then the content stays as it was.
        /// </summary>
        private void TAB_CompactView_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            switch (e.Message)
            {
                case _ForceTuningStr: CC_0_1.Content = _ForceTuning; break;
                case _CommandSourceStr: CC_0_1.Content = _CommandSource; break;
                case _SlowApproachStr: CC_0_1.Content = _SlowApproach; break;
                case _ModeSwitchingStr: CC_0_1.Content = _ModeSwitching; break;

                case _PointToPointStr: CC_0_1.Content = _PTP; break;
                case _StepCommandStr: CC_0_1.Content = _StepCommand; break;
            }
            SettingsHandler.Instance.SetSettingsData(_CompactViewSourceStr, e.Message);
        }

        /// <summary>
        /// In the medium layout only tuning and mode switching share the upper presenter.
        /// </summary>
        private void TAB_TuneAndMode_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            switch (e.Message)
            {
                case _ForceTuningLongStr: CC_0_1.Content = _ForceTuning; break;
                case _ModeSwitchingStr: CC_0_1.Content = _ModeSwitching; break;
            }
            SettingsHandler.Instance.SetSettingsData(_TuneAndModeStr, e.Message);
        }

        /// <summary>
        /// In the wide layout, command source and PTP share the middle column's bottom presenter.
        /// </summary>
        private void TAB_CommandAndPtp_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            switch (e.Message)
            {
                case _CommandSourceLongStr: CC_1_2.Content = _CommandSource; break;
                case _PointToPointStr: CC_1_2.Content = _PTP; break;
            }
            SettingsHandler.Instance.SetSettingsData(_CommandNPtpStr, e.Message);
        }

        /// <summary>
        /// In the medium layout the lower presenter cycles through the four command-related panels.
        /// </summary>
        private void TAB_CmdApprchPtpStep_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            switch (e.Message)
            {
                case _CommandSourceLongStr: CC_0_2.Content = _CommandSource; break;
                case _SlowApproachStr: CC_0_2.Content = _SlowApproach; break;
                case _PointToPointStr: CC_0_2.Content = _PTP; break;
                case _StepCommandStr: CC_0_2.Content = _StepCommand; break;
            }
            SettingsHandler.Instance.SetSettingsData(_CommandNStepStr, e.Message);
        }

        #endregion button clicks

        #region different layout views

        /// <summary>
        /// Collapses the second row and the middle column and stretches DP_0_1 over both rows.
        /// Clicking the saved tab, or Force Tuning by default, raises the click handler that places
        /// the panel.
        /// </summary>
        private void SetCompactView()
        {
            TAB_Tuning.Visibility = Visibility.Collapsed;
            TAB_TuneAndMode.Visibility = Visibility.Collapsed;
            DP_0_2.Visibility = Visibility.Collapsed;

            SetMiddleColumn(false);
            Grid.SetRowSpan(DP_0_1, 2);
            TuneControlsVisibility = Visibility.Visible;

            TAB_CompactView.Visibility = Visibility.Visible;
            TAB_CompactView.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(_CompactViewSourceStr, _ForceTuningStr));
        }

        /// <summary>
        /// Presenters are emptied first because a WPF element can be the content of only one
        /// presenter at a time. For example, 1600x1000 gives the wide layout, 1400x1000 the medium
        /// one, and 1600x900 the compact one. The last branch is reached only when the height is
        /// below 935, whatever the width.
        /// </summary>
        private void SetViewAccordingToActualSize()
        {
            CC_0_1.Content = null;
            CC_0_2.Content = null;
            CC_1_2.Content = null;

            // width = 1540, height = 935

            if (ActualWidth >= 1540 && ActualHeight >= 935)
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
            else if (ActualWidth < 1540 && ActualHeight >= 935)
            {
                TuneControlsVisibility = Visibility.Collapsed;
                SetMiddleColumn(false);

                TAB_CompactView.Visibility = Visibility.Collapsed;
                TAB_Tuning.Visibility = Visibility.Collapsed;

                TAB_TuneAndMode.Visibility = Visibility.Visible;
                TAB_TuneAndMode.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(_TuneAndModeStr, _ForceTuningLongStr));

                Grid.SetRowSpan(DP_0_1, 1);

                TAB_Mode.Visibility = Visibility.Collapsed;
                TAB_CmdApprchPtpStep.Visibility = Visibility.Visible;
                DP_0_2.Visibility = Visibility.Visible;

                TAB_CmdApprchPtpStep.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(_CommandNStepStr, _CommandSourceLongStr));
            }
            else if (ActualWidth < 1540 || ActualHeight < 935)
            {
                SetCompactView();
            }
        }

        /// <summary>
        /// When shown, the middle column holds the step, approach and command/PTP panels, and
        /// recording uses only the last column. When hidden, those presenters are emptied so the
        /// panels can be placed elsewhere, and recording spans both columns.
        /// </summary>
        private void SetMiddleColumn(bool isVisible)
        {
            if (isVisible == true)
            {
                Grid.SetColumn(CC_DataRec, 2);
                Grid.SetColumnSpan(CC_DataRec, 1);

                _PTP.SetView(true);
                DP_CommandAndPtp.Visibility = Visibility.Visible;
                TAB_CommandAndPtp.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(_CommandNPtpStr, _CommandSourceLongStr));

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

                Grid.SetColumn(CC_DataRec, 1);
                Grid.SetColumnSpan(CC_DataRec, 2);
            }
        }

        /// <summary>
        /// Runs on every resize before or after Connect, because _IsSupported starts true. Each run
        /// resets the contents and re-clicks the saved tabs.
        /// </summary>
        private void Tuning_ForceControl_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if(_IsSupported)
                SetViewAccordingToActualSize();
        }

        #endregion different layout views

        #region Force and inject

        /// <summary>
        /// _IsWithInjectType is set by StartDownloading and read when the download ends, to choose
        /// between continuing the chain and simply unlocking. _InjectTypeArgs is found in _Commands
        /// by the NoForceSensor setter.
        /// </summary>
        private bool _IsWithInjectType;
        private MsgToControlArgs _InjectTypeArgs;

        /// <summary>
        /// A plain apply marks the InjectType entry not to be downloaded; an injection download
        /// includes it with the other parameters.
        /// </summary>
        private void StartDownloading(bool isWithInject)
        {
            _IsWithInjectType = isWithInject;
            _InjectTypeArgs.DontDownload = !isWithInject;
            _DataControlsSync.StartDownloading(_Axis, true);
        }

        /// <summary>
        /// After an injection download the chain goes on by setting the inject point: Disabled
        /// without a force sensor, Peak with one. Its reply arrives in
        /// MotionGeneralServicesOnServiceEndedEvent.
        /// </summary>
        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs args)
        {
            if (_IsWithInjectType)
                _MotionGeneralServices.SetInjectPoint(_Axis, _NoForceSensor ? InjectPoint.Disabled : InjectPoint.Peak);
            else
                EnableControl(true);
        }

        /// <summary>
        /// The checks run in order, and each failure shows a message and returns before any lock,
        /// so the controls stay usable. A zero frequency is refused here because GotForce later
        /// divides the recording period by it.
        /// </summary>
        private void ApplyForceCommandEventHandler()
        {
            if (_ExternalGraphicsEnabled == true && PerformAutoDataRec == true)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Automatic data recording is not possible, while Floating Data Recording window is active.", EDialogTheme.Question, "", "");
                return;
            }

            if (_StepCommand.InjectFreqValue == 0)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Force command frequency can't be zero.", EDialogTheme.Question, "", "");
                return;
            }

            if (!_CommandSource.IsTableDataValid)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Invalid data at 'Command Source' tab.", EDialogTheme.Question, "", "");
                return;
            }

            var invalidDataStr = _DataControlsSync.GetInvalidDataControls(_Commands);
            if (!string.IsNullOrEmpty(invalidDataStr))
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Invalid parameters: " + invalidDataStr, EDialogTheme.Question, "", "");
                return;
            }

            // The combo index is changed directly, so the later SetInjectType sends 3.
            if (_StepCommand.InjectTypeCBOX.SelectedIndex == 0)
            {       // 0: "No injection"
                _StepCommand.InjectTypeCBOX.SelectedIndex = 3;        // 3: "Square wave direct"
                ModalDialogHandler.Instance.Show(ToolNameL, "No injection was selected.\nDefault injection (Square wave direct) will be used.", EDialogTheme.Info, "", "");
            }

            // Controls stay locked until the chain ends or fails. The mode reply continues in
            // GetOperationModeOnServiceEndedEvent.
            EnableControl(false, false);
            _TuningGeneralServices.GetOperationMode(_Axis);
        }

        /// <summary>
        /// An unreadable reply parses as 0, so with a force sensor it is refused as not mode 4.
        /// Without a sensor the mode is not checked. For example, a reply of 4 goes on to the
        /// injection download.
        /// </summary>
        private void GetOperationModeOnServiceEndedEvent(object sender, SyvaZoEventArgs e)
        {
            int.TryParse(e.MsgReceived, out var operationMode);
            if (!NoForceSensor && operationMode != 4)
            {       // has force sensor and operation isn't force mode
                var modeStr = StatusTexts.GetOperationModeText(operationMode);
                ModalDialogHandler.Instance.Show(ToolNameL, "Force Command can be applied only in 'Force Operation Mode'.\n(now in '" + modeStr + " Operation Mode')", EDialogTheme.Question,
                                                "", "");
                // Unlocks without clearing the change flag, so edits made before the refused
                // command are still reported.
                EnableControl(true, false);
            }
            else
                StartDownloading(true);
        }

        /// <summary>
        /// Replies are told apart by the sent text, giving the order InjectPoint, then MotorOn,
        /// then InjectType. _DisableCmd is a separate instance whose replies are not subscribed, so
        /// a motor-off request never enters this chain.
        /// </summary>
        private void MotionGeneralServicesOnServiceEndedEvent(object sender, SyvaZoEventArgs e)
        {
            int injectType;
            if (e.MsgSent.Contains("InjectPoint"))
            {
                _MotionGeneralServices.MotorOn(_Axis);
            }
            else if (e.MsgSent.Contains("MotorOn=1"))
            {
                injectType = 0;
                // The combo box is read through the dispatcher so the UI element is accessed on
                // its own thread.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => injectType = _StepCommand.InjectTypeCBOX.SelectedIndex));
                _MotionGeneralServices.SetInjectType(_Axis, injectType);
            }
            else if (e.MsgSent.Contains("InjectType="))
            {
                // The predefined recording setup needs the present force reading first; otherwise
                // the chain jumps straight to the recording start.
                if (!_ExternalGraphicsEnabled && UsePredefDataRecSetting == true)
                    _GetForce.SendMessage(_Axis, "Force");        // just get the force, to see the real magnitude that is injected
                else
                    ContinueCommandAfterInjectType();
            }
        }

        /// <summary>
        /// Builds the recording setup for current or force according to the sensor flag, using the
        /// step command amplitude. A readable force is added to the first trigger value: a trigger
        /// of 100 with a reading of 250 gives 350. Dividing by the inject frequency shortens the
        /// period, for example to a fifth with frequency 5.
        /// </summary>
        private void GotForce(object sender, SyvaZoEventArgs e)
        {
            var commandAmp = 0;
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => commandAmp = _StepCommand.CommandAmpValue));
            var recData = TuningLib.AutoDataRecSetup.Get(new AutoDataRecArgs(NoForceSensor ? AutoDataRecTargets.Current : AutoDataRecTargets.Force,
                _Axis, commandAmp));

            if (int.TryParse(e.MsgReceived, out var forceVal))
                recData.TriggersParamsMgr.TriggersParams[0].TrigValsContainer.RecTrigVal += forceVal;

            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => recData.Period /= _StepCommand.InjectFreqValue));
            _GraphicViewerControl.SetRecordingData(recData);

            ContinueCommandAfterInjectType();
        }

        /// <summary>
        /// Ends the injection chain. Recording starts only when the docked recorder is in use and
        /// auto recording is on. The controls unlock and the change flag is cleared.
        /// </summary>
        private void ContinueCommandAfterInjectType()
        {
            // only manage data recording if data isn't floating
            if (!_ExternalGraphicsEnabled && PerformAutoDataRec == true)
                _GraphicViewerControl.StartExtAutoRecording();

            EnableControl(true);
        }

        /// <summary>
        /// Sends motor off and inject type 0 through its own services instance, and stops the
        /// recording under the same condition used to start it. The locked state is not touched.
        /// </summary>
        private void DisableForceCommandEventHandler()
        {
            _DisableCmd.MotorOff(_Axis);
            _DisableCmd.SetInjectType(_Axis, 0);

            // only manage data recording if data isn't floating
            if (!_ExternalGraphicsEnabled && PerformAutoDataRec == true)
                _GraphicViewerControl.StopExtAutoRecording();
        }

        /// <summary>
        /// Starts a chain of single reads. Each reply picks the next read from the message that was
        /// sent.
        /// </summary>
        private void ValidatePredefParams() { _GetPredef.SendMessage(_Axis, "InjectType"); }

        /// <summary>
        /// InjectType 0, or an InjectPoint other than 3, ends the check as valid. A frequency that
        /// differs from the step panel's download value ends it as invalid. Otherwise the amplitude
        /// parameter for the sensor mode is compared. For example, InjectType 2, InjectPoint 3,
        /// matching frequency and matching InjectForceA pass.
        /// </summary>
        private void GotPredefParamReply(object sender, SyvaZoEventArgs e)
        {
            int.TryParse(e.MsgReceived, out int val);

            if (e.MsgSent.Contains("InjectType"))
            {
                if (val == 0) { FinishPredefCheck(true); return; }     // no injection
                else _GetPredef.SendMessage(_Axis, "InjectPoint");
            }
            else if (e.MsgSent.Contains("InjectPoint"))
            {
                if (val != 3) { FinishPredefCheck(true); return; }     // Injection point is not peak
                else _GetPredef.SendMessage(_Axis, "InjectFreq");
            }
            else if (e.MsgSent.Contains("InjectFreq"))
            {
                var arg = _StepCommand.Parameters.Find(d => string.Equals(d.Message, "InjectFreq", StringComparison.InvariantCultureIgnoreCase));
                if (val != arg.GetDownloadValue()) { FinishPredefCheck(false); return; }

                _GetPredef.SendMessage(_Axis, NoForceSensor ? "InjectCurrDC" : "InjectForceA");
            }
            else if (e.MsgSent.Contains("InjectForceA"))
            {
                var arg = _StepCommand.Parameters.Find(d => string.Equals(d.Message, "InjectForceA", StringComparison.InvariantCultureIgnoreCase));
                FinishPredefCheck(val == arg.GetDownloadValue());
            }
            else if (e.MsgSent.Contains("InjectCurrDC"))
            {
                var arg = _StepCommand.Parameters.Find(d => string.Equals(d.Message, "InjectCurrDC", StringComparison.InvariantCultureIgnoreCase));
                FinishPredefCheck(val == arg.GetDownloadValue());
            }
        }

        /// <summary>
        /// A mismatch unticks the predefined checkbox on the UI thread. The upload runs in every
        /// case, and its end unlocks the page.
        /// </summary>
        private void FinishPredefCheck(bool isPredefOK)
        {
            if (!isPredefOK)
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => _StepCommand.UsePredefCHECKB.IsChecked = false));
            }

            _DataControlsSync.StartUploading(_Axis);
        }

        #endregion Force and inject

        #region private funcs

        /// <summary>
        /// UI changes go through the dispatcher, so this can be called from reply handlers. The
        /// change flag is cleared afterwards on the calling thread unless false is passed, as the
        /// error paths do.
        /// </summary>
        private void EnableControl(bool isEnabled, bool isClearDataChanged = true)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                CC_0_1.IsEnabled = isEnabled;
                CC_0_2.IsEnabled = isEnabled;
                CC_Approach.IsEnabled = isEnabled;
                CC_Step.IsEnabled = isEnabled;
                CC_1_2.IsEnabled = isEnabled;
                BTN_RefreshAll.IsEnabled = isEnabled;
                BTN_ApplyAll.IsEnabled = isEnabled;
            }));

            if (isClearDataChanged)
                _DataChanged = false;
        }

        #endregion private funcs

        #region Local properties

        private string _Axis;
        private bool _DataChanged;

        /// <summary>
        /// Sub-panels placed into presenters by the layout code. Each belongs to at most one
        /// presenter at a time.
        /// </summary>
        private readonly ForceTuning _ForceTuning;
        private ModeSwitching _ModeSwitching = new ModeSwitching();
        private CommandSource _CommandSource = new CommandSource();
        private SlowApproach _SlowApproach = new SlowApproach();
        private PointToPoint _PTP = new PointToPoint { ApplyCancelButtonsVisibility = Visibility.Visible };
        private StepCommand _StepCommand = new StepCommand();

        private readonly DataControlsSync _DataControlsSync;
        private readonly MotionGeneralServices _MotionGeneralServices = new MotionGeneralServices();
        private readonly TuningGeneralServices _TuningGeneralServices = new TuningGeneralServices();

        /// <summary>
        /// Separate senders for the force read and the predefined checks, so each reply reaches its
        /// own handler.
        /// </summary>
        private readonly APISendWrapper _GetForce = new APISendWrapper(true);
        private readonly MotionGeneralServices _DisableCmd = new MotionGeneralServices();

        /// <summary>
        /// Combined parameter list of all panels, rebuilt by the NoForceSensor setter and used for
        /// syncing and validation.
        /// </summary>
        private readonly List<MsgToControlArgs> _Commands = new List<MsgToControlArgs>();
        private readonly ToolDisabledNotice _DisabledNotice = new ToolDisabledNotice { DisabledText = "This tool requires a controller with a newer FW version, with support for the 'ForceCmdSlope' parameter." };

        /// <summary>
        /// Starts true, so layout runs before Connect. Connect sets it from the controller's
        /// mnemonics.
        /// </summary>
        private bool _IsSupported = true;

        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();
        private readonly APISendWrapper _GetPredef = new APISendWrapper(true);

        #endregion Local properties

        #region Properties

        public MeasuredBW_Model MeasureBW_M { get; } = new MeasuredBW_Model();

        #endregion Properties

        #region Visibility

        #region External Data Recording
        /// <summary>
        /// Every assignment is saved to settings, including the restore in the constructor. When
        /// true, the injection chain starts and stops the docked recording, and it refuses to run
        /// while an external recording window is active.
        /// </summary>
        public bool PerformAutoDataRec
        {
            get { return _PerformAutoDataRec; }
            set
            {
                SettingsHandler.Instance.SetSettingsData("Force_PerformAutoDataRec", value.ToString());
                _PerformAutoDataRec = value;
                OnPropertyChanged(nameof(PerformAutoDataRec));
            }
        }
        private bool _PerformAutoDataRec;

        /// <summary>
        /// When true, and the docked recorder is in use, the chain reads the force and loads the
        /// predefined recording setup before recording.
        /// </summary>
        public bool UsePredefDataRecSetting
        {
            get { return _UsePredefDataRecSetting; }
            set
            {
                SettingsHandler.Instance.SetSettingsData("Force_UsePredefDataRecSetting", value.ToString());
                _UsePredefDataRecSetting = value;
                OnPropertyChanged(nameof(UsePredefDataRecSetting));
            }
        }
        private bool _UsePredefDataRecSetting;
        #endregion External Data Recording

        #region UIElementsVisibility

        /// <summary>
        /// Visible in the compact layout and collapsed in the others. It is exposed for binding
        /// through DataContext = this.
        /// </summary>
        public System.Windows.Visibility TuneControlsVisibility
        {
            get { return _TuneControlsVisibility; }
            set
            {
                _TuneControlsVisibility = value;
                OnPropertyChanged(nameof(TuneControlsVisibility));
            }
        }
        private System.Windows.Visibility _TuneControlsVisibility;

        /// <summary>
        /// Each assignment saves the value, re-initialises four panels for the axis and sensor
        /// mode, and rebuilds _Commands in a fixed order. It then re-registers the list with the
        /// sync object, finds InjectType again and starts a full refresh. Toggling the checkbox
        /// therefore reloads everything from the controller.
        /// </summary>
        public bool NoForceSensor
        {
            get { return _NoForceSensor; }
            set
            {
                _NoForceSensor = value;
                SettingsHandler.Instance.SetSettingsData("Force_NoForceSensor", value.ToString());
                OnPropertyChanged(nameof(NoForceSensor));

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
                _DataControlsSync.InitCommands(_Commands, null);

                _InjectTypeArgs = _Commands.Find(d => d.Message == _InjectTypeStr);
                RefreshAll();
            }
        }
        private bool _NoForceSensor;

        #endregion UIElementsVisibility

        #endregion Visibility

        /// <summary>
        /// Raised by the bound properties so the XAML bindings update.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName) { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); }
    }
}
