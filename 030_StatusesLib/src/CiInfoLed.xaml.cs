/*
 * Shows the link state of one port as an icon with a tooltip and a connect/disconnect menu, and
 * reports per-axis connection changes to its owner. Connect picks the list of status messages to
 * poll, and each polling cycle sends the first one. MessageReceived handles each reply on the UI
 * thread and sends the next message in the list under a lock. A one-shot timer then starts the
 * next cycle. A fault state makes a background task blink the icon, gated by a reset event. The
 * disconnect menu asks whether the motor is on, confirms with the user, switches it off and only
 * then disconnects.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;

namespace StatusesLib
{
    /// <summary>
    /// Interaction logic for CiInfoLed.xaml
    /// </summary>
    public partial class CiInfoLed : UserControl
    {
        #region Constructor
        public CiInfoLed()
        {
            InitializeComponent();

            IMAGE_Icon.Visibility = System.Windows.Visibility.Hidden;

            m_Timer.Elapsed += TimerElapsed;
            m_Sender.ServiceEndedEvent += MessageReceived;
            // Only the master reacts: a reset pauses polling and its end resumes it.
            CommAPIWrapper.Instance.OnResetProgress += inReset =>
            {
                if (!CommAPIWrapper.IdentityContainer.IsCiMaster)
                    return;

                _InResetProcess = inReset;
                if (inReset)
                    m_Timer.Stop();
                else
                    HandleTimerEvent();
            };

            // Runs for the life of the process, idling on m_MRE whenever no fault is shown.
            new Task(BlinkingTask).Start();

            m_SOM_DeviceType.ServiceEndedEvent += SOM_DeviceTypeOnServiceEndedEvent;
            m_SOM_Fault.ServiceEndedEvent += SOM_FaultOnServiceEndedEvent;
            m_SOM_IsMotorOn.ServiceEndedEvent += SOM_IsMotorOnServiceEndedEvent;
            // The disconnect command goes out only after the motor-off reply completes.
            m_SOM_MotorOff.ServiceEndedEvent += (sender, args) => m_SOM_Connect.SendMessage(Port, "CiDisconnect");

        }
        #endregion

        #region Properties
        public Action<string, bool> RemoteUnitConnectionStateChanged { get; set; }
        public string Port { get; set; }

        #endregion

        #region Public
        public void Connect(string axis)
        {
            // Mnemonic keys are stored in upper case, so the lookup upper-cases the name.
            _GlobalStatSupported = CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey("CiGlobalStat".ToUpper());
            // With global status each cycle sends two queries, global status first; otherwise only
            // the connect state is polled.
            _MessagesList = _GlobalStatSupported ? new List<string> {"CiGlobalStat", "CiStatus[1]"} : new List<string> {"CiStatus[1]"};

            Port = axis;
            // One flag per axis, indexed like the bit pairs in CiGlobalStat_DataChangedEvent.
            _PortsStates = new bool[CommAPIWrapper.IdentityContainer.NumberOfAxes];

            RestartTimerAndStartQuerryIfNeed();
        }

        public bool IsPortConnected(char port)
        {
            // Without global status every port counts as connected; after Disconnect clears the
            // array, none do.
            if (!_GlobalStatSupported)
                return true;

            if (_PortsStates == null)
                return false;

            var idx = port.ToAxisIdx();
            return idx >= 0 && idx < _PortsStates.Length && _PortsStates[idx];
        }

        public void Disconnect()
        {
            m_Timer.Stop();
            lock (m_SyncSender)
            {
                if (_MessagesList != null)
                    _MessagesListIndex = _MessagesList.Count;
            }

            _PortsStates = null;
            IMAGE_Icon.Visibility = System.Windows.Visibility.Hidden;
            // Stops the blinking task.
            m_MRE.Reset();
        }
        #endregion

        #region Private functions
        private void MessageReceived(object sender, SyvaZo.Services.SyvaZoEventArgs e)
        {
            int result;
            // A non-numeric reply shows red with both strings and ends this cycle without
            // advancing; the next timer tick starts over.
            if (!int.TryParse(e.MsgReceived, out result))
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    (Action)(() =>
                    {
                        IMAGE_Icon.Source = _IconRed;
                        IMAGE_Icon.ToolTip = "Error reading Central-i Link state.\nSent: " + e.MsgSent + ", Received: " + e.MsgReceived;
                    }));

                return;
            }

            // The reply is routed by the message that was sent, because one sender serves both
            // queries.
            if (e.MsgSent.Contains("CiGlobalStat"))
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => CiGlobalStat_DataChangedEvent(result)));
            else if (e.MsgSent.Contains(CiCommons.CiConnectState))
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => UpdateCiStat_1(result)));

            lock (m_SyncSender)
            {
                // Advancing under the lock keeps the index in step with Disconnect and the timer
                // restart; after the last message nothing is sent until the timer fires.
                ++_MessagesListIndex;
                if (_MessagesListIndex < _MessagesList.Count)
                    m_Sender.SendMessage(Port, _MessagesList[_MessagesListIndex]);
            }
        }

        private void TimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            m_Timer?.Stop();
            HandleTimerEvent();
        }

        private void HandleTimerEvent()
        {
            // When the link is down or a reset is running, the timer is not restarted, so polling
            // stays stopped until Connect or the end of a reset calls in again.
            if (CommAPIWrapper.Instance.IsConnected && !_InResetProcess)
                RestartTimerAndStartQuerryIfNeed();
        }

        private void RestartTimerAndStartQuerryIfNeed()
        {
            m_Timer.Stop();

            // Both settings are read every cycle, so a change takes effect on the next tick.
            var neverUpdateAnyStatuses = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("NeverUpdateAnyStatuses", false);
            var updateRate = SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("UpdateRate_Centrali", 1);

            // While polling is disabled the timer still ticks every 500 ms, so turning updates
            // back on is noticed without reconnecting.
            if (neverUpdateAnyStatuses || updateRate == 0)
            {
                m_MRE.Reset();

                m_Timer.Interval = 500;

                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    (Action)
                        (() =>
                        {
                            IMAGE_Icon.Visibility = System.Windows.Visibility.Visible;
                            IMAGE_Icon.Source = _IconRedX;
                            IMAGE_Icon.ToolTip = "Central-i Link state status update is disabled. Refer to the Manage/Preferences tool";
                        }));
            }
            else
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    (Action)(() => IMAGE_Icon.Visibility = System.Windows.Visibility.Visible));

                // The timer starts after the first query is sent, not after the last reply.
                m_Timer.Interval = 250;
                lock (m_SyncSender)
                {
                    _MessagesListIndex = 0;
                    m_Sender.SendMessage(Port, _MessagesList[_MessagesListIndex]);
                }
            }

            m_Timer.Start();
        }

        private void BlinkingTask()
        {
            while (true)
            {
                m_MRE.WaitOne();
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => IMAGE_Icon.Source = _IconRed));
                Thread.Sleep(300);
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    (Action)
                        (() =>
                        {
                            // Only clears the icon if it is still red, so a state change made
                            // during the pause is not blanked.
                            if (IMAGE_Icon.Source == _IconRed)
                                IMAGE_Icon.Source = _IconTransparent;
                        }));
                Thread.Sleep(300);
            }
            // ReSharper disable once FunctionNeverReturns
        }

        private void UpdateCiStat_1(int val)
        {
            // Blinking stops for every state except fault, which sets it again.
            m_MRE.Reset();

            var isConnected = false;

            switch (val)
            {
                case 0:
                    IMAGE_Icon.Source = _IconTransparent;
                    IMAGE_Icon.ToolTip = "Central-i Link is disabled";
                    break;

                case 1:
                    IMAGE_Icon.Source = _IconYellow;
                    IMAGE_Icon.ToolTip = "Central-i Link is in connection process";
                    break;

                case 2:
                    // The icon's look is left to blinking; the fault code query fills the tooltip
                    // in SOM_FaultOnServiceEndedEvent.
                    m_SOM_Fault.SendMessage(Port, CiCommons.CiFault);
                    m_MRE.Set();
                    break;

                case 3:
                    isConnected = true;
                    IMAGE_Icon.Source = _IconGreen;
                    // The tooltip is completed by the device-type reply in
                    // SOM_DeviceTypeOnServiceEndedEvent.
                    m_SOM_DeviceType.SendMessage(Port, CiCommons.CiDeviceType);
                    break;

                default:
                    IMAGE_Icon.Source = _IconRed;
                    IMAGE_Icon.ToolTip = $"Unknown Central-i Link state: {CiCommons.CiConnectState}={val}";
                    break;
            }

            MENU_Connect.IsEnabled = !isConnected;
            MENU_Disconnect.IsEnabled = isConnected;
        }

        private void CiGlobalStat_DataChangedEvent(int val)
        {
            if (_PortsStates == null)
                return;

            for (var f = 0; f < CommAPIWrapper.IdentityContainer.NumberOfAxes; ++f)
            {
                // Each axis has two bits, the even one for bypass and the odd one for connected;
                // for axis 1 these are bits 2 and 3, so a value of 8 marks axis 1 as connected.
                var bypass = 1 << (f * 2);
                var connected = 1 << (f * 2 + 1);

                var valuePortConnected = (val & connected) == connected;
                var valueByPass = (val & bypass) == bypass;
                var newValue = valuePortConnected || valueByPass;

                // Owners are told only about changes, except on the first update after
                // construction, when every axis is reported.
                if (newValue != _PortsStates[f])
                {
                    _PortsStates[f] = newValue;
                    RemoteUnitConnectionStateChanged?.Invoke(f.ToAxisStr(), newValue);
                }
                else if (_IsFirstUpdate)
                {
                    RemoteUnitConnectionStateChanged?.Invoke(f.ToAxisStr(), newValue);
                }


            }

            _IsFirstUpdate = false;
        }

        private void SOM_DeviceTypeOnServiceEndedEvent(object sender, SyvaZo.Services.SyvaZoEventArgs args)
        {
            var tooltip = "Type: ";

            int type;
            if (int.TryParse(args.MsgReceived, out type))
            {
                int typeInt;
                int typeSubInt;
                CiCommons.GetTypeSubType(type, out typeInt, out typeSubInt);
                // The range check limits the type to 1 to 4, each of which has a TypeToSubTypes
                // entry.
                if (typeInt > 0 && typeInt < CiCommons.CiTypes.Count)
                {
                    tooltip += CiCommons.CiTypes[typeInt];
                    tooltip += " Subtype: " + (CiCommons.TypeToSubTypes[typeInt].ContainsKey(typeSubInt)
                                                   ? CiCommons.TypeToSubTypes[typeInt][typeSubInt]
                                                   : "Unknown");
                }
                else
                {
                    tooltip += string.Format("Unknown {0}", typeInt);
                }
            }
            else
                tooltip = "Unknown type (" + args.MsgReceived + ")";

            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                (Action)(() => IMAGE_Icon.ToolTip = "Central-i Link is connected: " + tooltip));
        }

        private void SOM_FaultOnServiceEndedEvent(object sender, SyvaZo.Services.SyvaZoEventArgs args)
        {
            string tooltip;
            int type;
            // A non-numeric reply or a code missing from CiFaults shows the raw reply.
            if (!int.TryParse(args.MsgReceived, out type) || !CiCommons.CiFaults.ContainsKey(type))
                tooltip = "Unknown (" + args.MsgReceived + ")";
            else
                tooltip = CiCommons.CiFaults[type];

            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                (Action)(() => IMAGE_Icon.ToolTip = "Central-i Link is disabled by fault: " + tooltip));
        }

        private void SOM_IsMotorOnServiceEndedEvent(object sender, SyvaZo.Services.SyvaZoEventArgs args)
        {
            // A reply of "1" means the motor is enabled, so the user must confirm; Cancel ends the
            // disconnect chain here.
            if (args.MsgReceived == "1")
            {
                if (!PCSuiteControls.ModalDialogHandler.Instance.Show("Central-i", "The motor connected at current port (" + Port + ") is Enabled.\nDisconnecting will set the motor to Disabled.\nContinue?",
                    PCSuiteControls.EDialogTheme.Cancel, "Yes", "Cancel"))
                    return;
            }

            m_SOM_MotorOff.SendMessage(Port, "MotorOn=0");
        }

        private void MenuItemConnect_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            m_SOM_Connect.SendMessage(Port, "CiConnect");
        }

        private void MenuItemDisconnect_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Disconnecting begins by reading MotorOn; the rest of the chain runs in the reply
            // handlers.
            m_SOM_IsMotorOn.SendMessage(Port, "MotorOn");
        }
        #endregion

        #region Data members
        private readonly BitmapImage _IconTransparent = new	BitmapImage(new Uri("/StatusesLib;component/Images/ci_status_transparent.png", UriKind.Relative));
        private readonly BitmapImage _IconRed			= new	BitmapImage(new Uri("/StatusesLib;component/Images/ci_status_red.png",         UriKind.Relative));
        private readonly BitmapImage _IconYellow		= new	BitmapImage(new Uri("/StatusesLib;component/Images/ci_status_yellow.png",      UriKind.Relative));
        private readonly BitmapImage _IconGreen			= new	BitmapImage(new Uri("/StatusesLib;component/Images/ci_status_green.png",       UriKind.Relative));
        private readonly BitmapImage _IconRedX			= new	BitmapImage(new Uri("/StatusesLib;component/Images/ci_x_red.png",         UriKind.Relative));
        /// <summary>
        /// Gates BlinkingTask: set while a fault is shown, reset otherwise.
        /// </summary>
        private readonly ManualResetEvent m_MRE = new ManualResetEvent(false);

        private readonly APISendWrapper m_SOM_Connect = new APISendWrapper(true);
        private readonly APISendWrapper m_SOM_DeviceType = new APISendWrapper(false);
        private readonly APISendWrapper m_SOM_Fault = new APISendWrapper(false);
        private readonly APISendWrapper m_SOM_IsMotorOn = new APISendWrapper(true);
        private readonly APISendWrapper m_SOM_MotorOff = new APISendWrapper(true);

        private bool _IsFirstUpdate = true;

        /// <summary>
        /// AutoReset is false, so each Start gives one tick and TimerElapsed decides whether to
        /// start another cycle.
        /// </summary>
        private readonly System.Timers.Timer m_Timer = new System.Timers.Timer { AutoReset = false };
        private readonly APISendWrapper m_Sender = new APISendWrapper(false);
        /// <summary>
        /// Guards the message index shared by the timer thread, the reply handler and Disconnect.
        /// </summary>
        private readonly object m_SyncSender = new object();

        private List<string>    _MessagesList;
        private int             _MessagesListIndex;

        private bool	_InResetProcess;
        private bool	_GlobalStatSupported;
        private bool[]	_PortsStates;
	    #endregion
    }
}
