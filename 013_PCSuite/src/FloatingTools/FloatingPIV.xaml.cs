/*
 * Hosts the tuning, filter and scheduling views of a PIV_Handler for one axis, swapping them into
 * CC_PIV as the tab-like buttons are clicked and remembering the last one chosen. The window is
 * disabled around every handler operation. EnableThis turns it back on when the handler reports an
 * upload, a download, an error or the end of an apply command. A finished download also reports
 * the window's axis through OnApplied. Enter applies, Escape refreshes, and closing hides the
 * window until ForceClose.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuiteCommons;
using TuningLib.PIV;

namespace PCSuite.FloatingTools
{
    /// <summary>
    /// Interaction logic for FloatingPIV.xaml
    /// </summary>
    public partial class FloatingPIV : StyledWindow, IFloatingWindow
    {
        public const string WindowStr = "FloatingPIV";

        #region vars

        private string _Axis;
        /// <summary>
        /// Label of the tuning button, built once from the tool name; TAB_PIV_Clicked compares
        /// button messages against it, so it must stay equal to the text given to AddButton.
        /// </summary>
        private readonly string _TuningStr;
        private bool _IsConnected;
        private bool _RealClose;

        private readonly FloatingAxis _FloatingAxis;

        #endregion

        #region properties

        public string WindowTitle => WindowStr;

        public bool NotForSingleAxis => false;

        /// <summary>
        /// Optional callback, invoked on the dispatcher thread after each completed download with
        /// the axis held by the FloatingAxis.
        /// </summary>
        public Action<string> OnApplied { get; set; }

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

        #endregion

        /// <summary>
        /// Field initializers run before the constructor body, so the handler already exists when
        /// the constructor subscribes to its events.
        /// </summary>
        private readonly PIV_Handler _PIV_Handler = new PIV_Handler(MainToolType.Types.PIV);
        public FloatingPIV()
        {
            InitializeComponent();
            // Disabled from the start; only EnableThis(true), called from the handler events,
            // turns the window on.
            EnableThis(false);
            _FloatingAxis = new FloatingAxis(TB_AxisLetter, LBL_Axis, CBOX_Axis, SetAxisToControls);
            _TuningStr = MainToolType.ToolNameByType(MainToolType.Types.PIV) + " Tuning";
            CTRL_Disabled.DisabledText = Local.Format(Local.FloatingMotions_DisabledText, _TuningStr);

            // load settings
            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingPIV_IsOnTop");

            // The handler's apply and cancel buttons are collapsed; the window's Refresh and Apply
            // buttons and the Enter and Escape keys drive it instead.
            _PIV_Handler.Command.ApplyCancelButtonsVisibility = Visibility.Collapsed;
            _PIV_Handler.DownloadEndedEvent += OnDownloadEndedEvent;
            _PIV_Handler.UploadEndedEvent += (s, e) => EnableThis(true);
            _PIV_Handler.ErrorEvent += (s, e) => EnableThis(true);
            // An apply command disables the window for its whole duration and re-enables it when
            // it ends.
            _PIV_Handler.ApplyCommandStarted += () => EnableThis(false);
            _PIV_Handler.ApplyCommandEnded += () => EnableThis(true);

            // add tuning button to tab
            TAB_PIV.AddButton(_TuningStr, Local.Format(Local.Tab_TuningStr, MainToolType.ToolNameByType(MainToolType.Types.PIV)));
            // add filters buttons to plab
            Tuning_PIVControl.AddFiltersTabs(TAB_PIV);
            // add scheduling to tab
            TAB_PIV.AddButton("Scheduling", Local.Tab_Scheduling);

            // Subscribed before ClickButton, so a click raised while restoring the stored sub tool
            // reaches TAB_PIV_Clicked and fills CC_PIV; the tuning view is the fallback when no
            // sub tool is stored.
            TAB_PIV.ButtonClickedEvent += TAB_PIV_Clicked;

            // default button appearance - default at opening
            TAB_PIV.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("FloatingPIV_SubTool",_TuningStr));

            this.Loaded += (s, e) =>
            {
                GeneralServices.WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, this.GetVisualChild(0));
            };

            this.Deactivated += (s, e) =>
            {
                // Unlike EnableThis(false), deactivation also brings up the disabled notice; only
                // EnableThis(true) swaps it back.
                CTRL_Disabled.Visibility = Visibility.Visible;
                SP_CTRL.Visibility = Visibility.Hidden;
                EnableThis(false);
            };
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            this.Title = Local.Format(Local.FloatingWindow_ControlParametersTitle, connectionName);
            if (connectOnlyIfVisible && this.Visibility != Visibility.Visible)
            {
                return;
            }
            if (_IsConnected)
            {
                return;
            }

            // The window stays disabled after connecting; enabling is left to the handler events
            // wired in the constructor.
            EnableThis(false);
            _FloatingAxis.Connect(axis);
            _PIV_Handler.Connect(axis);
            _IsConnected = true;
        }

        public void Disconnect()
        {
            if (!_IsConnected)
            {
                return;
            }

            _FloatingAxis.Clear();
            _PIV_Handler.Disconnect();

            _IsConnected = false;
            EnableThis(false);
        }

        /// <summary>
        /// is called on main close - actually closes floating window
        /// makes sure all our state effects (eg settings) works
        /// </summary>
        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingPIV_IsOnTop", CHECKB_OnTop.IsChecked.GetValueOrDefault().ToString());

            _RealClose = true;
            this.Close();
        }

        private void SetAxisToControls(string axis)
        {
            // After the axis change the window stays disabled until one of the handler events
            // calls EnableThis(true).
            EnableThis(false);
            _PIV_Handler.Axis = axis;
        }

        #region Events

        #region local button events

        private void FloatingMotionsWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (_RealClose)
            {
                return;
            }

            e.Cancel = true;
            Hide();
        }

        private void FloatingMotionsWindow_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (_IsConnected && e.Key == Key.Return)
            {
                // clicked Enter
                ApplyAll();
            }
            else if (_IsConnected && e.Key == Key.Escape)
            {
                // clicked Escape
                RefreshAll();
            }
        }

        #endregion

        #region shared events

        private void FloatingMotionsWindow_OnActivated(object sender, EventArgs e)
        {
            // always refresh when opening
            if (_IsConnected)
            {
                // Refreshes on every activation while connected; when the handler's upload ends,
                // the disabled notice left by deactivation is cleared.
                RefreshAll();
            }
        }

        #endregion

        #region shared button events

        private void BTN_RefreshAll_OnClick(object sender, RoutedEventArgs e)
        {
            RefreshAll();
        }

        private void BTN_ApplyAll_OnClick(object sender, RoutedEventArgs e)
        {
            ApplyAll();
        }

        private void TAB_PIV_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            // Messages are matched by exact text. An unknown message leaves CC_PIV unchanged, but
            // focus still moves there and the message is still saved. For example, "Vel Filters"
            // shows VelFilters and stores that string, which the constructor passes to ClickButton
            // on the next start.
            if (e.Message == _TuningStr)
            {
                this.CC_PIV.Content = _PIV_Handler.MainTool;
            }
            else if (e.Message == "Pos Filters")
            {
                this.CC_PIV.Content = _PIV_Handler.PosFilters;
            }
            else if (e.Message == "Vel Filters")
            {
                this.CC_PIV.Content = _PIV_Handler.VelFilters;
            }
            else if (e.Message == "FF Filters")
            {
                this.CC_PIV.Content = _PIV_Handler.FFFiltersAct;
            }
            else if (e.Message == "Scheduling")
            {
                this.CC_PIV.Content = _PIV_Handler.Scheduling;
            }

            this.CC_PIV.Focus();

            // remember last opened filter type
            SettingsHandler.Instance.SetSettingsData("FloatingPIV_SubTool", e.Message);
        }

        #endregion

        #endregion

        #region help methods

        private void ApplyAll()
        {
            // Disabled first; re-enabled by the handler's download, error or apply-ended events.
            EnableThis(false);
            _PIV_Handler.ApplyAll();
        }

        private void RefreshAll()
        {
            // Disabled until the handler's upload-ended or error event calls EnableThis(true).
            EnableThis(false);
            _PIV_Handler.RefreshAll();
        }

        #endregion

        private void OnDownloadEndedEvent(object o, SimpleEvent_EventArgs simpleEventEventArgs)
        {
            // OnApplied is optional; when set, it runs on the window's dispatcher before the
            // window is re-enabled.
            if (OnApplied != null)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => OnApplied.Invoke(_FloatingAxis.WindowAxis)));
            }
            EnableThis(true);
        }

        private void EnableThis(bool isEnabled)
        {
            // Dispatcher.Invoke lets the handler's events call this from any thread. Disabling
            // only clears IsEnabled and leaves the notice and panel as they are. Enabling also
            // hides the notice, shows the panel and moves focus into CC_PIV.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.IsEnabled = isEnabled;
                if (isEnabled)
                {
                    CTRL_Disabled.Visibility = Visibility.Hidden;
                    SP_CTRL.Visibility = Visibility.Visible;
                    CC_PIV.Focus();
                }
            }));
        }
    }
}
