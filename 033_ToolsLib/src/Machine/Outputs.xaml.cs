/*
 * Shows one clickable LED per configured digital output bit and sets or clears that bit on the
 * controller when clicked. SetData builds the LEDs and "DOutPort" poll commands, each tied to a
 * text box whose ParamName holds the axis. Polled port values arrive through DataChangedEvent,
 * which lights each LED whose bit is set. The control is enabled only between Connect and
 * Disconnect, so clicks send messages only while connected.
 */
namespace ToolsLib.Machine
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SyvaZo.Services;
    using GeneralComms;
    using PCSuiteCommons;
    using PCSuiteCommons.CustomControls;
    using StatusesLib;
    using ToolsLib.Machine.Admin;

    #endregion using

    /// <summary>
    /// Interaction logic for Outputs.xaml
    /// </summary>
    public partial class Outputs
    {
        #region Properties

        /// <summary>
        /// Axis name as string
        /// </summary>
        public string Axis { set => _StatusHandler.Axis = value; }

        #endregion Properties

        #region Private members

        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_StatusTools");
        private readonly List<MsgToControlArgs> _Commands = new List<MsgToControlArgs>();
        private List<OutputStatSetupData> _OutputStatData;

        /// <summary>
        /// Sends the set-bit and clear-bit messages built in LedBitOnMouseLeftButtonUp.
        /// </summary>
        private readonly APISendWrapper _SetDOutMode = new APISendWrapper(true);

        private readonly List<LedStatus> _OutputStatViews = new List<LedStatus>();

        #endregion Private members

        #region Ctor

        /// <inheritdoc />
        public Outputs()
        {
            InitializeComponent();

            this.IsEnabled = false; // Disable until connected.
        }

        #endregion Ctor

        /// <summary>
        /// Populate the UI
        /// </summary>
        public void SetData(List<OutputStatSetupData> outputStatData)
        {
            _Commands.Clear();
            _OutputStatData = outputStatData;
            _OutputStatViews.Clear();
            SP_Statuses.Children.Clear();

            foreach (OutputStatSetupData data in outputStatData)
            {
                // Used for the tooltip and the duplicate check; the command itself is always
                // "DOutPort" with the axis passed separately.
                string paramWithAxis = data.Axis + "DOutPort";

                LedStatus ledStatus = new LedStatus { TBLOCK_Label = { Text = data.Label }, ToolTip = $"{paramWithAxis}[bit_{data.Bit}];" };
                // The foreach variable is captured per iteration, so each LED sends its own axis
                // and bit.
                ledStatus.LED_Bit.MouseLeftButtonUp += (sender, args) => LedBitOnMouseLeftButtonUp(sender, data.Axis, data.Bit);

                if (!_Commands.Any(d => string.Equals(d.Message, paramWithAxis, StringComparison.InvariantCultureIgnoreCase)))
                {
                    // ParamName holds the axis, not a parameter, so DataChangedEvent matches LEDs
                    // by axis.
                    SmartIntTextBox sitb = new SmartIntTextBox { ParamName = data.Axis };
                    sitb.DataChangedEvent += DataChangedEvent;
                    string axis = data.Axis;
                    // "?" passes no axis to the command.
                    _Commands.Add(new MsgToControlArgs("DOutPort", sitb, axis == "?" ? null : axis));
                }

                _OutputStatViews.Add(ledStatus);
                SP_Statuses.Children.Add(ledStatus);
            }
        }

        /// <summary>
        /// Connect the controls to the data source. Must be called after the control has data available.
        /// </summary>
        public void Connect(string axis)
        {
            this.IsEnabled = true;
            _StatusHandler.Connect(axis, _Commands);
        }

        /// <summary>
        /// Disconnect the controls.
        /// </summary>
        public void Disconnect()
        {
            this.IsEnabled = false;
            _StatusHandler.Disconnect(true);
        }

        private void DataChangedEvent(SmartIntTextBox sitb)
        {
            for (int i = 0; i < _OutputStatData.Count; i++)
            {
                if (sitb.ParamName == _OutputStatData[i].Axis)
                {
                    // The shift binds tighter than &, so the mask is 1 << Bit; e.g. port value 5
                    // (binary 101) with Bit 2 gives 5 & 4 = 4, so the LED turns green.
                    bool isConditionMet = (sitb.Value & 1 << _OutputStatData[i].Bit) > 0;
                    _OutputStatViews[i].LED_Bit.LedColor = isConditionMet ? Commons.CLR_GreenDark : GeneralLed.InitialLedColor;
                }
            }
        }

        private void LedBitOnMouseLeftButtonUp(object sender, string axis, int bit)
        {
            // An LED showing the initial color is off, so a click sets the bit, otherwise clears
            // it; the index is sent 1-based, so Bit 0 becomes "DOutPortSBit[1]", and the LED
            // changes only when the next polled value arrives.
            string message = object.Equals(((PCSuiteControls.Led)sender).LedColor, GeneralLed.InitialLedColor) ? 
                                            $"DOutPortSBit[{bit + 1}]" : $"DOutPortCBit[{bit + 1}]";
            
            // "?" is resolved to the axis the handler currently holds.
            if (axis == "?") axis = _StatusHandler.Axis;

            _SetDOutMode.SendMessage(axis, message);
        }
    }
}
