/*
 * Hosts the data logger tool: one control holds a configuration view and a data view that share
 * the logger gap input box, and switches between them with a two-button tab bar. Connect enables
 * both views only if the controller supports logging and, outside standalone mode, statuses are
 * not disabled. Starting a log is a two-step handshake: the data view asks to start, the
 * configuration is downloaded first, and logging begins only when that download reports success.
 * Errors from either view are marshalled to the UI thread and shown in an overlay that blocks the
 * main content until dismissed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SyvaZo;
using GeneralComms;
using GeneralServices;
using PCSuiteControls;
using StatusesLib;
using CommonStrings = GeneralServices.CommonStrings;

namespace DataRecLib.DataLogger
{
    public partial class LoggerControl
    {
        public const string ToolStr = "Data Logger";
        public static string ToolStrL => QualaTix.Local.DataLoggerTitle;

        /// <summary>
        /// Set only by a successful Connect and cleared by Disconnect; it gates the configuration
        /// view and the gap box.
        /// </summary>
        private bool _IsConnected;
        /// <summary>
        /// A standalone logger program has no suite statuses setting to respect.
        /// </summary>
        private readonly bool _IsStandalone;

        private readonly DataView _Data;
        private readonly ConfigView _Config;

        #region Buttons Bar

        private const string _ConfigStr = "Configuration";
        private const string _DataStr = "Log and Show";

        #endregion

        #region External actions

        public string Axis { set => _Config.Axis = value; }

        public bool ConfigEnabled { set => _Config.IsEnabled = value; }

        public bool LoggerOn => _Data.LoggerOn;

        /// <summary>
        /// Swaps what the content host shows: the configuration view, the data view or the disabled
        /// notice.
        /// </summary>
        public object Display { get => CC_Main.Content; set => CC_Main.Content = value; }

        public TabLikeButtonsBar TabBar => TAB_ConfigOrView;
        
        /// <summary>
        /// Sends the gap change from BTN_ApplyGap_Click.
        /// </summary>
        private readonly APISendWrapper _ApplyGap = new APISendWrapper(true);
        #endregion

        private readonly ToolDisabledNotice _ToolDisabled = new ToolDisabledNotice()
        { 
            DisableBorder = true , 
            VerticalAlignment = VerticalAlignment.Top, 
            HorizontalAlignment = HorizontalAlignment.Left 
        };

        #region Constructor - Dtor

        public LoggerControl(Window parent)
        {
            InitializeComponent();
            // The returned value is discarded; only the access of Instance matters here.
            CiInfoHandler _ = CiInfoHandler.Instance;
            // Both views receive the same gap box, so a gap edit is seen by both.
            _Config = new ConfigView(SITB_LoggerGap);
            _Data = new DataView(SITB_LoggerGap, parent);
            TBLOCK_Overload.Visibility = Visibility.Hidden;
            // Shows the gap converted to msec with three decimals, and shows the overload notice
            // whenever the gap value is below 20.
            SITB_LoggerGap.DataChangedEvent += sitb =>
            {
                TBLOCK_Actual.Text = (SITB_LoggerGap.Value * ConfigView.SamplesToMsec).ToString("F3");
                TBLOCK_Overload.Visibility = SITB_LoggerGap.Value < 20 ? Visibility.Visible : Visibility.Hidden;
            };
            _Config.DownloadEnded += ConfigDownloadEnded;
            // A view can disable the whole control, for example while it works, and focus returns
            // to the configuration when it is enabled again.
            _Config.SetEnabled += isEnabled =>
            {
                IsEnabled = isEnabled;
                if (isEnabled)
                {
                    _Config.SetFocus();
                }
            };
            _Data.RequestStartLogging += StartLogRequested;
            // The configuration may be edited only while connected and not logging; the
            // in-progress label follows the logging state.
            _Data.LoggerOnChanged += loggerOn =>
            {
                _Config.IsEnabled = _IsConnected && !loggerOn;
                _Config.TBLOCK_InProgress.Visibility = loggerOn ? Visibility.Visible : Visibility.Hidden;
            };
            TabBar.AddButton(_ConfigStr);
            TabBar.AddButton(_DataStr);
            TabBar.ButtonClickedEvent += TAB_ConfigOrView_Clicked;

            // Configuration is the starting tab.
            TabBar.ClickButton(_ConfigStr);
            PreviewKeyDown += OnPreviewKeyDown;
            // Error message
            BRDR_ErrMsg.Visibility = Visibility.Collapsed;
            BRDR_ErrMsg.Background = MessageDialog.ErrBG_Brush;
            BRDR_Header.BorderBrush = MessageDialog.ErrFG_Brush;
            TBLOCK_Header.Foreground = MessageDialog.ErrFG_Brush;
            TBLOCK_Body.Foreground = MessageDialog.ErrFG_Text_Brush;
            TBLOCK_Body.Background = MessageDialog.ErrBG_Brush;
            _Config.OnError += OnError;
            _Data.OnError += OnError;
            // Dismissing the error overlay re-enables the content that OnError disabled.
            BTN_Yes.Click += (s, e) =>
            {
                BRDR_ErrMsg.Visibility = Visibility.Collapsed;
                CC_Main.IsEnabled = true;
            };
            // Bindings in the markup resolve against the data view.
            DataContext = _Data;
        }
        /// <summary>
        /// The chained constructor runs first, so all wiring is done before the standalone flag is
        /// set.
        /// </summary>
        public LoggerControl(Window parent, bool isStandalone) : this(parent)
        {
            _IsStandalone = isStandalone;
        }
        #endregion

        #region Connection

        public void Connect(string axis)
        {
            // A repeated Connect while connected does nothing.
            if (_IsConnected)
            {
                return;
            }
            string disMsg = null;
            // The mnemonic set is held in lower case, so the name is lowered before the lookup.
            if (!CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("LoggerOn".ToLower()))
            {
                disMsg = "Connected controller doesn't support Data Logging.\nPlease acquire updated FW.";
            }
            else if (!_IsStandalone && SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("NeverUpdateAnyStatuses", false))
            {
                disMsg = "All statuses are disabled!\nLogger isn't operational!\nPlease enable 'statuses' at Manage/Pref and reconnect.";
            }
            // On either failure the notice replaces the display and the control is disabled, and
            // _IsConnected stays false so a later Connect checks again.
            if (disMsg != null)
            {
                _ToolDisabled.DisabledText = disMsg;
                BRDR_LogGap.IsEnabled = false;
                Display = _ToolDisabled;
                IsEnabled = false;
                return;
            }
            TabBar.ClickButton(_ConfigStr);
            _Config.IsEnabled = true;
            BRDR_LogGap.IsEnabled = true;
            _Config.Connect(axis);
            _Data.Connect();
            _IsConnected = true;
        }

        /// <summary>
        /// Returns the reason closing should be confirmed, or an empty string when nothing would be
        /// lost; an active log takes priority over unsaved configuration edits.
        /// </summary>
        public string IsCanClose()
        {
            if (_Data.LoggerOn)
            {
                return "Data Logger logging is in progress.";
            }
            if (_Config.DataChanged)
            {
                return "Data Logger configuration parameters were modified.";
            }
            return "";
        }

        public void Disconnect()
        {
            if (!_IsConnected)
            {
                return;
            }

            _Config.Disconnect();
            _Data.Disconnect();

            _Config.IsEnabled = false;
            BRDR_LogGap.IsEnabled = false;
            _IsConnected = false;
        }

        #endregion

        #region Error

        private void OnError(string body)
        {
            // Errors can come from non-UI threads, so the overlay is updated through the
            // dispatcher.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                CC_Main.IsEnabled = false;
                TBLOCK_Header.Text = ToolStr;
                TBLOCK_Body.Text = body;
                BRDR_ErrMsg.Visibility = Visibility.Visible;
            }));
        }

        #endregion

        #region Log action

        private bool _StartLogRequested;

        /// <summary>
        /// The flag tells ConfigDownloadEnded that the download was started to begin logging rather
        /// than by a plain configuration apply.
        /// </summary>
        private void StartLogRequested()
        {
            _StartLogRequested = true;
            _Config.StartDownloading();
        }

        private void ConfigDownloadEnded(bool isSuccess)
        {
            // The control is re-enabled first, whatever the outcome of the download.
            IsEnabled = true;
            if (_StartLogRequested)
            {
                if (isSuccess)
                {
                    _Data.StartLogging();
                }
                else
                {
                    // After a failed download the data view is re-enabled so the user can try
                    // again.
                    _Data.IsEnabled = true;
                }
            }
            else
            {
                _Config.SetFocus();
            }
            // Cleared in every case so the next download is not taken as a start request.
            _StartLogRequested = false;
        }

        #endregion

        #region Event

        private void TAB_ConfigOrView_Clicked(object sender, SimpleEvent_EventArgs args)
        {
            // The gap can be edited only while connected, and while logging only if the gap is
            // dynamic.
            BRDR_LogGap.IsEnabled = _IsConnected && (_Data.DynamicGap || !_Data.LoggerOn);
            if (args.Message == _ConfigStr)
            {
                Display = _Config;
                _Config.SetFocus();
            }
            else
            {
                Display = _Data;
            }
        }

        private void BTN_ApplyGap_Click(object sender, RoutedEventArgs e)
        {
            // The value is sent as a plain assignment command; restoring the normal foreground
            // marks the box as applied.
            _ApplyGap.SendMessage("A", $"LoggerGap={SITB_LoggerGap.Value}");
            SITB_LoggerGap.SetNormalForeground();
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys act only on the visible configuration view and never during logging.
            if (LoggerOn || !(Display is ConfigView))
            {
                return;
            }
            switch (e.Key)
            {
                case Key.Return:
                    _Config.ApplyAll();
                    e.Handled = true;
                    break;
                case Key.Escape:
                    _Config.RefreshAll();
                    e.Handled = true;
                    break;
            }
        }
        #endregion
    }
}
