/*
 * Edits a state block and its parameters. Three code sections, each with OnEntry, OnDuring and
 * OnExit values and an expression, come from the special area, along with the state text, value,
 * initial flag and related state variable. The parameters live in a grid over a second StateBlock
 * built from the original. The three expressions are joined for parameter counting and validation,
 * and a code editor shows the generated summary of all three. Finishing an edit revalidates,
 * resizes the grid and refreshes that summary. UpdateOriginalBlockData copies everything back and
 * reports the state-variable relation to the diagram.
 */
using System;
using System.Linq;
using System.Windows;
using PCSuiteCommons;
using DrawControl;
using DrawControl.Blocks.StateMachine;
using DrawControl.Enums;
using DrawControl.BlockDialogWindows.SpecialAreas;
using DrawControl.Models.Diagrams;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit.Chromes;
using DrawControl.Blocks;
using QualaTix;
using DrawControl.Modes.General;

namespace DrawControl.BlockDialogWindows
{
    public class StateBlockDialogWnd : NormalBlockBaseWnd
    {
        private StateBlockSpecialArea _SpecialArea { get; }
        private ParamsControl _ParamsCtrl { get; }
        private ParamsCommunicationMngr _ParamsCommMngr { get; }

        public StateBlockDialogWnd(StateBlock block, StateMachineDiagramM diagramM) : base(block, diagramM, false, false, false, true)
        {
            // The parameter grid and the communication manager work on this second block's data
            // alongside the original's.
            var newBlock = new StateBlock(block);
            _SpecialArea = new StateBlockSpecialArea(block, diagramM);
            CC_BlockSpecialArea.Content = _SpecialArea;
            CC_BlockSpecialArea.Margin = new Thickness(0, 0, 0, 0);
            // All three sections share one handler, so an edit in any of them drives the same
            // button and validation logic.
            _SpecialArea.CodeSection1M.EditStateChanged += OnEditStateChanged;
            _SpecialArea.CodeSection2M.EditStateChanged += OnEditStateChanged;
            _SpecialArea.CodeSection3M.EditStateChanged += OnEditStateChanged;
            _ParamsCtrl = new ParamsControl(base.Block.AData, newBlock, diagramM.SchemeAxis);
            CC_ParamsArea.Content = _ParamsCtrl;
            this._ParamsCommMngr = new ParamsCommunicationMngr(newBlock.AData, base.Block.AData, this.DiagramM);
            _ParamsCommMngr.ParamsUploadFinished += delegate ()
            {
                this._ParamsCtrl.InitializeParamsGrid();
            };
            _ParamsCommMngr.ParamsDownloadFinished += delegate (string state)
            {
                // This is marshalled to the UI dispatcher because it sets error text and may close
                // the window. A non-empty state is a download error and keeps the window open;
                // otherwise the window closes only when CloseAfterDL is set.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate
                {
                    if (!string.IsNullOrEmpty(state))
                    {
                        this.TBLOCK_Error.Text = Local.Format(Local.DesignMain_ErrorDownloadingParameters, state);
                    }
                    else if (CloseAfterDL) this.Close();
                });
            };
            SetTuneOrEdit(DCModeManager.Instance.GetMode(this.SchemeAxis), this.SchemeAxis);
            this.BTN_ShowCode.Click += BTN_ShowCode_Click;
            // Fills the code editor with the summary of the sections as loaded.
            UpdateCodeArea();
        }
        /// <summary>
        /// Showing code hides the parameter grid and special area and locks all sections. Hiding it
        /// restores them, with editing re-enabled only outside tune mode.
        /// </summary>
        private void BTN_ShowCode_Click(object sender, RoutedEventArgs e)
        {
            if (ShowingCode)
            {
                this._ParamsCtrl.Visibility = Visibility.Hidden;
                this._SpecialArea.Visibility = Visibility.Hidden;
                this._SpecialArea.CodeSection1M.EditEnabled = false;
                this._SpecialArea.CodeSection2M.EditEnabled = false;
                this._SpecialArea.CodeSection3M.EditEnabled = false;
            }
            else
            {
                this._ParamsCtrl.Visibility = Visibility.Visible;
                this._SpecialArea.Visibility = Visibility.Visible;
                this._SpecialArea.CodeSection1M.EditEnabled = !IsTuneMode;
                this._SpecialArea.CodeSection2M.EditEnabled = !IsTuneMode;
                this._SpecialArea.CodeSection3M.EditEnabled = !IsTuneMode;
            }
        }
        /// <summary>
        /// While any section is being edited, the buttons, the code toggle and window closing are
        /// blocked, and the other tabs are disabled.
        /// </summary>
        private void OnEditStateChanged()
        {
            bool flag = _SpecialArea.IsEditingCode;
            this.BTN_Apply.IsEnabled = !flag;
            this.BTN_ApplyAndExit.IsEnabled = !flag;
            this.BTN_ShowCode.IsEnabled = !flag;
            this.BTN_Cancal.IsEnabled = !flag;
            CanCloseWnd = !flag;
            if (flag)
            {
                _SpecialArea.DisableNotSelectedTabs();
            }
            // Tabs are re-enabled only when editing ended with valid code; after an invalid edit
            // they stay disabled and the error text remains.
            if (flag || !CheckIfCodesValid())
            {
                return;
            }
            _SpecialArea.EnableAllTabs();
            this.TBLOCK_Error.Text = "";
            this.UpdateParamsControl();
            UpdateCodeArea();
        }
        /// <summary>
        /// Each section's entry, during and exit values and its expression go into a container, and
        /// StateBlock.GetCCodeSummary turns the three into the text shown in the editor.
        /// </summary>
        private void UpdateCodeArea()
        {
            StateBlockCodeContainer container1 = new StateBlockCodeContainer()
            {
                OnEntry = this._SpecialArea.CodeSection1M.OnEntry,
                OnDuring = this._SpecialArea.CodeSection1M.OnDuring,
                OnExit = this._SpecialArea.CodeSection1M.OnExit,
                Code = this._SpecialArea.CodeSection1M.Expression
            };
            StateBlockCodeContainer container2 = new StateBlockCodeContainer()
            {
                OnEntry = this._SpecialArea.CodeSection2M.OnEntry,
                OnDuring = this._SpecialArea.CodeSection2M.OnDuring,
                OnExit = this._SpecialArea.CodeSection2M.OnExit,
                Code = this._SpecialArea.CodeSection2M.Expression
            };
            StateBlockCodeContainer container3 = new StateBlockCodeContainer()
            {
                OnEntry = this._SpecialArea.CodeSection3M.OnEntry,
                OnDuring = this._SpecialArea.CodeSection3M.OnDuring,
                OnExit = this._SpecialArea.CodeSection3M.OnExit,
                Code = this._SpecialArea.CodeSection3M.Expression
            };
            string code = StateBlock.GetCCodeSummary(container1, container2, container3);
            CEDITOR_CodeEditor.Refresh(code, true);
        }
        protected virtual void SetTuneOrEdit(DCModes mode, string schemeAxis)
        {
            base.UpdateControlsByMode(mode, schemeAxis);
            if (this._SpecialArea == null || this._ParamsCommMngr == null || this._ParamsCtrl == null)
            {
                return;
            }
            if (this.IsTuneMode)
            {
                // Tune mode locks all sections; the grid is built later by the upload-finished
                // handler.
                this._SpecialArea.SetEditEnabled(false);
                this._ParamsCommMngr.StartUploadingParams();
                return;
            }
            this._ParamsCtrl.InitializeParamsGrid();
            this._SpecialArea.SetEditEnabled(true);
        }
        /// <summary>
        /// Counting runs on the joined text of all sections, so the grid holds a single parameter
        /// list for the whole state.
        /// </summary>
        private void UpdateParamsControl()
        {
            int paramsCount = StateMachineExpressionAnalyzer.AnalyzeCode(GetCombinedCode());
            (_ParamsCtrl.TempItem as StateBlock).SetNewNumOfParams(paramsCount);
            _ParamsCtrl.InitializeParamsGrid();
        }
        /// <summary>
        /// The expressions are joined in section order with a line break in between; both parameter
        /// counting and validation read this string.
        /// </summary>
        private string GetCombinedCode()
        {
            return _SpecialArea.CodeSection1M.Expression + "\n" + _SpecialArea.CodeSection2M.Expression + "\n" + _SpecialArea.CodeSection3M.Expression;
        }
        /// <summary>
        /// In tune mode the window closes only through the download-finished handler.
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
        /// This uses the same order as the function block: base, then every parameter's range, then
        /// code. The first failure sets the message and stops.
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
            if(!CheckIfCodesValid())
            {
                return false;
            }
            this.TBLOCK_Error.Text = "";
            return true;
        }


        /// <summary>
        /// Validates the joined code first, then asks the special area to check the sections; only
        /// the first error found is shown.
        /// </summary>
        private bool CheckIfCodesValid()
        {
            string err = StateMachineExpressionAnalyzer.ValidateCode(this.GetCombinedCode());
            if (!string.IsNullOrEmpty(err))
            {
                this.TBLOCK_Error.Text = err;
                return false;
            }

            err = _SpecialArea.CheckCodeSections();
            if(!string.IsNullOrEmpty(err))
            {
                this.TBLOCK_Error.Text = err;
                return false;
            }

            return true;
        }


        protected override void RefreshAll()
        {
            this._ParamsCommMngr.StartUploadingParams();
        }

        protected override void StartDownloadingParams()
        {
            this._ParamsCommMngr.StartDownloadingParams();
        }

        public override void UpdateOriginalBlockData()
        {
            base.UpdateOriginalBlockData();
            StateBlock block = Block as StateBlock;
            block.SetStateText(this._SpecialArea.StateText);
            block.SetStateValue(this._SpecialArea.StateValue);
            block.SetIsInitial(this._SpecialArea.IsInitial);
            // The count is recomputed from the joined code and applied to the original block.
            // Values are then copied from the grid's text for indices 0 to count minus one; a
            // value that fails to parse leaves the block's existing value at that index.
            int paramsCount = StateMachineExpressionAnalyzer.AnalyzeCode(GetCombinedCode());
            block.SetNewNumOfParams(paramsCount);
            for (int i = 0; i < paramsCount; i++)
            {
                if (NumbersHelper.TryParseDisplayDouble(_ParamsCtrl.TempItem.AData.ParamsData.Parameters[i].ValueStr, out double value))
                {
                    Block.AData.ParamsData.Parameters[i].Value = value;
                }
            }
            block.StateData.Code1.SetData(this._SpecialArea.CodeSection1M);
            block.StateData.Code2.SetData(this._SpecialArea.CodeSection2M);
            block.StateData.Code3.SetData(this._SpecialArea.CodeSection3M);
            block.UpdateCCode();
            string selectedStateVariableName = _SpecialArea.SelectedStateVariable;
            // The variable is matched by name, and with duplicate names the first one wins. With
            // no match this is null, and null is then stored as the relation and passed to
            // StateRelationChanged.
            var selectedStateVariable = _SpecialArea.StateVariables.FirstOrDefault(sv => sv.SData.Name == selectedStateVariableName);

            (this.Block as StateBlock).StateData.RelatedStateVariableBlock = selectedStateVariable;
            (this.DiagramM as StateMachineDiagramM).StateRelationChanged?.Invoke(selectedStateVariable, this.Block as StateBlock);
            
        }
    }
}
