/*
 * Shows a row of LED indicators, one per configured bit condition, each lit with its on or off
 * color from a polled parameter. SetData builds the LEDs and the poll commands, splitting each
 * parameter's first character off as the axis and passing no axis for "?". Connect checks every
 * parameter against the known CAN messages, grays out those that fail, then starts the
 * StatusHandler. Polled values arrive in text boxes whose change event recolors each LED with the
 * same parameter name. SetData must run before Connect, since both walk _BitStatData and
 * _BitStatViews by index.
 */
namespace ToolsLib.Machine
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;
    using PCSuiteCommons.CustomControls;
    using StatusesLib;
    using ToolsLib.Machine.Admin;
    using SyvaZo.Services;
    using GeneralComms;

    #endregion using

    /// <summary>
    /// Interaction logic for BitStatuses.xaml
    /// </summary>
    public partial class BitStatuses : UserControl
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
        /// <summary>
        /// Parallel to _BitStatViews: the LED at index i shows the condition at index i.
        /// </summary>
        private List<BitStatSetupData> _BitStatData;
        private readonly List<LedStatus> _BitStatViews = new List<LedStatus>();
        
        private readonly CanDescriptionBuilder _CanDescBuilder = new CanDescriptionBuilder();

        #endregion Private members

        #region Ctor

        /// <inheritdoc />
        public BitStatuses()
        {
            InitializeComponent();
        }
        
        #endregion Ctor

        /// <summary>
        /// Populate the UI
        /// </summary>
        public void SetData(List<BitStatSetupData> bitStatData)
        {
            _BitStatData = bitStatData;
            _Commands.Clear();
            _BitStatViews.Clear();
            // Clears all previous LEDs and commands so that repeated calls replace the display
            // instead of appending to it.
            SP_Statuses.Children.Clear();

            foreach (BitStatSetupData data in bitStatData)
            {
                LedStatus ledStatus = new LedStatus { TBLOCK_Label = { Text = data.Label }, ToolTip = $"{data}" };
                _BitStatViews.Add(ledStatus);
                SP_Statuses.Children.Add(ledStatus);

                // A command is added only when no existing command's message equals this
                // parameter, ignoring case.
                if (!_Commands.Any(d => string.Equals(d.Message, data.Condition.Parameter, StringComparison.InvariantCultureIgnoreCase)))
                {
                    // ParamName keeps the full parameter, which DataChangedEvent matches against
                    // each condition.
                    SmartIntTextBox sitb = new SmartIntTextBox { ParamName = data.Condition.Parameter };
                    
                    sitb.DataChangedEvent += DataChangedEvent;
                    
                    // The first character is the axis and the rest the parameter name, e.g.
                    // "AStatReg" becomes axis "A" and "StatReg".
                    string axis = data.Condition.Parameter[0].ToString();
                    string param = data.Condition.Parameter.Remove(0, 1);
                    _Commands.Add(new MsgToControlArgs(param, sitb, axis == "?" ? null : axis));
                }
            }
        }

        /// <summary>
        /// Connect the controls to the data source. Must be called after the control has data available.
        /// </summary>
        public void Connect(string axis)
        {
            // First check each parameter against the known CAN messages.
            for (int i = 0; i < _BitStatData.Count; i++)
            {
                // Each parameter is checked on its own, so one failure grays only its LED and the
                // loop goes on.
                try
                {
                    _CanDescBuilder.GetCanMessageFromMessage(_BitStatData[i].Condition.Parameter, SyvaZo.CommAPIWrapper.IdentityContainer.NumberOfAxes,
                                                                                                  SyvaZo.CommAPIWrapper.MessagesContainer,
                                                                                                  out _,
                                                                                                  out _);
                    // A known message starts with the off color until the first value arrives.
                    _BitStatViews[i].LED_Bit.LedColor = _BitStatData[i].OffColor;
                }
                catch (Exception e)
                {
                    // The failing LED gets the formatted error as its tooltip; its command is
                    // still passed to the handler below.
                    string text = SyvaZo.CommAPIWrapper.GetFormattedErrorText(new SyvaZoEventArgs(e.Message, _BitStatData[i].Condition.Parameter));
                    _BitStatViews[i].LED_Bit.LedColor = GeneralLed.DisabledLedColor;
                    _BitStatViews[i].LED_Bit.ToolTip = text;
                }
            }
            
            _StatusHandler.Connect(axis, _Commands);
        }

        /// <summary>
        /// Disconnect the controls.
        /// </summary>
        public void Disconnect()
        {
            _StatusHandler.Disconnect(true);

            foreach (LedStatus ledStatus in _BitStatViews)
            {
                // All LEDs return to the initial color, including those grayed out by a failed CAN
                // check.
                ledStatus.LED_Bit.LedColor = GeneralLed.InitialLedColor;
            }
        }

        private void DataChangedEvent(SmartIntTextBox sitb)
        {
            // Every condition with this exact parameter is updated, so one polled value can drive
            // several LEDs.
            for (int i = 0; i < _BitStatData.Count; i++)
            {
                if (sitb.ParamName == _BitStatData[i].Condition.Parameter)
                {
                    bool isConditionMet = _BitStatData[i].Condition.IsConditionMet((uint) sitb.Value);
                    _BitStatViews[i].LED_Bit.LedColor = isConditionMet ? _BitStatData[i].OnColor : _BitStatData[i].OffColor;
                }
            }
        }
    }
}
