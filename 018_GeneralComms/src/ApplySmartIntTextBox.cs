/*
 * Writes a text box's value to the controller as a scaled integer assignment. On a reply it sets
 * the box's normal colour for success or its error colour for failure, and reports the outcome
 * through ApplyEndedEvent. Each call creates its own send wrapper, and its handlers capture the
 * box that was passed in, so each reply updates the box it belongs to.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using System;
using System.Windows.Threading;

namespace GeneralComms
{
    public class ApplySmartIntTextBox
    {
        public Action<bool> ApplyEndedEvent;

        private SmartIntTextBox _SmartIntTextBox;
        public void ApplyParam(string axis, SmartIntTextBox smartIntTextBox, double gain = 1, double offset = 0)
        {
            _SmartIntTextBox = smartIntTextBox;

            APISendWrapper apiSendWrapper = new APISendWrapper(true);
            apiSendWrapper.ServiceEndedEvent += (s, args) => ApplyParamOnServiceEndedEvent(smartIntTextBox, args);
            apiSendWrapper.ErrorEvent += (s, args) => ApplyParamOnErrorEvent(smartIntTextBox, args);

            // The sent value is Value*gain+offset, rounded with Math.Round's default
            // round-half-to-even rule. For example, Value 7, gain 2 and offset 1 send
            // "ParamName=15". CancelSmartIntTextBox applies the inverse.
            int valToSend = (int)Math.Round((_SmartIntTextBox.Value * gain) + offset);
            string command = string.Format("{0}={1}", _SmartIntTextBox.ParamName, valToSend);
            // An empty or null axis falls back to "A".
            apiSendWrapper.SendMessage(string.IsNullOrEmpty(axis) ? "A" : axis, command);
        }

        private void ApplyParamOnErrorEvent(object sender, SimpleEvent_EventArgs simpleEventEventArgs)
        {
            SmartIntTextBox box = (SmartIntTextBox)sender;
            // The colour change is queued on the box's dispatcher, but ApplyEndedEvent fires at
            // once on the calling thread, so a listener can run before the colour changes.
            box.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (Action)(() =>
                {
                    box.SetErrorForeground();
                }));
            ApplyEndedEvent?.Invoke(false);
        }

        private void ApplyParamOnServiceEndedEvent(object sender, SyvaZoEventArgs e)
        {
            SmartIntTextBox box = (SmartIntTextBox)sender;
            box.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (Action)(() =>
                {
                    box.SetNormalForeground();
                }));
            ApplyEndedEvent?.Invoke(true);
        }
    }
}
