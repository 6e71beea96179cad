/*
 * Hosts the auto-phasing page. Four sub-panels (auto-phasing, halls fine adjust, direction, motor
 * learn) share one main area switched by tab buttons, and the last chosen tab is saved in
 * settings. That tab is reselected on construction, connect, axis change and remote-unit
 * connection changes. Refresh and apply disable the whole page first. The auto-phasing upload end
 * chains into a halls-adjust refresh whose end re-enables the page, while auto-phasing's download
 * end or error re-enables it directly. As CI master with the axis's remote port down, a notice
 * replaces the panel and refresh and apply become no-ops.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo;
using GeneralComms;
using StatusesLib;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteCommons;
using PCSuiteControls;
using TuningLib.Phasing;

namespace PCSuite
{
    public partial class Tuning_AutoPhasing : UserControl, IMainTool, ITuningPage, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage
    {
        /// <summary>
        /// Raised with the message "Prev" or "Next" by the two navigation button handlers at the
        /// end of the class.
        /// </summary>
        public event SimpleEvent InternalToolChangedEvent;

        /// <summary>
        /// While EnableConnectedControl(false) has disabled the whole page, these buttons stay
        /// unusable whatever values are set here, since WPF disables children of a disabled
        /// element.
        /// </summary>
        public void SetPrevNextButtonsState(bool prevEnabled, bool nextEnabled)
        {
            BTN_Prev.IsEnabled = prevEnabled;
            BTN_Next.IsEnabled = nextEnabled;
        }

        private DataRecLib.GraphicViewerControl _GraphicViewerControl;
        private bool _IsConnected;
        /// <summary>
        /// Created in the constructor because it takes the direction panel, so one Direction
        /// instance is both shown on its own tab and used by auto-phasing.
        /// </summary>
        private readonly AutoPhasing _AutoPhasing;
        private readonly HallsAdjust _HallsAdjust = new HallsAdjust();
        private readonly Direction _Direction = new Direction();
        private readonly MotorLearn _MotorLearn = new MotorLearn();
        /// <summary>
        /// Shown in the main area instead of any sub-panel when the CI-master check in
        /// TAB_Buttons_Clicked finds the axis's remote port disconnected.
        /// </summary>
        private readonly ToolDisabledNotice _DisabledNotice = new ToolDisabledNotice
        {
            Width = Commons.FixedToolWidth,
            DisabledText = AutoPhasing.ToolStr + " isn't available\nwhile remote unit is disconnected.",
        };

        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();

        public Tuning_AutoPhasing()
        {
            InitializeComponent();
            _AutoPhasing = new AutoPhasing(_Direction);

            // The page stays disabled through both uploads: the auto-phasing upload end starts a
            // halls-adjust refresh, and only that refresh's end re-enables the page.
            _AutoPhasing.UploadEndedEvent += delegate { _HallsAdjust.RefreshAll(); };
            _HallsAdjust.UploadEndedEvent += delegate { EnableConnectedControl(true); };
            _AutoPhasing.DownloadEndedEvent += delegate { EnableConnectedControl(true); };
            _AutoPhasing.ErrorEvent += delegate { EnableConnectedControl(true); };
            // Starts disabled; the page becomes usable only when a refresh or apply chain reaches
            // one of the handlers above.
            EnableConnectedControl(false);
            

            // Acts only for the port of the current axis and only while connected. Reclicking the
            // saved tab reruns the CI-master port check, which shows or removes the notice before
            // RefreshAll runs.
            CiInfoHandler.Instance.RemoteUnitConnectionStateChanged += (port, _) =>
            {
                if (_IsConnected && _AutoPhasing.Axis == port)
                {
                    TAB_Buttons.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(LastTool, AutoPhaseStr));
                    RefreshAll();
                }
            };

            TAB_Buttons.AddButton(AutoPhaseStr);
            TAB_Buttons.AddButton(HallsAdjustStr);
            TAB_Buttons.AddButton(DirectionStr);
            TAB_Buttons.AddButton(MotorLearnStr);

            // Subscribed before the first ClickButton so that the initial selection already fills
            // the main area.
            TAB_Buttons.ButtonClickedEvent += TAB_Buttons_Clicked;
            TAB_Buttons.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(LastTool, AutoPhaseStr));
        }

        public void Connect(string axis)
        {
            _AutoPhasing.Connect(axis);
            _HallsAdjust.Connect(axis);
            _MotorLearn.Connect(axis);
            // The tab is reselected before _IsConnected is set, so the connection-state handler
            // ignores events until connecting is done; Connect itself starts no refresh.
            TAB_Buttons.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(LastTool, AutoPhaseStr));
            _IsConnected = true;
        }

        public void Disconnect()
        {
            // Cleared first so the remote connection handler stops reacting while the panels are
            // torn down.
            _IsConnected = false;
            _AutoPhasing.Disconnect();
            _HallsAdjust.Disconnect();
            _MotorLearn.Disconnect();
            EnableConnectedControl(false);
            // As CI master, reclicking the saved tab reruns the port check, so the disabled notice
            // can replace the panel.
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                TAB_Buttons.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(LastTool, AutoPhaseStr));
            }
        }

        public bool IsCanExitPage()
        {
            if (IsDataChanged())
            {
                // The dialog's answer is returned as is, so the page is left only when it yields
                // true; with no changes the page exits without asking.
                return ModalDialogHandler.Instance.Show(AutoPhasing.ToolStr, "Are you sure you wish to lose your changes?",
                    EDialogTheme.Confirm, "Yes", "No");
            }

            return true;
        }

        public bool IsDataChanged()
        {
            // Only the auto-phasing and halls-adjust panels count, so edits on the direction or
            // motor-learn tabs never raise the confirmation.
            return _AutoPhasing.IsDataChanged || _HallsAdjust.IsDataChanged;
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

        public void AxisChanged(string axis)
        {
            _AutoPhasing.Axis = axis;
            _HallsAdjust.Axis = axis;
            _MotorLearn.Axis = axis;
            // The tab click runs the port check for the new axis before RefreshAll, so on a CI
            // master with the remote port down the refresh returns early.
            TAB_Buttons.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(LastTool, AutoPhaseStr));
            RefreshAll();
        }

        public void ViewChanged(string newView)
        {
        }
        
        public void SetGraphicControl(object graphicViewerControl)
        {
            // One viewer instance is shared by the auto-phasing and halls-adjust panels and shown
            // in the recorder area.
            _GraphicViewerControl = (DataRecLib.GraphicViewerControl)graphicViewerControl;
            _AutoPhasing.GVC = _GraphicViewerControl;
            _HallsAdjust.GVC = _GraphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }

        public bool IsGraphicControlEnabledInCurrentView()
        {
            return true;
        }

        public void ForfeitGraphicControl(bool doForfeit)
        {
            // While the viewer is used elsewhere, a placeholder fills the area and auto-phasing is
            // told that graphics are external. Undoing this restores the stored viewer, so
            // SetGraphicControl must have run first.
            if (doForfeit)
            {
                CC_DataRec.Content = _FloatingDataRecUsed;
                _AutoPhasing.ExternalGraphicsEnabled = true;
                return;
            }
            CC_DataRec.Content = _GraphicViewerControl;
            _AutoPhasing.ExternalGraphicsEnabled = false;
        }

        public void ApplyAll()
        {
            // Set by the tab handler when the CI-master port check fails. Apply then does nothing
            // and leaves the enabled state as it was.
            if (_IsCiAndDisabled)
            {
                return;
            }
            EnableConnectedControl(false);
            // The page is re-enabled by the auto-phasing download-ended or error handler wired in
            // the constructor.
            _AutoPhasing.ApplyAll();
        }

        public void RefreshAll()
        {
            if (_IsCiAndDisabled)
            {
                return;
            }
            EnableConnectedControl(false);
            // Auto-phasing starts the chain that re-enables the page. Motor learn refreshes
            // alongside it, and this class attaches no handler to its completion.
            _AutoPhasing.RefreshAll();
            _MotorLearn.RefreshAll();
        }
        
        public void SetStatusControl(object statusControl)
        {
            StatusContainer.Content = statusControl;
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            _HallsAdjust.AppendSnapshotParams(p);
            _AutoPhasing.AppendSnapshotParams(p);
        }
        private const string AutoPhaseStr = "Auto-Phasing Tuning";
        private const string HallsAdjustStr = "Fine Adjust Halls";
        private const string DirectionStr = "Direction";
        private const string MotorLearnStr = "Motor Learn";
        private const string LastTool = "AutoPhase_SubTool";
        /// <summary>
        /// True while the disabled notice is shown; reset at the start of every tab click.
        /// </summary>
        private bool _IsCiAndDisabled;

        private void TAB_Buttons_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            // Reset first, so a click while the port is connected clears an earlier disabled
            // state.
            _IsCiAndDisabled = false;
            // Saved before the port check, so the chosen tab is still remembered when the notice
            // is shown instead.
            SettingsHandler.Instance.SetSettingsData(LastTool, e.Message);
            // A null axis skips the check entirely; otherwise the first character of the axis name
            // is the port passed to IsPortConnected.
            if (CommAPIWrapper.IdentityContainer.IsCiMaster && _AutoPhasing.Axis != null && !CiInfoHandler.Instance.IsPortConnected(_AutoPhasing.Axis[0]))
            {
                _IsCiAndDisabled = true;
                CC_Main.Content = _DisabledNotice;
                return;
            }

            if (e.Message == AutoPhaseStr)
            {
                CC_Main.Content = _AutoPhasing;
                return;
            }
            if (e.Message == HallsAdjustStr)
            {
                CC_Main.Content = _HallsAdjust;
                // Halls-adjust reloads on every selection, and its upload end re-enables the page.
                _HallsAdjust.RefreshAll();
                return;
            }
            if(e.Message == DirectionStr)
            {
                CC_Main.Content = _Direction;
                return;
            }
            if (e.Message == MotorLearnStr)
            {
                CC_Main.Content = _MotorLearn;
            }
        }

        /// <summary>
        /// Disables the whole user control, navigation buttons included. Dispatcher.Invoke runs the
        /// change synchronously on the UI thread, so completion and error handlers can call this
        /// from any thread.
        /// </summary>
        private void EnableConnectedControl(bool isEnabled)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = isEnabled;
            }));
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
    }
}
