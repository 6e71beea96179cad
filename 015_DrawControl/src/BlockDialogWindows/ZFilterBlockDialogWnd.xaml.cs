/*
 * Lets the user edit a digital filter block's parameters on a copy of the block, and writes the
 * values back to the real block only through UpdateOriginalBlockData. In tune mode the parameters
 * are first uploaded from the device, out-of-range settings are reset to defaults, and the grid is
 * rebuilt from the result. Closing in tune mode downloads the parameters first, and the window
 * closes only when that download reports no error. The show-code button validates the parameters
 * and then swaps the parameter area for the generated C code.
 */
using DrawControl.BlockDialogWindows.SpecialAreas.Filters;
using DrawControl.Blocks;
using DrawControl.BlocksLibrary;
using DrawControl.Enums;
using DrawControl.Models;
using DrawControl.Models.Diagrams;
using QualaTix;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using DrawControl.Modes.General;

namespace DrawControl.BlockDialogWindows
{
    public class ZFilterBlockDialogWnd : NormalBlockBaseWnd
    {
        ZFilterBlockSpecialArea _SpecialArea { get; }

        private ParamsCommunicationMngr _ParamsCommMngr { get; }

        public ZFilterBlockDialogWnd(ZFilterBlock block, BaseDiagramM diagramM) : base(block, diagramM, true, true, true, true)
        {
            // The special area edits this copy through its TempBlock, so Block stays unchanged
            // until UpdateOriginalBlockData copies the values across.
            var originalBlock = new ZFilterBlock(block);
            // The gap getter is read each time it is called and falls back to 0 while the gap box
            // holds an invalid value.
            _SpecialArea = new ZFilterBlockSpecialArea(originalBlock, SchemeAxis, () => (SITB_Gap.IsValid) ? SITB_Gap.Value : 0);
            CC_BlockSpecialArea.Content = _SpecialArea;
            _SpecialArea.OnError += (string errMsg) =>
            {
                TBLOCK_Error.Text = errMsg;
            };

            _ParamsCommMngr = new ParamsCommunicationMngr(originalBlock.AData, Block.AData, DiagramM);
            _ParamsCommMngr.ParamsUploadFinished += OnParamsUploadFinished;
            _ParamsCommMngr.ParamsDownloadFinished += (string state) =>
            {
                // The UI elements below are touched inside Dispatcher.Invoke, so the work runs on
                // the UI thread whichever thread raised the event.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    if (!string.IsNullOrEmpty(state))
                    {
                        TBLOCK_Error.Text = Local.Format(Local.DesignMain_ErrorDownloadingParameters, state);
                    }
                    else if (CloseAfterDL)
                    {
                        Close();
                    }
                }));
            };

            // This runs after both properties are set, so the null guard in SetTuneOrEdit lets it
            // go on to upload or to build the grid.
            SetTuneOrEdit(DCModeManager.Instance.GetMode(SchemeAxis), SchemeAxis);

            BTN_ShowCode.Click += BTN_ShowCode_Click;
        }

        private void SetTuneOrEdit(DCModes mode, string schemeAxis)
        {
            UpdateControlsByMode(mode, schemeAxis);

            if (_SpecialArea == null || _ParamsCommMngr == null) { return; }

            if (IsTuneMode)
            {
                _ParamsCommMngr.StartUploadingParams();
                _SpecialArea.IsEditMode = false;
            }
            else
            {
                _SpecialArea.InitializeParamsGrid();
                _SpecialArea.IsEditMode = true;
            }
        }

        private void OnParamsUploadFinished()
        {
            SetConfigParamsToDefaultValsIfNotValid(_SpecialArea.TempBlock.AData.ParamsData.Parameters);
            _SpecialArea.InitializeParamsGrid();
        }

        /// <summary>
        /// Needs at least three parameters: index 0 must be exactly 0 or 1, otherwise it becomes 0;
        /// indices 1 and 2 are truncated to int and checked against their truncated limits,
        /// otherwise they become 5. Example: a value of 7.9 with a maximum of 7 truncates to 7,
        /// passes the check and stays 7.9; a value of 2 at index 0 becomes 0.
        /// </summary>
        public static void SetConfigParamsToDefaultValsIfNotValid(List<ParamData> blockParams)
        {
            double autoCalcGains = blockParams[0].Value;
            int maxNumerExp = (int)blockParams[1].Value;
            int maxDenomExp = (int)blockParams[2].Value;
            int maxNumerExpMin = (int)blockParams[1].MinValue;
            int maxNumerExpMax = (int)blockParams[1].MaxValue;
            int maxDenomExpMin = (int)blockParams[2].MinValue;
            int maxDenomExpMax = (int)blockParams[2].MaxValue;
            if (autoCalcGains != 1 && autoCalcGains != 0)
            {
                blockParams[0].Value = 0;
            }
            if (maxNumerExp < maxNumerExpMin || maxNumerExp > maxNumerExpMax)
            {
                blockParams[1].Value = 5;
            }
            if (maxDenomExp < maxDenomExpMin || maxDenomExp > maxDenomExpMax)
            {
                blockParams[2].Value = 5;
            }
        }

        private void BTN_ShowCode_Click(object sender, RoutedEventArgs e)
        {
            if (ShowingCode)
            {
                string validateResult = ValidateParameters();
                if (string.IsNullOrEmpty(validateResult))
                {
                    var code = FilterCodeMngr.GetResultCCode(_SpecialArea.TempBlock.AData.ParamsData.Parameters, "zFilter");
                    CEDITOR_CodeEditor.Refresh(code, true);
                    _SpecialArea.Visibility = Visibility.Collapsed;
                    TBLOCK_Error.Text = "";
                }
                else
                {
                    TBLOCK_Error.Text = validateResult;
                    // When validation fails, the error stays shown and the button's Click event is
                    // raised again, so every Click handler runs once more.
                    BTN_ShowCode.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                }
            }
            else
            {
                _SpecialArea.Visibility = Visibility.Visible;
            }
        }

        protected override void StartDownloadingParams()
        {
            _ParamsCommMngr.StartDownloadingParams();
        }

        public override bool InputsValid()
        {
            if (!base.InputsValid()) { return false; }

            string validateResult = ValidateParameters();
            if (!string.IsNullOrEmpty(validateResult))
            {
                TBLOCK_Error.Text = validateResult;
                return false;
            }
            TBLOCK_Error.Text = "";
            return true;
        }

        /// <summary>
        /// Returns an empty or null string when all parameters are valid. Otherwise it returns the
        /// first error: range checks over every parameter come first, and the zero-coefficient
        /// check starting at index 3 runs only if all ranges pass.
        /// </summary>
        private string ValidateParameters()
        {
            int paramCount = _SpecialArea.TempBlock.AData.ParamsData.Parameters.Count;


            string res = ParamsControl.CheckParamsRanges(_SpecialArea.TempBlock.AData, 0, paramCount);
            if (!string.IsNullOrEmpty(res)) { return res; }

            return ZFilterBlockSpecialArea.CheckIfBCoeffZero(_SpecialArea.TempBlock.AData.ParamsData.Parameters, 3);
        }

        public override void CloseIfInputsValid()
        {
            // In tune mode the window stays open here and is closed by the download-finished
            // handler, and only when no error came back and CloseAfterDL is set.
            if (IsTuneMode)
            {
                StartDownloadingParams();
            }
            else
            {
                Close();
            }
        }

        protected override void RefreshAll()
        {
            // A fresh upload ends in OnParamsUploadFinished, which repairs the settings and
            // rebuilds the grid.
            _ParamsCommMngr.StartUploadingParams();
        }

        public override void UpdateOriginalBlockData()
        {
            base.UpdateOriginalBlockData();
            ZFilterBlock zBlock = Block as ZFilterBlock;
            // The loop is bounded by Block's parameter count, so TempBlock must hold at least as
            // many parameters. Entries whose text does not parse keep their previous value in
            // Block.
            for (int i = 0; i < Block.AData.ParamsData.Parameters.Count; i++)
            {
                if (NumbersHelper.TryParseDisplayDouble(_SpecialArea.TempBlock.AData.ParamsData.Parameters[i].ValueStr, out double value))
                {
                    Block.AData.ParamsData.Parameters[i].Value = value;
                }
            }
            // Regenerates the block's C code from the values just copied.
            zBlock.UpdateCCode();
        }
    }
}
