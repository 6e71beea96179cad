/*
 * Hosts the lock feature page: one tab with the lock control, a status area, Refresh All and Apply
 * All buttons, and a data recording area. Connect checks whether the controller supports the
 * feature. If it does not, a disabled notice replaces the lock, and the _IsSupported flag turns
 * the later calls into no-ops. Apply, refresh and axis changes disable the controls until the lock
 * raises a download, upload or error event; that event re-enables them and marks the page
 * connected. After that, the page follows remote unit connection changes on its own axis by
 * reloading the lock.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Diagnostics.CodeAnalysis;
using PCSuiteControls;
using PCSuiteCommons;
using SyvaZo.Services;
using SyvaZo;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using StatusesLib;
using DataRecLib;
using QualaTix;

using Ctrl = FeedbackLib.LockControl;
using Uri = System.Uri;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for feedback_lock.xaml
    /// </summary>
    public partial class Lock : StyledUserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage, ICiRemoteUnitAware
    {
        // Ctrls
        private readonly Ctrl _Lock = new Ctrl();
        /// <summary>
        /// Shown in place of the lock control when Connect finds the feature unsupported; its text
        /// is formatted once, at construction.
        /// </summary>
        private readonly ToolDisabledNotice _DisabledNotice = new ToolDisabledNotice { Width = Commons.FixedToolWidth, DisabledText = Local.Format(Local.Feedback_Event_ToolDisabledNotice, VersionProvider.CompanyStr) };
        /// <summary>
        /// Placeholder put in the data recording area while the shared graphic viewer is in use
        /// elsewhere.
        /// </summary>
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();
        private GraphicViewerControl _GraphicViewerControl;

        // Misc
        private const int MinLockFPGA_Ver = 3033;
        /// <summary>
        /// _IsSupported is recomputed on every Connect and gates all later calls; _IsConnected
        /// becomes true only after a lock operation finishes and false again on Disconnect.
        /// </summary>
        private bool _IsSupported, _IsConnected;

        // Ctor
        public Lock()
        {
            InitializeComponent();
            // Lock
            _Lock.DownloadEndedEvent += OperationComplete;
            _Lock.UploadEndedEvent += OperationComplete;
            _Lock.ErrorEvent += OperationComplete;
            TAB_Buttons.AddButton(Ctrl.ToolStr, Local.Tab_Lock);
            // There is only one tab, so it is selected at once.
            TAB_Buttons.ClickButton(Ctrl.ToolStr);
            CC_Main.Content = _Lock;
            // Other
            EnableConnectedControl(false);
        }

        // IMainTool
        public void Connect(string axis)
        {
            // Check if supported
            _IsSupported = CommAPIWrapper.MessagesContainer.Contains("DOutSelect") && (CommAPIWrapper.IdentityContainer.IsCiMaster || CommAPIWrapper.Versions.FPGAVersion >= MinLockFPGA_Ver);
            // Support needs the DOutSelect message plus either an IsCiMaster identity or an FPGA
            // version of at least MinLockFPGA_Ver. When unsupported, the notice is shown and no
            // listener is registered, which is why Disconnect must skip unregistering.
            if (!_IsSupported) { CC_Main.Content = _DisabledNotice; return; }
            // Register axis
            CiInfoHandler.Instance.RegisterRemoteUnitListener(this);
            // Lock
            CC_Main.Content = _Lock;
            // Controls stay disabled, from the constructor or an earlier Disconnect, until the
            // lock reports back through OperationComplete.
            _Lock.Connect(axis);
        }
        public void Disconnect()
        {
            // Mirrors Connect: an unsupported page registered no listener and never connected the
            // lock.
            if (!_IsSupported) return;
            // Unregister axis
            CiInfoHandler.Instance.UnregisterRemoteUnitListener(this);
            // Other
            _IsConnected = false;
            _Lock.Disconnect();
            EnableConnectedControl(false);
        }
        /// <summary>
        /// With unapplied changes, the user's answer in the confirmation dialog decides whether the
        /// page may be left.
        /// </summary>
        public bool IsCanExitPage() => !IsDataChanged() || ModalDialogHandler.Instance.Show(Ctrl.ToolStr, CommonStrings.LooseChanges, EDialogTheme.Normal, Local.Yes, Local.No);
        public bool IsDataChanged() => _Lock.IsDataChanged;
        public bool IsAllowedConnected() => true;
        public bool DoShowCommunicationCombo() => true;
        public bool DoShowGeneralButtons() => true;
        public bool DoShowAxisCombo() => true;
        public void AxisChanged(string axis)
        {
            if (!_IsSupported) return;
            // Disabled until the lock finishes reloading for the new axis.
            EnableConnectedControl(false);
            _Lock.Axis = axis;
        }
        public void ViewChanged(string newView) { }
        public void SetGraphicControl(object graphicViewerControl)
        {
            // The cast throws on any other type; the viewer is kept so ForfeitGraphicControl can
            // put it back later.
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }
        public bool IsGraphicControlEnabledInCurrentView() => true;
        public void ForfeitGraphicControl(bool doForfeit)
        {
            // If SetGraphicControl has not been called yet, restoring puts null content back.
            if (doForfeit) CC_DataRec.Content = _FloatingDataRecUsed;
            else CC_DataRec.Content = _GraphicViewerControl;
        }

        // IApplyOrRefreshData
        public void ApplyAll()
        {
            if (!_IsSupported) return;
            // The controls return only when the lock reports completion or an error.
            EnableConnectedControl(false);
            _Lock.ApplyAll();
        }
        public void RefreshAll()
        {
            if (!_IsSupported) return;
            EnableConnectedControl(false);
            _Lock.RefreshAll();
        }

        #region IPageWithStatus
        public void SetStatusControl(object statusControl) => StatusContainer.Content = statusControl;
        #endregion

        #region ISnapshotPage
        public void AppendSnapshotParams(SnapshotParams p) => _Lock.AppendSnapshotParams(p);
        #endregion

        #region ICiRemoteUnitAware
        /// <summary>
        /// Reloads through AxisChanged only after an operation has completed and only when the
        /// changed port is this page's axis; the isConnected value itself is not used.
        /// </summary>
        public void OnRemoteUnitConnectionChanged(string port, bool isConnected)
        {
            // Refresh if connected
            if (_IsConnected && _Lock.Axis == port) AxisChanged(_Lock.Axis);
        }
        #endregion

        // Private
        private void OperationComplete(object sender, SimpleEvent_EventArgs e)
        {
            // Any finished operation, even a failed one, counts as connected, so remote unit
            // changes are followed from then on.
            _IsConnected = true;
            EnableConnectedControl(true);
        }
        private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e) => RefreshAll();
        private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e) => ApplyAll();
        /// <summary>
        /// Dispatcher.Invoke marshals the change to the UI thread, so this can be called from the
        /// lock's event handlers whatever thread raises them.
        /// </summary>
        private void EnableConnectedControl(bool isEnabled) => Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
        {
            _Lock.IsEnabled = isEnabled;
            BTN_RefreshAll.IsEnabled = isEnabled;
            BTN_ApplyAll.IsEnabled = isEnabled;
        }));
    }
}
