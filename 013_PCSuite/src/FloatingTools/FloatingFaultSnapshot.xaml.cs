/*
 * Watches a drive axis for a fault snapshot and shows its values and sources. StatusHandler polls
 * one entry, ConFltSnapVal[14], into a hidden text box, and after each cycle OnCommandsCycleEnded
 * checks it against -1 and against the last stored value. On first sight it fetches every value
 * and source in one BulkSender batch, and GotSnapshotData hands the replies to
 * FaultSnapshotControl.Data; a later changed value only marks a new snapshot as available. Buttons
 * drive the control's configuration refresh, apply, save and load, with apply and load confirmed
 * first. Polling, axis tracking and the refresh hook start only when FaultSnapshotControl.Connect
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using DataRecLib.FaultSnapshot;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using StatusesLib;

namespace PCSuite.FloatingTools
{
    /// <summary>
    /// Interaction logic for FloatingFaultSnapshot.xaml
    /// </summary>
    public partial class FloatingFaultSnapshot : StyledWindow, IFloatingWindow, IModalDlgOwnerWnd, INotifyPropertyChanged
    {
        #region Members

        public const string WindowStr = "FloatingFaultSnapshot";

        private bool _IsConnected;
        private string _Axis;
        /// <summary>
        /// The single polled command, built in the constructor and handed to StatusHandler on
        /// Connect.
        /// </summary>
        private readonly List<MsgToControlArgs> _StatusCommands;
        private bool _RealClose;

        private readonly FloatingAxis _FloatingAxis;

        /// <summary>
        /// Polls _StatusCommands and raises CommandsCycleEnded after each cycle and
        /// StatusRefreshEnableChanged when refreshing is switched.
        /// </summary>
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_StatusTools");

        /// <summary>
        /// Never placed in the layout; it only receives the polled value, which is read back
        /// through LongValue.
        /// </summary>
        private readonly SmartFreeTextBox _SFTB_SnapshotIsValid = new SmartFreeTextBox { Integral64 = true };

        private readonly BulkSender _GetSnapshotData = new BulkSender(true);
        /// <summary>
        /// Request lists start at ConFltSnapVal[1], so position 13 is the 14th value,
        /// ConFltSnapVal[14], the same entry that is polled; this holds only when MaxArrayIndex is
        /// at least 14.
        /// </summary>
        private const int SnapValIsSnapshotValidIndex = 13;

        #endregion

        #region Properties

        public Thickness ModalDialogMargin
        {
            get { return WindowPositionHelper.MarginScope(WindowState); }
        }

        public string WindowTitle { get { return WindowStr; } }

        public bool NotForSingleAxis { get { return false; } }

        /// <summary>
        /// The validity value seen at the last fetch; each poll compares against it to detect a
        /// newer snapshot.
        /// </summary>
        public long LastSnapshotTimeInSec { get; set; }

        public bool IsConnected
        {
            get { return _IsConnected; }
            set
            {
                _IsConnected = value;
                OnPropertyChanged("IsConnected");
            }
        }

        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                FaultSnapshotControl.Axis = value;
                _StatusHandler.Axis = value;

                // Only notifies FloatingAxis when its axis differs, so a change that already
                // started there is not sent back to it.
                if (_FloatingAxis.WindowAxis != _Axis)
                    _FloatingAxis.PCSuiteAxisChanged(value);
            }
        }

        public FaultSnapshotControl FaultSnapshotControl { get; } = new FaultSnapshotControl();

        public List<string> SnapshotValues { get; } = new List<string>();

        #endregion

        #region C`Tor

        public FloatingFaultSnapshot()
        {
            InitializeComponent();
            // The window is its own binding source, and IsConnected raises PropertyChanged for it.
            DataContext = this;

            _StatusHandler.CommandsCycleEnded += OnCommandsCycleEnded;
            _StatusHandler.StatusRefreshEnableChanged += StatusRefreshEnableChanged;

            _GetSnapshotData.OnDone += GotSnapshotData;

            _StatusCommands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("ConFltSnapVal[14]", _SFTB_SnapshotIsValid)
                {
                    IgnoreDiscCi = true
                },
            };

            _FloatingAxis = new FloatingAxis(TB_AxisLetter, LBL_Axis, CBOX_Axis, SetAxisToControls);

            CC_Main.Content = FaultSnapshotControl;

            CHECKB_StayOnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(WindowStr + "_IsOnTop", false);

            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, GetVisualChild(0));
        }

        #endregion

        #region Data Processing

        private void GetSnapshotData()
        {
            // MaxArrayIndex is the upper bound, and requests run from 1 up to it inclusive.
            var snapshotCount = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ConFltSnapVal").MaxArrayIndex;
            var sourceCount = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ConFltSnapSrc").MaxArrayIndex;

            var messages = new List<string>();
            // Order matters for SetNewSnapshot: all values, then all sources, then Time, AmpType
            // and, on a CiMaster, CiDeviceType; for example, axis "A" with a count of 2 gives
            // AConFltSnapVal[1], AConFltSnapVal[2].
            for (var i = 1; i <= snapshotCount; i++)
                messages.Add(string.Format("{0}{1}[{2}]", Axis, "ConFltSnapVal", i));

            for (var i = 1; i <= sourceCount; i++)
                messages.Add(string.Format("{0}{1}[{2}]", Axis, "ConFltSnapSrc", i));

            messages.Add(Axis + "Time");
            messages.Add(Axis + "AmpType");

            //CiMaster only
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
                messages.Add(Axis + "CiDeviceType");

            _GetSnapshotData.Send(messages);
        }

        private void GotSnapshotData(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))//if axis changed there are still delayed messages from the previous axis
                return;

            // -1 means there is no valid snapshot, and it leaves the shown data and
            // LastSnapshotTimeInSec unchanged.
            if (!Int64.Parse(results[SnapValIsSnapshotValidIndex].MsgReceived).Equals(-1))
            {
                FaultSnapshotControl.Data.SetNewSnapshot(results);
                LastSnapshotTimeInSec = Int64.Parse(results[SnapValIsSnapshotValidIndex].MsgReceived);
            }
        }

        private void StatusRefreshEnableChanged(bool isEnabled)
        {
            // Dispatcher.Invoke runs the panel swap on the window's UI thread and blocks the
            // caller until it is done.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                SP_Main.Visibility = isEnabled ? Visibility.Visible : Visibility.Collapsed;
                SP_Disabled.Visibility = isEnabled ? Visibility.Collapsed : Visibility.Visible;
            }));
        }

        private void OnCommandsCycleEnded()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                //IsValid = -1 => snapshot false, other => snapshot true
                var isSnapshotHappend = _SFTB_SnapshotIsValid.LongValue;
                var fHappened = !isSnapshotHappend.Equals(-1);

                // Example: the poll reads 100 while no snapshot is shown, so data is fetched and
                // 100 is stored; a later poll of 250 only sets IsNewSnapshotAvailable, leaving the
                // fetch to a refresh.
                if (fHappened)
                {
                    if (FaultSnapshotControl.Data.IsSnapshotHappend)
                    {
                        if (LastSnapshotTimeInSec != isSnapshotHappend && FaultSnapshotControl.Data.IsSnapshotHappend)
                            FaultSnapshotControl.Data.IsNewSnapshotAvailable = true;
                    }
                    else
                    {
                        GetSnapshotData();
                        // Stored at once, before the reply arrives, so the next cycle does not
                        // count the same snapshot as new.
                        LastSnapshotTimeInSec = isSnapshotHappend;
                    }
                }

                // Written every cycle, so a -1 clears the flag and the next valid value triggers a
                // fresh fetch.
                FaultSnapshotControl.Data.IsSnapshotHappend = fHappened;
            }));
        }

        #endregion Data Processing

        #region Public Methods

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            Title = "Fault Snapshot" + connectionName;

            // The control's connect result gates the buttons, IsConnected and all further setup.
            var result = FaultSnapshotControl.Connect(axis);
            BTN_RefreshAll.IsEnabled = result;
            BTN_ApplyAll.IsEnabled = result;
            BTN_SaveConfig.IsEnabled = result;
            BTN_LoadConfig.IsEnabled = result;

            IsConnected = result;

            if (result)
            {
                _StatusHandler.Connect(axis, _StatusCommands);
                _FloatingAxis.Connect(axis);
                // Lets the control's own refresh request run GetSnapshotData.
                FaultSnapshotControl.Data.OnRefreshSnapshot -= GetSnapshotData;
                FaultSnapshotControl.Data.OnRefreshSnapshot += GetSnapshotData;
            }

            // Set even when the connect fails, which pushes the axis to the control, the status
            // handler and FloatingAxis.
            Axis = axis;
            CC_Main.Content = FaultSnapshotControl;
        }

        public void Disconnect()
        {
            FaultSnapshotControl.Disconnect();
            _StatusHandler.Disconnect(true);
            IsConnected = false;
        }

        public void ForceClose()
        {
            // Position and on-top state are saved only here, because a normal close just hides the
            // window.
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);

            SettingsHandler.Instance.SetSettingsData(WindowStr + "_IsOnTop", CHECKB_StayOnTop.IsChecked.GetValueOrDefault().ToString());

            _RealClose = true;
            Close();
        }

        #endregion

        #region Private Methods

        private void FloatingWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (_RealClose)
                return;

            // Disconnects on every user close, then cancels it and hides the window for reuse.
            Disconnect();
            e.Cancel = true;
            Hide();
        }

        private void SetAxisToControls(string axis)
        {
            Axis = axis;
            // Reloads the configuration for the newly selected axis.
            FaultSnapshotControl.Config.RefreshAll();
        }

        private void BTN_RefreshAll_OnClick(object sender, RoutedEventArgs e)
        {
            FaultSnapshotControl.Config.RefreshAll();
            // Re-reads the configuration and fetches the current snapshot values on demand.
            GetSnapshotData();
        }

        private void BTN_ApplyAll_OnClick(object sender, RoutedEventArgs e)
        {
            var result = ModalDialogHandler.Instance.Show(Local.FaultSnapshot, Local.FloatingDOut_ApplyAllWarningStr,
                EDialogTheme.Normal, Local.Yes, Local.Cancel);

            // A false dialog result, from Cancel, leaves the drive configuration untouched.
            if (!result)
                return;

            FaultSnapshotControl.Config.ApplyAll();
        }

        private void BTN_SaveConfig_OnClick(object sender, RoutedEventArgs e)
        {
            // Saves without any confirmation, unlike apply and load.
            FaultSnapshotControl.Config.SaveConfig();
        }

        private void BTN_LoadConfig_OnClick(object sender, RoutedEventArgs e)
        {
            var result = ModalDialogHandler.Instance.Show(Local.FaultSnapshot, Local.FloatingDOut_LoadConfigWarningStr,
                EDialogTheme.Normal, Local.Yes, Local.Cancel);

            if (!result)
                return;

            // Runs only after the same kind of confirmation as ApplyAll.
            FaultSnapshotControl.Config.LoadConfig();
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
