/*
 * Drives point-to-point and jog moves for one axis through the embedded AxisMotions control, and
 * keeps the window disabled while a refresh or apply is in flight. Connect wires the status
 * control, the axis combo box and the motion control to an axis. Apply and Refresh set the busy
 * flag, and DoneAndEnable clears it when the motion control reports an upload, a download or an
 * error. Deactivation covers the controls with a notice that DoneAndEnable, or the return from
 * the jerk dialog, removes. Closing hides the window until ForceClose.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib;
using MotionLib.MultiAxes;
using QualaTix;
using PCSuiteCommons;

namespace PCSuite.FloatingTools
{
    /// <summary>
    /// Interaction logic for FloatingMotions.xaml
    /// </summary>
    public partial class FloatingMotions : StyledWindow, IFloatingWindow
    {
        public const string WindowStr = "FloatingMotions";

        #region vars

        private string _Axis;
        private bool _IsConnected;
        /// <summary>
        /// Set while an apply or refresh is outstanding; cleared by DoneAndEnable or by Connect.
        /// </summary>
        private bool _DoingStuff;
        /// <summary>
        /// Lets the Closing handler allow a real close; set only by ForceClose.
        /// </summary>
        private bool _RealClose;
        /// <summary>
        /// Set while the jerk dialog is open, so the activation it hands back does not refresh.
        /// </summary>
        private bool _HandlingJerk;

        private readonly FloatingAxis _FloatingAxis;

        #endregion

        #region properties

        public string WindowTitle => WindowStr;

        public bool NotForSingleAxis => false;

        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                // translate from pcsuite.axis to the axis we need
                _FloatingAxis.PCSuiteAxisChanged(value);
            }
        }

        /// <summary>
        /// Apply and Refresh both pass through this gate, so a second Enter or click while a
        /// request is pending is dropped, and so is any request while disconnected.
        /// </summary>
        private bool CanOperate => _IsConnected && !_DoingStuff;
        #endregion

        public FloatingMotions()
        {
            InitializeComponent();
            IsEnabled = false;
            // The TextBlock and Label are created here and placed in no visual tree, so CBOX_Axis
            // is the only control from this window given to FloatingAxis, together with
            // SetAxisToControls as a delegate.
            _FloatingAxis = new FloatingAxis(new TextBlock(), new Label(), CBOX_Axis, SetAxisToControls);

            CTRL_Disabled.DisabledText = Local.FloatingIOsFuncs_DisabledText;

            this.Loaded += (s, e) =>
            {
                GeneralServices.WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, this.GetVisualChild(0));
            };

            this.Deactivated += (s, e) =>
            {
                // Losing focus shows the disabled notice and hides the panel; they come back through
                // DoneAndEnable, that is after the next upload, download or error, or when the jerk
                // dialog returns focus.
                CTRL_Disabled.Visibility = Visibility.Visible;
                SP_CTRL.Visibility = Visibility.Hidden;
                this.IsEnabled = false;
            };

            // load settings
            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingMotions_IsOnTop");
            // Assigning a stored index that differs from the current selection raises
            // SelectionChanged, so the motion control is put into PTP or jog mode before the
            // window is shown.
            CBOX_TypeCombo.SelectedIndex = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("FloatingMotions_TypeIdx");

            // A refresh when the jerk dialog closes would overwrite the jerk values just edited in
            // it before they are applied.
            JerkHandler.Instance.PreShowDlg += () => _HandlingJerk = true;
            JerkHandler.Instance.PostShowDlg += () => _HandlingJerk = false;

            // events
            MotionsControl.UploadEndedEvent += DoneAndEnable;
            // Upload, download and error all end a pending operation the same way: each clears the
            // busy flag and re-enables the window.
            MotionsControl.DownloadEndedEvent += DoneAndEnable;
            MotionsControl.ErrorEvent += (_) => DoneAndEnable();
            CTRL_Targets.SetTargetRequested += (target) => MotionsControl.SetTargetByController(target);
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            // The busy flag is reset before the early returns, so every Connect clears a stale
            // pending state; the title is also updated even when the window stays unconnected.
            _DoingStuff = false;
            this.Title = Local.Format(Local.FloatingWindow_PTPJoggingMotionTitle, connectionName);
            if (connectOnlyIfVisible && this.Visibility != Visibility.Visible)
            {
                return;
            }
            // A second Connect while connected is ignored; Disconnect must run first for a new
            // Connect to take effect.
            if (_IsConnected)
            {
                return;
            }

            // connect everything
            CTRL_Status.Connect(axis);
            _FloatingAxis.Connect(axis);
            MotionsControl.Axis = axis;
            MotionsControl.Connect();

            _IsConnected = true;
            this.IsEnabled = true;
        }

        public void Apply()
        {
            if (!CanOperate)
            {
                return;
            }

            // Stays set until MotionsControl raises one of the three events handled by
            // DoneAndEnable.
            _DoingStuff = true;
            MotionsControl.ApplyAll();
        }

        public void Disconnect()
        {
            if (!_IsConnected)
            {
                return;
            }

            _FloatingAxis.Clear();
            CTRL_Status.Disconnect();
            MotionsControl.Disconnect();

            _IsConnected = false;
            this.IsEnabled = false;
        }

        /// <summary>
        /// is called on main close - actually closes floating window
        /// makes sure all our state effects (eg settings) works
        /// </summary>
        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingMotions_IsOnTop", CHECKB_OnTop.IsChecked.GetValueOrDefault().ToString());
            SettingsHandler.Instance.SetSettingsData("FloatingMotions_TypeIdx", CBOX_TypeCombo.SelectedIndex.ToString());

            // Must be set before Close, otherwise the Closing handler would cancel the close and
            // only hide the window.
            _RealClose = true;
            this.Close();
        }

        private void SetAxisToControls(string axis)
        {
            CTRL_Status.Axis = axis;
            MotionsControl.Axis = axis;
            // Reloads values for the newly chosen axis, subject to the CanOperate gate.
            Refresh();
        }

        private void DoneAndEnable()
        {
            // The flag is cleared on the calling thread before the dispatcher call, and
            // Dispatcher.Invoke runs the UI changes on the window's thread, so the events may be
            // raised from any thread.
            _DoingStuff = false;
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.CTRL_Disabled.Visibility = Visibility.Hidden;
                this.SP_CTRL.Visibility = Visibility.Visible;
                this.IsEnabled = true;
            }));
        }

        #region Events

        #region local button events

        private void FloatingMotionsWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (_RealClose)
            {
                return;
            }

            // Cancelling and hiding keeps the instance and its connection alive, so showing the
            // window again reuses them.
            e.Cancel = true;
            Hide();
        }

        private void FloatingMotionsWindow_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown tunnels, so Enter and Escape are seen here before the focused child
            // control; the event is not marked handled, so the child still receives them.
            if (_IsConnected && e.Key == Key.Return)
            {
                // clicked Enter
                Apply();
            }
            else if (_IsConnected && e.Key == Key.Escape)
            {
                // clicked Escape
                Refresh();
            }
        }

        private void CBOX_TypeCombo_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is the PTP item, so any other index selects jog, including -1 for no
            // selection; for example, index 1 gives jog and collapses the target labels.
            bool isPTP = this.CBOX_TypeCombo.SelectedIndex == 0;
            this.MotionsControl.SetPTP_or_Jog(isPTP);
            this.CTRL_Targets.Visibility = isPTP
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        #endregion

        #region shared events

        private void FloatingMotionsWindow_OnActivated(object sender, EventArgs e)
        {
            // always refresh when opening; the jerk dialog's return only uncovers the controls
            if (!_HandlingJerk)
            {
                Refresh();
            }
            else
            {
                this.CTRL_Disabled.Visibility = Visibility.Hidden;
                this.SP_CTRL.Visibility = Visibility.Visible;
                this.IsEnabled = true;
            }
        }

        private void BTN_RefreshAll_OnClick(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void BTN_ApplyAll_OnClick(object sender, RoutedEventArgs e)
        {
            Apply();
        }

        #endregion

        #endregion

        #region help methods

        private void Refresh()
        {
            if (!CanOperate)
            {
                return;
            }

            // Cleared again by DoneAndEnable once MotionsControl reports the upload or an error.
            _DoingStuff = true;
            MotionsControl.RefreshAll();
        }

        #endregion
    }
}
