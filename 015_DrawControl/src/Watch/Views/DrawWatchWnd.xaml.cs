/*
 * Floating tool window that shows one watch list. Its zero-based index is passed to the embedded
 * DrawEntriesList, so both read the same WatchWindowData through the manager singleton. The window
 * stays disabled until Connect and is disabled again by Disconnect. A user close only hides the
 * window so it can be shown again. ForceClose saves the position and the on-top setting, then
 * closes it for good. The list reloads whenever the manager reports an entries change for this
 * index.
 */
using DrawControl.Watch.Models;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GeneralServices;
using GeneralServices.Interfaces;
using MindFusion.Diagramming.Wpf;
using PCSuiteCommons;
using PCSuiteControls;
using StatusesLib;
using DrawControl.Enums;
using QualaTix;

namespace DrawControl.Watch.Views
{
    /// <summary>
    /// Interaction logic for DrawWatchWnd.xaml
    /// </summary>
    public partial class DrawWatchWnd : StyledWindow, IFloatingWindow
    {
        private int _WindowIdx;
        /// <summary>
        /// Set only by ForceClose, so the Closing handler lets that close go through instead of
        /// hiding the window.
        /// </summary>
        private bool _RealClose;
        /// <summary>
        /// Guards Connect, so a second call while connected changes nothing.
        /// </summary>
        private bool _IsConnected;
        private string _Axis;

        public string WindowTitle => _WindowStr;
        public bool NotForSingleAxis => false;

        public bool IsOpen { get; set; }
        /// <summary>
        /// Prefix for stored settings: index 0 gives "FloatingDrawWatch_0", and its on-top flag is
        /// stored under "FloatingDrawWatch_0_IsOnTop".
        /// </summary>
        private string _WindowStr { get; }

        public string Axis
        {
            get
            {
                return _Axis;
            }

            set
            {
                _Axis = value;
            }
        }

        public DrawWatchWnd(int windowIndex)
        {
            InitializeComponent();
            _WindowStr = $"FloatingDrawWatch_{windowIndex}";
            _WindowIdx = windowIndex;
            CTRL_Entries.WndIdx = windowIndex;
            DataContext = this;
            // The title shows the index plus one, so window 0 appears as 1.
            Title = Local.Format(Local.DrawWatchWnd_Title, windowIndex + 1);
            IsEnabled = false;
            // Reads the stored on-top flag, with false as the default; ForceClose writes it back.
            CHECKB_OnTop.IsChecked =
                SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(this._WindowStr + "_IsOnTop", false);
            WatchWindowsDataMngr.Instance.WatchWndEntriesChanged += OnWatchWndEntriesChanged;
            UpdateEntries();
        }

        /// <summary>
        /// The event is shared by all three windows, so each window reacts only to its own index.
        /// </summary>
        private void OnWatchWndEntriesChanged(int wndIdx)
        {
            if (wndIdx != _WindowIdx) return;
            UpdateEntries();
        }

        /// <summary>
        /// Enables the window and marks it connected.
        /// </summary>
        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            if (_IsConnected) return;
            IsEnabled = true;
            _IsConnected = true;            
        }

        public void Disconnect()
        {
            IsEnabled = false;
            _IsConnected = false;
        }

        public void ForceClose()
        {
            // The settings are saved and _RealClose is set before Close, because Close raises
            // Closing, which checks that flag.
            WindowPositionHelper.SaveWindowPosition(this, _WindowStr);
            SettingsHandler.Instance.SetSettingsData(this._WindowStr + "_IsOnTop", CHECKB_OnTop.IsChecked.GetValueOrDefault().ToString());
            _RealClose = true;
            Close();
        }

        public void UpdateEntries()
        {
            CTRL_Entries.UpdateEntries(WatchWindowsDataMngr.Instance.GetWatchWindowData(_WindowIdx));        
        }

        /// <summary>
        /// Any close disconnects the window. Unless ForceClose started the close, it is cancelled
        /// and the window is hidden, keeping the same instance for reuse.
        /// </summary>
        private void FloatingWindow_OnClosing(object sender, CancelEventArgs e)
        {
            IsOpen = false;
            if (_IsConnected)
            {
                Disconnect();
            }
            
            if (_RealClose)
            {
                return;
            }
            e.Cancel = true;
            Hide();
        }

        /// <summary>
        /// Passes the call to the list, whose status handler is disconnected.
        /// </summary>
        public void OnDownloading()
        {
           CTRL_Entries.OnDownloading();
        }

        /// <summary>
        /// Rebuilds the list's live-update registration from the current entries.
        /// </summary>
        public void UpdateStatusHandler()
        {
            CTRL_Entries.UpdateStatusHandler();
        }
    }
}
