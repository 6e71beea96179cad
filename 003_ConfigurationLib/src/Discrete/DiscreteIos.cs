/*
 * Reads, holds and writes back per-axis discrete I/O settings, and counts the discrete inputs and
 * outputs of a controller or remote unit. GetParams builds the ordered list of parameter names to
 * query, the IOsParams constructor consumes the replies by position in that same order, and
 * GetAssignemts turns the values back into "name=value" strings. Optional groups (BiDirConfig,
 * DInLogHigh, user PWM, CiMux) are included only when the support checks pass, and those checks
 * read the shared CommAPIWrapper containers. NumOfIOs derives the I/O counts and throws when its
 * input and output totals do not add up.
 */
using SyvaZo;
using SyvaZo.Services;
using System;
using System.Collections.Generic;
using ConfigurationLib.Centrali;
using PCSuiteCommons;
using StatusesLib;

namespace ConfigurationLib.Discrete
{
	/// <summary>
	/// Each S-prefixed constant is a parameter mnemonic; GetParams and GetAssignemts prefix it with
	/// the axis string, so "X" and SDInLog give "XDInLog".
	/// </summary>
	public class IOsParams
	{
		// Input pins & outputs
		public const string SDInPort = "DInPort";
		public const string SDInPortHigh = "DInPortHigh";
		public const string SDInLog = "DInLog";
		public const string SDInLogHigh = "DInLogHigh";
		public const string SDInFilt = "DInFilt";
		public const string SDInMode = "DInMode";
		public const string SDOutPort = "DOutPort";
		public const string SDOutLog = "DOutLog";
		public const string SDOutType = "DOutType";
		public const string SDOutMode = "DOutMode";
		public const string SDOutSelect = "DOutSelect";

		public List<int> DInMode { get; } = new List<int>();
		public int DInLog { get; set; }
		public int DInLogHigh { get; set; }
		public int DInFilt { get; set; }

		public List<int> DOutMode { get; } = new List<int>();
		public List<int> DOutSelect { get; } = new List<int>();
		public int DOutPort { get; set; }
		public int DOutLog { get; set; }
		public int DOutType { get; set; }

		// PWM master
		public const string SUserPWMDiv = "UserPWMDiv";
		public int UserPWMDiv { get; set; }
		public const string SUserPWM = "UserPWM";
		public int UserPWM_1 { get; set; }
		public int UserPWM_2 { get; set; }
		public const string SUserPWM_1 = "UserPWM[1]";
		public const string SUserPWM_2 = "UserPWM[2]";

		// Bidir IOs
		public const string SBiDirConfig = "BiDirConfig";
		public int BiDirConfig { get; set; }

		// Cable length comp.
		public const string SEmulRat = "EmulRat";

		// CiMux (for S4011 Master)
		public const string SCiMuxDir = "CiMuxDir";
		public int CiMuxDir { get; set; }
		/// <summary>
		/// One inner list per axis, each holding MaxArrayIndex entries of CiMuxSel for that axis.
		/// </summary>
		public List<List<int>> CiMuxSel { get; } = new List<List<int>>();
		public List<int> CiDeviceType { get; } = new List<int>();
		public List<int> CiAmpRev { get; } = new List<int>();
		public const string SCiMuxSel = "CiMuxSel";

		/// <summary>
		/// Leaves every scalar at zero and every list empty.
		/// </summary>
		internal IOsParams() { }

		/// <summary>
		/// Parses replies strictly by position, so results must follow the order GetParams
		/// produced; a non-numeric reply makes int.Parse throw, and a short list throws on
		/// indexing.
		/// </summary>
		internal IOsParams(List<SyvaZoEventArgs> results)
		{
			// Shared cursor; each group advances it only when that group is present.
			int resI = 0;
			DInLog = int.Parse(results[resI++].MsgReceived);
			DInFilt = int.Parse(results[resI++].MsgReceived);
			DOutPort = int.Parse(results[resI++].MsgReceived);
			DOutLog = int.Parse(results[resI++].MsgReceived);
			DOutType = int.Parse(results[resI++].MsgReceived);

			// The support checks are re-run here, so they must give the same answers as when
			// GetParams built the query list, or every later value shifts.
			if(BiDirConfigSupported())
			{
				BiDirConfig = int.Parse(results[resI++].MsgReceived);
			}

			if(DInLogHighSupported())
			{
				DInLogHigh = int.Parse(results[resI++].MsgReceived);
			}

			if(UserPWMSupported())
			{
				UserPWMDiv = int.Parse(results[resI++].MsgReceived);
				UserPWM_1 = int.Parse(results[resI++].MsgReceived);
				UserPWM_2 = int.Parse(results[resI++].MsgReceived);
			}

			// DInMode
			int num = resI + CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(SDInMode).MaxArrayIndex;
			for(; resI < num; resI++)
			{
				DInMode.Add(int.Parse(results[resI].MsgReceived));
			}

			// DOutMode
			num = resI + CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(SDOutMode).MaxArrayIndex;
			for(; resI < num; resI++)
			{
				DOutMode.Add(int.Parse(results[resI].MsgReceived));
			}

			// DOutSelect
			num = resI + CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(SDOutSelect).MaxArrayIndex;
			for(; resI < num; resI++)
			{
				DOutSelect.Add(int.Parse(results[resI].MsgReceived));
			}

			//Parameters for CiMux are optional
			if(CiMuxSupported() && resI < results.Count)
			{
				// CiMuxDir
				CiMuxDir = int.Parse(results[resI++].MsgReceived);

				int CiMuxSelNum = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(SCiMuxSel).MaxArrayIndex;
				// Each per-axis block below consumes NumberOfAxes replies; with 2 axes and a
				// CiMuxSelNum of 3, CiMuxSel takes 6 replies.
				int axisNum = CommAPIWrapper.IdentityContainer.NumberOfAxes;

				// CiMuxSel
				for(int i = 0; i < axisNum; i++)
				{
					List<int> axis = new List<int>();
					for(int j = 0; j < CiMuxSelNum; j++)
					{
						axis.Add(int.Parse(results[resI++].MsgReceived));
					}
					CiMuxSel.Add(axis);
				}

				// CiDeviceType
				for(int i = 0; i < axisNum; i++)
				{
					CiDeviceType.Add(int.Parse(results[resI++].MsgReceived));
				}

				// CiAmpRev
				for(int i = 0; i < axisNum; i++)
				{
					CiAmpRev.Add(int.Parse(results[resI++].MsgReceived));
				}
			}
		}

		/// <summary>
		/// Builds the write-back strings in the same order as GetParams; array entries use 1-based
		/// indexes, so DInMode[0] is written as "XDInMode[1]=value".
		/// </summary>
		internal List<string> GetAssignemts(string axis)
		{
			List<string> assignments = new List<string>()
			{
				string.Format("{0}{1}={2}", axis, SDInLog, DInLog),
				string.Format("{0}{1}={2}", axis, SDInFilt, DInFilt),
				string.Format("{0}{1}={2}", axis, SDOutPort, DOutPort),
				string.Format("{0}{1}={2}", axis, SDOutLog, DOutLog),
				string.Format("{0}{1}={2}", axis, SDOutType, DOutType),
			};

			if(BiDirConfigSupported())
			{
				assignments.Add(string.Format("{0}{1}={2}", axis, SBiDirConfig, BiDirConfig));
			}

			if(DInLogHighSupported())
			{
				assignments.Add(string.Format("{0}{1}={2}", axis, SDInLogHigh, DInLogHigh));
			}

			if(UserPWMSupported())
			{
				assignments.Add(string.Format("{0}{1}={2}", axis, SUserPWMDiv, UserPWMDiv));
				assignments.Add(string.Format("{0}{1}={2}", axis, SUserPWM_1, UserPWM_1));
				assignments.Add(string.Format("{0}{1}={2}", axis, SUserPWM_2, UserPWM_2));
			}


			for(int i = 0; i < DInMode.Count; i++)
			{
				assignments.Add(string.Format("{0}{1}[{2}]={3}", axis, SDInMode, i + 1, DInMode[i]));
			}
			for(int i = 0; i < DOutMode.Count; i++)
			{
				assignments.Add(string.Format("{0}{1}[{2}]={3}", axis, SDOutMode, i + 1, DOutMode[i]));
			}
			for(int i = 0; i < DOutSelect.Count; i++)
			{
				assignments.Add(string.Format("{0}{1}[{2}]={3}", axis, SDOutSelect, i + 1, DOutSelect[i]));
			}

			// CiMux assignments are only added for Master unit
			// Globals are added for all axes (this is suitable for Master as well as for Slave)
			if(CiMuxSupported())
			{
				// The "A" prefix is written as it stands, not the axis argument, so CiMuxDir goes
				// out with the same name whatever axis this call is for.
				assignments.Add(string.Format("A{0}={1}", SCiMuxDir, CiMuxDir));

				int axisNum = CommAPIWrapper.IdentityContainer.NumberOfAxes; // here chosen axes

				// CiMuxSel
				for(int i = 0; i < axisNum; i++)
				{
					char ax = NumbersHelper.ToAxis(i);

					int CiMuxSelNum = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(SCiMuxSel).MaxArrayIndex;
					for(int j = 0; j < CiMuxSelNum; j++)
					{
						assignments.Add(string.Format("{0}{1}[{2}]={3}", ax, SCiMuxSel, j + 1, CiMuxSel[i][j]));
					}
				}
			}

			return assignments;
		}

		/// <summary>
		/// Its order defines the reply layout the IOsParams constructor expects, so a name added
		/// here must be parsed there at the same position.
		/// </summary>
		internal static List<string> GetParams(string axis)
		{
			List<string> p = new List<string>()
			{
				axis + SDInLog,
				axis + SDInFilt,
				axis + SDOutPort,
				axis + SDOutLog,
				axis + SDOutType,
			};

			if(BiDirConfigSupported())
			{
				p.Add(axis + SBiDirConfig);
			}

			if(DInLogHighSupported())
			{
				p.Add(axis + SDInLogHigh);
			}

			if(UserPWMSupported())
			{
				p.Add(axis + SUserPWMDiv);
				p.Add(axis + SUserPWM_1);
				p.Add(axis + SUserPWM_2);
			}

			p.AddRange(GetArr(axis, SDInMode));
			p.AddRange(GetArr(axis, SDOutMode));
			p.AddRange(GetArr(axis, SDOutSelect));

			// CiMux parameters always for all axes, can be accessed also from slave via globals
			if(CiMuxSupported() && !String.IsNullOrEmpty(axis))
			{
				// CiMuxDir
				p.Add("ACiMuxDir");

				int axisNum = CommAPIWrapper.IdentityContainer.NumberOfAxes; // here chosen axes

				// CiMuxSel
				for(int i = 0; i < axisNum; i++)
				{
					// Each axis gets its own CiMuxSel array named with that axis's string, not
					// with the axis argument.
					p.AddRange(GetArr(NumbersHelper.ToAxisStr(i), SCiMuxSel));
				}

				// CiDeviceType
				for(int i = 0; i < axisNum; i++)
				{
					p.Add(NumbersHelper.ToAxisStr(i) + "CiDeviceType");
				}

				// CiIdentity[21] for slave filter
				for(int i = 0; i < axisNum; i++)
				{
					p.Add(NumbersHelper.ToAxisStr(i) + "CiIdentity[21]");
				}
			}

			return p;
		}

		/// <summary>
		/// With IsCiMaster true and MasterPWM_Supported false, this returns false even when the
		/// UserPWM mnemonic exists; with IsCiMaster false, the mnemonic alone decides.
		/// </summary>
		internal static bool UserPWMSupported()
		{
			bool isRegulationExternal = CommAPIWrapper.IdentityContainer.IsCiMaster;
			bool masterPwmSupported = CommAPIWrapper.IdentityContainer.MasterPWM_Supported;

			// CASE 1: internal regulation => PWM is always supported
			// CASE 2: external regulation => PWM is supported iff FW implements it
			return CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey(SUserPWM.ToUpper())
					 && (!isRegulationExternal || masterPwmSupported);
		}

		/// <summary>
		/// With a MaxArrayIndex of 3, axis "X" and DInMode it returns XDInMode[1], XDInMode[2] and
		/// XDInMode[3].
		/// </summary>
		internal static List<string> GetArr(string axis, string mnemonic)
		{
			List<string> strs = new List<string>();
			MessageData msgData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(mnemonic);
			for(int j = 1; j <= msgData.MaxArrayIndex; j++)
			{
				strs.Add(string.Format("{0}{1}[{2}]", axis, mnemonic, j));
			}
			return strs;
		}
		/// <summary>
		/// A mnemonic counts as supported when the messages container returns data for it.
		/// </summary>
		private static bool BiDirConfigSupported()
		{
			return CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(SBiDirConfig) != null;
		}
		private static bool DInLogHighSupported()
		{
			return CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(SDInLogHigh) != null;
		}
		/// <summary>
		/// Requires both a CI master identity and a known CiMuxDir mnemonic.
		/// </summary>
		private static bool CiMuxSupported()
		{
			return CommAPIWrapper.IdentityContainer.IsCiMaster && (CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(SCiMuxDir) != null);
		}
	}

	/// <summary>
	/// The first constructor reads the controller's tables and the second reads a remote unit;
	/// AreEqual compares every count field by field.
	/// </summary>
	internal class NumOfIOs
	{
		public int InLow { get; }
		public int InIso { get; }
		public int InDiff { get; }
		public int InHigh { get; }
		public int Outputs { get; }
		public int OutFullIso { get; }
		public int OutSimplIso { get; }
		public int OutDigital { get; }
		public int OutDiff { get; }
		public int BidirIOs { get; }
		public bool UserPWMSup { get; }

		/// <summary>
		/// When high inputs exist, the bidirectional I/Os are split in half between low and high
		/// inputs; with BidirIOs 4 and InHigh 2 this gives 2, and with InHigh 0 all 4 count as low.
		/// </summary>
		public int NumOfBiDirLow
		{
			get
			{
				if(InHigh <= 0)
				{
					return BidirIOs;
				}

				// Integer division drops a remainder: 5 bidirectional I/Os give 2 low and 2 high.
				return BidirIOs / 2;
			}
		}
		public int NumOfBiDirHigh
		{
			get
			{
				if(InHigh <= 0)
				{
					return 0;
				}

				return BidirIOs / 2;
			}
		}


		/// <summary>
		/// OutSimplIso and OutDigital are fixed at zero and OutDiff is the remainder, so the
		/// output-sum check always passes here and only the input check and the MaxIOs limits can
		/// throw.
		/// </summary>
		public NumOfIOs(int productType, int variant)
		{
			BidirIOs = InputsOutputsHelper.GetNumByMaxValue("BiDirConfig");

			InLow = CommAPIWrapper.MessagesContainer.MnemonicToData["DInMode".ToUpper()].MaxArrayIndex;
			InIso = InputsOutputsHelper.NumOfDOptIsoIn_CTRLR(productType, variant);
			InDiff = InputsOutputsHelper.NumOfDDiffIn_CTRLR(productType, variant);
			InHigh = InputsOutputsHelper.GetNumByMaxValue("DInLogHigh");

			Outputs = CommAPIWrapper.MessagesContainer.MnemonicToData["DOutMode".ToUpper()].MaxArrayIndex;
			OutFullIso = InputsOutputsHelper.GetNumByMaxValue("DOutType");
			OutSimplIso = 0;
			OutDigital = 0;
			// With Outputs 8, OutFullIso 4 and BidirIOs 2, OutDiff is 2.
			OutDiff = Outputs - OutFullIso - BidirIOs;
			UserPWMSup = IOsParams.UserPWMSupported();

			AssertNumOfIOs();
		}

		/// <summary>
		/// InHigh is zero, so every bidirectional I/O counts as a low input in the input check.
		/// </summary>
		public NumOfIOs(RemoteUnitID ruID)
		{
			BidirIOs = StatusesLib.CiCommons.NumOfBiDirDiscreteIOs(ruID);

			InLow = StatusesLib.CiCommons.NumOfDiscreteInputs(ruID);
			InIso = StatusesLib.CiCommons.NumOfIsoDiscreteInputs(ruID);
			InDiff = StatusesLib.CiCommons.NumOfDiffDiscreteInputs(ruID);
			InHigh = 0;

			Outputs = StatusesLib.CiCommons.NumOfDiscreteOutputs(ruID);
			OutFullIso = StatusesLib.CiCommons.NumOfFullIsoDiscreteOutputs(ruID);
			OutSimplIso = StatusesLib.CiCommons.NumOfSimpleIsoDiscreteOutputs(ruID);
			OutDigital = StatusesLib.CiCommons.NumOfDigitalDiscreteOutputs(ruID);
			OutDiff = StatusesLib.CiCommons.NumOfDiffDiscreteOutputs(ruID);
			UserPWMSup = IOsParams.UserPWMSupported();

			AssertNumOfIOs();
		}

		/// <summary>
		/// Two nulls compare equal, and one null against a non-null compares unequal.
		/// </summary>
		public static bool AreEqual(NumOfIOs lhs, NumOfIOs rhs)
		{
			if(lhs == null && rhs == null)
			{
				return true;
			}
			if(lhs == null || rhs == null)
			{
				return false;
			}

			return lhs.InLow == rhs.InLow
					&& lhs.InIso == rhs.InIso
					&& lhs.InDiff == rhs.InDiff
					&& lhs.InHigh == rhs.InHigh
					&& lhs.Outputs == rhs.Outputs
					&& lhs.OutFullIso == rhs.OutFullIso
					&& lhs.OutSimplIso == rhs.OutSimplIso
					&& lhs.OutDigital == rhs.OutDigital
					&& lhs.OutDiff == rhs.OutDiff
					&& lhs.BidirIOs == rhs.BidirIOs
					&& lhs.UserPWMSup == rhs.UserPWMSup;
		}

		/// <summary>
		/// Throws when either total exceeds DiscreteIOs.MaxIOs or when the per-kind counts do not
		/// add up to InLow or to Outputs.
		/// </summary>
		private void AssertNumOfIOs()
		{
			if(InLow > DiscreteIOs.MaxIOs)
			{
				throw new Exception($"Table #Inputs exceeds max. limit = {DiscreteIOs.MaxIOs}");
			}
			if(Outputs > DiscreteIOs.MaxIOs)
			{
				throw new Exception($"Table #Outputs exceeds max. limit = {DiscreteIOs.MaxIOs}");
			}

			// With InIso 4, InDiff 2 and NumOfBiDirLow 2, InLow must be 8.
			if(InLow != InIso + InDiff + NumOfBiDirLow)
			{
				throw new Exception($"Table #Inputs mismatch: {InLow} != {InIso} + {InDiff} + {NumOfBiDirLow}");
			}

			if(Outputs != OutFullIso + OutSimplIso + OutDigital + OutDiff + BidirIOs)
			{
				throw new Exception($"Table #Outputs mismatch: {Outputs} != {OutFullIso} + {OutSimplIso} + {OutDigital} + {OutDiff} + {BidirIOs}");
			}
		}
	}
}
