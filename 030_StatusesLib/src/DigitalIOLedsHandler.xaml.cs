namespace StatusesLib {
    using SyvaZo;
    using SyvaZo.Services;
    using GeneralComms;
    using PCSuiteCommons;
    using PCSuiteControls;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Threading;

    /// <summary>
    /// This class is responsible for refreshing the led illumination on the DIO UC.
    /// </summary>
    internal class DigitalIOLedsHandler {

        private readonly APISendWrapper _GetDInPort = new APISendWrapper(false);
        private List<Led> _LedsList;


        /// <summary>
        /// Gets the event to be raised once the work is done.
        /// </summary>
        public Action OnDone { get; set; }

        /// <summary>
        /// Gets or sets the Axis that the command will be sent to.
        /// </summary>
        public string Axis { get; set; }


        /// <inheritdoc/>
        public DigitalIOLedsHandler() {
            // Subscribed once for the handler's lifetime; each Start sends one request, and the
            // reply is handled here.
            _GetDInPort.ServiceEndedEvent += GotDInPort;
        }

        /// <summary>
        /// Starts the work.
        /// </summary>
        /// <param name="ledsList">the list of leds to be handled.</param>
        public void Start(List<Led> ledsList) {
            // A null list finishes at once without sending any request.
            if (ledsList == null) {
                OnDone?.Invoke();
                return;
            }

            this._LedsList = ledsList;
            _GetDInPort.SendMessage(Axis, "DInPort");
        }

        /// <summary>
        /// Reads the bits value from the API.
        /// </summary>
        /// <param name="sender">api sender.</param>
        /// <param name="e">event args.</param>
        private void GotDInPort(object sender, SyvaZoEventArgs e) {
            // Every error path still raises OnDone so the caller is not left waiting. A suppressed
            // error greys the leds; any other error only goes to the dialog history and leaves the
            // leds as they were.
            if (e.IsError) {
                if (StatusHandler.SuppressError(e.MsgReceived)) {
                    foreach (Led led in _LedsList) {
                        led.LedColor = GeneralLed.DisabledLedColor;
                    }
                }
                else {
                    ModalDialogHandler.Instance.AddToHistory("Status Handler", CommAPIWrapper.GetFormattedErrorText(e));
                }

                OnDone?.Invoke();
                return;
            }

            // A reply that is not a decimal integer throws here, so OnDone is not raised for that
            // reply.
            int bits = int.Parse(e.MsgReceived);

            for (int i = 0; i < _LedsList.Count; i++) {
                Led led = _LedsList[i];

                //if Central-i type unit is not connected.
                //and if the LED type unit is not connected (e.g. 'Relay 1 Auckland' and C1 is not connected)
                if (CommAPIWrapper.IdentityContainer.IsCiMaster && !CiInfoHandler.Instance.IsPortConnected(Axis[0])) {
                    led.LedColor = GeneralLed.DisabledLedColor;
                    led.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => {

                        // Save the original tooltip only on the first disconnected refresh; later
                        // refreshes would otherwise overwrite it with the disconnect message.
                        if (led.Tag == null) {
                            led.Tag = led.ToolTip?.ToString();
                        }

                        led.ToolTip = "Remote Central-i unit disconnected. Data is invalid.";
                    }));
                }
                else {
                    // Led i shows bit i of the port value, e.g. bits = 5 (binary 101) lights leds
                    // 0 and 2. Leds past bit 31 always read 0.
                    bool bitValue = ((bits >> i) & 1) == 1;
                    led.LedColor = bitValue ? Commons.CLR_GreenDark : GeneralLed.InitialLedColor;

                    led.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => {

                        // Tag holds the tooltip that was saved when the unit went offline; restore
                        // it once, then clear Tag so a later disconnect saves the current tooltip
                        // again.
                        if (led.Tag != null) {
                            led.ToolTip = led.Tag?.ToString();
                            led.Tag = null;
                        }
                    }));
                }
            }

            OnDone?.Invoke();
        }
    }
}
