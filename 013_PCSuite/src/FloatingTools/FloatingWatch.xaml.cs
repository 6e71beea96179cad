/*
 * Shows a watch list of controller entries for one axis in a window that can stay on top. Watched
 * names and the on-top choice are loaded from settings keyed by the window title, and they are
 * saved back only in ForceClose. A connected flag makes repeated Connect or Disconnect calls do
 * nothing. A user close disconnects and hides the window, and only ForceClose really closes it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuiteCommons;
using StatusesLib.Watch;
using static GeneralServices.SettingsHandler;
using WindowPositionHelper = GeneralServices.WindowPositionHelper;

namespace PCSuite.FloatingTools
{
    public partial class FloatingWatch : StyledWindow, IFloatingWindow
    {
        public const string WindowStr = "FloatingWatch";

        private string _Axis;
        private readonly int _WindowIndex;
        private readonly FloatingAxis _FloatingAxis;
        private readonly EntriesList _Watch;
        private bool _IsConnected;
        private bool _RealClose;

        /// <summary>
        /// Settings keys are built from this title, so each window instance keeps its own saved
        /// state. For example, index 2 gives the keys "FloatingWatch_2_IsOnTop" and
        /// "FloatingWatch_2_Items".
        /// </summary>
        public string WindowTitle => $"{WindowStr}_{_WindowIndex}";
        public bool NotForSingleAxis => false;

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
            _FloatingAxis = new FloatingAxis(new TextBlock(), new Label(), CBOX_Axis, SetAxisToControls);
            _Watch = new EntriesList(true);
            _Watch.StatusRefreshEnableChanged += StatusRefreshEnableChanged;

            CHECKB_OnTop.IsChecked = Instance.GetBoolSettingsDataSetDefaultOnFail(WindowTitle + "_IsOnTop", false);

            CC_Watch.Content = _Watch;

            // Saved names are comma separated, and RemoveEmptyEntries skips blanks. An empty
            // setting adds nothing, and "a,,b" adds only a and b.
            foreach (var item in Instance.GetSettingsDataSetDefaultOnFail(WindowTitle + "_Items", "").Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries))
            {
                _Watch.AddWatch(new WatchModel(item, item, false), false);
            }

            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, GetVisualChild(0)); ;
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            Title = Local.Format(Local.FloatingWindow_ParametersWatchTitle, _WindowIndex, connectionName);

            // The title is updated even when the connect is skipped.
            if (connectOnlyIfVisible && Visibility != Visibility.Visible) return;
            if (_IsConnected) return;

            //Connect
            _FloatingAxis.Connect(axis);
            _Watch.Connect(axis);

            _IsConnected = true;
        }

        public void Disconnect()
        {
            if (!_IsConnected) return;

            //Disconnect
            _Watch.Disconnect();
            _FloatingAxis.Clear();

            _IsConnected = false;
        }

        public void ForceClose()
        {
            //save window size and position
            WindowPositionHelper.SaveWindowPosition(this, WindowTitle);
            Instance.SetSettingsData(WindowTitle + "_IsOnTop", CHECKB_OnTop.IsChecked.GetValueOrDefault().ToString());
            // This joins the names with a trailing comma, as in "a,b,". TrimEnd then stores "a,b",
            // which the constructor's split reads back.
            var items = _Watch.Entries.Aggregate("", (c,n) => c + n.WatchName + ",");
            Instance.SetSettingsData(WindowTitle + "_Items", items.TrimEnd(','));


            // This must be set before Close, so that the closing handler lets the close go through
            // instead of hiding the window.
            _RealClose = true;
            Close();
        }

        private void SetAxisToControls(string axis)
        {
            _Watch.Axis = axis;
        }

        private void StatusRefreshEnableChanged(bool isEnabled)
        {
            // The dispatcher runs the panel swap on the window's thread, whichever thread raises
            // the event.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                SP_Main.Visibility     = isEnabled ? Visibility.Visible   : Visibility.Collapsed;
                SP_Disabled.Visibility = isEnabled ? Visibility.Collapsed : Visibility.Visible;
            }));
        }

        private void FloatingWindow_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_IsConnected)
            {
                Disconnect();
            }

            // Any other close is cancelled and the window is hidden instead. Connect with
            // connectOnlyIfVisible then skips the window while it stays hidden.
            if (_RealClose) return;

            e.Cancel = true;
            Hide();
        }
    }
}
