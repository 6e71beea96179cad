/*
 * Hosts four parameter handlers (upload, download, copy and revert) and keeps them mutually
 * exclusive. While one runs, the other three are disabled, and exclusive comms access is requested
 * from whoever subscribes to the two actions. The handlers start disabled; Connect enables them
 * and connects them to the chosen axis, and Disconnect disconnects and disables them. Each handler
 * raises a start event and an end event. The start callbacks lock out the other handlers, and the
 * end callbacks, marshalled onto the UI thread, release them. Revert is enabled only when the
 * identity container reports that the unit is not a CI master.
 */
using SyvaZo;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using ParametersLib;
using PCSuiteControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for Manage_Parameters.xaml
    /// </summary>
    public partial class Parameters : System.Windows.Controls.UserControl, IMainTool
    {
        /// <summary>
        /// Raised when any handler starts an operation, so the host can reserve the communication
        /// link; it is paired with ExclusiveCommsAccessRequestEnded.
        /// </summary>
        public Action ExclusiveCommsAccessRequested;
        /// <summary>
        /// Raised inside the dispatcher call when that operation ends; both actions are
        /// null-checked before invoking, so having no subscriber is allowed.
        /// </summary>
        public Action ExclusiveCommsAccessRequestEnded;

        public Parameters()
        {
            InitializeComponent();

            //Disable Handlers 
            UploadHandler.IsEnabled = false;
            DownloadHandler.IsEnabled = false;
            CopyHandler.IsEnabled = false;
            RevertHandler.IsEnabled = false;

            // Each handler's start and end events are wired once here, and the callbacks below do
            // the cross-locking, so a new handler needs its own pair of callbacks and must be
            // added to the enable lists in every other pair.
            DownloadHandler.StartParametersHandlingEvent += StartParametersHandlingDL;
            DownloadHandler.EndParametersHandlingEvent += EndParametersHandlingDL;
            UploadHandler.StartParametersHandlingEvent += StartParametersHandlingUL;
            UploadHandler.EndParametersHandlingEvent += EndParametersHandlingUL;
            CopyHandler.StartParametersHandlingEvent += StartParametersHandlingCopy;
            CopyHandler.EndParametersHandlingEvent += EndParametersHandlingCopy;
            RevertHandler.StartParametersHandlingEvent += StartParametersHandlingReset;
            RevertHandler.EndParametersHandlingEvent += EndParametersHandlingReset;
        }

        #region IMainTool

        /// <summary>
        /// Enables the handlers and connects them to the chosen axis. Revert is connected only for
        /// a non-master unit; for a master, the TBLOCK_NA_Master notice is shown instead.
        /// </summary>
        public void Connect(string axis)
        {
            //Enable Handlers 
            UploadHandler.IsEnabled = true;
            UploadHandler.Connect(axis);

            DownloadHandler.IsEnabled = true;
            DownloadHandler.Connect(axis);

            CopyHandler.IsEnabled = true;
            CopyHandler.Connect(axis);

            if (CommAPIWrapper.Instance.IdentityContainer.IsCiMaster == false)
            {
                TBLOCK_NA_Master.Visibility = Visibility.Collapsed;

                RevertHandler.IsEnabled = true;
                RevertHandler.Connect(axis);
            }
            else
            {
                TBLOCK_NA_Master.Visibility = Visibility.Visible;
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

        /// <summary>
        /// Asks for confirmation only while an operation is running, and the dialog result decides
        /// whether the page may be left.
        /// </summary>
        public bool IsCanExitPage()
        {
            if (IsDataChanged())
            {
                return ModalDialogHandler.Instance.Show(ParametersHandler.ToolNameL, "Are you sure you wish to cancel?", EDialogTheme.Warning, "Yes", "No");
            }

            return true;
        }

        /// <summary>
        /// Here "changed" means that an operation is in progress on any handler, not that edited
        /// values are pending.
        /// </summary>
        public bool IsDataChanged()
        {
            return (UploadHandler.IsInProgress || DownloadHandler.IsInProgress || CopyHandler.IsInProgress || RevertHandler.IsInProgress);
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

        /// <summary>
        /// Only the download handler follows axis changes after Connect; the other handlers keep
        /// the axis that was passed to Connect.
        /// </summary>
        public void AxisChanged(string axis)
        {
            DownloadHandler.Axis = axis;
        }

        public void ViewChanged(string newView) { }

        #endregion

        #region ExclusiveCommsAccessRequested

        /// <summary>
        /// Start callbacks run on whichever thread raises the event and only disable the three
        /// other handlers, leaving the running handler's own state untouched.
        /// </summary>
        private void StartParametersHandlingDL()
        {
            ExclusiveCommsAccessRequested?.Invoke();

            UploadHandler.IsEnabled = false;
            CopyHandler.IsEnabled = false;
            RevertHandler.IsEnabled = false;
        }

        private void EndParametersHandlingDL()
        {
            // Dispatcher.Invoke runs the re-enabling on the UI thread and waits for it, so this
            // works even when the end event is raised off the UI thread.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                ExclusiveCommsAccessRequestEnded?.Invoke();

                UploadHandler.IsEnabled = true;
                CopyHandler.IsEnabled = true;
                // Reset is re-enabled only when the axis is not a master, as in Connect.
                RevertHandler.IsEnabled = CommAPIWrapper.Instance.IdentityContainer.IsCiMaster == false;
            }));
        }

        private void StartParametersHandlingUL()
        {
            ExclusiveCommsAccessRequested?.Invoke();

            DownloadHandler.IsEnabled = false;
            CopyHandler.IsEnabled = false;
            RevertHandler.IsEnabled = false;
        }

        private void EndParametersHandlingUL()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                ExclusiveCommsAccessRequestEnded?.Invoke();

                DownloadHandler.IsEnabled = true;
                CopyHandler.IsEnabled = true;
                RevertHandler.IsEnabled = CommAPIWrapper.Instance.IdentityContainer.IsCiMaster == false;
            }));
        }

        private void StartParametersHandlingCopy()
        {
            ExclusiveCommsAccessRequested?.Invoke();

            UploadHandler.IsEnabled = false;
            DownloadHandler.IsEnabled = false;
            RevertHandler.IsEnabled = false;
        }

        private void EndParametersHandlingCopy()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                ExclusiveCommsAccessRequestEnded?.Invoke();

                UploadHandler.IsEnabled = true;
                DownloadHandler.IsEnabled = true;
                RevertHandler.IsEnabled = CommAPIWrapper.Instance.IdentityContainer.IsCiMaster == false;
            }));
        }

        private void StartParametersHandlingReset()
        {
            ExclusiveCommsAccessRequested?.Invoke();

            UploadHandler.IsEnabled = false;
            DownloadHandler.IsEnabled = false;
            CopyHandler.IsEnabled = false;
        }

        private void EndParametersHandlingReset()
        {
            // Revert is not re-enabled here because it was the running handler and its own start
            // callback never disabled it.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                ExclusiveCommsAccessRequestEnded?.Invoke();

                UploadHandler.IsEnabled = true;
                DownloadHandler.IsEnabled = true;
                CopyHandler.IsEnabled = true;
            }));
        }

        #endregion

    }
}
