/*
 * Shows one controller fault snapshot on screen. Connect sizes the value and user-parameter lists
 * from the controller's message table and groups the status LEDs. SetNewSnapshot then copies a
 * flat list of read results into those lists by position and pushes position, velocity, motion
 * status, fault text, motor current, motion reason and LED bits to the screen. Screen writes go
 * through the dispatcher, and bindings learn of changes through PropertyChanged. Connect must run
 * before SetNewSnapshot, because the lists are only sized there and the snapshot writes into them
 * by index.
 */
using SyvaZo;
using SyvaZo.Services;
using PCSuiteCommons;
using PCSuiteControls;
using StatusesLib;
using StatusesLib.Messages;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DataRecLib.FaultSnapshot
{
    /// <summary>
    /// Interaction logic for FaultDataView.xaml
    /// </summary>
    public partial class FaultDataView : UserControl, INotifyPropertyChanged
    {
        public Action<string> OnError { get; set; }
        /// <summary>
        /// Called by the refresh button; when it is null, a click only clears
        /// IsNewSnapshotAvailable.
        /// </summary>
        public  Action OnRefreshSnapshot { get; set; }
        private bool _IsSnapshotHappend;
        public bool IsSnapshotHappend
        {
            get { return _IsSnapshotHappend; }
            set
            {
                _IsSnapshotHappend = value;
                OnPropertyChanged("IsSnapshotHappend");
            }
        }
        private bool _IsNewSnapshotAvailable;
        public bool IsNewSnapshotAvailable
        {
            get
            {
                return _IsNewSnapshotAvailable;
            }
            set
            {
                _IsNewSnapshotAvailable = value;
                OnPropertyChanged("IsNewSnapshotAvailable");
            }
        }
        public string SnapshotTime { get; set; } = "";

        /// <summary>
        /// One slot per ConFltSnapVal array index, created once in Connect and then overwritten by
        /// position in SetNewSnapshot, so reads such as index 6 for position depend on that order.
        /// </summary>
        public List<string> SnapshotValues { get; } = new();
        /// <summary>
        /// Parallel to SnapshotUserParamValueIsValid: slot i holds the parameter name or
        /// "undefined", and the flag at i says whether its code was nonzero.
        /// </summary>
        public List<string> SnapshotUserParameters { get; } = new();
        public List<bool> SnapshotUserParamValueIsValid { get; } = new();
        private readonly LedsConatiner Leds = new(96, new Thickness(12, 0, 0, 0));              // width for 16 columns = leds width * columns number

        #region Leds Handling

        private readonly CanDescriptionBuilder _CDB = new();
        private bool _StallCfgSupported;

        private List<Led> _InfoLeds;
        private List<Led> _HwProtect;
        private List<GeneralLed> _StatRegLeds;
        private readonly MessageHandler _MH = new();
        public List<List<Led>> ListOfLedsLists { get; set; }              // leds group lists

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
        public string Axis { get; set; }
        #endregion Leds Handling
        public FaultDataView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Returns without changing any state when the controller has no ConFltSnapVal message, so
        /// IsConnected keeps its old value. The lists and LED groups are built only while the lists
        /// are empty, so a reconnect keeps them. The stall LED and hardware-protection setup run on
        /// every call.
        /// </summary>
        public void Connect(string axis)
        {
            MessageData mdConFltSnapVal = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ConFltSnapVal");
            if (mdConFltSnapVal == null)
            {
                return;
            }
            IsConnected = true;
            Axis = axis;
            // This guard stops a second connect from appending more slots to lists that already
            // have them.
            if (SnapshotValues.Count == 0)
            { 
                MessageData mdConFltSnapSrc = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ConFltSnapSrc");

                // The loop runs MaxArrayIndex times, so a MaxArrayIndex of 20 gives 20 empty
                // slots, indices 0 to 19.
                for (int iRep = 1; iRep <= mdConFltSnapVal.MaxArrayIndex; iRep++)
                {
                    SnapshotValues.Add("");
                }
                // The name list and the validity list get the same length, one slot per
                // ConFltSnapSrc index.
                for (int iRep = 1; iRep <= mdConFltSnapSrc.MaxArrayIndex; iRep++)
                {
                    SnapshotUserParameters.Add("");
                    SnapshotUserParamValueIsValid.Add(false);
                }

                _StatRegLeds = Leds.GetStatRegList();

                _HwProtect = Leds.GetHwProtectList();

                _InfoLeds = new() { Leds.LED_BrakeLock, // BrakeWasLocked
                                        Leds.LED_HomeSwitch,
                                        Leds.LED_RegenerationOn,
                                        null,   // Fan Fault 
                                        null,   // Activate torque for stall torq mode
                                        Leds.LED_DynamicBrake };

                List<Led> limitsList = Leds.GetLimitsList();
                List<Led> critical1List = Leds.GetCriticalList(false);     // No LED_MotPhase (set false = no LED_SecurityRelayOpen)
                List<Led> critical2List = new() { Leds.LED_CurrWarn, Leds.LED_PwrTempWarn, Leds.LED_CalcFilters,
                                                   Leds.LED_NoCommut, null, Leds.LED_VBusWarn, Leds.LED_MotorTempWarn,
                                                   Leds.LED_CalcFFailed, Leds.LED_ITLimitation};
                // start to create led indication from upper right
                ListOfLedsLists = new List<List<Led>>() { critical1List, critical2List, limitsList, _InfoLeds, _HwProtect };
            }
            // The stall LED is visible only when the controller lists a StallCfg mnemonic; the
            // name is lowercased like every lookup into this set.
            _StallCfgSupported = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("StallCfg".ToLower());
            Leds.LED_StallStat.Visibility = _StallCfgSupported ? Visibility.Visible : Visibility.Hidden;
            InitHwProtectLeds();

        }
        public void Disconnect()
        {
            IsConnected = false;
        }


        /// <summary>
        /// The results hold the ConFltSnapVal values first and then the ConFltSnapSrc codes, in
        /// that order, and the method reads them purely by position.
        /// </summary>
        public void SetNewSnapshot(List<SyvaZoEventArgs> results)
        {
            MessageData mdConFltSnapVal = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ConFltSnapVal");
            MessageData mdConFltSnapSrc = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ConFltSnapSrc");


            // Raw text is copied one to one, so the value at slot i is results[i].
            for (int iRep = 0; iRep < mdConFltSnapVal.MaxArrayIndex; iRep++)
            {
                SnapshotValues[iRep] = results[iRep].MsgReceived;
            }

            int ind = 0;
            // For example, with 20 value slots and 4 source slots, results[20] to results[23] fill
            // user parameters 0 to 3, and ind tracks the target slot.
            for (int iRep = mdConFltSnapVal.MaxArrayIndex; iRep < mdConFltSnapVal.MaxArrayIndex + mdConFltSnapSrc.MaxArrayIndex; iRep++)
            {
                // A code of 0 marks the slot invalid and shows "undefined"; any other code is
                // passed to GetParameterFromCanDescription. Text that is not an integer throws a
                // FormatException and ends the update here.
                int userParVal = int.Parse(results[iRep].MsgReceived);
                SnapshotUserParamValueIsValid[ind] = userParVal != 0;
                if (userParVal == 0) // userParamVal = 0 --> undefined parameter
                {
                    SnapshotUserParameters[ind] = "undefined";
                }
                else
                {
                    SnapshotUserParameters[ind] = _CDB.GetParameterFromCanDescription(int.Parse(results[iRep].MsgReceived), CommAPIWrapper.MessagesContainer);
                }
                ind++;
            }

            // Result 18 is passed as the elapsed time and result 13 as the fault time;
            // SetSnapshotTime combines them.
            SetSnapshotTime(results[18].MsgReceived, results[13].MsgReceived);        // time in sec

            // Invoke runs the block on the control's UI thread and waits for it to finish, so
            // these text writes complete before the status handlers below run.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                TBLOCK_Position.Text = SnapshotValues[6];
                TBLOCK_Velocity.Text = SnapshotValues[7];
                TBLOCK_MotionStatus.Text = MotionStat.HandleMessage(int.Parse(SnapshotValues[5]));  // 005) MotStat  = MotionStat
            }));

            /* Handle statuses */
            SetMotorCurrentToSnapshot();
            SetConFltToSnapshot();
            SetMotionReasonToSnapshot();
            // Status register bits come from results[4], and the hardware-protect bits come from
            // results[10] and results[19].
            SetStatRegBits(int.Parse(results[4].MsgReceived));
            Leds.SetHWProtectBits(int.Parse(results[10].MsgReceived), int.Parse(results[19].MsgReceived));

            /* Set new snapshot indicators*/
            OnPropertyChanged("SnapshotTime");
            OnPropertyChanged("SnapshotValues");
            OnPropertyChanged("SnapshotUserParameters");
            OnPropertyChanged("SnapshotUserParamValueIsValid");
        }
        private void SetConFltToSnapshot()
        {
            // The values at indices 9 and 11 are turned into full text, tooltip and colour on the
            // calling thread; only the assignment runs on the UI thread.
            MessageHandler.HandleConFltHelper(SnapshotValues[9], SnapshotValues[11], out string conFltFullText, out string toolTip, out System.Windows.Media.Brush fg);

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                TBLOCK_ConFlt.Text = conFltFullText;
                TBLOCK_ConFlt.ToolTip = toolTip;
                TBLOCK_ConFlt.Foreground = fg;
            }));
        }
        /// <summary>
        /// Both arguments are whole seconds, and the result is now minus (time - faultTime). For
        /// example, "100" and "40" give 60 s, so the shown time is one minute before now; a larger
        /// fault time gives a moment after now. The text uses the current culture's date format.
        /// </summary>
        private void SetSnapshotTime(string timeParameter, string faultTimeInSec)
        {
            TimeSpan time = new(0, 0, int.Parse(timeParameter));
            TimeSpan faultTime = new(0, 0, int.Parse(faultTimeInSec));

            SnapshotTime = DateTime.Now.Subtract(time - faultTime).ToString();
        }
        private void SetMotorCurrentToSnapshot()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // An integer is divided by 1000, so 1500 shows as 1.5; any other text is shown
                // unchanged.
                if (int.TryParse(SnapshotValues[8], out int value))
                {
                    TBLOCK_MotorCurrent.Text = (value / 1000.0).ToString();
                }
                else
                {
                    TBLOCK_MotorCurrent.Text = SnapshotValues[8];
                }
            }));
        }
        /// <summary>
        /// Each LED shifts the register right by its Bit and keeps two bits for Dbl LEDs or one bit
        /// otherwise. For example, register 12 (binary 1100) with Bit 2 gives 3 for a Dbl LED and 1
        /// for a single-bit LED.
        /// </summary>
        private void SetStatRegBits(int statRegVal)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                foreach (var genLed in _StatRegLeds)
                {
                    int tmp = statRegVal >> genLed.Bit;
                    int normVal = genLed.LedType == GeneralLed.Type.Dbl ? tmp & 0x3 : tmp & 0x1;
                    genLed.Handle(normVal);
                }
            }));
            // Raised after the dispatcher block has finished, so the grouped LEDs rebind with
            // their new states.
            OnPropertyChanged("ListOfLedsLists");
        }
        private void SetMotionReasonToSnapshot()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // These defaults go in by ref and HandleMessage may replace them; the value at
                // index 12 is the code being described.
                System.Windows.Media.Brush clr = Commons.CLR_Blue;
                string tooltip = "MotionReason;";
                string message = _MH.HandleMessage("MotionReason".ToUpper(), // mnemonic special handling, hence the ToUpper
                                            int.Parse(SnapshotValues[12]), new ServiceData(), ref clr, ref tooltip);

                TBLOCK_LastMotionEndedDueTo.Text = message;
                TBLOCK_LastMotionEndedDueTo.ToolTip = tooltip;
            }));
        }

        private void InitHwProtectLeds()
        {
            // Without HWProtectBits support, the LED and its group box are hidden and the
            // protection LEDs are never initialized.
            if (!CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("HWProtectBits".ToLower()))
            {
                Leds.LED_HWProtections.Visibility = Visibility.Hidden;
                GB_HWProtect.Visibility = Visibility.Hidden;
                return;
            }
            Leds.LED_HWProtections.Visibility = Visibility.Visible;
            GB_HWProtect.Visibility = Visibility.Visible;
            Leds.InitHwProtectLeds();
        }

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Buttons

        private void Button_RefreshSnapshotClick(object sender, RoutedEventArgs e)
        {
            // The callback runs first, then the flag is cleared; the flag clears even when no
            // handler is set.
            OnRefreshSnapshot?.Invoke();
            IsNewSnapshotAvailable = false;
        }

        #endregion
    }
}
