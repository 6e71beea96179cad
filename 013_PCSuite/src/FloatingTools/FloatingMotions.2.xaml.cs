/*
 * Hosts a point-to-point or jogging motion control for one axis and gates its refresh and apply
 * operations. CanOperate combines _IsConnected and _DoingStuff: Refresh and Apply set _DoingStuff,
 * and DoneAndEnable clears it when the motion control reports an upload, a download or an error.
 * Losing focus covers the controls with a disabled notice; regaining focus refreshes, except when
 * the jerk dialog caused the focus change, which _HandlingJerk tracks through JerkHandler's show
 * events. ForceClose saves the on-top flag and the motion type index, which the constructor
 * restores.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib;
using MotionLib.MultiAxes;
using PCSuiteControls;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;


namespace PCSuite.FloatingTools
{
    /// <summary>
    /// Interaction logic for FloatingMotions.xaml
    /// </summary>
    public partial class FloatingMotions : Window, IFloatingWindow
    {
        public const string WindowStr = "FloatingMotions";

        public string WindowTitle => WindowStr;
        public bool NotForSingleAxis => false;
        private string _Axis;
        public string Axis { get { return _Axis; } set { _Axis = value; _FloatingAxis.PCSuiteAxisChanged(value); } }
        private bool _IsConnected;
        /// <summary>
        /// True from the start of Refresh or Apply until DoneAndEnable; it makes overlapping
        /// requests return without doing anything.
        /// </summary>
        private bool _DoingStuff;
        /// <summary>
        /// True between JerkHandler's PreShowDlg and PostShowDlg, so activation that follows the
        /// jerk dialog does not trigger a refresh.
        /// </summary>
        private bool _HandlingJerk;
        private bool _RealClose;
        private readonly FloatingAxis _FloatingAxis;
        private bool CanOperate => _IsConnected && !_DoingStuff;

        public FloatingMotions()
        {
            InitializeComponent();
            IsEnabled = false;

            _FloatingAxis = new FloatingAxis(TB_AxisLetter, LBL_Axis, CBOX_Axis, SetAxisToControls);
            CTRL_Disabled.DisabledText = "PTP/Jogging Motion\nClick to activate";

            // WindowTitle equals WindowStr, so restore here and save in ForceClose use the same
            // key.
            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, this.GetVisualChild(0));
            // When focus leaves, the controls are covered with the disabled notice. They come back
            // when a refresh or apply finishes through DoneAndEnable, or when the jerk dialog returns focus.
            Deactivated += (s, e) =>
            {
                CTRL_Disabled.Visibility = Visibility.Visible;
                SP_CTRL.Visibility = Visibility.Hidden;
                IsEnabled = false;
            };

            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingMotions_IsOnTop", false);
            // Index 0 selects PTP, as CBOX_TypeCombo_OnSelectionChanged shows; a missing setting
            // falls back to it.
            CBOX_TypeCombo.SelectedIndex = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("FloatingMotions_TypeIdx", 0);

            JerkHandler.Instance.PreShowDlg += () => _HandlingJerk = true;
            JerkHandler.Instance.PostShowDlg += () => _HandlingJerk = false;

            MotionsControl.UploadEndedEvent += DoneAndEnable;
            MotionsControl.DownloadEndedEvent += DoneAndEnable;
            // Errors also release the busy flag, so a failed operation does not keep the window
            // locked.
            MotionsControl.ErrorEvent += error => DoneAndEnable();

            CTRL_Targets.SetTargetRequested += target => MotionsControl.SetTargetByController(target);

        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            // Clearing both flags first means a busy state left over from an earlier connection
            // cannot block refresh or apply.
            _DoingStuff = _HandlingJerk = false;
            Title = "Floating Window - PTP/Jogging Motion" + connectionName;

            // With connectOnlyIfVisible set, a hidden window stays disconnected; while already
            // connected, a new Connect is ignored until Disconnect runs, even for a different
            // axis.
            if (connectOnlyIfVisible && Visibility != Visibility.Visible)
                return;
            if (_IsConnected)
                return;

            _FloatingAxis.Connect(axis);
            MotionsControl.Axis = axis;
            MotionsControl.Connect();
            _IsConnected = true;
            IsEnabled = true;
        }

        public void Apply()
        {
            // Silently ignored while disconnected or while a refresh or apply is still running.
            if(CanOperate == false)
                return;

            _DoingStuff = true;
            MotionsControl.ApplyAll();
        }

        public void Disconnect()
        {
            if (_IsConnected == false)
                return;

            _FloatingAxis.Clear();
            MotionsControl.Disconnect();
            _IsConnected = false;
            IsEnabled = false;
        }

        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingMotions_IsOnTop", (CHECKB_OnTop.IsChecked == true).ToString());
            SettingsHandler.Instance.SetSettingsData("FloatingMotions_TypeIdx", CBOX_TypeCombo.SelectedIndex.ToString());
            _RealClose = true;
            Close();
        }

        private void SetAxisToControls(string axis)
        {
            MotionsControl.Axis = axis;
            Refresh();
        }

        private void DoneAndEnable()
        {
            // The flag is cleared before the dispatcher call, and the controls are uncovered on
            // the window's dispatcher thread, which owns them.
            _DoingStuff = false;
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                CTRL_Disabled.Visibility = Visibility.Hidden;
                SP_CTRL.Visibility = Visibility.Visible;
                IsEnabled = true;
            }));
        }

        private void FloatingMotionsWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (_RealClose)
                return;

            e.Cancel = true;
            Hide();
        }

        private void FloatingMotionsWindow_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return applies and Escape reloads; both still pass through CanOperate, so a key
            // press during a running operation is dropped.
            if (_IsConnected && e.Key == Key.Return)
            {
                Apply();
            }
            else if (_IsConnected && e.Key == Key.Escape)
            {
                Refresh();
            }
        }

        private void CBOX_TypeCombo_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var ptp = CBOX_TypeCombo.SelectedIndex == 0;
            MotionsControl.SetPTP_or_Jog(ptp);
            // The target controls are shown only for PTP; any index other than 0 selects jogging.
            CTRL_Targets.Visibility = ptp ? Visibility.Visible : Visibility.Collapsed;
        }

        private void FloatingMotionsWindow_OnActivated(object sender, EventArgs e)
        {
            // After the jerk dialog the controls are uncovered directly instead of calling
            // Refresh, so no new read is started.
            if(_HandlingJerk == false)
                Refresh();
            else
            {
                CTRL_Disabled.Visibility = Visibility.Hidden;
                SP_CTRL.Visibility = Visibility.Visible;
                IsEnabled = true;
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

        private void Refresh()
        {
            if(CanOperate == false)
                return;
            _DoingStuff = true;
            MotionsControl.RefreshAll();
        }
    }
}
