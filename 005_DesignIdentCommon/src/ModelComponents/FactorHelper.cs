/*
 * Converts plant-model factors to and from the controller's fixed groups of four integers.
 * FactorByType builds a zero-valued factor of the requested kind with both callbacks attached.
 * CtrlrToFactor starts from that blank factor and fills it from one group's integers, and
 * FactorToCtrlr does the reverse. Frequencies travel as hundredths, and damping and delay as
 * millionths, so both directions must use the same scale constants.
 */
using System;
using System.Collections.Generic;
using DesignIdentCommon.ModelsComponents;

namespace DesignIdentCommon.ModelComponents
{
	public static class FactorHelper
	{
		/// <summary>
		/// Every group is type, EPP flag, then up to two values. Unused slots are filled with -1 so
		/// each factor takes exactly four integers.
		/// </summary>
		const int GroupSize = 4;
		/// <summary>
		/// Frequency scale: 12.5 Hz is sent as 1250 and read back as 12.5.
		/// </summary>
		const int FreqFactor = 100;
		/// <summary>
		/// Scale shared by damping and delay: damping 0.3 is sent as 300000, and a delay of 0.0005
		/// as 500.
		/// </summary>
		const int DampFactor = 1000000;

		/// <summary>
		/// Every value starts at zero, so callers must set fields afterwards. An unlisted type
		/// throws instead of returning null.
		/// </summary>
		public static FactorBase FactorByType(FactorType type, Action<FactorBase> onFactorUsedChanged, Action onFactorUpdated)
		{
			switch (type)
			{
				case FactorType.Gain:
					return new FactorGain(0, onFactorUsedChanged, onFactorUpdated);
				case FactorType.Integrals:
					return new FactorIntegrals(0, onFactorUsedChanged, onFactorUpdated);
				case FactorType.LowPole:
					return new FactorLowPole(0, onFactorUsedChanged, onFactorUpdated);
				case FactorType.AntiRes:
					return new FactorAntiRes(0, 0, onFactorUsedChanged, onFactorUpdated);
				case FactorType.Res:
					return new FactorRes(0, 0, onFactorUsedChanged, onFactorUpdated);
				case FactorType.AntiResPlusRes:
					return new FactorAntiResPlusRes(0, 0, 0, 0, onFactorUsedChanged, onFactorUpdated);
				case FactorType.LowPass2OrderFilter:
					return new FactorLowPass2OrderFilter(0, 0, onFactorUsedChanged, onFactorUpdated);
				case FactorType.HighPole:
					return new FactorHighPole(0, onFactorUsedChanged, onFactorUpdated);
				case FactorType.Delay:
					return new FactorDelay(0, onFactorUsedChanged, onFactorUpdated);
				default:
					throw new Exception($"Unsupported component type: {type}");
			}
		}

		/// <summary>
		/// Example: an anti-resonance at 12.5 Hz with damping 0.3, used for EPP, becomes
		/// [(int)AntiRes, 1, 1250, 300000].
		/// </summary>
		public static List<int> FactorToCtrlr(FactorBase f)
		{
			var intArr = new List<int>();
			intArr.Add((int)f.Type);
			intArr.Add(f.IsUsedForEPP ? 1 : 0);
			switch (f.Type)
			{
				case FactorType.Gain:
					intArr.Add(((FactorGain)f).Gain);
					break;

				case FactorType.Integrals:
					intArr.Add(((FactorIntegrals)f).Power);
					break;

				case FactorType.LowPole:
					// The int cast truncates toward zero, so 12.345 Hz is sent as 1234 and reads
					// back as 12.34.
					intArr.Add((int)(((FactorLowPole)f).Frequency * FreqFactor));
					break;

				case FactorType.AntiRes:
					var antires = (FactorAntiRes)f;
					intArr.Add((int)(antires.Frequency * FreqFactor));
					intArr.Add((int)(antires.Damping * DampFactor));
					break;

				case FactorType.Res:
					var res = (FactorRes)f;
					intArr.Add((int)(res.Frequency * FreqFactor));
					intArr.Add((int)(res.Damping * DampFactor));
					break;
				case FactorType.LowPass2OrderFilter:
					var lowPass = (FactorLowPass2OrderFilter)f;
					intArr.Add((int)(lowPass.Frequency * FreqFactor));
					intArr.Add((int)(lowPass.Damping * DampFactor));
					break;

				case FactorType.HighPole:
					intArr.Add((int)(((FactorHighPole)f).Frequency * FreqFactor));
					break;

				case FactorType.Delay:
					intArr.Add((int)(((FactorDelay)f).Delay * DampFactor));
					break;

				// AntiResPlusRes has no case in this switch, so it reaches this throw.
				default:
					throw new Exception($"Unsupported component type: {f.Type}");
			}

			// Pads one-value factors: a gain of 5 becomes [type, flag, 5, -1]. Two-value factors
			// already hold four entries, so the loop adds nothing.
			for (var i = intArr.Count; i < GroupSize; i++)
				intArr.Add(-1);
			return intArr;
		}

		/// <summary>
		/// Inverse of FactorToCtrlr. One-value kinds ignore val2. The result is marked IsUsed
		/// because every group read back is treated as an active factor.
		/// </summary>
		public static FactorBase CtrlrToFactor(int type, int isUsedEpp, int val1, int val2, Action<FactorBase> onFactorUsedChanged, Action onFactorUpdated)
		{
			var f = FactorByType((FactorType)type, onFactorUsedChanged, onFactorUpdated);
			f.IsUsed = true;
			f.IsUsedForEPP = isUsedEpp != 0;
			switch (f.Type)
			{
				case FactorType.Gain:
					((FactorGain)f).Gain = val1;
					break;
				case FactorType.Integrals:
					((FactorIntegrals)f).Power = val1;
					break;
				case FactorType.LowPole:
					((FactorLowPole)f).Frequency = (double)val1 / FreqFactor;
					break;
				case FactorType.AntiRes:
					var antires = (FactorAntiRes)f;
					antires.Frequency = (double)val1 / FreqFactor;
					antires.Damping = (double)val2 / DampFactor;
					break;
				case FactorType.Res:
					var res = (FactorRes)f;
					res.Frequency = (double)val1 / FreqFactor;
					res.Damping = (double)val2 / DampFactor;
					break;
				case FactorType.LowPass2OrderFilter:
					var lowPass = (FactorLowPass2OrderFilter)f;
					lowPass.Frequency = (double)val1 / FreqFactor;
					lowPass.Damping = (double)val2 / DampFactor;
					break;
				case FactorType.HighPole:
					((FactorHighPole)f).Frequency = (double)val1 / FreqFactor;
					break;
				case FactorType.Delay:
					((FactorDelay)f).Delay = (double)val1 / DampFactor;
					break;
				default:
					throw new Exception($"Unsupported component type: {type}");
			}
			return f;
		}
	}
}
