/*
 * Hosts four parameter panels (upload, download, copy and reset) for the connected axis and lets
 * only one of them run at a time. When a panel raises its start event,
 * ExclusiveCommsAccessRequested fires and the other three panels are disabled. When it raises its
 * end event, the handler is marshalled onto the UI thread, ExclusiveCommsAccessRequestEnded fires
 * and the other three are enabled again. The constructor leaves every panel disabled, so Connect
 * must run before any of them can be used, and Disconnect returns them to that state.
 */
using SyvaZo;
using GeneralServices.Interfaces;
using QualaTix;
using ParametersLib;
using PCSuiteCommons;
using PCSuiteControls;
using System;
using System.Windows.Controls;

namespace PCSuite
{
    public partial class Parameters : StyledUserControl, IMainTool
    {

        /// <summary>
        /// Raised at the start of every operation, before the other panels are disabled; it is
        /// null-checked, so having no subscriber is allowed.
        /// </summary>
        public Action ExclusiveCommsAccessRequested;

        /// <summary>
        /// Raised when an operation ends, always from inside a Dispatcher.Invoke call on the UI
        /// thread.
        /// </summary>
        public Action ExclusiveCommsAccessRequestEnded;

        public Parameters()
        {
            // The named panels exist only after InitializeComponent, so the handlers can be
            // attached only after this call.
            InitializeComponent();

            DownloadHandler.IsEnabled = false;
            DownloadHandler.StartParametersHandlingEvent += StartParametersHandlingDL;
            DownloadHandler.EndParametersHandlingEvent += EndParametersHandlingDL;

            UploadHandler.IsEnabled = false;
            UploadHandler.StartParametersHandlingEvent += StartParametersHandlingUL;
            UploadHandler.EndParametersHandlingEvent += EndParametersHandlingUL;

            CopyHandler.IsEnabled = false;
            CopyHandler.StartParametersHandlingEvent += StartParametersHandlingCopy;
            CopyHandler.EndParametersHandlingEvent += EndParametersHandlingCopy;

            RevertHandler.IsEnabled = false;
            RevertHandler.StartParametersHandlingEvent += StartParametersHandlingReset;
            RevertHandler.EndParametersHandlingEvent += EndParametersHandlingReset;
        }

        public void Connect(string axis)
        {
            UploadHandler.IsEnabled = true;
            UploadHandler.Connect(axis);
            DownloadHandler.IsEnabled = true;
            DownloadHandler.Connect(axis);
            CopyHandler.IsEnabled = true;
            CopyHandler.Connect(axis);

            // The reset panel is enabled and connected only when the device is not a CI master;
            // otherwise it stays disabled and the notice is shown in its place.
            if(!CommAPIWrapper.Instance.IdentityContainer.IsCiMaster)
            {
                TBLOCK_NA_Master.Visibility = System.Windows.Visibility.Collapsed;
                RevertHandler.IsEnabled = true;
                RevertHandler.Connect(axis);
            }
            else
            {
                TBLOCK_NA_Master.Visibility = System.Windows.Visibility.Visible;
            }
        }

        public void Disconnect()
        {
            UploadHandler.Disconnect();
            UploadHandler.IsEnabled = false;
            DownloadHandler.Disconnect();
            DownloadHandler.IsEnabled = false;
            CopyHandler.Disconnect();
            CopyHandler.IsEnabled = false;
            RevertHandler.Disconnect();
            RevertHandler.IsEnabled = false;
        }

        public bool IsCanExitPage()
        {
            if (!this.IsDataChanged())
            {
                return true;
            }

            // Returns the user's answer, so choosing No keeps the page open while an operation is
            // still running.
            return ModalDialogHandler.Instance.Show(ParametersHandler.ToolNameL, Local.Confirm_Cancel, EDialogTheme.Yellow, Local.Yes, Local.No);
        }

        public bool IsDataChanged()
        {
            // True only while some panel reports an operation in progress; a finished operation
            // does not count as changed data.
            return UploadHandler.IsInProgress || DownloadHandler.IsInProgress || CopyHandler.IsInProgress || RevertHandler.IsInProgress;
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
            return false;
        }

        /// <summary>
        /// Only the download panel takes the new axis; the other panels keep the axis that was
        /// passed to Connect.
        /// </summary>
        public void AxisChanged(string axis)
        {
            DownloadHandler.Axis = axis;
        }

        public void ViewChanged(string newView)
        {
        }

        /// <summary>
        /// Start handlers make no dispatcher call, so the IsEnabled changes run on whatever thread
        /// raises the start event.
        /// </summary>
        private void StartParametersHandlingDL()
        {
            ExclusiveCommsAccessRequested?.Invoke();

            this.UploadHandler.IsEnabled = false;
            this.CopyHandler.IsEnabled = false;
            this.RevertHandler.IsEnabled = false;
        }

        private void EndParametersHandlingDL()
        {
            // Dispatcher.Invoke blocks the raising thread until the UI thread has run the lambda,
            // so the end event can safely come from a worker thread.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                ExclusiveCommsAccessRequestEnded?.Invoke();

                this.UploadHandler.IsEnabled = true;
                this.CopyHandler.IsEnabled = true;
                this.RevertHandler.IsEnabled = !CommAPIWrapper.Instance.IdentityContainer.IsCiMaster;
            }));
        }

        /// <summary>
        /// Upload start: requests exclusive access, then locks out download, copy and reset.
        /// </summary>
        private void StartParametersHandlingUL()
        {
            ExclusiveCommsAccessRequested?.Invoke();

            this.DownloadHandler.IsEnabled = false;
            this.CopyHandler.IsEnabled = false;
            this.RevertHandler.IsEnabled = false;
        }

        private void EndParametersHandlingUL()
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                ExclusiveCommsAccessRequestEnded?.Invoke();

                this.DownloadHandler.IsEnabled = true;
                this.CopyHandler.IsEnabled = true;
                this.RevertHandler.IsEnabled = !CommAPIWrapper.Instance.IdentityContainer.IsCiMaster;
            }));
        }

        /// <summary>
        /// Copy start: requests exclusive access, then locks out upload, download and reset.
        /// </summary>
        private void StartParametersHandlingCopy()
        {
            ExclusiveCommsAccessRequested?.Invoke();

            this.UploadHandler.IsEnabled = false;
            this.DownloadHandler.IsEnabled = false;
            this.RevertHandler.IsEnabled = false;
        }

        private void EndParametersHandlingCopy()
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                ExclusiveCommsAccessRequestEnded?.Invoke();
                this.UploadHandler.IsEnabled = true;
                this.DownloadHandler.IsEnabled = true;
                this.RevertHandler.IsEnabled = !CommAPIWrapper.Instance.IdentityContainer.IsCiMaster;
            }));
        }

        /// <summary>
        /// Reset start: requests exclusive access, then locks out upload, download and copy.
        /// </summary>
        private void StartParametersHandlingReset()
        {
            ExclusiveCommsAccessRequested?.Invoke();

            this.UploadHandler.IsEnabled = false;
            this.DownloadHandler.IsEnabled = false;
            this.CopyHandler.IsEnabled = false;
        }

        private void EndParametersHandlingReset()
        {
            // Follows the same order as the other end handlers: exclusive access is released
            // first, then upload, download and copy are enabled again.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                ExclusiveCommsAccessRequestEnded?.Invoke();

                this.UploadHandler.IsEnabled = true;
                this.DownloadHandler.IsEnabled = true;
                this.CopyHandler.IsEnabled = true;
            }));

        }
    }
}
