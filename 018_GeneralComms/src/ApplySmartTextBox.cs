/*
 * Sends the number typed in a SmartTextBox to the drive as a "name=value" command, after scaling
 * it by gain and offset. Replies arrive through events, so the box's colour is set on its own
 * dispatcher, and ApplyEndedEvent then tells the caller whether the send ended or failed.
 */
using System;
using System.Windows.Threading;
using SyvaZo.Services;
using GeneralServices;
using PCSuiteCommons.CustomControls;

namespace GeneralComms;

public class ApplySmartTextBox
{
    /// <summary>
    /// Holds the box of the latest call; each reply colours the box of its own call.
    /// </summary>
    private SmartTextBox _STB;
    public Action<bool> ApplyEndedEvent { get; set; }
        
    public void ApplyParam(string axis, SmartTextBox stb, bool isFloat, double gain, double offset)
    {
        _STB = stb;
        var apiSend = new APISendWrapper(true);
        apiSend.ServiceEndedEvent += (s, e) => ApplyParamOnServiceEndedEvent(stb, e);
        apiSend.ErrorEvent += (s, e) => ApplyParamOnErrorEvent(stb, e);
      
        double val = _STB.GetDoubleValue();
        // Example: 2.5 with gain 1000 and offset 0 sends 2500; with isFloat false the value is
        // rounded, so 2.4996 is also sent as 2500.
        double sendVal = val * gain + offset;
        // A null or empty axis falls back to "A".
        string sendAxis = string.IsNullOrEmpty(axis) ? "A" : axis;
        apiSend.SendMessage(sendAxis, FormattableString.Invariant($"{_STB.ParamName}={(isFloat ? sendVal : (int) Math.Round(sendVal))}"));
    }

    private void ApplyParamOnErrorEvent(object sender, SimpleEvent_EventArgs simpleEventEventArgs)
    {
        SmartTextBox box = (SmartTextBox)sender;
        box.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(()=> box.SetErrorForeground()));
        ApplyEndedEvent?.Invoke(false);
    }

    private void ApplyParamOnServiceEndedEvent(object sender, SyvaZoEventArgs e)
    {
        SmartTextBox box = (SmartTextBox)sender;
        box.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(()=> box.SetNormalForeground()));
        ApplyEndedEvent?.Invoke(true);
    }
}
