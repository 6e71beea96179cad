/*
 * Shows the controller's or remote unit's discrete inputs as rows of LEDs, split into a low port
 * and an optional high port. Connect gets the input counts in one of two ways. On a CI master, the
 * remote unit ID is refreshed and its OnDone event leads to GotCiData. Otherwise the counts are
 * read from message metadata. RefreshNumOfInputs then rebuilds the LEDs on the UI thread and hands
 * two SmartIntTextBox value holders to the StatusHandler. Each value change repaints its LEDs bit
 * by bit. A FloatingAxis manages the axis combo and calls SetAxisToControls whenever the effective
 * axis changes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using ConfigurationLib.Centrali;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using StatusesLib;
using ConfigurationLib;
using PCSuiteCommons;

namespace PCSuite.FloatingTools
{
    /// <summary>
    /// Interaction logic for FloatingDIn.xaml
    /// </summary>
    public partial class FloatingDIn : IFloatingWindow
    {
        /// <summary>
        /// Title and key for saving and restoring the window position.
        /// </summary>
        public const          string WindowStr        = "FloatingDIn";
        private static readonly Thickness _LedMargin  = new Thickness(5,5,0,0);
        
        public string WindowTitle => WindowStr;
        
        public bool NotForSingleAxis => false;
        
        private string _Axis;
        /// <summary>
        /// Passed to FloatingAxis, which applies it only while its Active entry is selected.
        /// </summary>
        public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                _FloatingAxis.PCSuiteAxisChanged(value);
            }
        }
        
        /// <summary>
        /// LED i shows bit i of the matching port value.
        /// </summary>
        private readonly List<Led> _LowLeds  = new List<Led>();
        private readonly List<Led> _HighLeds = new List<Led>();
        
        /// <summary>
        /// These receive the port values from the StatusHandler; their DataChangedEvent repaints
        /// the matching LED list.
        /// </summary>
        private readonly SmartIntTextBox _DInPortTB     = new SmartIntTextBox();
        private readonly SmartIntTextBox _DInPortHighTB = new SmartIntTextBox();
        
        /// <summary>
        /// Set at the end of RefreshNumOfInputs. Connect returns early while it is true, and
        /// Disconnect does nothing while it is false.
        /// </summary>
        private bool _Connected;
        /// <summary>
        /// Its first character is used as the port for CiInfoHandler, so it must be non-empty
        /// before SetCiState or UpdateLeds checks the port.
        /// </summary>
        private string _AxisForCi;
        private bool _RealClose;

        private readonly RemoteUnitID _RemoteUnitID = new RemoteUnitID(false);
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_StatusTools");

        private readonly FloatingAxis _FloatingAxis;

        public FloatingDIn()
        {
            InitializeComponent();

            // Setting the combo selection in FloatingAxis raises SelectionChanged, which reaches
            // SetAxisToControls.
            _FloatingAxis = new FloatingAxis(TB_AxisLetter, LBL_Axis, CBOX_Axis, SetAxisToControls);
            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingDIn_IsOnTop", false);
            
            _StatusHandler.StatusRefreshEnableChanged += StatusRefreshEnableChanged;
            _RemoteUnitID.OnDone                      += GotCiData;
            
            _DInPortTB.DataChangedEvent += sitb => UpdateLeds(_LowLeds, sitb);
            _DInPortHighTB.DataChangedEvent += sitb => UpdateLeds(_HighLeds, sitb);
            
            TBLOCK_RemoteDis.Visibility = Visibility.Collapsed;
            // Events for other ports are ignored. For this port, the disconnected banner is
            // updated and, if connected, the input count is read again.
            CiInfoHandler.Instance.RemoteUnitConnectionStateChanged += (port, _) =>
            {
                if (port != _AxisForCi)
                    return;
                
                SetCiState();
                if (_Connected)
                    GetNumOfInputs();
            };

            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, this.GetVisualChild(0));
            
            // Starts with both LED groups collapsed and empty.
            Clear();
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            Title                       = "Floating Window - Discrete Inputs" + connectionName;
            TBLOCK_RemoteDis.Visibility = Visibility.Collapsed;
            
            // A hidden window called with connectOnlyIfVisible keeps its old _AxisForCi and does
            // not connect.
            if (connectOnlyIfVisible && Visibility != Visibility.Visible)
                return;
            
            _AxisForCi = axis;
            // An already connected window only records the new axis here.
            if (_Connected)
                return;
            
            // Without the DInMode message the window stays unconnected, and the axis combo is not
            // filled.
            var mData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("DInMode");
            if (mData == null)
                return;
            
            _FloatingAxis.Connect(axis);

            // On a CI master the counts come later, through GotCiData. Otherwise the remote unit
            // ID is set for the controller itself so that the hardware-info lookup in
            // RefreshNumOfInputs matches it.
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                GetNumOfInputs();
            }
            else
            {
                _RemoteUnitID.SetForController(CommAPIWrapper.IdentityContainer.ProductType, CommAPIWrapper.IdentityContainer.ProductVariant);
                RefreshNumOfInputs(mData.MaxArrayIndex, InputsOutputsHelper.GetNumByMaxValue("DInLogHigh"));
            }
        }
        
        public void Disconnect()
        {
            // Status polling stops before the axis controls and LEDs are cleared.
            if (!_Connected) return;
            _Connected = false;
            _StatusHandler.Disconnect(forceAnimationReset: true);
            _FloatingAxis.Clear();
            Clear();
        }
        
        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingDIn_IsOnTop", (CHECKB_OnTop.IsChecked == true).ToString());
            _RealClose = true;
            Close();
        }

        private void SetCiState()
        {
            TBLOCK_RemoteDis.Visibility = CiInfoHandler.Instance.IsPortConnected(_AxisForCi[0]) ? Visibility.Collapsed : Visibility.Visible;
        }

        private void StatusRefreshEnableChanged(bool isEnabled)
        {
            // The UI change is run through the window's Dispatcher so this handler can be raised
            // from any thread.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                SP_Main.Visibility     = isEnabled ? Visibility.Visible : Visibility.Collapsed;
                SP_Disabled.Visibility = isEnabled ? Visibility.Collapsed : Visibility.Visible;
            }));
        }

        /// <summary>
        /// On a CI master the chosen axis also selects the remote unit, so the input count is
        /// refreshed for it.
        /// </summary>
        private void SetAxisToControls(string axis)
        {
            _StatusHandler.Axis = axis;
            
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                _AxisForCi = axis;
                GetNumOfInputs();
            }
        }

        private void GetNumOfInputs()
        {
            _RemoteUnitID.Refresh(_AxisForCi);
        }

        private void GotCiData()
        {
            // A remote unit only fills the low port; a high count of 0 keeps the high group
            // collapsed.
            RefreshNumOfInputs(CiCommons.NumOfDiscreteInputs(_RemoteUnitID), 0);
        }

        /// <summary>
        /// LED text is 1-based while bits are 0-based. High LEDs continue the info index after the
        /// low ones, so with 8 low LEDs, high LED index 2 looks up entry 10. This needs _LowLeds
        /// filled first. LEDs marked as not available are named "BAD" so UpdateLeds never repaints
        /// them.
        /// </summary>
        private void InitLeds(int nLeds, Dictionary<int, IOInfo> pInfo, List<Led> ledsList, WrapPanel wp, string dinp)
        {
            for (var i = 0; i < nLeds; i++)
            {
                string Tooltip = $"{dinp}[bit_{i}]; ";

                var led = new Led
                {
                    LedText = (i+1).ToString(),
                    Margin = _LedMargin,
                    Width = 40,
                    ToolTip = Tooltip + "Status of this discrete input, checked when activated"
                };
                ledsList.Add(led);
                wp.Children.Add(led);

                var infoIdx = ledsList == _HighLeds ? _LowLeds.Count + i : i;
                if (pInfo != null && pInfo.ContainsKey(infoIdx) && pInfo[infoIdx].IsNA)
                {
                    led.LedColor = GeneralLed.DisabledLedColor;
                    led.ToolTip = Tooltip + "Disabled: " + pInfo[infoIdx].WhyNA;
                    led.Name = "BAD";
                }
            }
        }

        private void RefreshNumOfInputs(int nLow, int nHigh)
        {
            // If the hardware info does not match the total input count, an error is shown and the
            // info is dropped, so no LED is marked as not available.
            var pInfo = ConfigurationLib.HWInfoHandler.GetProductHWInfo(_RemoteUnitID)?.DInputs;
            if (!ConfigurationLib.HWInfoHandler.VerifyDbIntegrity(nLow + nHigh, pInfo))
            {
                ConfigurationLib.HWInfoHandler.ShowIntegrityError("#Discrete Inputs");
                pInfo = null;
            }

            // Dispatcher.Invoke runs synchronously, so the LEDs exist by the time _Connected is
            // set below.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                // Polling stops without clearing the port, and the old LEDs are removed before new
                // ones are built.
                _StatusHandler.Disconnect(clearPort: false);
                Clear();
                if (CommAPIWrapper.IdentityContainer.IsCiMaster)
                    SetCiState();

                var ciRequests = new List<MsgToControlArgs>();
                
                // The low group is built before the high group, as the info index in InitLeds
                // requires.
                if (nLow > 0)
                {
                    TBLOCK_Note.Visibility = Visibility.Collapsed;
                    GBOX_Low.Visibility    = Visibility.Visible;
                    InitLeds(nLow, pInfo, _LowLeds, WP_Low, "DInPort");
                    ciRequests.Add(new MsgToControlArgs("DInPort", _DInPortTB));
                }
                else
                {
                    TBLOCK_Note.Visibility = Visibility.Visible;
                    TBLOCK_Note.Text = $@"Connected {(CommAPIWrapper.IdentityContainer.IsCiMaster ? "remote unit" : "controller")} does not include discrete inputs";
                    GBOX_Low.Visibility = Visibility.Collapsed;
                }
                if (nHigh > 0)
                {
                    GBOX_High.Visibility = Visibility.Visible;
                    InitLeds(nHigh, pInfo, _HighLeds, WP_High, "DInPortHigh");
                    ciRequests.Add(new MsgToControlArgs("DInPortHigh", _DInPortHighTB));
                    
                }
                else
                {
                    GBOX_High.Visibility = Visibility.Collapsed;
                }

                // The status handler is connected only when at least one port has inputs.
                if (ciRequests.Count > 0)
                    _StatusHandler.Connect(_AxisForCi, ciRequests);
            }));
            
            _Connected = true;
        }

        /// <summary>
        /// Bit i of the value drives LED i; for example, value 5 (binary 101) lights LEDs 1 and 3.
        /// An invalid value greys all LEDs. When a CI master's remote port is down, the original
        /// tooltip is saved once in Tag and replaced by a warning, and it is restored on the next
        /// valid update.
        /// </summary>
        private void UpdateLeds(List<Led> leds, SmartIntTextBox dInPortTB)
        {
            for (var i = 0; i < leds.Count; i++)
            {
                var led = leds[i];
                if (led.Name == "BAD") continue;
                
                if (!dInPortTB.IsValid)
                {
                    led.LedColor = GeneralLed.DisabledLedColor;
                    continue;
                }

                if (CommAPIWrapper.IdentityContainer.IsCiMaster && !CiInfoHandler.Instance.IsPortConnected(_AxisForCi[0]))
                {
                    led.LedColor = GeneralLed.DisabledLedColor;
                    if (led.Tag == null)
                        led.Tag = led.ToolTip?.ToString();
                    led.ToolTip = "Remote Central-i unit disconnected. Data is invalid.";
                    continue;
                }
                bool state = ((dInPortTB.Value >> i) & 1) == 1;
                led.LedColor = state ? Commons.CLR_GreenDark : GeneralLed.InitialLedColor;
                if (led.Tag != null)
                {
                    // Restore tooltip
                    led.ToolTip = led.Tag.ToString();
                    led.Tag = null;
                }
            }
        }

        /// <summary>
        /// The note text and the disconnected banner are not touched here.
        /// </summary>
        private void Clear()
        {
            GBOX_Low.Visibility  = Visibility.Collapsed;
            GBOX_High.Visibility = Visibility.Collapsed;
            _LowLeds.Clear();
            _HighLeds.Clear();
            WP_Low.Children.Clear();
            WP_High.Children.Clear();
        }

        /// <summary>
        /// A close from the user disconnects and hides the window; only ForceClose closes it for
        /// real.
        /// </summary>
        private void FloatingDInWindow_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_Connected) Disconnect();
            
            if (_RealClose)
                return;
            
            e.Cancel = true;
            Hide();
        }

        /// <summary>
        /// Goes through the Closing handler, so this hides the window unless ForceClose ran.
        /// </summary>
        void IFloatingWindow.Close() => Close();
    }
}
