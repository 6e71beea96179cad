/*
 * Downloads a list of parameter assignments to the controller and skips those whose current value
 * already matches. When CommAPIWrapper.MsgsInBulk is 1, it walks the commands one at a time: a
 * command with NeedQuery is read first, and ParamWithAss is written only if IsNeedDownload says
 * so. Otherwise it queries all such commands in one BulkSender run, builds the download list from
 * the replies and writes that list in a second run. StartDownload sets _InProgress; Stop, a comms
 * error, a lost connection or the end of the run clear it. OnDone receives an error text, which is
 * empty on success.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GeneralComms
{
    public class BulkDownloadExt
    {
        public Action<string> OnDone { get; set; }

        public bool SuppressErrorMessage { get; set; }

        private readonly APISendWrapper _GetPriorToDl = new APISendWrapper(autoHandleConnLoss: false);
        private readonly APISendWrapper _SendCommand = new APISendWrapper(autoHandleConnLoss: false);
        /// <summary>
        /// Stop, HandleCommsError and VerifyConnected can also clear this flag, and none of them
        /// calls OnDone. The sequential steps and the end of the query run check it through
        /// VerifyConnected, so clearing it ends the chain silently.
        /// </summary>
        private bool _InProgress;
        /// <summary>
        /// This is the position in _Commands for sequential mode. The reply handlers read
        /// _Commands[_CurrentIdx], so it must not move while a send is outstanding.
        /// </summary>
        private int _CurrentIdx;
        private List<BulkMsgExt> _Commands;

        private readonly BulkSender _BulkPriorToDl = new BulkSender(haltOnError: false);
        /// <summary>
        /// Holds only the commands with NeedQuery, in _Commands order. Results from _BulkPriorToDl
        /// line up with this list by index.
        /// </summary>
        private List<BulkMsgExt> _BulkQuery;

        private readonly BulkSender _BulkSend = new BulkSender(haltOnError: false);
        /// <summary>
        /// Holds the commands that GotBulkPriorToDl decides to write. DoneBulk pairs its results
        /// with this list by index.
        /// </summary>
        private List<BulkMsgExt> _BulkDownload;

        public BulkDownloadExt()
        {
            _GetPriorToDl.ServiceEndedEvent += GotPriorToDl;
            _SendCommand.ServiceEndedEvent += SentCommand;

            _BulkPriorToDl.IsContinueOnError += IsContinueOnBulkError;
            _BulkPriorToDl.OnDone += GotBulkPriorToDl;

            _BulkSend.IsContinueOnError += IsContinueOnBulkError;
            _BulkSend.OnDone += DoneBulk;
        }

        public void StartDownload(List<BulkMsgExt> commands)
        {
            // A second call while a download is running is ignored and does not call OnDone.
            if (_InProgress)
                return;

            if (commands == null || commands.Count == 0) //No messages to download
            {
                InvokeDone();
                return;
            }

            _InProgress = true;
            // Removing before adding keeps a single subscription across repeated downloads.
            CommAPIWrapper.Instance.OnCommsError -= HandleCommsError;
            CommAPIWrapper.Instance.OnCommsError += HandleCommsError;
            _Commands = commands;
            _CurrentIdx = 0;

            if (CommAPIWrapper.MsgsInBulk == 1)
                SendNextSequential();
            else
            {
                // Resetting to null makes IsContinueOnBulkError fall back to _BulkQuery until
                // GotBulkPriorToDl builds the new list.
                _BulkDownload = null;
                // Example: commands A (NeedQuery), B (no query) and C (NeedQuery) give _BulkQuery
                // [A, C]. B is not read back and always goes into the download list.
                _BulkQuery = _Commands.Where(d => d.NeedQuery).ToList();
                _BulkPriorToDl.Send(_BulkQuery.Select(d => d.Param).ToList());
            }
        }

        public void Stop()
        {
            _InProgress = false;
            CommAPIWrapper.Instance.OnCommsError -= HandleCommsError;
        }

        private void HandleCommsError(string s)
        {
            _InProgress = false;
            CommAPIWrapper.Instance.OnCommsError -= HandleCommsError;
        }

        private void SendNextSequential()
        {
            if (!VerifyConnected())
                return;

            if (_CurrentIdx < _Commands.Count)
            {
                BulkMsgExt bulkMsg = _Commands[_CurrentIdx];
                if (bulkMsg.NeedQuery)
                    _GetPriorToDl.SendMessageAsIs(bulkMsg.Param);
                else
                    _SendCommand.SendMessageAsIs(bulkMsg.ParamWithAss);
            }
            else
                InvokeDone();
        }

        private void GotPriorToDl(object sender, SyvaZoEventArgs e)
        {
            BulkMsgExt bulkMsg = _Commands[_CurrentIdx];

            if (!IsContinueSequential(e, bulkMsg))
                return;

            if (bulkMsg.IsNeedDownload(e))
                _SendCommand.SendMessageAsIs(bulkMsg.ParamWithAss);
            else
            {
                // The value already matches, so the control is marked unmodified and nothing is
                // written.
                bulkMsg.MsgToCtrl?.SetControlColorNotModified();
                ContinueSequential();
            }
        }

        private void SentCommand(object sender, SyvaZoEventArgs e)
        {
            BulkMsgExt bulkMsg = _Commands[_CurrentIdx];
            if (!e.IsError)
                bulkMsg.MsgToCtrl?.SetControlColorNotModified();

            if (IsContinueSequential(e, bulkMsg))
                ContinueSequential();
        }

        private bool IsContinueSequential(SyvaZoEventArgs e, BulkMsgExt currMsg)
        {
            if (!VerifyConnected())
                return false;

            if (e.IsError)
            {
                // An error halts the sequence unless the command's control asks to ignore errors.
                // A command with no control also halts on error.
                if (currMsg.MsgToCtrl?.IgnoreError != true)
                {
                    // SuppressErrorMessage chooses the plain formatted error text over
                    // Services.HandlerErrorFromController.
                    InvokeDone(SuppressErrorMessage is true
                                   ? CommAPIWrapper.GetFormattedErrorText(e)
                                   : Services.HandlerErrorFromController(e));
                    return false;
                }
            }
            return true;
        }

        private void ContinueSequential()
        {
            ++_CurrentIdx;
            SendNextSequential();
        }

        private void GotBulkPriorToDl(List<SyvaZoEventArgs> results, string error)
        {
            if (!VerifyConnected())
                return;

            if (!string.IsNullOrEmpty(error))
            {
                InvokeDone(error);
                return;
            }

            _BulkDownload = new List<BulkMsgExt>();
            foreach (BulkMsgExt bulkMsg in _Commands)
            {
                // A command missing from _BulkQuery was never read back, so it is always written.
                int queryIdx = _BulkQuery.IndexOf(bulkMsg);
                if (queryIdx < 0 || bulkMsg.IsNeedDownload(results[queryIdx]))
                    _BulkDownload.Add(bulkMsg);
                else
                    bulkMsg.MsgToCtrl?.SetControlColorNotModified();
            }
            // If no command needs writing, this sends an empty list. BulkSender then finishes at
            // once, and DoneBulk reports success.
            _BulkSend.Send(_BulkDownload.Select(d => d.ParamWithAss).ToList());
        }

        private bool VerifyConnected()
        {
            // A lost connection ends the download without calling OnDone.
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                _InProgress = false;
                CommAPIWrapper.Instance.OnCommsError -= HandleCommsError;
            }

            return _InProgress;
        }

        /// <summary>
        /// faultIdx counts within the list sent to the BulkSender: _BulkQuery while querying,
        /// _BulkDownload once the download batch is built.
        /// </summary>
        private bool IsContinueOnBulkError(int faultIdx, SyvaZoEventArgs c)
        {
            List<BulkMsgExt> sent = _BulkDownload ?? _BulkQuery;
            // A sent item without a control counts as not ignorable, so BulkSender stops the run
            // there.
            return sent[faultIdx].MsgToCtrl?.IgnoreError == true;
        }

        private void DoneBulk(List<SyvaZoEventArgs> results, string error)
        {
            // results holds one entry per reply received, in _BulkDownload order, so index i
            // addresses the same command.
            for (int i = 0; i < results.Count; ++i)
                if (!results[i].IsError)
                    _BulkDownload[i].MsgToCtrl?.SetControlColorNotModified();

            InvokeDone(error);
        }

        private void InvokeDone(string err = "")
        {
            _InProgress = false;
            CommAPIWrapper.Instance.OnCommsError -= HandleCommsError;
            OnDone?.Invoke(err);
        }
    }
}
