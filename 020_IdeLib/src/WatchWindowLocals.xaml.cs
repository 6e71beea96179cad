/*
 * Shows the arguments of the current function for one axis through an embedded entries list that
 * is read-only. Connect must succeed before UpdateFunctionArgs fills the list. Each update clears
 * the window, builds watch models from the function's argument queries for the active thread and
 * reconnects the list with them. A user close only disconnects and hides the window so it can be
 * reused, while ForceClose saves the position and the on-top choice and really closes it.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuiteCommons;
using StatusesLib.Watch;
using UPLCompiler.Preprocess.Results;

namespace IdeLib
{
    public partial class WatchWindowLocals : StyledWindow, IFloatingWindow
    {
        /// <summary>
        /// Appended to WindowTitle to form the settings key for the on-top checkbox, which the
        /// constructor reads and ForceClose writes.
        /// </summary>
        private const string OnTopSuffix = "_IsOnTop";

        private string _Axis;

        private bool _IsConnected;
        /// <summary>
        /// Set only by ForceClose. It tells the closing handler to let the close proceed instead of
        /// hiding the window.
        /// </summary>
        private bool _RealClose;

        //========================================================================

        public string WindowTitle => "FloatingIDELocalsWatch";
        public bool NotForSingleAxis => false;
        public bool IsOpen { get; set; }

        public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                TB_AxisLetter.Text = value;
                // The new axis goes to the list only while connected. Otherwise UpdateFunctionArgs
                // picks up the stored value when it reconnects.
                if (_IsConnected)
                {
                    CTRL_Entries.Axis = value;
                }
            }
        }

        //========================================================================

        public WatchWindowLocals()
        {
            InitializeComponent();

            DataContext = this;

            Title = Local.Format(Local.LocalsWatchWindow_Title, "IDE+");

            Loaded += (s, e) =>
            {
                // Restored on Loaded because the window's visual child only exists once it has
                // loaded.
                WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, GetVisualChild(0));
            };

            CTRL_Entries.StatusRefreshEnableChanged += StatusRefreshEnableChanged;
            CTRL_Entries.DisableValueEdit = true;

            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(WindowTitle + OnTopSuffix, false);

        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            // With connectOnlyIfVisible set, a hidden window stays disconnected. A repeated call
            // while already connected does nothing.
            if (connectOnlyIfVisible && Visibility != Visibility.Visible)
            {
                return;
            }

            if (_IsConnected)
                return;

            CTRL_Entries.Connect(axis);

            _IsConnected = true;
        }

        public void UpdateFunctionArgs(TaskInfo funcParams, int activeThread)
        {
            // Clearing first means a null scope or a function without arguments leaves no stale
            // entries. Those two cases set the label even when disconnected.
            Clear();

            if (funcParams == null)
            {            
                LBL_FuncName.Content = Local.LocalsWatchWindow_NoFunctionScope;
                return;
            }

            if(funcParams.NoArgs)
            {
                LBL_FuncName.Content = Local.Format(Local.LocalsWatchWindow_FunctionNoParams, funcParams.Name);
                return;
            }

            // While disconnected, the label stays empty and no watches are built.
            if (!_IsConnected)
            {
                return;
            }

            LBL_FuncName.Content = Local.Format(Local.LocalsWatchWindow_Function, funcParams.Name);

            var funcWatchers = new System.Collections.Generic.List<WatchModel>();
            foreach (var strPair in funcParams.GetAllArgsQueries(activeThread))
            {
                funcWatchers.Add(new WatchModel(strPair.Item1, strPair.Item2, true));
            }

            // The list is disconnected before its defines are replaced, then reconnected with the
            // current Axis so that only the new argument set is watched.
            CTRL_Entries.Disconnect();
            CTRL_Entries.SetSupportedDefines(funcWatchers, true);            
            CTRL_Entries.Connect(Axis);
        }

        public void Clear()
        {
            LBL_FuncName.Content = "";
            CTRL_Entries.ClearAll();
        }

        public void Disconnect()
        {
            if (!_IsConnected)
                return;

            Clear();

            CTRL_Entries.Disconnect();
            _IsConnected = false;
        }

        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowTitle);
            // A null checkbox state is stored as "False".
            SettingsHandler.Instance.SetSettingsData(WindowTitle + OnTopSuffix, CHECKB_OnTop.IsChecked.GetValueOrDefault().ToString());

            _RealClose = true;
            Close();
        }

        //========================================================================

        private void StatusRefreshEnableChanged(bool isEnabled)
        {
            // Invoke runs the visibility swap on the window's dispatcher thread and blocks the
            // caller until it finishes. The list and the disabled panel always have opposite
            // visibility.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                SV_Main.Visibility = isEnabled ? Visibility.Visible : Visibility.Collapsed;
                SP_Disabled.Visibility = isEnabled ? Visibility.Collapsed : Visibility.Visible;
            }));
        }

        private void FloatingWindow_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // IsOpen is cleared on every close, whether the window is hidden or really closed.
            IsOpen = false;

            if (_IsConnected)
            {
                Disconnect();
            }

            if (_RealClose)
                return;

            // Cancelling keeps this instance alive and hidden, and it stays disconnected until
            // Connect is called again.
            e.Cancel = true;

            Hide();
        }
    }
}
