/*
 * Hosts four phasing sub-tools behind a tab bar: auto-phasing, fine Hall adjustment, direction and
 * motor learn. The selected sub-tool appears in CC_Main and the shared recording viewer in
 * CC_DataRec. The chosen tab is saved in settings and re-applied on construction, connect, axis
 * change and remote-unit changes. Refresh and Apply disable the whole page, and the sub-tools'
 * upload, download and error events re-enable it. When this host is a CI master and the axis's
 * remote port is down, a disabled notice replaces the tool and refresh and apply do nothing.
 */
using System;
using System.Windows;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteCommons;
using DataRecLib;
using TuningLib;
using TuningLib.Phasing;
using QualaTix;
using GeneralComms;
using PCSuiteControls;
using System.Windows.Controls;
using StatusesLib;
using SyvaZo;
using SyvaZo.Services;
using System.Windows.Threading;

namespace PCSuite
{
    public partial class Tuning_AutoPhasing :
        PCSuiteCommons.StyledUserControl, IMainTool, ITuningPage, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage, ICiRemoteUnitAware
    {
        /// <summary>
        /// Set by SetGraphicControl and kept so ForfeitGraphicControl can put the viewer back after
        /// the notice has replaced it.
        /// </summary>
        private GraphicViewerControl _GraphicViewerControl;
        /// <summary>
        /// Raised with "Next" or "Prev" by the navigation buttons.
        /// </summary>
        public event SimpleEvent InternalToolChangedEvent;
        public void SetPrevNextButtonsState(bool prevEnabled, bool nextEnabled)
        {
            BTN_Prev.IsEnabled = prevEnabled;
            BTN_Next.IsEnabled = nextEnabled;
        }

        /// <summary>
        /// True between Connect and Disconnect. Remote-unit notifications are ignored while it is
        /// false.
        /// </summary>
        private bool _IsConnected = false;

        private readonly AutoPhasing _AutoPhasing;
        private readonly HallsAdjust _HallsAdjust;
        private readonly Direction _Direction = new();
        private readonly MotorLearn _MotorLearn = new();
        /// <summary>
        /// Auto-phasing and Hall adjustment share this one checkbox instance. Switching tabs always
        /// clears it from one of them before giving it to the other.
        /// </summary>
        private readonly CheckBox _CHECKB_HallsAngleSW = new()
        {
            Content = Local.AutoPhasing_HallsAngleCheckbox,
            ToolTip = Local.AutoPhasing_HallsAngleTooltip
        };

        // Disabled CI notice properties and objects
        private readonly ToolDisabledNotice _DisabledNotice = new()
        {
            Width = Commons.FixedToolWidth,
            DisabledText = Local.Format(Local.AutoPhasing_DisabledNotice, AutoPhasing.ToolStr)
        };
        /// <summary>
        /// Set when the current axis's remote port is down on a CI master. While set, ApplyAll and
        /// RefreshAll do nothing. It is re-evaluated on every tab selection.
        /// </summary>
        private bool _IsCiAndDisabled = false;

        // No data recording notice properties and objects
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new();

        public Tuning_AutoPhasing()
        {
            // Must run first, because the rest of the constructor uses TAB_Buttons.
            InitializeComponent();

            _AutoPhasing = new AutoPhasing(_Direction, _CHECKB_HallsAngleSW);
            _HallsAdjust = new HallsAdjust(_CHECKB_HallsAngleSW);
            // When an auto-phasing upload ends, it starts a Hall-adjust refresh. The page is
            // re-enabled only when that second upload ends, so a refresh does not re-enable the
            // page halfway.
            _AutoPhasing.UploadEndedEvent += delegate { _HallsAdjust.RefreshAll(); };
            _HallsAdjust.UploadEndedEvent += delegate { EnableConnectedControl(true); };
            _AutoPhasing.DownloadEndedEvent += delegate { EnableConnectedControl(true); };
            _AutoPhasing.ErrorEvent += delegate { EnableConnectedControl(true); };

            // These constants serve both as tab ids and as the value stored under LastTool.
            // Renaming one stops stored selections from matching in TAB_Buttons_Clicked.
            TAB_Buttons.AddButton(Tuning_AutoPhasing.AutoPhaseStr, Local.Tab_AutoPhasingTuning);
            TAB_Buttons.AddButton(Tuning_AutoPhasing.HallsAdjustStr, Local.Tab_FineAdjustHalls);
            TAB_Buttons.AddButton(Tuning_AutoPhasing.DirectionStr, Local.Tab_Direction);
            TAB_Buttons.AddButton(Tuning_AutoPhasing.MotorLearnStr, Local.Tab_MotorLearn);
            TAB_Buttons.ButtonClickedEvent += TAB_Buttons_Clicked;
            // Restores the last sub-tool from settings, defaulting to auto-phasing.
            TAB_Buttons.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(LastTool, AutoPhaseStr));

            // The page stays disabled until a sub-tool's upload, download or error event
            // re-enables it.
            EnableConnectedControl(false);
        }

        #region IMainTool Members

        public void Connect(string axis)
        {
            // Registers for remote-unit changes. Disconnect unregisters, so the two calls must
            // stay paired.
            CiInfoHandler.Instance.RegisterRemoteUnitListener(this);

            _AutoPhasing.Connect(axis);
            _HallsAdjust.Connect(axis);
            _MotorLearn.Connect(axis);

            // Re-applies the saved tab after the sub-tools are connected.
            TAB_Buttons.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(LastTool, AutoPhaseStr));

            _IsConnected = true;
        }

        public void Disconnect()
        {
            CiInfoHandler.Instance.UnregisterRemoteUnitListener(this);
            // Cleared before the sub-tools disconnect, so OnRemoteUnitConnectionChanged stops
            // reacting.
            _IsConnected = false;

            _AutoPhasing.Disconnect();
            _HallsAdjust.Disconnect();
            _MotorLearn.Disconnect();

            EnableConnectedControl(false);

            // Only a CI master re-selects the tab here, which lets the port check swap in the
            // disabled notice.
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
                TAB_Buttons.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(LastTool, AutoPhaseStr));
        }

        public bool IsCanExitPage()
        {
            // The prompt appears only when either sub-tool has unsaved changes, and its answer
            // decides whether the page may be left.
            return
                !IsDataChanged()
                ||
                ModalDialogHandler.Instance.Show(AutoPhasing.ToolStr, CommonStrings.LooseChanges, EDialogTheme.Ok, Local.Yes, Local.No);
        }


        public bool IsDataChanged()
        {
            return (_AutoPhasing.IsDataChanged || _HallsAdjust.IsDataChanged);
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
            // Each sub-tool's axis is updated before the tab is re-selected, because the CI check
            // in TAB_Buttons_Clicked reads _AutoPhasing.Axis.
            _AutoPhasing.Axis = axis;
            _HallsAdjust.Axis = axis;
            _MotorLearn.Axis = axis;
            TAB_Buttons.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(LastTool, AutoPhaseStr));

            RefreshAll();
        }

        public void ViewChanged(string newView)
        {
        }

        #endregion

        #region IRecordingTool Members

        public void SetGraphicControl(object graphicViewerControl)
        {
            // The same viewer is handed to auto-phasing and Hall adjustment and shown in the
            // recording slot.
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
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
            if (doForfeit) // The tool is willing to give up recording.
            {
                CC_DataRec.Content = _FloatingDataRecUsed; // Move the graphic viewer control, to make room for the procedural dialog.
                _AutoPhasing.ExternalGraphicsEnabled = true;
            }
            else // The record session is over, and this tool need the data recording tool.
            {
                CC_DataRec.Content = _GraphicViewerControl; // Bring the graphic viewer control back.
                _AutoPhasing.ExternalGraphicsEnabled = false;
            }
        }

        #endregion

        #region IApplyOrRefreshData Members

        public void ApplyAll()
        {
            if (_IsCiAndDisabled)
                return;

            // The page stays disabled until _AutoPhasing raises DownloadEndedEvent or ErrorEvent.
            EnableConnectedControl(false);
            _AutoPhasing.ApplyAll();
        }

        public void RefreshAll()
        {
            if (_IsCiAndDisabled)
                return;

            // The page stays disabled until the Hall-adjust upload that follows the auto-phasing
            // upload ends, or until an error.
            EnableConnectedControl(false);
            _AutoPhasing.RefreshAll();
            _MotorLearn.RefreshAll();
        }

        private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e)
        {
            RefreshAll();
        }


        private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e)
        {
            ApplyAll();
        }

        #endregion

        #region IPageWithStatus Members

        public void SetStatusControl(object statusControl)
        {
            StatusContainer.Content = statusControl;
        }

        #endregion


        #region ISnapshotPage Members

        public void AppendSnapshotParams(SnapshotParams p)
        {
            // Hall adjustment adds its parameters to the snapshot before auto-phasing does.
            _HallsAdjust.AppendSnapshotParams(p);
            _AutoPhasing.AppendSnapshotParams(p);
        }

        #endregion

        private const string AutoPhaseStr = "Auto-Phasing Tuning";
        private const string HallsAdjustStr = "Fine Adjust Halls";
        private const string DirectionStr = "Direction";
        private const string MotorLearnStr = "Motor Learn";
        /// <summary>
        /// Settings key holding the name of the last selected sub-tool.
        /// </summary>
        private const string LastTool = "AutoPhase_SubTool";
        /// <summary>
        /// Shows the sub-tool whose constant matches e.Message. A name that matches no constant
        /// leaves CC_Main as it was.
        /// </summary>
        private void TAB_Buttons_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            // Cleared first, so the flag reflects only the selection being made now.
            _IsCiAndDisabled = false;
            // The choice is saved even when the notice is shown, so it is restored once the port
            // reconnects.
            SettingsHandler.Instance.SetSettingsData(LastTool, e.Message);

            // Example: on a CI master whose axis is set but whose remote port reports
            // disconnected, every tab shows the disabled notice instead of its tool.
            if (CommAPIWrapper.IdentityContainer.IsCiMaster &&
                _AutoPhasing.Axis != null &&
                !CiInfoHandler.Instance.IsPortConnected(SyvaZoAxisHelper.ToAxisChar(_AutoPhasing.Axis)))
            {
                _IsCiAndDisabled = true;
                CC_Main.Content = _DisabledNotice;
            }
            else if (e.Message == AutoPhaseStr)
            {
                // Moves the shared checkbox from Hall adjustment to auto-phasing.
                _HallsAdjust.ClearHallsAngleSW();
                _AutoPhasing.SetHallsAngleSW(_CHECKB_HallsAngleSW);
                CC_Main.Content = _AutoPhasing;
            }
            else if (e.Message == HallsAdjustStr)
            {
                _AutoPhasing.ClearHallsAngleSW();
                _HallsAdjust.SetHallsAngleSW(_CHECKB_HallsAngleSW);

                CC_Main.Content = _HallsAdjust;
                // Hall values are re-read each time this tab opens.
                _HallsAdjust.RefreshAll();
            }
            else if (e.Message == DirectionStr)
            {
                CC_Main.Content = _Direction;
            }
            else if (e.Message == MotorLearnStr)
            {
                CC_Main.Content = _MotorLearn;
            }
        }

        private void EnableConnectedControl(bool isEnabled)
        {
            // Runs on the page's dispatcher so that sub-tool events can toggle IsEnabled. This
            // enables or disables the whole control, including the tabs and buttons.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = isEnabled;
            }));
        }


        private void BTN_Next_Click(object sender, RoutedEventArgs e)
        {
            InternalToolChangedEvent?.Invoke(this, new SimpleEvent_EventArgs("Next"));
        }

        private void BTN_Prev_Click(object sender, RoutedEventArgs e)
        {
            InternalToolChangedEvent?.Invoke(this, new SimpleEvent_EventArgs("Prev"));
        }

        #region CI Aware Implementation

        public void OnRemoteUnitConnectionChanged(string port, bool isConnected)
        {
            // Only notifications for the connected axis's port matter. Re-selecting the tab shows
            // or removes the disabled notice, then RefreshAll reloads the data unless the page is
            // still disabled.
            if (_IsConnected && _AutoPhasing.Axis == port)
            {
                TAB_Buttons.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(LastTool, AutoPhaseStr));
                RefreshAll();
            }
        }

        #endregion
    }
}
