/*
 * Edits a state-machine function block's code and parameters. The code sits in a special area, and
 * the parameters sit in a grid over a second FunctionBlock built from the original. A
 * communication manager moves values between that copy, the original and the device. Finishing a
 * code edit revalidates the code and resizes the grid to the analyzer's parameter count. Tune mode
 * locks code editing, uploads parameters when the window opens and closes only after a download.
 */
using System;
using System.Windows;
using DrawControl;
using DrawControl.Blocks;
using DrawControl.Blocks.StateMachine;
using DrawControl.Enums;
using DrawControl.BlockDialogWindows.SpecialAreas;
using DrawControl.Models.Diagrams;
using System.Windows.Threading;
using QualaTix;
using DrawControl.Modes.General;

namespace DrawControl.BlockDialogWindows
{
    public class SMFunctionBlockDialogWnd : NormalBlockBaseWnd
    {
        private SMFunctionBlockSpecialArea _SpecialArea { get; }
        private ParamsControl _ParamsCtrl { get; }
        private ParamsCommunicationMngr _ParamsCommMngr { get; }

        public SMFunctionBlockDialogWnd(FunctionBlock block, BaseDiagramM diagramM) : base(block, diagramM, false, false, false, false)
        {
            var newBlock = new FunctionBlock(block);
            _SpecialArea = new SMFunctionBlockSpecialArea(block.FunctionCode);
            this.CC_BlockSpecialArea.Content = _SpecialArea;
            _SpecialArea.EditFuncM.EditStateChanged += OnEditStateChanged;
            _ParamsCtrl = new ParamsControl(base.Block.AData, newBlock, diagramM.SchemeAxis);
            this._ParamsCommMngr = new ParamsCommunicationMngr(newBlock.AData, base.Block.AData ,this.DiagramM);
            _ParamsCommMngr.ParamsUploadFinished += delegate ()
            {
                this._ParamsCtrl.InitializeParamsGrid();
            };
            _ParamsCommMngr.ParamsDownloadFinished += delegate (string state)
            {
                // This runs on the UI dispatcher because it sets error text and may close the
                // window. A non-empty state is a download error and keeps the window open; an
                // empty one closes it only when CloseAfterDL is set.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate
                {
                    if (!string.IsNullOrEmpty(state))
                    {
                        this.TBLOCK_Error.Text = Local.Format(Local.DesignMain_ErrorDownloadingParameters, state);
                    }
                    else if(CloseAfterDL) this.Close();
                });
            };
            this.CC_ParamsArea.Content = this._ParamsCtrl;
            SetTuneOrEdit(DCModeManager.Instance.GetMode(this.SchemeAxis), this.SchemeAxis);
        }
        protected virtual void SetTuneOrEdit(DCModes mode, string schemeAxis)
        {
            base.UpdateControlsByMode(mode, schemeAxis);
            // If any of the three members is still unassigned, only the base mode update runs.
            if (this._SpecialArea == null || this._ParamsCommMngr == null || this._ParamsCtrl == null)
            {
                return;
            }
            // In tune mode the grid is built by the upload-finished handler, not here.
            if (this.IsTuneMode)
            {
                this._SpecialArea.EditFuncM.EditEnabled = false;
                this._ParamsCommMngr.StartUploadingParams();
                return;
            }
            this._ParamsCtrl.InitializeParamsGrid();
            this._SpecialArea.EditFuncM.EditEnabled = true;
        }
        /// <summary>
        /// While an expression is being edited, Apply, Apply-and-exit, cancel and closing the
        /// window are all blocked.
        /// </summary>
        private void OnEditStateChanged()
        {
            bool flag = _SpecialArea.EditFuncM.IsEditingExpression;
            this.BTN_Apply.IsEnabled = !flag;
            this.BTN_ApplyAndExit.IsEnabled = !flag;
            this.BTN_Cancal.IsEnabled = !flag;
            this.CanCloseWnd = !flag;
            // Leaving edit mode with invalid code keeps the validator's message shown and leaves
            // the grid at its old size.
            if(flag || !CheckIfCodeValid())
            {
                return;
            }
            this.TBLOCK_Error.Text = "";
            UpdateParamsControl();

        }
        private void UpdateParamsControl()
        {
            // The analyzer's parameter count resizes the grid's copy of the block before the grid
            // is rebuilt.
            int paramsCount = StateMachineExpressionAnalyzer.AnalyzeCode(_SpecialArea.EditFuncM.Expression);
            (_ParamsCtrl.TempItem as FunctionBlock).SetNewNumOfParams(paramsCount);
            _ParamsCtrl.InitializeParamsGrid();
        }
        /// <summary>
        /// In tune mode the window does not close here; closing waits for the download-finished
        /// handler.
        /// </summary>
        public override void CloseIfInputsValid()
        {
            if (this.IsTuneMode)
            {
                this.StartDownloadingParams();
                return;
            }
            base.Close();
        }
        /// <summary>
        /// Checks run in this order: base, then the range of every parameter from index 0, then the
        /// code. The first failure shows its message and stops, and only full success clears the
        /// error text.
        /// </summary>
        public override bool InputsValid()
        {
            if (!base.InputsValid())
            {
                return false;
            }
            int listCount = _ParamsCtrl.TempItem.AData.ParamsData.Parameters.Count;
            string text = ParamsControl.CheckParamsRanges(this._ParamsCtrl.TempItem.AData, 0, listCount);
            if (!string.IsNullOrEmpty(text))
            {
                this.TBLOCK_Error.Text = text;
                return false;
            }
            if (!CheckIfCodeValid())
            {
                return false;
            }

            this.TBLOCK_Error.Text = "";
            return true;
        }
        private bool CheckIfCodeValid()
        {
            string err = StateMachineExpressionAnalyzer.ValidateCode(_SpecialArea.EditFuncM.Expression);
            if (!string.IsNullOrEmpty(err))
            {
                this.TBLOCK_Error.Text = err;
                return false;
            }

            return true;
        }

        public override void UpdateOriginalBlockData()
        {
            base.UpdateOriginalBlockData();
            if(Block is FunctionBlock fb)
            {
                fb.FunctionCode = _SpecialArea.EditFuncM.Expression;
                // The block takes the grid copy's parameter count and its checked values.
                var tempParams = _ParamsCtrl.TempItem.AData.ParamsData.Parameters;
                fb.SetNewNumOfParams(tempParams.Count);
                for (int i = 0; i < tempParams.Count; i++)
                {
                    fb.AData.ParamsData.Parameters[i].Value = tempParams[i].Value;
                }
            }
        }

        /// <summary>
        /// The grid is rebuilt when this upload finishes.
        /// </summary>
        protected override void RefreshAll()
        {
            this._ParamsCommMngr.StartUploadingParams();
        }

        protected override void StartDownloadingParams()
        {
            this._ParamsCommMngr.StartDownloadingParams();
        }
    }
}
