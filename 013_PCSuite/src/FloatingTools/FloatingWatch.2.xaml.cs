/*
 * Shows a list of watched parameters in a floating window. Several such windows can exist, and the
 * index is built into every settings key, so each one keeps its own position, on-top flag and
 * watch list. The constructor rebuilds the list from a comma-separated setting, and ForceClose
 * writes it back in the same format. Connect and Disconnect are guarded by _IsConnected, so
 * repeated calls do nothing. Axis changes reach the watch list through FloatingAxis, which calls
 * SetAxisToControls.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;

namespace PCSuite.FloatingTools
{
    public partial class FloatingWatch : Window, IFloatingWindow
    {
        public const string WindowStr = "FloatingWatch";
        public string WindowTitle => $"{WindowStr}_{_WindowIndex}";
        public bool NotForSingleAxis => false;
        private string _Axis;

        public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                _FloatingAxis.PCSuiteAxisChanged(value);
            }
        }

        public FloatingWatch(int windowIndex)
        {
            InitializeComponent();

            _WindowIndex = windowIndex;
            // Only the combo box and the callback come from this window; the text block and label
            // are new instances.
            _FloatingAxis = new FloatingAxis(new TextBlock(), new Label(), CBOX_Axis, SetAxisToControls);

            _Watch = new StatusesLib.Watch.EntriesList(true);
            _Watch.StatusRefreshEnableChanged += StatusRefreshEnableChanged;
            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail($"{WindowTitle}_IsOnTop", false);
            CC_Watch.Content = _Watch;
            // Empty entries are dropped, so an empty setting adds no watches; for example "A,B"
            // adds watches A and B.
            foreach (var entry in SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail($"{WindowTitle}_Items", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                _Watch.AddWatch(new StatusesLib.Watch.WatchModel(entry, entry, false), false);
            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, this.GetVisualChild(0));
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            Title = $"Floating Window - Parameters Watch #{_WindowIndex}{connectionName}";
            // The title is updated even when connecting is skipped; with connectOnlyIfVisible set,
            // a hidden window stays disconnected.
            if (connectOnlyIfVisible && Visibility != Visibility.Visible) return;
            if (_IsConnected) return;

            _FloatingAxis.Connect(axis);

            _Watch.Connect(axis);

            _IsConnected = true;
        }

        public void Disconnect()
        {
            if (!_IsConnected) return;

            _Watch.Disconnect();

            _FloatingAxis.Clear();

            _IsConnected = false;
        }

        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowTitle);
            SettingsHandler.Instance.SetSettingsData($"{WindowTitle}_IsOnTop",
                (CHECKB_OnTop.IsChecked == true).ToString());
            // Appends a comma after each name, so watches A and B give "A,B,", which is trimmed to
            // "A,B" below to match the format the constructor parses.
            var items = _Watch.Entries.Aggregate("", (c, n) => c + n.WatchName + ",");
            SettingsHandler.Instance.SetSettingsData($"{WindowTitle}_Items", items.TrimEnd(','));
            _RealClose = true;
            Close();
        }

        private void SetAxisToControls(string axis)
        {
            _Watch.Axis = axis;
        }

        private void StatusRefreshEnableChanged(bool isEnabled)
        {
            // Invoke runs the visibility switch on the window's dispatcher thread and waits for it
            // to finish.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                SP_Main.Visibility = isEnabled? Visibility.Visible : Visibility.Collapsed;
                SP_Disabled.Visibility = isEnabled ? Visibility.Collapsed : Visibility.Visible;
            }));
        }

        private void FloatingWindow_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Disconnects on every close, the forced one included, before deciding whether to
            // cancel it and hide.
            if (_IsConnected) Disconnect();
            if (_RealClose) return;

            e.Cancel = true;
            Hide();
        }

        #region Params
        private readonly int _WindowIndex;
        private readonly FloatingAxis _FloatingAxis;
        private readonly StatusesLib.Watch.EntriesList _Watch;
        private bool _IsConnected;
        private bool _RealClose;
        #endregion Params
    }
}
