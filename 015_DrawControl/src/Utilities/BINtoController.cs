/*
 * Downloads a checked binary drawing program to the controller as a chain of asynchronous steps,
 * where each step's completion callback starts the next one. The chain takes exclusive comms,
 * waits for the send queue to drain and validates the file. It then sets DrawIdle on every axis
 * while recording the old values, writes the target addresses, sends the DownloadDraw password,
 * streams the binary lines one by one, sends the draw parameters with the old DrawIdle values and
 * saves to flash. The ProcessParams passed to Download is shared state that every later step reads
 * and extends. Every ending, success or failure, goes through InvokeOnDone, which releases
 * exclusive comms and reports an empty string on success or the error text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using GeneralComms;
using QualaTix;

namespace DrawControl.Utilities
{
    internal class BINtoController
    {
        /// <summary>
        /// Reports a percentage from 0 to 100 while the lines are streamed; OnLog gets stage text
        /// and OnDone gets the final result.
        /// </summary>
        public Action<int> OnProgress { get; set; }
        public Action<string> OnLog   { get; set; }
        public Action<string> OnDone  { get; set; }

        private readonly SyvaZoExclusiveCommsManager _ExComms      = new SyvaZoExclusiveCommsManager();
        private readonly BulkSender                  _SendPreParams   = new BulkSender(true) { SuppressErrorMessage = true };
        private readonly SendPasswordCmd             _SendPassword    = new SendPasswordCmd();
        private readonly BulkSender                  _SendPostParams  = new BulkSender(true) { SuppressErrorMessage = true };
        private readonly APISendWrapper              _SendSave        = new APISendWrapper(false);

        private ProcessParams _PP;
        private int _CurrLine;

        /// <summary>
        /// Handlers are wired once here, and the same senders are reused by every Download on this
        /// instance.
        /// </summary>
        public BINtoController()
        {
            _SendPreParams.OnDone += SentPreParams;
            _SendPassword.OnDone  += SentPassword;

            _SendPostParams.OnDone += SentPostParams;

            _SendSave.ServiceEndedEvent += SentSave;
        }

        public void Download(ProcessParams pp)
        {
            // Stored before comms start because every later callback reads from it.
            _PP = pp;
            _ExComms.Start(CommAPIWrapper.Instance, OnStartedExclusiveComms);
        }

        private void OnStartedExclusiveComms(string state)
        {
            try
            {
                if (!string.IsNullOrEmpty(state))
                {
                    throw new Exception(Local.Format(Local.BINtoController_ErrorStartingExclusiveComms, state));
                }

                // Polls for up to 5000 ms in 100 ms steps so earlier messages leave the queue
                // before the download takes over the link; timeout reaching 0 means all 50 polls
                // saw a busy queue.
                int timeout = 5000;
                while (timeout > 0)
                {
                    if (CommAPIWrapper.Instance.IsQueueEmpty)
                    {
                        break;
                    }

                    System.Threading.Thread.Sleep(100);
                    timeout -= 100;
                }

                if (timeout == 0)
                {
                    throw new Exception(Local.TimeoutError);
                }

                OnLog?.Invoke(Local.PreprocessingFiles);
                // Validation runs before anything is sent, so a bad file ends the chain without
                // touching the controller; any exception in this method becomes the OnDone
                // message.
                _PP.ValidateBIN_File();

                SendPreParams();
            }
            catch (Exception Ex)
            {
                InvokeOnDone(Ex.Message);
            }
        }

        private void SendPreParams()
        {
            // The first NumberOfAxes commands only read each axis's DrawIdle, and SentPreParams
            // relies on this order to take exactly those replies as the backup; the second loop
            // then sets each axis to 1.
            List<string> cmds = new List<string>();
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
            {
                cmds.Add(string.Format("{0}{1}", SyvaZoAxisHelper.ToAxis(i), "DrawIdle"));
            }
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
            {
                cmds.Add(string.Format("{0}{1}=1", SyvaZoAxisHelper.ToAxis(i), "DrawIdle"));
            }
            cmds.Add(string.Format("A{0}[1]={1}", "ZDoNotUse", _PP.StructAddress));
            cmds.Add(string.Format("A{0}[2]={1}", "ZDoNotUse", _PP.DestExecAddress));

            _SendPreParams.Send(cmds);
        }

        private void SentPreParams(List<SyvaZoEventArgs> results, string state)
        {
            if (string.IsNullOrEmpty(state))
            {
                // Each backup entry joins the sent query and its reply into an assignment (axis
                // prefix, "DrawIdle", "=", old value), so SendPostParams can replay it unchanged
                // to restore the value.
                _PP.DrawIdleBackup = results.GetRange(0, CommAPIWrapper.IdentityContainer.NumberOfAxes).Select(r => r.MsgSent + "=" + r.MsgReceived).ToList();

                _SendPassword.SendCommand("A", "DownloadDraw");
            }
            else
            {
                InvokeOnDone(state);
            }
        }

        private void SentPassword(string state)
        {
            if (string.IsNullOrEmpty(state))
            {
                SendDrawData();
            }
            else
            {
                InvokeOnDone(Local.Format(Local.BINtoController_FailedSendingDownloadDraw, "DownloadDraw", state));
            }
        }

        private void SendDrawData()
        {
            OnLog?.Invoke(Local.SendingDrawControlData);

            // Resetting the index makes a repeated download start again from the first line.
            _CurrLine = 0;
            SendNextLine();
        }

        private void SendNextLine()
        {
            // Only one line is in flight at a time, because the next one is sent from SentDataLine
            // after the previous one is acknowledged; an empty line list goes straight to the
            // parameters without reporting progress.
            if (_CurrLine < _PP.BinDlLines.Count) //as long we still have lines to send
            {
                //send the line to controller and wait for controller to ack us
                CommAPIWrapper.Instance.Send(new SyvaZoMessage(SentDataLine, _PP.BinDlLines[_CurrLine], MessageType.Binary, 10000));
            }
            else
            {
                SendPostParams();
            }
        }

        private void SentDataLine(object sender, SyvaZoEventArgs e)
        {
            if (e.IsError == false) //no errors
            {
                _CurrLine++;
                // Example: with 200 lines, the 50th acknowledgement reports (100 / 200) * 50 = 25.
                OnProgress?.Invoke((int)((100.0 / _PP.BinDlLines.Count) * _CurrLine));
                SendNextLine(); //send next line
            }
            else //else -- we have error
            {
                // An error reply stops the stream, so no later lines or parameters are sent.
                InvokeOnDone(Local.Format(Local.IncorrectReplyToDataLine, ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e)));
            }
        }

        private void SendPostParams()
        {
            OnLog?.Invoke(Local.SendingDrawParametersAndSavingToFlash);

            // Copying the list keeps DCCtoC_result unchanged when the backup is appended; the
            // backup goes last so DrawIdle is restored only after all draw parameters are written.
            // Files picked by hand carry no DCCtoC_result, so only the backup is sent for them.
            List<string> cmds = new List<string>(_PP.DCCtoC_result?.DrawParamsToDL ?? new List<string>());
            cmds.AddRange(_PP.DrawIdleBackup);

            _SendPostParams.Send(cmds);
        }

        private void SentPostParams(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                InvokeOnDone(Local.Format(Local.ErrorSendingDrawParameters, state));
            }
            else
            {
                // Save is only requested after the parameters were accepted.
                _SendSave.SendMessage("A", "Save");
            }
        }

        private void SentSave(object sender, SyvaZoEventArgs e)
        {
            InvokeOnDone(e.IsError ? Local.Format(Local.ErrorSavingToFlash, ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e)) : "");
        }

        private void InvokeOnDone(string state)
        {
            // Exclusive comms are ended on every path before reporting, and the result of ending
            // them is ignored.
            _ExComms.End(CommAPIWrapper.Instance, (s) => { });
            OnDone?.Invoke(state);
        }
    }
}
