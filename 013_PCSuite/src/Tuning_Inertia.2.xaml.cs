/*
 * Hosts the inertia tuning page: statuses, operation and configuration sub-panels switched by tab
 * buttons, with the last choice saved under "Inertia_SubTool". Refresh and apply always start on
 * the configuration panel. Its upload end refreshes the operation panel and its download end
 * applies it. The operation panel's completion, or an error from either panel, re-enables the
 * controls. The statuses panel takes part only in connect, disconnect and axis changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteControls;
using TuningLib.Inertia;

namespace PCSuite
{
    public partial class Tuning_Inertia : UserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage
    {
        private readonly Operation _Operation = new Operation();
        private readonly Statuses _Statuses = new Statuses();
        private readonly Configuration _Configuration = new Configuration();
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();

        public Tuning_Inertia()
        {
            InitializeComponent();

            // Chains the operation panel after configuration, so controls disabled by a refresh or
            // apply stay off until the operation step ends or an error arrives.
            _Configuration.UploadEndedEvent += delegate { _Operation.RefreshAll(); };
            _Configuration.DownloadEndedEvent += delegate { _Operation.ApplyAll(); };
            _Configuration.ErrorEvent += delegate { EnableConnectedControl(true); };
            _Operation.UploadEndedEvent += delegate { EnableConnectedControl(true); };
            _Operation.DownloadEndedEvent += delegate { EnableConnectedControl(true); };
            _Operation.ErrorEvent += delegate { EnableConnectedControl(true); };

            // The statuses tab is the default when no saved tab is found.
            TAB_Buttons.AddButton(StatusesStr);
            TAB_Buttons.AddButton(OperationStr);
            TAB_Buttons.AddButton(ConfigurationStr);

            TAB_Buttons.ButtonClickedEvent += TAB_Buttons_Clicked;
            TAB_Buttons.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("Inertia_SubTool", StatusesStr));
				
            // Runs after the saved tab is selected, so the page starts with its main area and
            // buttons disabled.
            EnableConnectedControl(false);
        }

        public void Connect(string axis)
        {
            _Operation.Connect(axis);
            _Configuration.Connect(axis);
            _Statuses.Connect(axis);
            // Connect ends with AxisChanged, which sets the axis on all three panels and starts a
            // refresh.
            AxisChanged(axis);
        }

        public void Disconnect()
        {
            _Operation.Disconnect();
            _Configuration.Disconnect();
            _Statuses.Disconnect();
				
            // Leaves the controls disabled; only a later refresh or apply chain turns them back
            // on.
            EnableConnectedControl(false);
        }

        public bool IsCanExitPage()
        {
            if (IsDataChanged())
            {
                return ModalDialogHandler.Instance.Show(Configuration.ToolNameL, "Are you sure you wish to lose your changes?",
                    EDialogTheme.Confirm, "Yes", "No");
            }

            return true;
        }

        public bool IsDataChanged()
        {
            // Only operation and configuration edits trigger the exit confirmation; statuses carry
            // no changed-data flag here.
            return _Operation.IsDataChanged || _Configuration.IsDataChanged;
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
            _Configuration.Axis = axis;
            _Operation.Axis = axis;
            _Statuses.Axis = axis;
            // Nulls are passed because the click handler uses neither argument.
            BTN_RefreshAll_Click(null, null);
        }

        public void ViewChanged(string newView)
        {
        }
        
        private DataRecLib.GraphicViewerControl _GraphicViewerControl;
        public void SetGraphicControl(object graphicViewerControl)
        {
            _GraphicViewerControl = (DataRecLib.GraphicViewerControl)graphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }

        public bool IsGraphicControlEnabledInCurrentView()
        {
            return true;
        }

        /// <summary>
        /// Undoing the forfeit restores the viewer stored by SetGraphicControl, so that call must
        /// come first.
        /// </summary>
        public void ForfeitGraphicControl(bool doForfeit)
        {
            if (doForfeit)
            {
                CC_DataRec.Content = _FloatingDataRecUsed;
                return;
            }
            CC_DataRec.Content = _GraphicViewerControl;
        }
        
        /// <summary>
        /// The public apply and refresh reuse the button handlers, so both paths disable the
        /// controls in the same way.
        /// </summary>
        public void ApplyAll()
        {
            BTN_ApplyAll_Click(null, null);
        }

        public void RefreshAll()
        {
            BTN_RefreshAll_Click(null, null);
        }
        
        public void SetStatusControl(object statusControl)
        {
            StatusContainer.Content = statusControl;
        }

        /// <summary>
        /// Statuses contribute nothing to the snapshot; only operation and configuration parameters
        /// are appended.
        /// </summary>
        public void AppendSnapshotParams(SnapshotParams p)
        {
            _Operation.AppendSnapshotParams(p);
            _Configuration.AppendSnapshotParams(p);
        }
        
        private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e)
        {
            EnableConnectedControl(false);
            // The operation refresh follows from the configuration upload-ended handler.
            _Configuration.RefreshAll();
        }

        private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e)
        {
            EnableConnectedControl(false);
            _Configuration.ApplyAll();
        }
        
        private const string StatusesStr = "Statuses";
        private const string OperationStr = "Operation";
        private const string ConfigurationStr = "Configuration";

        /// <summary>
        /// An unmatched message leaves the current panel in place but is still saved as the last
        /// tab.
        /// </summary>
        private void TAB_Buttons_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            if (e.Message == StatusesStr)
            {
                CC_Main.Content = _Statuses;
            }
            else if (e.Message == OperationStr)
            {
                CC_Main.Content = _Operation;
            }
            else if (e.Message == ConfigurationStr)
            {
                CC_Main.Content = _Configuration;
            }
            SettingsHandler.Instance.SetSettingsData("Inertia_SubTool", e.Message);
        }

        /// <summary>
        /// Only the main area and the refresh and apply buttons are switched, not the whole page.
        /// Dispatcher.Invoke lets completion handlers call this from any thread.
        /// </summary>
        private void EnableConnectedControl(bool isEnabled)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                CC_Main.IsEnabled = isEnabled;
                BTN_RefreshAll.IsEnabled = isEnabled;
                BTN_ApplyAll.IsEnabled = isEnabled;
            }));
        }
    }
}
