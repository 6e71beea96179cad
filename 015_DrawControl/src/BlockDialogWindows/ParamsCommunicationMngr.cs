/*
 * Moves a block's parameter values between the diagram and the controller through two BulkSender
 * queues, one for reading and one for writing. StartUploadingParams sends one Common.DrawParam
 * request per parameter index. When the replies arrive, DoneParamsUpload parses them into both the
 * original and the temp ActionData and raises ParamsUploadFinished. StartDownloadingParams sends
 * the original block's adjustable values, and ParamsDownloadFinished reports the sender's state
 * string.
 */
using SyvaZo.Services;
using DrawControl.Blocks;
using DrawControl.BlocksLibrary;
using DrawControl.Models.Diagrams;
using DrawControl.Utilities;
using GeneralComms;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DrawControl.BlockDialogWindows
{
    public class ParamsCommunicationMngr
    {
        /// <summary>
        /// The temp and original ActionData must hold the same parameter list, because upload
        /// results are written to both by position.
        /// </summary>
        public ParamsCommunicationMngr(ActionData tempAData, ActionData originalAData, BaseDiagramM diagramM)
        {
            _TempAData      = tempAData;
            _OriginalAData  = originalAData;
            _DiagramM       = diagramM;
            _ParamsUploader.OnDone      += DoneParamsUpload;
            // Only the state string is forwarded; the download replies themselves are dropped.
            _ParamsDownloader.OnDone    += (a, s) => ParamsDownloadFinished?.Invoke(s);
        }

        #region Properties

        public Action ParamsUploadFinished                  { get; set; }
        public Action<string> ParamsDownloadFinished        { get; set; }

        #endregion

        #region Private Vars

        private ActionData _TempAData;
        private ActionData _OriginalAData;
        private BaseDiagramM _DiagramM;

        private readonly BulkSender _ParamsUploader   = new BulkSender(true);
        private readonly BulkSender _ParamsDownloader = new BulkSender(true);

        #endregion

        #region Public Methods
        public void StartUploadingParams()
        {
            var txData      = new List<string>();
            var NOParams    = _TempAData.ParamsData.Parameters.Count;
            var schemeAxis  = _DiagramM.SchemeAxis;
            var ID          = _OriginalAData.ID;
            // Indexes sent are 1-based. With three parameters the requests carry 1, 2 and 3,
            // counted from the temp data but tagged with the original block's ID.
            for (int i = 1; i <= NOParams; i++)
            {
                txData.Add(Common.DrawParam(schemeAxis, ID, i));
            }
            _ParamsUploader.Send(txData);
        }

        /// <summary>
        /// Result i is written to parameter i of both lists, so replies must come back in request
        /// order. Double.Parse throws on a reply that is not a number, and the finished callback is
        /// then not raised.
        /// </summary>
        public void DoneParamsUpload(List<SyvaZoEventArgs> results, string state)
        {
            var originalParams  = _OriginalAData.ParamsData.Parameters;
            var tempData        = _TempAData.ParamsData.Parameters;
            for (int i = 0; i < results.Count; i++)
            {
                var val                 = Double.Parse(results[i].MsgReceived, CultureInfo.InvariantCulture);
                originalParams[i].Value = val;
                tempData[i].Value       = val;
            }
            ParamsUploadFinished?.Invoke();
        }

        public void StartDownloadingParams()
        {
            List<string> txData = new List<string>();

            var schemeAxis = _DiagramM.SchemeAxis;
            var ID         = _OriginalAData.ID;
            int NOParams   = _OriginalAData.ParamsData.Parameters.Count;
            // Indexes stay aligned with the parameter list even when some are skipped. If only the
            // second of three parameters is adjustable, one command with index 2 is sent.
            for (int iToSend = 1; iToSend <= NOParams; iToSend++)
            {
                ParamData paramData = _OriginalAData.ParamsData.Parameters[iToSend - 1];
                if (paramData.IsAdjustable)
                {
                    txData.Add(Common.DrawParam(schemeAxis, ID, iToSend, paramData.Value));
                }
            }
            _ParamsDownloader.Send(txData);
        }
        #endregion
    }
}
