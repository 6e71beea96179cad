/*
 * Takes and gives back exclusive use of the channel through the server's internal requests
 * (@#IA:StartExclusiveComms / StopExclusiveComms). While one program holds it, the server refuses
 * the requests of the others with ERR 4010.
 */
using System;
using SyvaZo.InternalServices;

namespace SyvaZo.Services
{
    public class SyvaZoExclusiveCommsManager
    {
        /// <summary>
        /// Queues the start; onStarted gets "" when exclusive use was taken, else the error text.
        /// </summary>
        public void Start(CommAPI api, Action<string> onStarted) => Request(api, CommCommons.StartExclusiveComms, onStarted);

        public void End(CommAPI api, Action<string> onEnded) => Request(api, CommCommons.StopExclusiveComms, onEnded);

        private static void Request(CommAPI api, string what, Action<string> onDone)
        {
            api.Send(new SyvaZoMessage((s, e) =>
                onDone?.Invoke(e.MsgReceived == CommCommons.ReplyOK ? "" : ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e)),
                CommCommons.InternalPrefix + what, MessageType.Immediate, Shared.TimeoutMs.Default));
        }
    }
}
