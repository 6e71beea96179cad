/*
 * Reads a device axis's recording setup back in one batch. UploadRecordingParameters builds
 * message names in a fixed order: trigger parameters, then length, gap, data-point count and one
 * entry per recording vector. It sends them through BulkSender. GotRecParams, hooked up in the
 * constructor, parses the replies in that same order and calls OnDone with "" on success or with
 * the error text. _InProgress drops any request made before the reply arrives.
 */
using System;
using System.Collections.Generic;

using static SyvaZo.CommAPIWrapper;

using CharterLib;

using GeneralComms;

namespace DataRecLib.Models
{
    internal class UploadRecParams
    {
        public Action<string> OnDone { get; set; }

        public List<int> RecParams { get; } = new List<int>();

        public int RecLength { get; private set; }
        public int RecGap { get; private set; }
        public int NumOfDataPoints { get; private set; }

        public TriggerParamsMgr TriggerMgr { get; } = new TriggerParamsMgr(1);
        public RecParamsResolver RecResolver { get; private set; }
        private readonly BulkSender _BS = new BulkSender(true);
        private bool _InProgress = false;

        public UploadRecParams()
        {
            _BS.OnDone += GotRecParams;
        }

        public void UploadRecordingParameters(string axis, RecParamsResolver recResolver)
        {
            // A second call while a batch is pending is ignored, not queued.
            if (_InProgress) return;
            _InProgress = true;

            RecResolver = recResolver;

            // Trigger messages go first so that InitializeFromUpload can consume their replies and
            // return the index of the next reply.
            List<string> messages = TriggerParamsMgr.GetUploadParams(axis, recResolver);

            messages.Add(axis + recResolver.RecLength);
            messages.Add(axis + recResolver.RecGap);
            messages.Add(axis + recResolver.RecData + "[1]"); //number of data points

            // Vector indices run from 1 to MaxNumOfRecVectors inclusive.
            for (int i = 1; i <= IdentityContainer.MaxNumOfRecVectors; i++)
            {
                messages.Add($"{axis}{recResolver.RecParam}[{i}]");
            }

            RecParams.Clear();
            _BS.Send(messages);
        }

        private void GotRecParams(List<SyvaZo.Services.SyvaZoEventArgs> results, string state)
        {
            // Cleared before parsing, so a failed batch still allows a new upload.
            _InProgress = false;

            try
            {
                // A non-empty state means the batch failed; throwing it routes it through the same
                // catch that reports parse errors.
                if (!string.IsNullOrEmpty(state)) throw new Exception(state);

                int index = TriggerMgr.InitializeFromUpload(results, RecResolver.RecSysID);

                RecLength = int.Parse(results[index++].MsgReceived);
                RecGap = int.Parse(results[index++].MsgReceived);
                NumOfDataPoints = int.Parse(results[index++].MsgReceived);

                // Every reply after the data-point count is taken as a vector parameter; a
                // non-numeric reply makes int.Parse throw, ending in the catch.
                for (; index < results.Count; index++)
                {
                    RecParams.Add(int.Parse(results[index].MsgReceived));
                }

                OnDone?.Invoke("");
            }
            catch (Exception e)
            {
                OnDone?.Invoke(e.Message);
            }
        }

    }
}
