/*
 * Hosts a lock feedback control as a tool page, shows it only when the connected unit's firmware
 * and FPGA support it, and keeps its controls disabled while a transfer runs. Connect checks
 * support and shows either the lock control or a disabled notice. Apply, refresh and axis changes
 * disable the controls, and the lock control's download, upload and error events enable them
 * again. The support flag, set only in Connect, makes Disconnect, AxisChanged, ApplyAll and
 * RefreshAll return early until Connect has found support. The data recording area shows either
 * the shared graphic viewer or a placeholder while that viewer is forfeited.
 */
using PCSuiteControls;
using System.Windows;
using System.Windows.Controls;

namespace PCSuite
{
    public partial class Lock : UserControl, GeneralServices.Interfaces.IMainTool, GeneralServices.Interfaces.IRecordingTool, GeneralServices.Interfaces.IApplyOrRefreshData, GeneralServices.Interfaces.IPageWithStatus, GeneralComms.ISnapshotPage
    {
        private DataRecLib.GraphicViewerControl _GraphicViewerControl;
        /// <summary>
        /// Minimum FPGA version checked in Connect; the check is skipped when the unit is CI
        /// master.
        /// </summary>
        private const int MinLockFPGA_Ver = 3033;

        private readonly FeedbackLib.LockControl _Lock = new FeedbackLib.LockControl();
        private readonly ToolDisabledNotice _DisabledNotice = new ToolDisabledNotice()
        {
            Width = PCSuiteCommons.Commons.FixedToolWidth,
            DisabledText = "This function requires firmware that recognizes the DOutSelect parameter and suitable FPGA version.\nConsult Cynevex."
        };

        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();

        /// <summary>
        /// False until Connect runs, so the gated methods do nothing before the first Connect.
        /// </summary>
        private bool _IsSupported;
        /// <summary>
        /// Set true only when an upload ends and cleared by Disconnect; it decides whether remote
        /// connection changes are acted on.
        /// </summary>
        private bool _IsConnected;

        public Lock()
        {
            InitializeComponent();

            _Lock.DownloadEndedEvent += (sender, args) =>
            {
                EnableConnectedControl(true);
            };

            _Lock.UploadEndedEvent += (sender, args) =>
            {
                // Only a finished upload marks the tool connected; a finished download just
                // re-enables the controls.
                _IsConnected = true;
                EnableConnectedControl(true);
            };

            _Lock.ErrorEvent += (sender, args) =>
            {
                EnableConnectedControl(true);
            };

            TAB_Buttons.AddButton(FeedbackLib.LockControl.ToolStr);
            TAB_Buttons.ClickButton(FeedbackLib.LockControl.ToolStr);

            CC_Main.Content = _Lock;

            // When the remote unit on the current axis changes connection state, the same axis is
            // handed to the lock control again, which disables the controls until the next
            // transfer event.
            StatusesLib.CiInfoHandler.Instance.RemoteUnitConnectionStateChanged += ((port, isConnected) =>
            {
                if (_IsConnected && _Lock.Axis == port)
                {
                    AxisChanged(_Lock.Axis);
                }
            });

            EnableConnectedControl(false); // Blocked when tool loads, then enabled after download ends in Connect
        }

        public void Connect(string axis)
        {            
            // The parameter lookup uses the uppercased name. A non-master unit with FPGA version
            // 3032 fails the check, and one with 3033 passes.
            _IsSupported = SyvaZo.CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey("DOutSelect".ToUpper()) &&
               ((SyvaZo.CommAPIWrapper.IdentityContainer.IsCiMaster) || (!(SyvaZo.CommAPIWrapper.IdentityContainer.FPGAVersion < MinLockFPGA_Ver)));

            if (!_IsSupported)
            {
                // The lock control is not connected on this path, so none of its events fire and
                // the controls stay disabled.
                CC_Main.Content = _DisabledNotice;
                return;
            }

            // Puts the lock control back in case an earlier Connect showed the notice.
            CC_Main.Content = _Lock;
            
            _Lock.Connect(axis);
        }

        public void Disconnect()
        {
            if (!_IsSupported)
            {
                return;
            }

            _IsConnected = false;
            _Lock.Disconnect();
            EnableConnectedControl(false);
        }

        public bool IsCanExitPage()
        {
            // Exit is allowed with no prompt when nothing changed; otherwise it depends on the
            // user's answer.
            return (!IsDataChanged()) || PCSuiteControls.ModalDialogHandler.Instance.Show(FeedbackLib.LockControl.ToolStr, "Are you sure you wish to lose your changes?");
        }

        public bool IsDataChanged()
        {
            return _Lock.IsDataChanged;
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
            if (!_IsSupported)
            {
                return;
            }

            // Controls stay disabled until the lock control raises a download, upload or error
            // event.
            EnableConnectedControl(false);
            _Lock.Axis = axis;
        }

        public void ViewChanged(string newView)
        {
        }

        public void SetGraphicControl(object graphicViewerControl)
        {
            // The cast throws if the object is not a GraphicViewerControl.
            _GraphicViewerControl = (DataRecLib.GraphicViewerControl)graphicViewerControl;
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
                return;
            }

            // This restores whatever SetGraphicControl stored. If SetGraphicControl was never
            // called, the content is null.
            CC_DataRec.Content = _GraphicViewerControl;
        }

        public void ApplyAll()
        {
            if (!_IsSupported)
            {
                return;
            }

            EnableConnectedControl(false);
            _Lock.ApplyAll();
        }

        public void RefreshAll()
        {
            if (!_IsSupported)
            {
                return;
            }

            EnableConnectedControl(false);
            _Lock.RefreshAll();
        }

        public void SetStatusControl(object statusControl)
        {
            StatusContainer.Content = statusControl;            
        }

        public void AppendSnapshotParams(GeneralComms.SnapshotParams p)
        {
            _Lock.AppendSnapshotParams(p);
        }

        private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e)
        {
            RefreshAll();
        }

        private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e)
        {
            ApplyAll();
        }

        private void EnableConnectedControl(bool isEnabled)
        {
            // Invoke runs the change on the UI thread and waits for it, so this method can be
            // called from event handlers on any thread.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
            {
                _Lock.IsEnabled = isEnabled;
                BTN_RefreshAll.IsEnabled = isEnabled;
                BTN_ApplyAll.IsEnabled = isEnabled;
            }));
        }
    }
}
