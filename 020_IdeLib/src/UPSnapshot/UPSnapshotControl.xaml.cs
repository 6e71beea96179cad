/*
 * Hosts the snapshot tool for one axis and thread. A tab bar switches between UPConfigView and
 * UPDataView, and the buttons below send refresh, apply, save and load to them. After Connect, a
 * StatusHandler polls one value, ProgSnapVal[TargetThreadNum * 10], into _SITB_SnapshotIsValid. At
 * the end of each polling cycle, OnCommandsCycleEnded compares that value with
 * LastSnapshotTimeInSec to fetch a first snapshot or flag a newer one. GetSnapshotData reads the
 * thread's full block, and GotSnapshotData passes it to Data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using GeneralServices;
using SyvaZo.Services;
using GeneralComms;
using StatusesLib;

namespace IdeLib.UPSnapshot
{
    /// <summary>
    /// Interaction logic for UPSnapshotControl.xaml
    /// </summary>
    public partial class UPSnapshotControl : UserControl, INotifyPropertyChanged
    {
        public const string ToolStr = "User Program Snapshot";

		private string _Axis;
        public string Axis
        {
            get { return _Axis; }
            // Sends the same axis to both child views and to the status poller.
            set { _Axis = value; Config.Axis = _Axis; Data.Axis = _Axis; _StatusHandler.Axis = _Axis; }
        }

        private bool _IsConnected;
        public bool IsConnected
        {
            get { return _IsConnected; }
            set { _IsConnected = value; OnPropertyChanged("IsConnected"); }
        }

        /// <summary>
        /// The snapshot value last taken from index 9 of the block; each poll compares against it
        /// to detect a newer capture.
        /// </summary>
        public int LastSnapshotTimeInSec { get; set; }
        public List<string> SnapshotValues { get; }        

        public UPConfigView Config { get; }
        public UPDataView Data { get; }

        public object Display { get { return CC_Main.Content; } set { CC_Main.Content = value; } }
        public TabLikeButtonsBar TabBar { get { return TAB_ConfigOrView; } }

        private int _TargetThreadNum;
        public int TargetThreadNum
        {
            get { return _TargetThreadNum; } 
            set
            {
                Config.TargetThreadNum = value;
                Data.TargetThreadNum = value;
                _TargetThreadNum = value;
                // The shown snapshot is the old thread's, so the first poll of the new thread's
                // block fetches that thread's snapshot as a first one.
                Data.IsSnapshotHappend = false;
                // Axis stays null until the first Connect. While connected, a thread change re-reads
                // that thread's configuration and moves the status poll to its block.
                if (Axis != null && IsConnected)
                {
                    Config.RefreshAll();
                    RefreshStatusHandlerToNewThread();
                }
            }
        }

        private const int ProgSnapValMaxIndexPerThread = 10;
        private const int ProgSnapSrcMaxIndexPerThread = 4;
        /// <summary>
        /// The position of the polled value inside a 15-entry snapshot reply, which is the tenth
        /// ProgSnapVal of the thread.
        /// </summary>
        private const int SnapValIsSnapshotValidIndex = ProgSnapValMaxIndexPerThread - 1;

        private const string ApplyAllWarningStr = "Upon modifying the snapshot configuration parameters, existing snapshot data, if there is, will be erased.\n"+
                                                  "Continue?";
        private const string LoadConfigWarningStr = "Upon loading new snapshot configuration parameters, existing configuration will be erased.\n" +
                                                    "Continue?";

        private const string _ConfigStr = "Configuration";
        private const string _DataStr = "User Program Snapshot Data";
        private readonly ToolDisabledNotice _ToolDisabled;
        private readonly StatusHandler _StatusHandler;
        /// <summary>
        /// Receives the polled value; OnCommandsCycleEnded reads its Value after each polling
        /// cycle.
        /// </summary>
        private readonly SmartIntTextBox _SITB_SnapshotIsValid = new SmartIntTextBox() { IsPosOnly = false };
        private readonly BulkSender _GetSnapshotData = new BulkSender(true);

        private List<MsgToControlArgs> _StatusCommands;

        public UPSnapshotControl()
        {
            SnapshotValues = new List<string>();
            _ToolDisabled = new ToolDisabledNotice() { DisableBorder = true, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
            _StatusHandler = new StatusHandler("UpdateRate_StatusTools");
            InitializeComponent();

            _StatusHandler.CommandsCycleEnded += OnCommandsCycleEnded;
            _StatusHandler.StatusRefreshEnableChanged += StatusRefreshEnableChanged;
            _GetSnapshotData.OnDone += GotSnapshotData;

            Config = new UPConfigView();
            Data = new UPDataView();

            TabBar.AddButton(_ConfigStr);
            TabBar.AddButton(_DataStr);
            TabBar.ButtonClickedEvent += TAB_ConfigOrView_Clicked;
            // Starts on the data tab; Connect switches to the configuration tab once the tool is
            // usable.
            TabBar.ClickButton(_DataStr);
        }

        public void Connect(string axis)
        {
            // When the controller has no ProgSnapVal mnemonic, the tool is collapsed and disabled
            // and no status polling starts.
            if (!CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("ProgSnapVal".ToLower()))
            {
                Visibility = Visibility.Collapsed;
                _ToolDisabled.DisabledText = "Connected controller doesn't support" +
                                            " User Program Snapshot.\nPlease acquire updated FW.";
                Display = _ToolDisabled;
                IsEnabled = false;
                return;
            }
            // When the setting turns off all statuses, the tool stays visible but disabled, with
            // text explaining why.
            if (SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("NeverUpdateAnyStatuses", false))
            {
                Visibility = Visibility.Visible;
                _ToolDisabled.DisabledText = "All statuses are disabled!\n" +
                                             "User Program Snapshot isn't operational!\n" +
                                             "Please enable 'statuses' at Manage/Pref and reconnect.";
                Display = _ToolDisabled;
                IsEnabled = false;
                return;
            }

            TabBar.ClickButton(_ConfigStr);

            // Polls the last value of this thread's block. Thread 2 covers ProgSnapVal[11..20], so
            // [20] is polled, and this is the value GotSnapshotData reads at index 9.
            _StatusCommands = new List<MsgToControlArgs> 
            {
                new MsgToControlArgs(String.Format("ProgSnapVal[{0}]", TargetThreadNum * ProgSnapValMaxIndexPerThread), _SITB_SnapshotIsValid,
                                                          null) { IgnoreDiscCi = true }
            };
            _StatusHandler.Connect(axis, _StatusCommands);
            Visibility = Visibility.Visible;
            IsEnabled = true;
            Config.IsEnabled = true;

            IsConnected = true;
            Axis = axis;
            Config.Connect(axis);
            Data.Connect(axis);
            // Routes the data view's refresh button to the same read that the cycle handler and
            // Refresh All use.
            Data.OnRefreshSnapshot -= GetSnapshotData;
            Data.OnRefreshSnapshot += GetSnapshotData;
        }

        public void Disconnect()
        {
            // Does nothing unless Connect got past both early returns, since only then is
            // IsConnected set.
            if (!IsConnected) return;

            Config.Disconnect();
            Data.Disconnect();
            _StatusHandler.Disconnect(true);
            IsConnected = false;
        }

        private void OnCommandsCycleEnded()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {                
                // A value of -1 means no snapshot is stored. The first other value after none
                // fetches the data at once. While a snapshot is already shown, a different value
                // only raises the refresh button, so the shown data is not replaced without a
                // request. Example: polls of -1, 940, 940 and 1200 fetch at 940 and flag at 1200.
                int snapshotTime = _SITB_SnapshotIsValid.Value;
                bool isSnapshotHappend = !(snapshotTime == -1);
                
                if (isSnapshotHappend)
                {
                    if (Data.IsSnapshotHappend)
                    {
                        if (LastSnapshotTimeInSec != snapshotTime)
                        {
                            Data.IsNewSnapshotAvailable = true;
                        }
                    }
                    else
                    {
                        GetSnapshotData();
                        LastSnapshotTimeInSec = snapshotTime;
                    }
                }
                // Recorded after the checks, so the next cycle compares against this cycle's
                // state.
                Data.IsSnapshotHappend = isSnapshotHappend; 
            }));
        }

        private void StatusRefreshEnableChanged(bool isEnabled)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                IsEnabled = isEnabled;
                // Hides the tab content while status refresh is off.
                CC_Main.Visibility = isEnabled ? Visibility.Visible : Visibility.Collapsed;
            }));
        }

        private void GetSnapshotData()
        {
            var commands = new List<string>();
            for (int i = 1; i <= ProgSnapValMaxIndexPerThread; i++)
            {
                // The order matters: ten ProgSnapVal values, then four ProgSnapSrc codes, then
                // Time, which gives the 15 positions that UPDataView.SetNewSnapshot indexes. For
                // thread 2 the values are [11..20] and the sources are [5..8].
                commands.Add(String.Format("{0}ProgSnapVal[{1}]", Axis, (TargetThreadNum - 1) * ProgSnapValMaxIndexPerThread + i));
            }
            for (int i = 1; i <= ProgSnapSrcMaxIndexPerThread; i++)
            {
                commands.Add(String.Format("{0}ProgSnapSrc[{1}]", Axis, (TargetThreadNum - 1) * ProgSnapSrcMaxIndexPerThread + i));
            }
            commands.Add(Axis + "Time"); 
            _GetSnapshotData.Send(commands);
        }

        private void GotSnapshotData(List<SyvaZoEventArgs> results, String state)
        {
            // A non-empty state drops the reply. Int32.Parse throws if the polled value isn't
            // numeric.
            if (!String.IsNullOrEmpty(state)) return;
            if (!(Int32.Parse(results[SnapValIsSnapshotValidIndex].MsgReceived) == -1))
            {
                Data.SetNewSnapshot(results);
                LastSnapshotTimeInSec = Int32.Parse(results[SnapValIsSnapshotValidIndex].MsgReceived);
            }
        }

        private void TAB_ConfigOrView_Clicked(object sender, SimpleEvent_EventArgs args)
        {
            // Any tab other than the configuration tab shows the data view.
            if (args.Message == _ConfigStr) Display = Config;
            else Display = Data;
        }

        private void BTN_RefreshAll_OnClick(object sender, RoutedEventArgs e)
        {
            Config.RefreshAll();
            // Re-reads both the configuration and the snapshot without waiting for the next poll.
            GetSnapshotData();
        }

        private void BTN_ApplyAll_OnClick(object sender, RoutedEventArgs e)
        {
            // Asks before writing the configuration, because the message warns that stored
            // snapshot data will be erased.
            if (MessageBox.Show(ApplyAllWarningStr, ToolStr, MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
            {
                Config.ApplyAll();
            }
        }

        private void BTN_SaveConfig_OnClick(object sender, RoutedEventArgs e)
        {
            Config.SaveConfig();
        }

        private void BTN_LoadConfig_OnClick(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(LoadConfigWarningStr, "Fault Snapshot", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
            {
                // LoadConfig sends the loaded setup to the controller straight away, so this
                // confirmation also covers overwriting the controller's setup.
                Config.LoadConfig();
            }
        }

        private void RefreshStatusHandlerToNewThread()
        {
            // The poll list is fixed when the handler connects, so moving to another thread means
            // disconnecting and connecting again with the new index.
            _StatusHandler.Disconnect(true);
            _StatusCommands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs(String.Format("ProgSnapVal[{0}]", TargetThreadNum * ProgSnapValMaxIndexPerThread), _SITB_SnapshotIsValid,
                                                          null) { IgnoreDiscCi = true }
            };
            _StatusHandler.Connect(Axis, _StatusCommands);
        }

        public void OnShowSnapshotBtnPressed()
        {
            // Expands the tool and switches to the data tab.
            CB_ShowUPSnapshot.IsChecked = true;
            TabBar.ClickButton(_DataStr);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(String propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }    
}
