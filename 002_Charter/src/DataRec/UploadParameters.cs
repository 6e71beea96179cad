/*
 * Reads every savable, writable, non-command device parameter for each axis and saves the answers
 * to a .par file beside a graph file. Start builds the ordered name list and hands it to a
 * BulkSender. Progress is passed on through OnProgress. When the send completes, DoneParamsUpload
 * pairs each answer with its name by position and writes the file. The result is reported through
 * OnDone, or OnError on failure. IsInProgress is true from Start until completion, failure or
 * Cancel.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using QualaTix;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Charter.DataRec
{
    public class UploadParameters
    {
        public Action<int> OnProgress { get; set; }
        public Action<string> OnDone { get; set; }
        public Action OnError { get; set; }
        public bool IsInProgress { get; private set; }
        /// <summary>
        /// Holds the names in the order they were sent. DoneParamsUpload matches results to them by
        /// index, so it must not change during a send.
        /// </summary>
        private readonly List<string> _Params = new List<string>();
        private readonly BulkSender _GetParams = new BulkSender(true);
        private string _ParamsFile;
        private string _GraphFile;

        public UploadParameters()
        {
            _GetParams.OnProgress += (p) => { OnProgress?.Invoke(p); };
            _GetParams.OnDone += DoneParamsUpload;
        }

        public int Start(string graphFile)
        {
            IsInProgress = true;
            _GraphFile = graphFile;
            // For example, C:\runs\test.grf gives C:\runs\test.par.
            _ParamsFile = Path.GetDirectoryName(graphFile) + "\\" + Path.GetFileNameWithoutExtension(graphFile) + ".par";

            _Params.Clear();
            ReadParametersFile();
            // With no matching parameters nothing is sent, so neither OnDone nor OnError is
            // raised, and the caller must check the returned count.
            if (_Params.Count > 0)
            {
                _GetParams.Send(_Params);
            }
            else
            {
                IsInProgress = false;
            }

            return _Params.Count;
        }

        public void Cancel()
        {
            _GetParams.Stop();
            // Cancellation is reported through OnDone with a message, not through OnError.
            OnDone?.Invoke(Local.UploadParametersCanceled);

            IsInProgress = false;
        }

        private void ReadParametersFile()
        {
            foreach (KeyValuePair<int, MessageData> data in CommAPIWrapper.MessagesContainer.CanCodeToData)
            {
                if (!data.Value.IsCommand && data.Value.IsSaveToFlash && !data.Value.ReadOnly)
                {
                    for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
                    {
                        // A parameter that is not axis-related is added once, for axis index 0
                        // only.
                        if (i > 0 && !data.Value.IsAxisRelated)
                            continue;

                        char axis = SyvaZoAxisHelper.ToAxis(i);
                        if (data.Value.IsArray)
                        {
                            // Array parameters are expanded to 1-based indices; with MaxArrayIndex
                            // 3 that is [1], [2] and [3].
                            for (int j = 0; j < data.Value.MaxArrayIndex; j++)
                            {
                                _Params.Add($"{axis}{data.Value.Mnemonic}[{j + 1}]");
                            }
                        }
                        else
                        {
                            _Params.Add($"{axis}{data.Value.Mnemonic}");
                        }
                    }
                }
            }
        }

        private void DoneParamsUpload(List<SyvaZoEventArgs> results, string state)
        {
            // A non-empty state means the bulk read failed, so no file is written.
            if (!string.IsNullOrEmpty(state))
            {
                OnError?.Invoke();
                IsInProgress = false;
                return;
            }

            List<string> ret = results.Select(r => r.MsgReceived).ToList();

            ParametersFileWriter paramsFile = new ParametersFileWriter("Uploaded Parameters", _ParamsFile, $"All parameters\r\n //(Uploaded along with graphics file: {_GraphFile})");

            for (int i = 0; i < _Params.Count; i++)
            {
                paramsFile.AddParameter(_Params[i], ret[i]);
            }
            string errString = paramsFile.WriteFile();
            string finalMsg = string.IsNullOrEmpty(errString) ? Local.Format(Local.FileSaved, _ParamsFile) : Local.Format(Local.FileSaveFailed, errString);

            OnDone?.Invoke(Local.Format(Local.ParametersUploaded, _Params.Count, finalMsg));
            IsInProgress = false;
        }

    }
}
