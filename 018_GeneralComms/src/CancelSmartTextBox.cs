/*
 * Reverts a SmartTextBox to the value held by the drive: it sends the bare parameter name as a
 * query and shows the reply, converted back through the inverse of the gain and offset scaling
 * used when applying.
 */
using System;
using System.Windows.Threading;
using SyvaZo.Services;
using PCSuiteCommons.CustomControls;

namespace GeneralComms;

public class CancelSmartTextBox
{
    private SmartTextBox _STB;
    public void CancelParam(string axis, SmartTextBox stb, double gain, double offset)
    {
        _STB = stb;
      
        var apiSend = new APISendWrapper(true);
        apiSend.ServiceEndedEvent += (s, e) => CancelParamOnServiceEndedEvent(stb, gain, offset, e);

        string sendAxis = string.IsNullOrEmpty(axis) ? "A" : axis;
        apiSend.SendMessage(sendAxis, _STB.ParamName);
    }

    private void CancelParamOnServiceEndedEvent(SmartTextBox stb, double gain, double offset, SyvaZoEventArgs e)
    {
        stb.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(()=>
        {
            if (double.TryParse(e.MsgReceived, out double val))
            {
                // Inverse of val * gain + offset: a reply of 2500 with gain 1000 and offset 0
                // shows 2.5.
                stb.SetDoubleValue((val - offset) / gain);
            }
            else
            {
                // A reply that is not a number is shown as error text.
                stb.SetErrorText(e.MsgReceived);
            }
            stb.SetNormalForeground();
        }));
    }
}
