/*
 * Hosts the trajectory shaping page: input shaping and acc./dec. shaping panels switched by tab
 * buttons, with the last choice saved under "Trajectory_Shaping_SubTool". Refresh and apply always
 * start on the input panel. Its upload end refreshes and its download end applies the acc./dec.
 * panel. That panel's completion, or an error from either panel, re-enables the main area and the
 * refresh and apply buttons.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteControls;
using TuningLib.TrajectoryShaping;

namespace PCSuite
{
    public partial class Tuning_TrajectoryShaping : UserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage
    {
        private readonly ShapingInput _Input = new ShapingInput();
        private readonly ShapingAccDec _AccDec = new ShapingAccDec();
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();

        public Tuning_TrajectoryShaping()
        {
            InitializeComponent();

            // Chains acc./dec. after input, so controls disabled at the start stay off until the
            // acc./dec. step ends or an error arrives.
            _Input.UploadEndedEvent += delegate { _AccDec.RefreshAll(); };
            _Input.DownloadEndedEvent += delegate { _AccDec.ApplyAll(); };
            _Input.ErrorEvent += delegate { EnableConnectedControl(true); };

            _AccDec.UploadEndedEvent += delegate { EnableConnectedControl(true); };
            _AccDec.DownloadEndedEvent += delegate { EnableConnectedControl(true); };
            _AccDec.ErrorEvent += delegate { EnableConnectedControl(true); };

            // Subscribed before the buttons exist and before the first click, so the saved tab
            // fills the main area at once.
            TAB_Buttons.ButtonClickedEvent += TAB_Buttons_Clicked;
            TAB_Buttons.AddButton(InputStr);
            TAB_Buttons.AddButton(AccDecStr);
            TAB_Buttons.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("Trajectory_Shaping_SubTool", InputStr));
				
            // Starts disabled until the first refresh or apply chain completes.
            EnableConnectedControl(false);
        }

        public void Connect(string axis)
        {
            _Input.Connect(axis);
            _AccDec.Connect(axis);
            // Connect ends with AxisChanged, which starts a refresh.
            AxisChanged(axis);
        }

        public void Disconnect()
        {
            _Input.Disconnect();
            _AccDec.Disconnect();

            EnableConnectedControl(false);
        }

        public bool IsCanExitPage()
        {
            if (IsDataChanged())
            {
                return ModalDialogHandler.Instance.Show(ShapingInput.ToolNameL, "Are you sure you wish to lose your changes?",
                    EDialogTheme.Confirm, "Yes", "No");
            }

            return true;
        }

        public bool IsDataChanged()
        {
            // Either panel's pending edits make leaving the page ask for confirmation.
            return _Input.IsDataChanged || _AccDec.IsDataChanged;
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
            _AccDec.Axis = axis;
            _Input.Axis = axis;

            // Repeats the refresh button's steps inline: disable, then refresh the input panel,
            // whose upload end drives the acc./dec. refresh.
            EnableConnectedControl(false);
            _Input.RefreshAll();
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
        /// The public apply and refresh reuse the button handlers, so each entry point disables the
        /// controls before starting the chain.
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

        public void AppendSnapshotParams(SnapshotParams p)
        {
            _Input.AppendSnapshotParams(p);
            _AccDec.AppendSnapshotParams(p);
        }
        
        private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e)
        {
            EnableConnectedControl(false);
            _Input.RefreshAll();
        }

        private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e)
        {
            EnableConnectedControl(false);
            // The acc./dec. apply follows from the input download-ended handler.
            _Input.ApplyAll();
        }
        
        /// <summary>
        /// Switches only the main area and the refresh and apply buttons, through the dispatcher so
        /// handlers on any thread can call it.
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

        private const string InputStr = "Input Shaping Tuning";
        private const string AccDecStr = "Acc./Dec. Shaping Tuning";

        /// <summary>
        /// An unmatched message leaves the current panel shown but is still saved as the last tab.
        /// </summary>
        private void TAB_Buttons_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            if (e.Message == InputStr)
            {
                CC_Main.Content = _Input;
            }
            else if (e.Message == AccDecStr)
            {
                CC_Main.Content = _AccDec;
            }
            SettingsHandler.Instance.SetSettingsData("Trajectory_Shaping_SubTool", e.Message);
        }
    }
}
