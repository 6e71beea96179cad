/*
 * Hosts the fieldbus page with three panels that are created once: operation mode, and receive and
 * transmit PDO lists. A tab strip puts one of them into CC_Main and stores the choice under
 * "ECAT_SubTool". Events from CTRL_Statuses are routed to the operation mode panel. Connect
 * enables the page, connects the statuses and refreshes both PDO lists, while Disconnect disables
 * the page and disconnects the statuses and the operation mode panel. The host supplies the
 * recorder chart and the status panel, which the page places into content holders.
 */
using DataRecLib;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib.EtherCAT;
using System.Windows;
using System.Windows.Controls;
using PCSuiteControls;
using PCSuiteCommons;

namespace PCSuite
{
    public partial class Motion_ECAT : StyledUserControl, IMainTool, IRecordingTool, IPageWithStatus
    {
        private GraphicViewerControl _GraphicViewerControl;
        private string _Axis;

        private readonly OperMode _OperMode;
        /// <summary>
        /// The constructor flag separates them: true for the receive list, false for the transmit
        /// list.
        /// </summary>
        private readonly PDO _RxPDO;
        private readonly PDO _TxPDO;
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed;

        private const string OperModeStr = "Operation Mode";
        /// <summary>
        /// These texts are both tab keys and stored setting values; if one changes, an older stored
        /// value no longer matches any case and the Operation Mode tab is shown instead.
        /// </summary>
        private const string RxPdoStr = "Rx PDO’s map. objects";
        private const string TxPdoStr = "Tx PDO’s map. objects";
        private const string LastTab = "ECAT_SubTool";

        public Motion_ECAT()
        {
            _OperMode = new OperMode();
            _RxPDO = new PDO(true);
            _TxPDO = new PDO(false);
            _FloatingDataRecUsed = new FloatingDataRecUsedText();
            
			InitializeComponent();
            // Operation mode changes reported by the status control are passed straight to the
            // operation mode panel.
            this.CTRL_Statuses.OnOperModeChanged += _OperMode.SetOperationMode;
            this.CTRL_Statuses.OnOperModeDispChanged += _OperMode.SetOperationModeDisplay;
            TAB_Buttons.AddButton(OperModeStr, QualaTix.Local.Tab_OperationMode);
            TAB_Buttons.AddButton(RxPdoStr, QualaTix.Local.Tab_RxPdoStr);
            TAB_Buttons.AddButton(TxPdoStr, QualaTix.Local.Tab_TxPdoStr);
            TAB_Buttons.ButtonClickedEvent += TabClicked;
            // When no setting is stored, the Operation Mode tab is selected.
            TAB_Buttons.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(LastTab, OperModeStr));
            // Refresh reloads both lists, whichever tab is visible.
            BTN_Refresh.Click += (s, e) => { _RxPDO.Refresh(); _TxPDO.Refresh(); };
            
            // The whole page stays disabled until Connect.
            this.IsEnabled = false;
        }

        public void Connect(string axis)
        {
            this.IsEnabled = true;
            CTRL_Statuses.Connect();
            _RxPDO.Refresh();
            _TxPDO.Refresh();
            // AxisChanged only records the axis, so the panels are not told about it here.
            AxisChanged(axis);
        }

        public void Disconnect()
        {
            this.IsEnabled = false;
            CTRL_Statuses.Disconnect();
            // The PDO panels are not disconnected and keep showing their last lists.
            _OperMode.Disconnect();
        }

        public bool IsCanExitPage()
        {
            // IsDataChanged always returns false, so in practice this returns true without showing
            // the dialog.
            return !IsDataChanged() || ModalDialogHandler.Instance.Show(OperMode.ToolStr, CommonStrings.LooseChanges, EDialogTheme.YesNoDefaultNo,
                QualaTix.Local.Yes, QualaTix.Local.No);
        }

        public bool IsDataChanged()
        {
            return false;
        }

        //IMainTool interface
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
            _Axis = axis;
        }

        public void ViewChanged(string newView) { }
        //End IMainTool interface

        //IRecordingTool Interface
        public void SetGraphicControl(object graphicViewerControl)
        {
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }
        
        public bool IsGraphicControlEnabledInCurrentView()
        {
            return true;
        }

        public void ForfeitGraphicControl(bool doForfeit)
        {
            if (doForfeit)
            {
                CC_DataRec.Content = _FloatingDataRecUsed;
            }
            else
            {
                CC_DataRec.Content = _GraphicViewerControl;
            }
        }
        //End IRecordingTool Interface

        //IPageWithStatus Interface
        public void SetStatusControl(object statusControl)
        {
            StatusContainer.Content = statusControl;
        }
        //End IPageWithStatus Interface

        private void TabClicked(object sender, SimpleEvent_EventArgs e)
        {
            // Saved before the switch, so unknown messages are stored too.
            SettingsHandler.Instance.SetSettingsData(LastTab, e.Message);
            switch (e.Message)
            {
                case RxPdoStr:
                    CC_Main.Content = _RxPDO;
                    BTN_Refresh.Visibility = Visibility.Visible;
                    break;

                case TxPdoStr:
                    CC_Main.Content = _TxPDO;
                    BTN_Refresh.Visibility = Visibility.Visible;
                    break;

                // Covers OperModeStr and any unmatched message; the refresh button is shown only
                // on the two PDO tabs.
                default:
                    CC_Main.Content = _OperMode;
                    BTN_Refresh.Visibility = Visibility.Collapsed;
                    break;
            }
        }
    }
}
