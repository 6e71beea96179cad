/*
 * Shows one axis's fault snapshot in a floating window and polls a single validity value to decide
 * when to fetch the full snapshot. Connect points the status handler at ConFltSnapVal[14], which
 * is read into a hidden int box. At the end of each poll cycle, OnCommandsCycleEnded compares that
 * value with the last snapshot time. On the first snapshot it fetches all data through a bulk
 * sender; on later ones it only flags them as new. GotSnapshotData hands the results to the
 * control and records their time. Closing hides and disconnects the window; only ForceClose really
 * closes it, saving its position and stay-on-top state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using static SyvaZo.CommAPIWrapper;
using DataRecLib.FaultSnapshot;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteCommons.CustomControls;
using StatusesLib;

namespace PCSuite.FloatingTools
{
    public partial class FloatingFaultSnapshot : Window, IFloatingWindow, INotifyPropertyChanged
    {
        #region Consts

        public const string WindowStr = "FloatingFaultSnapshot";
        /// <summary>
        /// Zero-based result index of ConFltSnapVal[14]. GetSnapshotData requests ConFltSnapVal[1]
        /// first, so the fourteenth request, at index 13, is the same element the status poll
        /// reads, provided results follow the request order.
        /// </summary>
        private const int SnapValIsSnapshotValidIndex = 13;
        private const string ApplyAllWarningStr = "Upon modifying the snapshot configuration parameters, existing snapshot data, if there is, will be erased.\nContinue?";
        private const string LoadConfigWarningStr = "Upon loading new snapshot configuration parameters, existing configuration will be erased.\nContinue?";

        #endregion Consts

        #region Members

        private bool _IsConnected;
        private string _Axis;

        private readonly StatusHandler _StatusHandler;
        /// <summary>
        /// Target of the status poll; a Value of -1 means no snapshot has happened.
        /// </summary>
        private readonly SmartIntTextBox _SITB_SnapshotIsValid;
        /// <summary>
        /// Fetches the whole snapshot in one request; its OnDone event goes to GotSnapshotData.
        /// </summary>
        private readonly BulkSender _GetSnapshotData;
        private readonly List<MsgToControlArgs> _StatusCommands;
        /// <summary>
        /// Set only by ForceClose, so the Closing handler lets the window close instead of hiding
        /// it.
        /// </summary>
        private bool _RealClose;
        private readonly FloatingAxis _FloatingAxis;

        #endregion Members

        #region Properties

        public string WindowTitle => WindowStr;
        public FaultSnapshotControl FaultSnapshotControl { get; }
        /// <summary>
        /// Time value of the snapshot last fetched or first seen; a later polled value that differs
        /// marks a newer snapshot.
        /// </summary>
        public int LastSnapshotTimeInSec { get; set; }
        public List<string> SnapshotValues { get; }

        public bool IsConnected
        {
            get { return _IsConnected;}
            set { _IsConnected = value; OnPropertyChanged(); }
        }
        
        public string Axis
        {
            get { return _Axis;}
            set 
            {
                _Axis = value;
                FaultSnapshotControl.Axis = value;
                _StatusHandler.Axis = value;
                // Only tells _FloatingAxis when its axis differs, so a change that came from its
                // own SetAxisToControls callback is not sent back to it.
                if (_FloatingAxis.WindowAxis != _Axis)
                {
                    _FloatingAxis.PCSuiteAxisChanged(value);
                }
            }
        }

        public bool NotForSingleAxis => false;

        #endregion Properties

        #region Constructor

        public FloatingFaultSnapshot()
        {
            FaultSnapshotControl = new FaultSnapshotControl();
            SnapshotValues = new List<string>();
            _StatusHandler = new StatusHandler("UpdateRate_StatusTools");
            _SITB_SnapshotIsValid = new SmartIntTextBox {IsPosOnly = false};
            _GetSnapshotData = new BulkSender(true);
            InitializeComponent();
            DataContext = this;
            _StatusHandler.CommandsCycleEnded += OnCommandsCycleEnded;
            _StatusHandler.StatusRefreshEnableChanged += StatusRefreshEnableChanged;
            _GetSnapshotData.OnDone += GotSnapshotData;
            _StatusCommands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("ConFltSnapVal[14]", _SITB_SnapshotIsValid){IgnoreDiscCi = true}
            };
            // Built after InitializeComponent because it takes the named axis controls, which
            // exist only once the XAML is loaded.
            _FloatingAxis = new FloatingAxis(TB_AxisLetter, LBL_Axis, CBOX_Axis, SetAxisToControls);
            CC_Main.Content = FaultSnapshotControl;
            // Reads the stay-on-top flag that ForceClose saves, defaulting to false; the XAML
            // binds Topmost to this checkbox.
            CHECKB_StayOnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail($"{WindowStr}_IsOnTop", false);
            // The position is restored on Loaded, once the window's visual child exists.
            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, GetVisualChild(0));
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Requests every ConFltSnapVal and ConFltSnapSrc element from index 1 up to its
        /// MaxArrayIndex, then Time and AmpType, all prefixed with the current axis. The reply
        /// arrives in GotSnapshotData.
        /// </summary>
        private void GetSnapshotData()
        {
            int snapSize = MessagesContainer.GetDataFromMnemonic("ConFltSnapVal").MaxArrayIndex;
            int srcsSize = MessagesContainer.GetDataFromMnemonic("ConFltSnapSrc").MaxArrayIndex;
            var listToSend = new List<string>();
            for (int i = 1; i <= snapSize; i++)
                listToSend.Add($"{Axis}ConFltSnapVal[{i}]");

            for (int i = 1; i <= srcsSize; i++)
                listToSend.Add($"{Axis}ConFltSnapSrc[{i}]");

            listToSend.Add($"{Axis}Time");
            listToSend.Add($"{Axis}AmpType");

            _GetSnapshotData.Send(listToSend);
        }

        private void GotSnapshotData(List<SyvaZo.Services.SyvaZoEventArgs> results, string state)
        {
            // A non-empty state leaves the control and LastSnapshotTimeInSec unchanged.
            if (!string.IsNullOrEmpty(state))
                return;

            // A value of -1 in the validity element means there is no snapshot, so those results
            // are dropped.
            if (int.Parse(results[SnapValIsSnapshotValidIndex].MsgReceived)!=-1) //time !=-1
            {
                FaultSnapshotControl.Data.SetNewSnapshot(results);
                //IMPORTANT - Once we receive a valid snapshot, set this.
                LastSnapshotTimeInSec = int.Parse(results[SnapValIsSnapshotValidIndex].MsgReceived);
            }
        }

        private void StatusRefreshEnableChanged(bool isEnabled)
        {
            // Dispatcher.Invoke runs the change on the window's thread, so it works whichever
            // thread raises the event.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() => 
                {
                    SP_Main.Visibility = isEnabled ? Visibility.Visible : Visibility.Collapsed;
                    SP_Disabled.Visibility = isEnabled ? Visibility.Collapsed : Visibility.Visible;
                }));
        }

        /// <summary>
        /// Runs after each status poll cycle. Example: for polled values -1, 500, 500, 620 it first
        /// does nothing, then fetches data and stores 500, then does nothing, then sets
        /// IsNewSnapshotAvailable without fetching.
        /// </summary>
        private void OnCommandsCycleEnded()
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() =>
                {
                    int isSnapshotValid = _SITB_SnapshotIsValid.Value;
                    bool snapshotHappened = isSnapshotValid != -1;
                    if (snapshotHappened)
                    {
                        if (FaultSnapshotControl.Data.IsSnapshotHappend) //The previous check had snapshot.
                        {
                            if (LastSnapshotTimeInSec != isSnapshotValid)
                            {
                                FaultSnapshotControl.Data.IsNewSnapshotAvailable = true;
                            }
                        }
                        else //the is first snapshot, meaning a new one. (Snapshot indication was false before
                        {
                            // The time is stored right away, not only in GotSnapshotData.
                            // Otherwise the next cycle would compare against the old time while
                            // the fetch is pending and flag this same snapshot as new.
                            GetSnapshotData();
                            LastSnapshotTimeInSec = isSnapshotValid;
                        }
                    }

                    FaultSnapshotControl.Data.IsSnapshotHappend = snapshotHappened; //update at the end so we can know the prev state of isSnapshotValid
                }));
        }

        #endregion

        /// <summary>
        /// Enables the four buttons and starts polling only if the control connects. Axis is set
        /// either way, which also passes it to the control and the status handler.
        /// </summary>
        public void Connect(string axis,string connectionName, bool connectOnlyIfVisible = false)
        {
            Title = "Fault Snapshot" + connectionName;
            //Connect by request
            bool success = FaultSnapshotControl.Connect(axis);
            BTN_RefreshAll.IsEnabled = success;
            BTN_ApplyAll.IsEnabled = success;
            BTN_SaveConfig.IsEnabled = success;
            BTN_LoadConfig.IsEnabled = success;
            IsConnected = success;
            if (success)
            {
                _StatusHandler.Connect(axis, _StatusCommands);
                _FloatingAxis.Connect(axis);
                // Refresh requests raised by the control fetch data through GetSnapshotData.
                FaultSnapshotControl.Data.OnRefreshSnapshot -= GetSnapshotData;
                FaultSnapshotControl.Data.OnRefreshSnapshot += GetSnapshotData;
            }
            Axis = axis;
            //We need to update the style for this floating since the style of the main had changed - might got connected at the load
            CC_Main.Content = FaultSnapshotControl;
        }

        /// <summary>
        /// Stops the polling; the buttons keep their state until the next Connect.
        /// </summary>
        public void Disconnect()
        {
            FaultSnapshotControl.Disconnect();
            _StatusHandler.Disconnect(true);
            IsConnected = false;
        }

        /// <summary>
        /// Saves the window position and the stay-on-top flag, then sets _RealClose before Close so
        /// the window really closes.
        /// </summary>
        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData($"{WindowStr}_IsOnTop", (CHECKB_StayOnTop.IsChecked==true).ToString());
            _RealClose = true;
            Close();
        }

        //Not to be called from the outside!
        private void FloatingWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (_RealClose)
                return;
            // A normal close, including IFloatingWindow.Close, disconnects and hides the window,
            // so it can be shown and connected again later.
            Disconnect();
            e.Cancel = true;
            Hide();
        }  

        /// <summary>
        /// Callback from _FloatingAxis when another axis is picked; reloads the configuration for
        /// that axis.
        /// </summary>
        private void SetAxisToControls(string axis)
        {
            Axis = axis;
            FaultSnapshotControl.Config.RefreshAll();
        }

        /// <summary>
        /// Reloads the configuration and fetches snapshot data whatever the polled state is.
        /// </summary>
        private void BTN_RefreshAll_OnClick(object sender, RoutedEventArgs e)
        {
            FaultSnapshotControl.Config.RefreshAll();
            GetSnapshotData();
        }

        /// <summary>
        /// Only OK applies the configuration; Cancel or closing the box leaves the device
        /// untouched.
        /// </summary>
        private void BTN_ApplyAll_OnClick(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(ApplyAllWarningStr, $"Fault Snapshot",
                MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                FaultSnapshotControl.Config.ApplyAll();
        }

        private void BTN_SaveConfig_OnClick(object sender, RoutedEventArgs e)
        {
            FaultSnapshotControl.Config.SaveConfig();
        }

        /// <summary>
        /// The configuration is loaded only after the user confirms with OK.
        /// </summary>
        private void BTN_LoadConfig_OnClick(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(LoadConfigWarningStr, $"Fault Snapshot",
                MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                FaultSnapshotControl.Config.LoadConfig();

        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// Goes through Window.Close, so the Closing handler hides the window unless ForceClose ran
        /// first.
        /// </summary>
        void IFloatingWindow.Close()
        {
            Close();
        }
    }
}
