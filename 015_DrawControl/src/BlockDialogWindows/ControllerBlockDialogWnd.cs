/*
 * Configures a block that links to one controller parameter, stored as a numeric code in block
 * parameter 0. The constructor decodes that code through the current message table into message,
 * scope and channel, then preselects them in a ParameterSelection model. Every later selection
 * change writes the resulting code into TB_CCC. Applying stores the selected code back and
 * refreshes the block's inner text. The area is read-only in tune mode, and no device upload or
 * download runs.
 */
using SyvaZo.Services;
using GeneralServices;
using System;
using DrawControl.BlocksLibrary;
using DrawControl.Blocks;
using DrawControl.BlockDialogWindows.SpecialAreas;
using DrawControl.Enums;
using DrawControl.Models.Diagrams;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls.ParameterSelection;
using System.Windows;
using DrawControl.Modes.General;

namespace DrawControl.BlockDialogWindows
{
	public class ControllerBlockDialogWnd : NormalBlockBaseWnd
	{
		public ParameterSelectionM ParamSelectionM { get; private set; }
		public ParameterSelectionVM ParamSelectionVM { get; private set; }
		public ControllerBlockSpecialArea SpecialArea { get; }
        
		public ControllerBlockDialogWnd(NormalBlock block, BaseDiagramM diagramM) : 
			base(block, diagramM)
		{
			SpecialArea = new ControllerBlockSpecialArea();
			CC_BlockSpecialArea.Content = SpecialArea;
			InitParamSelection();
		}

		private void InitParamSelection()
		{
			// The label passed to the model is 'To:' for ToController blocks and 'From:' for every
			// other type.
			string sourceTooltip = Block.SData.Type == "ToController" ? "To:" : "From:";

            ParamSelectionM = new ParameterSelectionM(sourceTooltip, false)
            {
                SourceTooltip = sourceTooltip,
                IsSetModifiedFG = false
            };
			ParamSelectionVM = new ParameterSelectionVM(ParamSelectionM);
			SpecialArea.PS_ParamSelector.DataContext = ParamSelectionVM;
            ParamSelectionM.PropertyChanged += (sender, e) =>
            {
                SpecialArea.TB_CCC.Text = $"{ParamSelectionM.GetCAN_Message()}";
            };
            
			// The model is initialized for the scheme axis before SetSelection applies the decoded
			// message, scope and channel.
			DCModeManager.Instance.InitParameterSelectionM(ParamSelectionM, SchemeAxis);

			CanDescriptionBuilder.GetParameterFromCanDescription((int)Block.AData.ParamsData.Parameters[0].Value, 
				DCModeManager.Instance.Messages).SplitMessage(out string message, out string scope, out int channel);

			ParamSelectionM.SetSelection(message, scope, channel);

			SpecialArea.IsEnabled = !IsTuneMode;
		}

		public override bool InputsValid()
		{
			// An invalid selection is rejected without setting TBLOCK_Error.
			if (!ParamSelectionM.IsValid)
				return false;

			// A floating-point parameter combined with 'Bit Condition' as the selected status type
			// is refused; the base checks run only after both checks here pass.
			if (IsBitConditionWithFloatingPointParam())
			{
				TBLOCK_Error.Text = Local.DesignMain_BitwiseOperationOnFloatingPointParam;
				return false;
			}

			return base.InputsValid();
		}

		private bool IsBitConditionWithFloatingPointParam()
		{
			bool paramIsFloatingPoint = IsParamFloatingPoint();
			bool selectedConditionType = TempExtStatusesVM.SelectedType == "Bit Condition";

			return paramIsFloatingPoint && selectedConditionType;
		}

		private bool IsParamFloatingPoint()
		{
			string mnem = MnemonicHelper.Mnemonic(ParamSelectionM.GetMessage());
			return DCModeManager.Instance.Messages.GetDataFromMnemonic(mnem).IsFloatingPoint;
		}

		public override void UpdateOriginalBlockData()
		{
			base.UpdateOriginalBlockData();

			// The same code is stored in parameter 0 and decoded into the text drawn inside the
			// block.
			Block.AData.ParamsData.Parameters[0].Value = ParamSelectionM.GetCAN_Message();
            string message = CanDescriptionBuilder.GetParameterFromCanDescription(ParamSelectionM.GetCAN_Message(), DCModeManager.Instance.Messages);
            Block.UpdateInnerText(message);
		}

		/// <summary>
		/// Closes without running InputsValid or any download.
		/// </summary>
		public override void CloseIfInputsValid()
		{
			Close();
		}
        
		protected override void RefreshAll()
		{
			// Intentionally left blank
		}

		protected override void StartDownloadingParams()
		{
			// Intentionally left blank
		}
	}
}
