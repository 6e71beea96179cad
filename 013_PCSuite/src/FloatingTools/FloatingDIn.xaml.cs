/*
 * Shows the discrete inputs of the controller, or of a remote unit when the controller is a CI
 * master, as LED rows with one LED per bit of the low and high ports. On a CI master the input
 * count arrives through _RemoteUnitID and GotCiData; otherwise Connect reads it from the message
 * table. RefreshNumOfInputs rebuilds the LEDs on the UI thread and binds the port messages to two
 * SmartIntTextBox values through _StatusHandler, and each value change repaints its row. Axis
 * selection and remote-unit events re-run this path, and the window hides until ForceClose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using ConfigurationLib;
using ConfigurationLib.Centrali;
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
    public partial class FloatingDIn : StyledWindow, IFloatingWindow, ICiRemoteUnitAware
    {
        public const string WindowStr = "FloatingDIn";

        public string WindowTitle => WindowStr;
        public bool NotForSingleAxis => false;

        private string _Axis;

        public string Axis
        {
            get { return _Axis; }
            set
            {
                // Forwarded to _FloatingAxis, which manages the axis letter, label and combo box.
                _Axis = value;
                _FloatingAxis.PCSuiteAxisChanged(value);
            }
        }

        //==============================================================
        //  private variables
        //==============================================================
        private const string _BadLed = "BAD";
        /// <summary>
        /// Index i in each list is the LED for bit i of the matching port value; UpdateLeds depends
        /// on this order.
        /// </summary>
        private readonly List<Led> _LowLeds = new List<Led>();
        private readonly List<Led> _HighLeds = new List<Led>();
        /// <summary>
        /// Hold the DInPort and DInPortHigh values that _StatusHandler delivers; each
        /// DataChangedEvent repaints the matching LED row.
        /// </summary>
        private readonly SmartIntTextBox _DInPortTB = new SmartIntTextBox();
        private readonly SmartIntTextBox _DInPortHighTB = new SmartIntTextBox();
        /// <summary>
        /// Becomes true only at the end of RefreshNumOfInputs, so on a CI master it stays false
        /// until the remote unit has answered.
        /// </summary>
        private bool _Connected = false;
        /// <summary>
        /// True from Connect until Disconnect, so on a CI master the window counts as connecting
        /// while the remote unit's reply is awaited.
        /// </summary>
        private bool _CiPending = false;
        private readonly RemoteUnitID _RemoteUnitID = new RemoteUnitID(false);
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_StatusTools");
        private bool _RealClose = false;
        /// <summary>
        /// Axis or port used for remote-unit queries and status polling; its first character is the
        /// port checked with CiInfoHandler.
        /// </summary>
        private string _AxisForCi;
        private readonly FloatingAxis _FloatingAxis;

        //==============================================================
        //  constructor
        //==============================================================
        public FloatingDIn()
        {
            InitializeComponent();

            // SetAxisToControls is handed to FloatingAxis as its callback.
            _FloatingAxis = new FloatingAxis(TB_AxisLetter, LBL_Axis, CBOX_Axis, SetAxisToControls);

            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail($"{WindowStr}_IsOnTop", false);

            _StatusHandler.StatusRefreshEnableChanged += StatusRefreshEnableChanged;
            // The remote unit's reply leads to RefreshNumOfInputs through GotCiData.
            _RemoteUnitID.OnDone += GotCiData;
            // A change to one port value repaints only the LED row that belongs to that port.
            _DInPortTB.DataChangedEvent += (stb) => { UpdateLeds(_LowLeds, stb); };
            _DInPortHighTB.DataChangedEvent += (stb) => { UpdateLeds(_HighLeds, stb); };

            TBLOCK_RemoteDis.Visibility = Visibility.Collapsed;

            Loaded += (s, e) =>
                      {
                          WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, this.GetVisualChild(0));
                      };

            // Both LED groups start hidden and empty until a connection sizes them.
            Clear();
        }

        //==================================================================
        //  our methods
        //==================================================================
        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            Title = Local.Format(Local.FloatingDIn_Title, connectionName);
            TBLOCK_RemoteDis.Visibility = Visibility.Collapsed;

            // The title and the remote-disconnected note are updated even when this return skips
            // the connection.
            if (connectOnlyIfVisible && Visibility != Visibility.Visible)
            {
                return;
            }

            // Stored before the already-connected check so later remote-unit events are matched
            // against the newest axis.
            _AxisForCi = axis;

            if (_Connected)
            {
                return;
            }

            //is DIn mode present
            MessageData msg = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("DInMode");
            if (msg == null)
            {
                // Without a DInMode message the window stays cleared and unconnected, so a later
                // Connect tries again.
                return;
            }

            CiInfoHandler.Instance.UnregisterRemoteUnitListener(this);
            CiInfoHandler.Instance.RegisterRemoteUnitListener(this);
            _CiPending = true;

            _FloatingAxis.Connect(axis);

            // On a CI master the input count comes from the remote unit through OnDone and
            // GotCiData, and _Connected stays false until then.
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                GetNumOfInputs();
                return;
            }

            // A plain controller identifies itself to _RemoteUnitID so its hardware info can be
            // looked up, then takes the low count from DInMode's MaxArrayIndex and the high count
            // from the DInLogHigh maximum value.
            _RemoteUnitID.SetForController(CommAPIWrapper.IdentityContainer.ProductType, CommAPIWrapper.Versions.ProductVariant);

            //should get the number of DIn
            RefreshNumOfInputs(msg.MaxArrayIndex, InputsOutputsHelper.GetNumByMaxValue("DInLogHigh"));
        }

        //==================================================================
        public void Disconnect()
        {
            // Stops remote-unit connection events for this window.
            CiInfoHandler.Instance.UnregisterRemoteUnitListener(this);
            _CiPending = false;

            if (!_Connected)
            {
                return;
            }

            _Connected = false;
            _StatusHandler.Disconnect(true);
            _FloatingAxis.Clear();
            Clear();
        }

        //==================================================================
        public void OnRemoteUnitConnectionChanged(string port, bool isConnected)
        {
            // Events for other ports are ignored; the whole port string must equal _AxisForCi.
            if (port != _AxisForCi)
            {
                return;
            }

            SetCiState();

            if (_Connected)
            {
                // While connected, a change in the unit's connection triggers a new count query,
                // which rebuilds the LEDs.
                GetNumOfInputs();
            }
        }

        //==================================================================
        private void SetCiState()
        {
            // Shows the remote-disconnected note when the port named by the first character of
            // _AxisForCi is not connected.
            TBLOCK_RemoteDis.Visibility = CiInfoHandler.Instance.IsPortConnected(_AxisForCi[0]) ? Visibility.Collapsed : Visibility.Visible;
        }

        //==================================================================
        private void StatusRefreshEnableChanged(bool isEnabled)
        {
            // Dispatcher.Invoke runs the swap between the LED panel and the disabled panel on the
            // window's thread and waits for it.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                                                    {
                                                                        SP_Main.Visibility = isEnabled ? Visibility.Visible : Visibility.Collapsed;
                                                                        SP_Disabled.Visibility = isEnabled ? Visibility.Collapsed : Visibility.Visible;
                                                                    }));
        }

        //==================================================================
        private void SetAxisToControls(string axis)
        {
            _StatusHandler.Axis = axis;
            // On a CI master the chosen axis is also the remote port, so picking one queries that
            // unit's inputs again and rebuilds the LEDs.
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                _AxisForCi = axis;
                GetNumOfInputs();
            }
        }
        //==================================================================
        private void GetNumOfInputs()
        {
            _RemoteUnitID.Refresh(_AxisForCi);
        }

        //==================================================================
        private void GotCiData()
        {
            // This path passes a high count of zero, so the high row stays hidden for a remote
            // unit.
            if (!_Connected && !_CiPending)
            {
                return;
            }

            RefreshNumOfInputs(CiCommons.NumOfDiscreteInputs(_RemoteUnitID), 0);
        }

        private static readonly Thickness _LedMargin = new Thickness(5, 5, 0, 0);

        private static Dictionary<int, IOInfo> ShiftInfo(Dictionary<int, IOInfo> pInfo, int offset)
        {
            if (pInfo == null)
            {
                return null;
            }

            var shifted = new Dictionary<int, IOInfo>();
            foreach (var kv in pInfo)
            {
                shifted[kv.Key - offset] = kv.Value;
            }

            return shifted;
        }

        private void InitLeds(int nLeds, Dictionary<int, IOInfo> pInfo, List<Led> ledsList, WrapPanel wp, string dinp)
        {
            for (var i = 0; i < nLeds; i++)
            {
                // LED labels are 1-based while the bit in the tooltip is 0-based. For example, the
                // LED labelled 3 reads DInPort[bit_2].
                var led = new Led
                          {
                              LedText = (i + 1).ToString(),
                              Margin = _LedMargin,
                              Width = 40
                          };

                var name = $"{dinp}[bit_{i}]; ";
                led.ToolTip = Local.Format(Local.FloatingDIn_ToolTip, name);
                ledsList.Add(led);
                wp.Children.Add(led);

                // With null pInfo or no entry for i, the LED stays normal. An IsNA entry greys the
                // LED, puts the reason in the tooltip and marks it _BadLed so UpdateLeds leaves it
                // alone.
                if (pInfo?.ContainsKey(i) == true)
                {
                    var ioInfo = pInfo[i];

                    if (ioInfo.IsNA)
                    {
                        led.LedColor = GeneralLed.DisabledLedColor;
                        led.ToolTip = name + "Disabled: " + ioInfo.WhyNA;
                        led.Name = _BadLed;
                    }
                }
            }
        }

        //==================================================================
        private void RefreshNumOfInputs(int nLow, int nHigh)
        {
            Dictionary<int, IOInfo> pInfo = HWInfoHandler.GetProductHWInfo(_RemoteUnitID)?.DInputs;
            
            // If VerifyDbIntegrity rejects the hardware info for the total input count, the error
            // is shown and the info dropped, so every LED is built without hardware annotations.
            if (!HWInfoHandler.VerifyDbIntegrity(nLow + nHigh, pInfo))
            {
                HWInfoHandler.ShowIntegrityError("#Discrete Inputs");
                pInfo = null;
            }

            // Invoke waits for the rebuild, so _Connected below is set only after the LEDs and
            // bindings exist. Polling stops and the old LEDs are cleared first, so a repeated call
            // never doubles the rows.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                _StatusHandler.Disconnect(false);
                Clear();

                // when the CI is not connected, else the Refresh will take the parameters default value and then the buttos and the leds will be irrelevant to the PP
                if (CommAPIWrapper.IdentityContainer.IsCiMaster)
                {
                    SetCiState();
                }

                var list = new List<MsgToControlArgs>();

                if (nLow > 0)
                {
                    //we have discrete inputs
                    TBLOCK_Note.Visibility = Visibility.Collapsed;
                    GBOX_Low.Visibility = Visibility.Visible;

                    InitLeds(nLow, pInfo, _LowLeds, WP_Low, "DInPort");

                    // Binds the DInPort message to _DInPortTB so that polled values reach
                    // UpdateLeds.
                    list.Add(new MsgToControlArgs("DInPort", _DInPortTB));
                }
                else
                {
                    //no discrete inputs
                    TBLOCK_Note.Visibility = Visibility.Visible;
                    // With no low inputs, a note names the source as either the remote unit or the
                    // controller.
                    TBLOCK_Note.Text = Local.Format(Local.FloatingDIn_NoteText,
                                                    CommAPIWrapper.IdentityContainer.IsCiMaster ? Local.FloatingDIn_RemoteUnit : Local.FloatingDIn_Controller);
                    GBOX_Low.Visibility = Visibility.Collapsed;
                }

                if (nHigh > 0)
                {
                    GBOX_High.Visibility = Visibility.Visible;
                    InitLeds(nHigh, ShiftInfo(pInfo, nLow), _HighLeds, WP_High, "DInPortHigh");
                    
                    list.Add(new MsgToControlArgs("DInPortHigh", _DInPortHighTB));
                }
                else
                {
                    GBOX_High.Visibility = Visibility.Collapsed;
                }

                // Polling starts only when at least one port exists. With both counts at zero, the
                // window is still marked connected but shows only the note.
                if (list.Count > 0)
                {
                    _StatusHandler.Connect(_AxisForCi, list);
                }
            }));

            _Connected = true;
        }

        //==================================================================
        //==================================================================
        //! change the leds state
        private void UpdateLeds(List<Led> leds, SmartIntTextBox dInPortTB)
        {
            // Example: with Value 5 (binary 101) and three LEDs, the LEDs labelled 1 and 3 turn
            // dark green and the LED labelled 2 shows the initial color.
            for (int i = 0; i < leds.Count; i++)
            {
                var curLed = leds[i];
                if (curLed.Name == _BadLed)
                {
                    continue;
                }

                if (!dInPortTB.IsValid)
                {
                    //data is invalid
                    curLed.LedColor = GeneralLed.DisabledLedColor;
                    continue;
                }

                // On a CI master whose port is down, the LED is greyed and shows the disconnected
                // text. Only the first such pass saves the real tooltip in Tag, so later passes
                // cannot overwrite it with the disconnected text.
                if (CommAPIWrapper.IdentityContainer.IsCiMaster && !CiInfoHandler.Instance.IsPortConnected(_AxisForCi[0]))
                {
                    // DIn is disabled in this case
                    curLed.LedColor = GeneralLed.DisabledLedColor;

                    if (curLed.Tag == null)
                    {
                        curLed.Tag = curLed.ToolTip?.ToString();
                    }

                    curLed.ToolTip = CiInfoHandler.DisconnectedStr;
                    continue;
                }

                //data is valid - change leds state
                bool tempState = (((dInPortTB.Value >> i) & 0x1) == 0x1);

                curLed.LedColor = tempState ? PCSuiteCommons.Commons.CLR_GreenDark : GeneralLed.InitialLedColor;
                
                // Tag holds a saved tooltip only after a disconnected pass. Restoring it and
                // clearing Tag brings back the normal tooltip once valid data flows again.
                if (curLed.Tag != null)
                {
                    curLed.ToolTip = curLed.Tag?.ToString();
                    curLed.Tag = null;
                }
            }
        }

        //==================================================================
        private void Clear()
        {
            GBOX_Low.Visibility = Visibility.Collapsed;
            GBOX_High.Visibility = Visibility.Collapsed;

            // Emptying the lists means UpdateLeds does nothing until InitLeds runs again.
            _LowLeds.Clear();
            _HighLeds.Clear();
            WP_Low.Children.Clear();
            WP_High.Children.Clear();
        }

        //==================================================================
        //if we press the 'X' button of the dialog, the window would be closed but we want only to hide it
        private void FloatingDInWindow_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Disconnect runs on every close attempt, including one that is turned into a hide.
            if (_Connected || _CiPending)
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

        //==================================================================
        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData($"{WindowStr}_IsOnTop", CHECKB_OnTop.IsChecked.GetValueOrDefault().ToString());
            // Must come before Close so the Closing handler lets the window close instead of
            // hiding it.
            _RealClose = true;
            Close();
        }
    }
}
