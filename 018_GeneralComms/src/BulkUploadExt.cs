/*
 * Reads a list of control-bound parameters from the controller in one BulkSender run, skipping
 * those marked DontUpload. Each successful reply goes to its control through
 * HandleUploadedMessage. Errors that are not ignored are gathered into one newline-separated text,
 * which is passed to OnDone.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GeneralComms
{
    public class BulkUploadExt
    {
        public Action<string> OnDone { get; set; }

        private List<MsgToControlArgs> _Commands;

        private readonly BulkSender _BulkSend = new BulkSender(haltOnError: false);
        public BulkUploadExt()
        {
            _BulkSend.OnDone += DoneUpload;
        }

        public void StartUpload(string axis, List<MsgToControlArgs> commands)
        {
            if (_BulkSend.InProgress)
                return;

            if (commands == null || commands.Count == 0) // No messages to upload
            {
                OnDone?.Invoke("");
                return;
            }

            // _Commands keeps the filtered order, so result i belongs to _Commands[i]. If every
            // entry is filtered out, an empty run ends at once with empty text.
            _Commands = commands.Where(d => !d.DontUpload).ToList();
            _BulkSend.Send(_Commands.Select(d => d.GetMessage(axis, true)).ToList());
        }

        private void DoneUpload(List<SyvaZoEventArgs> results, string error)
        {
            // A lost connection ends the upload without calling OnDone.
            if (!CommAPIWrapper.Instance.IsConnected)
                return;

            string uploadError = string.IsNullOrEmpty(error) ? "" : error + '\n';
            for (int i = 0; i < results.Count; ++i)
            {
                var rep = results[i];
                var cmd = _Commands[i];
                if (!rep.IsError)
                    cmd.HandleUploadedMessage(rep.MsgReceived);
                else if (!cmd.IgnoreError)
                    uploadError = uploadError + Services.HandlerErrorFromController(rep, cmd.UiControl, true) + '\n';
            }

            OnDone?.Invoke(uploadError);
        }
    }
}
