/*
 * Holds the choice between the general-data array and an axis's user-parameter array, plus the
 * start index. Each choice is mirrored in a text box, so the segment that owns the model can store
 * it and restore it through Init.
 */
using System.Collections.Generic;
using SyvaZo.Services;
using static SyvaZo.CommAPIWrapper;
using QualaTix;
using PCSuiteCommons.CustomControls;
using GeneralServices;

namespace MotionLib.CNC.Segments
{
	public class SelectArrayModel : ViewModelBase
	{
		bool _GenDataSelected = true;
		public bool GenDataSelected
		{
			get => _GenDataSelected;
			set
			{
				SetProperty(ref _GenDataSelected, value);
				OnPropertyChanged(nameof(LabelText));
				// Stored as 0 for the general-data array and 1 for the user-parameter array; Init
				// maps 0 back to general data and any other number to user parameters.
				SFTB_ArrayType.SetDoubleValue(value ? 0 : 1);
			}
		}

		public string Parameter => GenDataSelected ?
										Helper_Seg.GenDataStr :
										$"{SyvaZoAxisHelper.ToAxis(UPAxisIdx)}{Helper_Seg.UserParamStr}";

		public string ParameterIdx => $"{Parameter}[" + SFTB_Index.LongValue + "]";

		public string LabelText => GenDataSelected ?
											Helper_Seg.GenDataStr :
											Helper_Seg.UserParamStr;

		public SmartFreeTextBoxNoFG SFTB_Index { get; } = new SmartFreeTextBoxNoFG()
		{
			Name = "SITB_Index",
			Integral64 = true,
		};

		public SmartFreeTextBoxNoFG SFTB_ArrayType { get; } = new SmartFreeTextBoxNoFG()
		{
			Name = "SITB_ArrayType",
			Integral64 = true,
		};

		int _UPAxisIdx;
		public int UPAxisIdx
		{
			get => _UPAxisIdx;
			set
			{
				SetProperty(ref _UPAxisIdx, value);
				SFTB_UPAxis.SetDoubleValue(value);
			}
		}

		public SmartFreeTextBoxNoFG SFTB_UPAxis { get; } = new SmartFreeTextBoxNoFG()
		{
			Name = "SITB_UserParamAxis",
			Integral64 = true,
		};

		public List<string> UPAxes { get; } = new();

		public SelectArrayModel()
		{
			// Builds one selectable axis name for each axis counted in IdentityContainer.
			for (int i = 0; i < IdentityContainer.NumberOfAxes; i++)
			{
				UPAxes.Add(SyvaZoAxisHelper.ToAxisStr(i));
			}
		}

		public void Init()
		{
			GenDataSelected = SFTB_ArrayType.LongValue == 0;
			UPAxisIdx = Helper_Seg.ToInt(SFTB_UPAxis.LongValue);
		}

		/// <returns>empty if ok</returns>
		public string IsValid()
		{
			// The axis is checked only for the user-parameter array, and index values below 1 are
			// rejected.
			if (!GenDataSelected && UPAxisIdx < 0)
			{
				return Local.Seg_VectorParams_InvalidAxis;
			}

			if (!SFTB_Index.IsValid || SFTB_Index.LongValue < 1)
			{
				return Local.Seg_VectorParams_InvalidIndex;
			}
			return "";
		}
	}
}
