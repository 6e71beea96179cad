/*
 * Configures a biquad filter block whose parameter 0 is the filter type and whose remaining
 * parameters appear as text boxes in BiQuadBlockSpecialArea. In tune mode the constructor wires
 * two BulkSenders. One reads every block parameter from the device and hands the replies to the
 * special area. The other writes the adjustable parameters back and may then close the window.
 * InputsValid parses and range-checks the text boxes against the current gap, and
 * UpdateOriginalBlockData copies the same values into the block.
 */
using System;
using System.Collections.Generic;
using SyvaZo.Services;
using DrawControl.BlocksLibrary;
using DrawControl.Blocks;
using DrawControl.BlockDialogWindows.SpecialAreas.Filters;
using GeneralComms;
using DrawControl.Models.Diagrams;
using DrawControl.Utilities;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using System.Windows.Threading;

namespace DrawControl.BlockDialogWindows
{
	internal class BiQuadBlockDialogWnd : NormalBlockBaseWnd
	{
		/// <summary>
		/// Kept between StartUploadingParams and its completion callback, because BulkSender
		/// reports back later; the callback hands it to SpecialArea.DoneParamsUpload.
		/// </summary>
		private bool _UpdateFilterType;
		public BiQuadBlockSpecialArea SpecialArea { get; }
        

		private readonly BulkSender _ParamsUploader = new BulkSender(updateProgressBar: true);
		private readonly BulkSender _ParamsDownloader = new BulkSender(updateProgressBar: true);
        
		// Constructors
		public BiQuadBlockDialogWnd(NormalBlock block, BaseDiagramM diagramM) : 
			base(block, diagramM)
		{
            
			// The gap provider falls back to 0 while SITB_Gap holds an invalid entry, so the
			// special area never reads an unparsed value.
			SpecialArea = new BiQuadBlockSpecialArea(block, () => 
				SITB_Gap.IsValid ? SITB_Gap.Value : 0);
			
		    // When the user picks a filter type in tune mode, device parameters are read again
		    // with updateFilterType false, so the completion does not ask the special area to
		    // update the filter type.
		    SpecialArea.FilterTypeChanged += () =>
		    {
		        if (IsTuneMode)
		        {
		            StartUploadingParams(updateFilterType: false);
		        }
		    };

            
			CC_BlockSpecialArea.Content = SpecialArea;
            
			// Each gap change recomputes the Z-domain values in the special area.
			SITB_Gap.DataChangedEvent += _ => SpecialArea.CalcZ_Domain();

            
			// Initialize BulkSenders events
			if (IsTuneMode)
			{
				_ParamsUploader.OnDone += DoneParamsUpload;
				_ParamsDownloader.OnDone += DoneParamsDownload;
                
				StartUploadingParams(updateFilterType: true);
			}
		}

		private void StartUploadingParams(bool updateFilterType)
		{
			_UpdateFilterType = updateFilterType;
            
			var sendList = new List<string>();
			// Parameter numbers are one-based, so a block with 6 parameters produces read commands
			// for numbers 1 to 6.
			for (int paramNum = 1; paramNum <= TempBlockData.AData.ParamsData.Parameters.Count; paramNum++)
			{
				sendList.Add(Common.DrawParam(SchemeAxis, Block.AData.ID, paramNum));
			}
			_ParamsUploader.Send(sendList);
		}

		private void DoneParamsUpload(
			List<SyvaZoEventArgs> results, 
			string state)
		{
			// The callback updates WPF elements, so it is run through the window's dispatcher; a
			// non-empty state means the transfer failed, and the error is shown instead of passing
			// the results on.
			Dispatcher.Invoke(DispatcherPriority.Normal, (Action) delegate
			{
				if (!string.IsNullOrEmpty(state))
				{
					TBLOCK_Error.Text = Local.Format(Local.DesignMain_ErrorUploadingParameters, state);
					return;
				}

				SpecialArea.DoneParamsUpload(results, _UpdateFilterType);
			});
		}

		protected override void StartDownloadingParams()
		{
			var sendList = new List<string>();
			for (int paramNum = 1; paramNum <= TempBlockData.AData.ParamsData.Parameters.Count; paramNum++)
			{
				ParamData param = Block.AData.ParamsData.Parameters[paramNum-1];
				// Only adjustable parameters are written, each carrying the value currently stored
				// in the block.
				if (param.IsAdjustable)
				{
					sendList.Add(Common.DrawParam(SchemeAxis, Block.AData.ID, paramNum, param.Value));
				}
			}

			_ParamsDownloader.Send(sendList);
		}

		private void DoneParamsDownload(
			List<SyvaZoEventArgs> results, 
			string state)
		{
			Dispatcher.Invoke(DispatcherPriority.Normal, (Action) delegate
			{
				if (!string.IsNullOrEmpty(state))
				{
					TBLOCK_Error.Text = Local.Format(Local.DesignMain_ErrorDownloadingParameters, state);
					return;
				}

				// The window closes here only after an error-free download and only when
				// CloseAfterDL is set.
				if (CloseAfterDL)
				{
					Close();
				}
			});
		}
		
		public override void UpdateOriginalBlockData()
		{
			base.UpdateOriginalBlockData();
			// Throws before any filter parameter is written, so the caller receives the localized
			// message.
			if (SpecialArea.UnknownFilterType)
				throw new Exception(Local.DesignMain_InvalidFilterType);
            
			Block.AData.ParamsData.Parameters[0].Value = SpecialArea.FilterType;
			// Text box j goes to parameter index start + j + 1. For the Biquad type with five
			// boxes this fills indexes 5 to 9; for other types the boxes fill indexes from 1
			// onward, right after the filter type.
			int start = SpecialArea.FilterType == BiQuadHelper.UserTypeFilter? 4 : 0;
			for (int i = start; i < start + SpecialArea.FilterParamsNoType.Count; i++)
			{
				if (NumbersHelper.TryParseDisplayDouble(SpecialArea.FilterParamsNoType[i-start].Text, out double result))
				{
					Block.AData.ParamsData.Parameters[i + 1].Value = result;
				}
				else
				{
					throw new Exception(Local.Format(Local.DesignMain_InvalidParameter, SpecialArea.FilterParamsNoType[i-start].Text));
				}
			}
		}

		public override void CloseIfInputsValid()
		{
			if (InputsValid())
				Close();
		}

		protected override void RefreshAll()
		{
			StartUploadingParams(updateFilterType: true);
		}

		/// <summary>
		/// Every failed check throws inside the try, so all messages reach TBLOCK_Error through one
		/// catch. The list passed to CheckParamsRange holds the filter type first, then the box
		/// values in order.
		/// </summary>
		public override bool InputsValid()
		{
			if (!base.InputsValid())
			{
				return false;
			}
            
			try
			{
				if (SpecialArea.UnknownFilterType)
					throw new Exception(Local.DesignMain_InvalidFilterType);
                
				var paramsList = new List<double> { SpecialArea.FilterType };
				foreach (var paramTb in SpecialArea.FilterParamsNoType)
				{
					if (!NumbersHelper.TryParseDisplayDouble(paramTb.Text, out var param))
						throw new Exception(Local.Format(Local.DesignMain_FailedParsingFilterParameter, paramTb.Text));
					paramsList.Add(param);
				}

				string valMessage = BiQuadHelper.CheckParamsRange(paramsList, TempImpliedProperties.ActualGap);
				if (!string.IsNullOrEmpty(valMessage))
					throw new Exception(valMessage);
			}
			catch (Exception ex)
			{
				TBLOCK_Error.Text = ex.Message;
				return false;
			}
            
			TBLOCK_Error.Text = "";
			return true;
		}
	}
}
