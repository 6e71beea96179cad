using System;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using GeneralServices;
using PCSuiteCommons;

namespace GeneralComms
{
    /// ##############################################################################
    /// <summary>
    /// This wrapper is for all controller commands in which the application expects incoming data/return value 
    /// </summary>
    public class APISendWrapper
    {
        /// ##############################################################################
        private readonly bool _HandleError;
        private readonly bool _Async;
        private readonly bool _FireAndForget;
        /// ##############################################################################
        public event SimpleEvent ErrorEvent;
        public event EventHandler<SyvaZoEventArgs> ServiceEndedEvent;
        /// ##############################################################################
        /// <summary>
        /// autoHandleConnLoss or isNotifyOnFault false passes error replies to ServiceEndedEvent,
        /// like handleError false, for senders that handle errors and lost connections themselves;
        /// async raises the events on a pool thread; fireAndForget sends with no reply handling.
        /// </summary>
        public APISendWrapper(bool handleError = true, bool autoHandleConnLoss = true, bool async = false, bool isNotifyOnFault = true, bool fireAndForget = false)
        {
            _HandleError = handleError && autoHandleConnLoss && isNotifyOnFault;
            _Async = async;
            _FireAndForget = fireAndForget;
        }
        /// ##############################################################################
        /// <summary>
        /// Sends a message to the controller using PC-Suite API
        /// </summary>
        public void SendMessage(string axis, string message)
        {
            // While disconnected nothing is sent and no event is raised, so callers waiting on a
            // reply get none.
            if (CommAPIWrapper.Instance.IsConnected)
            {
                CommAPIWrapper.Instance.Send(new SyvaZoMessage(SyvaZoEvent, axis + message));
            }
        }
        /// ##############################################################################
        /// <summary>
        /// Sends a message as written without any handling, so axis must be inside the message
        /// </summary>
        public void SendMessageAsIs(string message)
        {
            if (CommAPIWrapper.Instance.IsConnected)
            {
                CommAPIWrapper.Instance.Send(new SyvaZoMessage(SyvaZoEvent, message));
            }
        }
        /// ##############################################################################
        /// <summary>
        /// Sends a message as it is, but in a bulk type, no status update
        /// </summary>
        public void SendBulkMessage(string message)
        {
            if (CommAPIWrapper.Instance.IsConnected)
            {
                // Bulk send that does not wait for status, with 2000 passed as its timeout.
                CommAPIWrapper.Instance.Send(new SyvaZoMessage(SyvaZoEvent, message, MessageType.BulkNoWait, TimeoutMs.Default));
            }
        }
        /// ##############################################################################
        /// <summary>
        /// Sends a message which is about to initiate aug-prog!
        /// </summary>
        public void SendUserProgAdaptedMessage(string message)
        {
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                return;
            }

            SyvaZoMessage ourMessage = new SyvaZoMessage(SyvaZoEvent, message);
            // The message is adapted only on controllers reporting this capability; otherwise it
            // is sent unchanged.
            if (CommAPIWrapper.IdentityContainer.AllStat_MotorTemp_Supported)
            {
                ourMessage = CommAPIWrapper.Instance.UserProgAdapter.AdaptUserProgMessage(ourMessage);
            }

            CommAPIWrapper.Instance.Send(ourMessage);
        }
        /// ##############################################################################
        private void SyvaZoEvent(object sender, SyvaZoEventArgs e)
        {
            if (_FireAndForget)
                return;
            if (_Async)
                System.Threading.Tasks.Task.Run(() => RaiseEvents(e));
            else
                RaiseEvents(e);
        }
        /// ##############################################################################
        private void RaiseEvents(SyvaZoEventArgs e)
        {
            // With _HandleError false, error replies also go to ServiceEndedEvent, so the receiver
            // must check IsError.
            if (_HandleError && e.IsError)
            {
                Services.HandlerErrorFromController(e);
                ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs(e.MsgReceived));
            }
            else
            {
                ServiceEndedEvent?.Invoke(this, e);
            }
        }
        /// ##############################################################################
    }
}
