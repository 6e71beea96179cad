/*
 * Hosts one discrete I/O editor control and disables the whole page while a transfer runs. Apply,
 * refresh, an axis change and save to flash each turn the page off. The control's download-ended,
 * upload-ended or error events, or the save service's ended or error events, turn it back on.
 * Connection, sub-tool, snapshot and change-tracking calls pass straight through to the control.
 * Before the page is left or flash is written with unsaved edits, a modal dialog asks the user to
 * confirm.
 */
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;

using SyvaZo.Services;

using PCSuiteCommons;
using PCSuiteControls;

using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;

using QualaTix;

namespace PCSuite
{
    public partial class IO_Discrete : StyledUserControl, IMainTool, IApplyOrRefreshData, ISnapshotPage
    {
        public System.Action OpenFloatingFuncs { get; set; }

        /// <summary>
        /// Used only for the save-to-flash message; its ended and error events are the only way a
        /// save re-enables the page.
        /// </summary>
        private readonly APISendWrapper _SaveSOM = new APISendWrapper(true);

        public IO_Discrete()
        {
            InitializeComponent();

            CTRL_Discrete.DownloadEndedEvent += (sender, args) => EnableConnectedControl(true);
            CTRL_Discrete.UploadEndedEvent += (sender, args) => EnableConnectedControl(true);
            CTRL_Discrete.ErrorEvent += (sender, args) => EnableConnectedControl(true);
            CTRL_Discrete.OpenFloatingFuncs += () => OpenFloatingFuncs?.Invoke();

            _SaveSOM.ErrorEvent += (sender, args) => EnableConnectedControl(true);
            _SaveSOM.ServiceEndedEvent += (sender, args) => EnableConnectedControl(true);

            // The page starts disabled, and connecting does not enable it. It stays off until the
            // control or the save service raises an ended or error event.
            EnableConnectedControl(false);
        }

        public void SetSubTool(string subTool)
        {
            CTRL_Discrete.SetSubTool(subTool);
        }

        public void Connect(string axis)
        {
            CTRL_Discrete.Connect(axis);
        }

        public void Disconnect()
        {
            CTRL_Discrete.Disconnect();
            EnableConnectedControl(false);
        }

        public bool IsCanExitPage()
        {
            // Returns true without a prompt when nothing has changed; otherwise the dialog's
            // result decides whether the page may be left.
            return !IsDataChanged() ||
                ModalDialogHandler.Instance.Show(CTRL_Discrete.ToolStr, CommonStrings.LooseChanges, EDialogTheme.BlackRed, Local.Yes, Local.No);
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
            // The page is disabled before the axis is switched and comes back only on the
            // control's next ended or error event.
            EnableConnectedControl(false);
            CTRL_Discrete.Axis = axis;
        }

        public void ViewChanged(string newView)
        {

        }

        public void ApplyAll()
        {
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
            // The warning shows only when edits are pending. Cancelling returns before the page is
            // disabled, so no save message is sent.
            if (IsDataChanged() && !ModalDialogHandler.Instance.Show(CTRL_Discrete.ToolStr, CommonStrings.NotSavedToFlash, EDialogTheme.BlackRed, Local.OK, Local.Cancel))
            {
                return;
            }

            EnableConnectedControl(false);
            _SaveSOM.SendMessage("A", "Save");
        }

        private void EnableConnectedControl(bool isEnabled)
        {
            // Runs the change synchronously on the page's UI thread, so the event handlers can
            // call this from whatever thread raises their events.
            Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(() =>
            {
                IsEnabled = isEnabled;
            }));
        }
    }
}
