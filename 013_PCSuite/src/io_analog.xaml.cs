/*
 * Hosts the analog I/O configuration page. It forwards connect, axis, apply, refresh and snapshot
 * calls to the AnalogIOs control and adds a save-to-flash button. Every operation disables the
 * whole page first. The page comes back only when the control reports a download, upload or error,
 * or when the save request ends or fails, so each action relies on one of those events following
 * it.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using SyvaZo.Services;
using ConfigurationLib.Analog;
using PCSuiteCommons;
using GeneralServices;
using GeneralServices.Interfaces;
using GeneralComms;
using PCSuiteControls;
using QualaTix;

namespace PCSuite
{
    public partial class IO_Analog : StyledUserControl, IMainTool, IApplyOrRefreshData, ISnapshotPage
    {
        /// <summary>
        /// Assigned by the host; the control's request to open floating functions is passed on, and
        /// nothing happens while this is null.
        /// </summary>
        public Action OpenFloatingFuncs { get; set; }

        private readonly APISendWrapper _SaveSOM = new APISendWrapper(true);

        public IO_Analog()
        {
            InitializeComponent();
            // Analog IOs
            AnalogIO.DownloadEndedEvent += (sender, args) => EnableConnectedControl(true);
            AnalogIO.UploadEndedEvent += (sender, args) => EnableConnectedControl(true);
            AnalogIO.ErrorEvent += (sender, args) => EnableConnectedControl(true);
            AnalogIO.OpenFloatingFuncs += () => OpenFloatingFuncs?.Invoke();

            // Save
            _SaveSOM.ErrorEvent += (sender, args) => EnableConnectedControl(true);
            // The save request re-enables the page whether it ends normally or with an error.
            _SaveSOM.ServiceEndedEvent += (sender, args) => EnableConnectedControl(true);

            // The page stays disabled until one of the events above fires.
            EnableConnectedControl(false);
        }

        #region IMainTool
        public void Connect(string axis) => AnalogIO.Connect(axis);
        public void Disconnect()
        {
            AnalogIO.Disconnect();
            EnableConnectedControl(false);
        }
        /// <summary>
        /// With unapplied changes, the user's answer in the confirmation dialog decides whether the
        /// page may be left.
        /// </summary>
        public bool IsCanExitPage() => !IsDataChanged() || ModalDialogHandler.Instance.Show("Analog IOs", CommonStrings.LooseChanges, EDialogTheme.Normal, Local.Yes, Local.No);
        public bool IsDataChanged() => AnalogIO.IsDataChanged();
        public bool IsAllowedConnected() => true;
        public bool DoShowCommunicationCombo() => true;
        public bool DoShowGeneralButtons() => true;
        public bool DoShowAxisCombo() => true;
        public void AxisChanged(string axis)
        {
            // Disabled until the control finishes reloading for the new axis.
            EnableConnectedControl(false);
            AnalogIO.Axis = axis;
        }
        public void ViewChanged(string newView) { }
        #endregion

        #region IApplyOrRefreshData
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
        #endregion

        #region ISnapshotPage
        public void AppendSnapshotParams(SnapshotParams p) => AnalogIO.AppendSnapshotParams(p);
        #endregion

        private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e) => RefreshAll();
        private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e) => ApplyAll();
        private void BTN_SaveToFlash_Click(object sender, RoutedEventArgs e)
        {
            // With unapplied changes the user is warned first; declining returns before anything
            // is disabled or sent.
            if (IsDataChanged() && !ModalDialogHandler.Instance.Show("Analog IOs", CommonStrings.NotSavedToFlash, EDialogTheme.Normal, Local.OK, Local.Cancel))
                return;
            EnableConnectedControl(false);
            // The page stays disabled until _SaveSOM raises its ended or error event.
            _SaveSOM.SendMessage("A", "Save");
        }

        private void EnableConnectedControl(bool isEnabled)
        {
            // Disables the whole user control, buttons included, on the UI thread, so this is
            // callable from event handlers raised on any thread.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = isEnabled;
            }));
        }
    }
}
