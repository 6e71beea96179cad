/*
 * A floating window for watching variables live. SetSupportedDefines fills a picker with one entry
 * per variable scope. The user's picks and AddIDE_Watch calls are handed to the embedded entries
 * control. Connect and Disconnect toggle the connection flag and enable or disable the window.
 * Closing only hides the window and disconnects it; a real close happens only after ForceClose,
 * which also saves its position and on-top setting under a key built from the window index.
 */
using SyvaZo.Services;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using StatusesLib.Watch;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using UPLCompiler.Preprocess.Results;

namespace IdeLib
{
    /// <summary> Interaction logic for WatchWindow.xaml </summary>
    public partial class WatchWindow : Window, IFloatingWindow
    {
        #region Constants and fields

        /// <summary>
        /// Kept so the axis can be reported even while disconnected, when the entries control is
        /// not told about it.
        /// </summary>
        private string _Axis;
        /// <summary>
        /// Guards against connecting or disconnecting twice and decides whether an axis change
        /// reaches the entries control.
        /// </summary>
        private bool _IsConnected;
        /// <summary>
        /// Set only by ForceClose; the closing handler lets the window really close only when this
        /// is true.
        /// </summary>
        private bool _RealClose;

        /// <summary>
        /// True only for the window with index 0; it is passed to the entries control with the
        /// supported defines.
        /// </summary>
        private readonly bool _SetAutos;
        #endregion

        #region Properties

        public ObservableCollection<WatchModel> AvailableWatchItems { get; } = new ObservableCollection<WatchModel>();

        public string WindowTitle => _WindowStr;

        public bool NotForSingleAxis => false;

        public bool IsOpen { get; set; }
        /// <summary>
        /// When disconnected, only the axis label and the stored value change; the entries control
        /// receives the axis on the next Connect call instead.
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
        /// Key for saved settings and window position, e.g. index 2 gives "FloatingIDEWatch_2" and
        /// the on-top setting "FloatingIDEWatch_2_IsOnTop".
        /// </summary>
        private string _WindowStr { get; }

        #endregion // Properties

        #region Constructor

        public WatchWindow(int windowIndex)
        {
            _WindowStr = $"FloatingIDEWatch_{windowIndex}";
            _SetAutos = windowIndex == 0;

            InitializeComponent();
            this.DataContext = this;

            // The displayed number is one-based, so index 0 is titled window 1.
            Title = $"Floating IDE+ Watch Window {windowIndex + 1} (debug{(windowIndex == 0 ? ", with auto 'w'" : "")})";

            // Starts disabled and stays so until Connect succeeds.
            this.IsEnabled = false;

            this.Loaded += (s, e) =>
            {
                GeneralServices.WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, this.GetVisualChild(0));
            };

            CTRL_Entries.StatusRefreshEnableChanged += StatusRefreshEnableChanged;
            CTRL_Entries.ShowMultiScopeNote += (show) =>
            {
                TBLOCK_ModMultScope.Visibility = (show) ? Visibility.Visible : Visibility.Collapsed;
            };

            // Restores the saved on-top choice; the XAML binds Topmost to this check box, so the
            // window's stacking follows it immediately.
            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(_WindowStr + "_IsOnTop", false);

            SP_ArrIdxMn.Visibility = Visibility.Collapsed;
            TBLOCK_ModMultScope.Visibility = Visibility.Collapsed;

            CBOX_AvailableWatchItems.SelectionChanged += SetWatchDetails;
        }

        #endregion // Constructor

        #region Functions

        /// <summary>
        /// Does nothing when already connected, or when the caller asks for visible-only and the
        /// window is hidden.
        /// </summary>
        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            if (connectOnlyIfVisible && Visibility != Visibility.Visible)
            {
                return;
            }

            if (_IsConnected)
            {
                return;
            }

            CTRL_Entries.Connect(axis);
            this.IsEnabled = true;
            _IsConnected = true;
        }

        public void Disconnect()
        {
            if (!_IsConnected)
            {
                return;
            }

            CTRL_Entries.Disconnect();
            this.IsEnabled = false;
            _IsConnected = false;
        }

        public void Clear()
        {
            AvailableWatchItems.Clear();
            CTRL_Entries.ClearAll();
        }

        /// <summary>
        /// Saves state before closing because the closing handler would otherwise cancel and hide
        /// the window.
        /// </summary>
        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, _WindowStr);
            SettingsHandler.Instance.SetSettingsData(_WindowStr + "_IsOnTop", (CHECKB_OnTop.IsChecked == true).ToString());
            _RealClose = true;
            Close();
        }

        /// <summary>
        /// A variable with two scopes yields two picker entries, one per scope. Selecting index 0
        /// shows array-index boxes for the first entry, and the full list is then handed to the
        /// entries control.
        /// </summary>
        public void SetSupportedDefines(System.Collections.Generic.List<UPLCompiler.Preprocess.Results.DefinevarData> defineVars)
        {
            AvailableWatchItems.Clear();
            foreach (var defineVar in defineVars)
            {
                foreach (var definevarScope in defineVar.Scopes)
                {
                    AvailableWatchItems.Add(new WatchModel(defineVar, definevarScope));
                }
            }
            CBOX_AvailableWatchItems.SelectedIndex = 0;
            CTRL_Entries.SetSupportedDefines(AvailableWatchItems.ToList(), _SetAutos);
        }

        public void AddIDE_Watch(string watchID, bool updateStatusHandler)
        {
            // Expects "name,headerFile", e.g. "Arr[2],prog.puh2"; any other number of
            // comma-separated parts is ignored.
            string[] items = watchID.Split(new[] { ',' });
            if (items.Length != 2)
            {
                return;
            }

            // Only items whose scope belongs to the named header are considered, and the first
            // match wins: an exact name adds a plain watch, and a name the scope can resolve as an
            // array element adds an array watch.
            foreach (var watchItem in AvailableWatchItems)
            {
                // scope puh file should match watch item
                if (watchItem.Scope.PuhFile == items[1])
                {
                    // Name as written, could be plain or an array item name
                    if (watchItem.WatchName == items[0])
                    {
                        CTRL_Entries.AddWatch(watchItem, updateStatusHandler);
                        return;
                    }
                    else if (!string.IsNullOrEmpty(watchItem.Scope.FindTarget(items[0]))) // array item name - add ind accordingly
                    {
                        CTRL_Entries.AddArrayWatch(watchItem, items[0], updateStatusHandler);
                        return;
                    }
                }
            }

            // Names with no match are added as plain watches under the given name, except those
            // that StartsWithPAxis accepts; for those, the P-axis error is shown instead.
            if (SyvaZoMessage.StartsWithPAxis(items[0]))
            {
                EntriesList.ShowPAxisErr();
            }
            else // add general string of watch
            {
                CTRL_Entries.AddWatch(new WatchModel(items[0], items[0], false), updateStatusHandler);
            }
        }

        #endregion // Functions

        #region Delegates functions

        private void StatusRefreshEnableChanged(bool isEnabled)
        {
            // Dispatcher.Invoke runs the change on the window's UI thread, so the handler works
            // whichever thread raises the event.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                SP_Main.Visibility = isEnabled ? Visibility.Visible : Visibility.Collapsed;
                SP_Disabled.Visibility = isEnabled ? Visibility.Collapsed : Visibility.Visible;
            }));
        }
        #endregion // Delegates functions

        #region Events handlers

        /// <summary>
        /// Rebuilds the index boxes on every selection change: a two-dimensional array gets two
        /// boxes, each starting at 1, and the label reads "Array indexes:".
        /// </summary>
        private void SetWatchDetails(object sender, SelectionChangedEventArgs e)
        {
            var defVar = CBOX_AvailableWatchItems.SelectedItem as WatchModel;

            // Clear array idx 
            SP_ArrIdx.Children.Clear();
            if (defVar?.IsArray == true)
            {
                for (var i = 0; i < defVar.Scope.NumOfDims; i++)
                {
                    SP_ArrIdx.Children.Add(new SmartIntTextBoxNoFG() { Value = 1, Width = 30, Margin = new Thickness(0, 0, 5, 0) });
                }
                LBL_ArrIdx.Content = $"Array index{(defVar.Scope.NumOfDims > 1 ? "es" : "")}:";
                SP_ArrIdxMn.Visibility = Visibility.Visible;
            }
            else
                SP_ArrIdxMn.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// For arrays, the indices are appended to the name, e.g. "Arr" with boxes 1 and 3 becomes
        /// "Arr[1][3]". That name is checked against the scope before the watch is added.
        /// </summary>
        private void BTN_AddWatchItem_OnClick(object sender, RoutedEventArgs e)
        {
            var defVar = CBOX_AvailableWatchItems.SelectedItem as WatchModel;
            if (defVar == null)
                return;
            if (defVar.IsArray)
            {
                var name = defVar.WatchName;
                foreach (SmartIntTextBox tbox in SP_ArrIdx.Children)
                {
                    name += $"[{tbox.Value}]";
                }

                if (string.IsNullOrEmpty(defVar.Scope.FindTarget(name)))
                {
                    ModalDialogHandler.Instance.Show("Watch", "Invalid array index");
                    return;
                }

                CTRL_Entries.AddArrayWatch(defVar, name, true);
            }
            else
                CTRL_Entries.AddWatch(defVar, true);
        }

        /// <summary>
        /// Arrays are skipped because adding one needs explicit indices.
        /// </summary>
        private void BTN_AddAllWatchItems_OnClick(object sender, RoutedEventArgs e)
        {
            foreach (var defVar in CBOX_AvailableWatchItems.Items)
            {
                var d = (WatchModel)defVar;
                if (!d.IsArray)
                {
                    CTRL_Entries.AddWatch(d, true);
                }
            }

        }
        /// <summary>
        /// Always marks the window closed and disconnects it. Unless ForceClose started the close,
        /// the close is cancelled and the window is only hidden, so it can be shown again with its
        /// entries intact.
        /// </summary>
        private void FloatingWindow_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            IsOpen = false;
            if (_IsConnected)
            {
                Disconnect();
            }

            // real close is set only for forceClose, so the floating windows will be cleaned up across axes
            if (_RealClose)
                return;

            e.Cancel = true;
            Hide();
        }

        #endregion // Events handlers
    }
}
