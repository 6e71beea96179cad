/*
 * Adds a parameter table to the normal block dialog and moves parameter values between that table
 * and the running target. The grid edits a copy of the block, and a communication manager links
 * that copy's action data to the block's, uploading and downloading parameters. Entering Tune mode
 * and Refresh All start an upload that rebuilds the grid when it finishes, and Apply starts a
 * download. Apply also checks parameter ranges and then parses each shown value into the real
 * block.
 */
using DrawControl.Blocks;
using DrawControl.Enums;
using DrawControl.Models.Diagrams;
using DrawControl.Utilities;
using QualaTix;
using PCSuiteCommons;
using System;
using System.Windows;
using DrawControl.Modes.General;

namespace DrawControl.BlockDialogWindows
{
    public class NormalBlockDialogWnd : NormalBlockBaseWnd
    {
        private ParamsControl _ParamsCtrl { get; }
        private ParamsCommunicationMngr _ParamsCommMngr { get; }

        public NormalBlockDialogWnd(NormalBlock block, BaseDiagramM diagramM) : base(block, diagramM)
        {
            // The grid and the manager both work on this copy, so parameter edits reach the block
            // only through UpdateOriginalBlockData.
            NormalBlock tempBlockParams = new NormalBlock(block);
            _ParamsCtrl = new ParamsControl(Block.AData, tempBlockParams, diagramM.SchemeAxis);
            CC_ParamsArea.Content = _ParamsCtrl;
            _ParamsCommMngr = new ParamsCommunicationMngr(tempBlockParams.AData, Block.AData, DiagramM);
            _ParamsCommMngr.ParamsUploadFinished += () =>
            {
                _ParamsCtrl.InitializeParamsGrid(); // Initialize with the new values
            };

            _ParamsCommMngr.ParamsDownloadFinished += (string state) =>
            {
                // The handler touches controls, so it runs on the application dispatcher whichever
                // thread raises the event; an error state is shown and keeps the window open, and
                // a clean finish closes it only when Apply and Exit set CloseAfterDL.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    if (string.IsNullOrEmpty(state) == false)
                        TBLOCK_Error.Text = Local.Format(Local.DesignMain_ErrorDownloadingParameters, state);
                    else if (CloseAfterDL == true)
                        Close();
                }));
            };

            // Repeated here because the base constructor's call ran before these fields were set,
            // when the null-conditional calls below did nothing.
            UpdateControlsByMode(DCModeManager.Instance.GetMode(SchemeAxis), SchemeAxis);
        }

        protected override void UpdateControlsByMode(DCModes mode, string schemeAxis)
        { // base function calling should be first
            base.UpdateControlsByMode(mode, schemeAxis);
            if (mode == DCModes.Tune) // Tune mode
                _ParamsCommMngr?.StartUploadingParams();
            else // Edit/Draw modes (Simulation is not relevant)
                _ParamsCtrl?.InitializeParamsGrid();
        }

        protected override void StartDownloadingParams()
        {
            _ParamsCommMngr.StartDownloadingParams();
        }

        public override bool InputsValid()
        {
            if (base.InputsValid() == false)
                return false;

            int NumOfParams = _ParamsCtrl.TempItem.AData.ParamsData.Parameters.Count;
            // Checks every parameter, index 0 up to the count; a non-empty result is the error
            // message to show.
            string paramsValuesOK = ParamsControl.CheckParamsRanges(_ParamsCtrl.TempItem.AData, 0, NumOfParams);
            if (string.IsNullOrEmpty(paramsValuesOK) == false)
            {
                TBLOCK_Error.Text = paramsValuesOK;
                return false;
            }

            return true;
        }

        public override void UpdateOriginalBlockData()
        {
            base.UpdateOriginalBlockData();
            int NumOfParams = Block.AData.ParamsData.NumOfParams;
            for (int i = 0; i < NumOfParams; i++)
            {
                // A value that fails to parse leaves the block's current value in place.
                if (NumbersHelper.TryParseDisplayDouble(_ParamsCtrl.TempItem.AData.ParamsData.Parameters[i].ValueStr, out double newVal)) // Params ranges are checked before
                    Block.AData.ParamsData.Parameters[i].Value = newVal;
            }

            // Runs after the new values are stored, so signals blocks handle their text with the
            // updated parameters.
            if (Block.IsSignalsBlock)
                Block.HandleSignalsBlockText();
        }

        public override void CloseIfInputsValid()
        {
            // In Tune mode the close is left to the download-finished handler, which closes only
            // after a download without error.
            if (IsTuneMode)
            {
                StartDownloadingParams();
                return;
            }

            Close();
        }

        protected override void RefreshAll()
        {
            _ParamsCommMngr.StartUploadingParams();
        }
    }
}
