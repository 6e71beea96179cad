/*
 * Reads back every writable, flash-saved, non-command parameter from the device, one request at a
 * time, and writes the values to a .par file beside a graph file. Start builds the list of names,
 * sends the first request and returns how many are queued. Each reply, handled by MessageReceived,
 * stores the value, advances _ParamIndex, raises ParameterUploadedEvent and sends the next
 * request. When the index reaches the end, or a cancel is seen before the next send,
 * UploadParametersEndedEvent reports the outcome.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SyvaZo.Services;
using GeneralComms;
using PCSuiteCommons;
using GeneralServices;

namespace Charter
{
    public class UploadParameters
    {
        public Action<string> ParameterUploadedEvent;
        public Action<string> UploadParametersEndedEvent;
        public Action ErrorEvent;

        private readonly List<string> _ParamsList = new List<string>();
        /// <summary>
        /// Values are appended in the order replies arrive, so entry i matches _ParamsList[i] only
        /// because requests go out one at a time.
        /// </summary>
        private readonly List<int> _ParamsValList = new List<int>();

        private int _ParamIndex;
        private string _ParamsFile;
        private string _GraphFile;
        private bool _IsCancel;
        /// <summary>
        /// The upload stays in progress until a reply has arrived for every requested parameter,
        /// or until a cancel takes effect.
        /// </summary>
        public bool IsInProgress => _ParamIndex < _ParamsList.Count;

        private readonly APISendWrapper _SOM = new APISendWrapper(true);

        public UploadParameters()
        {
            _SOM.ServiceEndedEvent += (sender, args) => MessageReceived(args);
            _SOM.ErrorEvent += (sender, args) => ErrorEvent?.Invoke();
        }

        public int Start(string graphFile)
        {
            _IsCancel = false;
            _GraphFile = graphFile;
            // Example: C:\data\run.grf gives C:\data\run.par.
            _ParamsFile = Path.GetDirectoryName(graphFile) + "\\" + Path.GetFileNameWithoutExtension(graphFile) + ".par";
            _ParamsList.Clear();
            _ParamsValList.Clear();
            _ParamIndex = 0;
            ReadParametersFile();
            // With nothing to request, no message is sent and no end event is raised.
            if (_ParamsList.Count == 0)
                return 0;
            SendNextParameter();
            return _ParamsList.Count;
        }

        public void Cancel()
        {
            // Takes effect at the next send, after the reply to the request already out has
            // arrived.
            _IsCancel = true;
        }

        private void ReadParametersFile()
        {
            foreach (var item in SyvaZo.CommAPIWrapper.MessagesContainer.CanCodeToData)
            {
                if (!item.Value.IsCommand && item.Value.IsSaveToFlash && !item.Value.ReadOnly)
                {
                    for (int ax = 0; ax < SyvaZo.CommAPIWrapper.IdentityContainer.NumberOfAxes; ax++)
                    {
                        // Parameters not tied to an axis are listed once, for the first axis only.
                        // Array parameters add one name per element, numbered from 1.
                        if (ax > 0 && !item.Value.IsAxisRelated)
                        {
                            continue;
                        }
                        char axis = NumbersHelper.ToAxis(ax);
                        if (item.Value.IsArray) //Array
                        {
                            for (int i = 0; i < item.Value.MaxArrayIndex; i++)
                            {
                                _ParamsList.Add($"{axis}{item.Value.Mnemonic}[{i + 1}]");
                            }
                        }
                        else
                        {
                            _ParamsList.Add(axis + item.Value.Mnemonic);
                        }
                    }
                }
            }
        }

        private void SendNextParameter()
        {
            if (_IsCancel)
            {
                // Moving the index to the end makes IsInProgress false.
                _ParamIndex = _ParamsList.Count;
                UploadParametersEndedEvent?.Invoke("Upload Parameters canceled");
                return;
            }
            if (_ParamIndex >= _ParamsList.Count)
            {
                var params1 = new ParametersFileWriter("Uploaded Parameters", _ParamsFile, "All parameters\r\n //(Uploaded along with graphics file: " + _GraphFile + ")");
                for (var i = 0; i < _ParamsList.Count; i++)
                {
                    params1.AddParameter(_ParamsList[i], _ParamsValList[i]);
                }
                string add = "and saved to file:\n" + _ParamsFile;
                string err = params1.WriteFile(false, null, null);
                if (!string.IsNullOrEmpty(err))
                    add = err;

                UploadParametersEndedEvent?.Invoke($"Uploaded {_ParamsList.Count} parameters, {add}");
            }
            else
            {
                _SOM.SendMessageAsIs(_ParamsList[_ParamIndex]);
            }
        }

        private void MessageReceived(SyvaZoEventArgs e)
        {
            // A reply that does not parse as an int is stored as 0.
            int.TryParse(e.MsgReceived, out int val);
            _ParamsValList.Add(val);
            _ParamIndex++;
            ParameterUploadedEvent?.Invoke($"{_ParamIndex}/{_ParamsList.Count}");
            SendNextParameter();
        }
    }
}
