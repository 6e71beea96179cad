/*
 * Hosts the analog IO editor as a main-tool page. Connection, axis, apply, refresh and snapshot
 * calls are forwarded to the embedded AnalogIO control, while this page sends the save-to-flash
 * request itself. Each long-running action first disables the whole page. The page is enabled
 * again only when AnalogIO reports a download end, upload end or error, or when the save wrapper
 * reports completion or an error. Confirmation dialogs guard unapplied edits before the page is
 * left and before saving to flash.
 */
using System.Windows.Controls;
using System.Windows;

using GeneralServices.Interfaces;
using GeneralServices.Utils;
using GeneralServices;
using SyvaZo.Services;
using PCSuiteControls;
using GeneralComms;
using ConfigurationLib.Analog;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for IO_Analog.xaml
    /// </summary>
    public partial class IO_Analog : UserControl, IMainTool, IApplyOrRefreshData, ISnapshotPage
    {
        /// <summary>
        /// The page starts disabled and stays disabled until one of the end or error events
        /// subscribed here fires.
        /// </summary>
        public IO_Analog()
        {
            InitializeComponent();

            AnalogIO.DownloadEndedEvent += (object sender, SimpleEvent_EventArgs args) =>
            {
                EnableConnectedControl(true);
            };

            AnalogIO.UploadEndedEvent += (object sender, SimpleEvent_EventArgs args) =>
            {
                EnableConnectedControl(true);
            };

            AnalogIO.ErrorEvent += (object sender, SimpleEvent_EventArgs args) =>
            {
                EnableConnectedControl(true);
            };

            // Relays the child control's request to the host's OpenFloatingFuncs callback, if one
            // is set.
            AnalogIO.OpenFloatingFuncs += () =>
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

        public System.Action OpenFloatingFuncs { get; set; }

        public void Connect(string axis)
        {
            AnalogIO.Connect(axis);
        }

        public void Disconnect()
        {
            AnalogIO.Disconnect();
            // The page remains disabled until a later end or error event enables it again.
            EnableConnectedControl(false);
        }

        public bool IsCanExitPage()
        {
            // Leaving is refused only when there are unapplied changes and the dialog returns
            // false. With no changes, no dialog is shown.
            if (IsDataChanged() && !ModalDialogHandler.Instance.Show("Analog IOs", "Are you sure you wish to lose your changes?", default(EDialogTheme), "Yes", "No"))
            {
                return false;
            }
            return true;
        }

        public bool IsDataChanged()
        {
            return AnalogIO.IsDataChanged();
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
            // The page is disabled before the axis is handed to AnalogIO. Enabling it again
            // depends on a later end or error event.
            EnableConnectedControl(false);
            AnalogIO.Axis = axis;
        }

        public void ViewChanged(string newView)
        {
        }

        public void ApplyAll()
        {
            EnableConnectedControl(false);
            AnalogIO.ApplyAll();
        }

        public void RefreshAll()
        {
            EnableConnectedControl(false);
            AnalogIO.RefreshAll();
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            AnalogIO.AppendSnapshotParams(p);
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
            if (IsDataChanged() && !ModalDialogHandler.Instance.Show("Analog IOs", "Some changes were not downloaded to the controller.\nTo save anyway, press OK\nTo cancel press Cancel", default(EDialogTheme), "OK", "Cancel"))
            {
                return;
            }
            EnableConnectedControl(false);
            _SaveSOM.SendMessage($"A", "Save");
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
        /// again.
        /// </summary>
        private readonly APISendWrapper _SaveSOM = new APISendWrapper(true);
    }
}
