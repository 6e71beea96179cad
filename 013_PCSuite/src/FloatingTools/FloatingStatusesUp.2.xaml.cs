/*
 * A floating window that shows user program statuses through IDEStatuses next to a
 * UPSnapshotControl, or a "not supported" notice for old firmware. Support is decided in each
 * Connect by checking whether the "progheap" mnemonic is known, and it also determines which
 * controls the content hosts receive. The statuses control forwards its snapshot button and thread
 * selection to the snapshot control. Closing always disconnects; a user close then hides the
 * window, while ForceClose closes it.
 */
using System.Windows;
using GeneralServices;
using GeneralServices.Interfaces;
using IdeLib;
using IdeLib.UPSnapshot;
using PCSuiteControls;
using SyvaZo;
using System;
using System.ComponentModel;

namespace PCSuite.FloatingTools
{
    public partial class FloatingStatusesUP : Window, IFloatingWindow
    {
        public const string WindowStr = "FloatingStatusesUP";
        public string WindowTitle { get { return WindowStr; } }
        public bool NotForSingleAxis { get { return false; } }

        private string _Axis;
        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                // The statuses control only gets the axis when the firmware is supported, but the
                // snapshot control always does.
                if (_IsNewIde)
                    _NewStatuses.Axis = value;

                _UPSnapshotControl.Axis = value;
            }
        }

        private readonly ToolDisabledNotice _NotSupported;
        private readonly IDEStatuses _NewStatuses;
        private readonly UPSnapshotControl _UPSnapshotControl;
        private bool _IsConnected;
        private bool _RealClose;
        private bool _IsNewIde;

        public FloatingStatusesUP()
        {
            _NotSupported = new ToolDisabledNotice() { DisabledText = "Old FW, not supported" };
            _NewStatuses = new IDEStatuses() { IsStatusView = true, InDebugSession = true };
            _UPSnapshotControl = new UPSnapshotControl();
            InitializeComponent();

            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, GetVisualChild(0));
            IsEnabled = false;
            // Snapshot button presses and thread changes in the statuses view are forwarded to the
            // snapshot control.
            _NewStatuses.ShowSnapshotBtnPressed += _UPSnapshotControl.OnShowSnapshotBtnPressed;
            _NewStatuses.ThreadChanged += thread => _UPSnapshotControl.TargetThreadNum = thread;
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            // Re-evaluated on every Connect, even when already connected.
            _IsNewIde = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("progheap");

            if (_IsNewIde)
            {
                CC_Statuses.Content = _NewStatuses;
                CC_Snapshot.Content = _UPSnapshotControl;
            }
            else
            {
                // The snapshot host keeps whatever content it had before.
                CC_Statuses.Content = _NotSupported;
            }

            Title = "Floating Window - User Program Statuses and Run" + connectionName;

            if (connectOnlyIfVisible && Visibility != Visibility.Visible)
                return;

            // On unsupported firmware nothing is connected and the window stays disabled.
            if (_IsConnected || !_IsNewIde)
                return;

            _NewStatuses.Connect(axis);
            _UPSnapshotControl.Connect(axis);

            _IsConnected = true;
            IsEnabled = true;
        }

        public void Disconnect()
        {
            if (!_IsConnected)
                return;

            _NewStatuses.Disconnect();
            _UPSnapshotControl.Disconnect();

            _IsConnected = false;
            IsEnabled = false;
        }

        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingStatusesUP_IsOnTop", (CHECKB_OnTop.IsChecked == true).ToString());
            _RealClose = true;
            Close();
        }

        private void FloatingWindow_OnClosing(object sender, CancelEventArgs e)
        {
            // Unlike the other floating windows, a close that only hides still disconnects, so
            // Connect must run again after reopening.
            if (_IsConnected)
                Disconnect();

            if (_RealClose)
                return;

            e.Cancel = true;
            Hide();
        }

        internal void NavigateToDataTab()
        {
            // Has the same effect as pressing the snapshot button in the statuses view.
            _UPSnapshotControl.OnShowSnapshotBtnPressed();
        }
    }
}
