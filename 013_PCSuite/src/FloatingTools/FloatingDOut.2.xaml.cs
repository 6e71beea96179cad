/*
 * Shows one LED per discrete output of the selected axis and lets the user toggle a bit of
 * DOutPort by clicking its LED. Connect picks the output count in one of two ways: a remote-unit
 * query (GotCiData) when IsCiMaster is set, or the DOutMode array size otherwise. Either way
 * RefreshNumOfOutputs builds the LEDs and starts polling DOutPort into _DOutPortSITB, whose text
 * changes recolor the LEDs. A click is a chain of replies: DOutSelect, then DOutMode, and only
 * then a DOutPort write. Each reply handler reads the _ClickedLed, _ClickedBit and _ClickedAxis
 * fields stored at click time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using ConfigurationLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteCommons;
using PCSuiteCommons.Controls;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using StatusesLib;

namespace PCSuite.FloatingTools
{
    /// <summary>
    /// Interaction logic for FloatingDOut.xaml
    /// </summary>
    public partial class FloatingDOut : IFloatingWindow
    {
        public const string WindowStr = "FloatingDOut";
        public string WindowTitle { get { return WindowStr; } }
        public bool NotForSingleAxis { get { return false; } }
        /// <summary>
        /// Setting Axis also forwards the value to _FloatingAxis, so _FloatingAxis must exist
        /// before the first assignment.
        /// </summary>
        private string _Axis;
        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                _FloatingAxis.PCSuiteAxisChanged(value);
            }
        }

        /// <summary>
        /// Set only at the end of RefreshNumOfOutputs, so a Connect that returns early or waits for
        /// remote data leaves it false.
        /// </summary>
        private bool _Connected;
        private bool _RealClose;
        /// <summary>
        /// Axis whose remote-unit state and output count are shown; it can differ from Axis after
        /// the axis combo box changes in IsCiMaster mode.
        /// </summary>
        private string _AxisForCi;

        /// <summary>
        /// Polled by _StatusHandler: DOutPort values land in _DOutPortSITB, whose TextChanged
        /// handler repaints the LEDs.
        /// </summary>
        private readonly List<MsgToControlArgs> _StatusCommands;
        private readonly List<Led> _LedsList = new List<Led>();

        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_StatusTools");
        private readonly FloatingAxis _FloatingAxis;

        private readonly SmartIntTextBox _DOutPortSITB = new SmartIntTextBox();
        private readonly APISendWrapper _GetDOutSelect = new APISendWrapper(true);
        private readonly APISendWrapper _GetDOutMode = new APISendWrapper(true);
        private readonly RemoteUnitID _RemoteUnitID = new RemoteUnitID(false);
        private readonly APISendWrapper _SetDOutPort = new APISendWrapper(true);

        private const string BitPrefix = "bit_";
        private static readonly Thickness _LedMargin = new Thickness(5, 5, 0, 0);
        private const string MsgStr = "Floating Discrete Outputs Window";

        /// <summary>
        /// Click state shared by the three reply handlers; a second click before the chain ends
        /// overwrites it.
        /// </summary>
        private Led _ClickedLed;
        private int _ClickedBit;
        private string _ClickedAxis;

        public FloatingDOut()
        {
            InitializeComponent();
            _FloatingAxis = new FloatingAxis(TB_AxisLetter, LBL_Axis, CBOX_Axis, SetAxisToControls);
            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingDOut_IsOnTop", false);

            // Register the status entry before any Connect, because RefreshNumOfOutputs hands this
            // list to _StatusHandler.
            _StatusCommands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("DOutPort", _DOutPortSITB, null),
            };

            _StatusHandler.StatusRefreshEnableChanged += StatusRefreshEnableChanged;

            _DOutPortSITB.TextChanged += DOutPortSitbOnTextChanged;

            _RemoteUnitID.OnDone += GotCiData;

            _GetDOutSelect.ServiceEndedEvent += GotDOutSelect;
            _GetDOutMode.ServiceEndedEvent += GotDOutMode;
            _GetDOutSelect.ErrorEvent += ErrorOnCheckUncheck;
            _GetDOutMode.ErrorEvent += ErrorOnCheckUncheck;
            _SetDOutPort.ErrorEvent += ErrorOnCheckUncheck;

            TBLOCK_RemoteDis.Visibility = Visibility.Collapsed;
            // Remote-unit events for other ports are ignored; for this port the notes are updated,
            // and if connected the output count is fetched again.
            CiInfoHandler.Instance.RemoteUnitConnectionStateChanged += (port, _) =>
            {
                if (port != _AxisForCi)
                {
                    return;
                }
                SetCiState();
                if (_Connected)
                {
                    GetNumOfOutputs();
                }
            };

            Loaded += (s, e) =>
            {
                WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, GetVisualChild(0));
            };
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            // The title is updated even when the method returns early below.
            Title = "Floating Window - Discrete Outputs" + connectionName;
            TBLOCK_RemoteDis.Visibility = Visibility.Collapsed;
            // A hidden window with connectOnlyIfVisible set keeps its previous axis and connection
            // state.
            if (connectOnlyIfVisible && Visibility != Visibility.Visible)
            {
                return;
            }
            Axis = axis;
            _AxisForCi = axis;
            // When already connected, only Axis and _AxisForCi change; the LEDs are not rebuilt.
            if (_Connected)
            {
                return;
            }

            var dOutMode = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("DOutMode");
            // Without DOutMode metadata the window stays unconnected and shows no LEDs.
            if (dOutMode == null)
            {
                return;
            }

            _FloatingAxis.Connect(axis);
            // In IsCiMaster mode the count comes asynchronously through _RemoteUnitID.OnDone →
            // GotCiData; otherwise MaxArrayIndex of DOutMode is used directly.
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                GetNumOfOutputs();
                return;
            }
            _RemoteUnitID.SetForController(CommAPIWrapper.IdentityContainer.ProductType, CommAPIWrapper.IdentityContainer.ProductVariant);

            RefreshNumOfOutputs(dOutMode.MaxArrayIndex);
        }

        public void Disconnect()
        {
            if (!_Connected)
            {
                return;
            }

            // Clear the flag first, so the remote-state handler stops refetching the count.
            _Connected = false;
            _StatusHandler.Disconnect(true);
            _FloatingAxis.Clear();

            _LedsList.Clear();
            WPANEL_Leds.Children.Clear();
        }

        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingDOut_IsOnTop", (CHECKB_OnTop.IsChecked == true).ToString());
            _RealClose = true;
            Close();
        }

        private void SetCiState()
        {
            // Only the first character of _AxisForCi is passed as the port. The two text blocks
            // are toggled so that at most one of them shows.
            var isCiConnected = CiInfoHandler.Instance.IsPortConnected(_AxisForCi[0]);
            TBLOCK_Note.Visibility = isCiConnected ? Visibility.Visible : Visibility.Collapsed;
            TBLOCK_RemoteDis.Visibility = isCiConnected ? Visibility.Collapsed : Visibility.Visible;
        }

        private void StatusRefreshEnableChanged(bool isEnabled)
        {
            // Marshals onto the UI thread because the event can arrive from elsewhere.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                SP_Main.Visibility = isEnabled ? Visibility.Visible : Visibility.Collapsed;
                SP_Disabled.Visibility = isEnabled ? Visibility.Collapsed : Visibility.Visible;
            }));
        }

        /// <summary>
        /// Callback run by _FloatingAxis when the axis changes; in IsCiMaster mode it also rebuilds
        /// the LEDs for the new axis's remote unit.
        /// </summary>
        private void SetAxisToControls(string axis)
        {
            _StatusHandler.Axis = axis;
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                _AxisForCi = axis;
                GetNumOfOutputs();
            }
        }

        private void DOutPortSitbOnTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs textChangedEventArgs)
        {
            // The LED index is the bit number; for example Value 5 (binary 101) lights pins 0 and
            // 2 and leaves pin 1 at the initial color. An invalid value grays every usable LED.
            for (var pinNum = 0; pinNum < _LedsList.Count; pinNum++)
            {
                if (_LedsList[pinNum].Name == "BAD")
                {
                    continue;   // Leds of unsupported pins will not get commands
                }
                _LedsList[pinNum].LedColor = _DOutPortSITB.IsValid ?
                    ((_DOutPortSITB.Value & (1 << pinNum)) != 0 ? Commons.CLR_GreenDark : GeneralLed.InitialLedColor) :
                    GeneralLed.DisabledLedColor;
            }
        }

        private void LedOnMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs mouseButtonEventArgs)
        {
            _ClickedLed = (Led)sender;
            // Combo index 0 means the window's own axis; index n selects the axis numbered n-1.
            _ClickedAxis = CBOX_Axis.SelectedIndex == 0 ? Axis : NumbersHelper.ToAxisStr(CBOX_Axis.SelectedIndex - 1);
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // The bit comes from the LED name, so "bit_3" yields 3. "BAD" LEDs never reach
                // here because no click handler is attached to them.
                int.TryParse(_ClickedLed.Name.Remove(0, BitPrefix.Length), out _ClickedBit);
            }));

            // The controller arrays are 1-based, so bit 3 queries DOutSelect[4].
            _GetDOutSelect.SendMessage(_ClickedAxis, $"DOutSelect[{_ClickedBit + 1}]");
        }

        private void GotDOutSelect(object o, SyvaZoEventArgs args)
        {
            int.TryParse(args.MsgReceived, out var dOutMode);
            // A nonzero DOutSelect means the pin follows a hardware signal, so the chain stops
            // here and no DOutMode query is sent.
            if (dOutMode != 0)
            {
                ModalDialogHandler.Instance.Show(MsgStr, "This physical discrete output pin is tied to a HW signal (using DOutSelect[])." + "\n" +
                    "Changing DOutPort will not have any effect on the discrete output itself." + "\n" +
                    "Refer to the Config / Discrete IO page(Output tab) for details.");
                return;
            }

            _GetDOutMode.SendMessage(_ClickedAxis, $"DOutMode[{_ClickedBit + 1}]");
        }

        private void GotDOutMode(object sender, SyvaZoEventArgs e)
        {
            int.TryParse(e.MsgReceived, out var dOutMode);
            // The shift keeps only the low 16 bits, so any nonzero value in them blocks the write.
            if (dOutMode << 16 != 0)
            {
                ModalDialogHandler.Instance.Show(MsgStr, "This output has special functionality (mode). It cannot be directly assigned");
                return;
            }

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // A Transparent LED gets its bit set and any other color clears it. With DOutPort
                // 5 and bit 1 the result is 5|2=7; with bit 2 it is 5&~4=1.
                var newDOutPortValue = _ClickedLed.LedColor.Equals(System.Windows.Media.Brushes.Transparent) ?
                    (_DOutPortSITB.Value | (1 << _ClickedBit)) : (_DOutPortSITB.Value & (~(1 << _ClickedBit)));
                _SetDOutPort.SendMessage(_ClickedAxis, $"DOutPort={newDOutPortValue}");
            }));
        }

        private void ErrorOnCheckUncheck(object sender, SimpleEvent_EventArgs e)
        {
            // Failures of any of the three wrappers are only logged to history, not shown as a
            // dialog.
            ModalDialogHandler.Instance.AddToHistory(MsgStr, "Failed set bit operation: " + e.Message);
        }

        private void GetNumOfOutputs()
        {
            _RemoteUnitID.Refresh(_AxisForCi);
        }

        private void GotCiData()
        {
            RefreshNumOfOutputs(CiCommons.NumOfDiscreteOutputs(_RemoteUnitID));
        }

        private void RefreshNumOfOutputs(int nOutputs)
        {
            // If the product HW info disagrees with the count, it is discarded, and then every pin
            // is built as usable.
            var pInfo = HWInfoHandler.GetProductHWInfo(_RemoteUnitID)?.DOutputs;
            if (!HWInfoHandler.VerifyDbIntegrity(nOutputs, pInfo))
            {
                HWInfoHandler.ShowIntegrityError("#Discrete Outputs");
                pInfo = null;
            }

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // Stop polling before rebuilding, so DOutPort updates never touch a half-built LED
                // list.
                _StatusHandler.Disconnect(false);

                _LedsList.Clear();
                WPANEL_Leds.Children.Clear();

                if (CommAPIWrapper.IdentityContainer.IsCiMaster)
                {
                    SetCiState();
                }

                TBLOCK_Note.Visibility = nOutputs == 0 ? Visibility.Visible : Visibility.Collapsed;
                TBLOCK_Note.Text = nOutputs == 0 ? $"Connected {(CommAPIWrapper.IdentityContainer.IsCiMaster ? "remote unit" : "controller")} does not include discrete outputs" : "";

                // LED text is 1-based while the name and bit are 0-based: pin index 0 shows "1"
                // and is named "bit_0".
                for (var pinIndex = 0; pinIndex < nOutputs; pinIndex++)
                {
                    var descStr = $"DOutPort[{BitPrefix}{pinIndex}]; ";

                    var led = new Led
                    {
                        LedText = (pinIndex + 1).ToString(),
                        Margin = _LedMargin,
                        Width = 40,
                        Name = $"{BitPrefix}{pinIndex}",
                        ToolTip = $"{descStr}Command for this discrete output"
                    };

                    _LedsList.Add(led);
                    WPANEL_Leds.Children.Add(led);

                    // Pins marked NA are grayed, renamed "BAD" so that TextChanged skips them, and
                    // get no click handler.
                    if (pInfo?.ContainsKey(pinIndex) == true && pInfo[pinIndex].IsNA)
                    {
                        led.LedColor = GeneralLed.DisabledLedColor;
                        led.ToolTip = $"{descStr}Disabled: {pInfo[pinIndex].WhyNA}";
                        led.Name = "BAD";
                        continue;
                    }

                    led.MouseLeftButtonUp += LedOnMouseLeftButtonUp;
                }

                // Polling restarts only after all LEDs exist, and only then is the window marked
                // connected.
                _StatusHandler.Connect(_AxisForCi, _StatusCommands);
                _Connected = true;
            }));
        }

        /// <summary>
        /// Closing always disconnects. Unless ForceClose set _RealClose, the close is cancelled and
        /// the window is only hidden, so the same instance can be shown again.
        /// </summary>
        private void FloatingDInWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (_Connected)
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
    }
}
