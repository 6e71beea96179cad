/*
 * Dialog for an s-filter block that edits a copy of the block in an SFilterSpecialArea and can
 * show generated C code for it. In edit mode the parameter grids are filled from the copy. In tune
 * mode the values are first read from the controller by ParamsCommunicationMngr, and the grids are
 * rebuilt when that read finishes. Closing in tune mode writes the original block's adjustable
 * values to the controller, and the download callback closes the window only when no error state
 * comes back. UpdateOriginalBlockData copies parseable values to the original block and
 * regenerates its C code.
 */
using DrawControl.Blocks;
using DrawControl.BlockDialogWindows.SpecialAreas.Filters;
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Blocks.Ports.Data;
using DrawControl.Enums;
using System.Windows;
using System.Windows.Controls;
using System;
using DrawControl.Utilities;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using System.Windows.Documents;
using QualaTix;
using DrawControl.Modes.General;

namespace DrawControl.BlockDialogWindows
{
    internal class SFilterBlockDialogWnd : NormalBlockBaseWnd
    {
        #region Properties
        private SFilterSpecialArea _SpecialArea { get; }
        private ParamsCommunicationMngr _ParamsCommMngr { get; }
        #endregion
        public SFilterBlockDialogWnd(SFilterBlock block, Models.Diagrams.BaseDiagramM diagramM) :
            base(block, diagramM, true, true, true, true)
        {
            // All editing happens on this copy; the original block changes only in
            // UpdateOriginalBlockData.
            var tempBlock           = new SFilterBlock(block);
            // The special area reads the gap through this callback, which yields 0 whenever the
            // gap text box is not valid.
            _SpecialArea            = new SFilterSpecialArea(tempBlock, SchemeAxis, () => 
                                    SITB_Gap.IsValid ? SITB_Gap.Value : 0);
            CC_BlockSpecialArea.Content = _SpecialArea;
            _SpecialArea.OnError    += (string errMsg) => 
            {
                this.TBLOCK_Error.Text  = errMsg; 
            };

            // The manager reads into both the copy and Block.AData, but writes only from
            // Block.AData.
            _ParamsCommMngr         = new ParamsCommunicationMngr(tempBlock.AData, Block.AData, DiagramM);
            _ParamsCommMngr.ParamsUploadFinished    += OnParamsUploadFinished;
            _ParamsCommMngr.ParamsDownloadFinished  += (string state) =>
            {
                // The callback touches window controls, so it runs on the UI thread. A non-empty
                // state means the download failed, and the window stays open showing the message.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        if (!string.IsNullOrEmpty(state))
                        {
                            TBLOCK_Error.Text = 
                            Local.Format(Local.DesignMain_ErrorDownloadingParameters, state);
                        }
                        else if(CloseAfterDL)
                        {
                            Close();
                        }
                    }));
            };

            // Runs after the special area and manager exist, so the early return in SetTuneOrEdit
            // is not taken here.
            SetTuneOrEdit(DCModeManager.Instance.GetMode(SchemeAxis), SchemeAxis);
            // Any change of the gap recomputes the z-parameters.
            SITB_Gap.DataChangedEvent += (_) => _SpecialArea.UpdateZParams();

            BTN_ShowCode.Click      += BTN_ShowCode_Click;
        }

        #region Private Methods
        private void SetTuneOrEdit(DCModes mode, string schemeAxis)
        { 
            base.UpdateControlsByMode(mode, schemeAxis);
            // Only the base mode update runs while either object is still missing.
            if (_SpecialArea == null || _ParamsCommMngr == null)
            {
                return;
            }
            // In tune mode the grids are not built here; OnParamsUploadFinished builds them after
            // the controller replies.
            if (mode == DCModes.Tune)
            {
                _ParamsCommMngr.StartUploadingParams();
                _SpecialArea.IsEditMode = false;
            }
            else
            {
                _SpecialArea.InitializeParamsGrid();
                _SpecialArea.InitializeZParamsGrid();
                _SpecialArea.IsEditMode = true;
            }
        }

        private void BTN_ShowCode_Click(object sender, RoutedEventArgs e)
        {
            // When the code view is active, the parameters are validated first. On success the
            // code is generated from the copy's parameters and shown read-only, and the special
            // area is hidden.
            if (ShowingCode)
            {
                var paramsErrMsg = ValidateParameters();
                if (string.IsNullOrEmpty(paramsErrMsg))
                {
                    string code                         = 
                        FilterCodeMngr.GetResultCCode(_SpecialArea.TempBlock.AData.ParamsData.Parameters, "s-Filter");
                    CEDITOR_CodeEditor.Refresh(code, isReadOnly: true);
                    _SpecialArea.Visibility             = Visibility.Hidden;
                    TBLOCK_Error.Text                   = "";
                }
                else
                {
                    TBLOCK_Error.Text                   = paramsErrMsg;
                    // On a validation error the message is shown and Click is raised again on the
                    // button, so every Click handler on it runs a second time.
                    BTN_ShowCode.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                }
            }
            else
            {
                _SpecialArea.Visibility                 = Visibility.Visible;
            }
        }

        
        /// <summary>
        /// Range checks run over all parameters first and also store each accepted value.
        /// Coefficient checks run only when every range passes.
        /// </summary>
        private string ValidateParameters()
        {
            var paramsCount                             = _SpecialArea.TempBlock.AData.ParamsData.Parameters.Count;
            var paramsErrMsg                            = ParamsControl.CheckParamsRanges(
                _SpecialArea.TempBlock.AData, 0, paramsCount);
            if (!string.IsNullOrEmpty(paramsErrMsg))
            {
                return paramsErrMsg;
            }

            return _SpecialArea.CheckCoefficients();
        }
        #endregion

        #region Common Window
        public override void CloseIfInputsValid()
        {
            // In tune mode closing waits for the download. The ParamsDownloadFinished handler
            // closes the window when CloseAfterDL is set and the state is empty.
            if (IsTuneMode)
            {
                StartDownloadingParams();
            }
            else
            {
                Close();
            }
        }
        #endregion
        

        #region Overrides
        protected override void RefreshAll()
        {
            _ParamsCommMngr.StartUploadingParams();
        }

        /// <summary>
        /// The values sent come from Block.AData, not the copy, so edits reach the controller only
        /// after UpdateOriginalBlockData has copied them.
        /// </summary>
        protected override void StartDownloadingParams()
        {
            _ParamsCommMngr.StartDownloadingParams();
        }

        private void OnParamsUploadFinished()
        {
            var tempBlock   = _SpecialArea.TempBlock;
            // The controller's values are already in both parameter lists here. The copy's
            // parameters pass through the ZFilterBlockDialogWnd helper before both grids are
            // rebuilt from the copy.
            ZFilterBlockDialogWnd.SetConfigParamsToDefaultValsIfNotValid(tempBlock.AData.ParamsData.Parameters);

            _SpecialArea.InitializeParamsGrid();
            _SpecialArea.InitializeZParamsGrid();
        }

        public override void UpdateOriginalBlockData()
        {
            base.UpdateOriginalBlockData();
            
            var sFilterBlock = Block as SFilterBlock;
            // The copy is indexed by the original's count, so both lists must hold the same
            // parameters. A value that does not parse leaves the original's old value in place.
            for (int i = 0; i < Block.AData.ParamsData.Parameters.Count; i++)
            {
                if (NumbersHelper.TryParseDisplayDouble(_SpecialArea.TempBlock.AData.ParamsData.Parameters[i].ValueStr, out var newValue))
                {
                    Block.AData.ParamsData.Parameters[i].Value = newValue;
                }
            }

            // Regenerates the original block's C code from the values just copied.
            sFilterBlock.UpdateCCode();
        }
        #endregion
    }
}
