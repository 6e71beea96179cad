/*
 * Configures a user expression block. Parameter edits go to a copy of the block, and
 * ParamsCommunicationMngr moves values between that copy, the real block and, in tune mode, the
 * device. When the user finishes editing a valid expression, the parameter grid is resized to the
 * count the analyzer finds and the generated C code is shown read-only. Applying copies
 * parameters, expression and port counts into the real block, dropping the links on any side whose
 * port count changed.
 */
using System.Windows;
using DrawControl.BlockDialogWindows.SpecialAreas;
using DrawControl.Blocks;
using DrawControl.Enums;
using DrawControl.Models.Diagrams;
using GeneralComms;
using QualaTix;
using System;
using System.Windows.Threading;
using DrawControl.BlocksLibrary;
using PCSuiteCommons;
using DrawControl.Modes.General;
using DrawControl.Utilities;

namespace DrawControl.BlockDialogWindows
{
	public class ExpressionBlockDialogWnd : NormalBlockBaseWnd
	{
		#region Properties
		private ExpressionBlockSpecialArea _SpecialArea { get; }
		private ParamsControl _ParamsCtrl { get; }
		private ParamsCommunicationMngr _ParamsCommMngr { get; }
		#endregion

		#region c'tor
		public ExpressionBlockDialogWnd(ExpressionBlock block, BaseDiagramM diagramM) : 
			base(block, diagramM)
		{
			// The grid and transfers work on this copy, so the real block changes only in
			// UpdateOriginalBlockData.
			var tempBlock = new ExpressionBlock(block);
			_SpecialArea = new ExpressionBlockSpecialArea(block.Expression);
			CC_BlockSpecialArea.Content = _SpecialArea;
			_SpecialArea.EditFuncM.EditStateChanged += OnEditStateChanged;
			
			_ParamsCtrl = new ParamsControl(Block.AData, tempBlock, diagramM.SchemeAxis);
			CC_ParamsArea.Content = _ParamsCtrl;
			
			_ParamsCommMngr = new ParamsCommunicationMngr(tempBlock.AData, Block.AData, DiagramM);
            _ParamsCommMngr.ParamsUploadFinished += () => _ParamsCtrl.InitializeParamsGrid();
            
			_ParamsCommMngr.ParamsDownloadFinished += delegate (string state)
			{
				// Runs on the application dispatcher because it touches window controls; after an
				// error the window stays open with the message shown.
				Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action) delegate
				{
					if (!string.IsNullOrEmpty(state))
					{
						TBLOCK_Error.Text = Local.Format(Local.DesignMain_ErrorDownloadingParameters, state);
					}
					else if (CloseAfterDL)
					{
						Close();
					}
				});
			};

			UpdateControlsByMode(DCModeManager.Instance.GetMode(SchemeAxis), SchemeAxis);
			BTN_ShowCode.Click += BTN_ShowCode_Click;
		}
		#endregion

		protected override void UpdateControlsByMode(DCModes mode, string schemeAxis)
		{
			base.UpdateControlsByMode(mode, schemeAxis);
			
			// Both are get-only and set in the constructor, so null means this call came before
			// they exist, and only the base part applies.
			if (_SpecialArea == null || _ParamsCtrl == null)
				return;
			
			// Tune mode locks the expression and reads parameters from the device; otherwise the
			// grid is filled from the copy.
			if (IsTuneMode)
			{
				_SpecialArea.EditFuncM.EditEnabled = false;
				_ParamsCommMngr.StartUploadingParams();
			}
			else
			{
				_ParamsCtrl.InitializeParamsGrid();
                _SpecialArea.EditFuncM.EditEnabled = true;
            }
		}

		private void BTN_ShowCode_Click(object sender, RoutedEventArgs e)
		{
			// While code is shown, the parameter grid and expression area are hidden and editing
			// is off; switching back allows editing only outside tune mode.
			if (ShowingCode)
			{
				_ParamsCtrl.Visibility = Visibility.Collapsed;
				_SpecialArea.Visibility = Visibility.Collapsed;
				_SpecialArea.EditFuncM.EditEnabled = false;
			}
			else
			{
				_ParamsCtrl.Visibility = Visibility.Visible;
				_SpecialArea.Visibility = Visibility.Visible;
                _SpecialArea.EditFuncM.EditEnabled = !IsTuneMode;
            }
        }

		private void OnEditStateChanged()
		{
			bool editing = _SpecialArea.EditFuncM.IsEditingExpression;
			// While an expression is being edited, apply, apply-and-exit, show-code, cancel and
			// closing the window are all blocked.
			BTN_Apply.IsEnabled = !editing;
			BTN_ApplyAndExit.IsEnabled = !editing;
			BTN_ShowCode.IsEnabled = !editing;
			BTN_Cancal.IsEnabled = !editing;
            CanCloseWnd = !editing;
            // After editing, an invalid expression leaves its validation message in TBLOCK_Error,
            // and the grid and code area are not updated.
            if (editing || !CheckIfExpressionValid())
				return;

			TBLOCK_Error.Text = "";
			UpdateParamsControl();
			UpdateCodeArea();
		}

		private void UpdateParamsControl()
		{
			// Only the parameter count is used here; port counts are applied in
			// UpdateOriginalBlockData.
			var (newInPorts, newOutPorts, newParamsNum) = SubsystemExpressionAnalyzer.AnalyzeCode(_SpecialArea.EditFuncM.Expression);

			(_ParamsCtrl.TempItem as ExpressionBlock).SetNewNumOfParams(newParamsNum);
			_ParamsCtrl.InitializeParamsGrid();
		}

		private void UpdateCodeArea()
		{
			string ccCode = ExpressionBlock.GetResultCCode(_SpecialArea.EditFuncM.Expression);
			CEDITOR_CodeEditor.Refresh(ccCode, isReadOnly: true);
		}

		protected override void StartDownloadingParams()
		{
			_ParamsCommMngr.StartDownloadingParams();
		}

		public override bool InputsValid()
		{
			if (!base.InputsValid())
			{
				return false;
			}

			int paramsCount = _ParamsCtrl.TempItem.AData.ParamsData.Parameters.Count;
			// Range checks cover every parameter of the copy, from index 0 up to the count.
			string message = ParamsControl.CheckParamsRanges(_ParamsCtrl.TempItem.AData, 0, paramsCount);
			if (!string.IsNullOrEmpty(message))
			{
				TBLOCK_Error.Text = message;
				return false;
			}

			if (!CheckIfExpressionValid())
			{
				return false;
			}
            
			TBLOCK_Error.Text = "";
			return true;
		}

		private bool CheckIfExpressionValid()
		{
			string validationMessage = SubsystemExpressionAnalyzer.ValidateExpression(_SpecialArea.EditFuncM.Expression);
			if (!string.IsNullOrEmpty(validationMessage))
			{
				TBLOCK_Error.Text = validationMessage;
				return false;
			}
			return true;
		}

		/// <summary>
		/// In tune mode the window stays open until ParamsDownloadFinished closes it after an
		/// error-free download with CloseAfterDL set.
		/// </summary>
		public override void CloseIfInputsValid()
		{
			if (IsTuneMode)
				StartDownloadingParams();
			else
				Close();
		}

		protected override void RefreshAll()
		{
			_ParamsCommMngr.StartUploadingParams();
		}

		public override void UpdateOriginalBlockData()
		{
			base.UpdateOriginalBlockData();
			
			ExpressionBlock bBlock = Block as ExpressionBlock;
			var (newInPorts, newOutPorts, paramsNum) = SubsystemExpressionAnalyzer.AnalyzeCode(_SpecialArea.EditFuncM.Expression);

			bBlock.SetNewNumOfParams(paramsNum);
			// Values are copied from the copy by index; a value that does not parse leaves the
			// block's value unchanged.
			for (int i = 0; i < Block.AData.ParamsData.Parameters.Count; i++)
			{
				if (NumbersHelper.TryParseDisplayDouble(_ParamsCtrl.TempItem.AData.ParamsData.Parameters[i].ValueStr, out double paramVal))
				{
					Block.AData.ParamsData.Parameters[i].Value = paramVal;
				}
			}
			
			int oldInPorts = Block.SData.ActualInputPortsNum;
			int oldOutPorts = Block.SData.ActualOutputPortsNum;
			
			// Each side whose port count changed loses its links. Going from 2 inputs and 1 output
			// to 3 and 1 removes only the links passed with true, then moves the outgoing link
			// anchors for the new input count.
			bool inPortsChanged = !(newInPorts == oldInPorts);
			bool outPortsChanged = !(newOutPorts == oldOutPorts);
			if (inPortsChanged)
			{
				DiagramM.RemoveLinksOfBlock(Block, true);
			}
			
			if (outPortsChanged)
			{
				DiagramM.RemoveLinksOfBlock(Block, false);
			}

			if (inPortsChanged && !outPortsChanged)
			{
				Block.UpdateOutgoingLinksOriginAnchor(newInPorts, oldInPorts);
			}
			
			// Anchors are refreshed once before the ports change and again after DrawPorts redraws
			// them.
			DiagramM.RefreshLinksAnchorPoints(Block);
			
			bBlock.Expression = _SpecialArea.EditFuncM.Expression;
			bBlock.UpdateCCode();
			
			bBlock.SetNewActualPortsNum(newInPorts, newOutPorts);
			bBlock.DrawPorts();
            DiagramM.RefreshLinksAnchorPoints(bBlock);
		}
	}
}
