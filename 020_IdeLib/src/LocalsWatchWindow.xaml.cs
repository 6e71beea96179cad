/*
 * Shows the current function's parameters as read-only watch entries for one axis, in a window
 * that is hidden rather than destroyed when the user closes it. Connect attaches the entries
 * control once, and _IsConnected makes both Connect and Disconnect no-ops when repeated.
 * UpdateFunctionArgs rebuilds the entry list each time the function scope changes, then reconnects
 * the control to the current Axis. Only ForceClose lets the window really close, after saving its
 * position and the on-top choice.
 */
using GeneralServices;
using GeneralServices.Interfaces;
using StatusesLib.Watch;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using UPLCompiler.Preprocess;
using UPLCompiler.Preprocess.Results;

namespace IdeLib
{
    public partial class LocalsWatchWindow : Window, IFloatingWindow
    {
        /// <summary>
        /// Key for the saved window position and prefix of the "_IsOnTop" setting, so renaming it
        /// loses the values already stored.
        /// </summary>
        public string WindowTitle => "FloatingIDELocalsWatch";

        public bool NotForSingleAxis => false;
        public bool IsOpen { get; set; }

        private string _Axis;

        /// <summary>
        /// The label always follows the new value, but the entries control is only told while
        /// connected; otherwise the value waits until UpdateFunctionArgs reconnects with it.
        /// </summary>
        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                TB_AxisLetter.Text = value;
                if (_IsConnected)
                {
                    CTRL_Entries.Axis = value;
                }
            }
        }
        
        /// <summary>
        /// Set by Connect and cleared by Disconnect. UpdateFunctionArgs reconnects the entries
        /// control without touching it.
        /// </summary>
        private bool _IsConnected;
        private readonly MnemonicHelper _MH = new MnemonicHelper();

        /// <summary>
        /// Only ForceClose sets this; without it FloatingWindow_OnClosing cancels the close and
        /// hides the window.
        /// </summary>
        private bool _RealClose;

        //---------------------------------------------------
        public LocalsWatchWindow()
        {
            InitializeComponent();
            this.DataContext = this;
            this.Title = "Floating IDE+ Locals Watch Window (debug, function scope sensitive)";

            // Position is restored on Loaded, once the window's root visual exists to be passed
            // along.
            this.Loaded += new RoutedEventHandler((s, e) =>
            {
                //Init window positions
                GeneralServices.WindowPositionHelper.RestoreWindowPosition(this, this.WindowTitle, this.GetVisualChild(0));
            });

            this.CTRL_Entries.StatusRefreshEnableChanged += StatusRefreshEnableChanged;
            this.CTRL_Entries.DisableValueEdit = true;

            // The on-top choice defaults to false when nothing is stored; the XAML binds Topmost
            // to this checkbox.
            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(WindowTitle + "_IsOnTop", false);
        }

        //---------------------------------------------------
        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            // With connectOnlyIfVisible, a hidden window stays disconnected until a later call
            // finds it visible.
            if (connectOnlyIfVisible && Visibility != Visibility.Visible)
                return;
            if (_IsConnected)
                return;

            CTRL_Entries.Connect(axis);

            _IsConnected = true;
        }

        //---------------------------------------------------
        public void UpdateFunctionArgs(TaskInfo funcParams, int activeThread)
        {
            // Clearing first means both early returns leave an empty list with only the label text
            // set.
            Clear();
            
            if (funcParams == null)
            {
                LBL_FuncName.Content = "Not within any function scope";
                return;
            }
            
            // A function with no parameters keeps the entries control as it was and never
            // reconnects it.
            if (funcParams.FuncParamToArg.Count == 0)
            {
                LBL_FuncName.Content = "Function: '" + funcParams.Name + "' (no parameters)";
                return;
            }

            LBL_FuncName.Content = "Function: '" + funcParams.Name + "'";

            List<WatchModel> localsList = new List<WatchModel>();
            foreach (var pair in funcParams.FuncParamToArg)
            {
                // Each argument is turned into an array index that addresses the watched value.
                int idx = this._MH.GetArrayIndex(pair.Value);
                // With activeThread 2 and idx 5, this yields "AProgArg[2],5".
                string params0 = string.Format("A{0}[{1}],{2}", "ProgArg", activeThread, idx);
                
                // The parameter name is the key, so each entry is listed under the parameter's
                // name.
                localsList.Add(new WatchModel(pair.Key, params0, true));
            }
            
            // The definitions are swapped while the control is disconnected, then it reconnects to
            // the current Axis.
            this.CTRL_Entries.Disconnect();
            this.CTRL_Entries.SetSupportedDefines(localsList, true);
            this.CTRL_Entries.Connect(Axis);
        }

        //---------------------------------------------------
        public void Clear()
        {
            LBL_FuncName.Content = "";
            CTRL_Entries.ClearAll();
        }

        //---------------------------------------------------
        public void Disconnect()
        {
            // Repeated calls, such as closing a window that is already disconnected, return here
            // without clearing.
            if (!_IsConnected)
                return;
            
            Clear();
            this.CTRL_Entries.Disconnect();

            this._IsConnected = false;
        }

        //---------------------------------------------------
        public void ForceClose()
        {
            // The position and on-top flag are saved only here, so hiding the window does not
            // persist them.
            WindowPositionHelper.SaveWindowPosition(this, this.WindowTitle);
            SettingsHandler.Instance.SetSettingsData(WindowTitle + "_IsOnTop", (CHECKB_OnTop.IsChecked == true).ToString());

            // Must be set before Close so the Closing handler lets the close go through; a closed
            // WPF window cannot be shown again.
            this._RealClose = true;
            this.Close();
        }

        //---------------------------------------------------
        void StatusRefreshEnableChanged(bool isEnabled)
        {
            // Invoke runs the toggle on the window's dispatcher thread and blocks the caller until
            // it is done.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
            {
                SV_Main.Visibility = isEnabled ? Visibility.Visible : Visibility.Collapsed;
                SP_Disabled.Visibility = isEnabled ? Visibility.Collapsed : Visibility.Visible;
            }));
        }

        private void FloatingWindow_OnClosing(object sender, CancelEventArgs e)
        {
            // IsOpen and the disconnect are updated both when hiding and when really closing.
            this.IsOpen = false;

            if (_IsConnected)
                Disconnect();

            //If we just close the window then we won't be able to open the same instance again
            //So we just cancel the close, and hide the window instead
            if (_RealClose)
                return;

            e.Cancel = true;
            this.Hide();
        }
    }
}
