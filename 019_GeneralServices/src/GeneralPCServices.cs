/*
 * Shared helpers and constants for the PC program: build version data, axis-or-port wording,
 * settings-key names, file extensions, controller mnemonic names and small value conversions.
 * Several helpers read IdentityContainer and MessagesContainer for product type, axis count, FPGA
 * version and mnemonic limits, so their results follow whatever those containers hold when called.
 * The lock-source builders return combo-box items whose list position equals the numeric code
 * shown at the start of each label. MnemonicHelper parses controller messages made of an axis
 * character, a mnemonic, an optional [index], then an '=' or ',' and a value.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using SyvaZo.Services;
using static SyvaZo.CommAPIWrapper;

namespace GeneralServices
{
	/// <summary>
	/// Holds the build's version and date for the whole program; both stay null until InitContainer
	/// is called.
	/// </summary>
	public static class AssemblyVersionContainer
	{
		/// <summary>
		/// Both user-mode flags are fixed to false here, so IsUser1 is false as well and any code
		/// gated on them stays off.
		/// </summary>
		public static bool IsUser1Debug
		{
			get
			{
				return false;
			}
		}
		public static bool IsUser1Tests
		{
			get
			{
				return false;
			}
		}
		public static bool IsUser1
		{
			get
			{
				return IsUser1Debug || IsUser1Tests;
			}
		}

		public static string Version { get; private set; }
		public static string Date { get; private set; }

		/// <summary>
		/// Call at startup before anything reads Version or Date; a later call overwrites both.
		/// </summary>
		public static void InitContainer(string version, string date)
		{
			Version = version;
			Date = date;
		}

		/// <summary>
		/// For messages before the main window exists, when the program's own dialogs have no
		/// owner yet.
		/// </summary>
		public static void ShowSystemMessage(string message, string title)
		{
			System.Windows.MessageBox.Show(message, title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
		}
	}

	/// <summary>
	/// Unit wording and combo setup for axes; when IdentityContainer.IsCiMaster is true, units are
	/// called ports instead of axes.
	/// </summary>
	public static class AxisHelper
	{
		public const string ActiveAxis = "?";
		public const char AllAxes = '*';
		/// <summary>
		/// The leading space lets callers append the word straight to a count or name, e.g. "3" +
		/// AxisPostfix gives "3 axis", or "3 port" on a CI master.
		/// </summary>
		public static string AxisPostfix
		{
			get
			{
				return IdentityContainer.IsCiMaster ? " port" : " axis";
			}
		}
		public static string AxisPostfixPlural
		{
			get
			{
				return IdentityContainer.IsCiMaster ? " ports" : " axes";
			}
		}
		/// <summary>
		/// Capitalised and without the leading space, for use at the start of a label or title.
		/// </summary>
		public static string AxisPostfixUpper
		{
			get
			{
				return IdentityContainer.IsCiMaster ? "Port" : "Axis";
			}
		}
		public static string AxisPostfixUpperP
		{
			get
			{
				return IdentityContainer.IsCiMaster ? "Ports" : "Axes";
			}
		}

		/// <summary>
		/// Lists the controller's axis letters; selectedIndex -1 leaves none selected.
		/// </summary>
		public static void InitAxisCombo(ComboBox comboBox, int selectedIndex)
		{
			comboBox.Items.Clear();
			// Items go in axis-index order, so item i is the letter for index i; SelectedIndex is
			// set after filling so it refers to the new items.
			for (int i = 0; i < IdentityContainer.NumberOfAxes; i++)
			{
				comboBox.Items.Add(SyvaZoAxisHelper.ToAxisStr(i));
			}
			comboBox.SelectedIndex = selectedIndex;
		}
	}

	/// <summary>
	/// Several S_ constants hold a value that differs from their name, e.g.
	/// S_IsCloseSyvaZoServerOnAppExit, so search by the string value when tracing a stored setting.
	/// </summary>
	public static class CommonStrings
	{
		public const string PCSuiteStr = "Cynevex";
		public const string User1DebugStr = "User1Debug";
		public const string User1TestsStr = "User1Tests";
		public const string CompanyStr = "Cynevex";
		public const string ContactForSupport = "Please contact Cynevex for support";
		public const string LooseChanges = "Are you sure you wish to lose your changes?";
		public const string ToolUnderDev = "This tool is under development";
		public const string NotSavedToFlash = "Some changes were not downloaded to the controller.\nTo save anyway, press OK\nTo cancel press Cancel";

		public const string StartupWarning = "This PC Software Suite may be used to enable Cynevex servo drives and to create motions as well as messages sequences.\n\n" +
			"The software does not necessarily display any warning message before enabling a drive or before creating a motion (all in response to user operations/requests).\n\n" +
			"Drives can be disabled and motions can be aborted by the software, but only if communication is connected and from specific windows.\n" +
			"Specifically, you may have no immediate access to control the unit if you exit the software while the drive is enabled and/or motion is in process.\n\n" +
			"It is the user responsibility to carefully, safely and properly operate the servo drives and motors at any time. The software shall not be considered as a part of safety precautions.\n\n" +
			"Please use this software only after ensuring that you can, at any given time, perform safety actions independently of the software.";

		public const string OldIOs = "The connected controller runs a relatively old FW/FPGA,\nwhich is not supported (Discrete I/Os page) by this newer version of PCSuite.\n" +
			"Please use PCSuite version 9.8.1 or earlier, or upgrade to latest FW/FPGA version.\n\nPlease contact Cynevex for support";

		/// <summary>
		/// Superscript two, for unit labels such as squared units.
		/// </summary>
		public const char Pwr2 = '²';
		public const string S_ForceNoSensor = "Force_NoForceSensor";
		public const string S_MaxNumOfRecFiles = "RecordingData_NumberOfFiles";
		public const string S_MaxNumOfIdentFiles = "Identification_NumberOfFiles";
		public const string S_WaitBetweenAutoRecSec = "WaitTimeBetweenAutoRecordings";
		public const string S_RecDataFileDir = "RecordingData_FileDirectory";
		public const string S_IdentDataFileDir = "IdentificationData_FileDirectory";
		public const string S_NotificationsMode = "NotificationsMode";
		public const string S_BlinkAutoConnectButton = "BlinkAutoConnectButton";
		public const string S_IsCloseSyvaZoServerOnAppExit = "IsCloseCommunicatorOnAppExit";
		public const string S_ChartBackgroundColorIndex = "ChartBackgroundColorIndex";
		public const string S_ChartLegendFontSize = "ChartLegendFontSize";
		public const string S_PanicModeChecked = "PanicModeChecked";
		public const string S_AddNonHiddenToNotifications = "AddNonHiddenToNotifications";
		public const string S_AutoSnapshotOnNav = "AutoSnapshotOnNav";
		public const string S_UseRecUploadNext = "UseRecUploadNext";
		public const string S_SaveAllAutoDataRecFiles = "SaveAllAutoDataRecFiles";
		public const string S_AutoconnectChannel_CAN = "AutoconnectChannel_CAN";
		public const string S_AutoconnectChannel_Ethernet = "AutoconnectChannel_Ethernet";
		public const string S_AutoconnectChannel_RS232 = "AutoconnectChannel_RS232";
		public const string S_AxisAnimationStr = "ShowAxisOnToolChange";
		public const string S_DefaultCANAddress = "AutoConnect_DefaultCANAddress";
		public const string S_DefaultIPByte = "AutoConnect_DefaultIP_";
		public const string S_DefaultPort = "AutoConnect_DefaultPort";
		public const string S_MinMsgDelayMsec = "MinMsgDelayMsec";
		public const string S_DefaultMarkeres = "DefaultMarkers";
		public const string S_UseMUI = "UseMUI_Factors";
		public const string S_ShowWarningMessage = "MainWindow_ShowStartupWarningMessage";
		public const string S_ShowNoGoldenErrorMessage = "MainWindow_ShowNoGoldenErrorMessage";
		public const string S_ShowDynBrkErrorMessage = "MainWindow_ShowDynBrkErrorMessage";
		public const string S_ShowLowDiskSpaceMessage = "MainWindow_ShowAgainLowDiskSpace";
		public const string S_ShowStopDebugConfirmation = "IDE_UPL_ShowStopDebugConfirmationMessage";
		public const string S_ShowExtAmpMsgStr = "TuneCurrentShowExtAmpMessage";
		public const string S_ShowAnomalyDetectLearnEnd = "TuneAnomalyDetectShowLearnEndedMessage";

		/// <summary>
		/// Extensions include the leading dot, so they can be compared with Path.GetExtension
		/// results or appended directly to a base name.
		/// </summary>
		public const string AgfExt = ".agf";
		public const string ParamsExt = ".par";
		public const string AfrExt = ".afr";
		public const string ExcelExt = ".xls";
		public const string ExcelXExt = ".xlsx";
		public const string AefExt = ".aef";
		public const string HomExt = ".hpre";
		public const string HomSeqExt = ".hseq";
		public const string XmlExt = ".xml";
		public const string CsvExt = ".csv";
		public const string MuiExt = ".mui";

		/// <summary>
		/// Filters use the file-dialog format "description|pattern"; several can be joined with '|'
		/// to offer more than one choice.
		/// </summary>
		public const string AgfFilter = "Graph file|*.agf";
		public const string ParamsFilter = "Parameters file|*.par";
		public const string AfrFilter = "Frequency Response File|*.afr";
		public const string ExcelFilter = "Excel file|*.xls";
		public const string ExcelXFilter = "Excel file|*.xlsx";
		public const string XmlFilter = "XML file|*.xml";
		public const string CsvFilter = "Comma separated values|*.csv";

		/// <summary>
		/// Mnemonic names as they appear in controller messages; MnemonicHelper splits such a
		/// message into an axis character and one of these mnemonics.
		/// </summary>
		public const string InTargetStat = "InTargetStat";
		public const string Jerk = "Jerk";
		public const string SetPosition = "SetPosition";
		public const string PTPKeepMoving = "PTPKeepMoving";
		public const string RptWait = "RptWait";
		public const string RelTrgt = "RelTrgt";
		public const string AbsTrgt = "AbsTrgt";
		public const string dPosRef = "dPosRef";
		public const string InjectType = "InjectType";
		public const string InjectFreq = "InjectFreq";
		public const string InjectPoint = "InjectPoint";
		public const string InjectCurrAmp = "InjectCurrAmp";
		public const string InjectCurrDC = "InjectCurrDC";
		public const string InjectPosAmp = "InjectPosAmp";
		public const string InjectVelAmp = "InjectVelAmp";
		public const string InjectForceA = "InjectForceA";
		public const string OpenLoopOn = "OpenLoopOn";
		public const string DualLoopOn = "DualLoopOn";
		public const string DualLoopFact = "DualLoopFact";
		public const string CalcFilters = "CalcFilters";
		public const string MotorOn = "MotorOn";
		public const string Begin = "Begin";
		public const string Stop = "Stop";
		public const string Abort = "Abort";
		public const string Save = "Save";
		public const string Load = "Load";
		public const string Reset = "Reset";/* decoupled dsp reset, which does not reset the DSP FPGA */
		public const string ConFlt = "ConFlt";
		public const string StatReg = "StatReg";	/* System Alert status register */
		public const string HWProtectBits = "HWProtectBits";	/* HW Protection status register */
		public const string ErrLog = "ErrLog";
		public const string ClearErr = "ClearErr";
		public const string OperationMode = "OperationMode";
		public const string ControlMode = "ControlMode";
		public const string MotorType = "MotorType";
		public const string AmpType = "AmpType";
		public const string EncType = "EncType";/* feedback type */
		public const string MotorReason = "MotorReason";
		public const string MotionMode = "MotionMode";
		public const string MotionStat = "MotionStat";	/* Motion status register */
		public const string MotionReason = "MotionReason";
		public const string UserMode = "UserMode";
		public const string HomingOn = "HomingOn";
		public const string HomeComtAngOn = "HomeComtAngOn";
		public const string GantryOn = "GantryOn";
		public const string GantryDLoopOn = "GantryDLoopOn";
		public const string BurnInMode = "BurnInMode";
		public const string BrakeMode = "BrakeMode";
		public const string MapType = "MapType";
		public const string ScheduleMode = "ScheduleMode";
		public const string ShapingOn = "ShapingOn";
		public const string AccShapeOn = "AccShapeOn";/* current shaping */
		public const string PosFiltOn = "PosFiltOn";
		public const string PosFiltDef = "PosFiltDef";
		public const string VelFiltOn = "VelFiltOn";
		public const string VelFiltDef = "VelFiltDef";
		public const string SpringOn = "SpringOn";
		public const string FrictionComp = "FrictionComp";
		public const string AutoGOn = "AutoGOn";/* auto gravity */
		public const string BrakeUsed = "BrakeUsed";
		public const string DynBrakeOn = "DynBrakeOn";
		public const string RegenUsed = "RegenUsed";
		public const string CurrLimMode = "CurrLimMode";/* current limit contorl */
		public const string TorqCompMode = "TorqCompMode";/* torque comp. contorl */
		public const string AnomDtctOn = "AnomDtctOn";/* enable anomaly detection */
		public const string CurrCmdSrc = "CurrCmdSrc";
		public const string CurrCmdHTime = "CurrCmdHTime";
		public const string CurrRefMaster = "CurrRefMaster";/* current ref master (0 - PFB current/ 1 - user current) */
		public const string AInMode = "AInMode";
		public const string AInPort = "AInPort";
		public const string AutoExec = "AutoExec";
		public const string UProgErr = "UProgErr";
		public const string ProgStat = "ProgStat";
		public const string ProgError = "ProgError";
		public const string ProgReset = "ProgReset";
		public const string ProgHalt = "ProgHalt";
		public const string ProgHaltAll = "ProgHaltAll";
		public const string ProgStatAll = "ProgStatAll";

		public const int MaxAutoDataRecFiles = 1000;

		// Controller MotorType values
		public const int Motor_Sim = 0;
		/// <summary>
		/// Values 2 and 5 have no constant here, and IsBrushlessMotor and IsStepperMotor below
		/// accept codes (7 and 8) that these constants do not name.
		/// </summary>
		public const int Motor_VoiceCoil = 1;
		public const int Motor_LinearDC_BL = 3;
		public const int Motor_Rotary = 4;
		public const int Motor_StepperOL = 6;

		/// <summary>
		/// Currents are sent to the controller with three decimals (mA resolution).
		/// </summary>
		public static double FloatCurrVal(double current) => Math.Round(current, 3);

		/// <summary>
		/// Codes 1 to 4 get labels; any other value, including 0, shows its number, e.g. 7 gives
		/// "Unknown (7)".
		/// </summary>
		public static string OperationModeToString(int mode)
		{
			switch (mode)
			{
				case 1: return "Current control";
				case 2: return "Velocity control";
				case 3: return "Position control";
				case 4: return "Force control";
				default: return "Unknown (" + mode + ")";
			}
		}

		/// <summary>
		/// A DInMode/AInMode word holds the function in its low 16 bits and the axes mask in its high
		/// 16 bits.
		/// </summary>
		public static void ParseADInMode(int word, ref ushort mode, ref ushort axisMask)
		{
			// Example: word 0x00030005 gives mode 5 and axisMask 3 (bits 0 and 1 set); masking
			// after the shift keeps a negative word's sign bits out of axisMask.
			mode = (ushort)(word & 0xFFFF);
			axisMask = (ushort)((word >> 16) & 0xFFFF);
		}

		/// <summary>
		/// Inverse of ParseADInMode: PackADInMode(5, 3) is 0x00030005. An axisMask with bit 15 set
		/// makes the int negative, and ParseADInMode still recovers the same mode and mask from it.
		/// </summary>
		public static int PackADInMode(ushort mode, ushort axisMask) => mode | (axisMask << 16);

		/// <summary>
		/// Invariant culture keeps the month name in English whatever the PC's locale; the format
		/// is day, full month name, year, then 24-hour time.
		/// </summary>
		public static string ToDisplayDT(this DateTime dt)
		{
			return dt.ToString("dd MMMM yyyy, HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// Uses no colons or slashes, so the text is valid in file names, and runs from year down
		/// to seconds, so names sort chronologically as plain text.
		/// </summary>
		public static string ToFileNameDT(this DateTime dt)
		{
			return dt.ToString("yyyy_MM_dd_HH-mm-ss", System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// True only for S_P_CAT products on an axis letter after 'B' (C, D and so on); axis must
		/// be non-empty or axis[0] throws.
		/// </summary>
		public static bool IsPD_Warning(string axis) => IdentityContainer.ProductType == EProductType.S_P_CAT && axis[0] > 'B';
		public static bool IsBrushlessMotor(int motorType) => motorType == 3 || motorType == 4;// defines MOT_BASE_BL and MOT_BASE_BL_NEG
		public static bool IsStepperMotor(int motorType) => motorType == 6 ||  motorType == 7 || motorType == 8; // defines MOT_BASE_STEP, MOT_BASE_STEP_MINAB and MOT_BASE_STEP_MINPD
		public static bool IsAbsEnc(int encType) => encType == 2 || encType == 3 || encType == 6; // 2: ENC_BASE_ABS: Absolute Encoder, 3: ENC_BASE_MPA: Anorad Magnetic, 6: ENC_BASE_SPI_RLS: RLS MagAlpha
		public static bool IsPD_Amplifier(int ampType) => ampType == 3 || ampType == 6; // 3: AMP_P, 6: AMP_PD

		public static bool IsMultiGantrySupported => IdentityContainer.IsCiMaster && IdentityContainer.MultipleGantry_Supported;

		/// <summary>
		/// Accepts letters, digits, white space and underscore, with Char checks covering Unicode
		/// letters and digits; null or empty returns false, e.g. "Axis_1 B" passes and "A-1" fails.
		/// </summary>
		public static bool IsStringAlphaNumeric(string s)
		{
			if (String.IsNullOrEmpty(s))
				return false;

			foreach (var c in s)
			{
				if (!Char.IsLetterOrDigit(c) && !Char.IsWhiteSpace(c) && c != '_')
					return false;
			}
			return true;
		}

	}

	/// <summary>
	/// Builds the lock-source choice lists for a controller and for a master, where each item's
	/// list position is the code the controller uses, and converts between milliseconds and
	/// samples.
	/// </summary>
	public static class GetLockSource
	{
		/// <summary>
		/// The controller threshold is an int array passed to
		/// IdentityContainer.IsFPGAVersionEqualOrGreater, while the master threshold is a
		/// System.Version compared with &gt;=.
		/// </summary>
		private static readonly int[] _NewControllerFPGAVer = { 2, 3, 0 };
		private static readonly Version _NewMasterFPGAVer = new Version(4, 0, 0);

		/// <summary>
		/// Example: 25 ms at 10000 samples per second gives 250; 1 ms at 2500 gives 2.5, which
		/// rounds to 2.
		/// </summary>
		public static int MsecToSamples(this int msec, int samplingRate)
		{
			// the rounding function behavior is to round even integers: e.g. 2.5 => 2, 3.5 => 4
			return (int)Math.Round(msec / 1000.0 * samplingRate);
		}
		/// <summary>
		/// Example: 3 samples at 2000 per second is 1.5 ms, rounding to 2; 5 samples is 2.5 ms,
		/// which also rounds to 2.
		/// </summary>
		public static int SamplesToMsec(this int samples, int samplingRate)
		{
			// the rounding function behavior is to round even integers: e.g. 2.5 => 2, 3.5 => 4
			return (int)Math.Round(samples / (double)samplingRate * 1000);
		}

		/// <summary>
		/// Example trace with 4 axes and 10 discrete inputs: positions 0 to 10 are discrete inputs,
		/// 11 to 28 are 18 hidden placeholders, and 29 to 32 are axes D, C, B, A, so position and
		/// code match across 33 items.
		/// </summary>
		public static List<ComboBoxItem> GetControllerItemsNoUnknown(out bool needAddOptTxt)
		{
			needAddOptTxt = false;
			var numOfAxis = IdentityContainer.NumOfServoAxes;
			var items = new List<ComboBoxItem>();
			for (int index = 0; index < numOfAxis; index++)
			{
				// Each Insert(0, ...) pushes the earlier items back, so the list ends in reverse
				// insertion order; the axes, added A first, end up last with A at code 32.
				items.Insert(0, new ComboBoxItem { Content = string.Format("{0} - {1} axis index", 32 - index, (char)('A' + index)) });
			}

			// MnemonicToData is indexed with the upper-case mnemonic, and MaxArrayIndex gives the
			// number of discrete inputs.
			var din = MessagesContainer.MnemonicToData["DInMode".ToUpper()];

			var numOfDin = din.MaxArrayIndex;

			// Discrete inputs and axes share codes 1 to 32, so the input count is clamped to what
			// the axes leave free and the gap between them is counted.
			if (numOfDin + numOfAxis > 32)
				numOfDin = 32 - numOfAxis;
			var extrasNum = 32 - numOfDin - numOfAxis;
			for (int extra = 0; extra < extrasNum; extra++)
			{
				// Collapsed placeholders keep every later item at the position equal to its code,
				// and GetFormattedItems leaves them out of the text.
				items.Insert(0, new ComboBoxItem { Visibility = System.Windows.Visibility.Collapsed });
			}

			for (int dInIdx = numOfDin; dInIdx > 0; dInIdx--)
			{
				items.Insert(0, new ComboBoxItem { Content = string.Format("{0} - Discrete input {0}", dInIdx) });
			}

			// Inserted last so it lands at position 0; codes 0 and 1 both name discrete input 1.
			items.Insert(0, new ComboBoxItem { Content = "0 - Discrete input 1" });

			if (IdentityContainer.ProductType == EProductType.P)
			{
				// Sources above 32 are listed only for EProductType.P and only when the FPGA meets
				// _NewControllerFPGAVer; with an older FPGA, needAddOptTxt is set instead and the
				// list stops at 32.
				var newMaxSrc = MessagesContainer.GetDataFromMnemonic("LockSrc").MaxValue;
				if (newMaxSrc > 32)
				{
					if (IdentityContainer.IsFPGAVersionEqualOrGreater(_NewControllerFPGAVer))
					{
						for (int extra = 1; extra <= newMaxSrc - 32; extra++)
						{
							// Codes from 33 continue the input numbering after numOfDin, e.g. with
							// numOfDin 10 and a LockSrc maximum of 34, codes 33 and 34 are inputs
							// 11 and 12.
							items.Add(new ComboBoxItem { Content = string.Format("{0} - Discrete input {1}", 32 + extra, numOfDin + extra) });
						}
					}
					else
					{
						needAddOptTxt = true;
					}
				}
			}

			return items;
		}

		/// <summary>
		/// srcOff shifts only the input numbers in the labels, not the codes: with an FPGA at or
		/// above _NewMasterFPGAVer, code 0 reads "Input 3" and code 14 "Input 16". An older version
		/// leaves the offset at 0 and sets needAddOptTxt, and a null version does neither.
		/// </summary>
		public static List<ComboBoxItem> GetMasterItemsNoUnknown(Version aga155_fpgaVer, out bool needAddOptTxt)
		{
			needAddOptTxt = false;
			int srcOff = 0;
			if (aga155_fpgaVer != null)
			{
				if (aga155_fpgaVer >= _NewMasterFPGAVer)
				{
					srcOff = 2;
				}
				else
				{
					needAddOptTxt = true;
				}
			}

			var items = new List<ComboBoxItem>
			{
				new ComboBoxItem
				{
					Content = string.Format("0 - Input {0}", 1 + srcOff),
				}
			};

			// Codes 1 to 14 carry the same offset, and codes 15 and 16 follow as the two index
			// signals.
			for (int inIdx = 1; inIdx <= 14; inIdx++)
			{
				items.Add(new ComboBoxItem
				{
					Content = string.Format("{0} - Input {1}", inIdx, inIdx + srcOff),
				});
			}

			items.Add(new ComboBoxItem { Content = "15 - Auxiliary Index" });
			items.Add(new ComboBoxItem { Content = "16 - Main Index" });

			// Codes 17 to 20 are offered only when GetDataFromMnemonic finds CiMuxDir, so the
			// master list has either 17 or 21 items.
			if (MessagesContainer.GetDataFromMnemonic("CiMuxDir") != null)
			{
				items.Add(new ComboBoxItem { Content = "17 - Event 1" });
				items.Add(new ComboBoxItem { Content = "18 - Event 2" });
				items.Add(new ComboBoxItem { Content = "19 - Event 3" });
				items.Add(new ComboBoxItem { Content = "20 - Ci Remote Signal" });
			}

			return items;
		}

		/// <summary>
		/// Collapsed placeholders are skipped and the remaining labels joined with newlines;
		/// non-string Content yields null, and an empty visible list makes Aggregate throw
		/// InvalidOperationException, since no seed is given.
		/// </summary>
		public static string GetFormattedItems(List<ComboBoxItem> items)
		{
			return items
				.Where(d => d.Visibility == System.Windows.Visibility.Visible)
				.Select(d => d.Content as string)
				.Aggregate((c, n) => c = $"{c}\n{n}");
		}
	}

	/// <summary>
	/// Lets SplitMessage and RemoveArrayIndex be called on a MnemonicHelper instance and on the
	/// message itself as well as statically, and EqualsOIC / StartsWithOIC on a string.
	/// </summary>
	public static class MnemonicHelperExtensions
	{
		/// <summary>
		/// The helper instance is not used; both forms call the static method.
		/// </summary>
		public static bool SplitMessage(this MnemonicHelper helper, string message, out string axis, out string mnemonic, out int arrIdx)
			=> MnemonicHelper.SplitMessage(message, out axis, out mnemonic, out arrIdx);

		public static bool SplitMessage(this string message, out string axis, out string mnemonic, out int arrIdx)
			=> MnemonicHelper.SplitMessage(message, out axis, out mnemonic, out arrIdx);

		public static string RemoveArrayIndex(this MnemonicHelper helper, string message) => MnemonicHelper.RemoveArrayIndex(message);

		public static string RemoveArrayIndex(this string message) => MnemonicHelper.RemoveArrayIndex(message);

		public static bool EqualsOIC(this string a, string b) => MnemonicHelper.EqualsOIC(a, b);

		public static bool StartsWithOIC(this string s, string prefix) => MnemonicHelper.StartsWithOIC(s, prefix);

		public static int ArrayIndex(this string message) => MnemonicHelper.ArrayIndex(message);
	}

	/// <summary>
	/// Parses controller messages such as "APosRef[2]=5": the first character is the axis, then the
	/// mnemonic, an optional 1-based [index] and an '=' or ',' before a value.
	/// </summary>
	public class MnemonicHelper
	{
		/// <summary>
		/// Drops the axis character first, e.g. "APosRef[2]=5" gives "PosRef" and "AMotorOn" gives
		/// "MotorOn"; a one-character message gives "".
		/// </summary>
		public string GetMnemonic(string message)
		{
			if (string.IsNullOrEmpty(message))
				return "";

			var msg = message.Substring(1);
			var end = IndexOfMnemonicEnd(msg);
			// Not greater than zero means there is no terminator, so the whole rest is the
			// mnemonic.
			if(end <= 0)
			{
				return msg;
			}

			return msg.Substring(0, end);
		}

		public string GetUpperMnemonic(string message)
		{
			return GetMnemonic(message).ToUpper();
		}

		/// <summary>
		/// Returns whichever comes first of '[' and the assignment mark, or -1 if neither exists;
		/// e.g. "Gain=Arr[2]" gives 4, not the bracket at 8.
		/// </summary>
		public int IndexOfMnemonicEnd(string message)
		{
			var bracketIdx = message.IndexOf('[');
			var eqIdx = IndexOfAssignment(message);
			if (bracketIdx < 0 || (eqIdx >= 0 && eqIdx < bracketIdx))
			{
				bracketIdx = eqIdx;
			}

			return bracketIdx; 
		}
		/// <summary>
		/// Once an '=' exists, commas are not considered, so "Pos,1=2" gives 5.
		/// </summary>
		public int IndexOfAssignment(string message)
		{
			var eqIdx = message.IndexOf('=');
			if(eqIdx < 0)
			{
				// not assignment command, check for polar message
				eqIdx = message.IndexOf(',');
			}
			return eqIdx;
		}

		/// <summary>
		/// Returns -1 both when there is no bracket and when the bracket content is not a positive
		/// integer.
		/// </summary>
		public int GetArrayIndex(string message)
		{
			int arrIdx;
			string mnm;
			if(!SeparateArrayIndex(message, out mnm, out arrIdx))
			{
				return -1;
			}
			return arrIdx;
		}

		/// <summary>
		/// No '[' returns true with index -1 and the message unchanged. Missing ']', empty brackets
		/// or ']' before '[' return false. "Vel[3]" gives "Vel" and 3; "Vel[0]" sets mnemonic to
		/// "Vel" but returns false, since indices must be above zero.
		/// </summary>
		public bool SeparateArrayIndex(string message, out string mnemonic, out int index)
		{
			index = -1;
			mnemonic = message;
			var bracketOpenIdx = message.IndexOf('[');
			if (bracketOpenIdx < 0)
				return true;

			var bracketCloseIdx = message.IndexOf(']');
			if (bracketCloseIdx < 0 || bracketCloseIdx <= bracketOpenIdx + 1)
				return false;

			mnemonic = message.Substring(0, bracketOpenIdx);
			return int.TryParse(message.Substring(bracketOpenIdx + 1, bracketCloseIdx - bracketOpenIdx - 1), out index) && index > 0;
		}

		/// <summary>
		/// Cuts at the first '[' and drops everything after it, including any value, so "Vel[2]=5"
		/// gives "Vel"; a bracket at position 0 leaves the message unchanged.
		/// </summary>
		public static string RemoveArrayIndex(string message)
		{
			var bracketOpenIdx = message.IndexOf('[');
			if (bracketOpenIdx <= 0)
				return message;

			return message.Substring(0, bracketOpenIdx);
		}

		/// <summary>
		/// The out values are set first, so a message shorter than two characters returns false
		/// with "A", "NA" and -1. "BAcc[2]" gives axis "B", mnemonic "Acc" and index 2; a value
		/// part is not removed, so "BAcc=5" yields mnemonic "Acc=5".
		/// </summary>
		public static bool SplitMessage(string message, out string axis, out string mnemonic, out int arrIdx)
		{
			axis = "A";
			mnemonic = "NA";
			arrIdx = -1;

			if (message.Length < 2)
			{
				return false;
			}

			axis = message[0].ToString();

			return new MnemonicHelper().SeparateArrayIndex(message.Substring(1), out mnemonic, out arrIdx);
		}

		public static string Mnemonic(string message) => new MnemonicHelper().GetMnemonic(message);

		public static int ArrayIndex(string message) => new MnemonicHelper().GetArrayIndex(message);

		/// <summary>
		/// Looks only for '=', unlike IndexOfAssignment, which falls back to ','.
		/// </summary>
		public static int IndexOfEquality(string message) => message.IndexOf('=');

		/// <summary>
		/// Ordinal, ignoring case: mnemonics, file names and extensions compare this way.
		/// </summary>
		public static bool EqualsOIC(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

		/// <summary>
		/// EqualsOIC treats two nulls as equal, while StartsWithOIC returns false when either
		/// argument is null.
		/// </summary>
		public static bool StartsWithOIC(string s, string prefix) => s != null && prefix != null && s.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);

	}
}

namespace GeneralServices
{
	public static class MotionIds
	{
		/// <summary>
		/// Controller MotionMode values.
		/// </summary>
		public enum EMotionMode
		{
			/// <summary>
			/// The number is the controller's MotionMode code, so it must stay as it is.
			/// </summary>
			BufferedMotion = 18,
		}
	}
}
