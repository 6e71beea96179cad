/*
 * Restores a text box from the controller. It queries the parameter named by the box and shows the
 * reply, converted back through the gain and offset that ApplySmartIntTextBox applies when
 * writing.
 */
using SyvaZo;
using SyvaZo.Services;
using PCSuiteCommons.CustomControls;
using System;
using System.Windows.Threading;

namespace GeneralComms
{
    public class CancelSmartIntTextBox
    {
        private SmartIntTextBox _SmartIntTextBox;
        public void CancelParam(string axis, SmartIntTextBox smartIntTextBox, double gain = 1, double offset = 0)
        {
            _SmartIntTextBox = smartIntTextBox;
            APISendWrapper apiSendWrapper = new APISendWrapper(true);
            apiSendWrapper.ServiceEndedEvent += (s, args) => CancelParamOnServiceEndedEvent(smartIntTextBox, gain, offset, args);
            // Sending only the parameter name, with no assignment, asks for its current value. An
            // empty axis falls back to "A".
            apiSendWrapper.SendMessage(
                string.IsNullOrEmpty(axis) ? "A" : axis, 
                _SmartIntTextBox.ParamName);
        }

        private void CancelParamOnServiceEndedEvent(SmartIntTextBox box, double gain, double offset, SyvaZoEventArgs e)
        {
            box.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (Action)(() =>
                {
                    if (int.TryParse(e.MsgReceived, out int val))
                    {
                        // Example: gain 2, offset 1 and a reply of 15 give (15-1)/2 = 7. A reply
                        // that is not an integer is shown as received.
                        val = (int)Math.Round((val - offset) / gain);
                        box.Text = val.ToString();
                    }
                    else
                        box.Text = e.MsgReceived;
                    box.SetNormalForeground();
                }));
        }
    }
}
