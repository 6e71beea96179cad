/*
 * Shows a running user program's statuses above its snapshot data in a floating window, or a
 * not-supported notice when the connected controller lacks the needed support. The statuses
 * control feeds the snapshot control through events: its snapshot button opens the snapshot, and a
 * thread change retargets it. Connect picks the content and connects both controls, and Disconnect
 * releases them. Closing only hides the window unless ForceClose ran first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GeneralServices;
using GeneralServices.Interfaces;
using IdeLib;
using IdeLib.UPSnapshot;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;

namespace PCSuite.FloatingTools
{
    /// <summary>
    /// Interaction logic for FloatingStatusesUP.xaml
    /// </summary>
    public partial class FloatingStatusesUP: IFloatingWindow, IModalDlgOwnerWnd
    {
        #region Constants

        public const string WindowStr = "FloatingStatusesUP";

        #endregion  Constants

        #region Vars

        private bool _IsNewIde;
        private readonly ToolDisabledNotice _NotSupported;
        private readonly IDEStatuses _NewStatuses;
        private readonly UPSnapshotControl _UPSnapshotControl;

        #endregion  Vars

        #region Props

        public Thickness ModalDialogMargin => WindowPositionHelper.MarginScope(WindowState);
        public string WindowTitle => WindowStr;

        private string _Axis;
        public bool NotForSingleAxis => false;
        /// <summary>
        /// The statuses control gets the axis only when supported; the snapshot control always gets
        /// it.
        /// </summary>
        public string Axis { get { return _Axis; } set { _Axis = value; if (_IsNewIde) _NewStatuses.Axis = value; _UPSnapshotControl.Axis = value;} }
        #endregion Props

        #region Ctor

        public FloatingStatusesUP()
        {
            // All three controls are created once and live as long as the window; Connect only
            // chooses which are shown.
            _NotSupported = new ToolDisabledNotice { DisabledText = Local.OldFWNotSupported };
            _NewStatuses = new IDEStatuses { IsStatusView = true, InDebugSession = true };
            _UPSnapshotControl = new UPSnapshotControl();

            InitializeComponent();

            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, GetVisualChild(0));

            // Stays disabled until Connect actually connects.
            IsEnabled = false;
            _NewStatuses.ShowSnapshotBtnPressed += _UPSnapshotControl.OnShowSnapshotBtnPressed;
            _NewStatuses.ThreadChanged += thread => _UPSnapshotControl.TargetThreadNum = thread;
        }

        #endregion Ctor


        #region Interaction

        private bool _IsConnected;
        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            // Support is judged by whether the controller's message container holds a ProgHeap
            // message. It is checked again on every call, so the content follows the current
            // controller.
            _IsNewIde = SyvaZo.CommAPIWrapper.MessagesContainer.Contains("ProgHeap");

            if (_IsNewIde)
            {
                CC_Statuses.Content = _NewStatuses;
                CC_Snapshot.Content = _UPSnapshotControl;
            }
            else
            {
                CC_Statuses.Content = _NotSupported;
            }
            Title = Local.Format(Local.FloatingWindow_UserProgramStatusesTitle, connectionName);

            if (connectOnlyIfVisible && Visibility != Visibility.Visible)
                return;

            // Without support nothing is connected and the window stays disabled, showing only the
            // notice.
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

            // Both controls were connected together, so both are released together.
            _NewStatuses.Disconnect();
            _UPSnapshotControl.Disconnect();
            _IsConnected = false;
            IsEnabled = false;
        }

        private bool _RealClose;
        /// <summary>
        /// Saves position and on-top state and sets _RealClose so FloatingWindow_OnClosing lets
        /// this close through instead of hiding.
        /// </summary>
        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingStatusesUP_IsOnTop", CHECKB_OnTop.IsChecked.GetValueOrDefault().ToString());
            _RealClose = true;
            Close();
        }
        #endregion Interaction

        #region Events

        private void FloatingWindow_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_IsConnected)
                Disconnect();

            if (_RealClose)
                return;

            // Other closes are cancelled and the window hidden, keeping the instance for a later
            // Connect.
            e.Cancel = true;
            Hide();
        }

        internal void NavigateToDataTab()
        {
            // Takes the same path as the statuses control's snapshot button.
            _UPSnapshotControl.OnShowSnapshotBtnPressed();
        }
        #endregion Events
    }
}
