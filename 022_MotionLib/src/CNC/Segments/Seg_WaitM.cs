/*
 * Defines a program segment that blocks motion until one controller array element meets a trigger
 * condition. The array element, trigger type and trigger value live in text boxes gathered in
 * _Params, and each box routes its changes to HandleDataChanged. IsSegmentValid checks the
 * selection against the array limits. GetDescription returns that check's message when it fails.
 * The two user-program methods emit the same comment header, one from the live segment and one
 * statically from a raw parameter list.
 */
using System.Collections.Generic;
using System;
using System.Text;
using PCSuiteCommons.CustomControls;
using SyvaZo.Services;
using QualaTix;

namespace MotionLib.CNC.Segments
{

	/// CNC Segment: Wait

	/// <summary>
	/// EN86 implementation of WaitM
	/// </summary>
	public class Seg_WaitM : SegmentBase, IMotionBlockingSegment
	{
		#region Member Variables

		#endregion

		#region Properties

		public const int Type = 12;

		public SelectArrayModel SelectArrayM { get; } = new SelectArrayModel();

		int _SelectedTriggerIdx;

		/// <summary>
		/// Setting the trigger type also stores it in _SFTB_TrigType so it travels with the other
		/// parameters. For types whose value is hidden, it forces the trigger value to 0 so no
		/// stale value is kept.
		/// </summary>
		public int SelectedTriggerIdx
		{
			get => _SelectedTriggerIdx;
			set
			{
				SetProperty(ref _SelectedTriggerIdx, value);
				OnPropertyChanged(nameof(HideTrigVal));
				_SFTB_TrigType.SetDoubleValue(value);
				if (SegmentTriggerHelper.IsHideTrigVal(value))
				{
					SFTB_TriggerValue.SetDoubleValue(0);
				}
			}
		}

		public SmartFreeTextBoxNoFG SFTB_TriggerValue { get; } = new()
		{
			Name = "SITB_TriggerValue",
			Integral64 = true,
		};

		public bool HideTrigVal => SegmentTriggerHelper.IsHideTrigVal(SelectedTriggerIdx);

		readonly SmartFreeTextBox _SFTB_TrigType = new()
		{
			Name = "SITB_TrigType",
			Integral64 = true,
		};

		#endregion

		#region Member Functions

		/// <summary>
		/// Set only while GetUserProgramStr builds its description. It flips the last argument of
		/// GetTriggerDescription to false, which is the same value GetUserProgFromParams passes.
		/// </summary>
		bool _DescriptionHack;

		public Seg_WaitM() : base(Type)
		{
			// The order here matches the otherParams positions read by GetUserProgFromParams: 0
			// array type, 1 user-parameter axis, 2 index, 3 trigger type, 4 trigger value.
			_Params = new()
			{
				SelectArrayM.SFTB_ArrayType,
				SelectArrayM.SFTB_UPAxis,
				SelectArrayM.SFTB_Index,
				_SFTB_TrigType,
				SFTB_TriggerValue,
			};
			foreach (var s in _Params)
			{
				s.DataChangedEvent += _ => HandleDataChanged();
			}
		}

		public override void InitSegment(List<char> selectedAxes, List<double> targetPositions, List<long> otherParams = null)
		{
			base.InitSegment(selectedAxes, targetPositions, otherParams);
			SelectArrayM.Init();
			// Rebuilds the trigger selection from the stored number; going through the setter also
			// re-applies the hide rule.
			SelectedTriggerIdx = Helper_Seg.ToInt(_SFTB_TrigType.LongValue);
		}

		public override string GetDescription()
		{
			var err = IsSegmentValid();
			if (err != "")
			{
				return err;
			}

			return SegmentTriggerHelper.GetTriggerDescription(SelectArrayM.ParameterIdx, SelectedTriggerIdx, SFTB_TriggerValue.LongValue,
																		!_DescriptionHack);
		}

		public override string IsSegmentValid()
		{
			// Cleared first so every early error return leaves the segment marked invalid.
			IsValid = false;
			var r = SelectArrayM.IsValid();
			if (!string.IsNullOrEmpty(r))
			{
				return r;
			}

			if (SelectedTriggerIdx < 0)
			{
				return Local.Seg_VectorParams_InvalidTriggerType;
			}

			if (!SFTB_TriggerValue.IsValid)
			{
				return Local.Seg_VectorParams_InvalidTriggerValue;
			}

			var retd = Helper_Seg.GetGD_or_UP(SelectArrayM.GenDataSelected);
			// The index limit is checked only when the lookup yields MessageData; otherwise no
			// upper bound is applied.
			if (retd is MessageData d && SelectArrayM.SFTB_Index.LongValue > d.MaxArrayIndex)
			{
				return Local.Format(Local.Seg_VectorParams_IndexExceedsMax, d.MaxArrayIndex);
			}
			IsValid = true;
			return "";
		}

		// EN72
		/// <summary>
		/// Should return same parameters for a folder jump definition to follow
		/// </summary>
		/// <param name="axis"></param>
		/// <param name="group"></param>
		/// <returns></returns>
		public override string GetUserProgramStr(char axis, char group)
		{
			string str = "//" + "\r\n" +
						"// Push " + SegmentName + "\r\n";
			_DescriptionHack = true;
			str += "// " + GetDescription() + "\r\n" +
					"//" + "\r\n";
			_DescriptionHack = false;
			var l = GetParams(axis, group);
			foreach (var p in l)
			{
				str += p + "\r\n";
			}
			return str;
		}

		/// <summary>
		/// Get the same user programs as GetUserProgramStr but straight from the parameters
		/// </summary>
		/// <param name="sb"></param>
		/// <param name="axis"></param>
		/// <param name="group"></param>
		/// <param name="selectedAxes"></param>
		/// <param name="targetPositions"></param>
		/// <param name="otherParams"></param>
		public static void GetUserProgFromParams(StringBuilder sb, char axis, char group, List<char> selectedAxes,
															List<double> targetPositions, List<long> otherParams)
		{
			sb.Append("//" + "\r\n" +
					"// Push " + Helper_Seg.SegmentName(Type) + "\r\n");
			// Array type 0 selects the general-data array; any other value uses the user-parameter
			// array of the axis numbered otherParams[1].
			var par = otherParams[0] == 0 ?
							$"{Helper_Seg.GenDataStr}[{otherParams[2]}]" :
							$"{SyvaZoAxisHelper.ToAxis(Helper_Seg.ToInt(otherParams[1]))}{Helper_Seg.UserParamStr}[{otherParams[2]}]";
			sb.Append("// Wait until " + SegmentTriggerHelper.GetTriggerDescription(par, Helper_Seg.ToInt(otherParams[3]), otherParams[4], false) + "\r\n" +
						"//" + "\r\n");
			Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams, 0);
		}

		#endregion

	}
}
