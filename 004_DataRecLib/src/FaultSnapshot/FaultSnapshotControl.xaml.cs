/*
 * Hosts the fault snapshot tool, where a tab bar switches one content presenter between the
 * configuration view and the snapshot data view, both created in the constructor. Connect checks
 * that the controller supports fault snapshots and that statuses aren't turned off in settings. On
 * failure it shows a notice in place of the views and disables the control. Otherwise it selects
 * the configuration tab and connects both views to the axis. Disconnect acts only when connected,
 * and Enter or Escape applies or reloads configuration fields.
 */
using GeneralServices;
using PCSuiteControls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DataRecLib.FaultSnapshot
{
    /// <summary>
    /// Interaction logic for FaultSnapshotControl.xaml
    /// </summary>
    public partial class FaultSnapshotControl : UserControl, INotifyPropertyChanged
    {
        #region ToolConnectivity
        /// <summary>
        /// Write-only; it forwards the axis to both views so they always hold the same one.
        /// </summary>
        public string Axis
        {
            set
            {
                Config.Axis = value;
                Data.Axis = value;
            }
        }
        /// <summary>
        /// Only the configuration view changes; the data view and the tab bar keep their state.
        /// </summary>
        public bool ConfigEnabled
        {
            set
            {
                Config.IsEnabled = value;
            }
        }
        private bool _IsConnected;
        public bool IsConnected
        {
            get { return _IsConnected; }
            set
            {
                _IsConnected = value;
                OnPropertyChanged("IsConnected");
            }
        }
        #endregion ToolConnectivity

        public FaultDataView Data { get; }
        public FaultConfigView Config { get; }
        /// <summary>
        /// Any value set here replaces the presenter's content, including the disabled notice.
        /// </summary>
        public object Display
        {
            get => CC_Main.Content;
            set => CC_Main.Content = value;
        }
        public TabLikeButtonsBar TabBar { get => TAB_ConfigOrView; }

        public const string ToolStr = "Fault Snapshot";
        private const string _ConfigStr = "Configuration";
        private const string _DataStr = "Snapshot Data";

        /// <summary>
        /// Shown in place of both views when Connect refuses, with its text set from the failed
        /// check.
        /// </summary>
        private readonly ToolDisabledNotice _ToolDisabled = new()
        {
            DisableBorder = true,
            VerticalAlignment = VerticalAlignment.Top,
            HorizontalAlignment = HorizontalAlignment.Left,
            Margin = new Thickness(5)
        };
        public FaultSnapshotControl()
        {
            // Runs first so the named tab bar exists before buttons are added; the data tab is the
            // initial selection.
            InitializeComponent();

            Config = new();
            Data = new();

            TabBar.AddButton(_ConfigStr);
            TabBar.AddButton(_DataStr);
            TabBar.ButtonClickedEvent += new SimpleEvent(TAB_ConfigOrView_Clicked);
            TabBar.ClickButton(_DataStr);
            PreviewKeyDown += new KeyEventHandler(OnPreviewKeyDown);
        }

        #region Public methods
        public bool Connect(string axis)
        {
            // An already connected control returns true at once, without repeating the checks.
            if (IsConnected) return true;

            string msg = null;

            // This support check comes first, so its message wins when both checks fail.
            if (!SyvaZo.CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("ConFltSnapSrc".ToLower()))
            {
                msg = "Connected controller doesn't support Fault Snapshot.\nPlease acquire updated FW.";
            }
            else if (SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("NeverUpdateAnyStatuses", false))
            {
                msg = "All statuses are disabled!\nFault Snapshot isn't operational!\nPlease enable 'statuses' at Manage/Pref and reconnect.";
            }
            if (msg != null) // Show message
            {
                _ToolDisabled.DisabledText = msg;
                Display = _ToolDisabled;
                // IsConnected stays false here, so the next Connect runs both checks again.
                IsEnabled = false;
                return false;
            }

            TabBar.ClickButton(_ConfigStr);
            IsEnabled = true;
            Config.IsEnabled = true;

            // The Axis setter passes the axis to both views before each view's own Connect also
            // receives it.
            Axis = axis;
            Config.Connect(axis);
            Data.Connect(axis);
            IsConnected = true;

            return true;
        }
        public void Disconnect()
        {
            // Does nothing unless connected; the displayed view stays on screen, with only the
            // configuration view disabled.
            if (!IsConnected) return;

            Config.Disconnect();
            Data.Disconnect();

            Config.IsEnabled = false;
            IsConnected = false;
        }
        #endregion Public methods

        void TAB_ConfigOrView_Clicked(Object sender, SimpleEvent_EventArgs args)
        {
            // Any label other than the configuration label selects the data view.
            if (args.Message == _ConfigStr)
            {
                Display = Config;
                return;
            }
            Display = Data;
        }

        /// <summary>
        /// intercept Data_Config view key strokes to apply/read edit boxes on Enter/Escape
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The preview event reaches this control before the focused field does, so setting
            // Handled keeps the key from that field; other keys pass through untouched.
            if (Display is not DataLogger.ConfigView) return;

            switch (e.Key)
            {
                case Key.Enter:
                    Config.ApplyAll();
                    e.Handled = true;
                    break;
                case Key.Escape:
                    Config.RefreshAll();
                    e.Handled = true;
                    break;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
