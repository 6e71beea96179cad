/*
 * Defines a program segment that first writes four values into consecutive elements of a
 * controller array, then blocks motion until an element of that same array meets a trigger
 * condition. The array choice and start index come from a SelectArrayModel. The four values,
 * trigger index, trigger type and trigger value are text boxes gathered in _Params, and each
 * routes its changes to HandleDataChanged. IsSegmentValid gates GetDescription. The user-program
 * methods produce the same comment block, either from the live segment or from a raw parameter
 * list.
 */
using System.Collections.Generic;
using System;
using System.Text;
using GeneralServices;
using static SyvaZo.CommAPIWrapper;
using PCSuiteCommons.CustomControls;
using SyvaZo.Services;
using QualaTix;

namespace MotionLib.CNC.Segments
{
	// EN89
	/// CNC Segment: Wait Multi

	/// <summary>
	/// EN86 implementation of WaitMultiM
	/// </summary>
	public class Seg_WaitMultiM : SegmentBase, IMotionBlockingSegment
	{
		#region Member Variables

		#endregion

		#region Properties

		public const int Type = 18;

		public SelectArrayModel SelectArrayM { get; } = new SelectArrayModel();

		public SmartFreeTextBoxNoFG SFTB_Value { get; } = new SmartFreeTextBoxNoFG()
		{
			Name = "SITB_Value",
			Integral64 = true,
		};

		public SmartFreeTextBoxNoFG SFTB_Value2 { get; } = new SmartFreeTextBoxNoFG()
		{
			Name = "SITB_Value2",
			Integral64 = true,
		};

		public SmartFreeTextBoxNoFG SFTB_Value3 { get; } = new SmartFreeTextBoxNoFG()
		{
			Name = "SITB_Value3",
			Integral64 = true,
		};

		public SmartFreeTextBoxNoFG SFTB_Value4 { get; } = new SmartFreeTextBoxNoFG()
		{
			Name = "SITB_Value4",
			Integral64 = true,
		};

		public SmartFreeTextBoxNoFG SFTB_TriggerValue { get; } = new SmartFreeTextBoxNoFG()
		{
			Name = "SITB_TriggerValue",
			Integral64 = true,
		};

		/// <summary>
		/// The four values go to the start index and the next three elements; for a start index of
		/// 10 they land in 10, 11, 12 and 13.
		/// </summary>
		public long Index2 => SelectArrayM.SFTB_Index.LongValue + 1;
		public long Index3 => SelectArrayM.SFTB_Index.LongValue + 2;
		public long Index4 => SelectArrayM.SFTB_Index.LongValue + 3;

		public SmartFreeTextBoxNoFG SFTB_TriggerIndex { get; } = new SmartFreeTextBoxNoFG()
		{
			Name = "SITB_TriggerIndex",
			Integral64 = true,
		};

		int _SelectedTriggerIdx;

		/// <summary>
		/// Mirrors the selected trigger type into _SFTB_TrigType so it is stored with the other
		/// parameters, and zeroes the trigger value for types whose value is hidden.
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

		public bool HideTrigVal => SegmentTriggerHelper.IsHideTrigVal(SelectedTriggerIdx);

		readonly SmartFreeTextBox _SFTB_TrigType = new()
		{
			Name = "SITB_TrigType",
			Integral64 = true,
		};

		#endregion

		#region Member Functions

		/// <summary>
		/// True only inside GetUserProgramStr, where it makes GetDescription pass false as the last
		/// argument of GetTriggerDescription, matching GetUserProgFromParams.
		/// </summary>
		bool _DescriptionHack;

		public Seg_WaitMultiM() : base(Type)
		{
			// Index2 to Index4 are computed from the start index, so they are re-announced
			// whenever it changes to keep bound displays current.
			SelectArrayM.SFTB_Index.DataChangedEvent += _ => 
			{
				OnPropertyChanged(nameof(Index2));
				OnPropertyChanged(nameof(Index3));
				OnPropertyChanged(nameof(Index4));
			};

			// The order fixes the otherParams positions used by GetUserProgFromParams: 0 array
			// type, 1 axis, 2 start index, 3 to 6 the four values, 7 trigger index, 8 trigger
			// type, 9 trigger value.
			_Params = new()
			{
				SelectArrayM.SFTB_ArrayType,
				SelectArrayM.SFTB_UPAxis,
				SelectArrayM.SFTB_Index,
				SFTB_Value,
				SFTB_Value2,
				SFTB_Value3,
				SFTB_Value4,
				SFTB_TriggerIndex,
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
			SelectedTriggerIdx = Helper_Seg.ToInt(_SFTB_TrigType.LongValue);
		}

		public override string GetDescription()
		{
			var err = IsSegmentValid();
			if (err != "")
			{
				return err;
			}

			string ind = $"(x4) {SelectArrayM.Parameter}[{SFTB_TriggerIndex.LongValue}]";
			return SegmentTriggerHelper.GetTriggerDescription(ind, SelectedTriggerIdx, SFTB_TriggerValue.LongValue, !_DescriptionHack);
		}

		public override string IsSegmentValid()
		{
			IsValid = false;
			var r = SelectArrayM.IsValid();
			if (!string.IsNullOrEmpty(r))
			{
				return r;
			}

			if (SelectedTriggerIdx < 0)
			{
				return Local.Seg_Wait_InvalidTriggerType;
			}

			// A trigger index below 1 is rejected, in line with the array selection rejecting a start
			// index below 1.
			if (!SFTB_TriggerIndex.IsValid || SFTB_TriggerIndex.LongValue < 1)
			{
				return Local.Seg_Wait_InvalidTriggerIndex;
			}

			if (!SFTB_TriggerValue.IsValid)
			{
				return Local.Seg_Wait_InvalidTriggerValue;
			}

			if (!(SFTB_Value.IsValid && SFTB_Value2.IsValid && SFTB_Value3.IsValid && SFTB_Value4.IsValid))
			{
				return Local.Seg_Wait_InvalidValue;
			}

			var retd = Helper_Seg.GetGD_or_UP(SelectArrayM.GenDataSelected);
			if (retd is MessageData d)
			{
				// Checking Index4 covers the whole block of four. With a start index of 10 and a
				// maximum of 12, the last element, 13, is out of range and the segment is
				// rejected.
				if (Index4 > d.MaxArrayIndex || SFTB_TriggerIndex.LongValue > d.MaxArrayIndex)
				{
					return Local.Format(Local.Seg_Wait_IndexExceedsMax, d.MaxArrayIndex);
				}

				// All four written values and the trigger value must lie within MinValue to
				// MaxValue. Like the index check, these range checks run only when the lookup
				// returns MessageData.
				if (SFTB_Value.LongValue < d.MinValue || SFTB_Value.LongValue > d.MaxValue ||
						SFTB_Value2.LongValue < d.MinValue || SFTB_Value2.LongValue > d.MaxValue ||
						SFTB_Value3.LongValue < d.MinValue || SFTB_Value3.LongValue > d.MaxValue ||
						SFTB_Value4.LongValue < d.MinValue || SFTB_Value4.LongValue > d.MaxValue ||
						SFTB_TriggerValue.LongValue < d.MinValue || SFTB_TriggerValue.LongValue > d.MaxValue)
				{
					return Local.Format(Local.Seg_Wait_ValidRange, d.MinValueStr, d.MaxValueStr);
				}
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
			var i = otherParams[2];
			if (otherParams[0] == 0)
			{
				// Emits one comment line per written element, pairing index i + j with
				// otherParams[3 + j]. A start index of 5 with values 7, 8, 9, 10 gives [5]=7
				// through [8]=10.
				for (int j = 0; j < 4; j++)
				{
					sb.Append($"// {Helper_Seg.GenDataStr}[{i + j}]={otherParams[3 + j]}" + "\r\n" +
						"//" + "\r\n");
				}
			}
			else
			{
				for (int j = 0; j < 4; j++)
				{
					sb.Append($"// {SyvaZoAxisHelper.ToAxis(Helper_Seg.ToInt(otherParams[1]))}{Helper_Seg.UserParamStr}[{i + j}]={otherParams[3 + j]}" + "\r\n" +
					"//" + "\r\n");
				}
			}

			// The trigger element uses its own index from otherParams[7] but the same array and
			// axis as the written values.
			var ti = otherParams[7];
			var par = otherParams[0] == 0 ?
							$"{Helper_Seg.GenDataStr}[{ti}]" :
							$"{SyvaZoAxisHelper.ToAxis(Helper_Seg.ToInt(otherParams[1]))}{Helper_Seg.UserParamStr}[{ti}]";
			sb.Append("// Wait until " + SegmentTriggerHelper.GetTriggerDescription(par, Helper_Seg.ToInt(otherParams[8]), otherParams[9], false) + "\r\n" +
					"//" + "\r\n");
			Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams, 0);
		}

		#endregion

	}
}
