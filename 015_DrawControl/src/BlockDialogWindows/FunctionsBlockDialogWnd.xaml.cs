/*
 * Edits a functions block: three pieces of function code (idle, run step, state update) and the
 * parameters they declare. Code edits live in the special area, and parameters live in a
 * ParamsControl that works on a copy of the block. Nothing reaches the original until
 * UpdateOriginalBlockData. Each time a function finishes editing, the combined code is validated
 * and analysed. That result resizes the parameter list and refreshes the generated C preview. In
 * tune mode, code editing is locked and parameter values are uploaded from the device; applying
 * then downloads them and closes only after a successful download.
 */
using DrawControl.BlockDialogWindows.SpecialAreas;
using DrawControl.Blocks;
using DrawControl.Models.Diagrams;
using ICSharpCode.AvalonEdit.Editing;
using QualaTix;
using PCSuiteCommons;
using System.Windows;
using System.Windows.Controls;
using DrawControl.Modes.General;
using DrawControl.Utilities;

namespace DrawControl.BlockDialogWindows
{
    public class FunctionsBlockDialogWnd : NormalBlockBaseWnd
    {
        private FunctionsBlockSpecialArea _SpecialArea { get; }
        private ParamsControl _ParamsCtrl { get; }
        private ParamsCommunicationMngr _ParamsCommMngr { get; }

        public FunctionsBlockDialogWnd(FunctionsBlock block, BaseDiagramM diagramM)
            : base(block, diagramM, true, true, true, true)
        {
            // Copy that takes parameter count changes and edited values before they are committed
            // to the original.
            FunctionsBlock tempBlock = new FunctionsBlock(block);

            // special area
            _SpecialArea = new FunctionsBlockSpecialArea(block);
            CC_BlockSpecialArea.Content = _SpecialArea;
            EditFuncModel idleFuncM = _SpecialArea.IdleEditFuncM;
            // All three function models share one handler, since any of them starting or ending an
            // edit changes which buttons and tabs are usable.
            idleFuncM.EditStateChanged += OnEditStateChanged;
            EditFuncModel runStepFuncM = _SpecialArea.RunStepEditFuncM;
            runStepFuncM.EditStateChanged += OnEditStateChanged;
            EditFuncModel stateUpdateFuncM = _SpecialArea.StateUpdateEditFuncM;
            stateUpdateFuncM.EditStateChanged += OnEditStateChanged;


            // param control
            _ParamsCtrl = new ParamsControl(Block.AData, tempBlock, diagramM.SchemeAxis);
            CC_ParamsArea.Content = _ParamsCtrl;

            // param communication
            _ParamsCommMngr = new ParamsCommunicationMngr(tempBlock.AData, Block.AData, DiagramM);
            // After an upload the grid is rebuilt, so it shows the values just read.
            _ParamsCommMngr.ParamsUploadFinished += () => _ParamsCtrl.InitializeParamsGrid();
            _ParamsCommMngr.ParamsDownloadFinished += (string state) =>
            {
                // Invoke runs the body on the UI thread before it touches TBLOCK_Error or closes
                // the window, whichever thread raises the event.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                      new System.Action(() =>
                {
                    // A non-empty state is an error text: it is shown and the window stays open.
                    if (!string.IsNullOrEmpty(state))
                    {
                        TBLOCK_Error.Text = Local.Format(Local.DesignMain_ErrorDownloadingParameters,
                                                         state);
                        return;
                    }
                    // An empty state means the download succeeded; the window then closes only
                    // when CloseAfterDL is set.
                    if (CloseAfterDL)
                        Close();
                }));
            };

            // setup
            UpdateControlsByMode(DCModeManager.Instance.GetMode(SchemeAxis), SchemeAxis);
            BTN_ShowCode.Click += BTN_ShowCode_Click;
        }

        protected override void UpdateControlsByMode(Enums.DCModes mode, string schemeAxis)
        {
            // The null check below returns until all three fields are assigned; the constructor's
            // own call at its end then reaches the mode branch.
            base.UpdateControlsByMode(mode, schemeAxis);

            // controls not initialized yet
            if (_SpecialArea == null || _ParamsCommMngr == null || _ParamsCtrl == null)
                return;

            // Tune mode locks code editing and reads current values from the device; otherwise the
            // grid is rebuilt from the temp block and editing is allowed again.
            if (IsTuneMode)
            {
                _SpecialArea.SetEditEnabled(false);
                _ParamsCommMngr.StartUploadingParams();
            }
            else
            {
                _ParamsCtrl.InitializeParamsGrid();
                _SpecialArea.SetEditEnabled(true);
            }
        }

        private void BTN_ShowCode_Click(object sender, RoutedEventArgs e)
        {
            // While code is shown, the parameters are hidden, and function editing is allowed only
            // outside tune mode with the code hidden.
            _ParamsCtrl.Visibility = ShowingCode ? Visibility.Collapsed : Visibility.Visible;
            _SpecialArea.SetEditEnabled(!IsTuneMode && !ShowingCode);
        }

        private void OnEditStateChanged()
        {
            // disable buttons
            bool isEditing = _SpecialArea.IsEditingFunctions;
            // While any function is being edited, every button and window closing stay disabled,
            // so half-edited code cannot be applied, dropped or shown.
            BTN_Apply.IsEnabled = !isEditing;
            BTN_ApplyAndExit.IsEnabled = !isEditing;
            BTN_ShowCode.IsEnabled = !isEditing;
            BTN_Cancal.IsEnabled = !isEditing;
            CanCloseWnd = !isEditing;

            // disable not selected tabs
            if (isEditing)
                _SpecialArea.DisableNotSelectedTabs();

            // When editing ends, the code must validate before tabs re-enable, the error clears
            // and parameters and preview refresh; on failure the error stays and the other tabs
            // remain disabled.
            if (isEditing)
                return;

            // update if finished editing
            if (!CheckIfFunctionsValid())
                return;

            _SpecialArea.EnableAllTabs();
            TBLOCK_Error.Text = "";

            UpdateParamsControl();
            UpdateCodeArea();
        }

        private void UpdateParamsControl()
        {
            // Only the parameter count is used here; input and output counts are applied on
            // commit.
            var (_, _, numParams) = SubsystemExpressionAnalyzer.AnalyzeCode(GetCombinedCode());

            FunctionsBlock tempBlock = _ParamsCtrl.TempItem as FunctionsBlock;
            // Resizes the temp block's parameter list, so the grid rebuilt next matches the number
            // of parameters the code uses.
            tempBlock.SetNewNumOfParams(numParams);

            _ParamsCtrl.InitializeParamsGrid();
        }

        private void UpdateCodeArea()
        {
            string code1 = _SpecialArea.IdleEditFuncM.Expression;
            string code2 = _SpecialArea.RunStepEditFuncM.Expression;
            string code3 = _SpecialArea.StateUpdateEditFuncM.Expression;
            // The preview is built from the three expressions separately, while validation and
            // analysis use their concatenation.
            string cCode = FunctionsBlock.GetResultCCode(code1, code2, code3);

            CEDITOR_CodeEditor.Refresh(cCode, true);
        }

        private bool CheckIfFunctionsValid()
        {
            string combinedCode = GetCombinedCode();
            string errorStr = SubsystemExpressionAnalyzer.ValidateExpression(combinedCode);
            if (!string.IsNullOrEmpty(errorStr))
            {
                TBLOCK_Error.Text = errorStr;
                return false;
            }

            return true;
        }

        private string GetCombinedCode()
        {
            string idleCode = _SpecialArea.IdleEditFuncM.Expression;
            string runCode = _SpecialArea.RunStepEditFuncM.Expression;
            string stateUpdateCode = _SpecialArea.StateUpdateEditFuncM.Expression;

            // Joined with a newline between each: "a", "b", "c" give "a\nb\nc", so validation and
            // analysis see the three functions as one text.
            return idleCode + "\n" + runCode + "\n" + stateUpdateCode;
        }

        protected override void StartDownloadingParams()
        {
            _ParamsCommMngr.StartDownloadingParams();
        }

        public override bool InputsValid()
        {
            if (!base.InputsValid())
                return false;

            // check ranges of params
            ActionData aData = _ParamsCtrl.TempItem.AData;
            int numOfParams = aData.ParamsData.Parameters.Count;
            // The range 0 to numOfParams covers every parameter; a non-empty result is the error
            // to show.
            string errorStr = ParamsControl.CheckParamsRanges(aData, 0, numOfParams);
            if (!string.IsNullOrEmpty(errorStr))
            {
                TBLOCK_Error.Text = errorStr;
                return false;
            }

            // validate equations
            if (!CheckIfFunctionsValid())
                return false;

            TBLOCK_Error.Text = "";
            return true;
        }

        public override void CloseIfInputsValid()
        {
            // In tune mode closing is deferred: the download starts here, and the
            // ParamsDownloadFinished handler closes the window after success.
            if (IsTuneMode)
            {
                StartDownloadingParams();
                return;
            }

            Close();
        }

        protected override void RefreshAll()
        {
            // Refreshing re-reads parameters from the device; the upload-finished handler then
            // rebuilds the grid.
            _ParamsCommMngr.StartUploadingParams();
        }

        public override void UpdateOriginalBlockData()
        {
            base.UpdateOriginalBlockData();

            // get code
            string code = GetCombinedCode();

            
            FunctionsBlock originalBlock = Block as FunctionsBlock;
            // Re-analysed from the final code, so port and parameter counts match what is
            // committed.
            var (numOfInputs, numOfOutputs, numOfParams) = SubsystemExpressionAnalyzer.AnalyzeCode(code);

            // update block parameters
            originalBlock.SetNewNumOfParams(numOfParams);

            // update params of the entire item (block + alg events)
            int paramsCount = Block.AData.ParamsData.Parameters.Count;
            for (int i = 0; i < paramsCount; i++)
            {
                // Values are copied by index from the temp item; a value that fails
                // TryParseDisplayDouble leaves the original value as it was.
                if (NumbersHelper.TryParseDisplayDouble(_ParamsCtrl.TempItem.AData.ParamsData.Parameters[i].ValueStr, out double v))
                    Block.AData.ParamsData.Parameters[i].Value = v;
            }

            // REFRESH LINKS AND ANCHOR POINTS
            int oldNumOfInputs = Block.SData.ActualInputPortsNum;
            int oldNumOfOutputs = Block.SData.ActualOutputPortsNum;

            // Example: old 2 inputs and 1 output, new code 3 inputs and 1 output gives inChanged
            // true and outChanged false. Input links are removed and outgoing links are
            // re-anchored with UpdateOutgoingLinksOriginAnchor(3, 2).
            bool inChanged = numOfInputs != oldNumOfInputs;
            bool outChanged = numOfOutputs != oldNumOfOutputs;

            // remove links at anchors that would not exist anymore
            if (inChanged)
                DiagramM.RemoveLinksOfBlock(Block, true);
            if (outChanged)
                DiagramM.RemoveLinksOfBlock(Block, false);

            // shift output anchors to new location
            if (inChanged && !outChanged)
                Block.UpdateOutgoingLinksOriginAnchor(numOfInputs, oldNumOfInputs);

            // Anchor points are refreshed here after link removal, and again at the end once the
            // new ports are drawn.
            DiagramM.RefreshLinksAnchorPoints(Block);

            // update states and links from updated data
            originalBlock.IdleExpression = _SpecialArea.IdleEditFuncM.Expression;
            originalBlock.RunStepExpression = _SpecialArea.RunStepEditFuncM.Expression;
            originalBlock.StateUpdateExpression = _SpecialArea.StateUpdateEditFuncM.Expression;
            // Expressions are assigned before UpdateCCode, so the generated code is built from the
            // new text.
            originalBlock.UpdateCCode();

            // Port counts are set before DrawPorts and the final anchor refresh, so remaining
            // links attach to the new port positions.
            originalBlock.SetNewActualPortsNum(numOfInputs, numOfOutputs);
            originalBlock.DrawPorts();

            DiagramM.RefreshLinksAnchorPoints(originalBlock);
        }
    }
}
