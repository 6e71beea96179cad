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
    private double _Gain;
    private double _Offset;
    public void CancelParam(string axis, SmartTextBox stb, double gain, double offset)
    {
        _STB = stb;
        _Gain = gain;
        _Offset = offset;
      
        var apiSend = new APISendWrapper(true);
        apiSend.ServiceEndedEvent += CancelParamOnServiceEndedEvent;

        string sendAxis = string.IsNullOrEmpty(axis) ? "A" : axis;
        apiSend.SendMessage(sendAxis, _STB.ParamName);
    }

    private void CancelParamOnServiceEndedEvent(object sender, SyvaZoEventArgs e)
    {
        _STB.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(()=>
        {
            if (double.TryParse(e.MsgReceived, out double val))
            {
                // Inverse of val * gain + offset: a reply of 2500 with gain 1000 and offset 0
                // shows 2.5.
                _STB.SetDoubleValue((val - _Offset) / _Gain);
            }
            else
            {
                // A reply that is not a number is shown as error text.
                _STB.SetErrorText(e.MsgReceived);
            }
            _STB.SetNormalForeground();
        }));
    }
}
