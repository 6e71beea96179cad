/*
 * Updates a group of LEDs for one axis by sending each LED's command in one bulk request and
 * passing each numeric reply to its LED. Start filters the LEDs and sends, and OnDoneBulk pairs
 * the results with the LEDs by position before firing OnDone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using PCSuiteCommons;
using PCSuiteControls;

namespace StatusesLib
{
    internal class GeneralLedsHandler
    {
        public Action OnDone { get; set; }
        public string Axis { get; set; }

        private readonly BulkSender _BulkSender = new BulkSender(false);
        private List<GeneralLed> _GeneralLeds;

        public GeneralLedsHandler()
        {
            _BulkSender.OnDone += OnDoneBulk;
        }

        public void Start(List<GeneralLed> generalLeds)
        {
            if (generalLeds == null)
            {
                OnDone?.Invoke();
                return;
            }

            // LEDs without a command are dropped here. The filtered list is kept because
            // OnDoneBulk indexes it by the same positions as the sent commands.
            _GeneralLeds = generalLeds.Where(d => !string.IsNullOrEmpty(d.Command)).ToList();
            _BulkSender.Send(_GeneralLeds.Select(d => $"{Axis}{d.Command}").ToList());
        }

        public void Stop()
        {
            _BulkSender.Stop();
        }

        private void OnDoneBulk(List<SyvaZoEventArgs> results, string error)
        {
            // The loop runs over the results count, so LEDs past the end of a shorter result list
            // keep their previous state.
            for (int i = 0; i < results.Count; i++)
            {
                HandleLed(_GeneralLeds[i], results[i]);
            }

            OnDone?.Invoke();
        }

        private void HandleLed(GeneralLed led, SyvaZoEventArgs e)
        {
            if (e.IsError)
            {
                // Suppressed errors turn the LED grey; other errors are logged to the dialog
                // history and leave the LED unchanged.
                if (StatusHandler.SuppressError(e.MsgReceived))
                {
                    led.TheLed.LedColor = Commons.CLR_DarkGray;
                }
                else
                {
                    ModalDialogHandler.Instance.AddToHistory("Status Handler", CommAPIWrapper.GetFormattedErrorText(e), EDialogTheme.Normal);
                }

                return;
            }

            if (!int.TryParse(e.MsgReceived, out int val))
            {
                ModalDialogHandler.Instance.AddToHistory("Status Handler",
                    $"Failed parsing status reply: Tx={e.MsgSent}; Rx={e.MsgReceived}", EDialogTheme.Normal);
                return;
            }

            led.Handle(val);
        }
    }
}
