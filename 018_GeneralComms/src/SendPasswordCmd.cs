/*
 * Sends a command that the controller may guard with a password prompt. If the reply contains
 * "PASSWORD:", the controller password message is sent as an immediate message. OnDone then gets
 * an empty string on success or an error description.
 */
using System;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;

namespace GeneralComms;

public class SendPasswordCmd
{
    private readonly APISendWrapper _SendDrawDl = new(false);

    public Action<string> OnDone { get; set; }

    public SendPasswordCmd()
    {
        _SendDrawDl.ServiceEndedEvent += SentDrawDl;
    }

    public void SendCommand(string axis, string cmd)
    {
        _SendDrawDl.SendMessage(axis, cmd);
    }

    private void SentDrawDl(object sender, SyvaZoEventArgs e)
    {
        if (e.MsgReceived.Contains("PASSWORD:"))
        {
            CommAPIWrapper.Instance.Send(new SyvaZoMessage(SentPassword, "CONTROLLER_PASSWORD", MessageType.Immediate, 2000));
        }
        else
        {
            // With no prompt, the first reply is the result, turned into text by the error
            // interpreter.
            OnDone?.Invoke(ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e));
        }       
    }

    private void SentPassword(object sender, SyvaZoEventArgs e)
    {
        OnDone?.Invoke(e.IsError ? ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e) : "");
    }
}
