/*
 * Hosts the discrete IO editor as a main-tool page. Connection, axis, sub-tab, apply, refresh and
 * snapshot calls are forwarded to the embedded CTRL_Discrete control, and save-to-flash goes
 * through the page's own send wrapper. Every action that talks to the controller disables the
 * whole page first. The handlers wired in the constructor enable it again when CTRL_Discrete
 * reports a download end, upload end or error, or when the save wrapper reports completion or an
 * error. Dialogs titled with the control's ToolStr guard unapplied edits on page exit and on save.
 */
using System.Windows.Controls;

using GeneralServices.Interfaces;
using GeneralServices.Utils;
using GeneralServices;
using SyvaZo.Services;
using PCSuiteControls;
using System.Windows;
using ConfigurationLib.Discrete;
using GeneralComms;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for IO_Discrete.xaml
    /// </summary>
    public partial class IO_Discrete : UserControl, IMainTool, IApplyOrRefreshData, ISnapshotPage
    {
        /// <summary>
        /// The page starts disabled and stays disabled until one of the end or error events
        /// subscribed here fires.
        /// </summary>
        public IO_Discrete()
        {
            InitializeComponent();

            CTRL_Discrete.DownloadEndedEvent += (object sender, SimpleEvent_EventArgs args) =>
            {
                EnableConnectedControl(true);
            };

            CTRL_Discrete.UploadEndedEvent += (object sender, SimpleEvent_EventArgs args) =>
            {
                EnableConnectedControl(true);
            };

            CTRL_Discrete.ErrorEvent += (object sender, SimpleEvent_EventArgs args) =>
            {
                EnableConnectedControl(true);
            };

            // Relays the child control's request to the host's OpenFloatingFuncs callback, if one
            // is set.
            CTRL_Discrete.OpenFloatingFuncs += () =>
            {
                OpenFloatingFuncs?.Invoke();
            };

            _SaveSOM.ErrorEvent += (object sender, SimpleEvent_EventArgs args) =>
            {
                EnableConnectedControl(true);
            };

            _SaveSOM.ServiceEndedEvent += (object sender, SyvaZoEventArgs args) =>
            {
                EnableConnectedControl(true);
            };

            EnableConnectedControl(false);
        }

        // Allow entering the tool with a specific tab opened
        public void SetSubTool(string subTool)
        {
            CTRL_Discrete.SetSubTool(subTool);
        }

        public System.Action OpenFloatingFuncs { get; set; }

        public void Connect(string axis)
        {
            CTRL_Discrete.Connect(axis);
        }

        public void Disconnect()
        {
            CTRL_Discrete.Disconnect();
            // After disconnecting, the page stays disabled until a later end or error event
            // enables it.
            EnableConnectedControl(false);
        }

        public bool IsCanExitPage()
        {
            // Leaving is refused only when there are unapplied changes and the dialog returns
            // false. With no changes, no dialog appears.
            if (IsDataChanged() && !ModalDialogHandler.Instance.Show(CTRL_Discrete.ToolStr, "Are you sure you wish to lose your changes?", default(EDialogTheme), "Yes", "No"))
            {
                return false;
            }
            return true;
        }

        public bool IsDataChanged()
        {
            return CTRL_Discrete.IsDataChanged();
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
            // The page is disabled before the axis is handed to CTRL_Discrete. Enabling it again
            // depends on a later end or error event from that control.
            EnableConnectedControl(false);
            CTRL_Discrete.Axis = axis;
        }

        public void ViewChanged(string newView)
        {
        }

        public void ApplyAll()
        {
            // ApplyAll and RefreshAll share one pattern: the page is disabled before the child
            // starts, and only a later end or error event enables it again.
            EnableConnectedControl(false);
            CTRL_Discrete.ApplyAll();
        }

        public void RefreshAll()
        {
            EnableConnectedControl(false);
            CTRL_Discrete.RefreshAll();
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            CTRL_Discrete.AppendSnapshotParams(p);
        }

        private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e)
        {
            RefreshAll();
        }

        private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e)
        {
            ApplyAll();
        }

        private void BTN_SaveToFlash_Click(object sender, RoutedEventArgs e)
        {
            // With no pending changes the save is sent without asking. Otherwise, a false dialog
            // result returns before anything is disabled or sent.
            if (IsDataChanged() && !ModalDialogHandler.Instance.Show(CTRL_Discrete.ToolStr, "Some changes were not downloaded to the controller.\nTo save anyway, press OK\nTo cancel press Cancel", default(EDialogTheme), "OK", "Cancel"))
            {
                return;
            }
            EnableConnectedControl(false);
            _SaveSOM.SendMessage($"A", $"Save");
        }

        private void EnableConnectedControl(bool isEnabled)
        {
            // Dispatcher.Invoke runs the change synchronously on the UI thread, so the event
            // handlers can call this whichever thread raises their events.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
            {
                this.IsEnabled = isEnabled;
            }));
        }

        /// <summary>
        /// One wrapper per page. Both its error event and its service-ended event enable the page
        /// again after a save.
        /// </summary>
        private readonly APISendWrapper _SaveSOM = new APISendWrapper(true);
    }
}
