/*
 * Shows live EtherCAT drive status. The constructor pairs ECATStats entries with TextBoxes, mostly
 * ones created in code and held in fields. Connect hands those pairs to the StatusHandler, and
 * Disconnect releases them. Each code-made box has a TextChanged handler that parses the new text
 * and renders a decoded view: a state name with tooltip, per-bit tables for the control and status
 * words, and error and drive-state texts. Operating-mode values go out through the two callbacks
 * and also select the bit descriptions. The reset button sends a drive reset command.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SyvaZo.Services.ParamInfo;
using GeneralComms;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using StatusesLib;

namespace MotionLib.EtherCAT
{
	public partial class Statuses
	{
		/// <summary>
		/// Connect and Disconnect both act on this one handler, so every Connect should be matched
		/// by a Disconnect.
		/// </summary>
		private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");
		private readonly List<MsgToControlArgs> _Statuses;
		private readonly APISendWrapper _ResetDrive = new APISendWrapper(true);
		internal const string ECATStats = "ECATStats";
		/// <summary>
		/// These boxes are created here rather than in XAML, and the shown code never puts them in
		/// the layout. They serve as value receivers whose TextChanged events drive the decoding
		/// methods below.
		/// </summary>
		private readonly TextBox _State = new TextBox();
		private readonly TextBox _Ctrlword = new TextBox();
		private readonly TextBox _Statword = new TextBox();
		private readonly TextBox _OperMode = new TextBox();
		private readonly TextBox _OperModeDisp = new TextBox();
		private readonly TextBox _ErrCode = new TextBox();
		private readonly TextBox _DriveState = new TextBox();
		/// <summary>
		/// Maps a state number to a short name and a tooltip text; StateChanged shows any number
		/// missing from these keys (1, 2, 3, 4, 8) as unknown.
		/// </summary>
		private readonly Dictionary<int, Tuple<string, string>> _StateToText = new Dictionary<int, Tuple<string, string>>
		{
			{ 1, new Tuple<string, string>("Init", "On the application layer, communication is not available. The master has access only to the ESC (EtherCAT slave controller) information registers") },
			{ 2, new Tuple<string, string>("Pre-Op", "On the application layer, SDO communication is available, but process data communication is not available. PRE-OP state is used by master for PDO mapping, distributed clock, and sync manager configuration") },
			{ 3, new Tuple<string, string>("Boot", "Boot mode is used for firmware updates (not available in AGD155‑EC)") },
			{ 4, new Tuple<string, string>("Safe-Op", "On the application layer, SDO communication and process data communication are available. In SAFE-OP state, the master evaluates inputs (TxPDO) from the drive, but does not update outputs (RxPDO). AGD155‑EC cannot be enabled and motion is not allowed in this state") },
			{ 8, new Tuple<string, string>("Op", "Process data inputs and outputs are valid. AGD155‑EC can be enabled and execute motion commands") }
		};

		public Action<int> OnOperModeChanged { get; set; }
		public Action<int> OnOperModeDispChanged { get; set; }
		/// <summary>
		/// Looked up by ErrCodeChanged; a code missing from this table is still shown in hex,
		/// marked as unknown.
		/// </summary>
		private readonly Dictionary<int, string > _ErrToText = new Dictionary<int, string> 
		{
			{0, "No error"},
			{0x2110, "Short circuit/earth leakage (input)"},
			{0x2120, "Earth leakage (input)"},
			{0x2121, "Earth leakage phase L1"},
			{0x2122, "Earth leakage phase L2"},
			{0x2123, "Earth leakage phase L3"},
			{0x2130, "Short circuit (input)"},
			{0x2131, "Short circuit phases L1-L2"},
			{0x2132, "Short circuit phases L2-L3"},
			{0x2133, "Short circuit phases L3-L1"},
			{0x2211, "Internal current no 1"},
			{0x2212, "Internal current no 2"},
			{0x2213, "Over-current in ramp function"},
			{0x2214, "Over-current in the sequence"},
			{0x2220, "Continuous over current (device internal)"},
			{0x2221, "Continuous over current no 1"},
			{0x2222, "Continuous over current no 2"},
			{0x2230, "Short circuit/earth leakage (device internal)"},
			{0x2240, "Earth leakage (device internal)"},
			{0x2250, "Short circuit (device internal)"},
			{0x2310, "Continuous over current"},
			{0x2311, "Continuous over current no 1"},
			{0x2312, "Continuous over current no 2"},
			{0x2320, "Short circuit/earth leakage (motor-side)"},
			{0x2330, "Earth leakage (motor-side)"},
			{0x2331, "Earth leakage phase U"},
			{0x2332, "Earth leakage phase V"},
			{0x2333, "Earth leakage phase W"},
			{0x2340, "Short circuit (motor-side)"},
			{0x2341, "Short circuit phases U-V"},
			{0x2342, "Short circuit phases V-W"},
			{0x2343, "Short circuit phases W-U"},
			{0x2350, "Load level fault (I2t, thermal state)"},
			{0x2351, "Load level warning (I2t, thermal state)"},
			{0x3110, "Mains over-voltage"},
			{0x3111, "Mains over-voltage phase L1"},
			{0x3112, "Mains over-voltage phase L2"},
			{0x3113, "Mains over-voltage phase L3"},
			{0x3120, "Mains under-voltage"},
			{0x3121, "Mains under-voltage phase L1"},
			{0x3122, "Mains under-voltage phase L2"},
			{0x3123, "Mains under-voltage phase L3"},
			{0x3130, "Phase failure"},
			{0x3131, "Phase failure L1"},
			{0x3132, "Phase failure L2"},
			{0x3133, "Phase failure L3"},
			{0x3134, "Phase sequence"},
			{0x3140, "Mains frequency"},
			{0x3141, "Mains frequency too great"},
			{0x3142, "Mains frequency too small"},
			{0x3210, "DC link over-voltage"},
			{0x3211, "Over-voltage no 1"},
			{0x3212, "Over voltage no 2"},
			{0x3220, "DC link under-voltage"},
			{0x3221, "Under-voltage no 1"},
			{0x3222, "Under-voltage no 2"},
			{0x3230, "Load error"},
			{0x3310, "Output over-voltage"},
			{0x3311, "Output over-voltage phase U"},
			{0x3312, "Output over-voltage phase V"},
			{0x3313, "Output over-voltage phase W"},
			{0x3320, "Armature circuit"},
			{0x3321, "Armature circuit interrupted"},
			{0x3330, "Field circuit error"},
			{0x3331, "Field circuit interrupted"},
			{0x4110, "Excess ambient temperature"},
			{0x4120, "Too low ambient temperature"},
			{0x4130, "Temperature supply air"},
			{0x4140, "Temperature air outlet"},
			{0x4210, "Excess temperature device"},
			{0x4220, "Too low temperature device"},
			{0x4300, "Temperature drive error"},
			{0x4310, "Excess temperature drive error"},
			{0x4320, "Too low temperature drive error"},
			{0x4400, "Temperature supply error"},
			{0x4410, "Excess temperature supply"},
			{0x4420, "Too low temperature supply"},
			{0x5100, "Supply error"},
			{0x5110, "Supply low voltage"},
			{0x5111, "U1 = supply +15V/-15V"},
			{0x5112, "U2 = supply +24 V"},
			{0x5113, "U3 = supply +5 V"},
			{0x5114, "U4 = manufacturer-specific error"},
			{0x5115, "U5 = manufacturer-specific error"},
			{0x5116, "U6 = manufacturer-specific error"},
			{0x5117, "U7 = manufacturer-specific error"},
			{0x5118, "U8 = manufacturer-specific error"},
			{0x5119, "U9 = manufacturer-specific error"},
			{0x5120, "Supply intermediate circuit"},
			{0x5210, "Measurement circuit"},
			{0x5220, "Computing circuit"},
			{0x5300, "Operating unit error"},
			{0x5400, "Power section error"},
			{0x5410, "Output stages error"},
			{0x5420, "Chopper error"},
			{0x5430, "Input stages error"},
			{0x5440, "Contacts error"},
			{0x5441, "Contact 1 = manufacturer-specific error"},
			{0x5442, "Contact 2 = manufacturer-specific error"},
			{0x5443, "Contact 3 = manufacturer-specific error"},
			{0x5444, "Contact 4 = manufacturer-specific error"},
			{0x5445, "Contact 5 = manufacturer-specific error"},
			{0x5450, "Fuses error"},
			{0x5451, "S1 = l1 error"},
			{0x5452, "S2 = l2 error"},
			{0x5453, "S3 = l3 error"},
			{0x5454, "S4 = manufacturer-specific error"},
			{0x5455, "S5 = manufacturer-specific error"},
			{0x5456, "S6 = manufacturer-specific error"},
			{0x5457, "S7 = manufacturer-specific error"},
			{0x5458, "S8 = manufacturer-specific error"},
			{0x5459, "S9 = manufacturer-specific error"},
			{0x5500, "Hardware memory error"},
			{0x5510, "RAM error"},
			{0x5520, "ROM/EPROM error"},
			{0x5530, "EEPROM error"},
			{0x6010, "Software reset (watchdog)"},
			{0x6310, "Loss of parameters"},
			{0x6320, "Parameter error"},
			{0x7100, "Power error"},
			{0x7110, "Brake chopper"},
			{0x7111, "Failure brake chopper"},
			{0x7112, "Over current brake chopper"},
			{0x7113, "Protective circuit brake chopper error"},
			{0x7120, "Motor error"},
			{0x7121, "Motor blocked error"},
			{0x7122, "Motor error or commutation malfunction"},
			{0x7123, "Motor tilted"},
			{0x7200, "Measurement circuit"},
			{0x7300, "Sensor error"},
			{0x7301, "Tacho fault"},
			{0x7302, "Tacho wrong polarity"},
			{0x7303, "Resolver 1 fault"},
			{0x7304, "Resolver 2 fault"},
			{0x7305, "Incremental sensor 1 fault"},
			{0x7306, "Incremental sensor 2 fault"},
			{0x7307, "Incremental sensor 3 fault"},
			{0x7310, "Speed error"},
			{0x7320, "Position error"},
			{0x7400, "Computation circuit"},
			{0x7500, "Communication error"},
			{0x7510, "Serial interface no  1 error"},
			{0x7520, "Serial interface no  2 error"},
			{0x7600, "Data storage (external) error"},
			{0x8300, "Torque control error"},
			{0x8311, "Excess torque error"},
			{0x8312, "Difficult start up error"},
			{0x8313, "Standstill torque error"},
			{0x8321, "Insufficient torque error"},
			{0x8331, "Torque fault"},
			{0x8400, "Velocity speed controller"},
			{0x8500, "Position controller"},
			{0x8600, "Positioning controller"},
			{0x8611, "Following error"},
			{0x8612, "Reference limit"},
			{0x8700, "Sync controller"},
			{0x8800, "Winding controller"},
			{0x8900, "Process data monitoring"},
			{0xF001, "Deceleration error"},
			{0xF002, "Sub-synchronous run error"},
			{0xF003, "Stroke operation error"}
		};

		public Statuses()
		{
			InitializeComponent();

			// Each index ties an ECATStats entry to the box that receives its value; index 19 must
			// match the index passed to TryResolveValue in DriveStateCodeChanged.
			_Statuses = new List<MsgToControlArgs>
			{
				new MsgToControlArgs(ECATStats + "[11]", _State),
				new MsgToControlArgs(ECATStats + "[16]", _OperMode),
				new MsgToControlArgs(ECATStats + "[17]", _OperModeDisp),
				new MsgToControlArgs(ECATStats + "[14]", _Ctrlword),
				new MsgToControlArgs(ECATStats + "[15]", _Statword),
				new MsgToControlArgs(ECATStats + "[18]", _ErrCode),
				new MsgToControlArgs(ECATStats + "[19]", _DriveState),
				new MsgToControlArgs(ECATStats + "[20]", TBOX_CycleTime)
			};
			_State.TextChanged += StateChanged;
			// The bit tables are rebuilt only when a word's text changes; a new operating mode
			// alone does not refresh their descriptions until the next word update.
			_Ctrlword.TextChanged += (s, e) => RefreshBitsDisplay(_Ctrlword.Text, WordDesc.CtrlwordDesc, IC_Ctrlword, DP_Ctrlword);
			_Statword.TextChanged += (s, e) => RefreshBitsDisplay(_Statword.Text, WordDesc.StatwordDesc, IC_Statword, DP_Statword);
			_ErrCode.TextChanged += ErrCodeChanged;
			_DriveState.TextChanged += DriveStateCodeChanged;
			// Text that does not parse is dropped silently, so the callbacks only ever receive
			// parsed integers.
			_OperMode.TextChanged += (s, e) =>
			{
				if (NumbersHelper.TryParseDisplayInt(_OperMode.Text, out var value))
				{
					OnOperModeChanged?.Invoke(value);
				}
			};
			_OperModeDisp.TextChanged += (s, e) =>
			{
				if (NumbersHelper.TryParseDisplayInt(_OperModeDisp.Text, out var value))
				{
					OnOperModeDispChanged?.Invoke(value);
				}
			};
		}

		public void Connect()
		{
			_StatusHandler.Connect("A", _Statuses);
		}
		public void Disconnect()
		{
			_StatusHandler.Disconnect(true);
		}

		/// <summary>
		/// Example: text "4" shows "4 - Safe-Op" with that entry's description in the tooltip. Text
		/// "5" shows "5 - unknown", and the null tooltip part interpolates as empty. Unparsable
		/// text clears the box, but the tooltip still names the source entry.
		/// </summary>
		private void StateChanged(object sender, TextChangedEventArgs e)
		{
			var text = "";
			string toolTip = null;
			if (NumbersHelper.TryParseDisplayInt(_State.Text, out var value))
			{
				if (_StateToText.ContainsKey(value))
				{
					var x = _StateToText[value];
					text = $"{value} - {x.Item1}";
					toolTip = x.Item2;
				}
				else
				{
					text = $"{value} - unknown";
				}
			}

			TBOX_State.Text = text;
			TBOX_State.ToolTip = $"{ECATStats}[11]; {toolTip}";
		}
		/// <summary>
		/// Builds 16 anonymous rows, one per bit, for the ItemsControl; the caller passes the
		/// description table that matches the word, and the DockPanel is hidden while the word
		/// cannot be parsed.
		/// </summary>
		void RefreshBitsDisplay(string wordText, List<WordDesc> descs, ItemsControl ic, DockPanel dpTexts)
		{
			if (!NumbersHelper.TryParseDisplayInt(wordText, out var word))
			{
				dpTexts.Visibility = Visibility.Collapsed;
				ic.ItemsSource = null;
				return;
			}

			// Control and status words are told apart by which ItemsControl was passed in, not by
			// the description list, so GetDesc picks its overrides from that.
			var isCtrlWord = ic == IC_Ctrlword;
			dpTexts.Visibility = Visibility.Visible;

			// The parse result is ignored; whatever value comes out selects the descriptions in
			// GetDesc, and only modes 1, 6 and 8 change any text.
			NumbersHelper.TryParseDisplayInt(_OperMode.Text, out var operModeVal);
			var texts = new List<object>();
			for (int i = 0; i < 16; i++)
			{
				// Only bits 0 to 15 are examined, so the mask stays positive and the > 0 test is
				// sound. Example: word 6 sets bits 1 and 2, so in the control table "ev" and "qs"
				// get colour 1 and every other row gets 0.
				var mask = 1 << i;
				var bitIsSet = (word & mask) > 0;
				// Both description tables hold exactly 16 entries, so indexing by bit number stays
				// in range.
				var desc = descs[i];
				texts.Add(
					new
					{
						Index = i,
						IsFirst = i == 0,
						Color = bitIsSet ? desc.BitColorKey : 0,
						Key = desc.BitKey,
						Val = desc.GetDesc(i, operModeVal, isCtrlWord)
					});
			}
			// Reversed so the rows run from bit 15 down to bit 0; after this, the IsFirst row is
			// the last item.
			texts.Reverse();
			ic.ItemsSource = texts;
		}
		/// <summary>
		/// Formats with uppercase hex and no padding. Example: 0x2350 shows "0x2350 - Load level
		/// fault (I2t, thermal state)", 0 shows "0x0 - No error", and 0x1234 shows "0x1234 -
		/// unknown error code".
		/// </summary>
		void ErrCodeChanged(object sender, TextChangedEventArgs e)
		{
			string txt;
			if (!NumbersHelper.TryParseDisplayInt(_ErrCode.Text, out var code))
				txt = $"Unresolved ({_ErrCode.Text})";
			else if (!_ErrToText.ContainsKey(code))
				txt = $"0x{code:X} - unknown error code";
			else
				txt = $"0x{code:X} - {_ErrToText[code]}";

			TBOX_Error.Text = txt;
		}
		/// <summary>
		/// Unlike error codes, drive-state text comes from ParametersInfoDB for entry 19 of
		/// ECATStats, the same entry bound to _DriveState.
		/// </summary>
		void DriveStateCodeChanged(object sender, TextChangedEventArgs e)
		{
			string txt;
			if (!NumbersHelper.TryParseDisplayInt(_DriveState.Text, out var code))
				txt = $"Unresolved ({_DriveState.Text})";			
			else				
				txt = $"0x{code:X} - " + ParametersInfoDB.Instance.TryResolveValue(ECATStats, 19, code).Get(false);
			

			TBOX_DriveState.Text = txt;
		}

		/// <summary>
		/// Sends the command through the wrapper created at construction; the shown code does not
		/// wait for or show any result.
		/// </summary>
		private void BTN_DriveSM_Reset_Click(object sender, RoutedEventArgs e)
		{
			_ResetDrive.SendMessage("A", "ECATDrvReset");
		}
	}

	/// <summary>
	/// Describes one bit of a 16-bit control or status word: a short key, a default text and a
	/// colour key. The private constructor means only the two static tables create instances, and
	/// each table's list index is the bit number.
	/// </summary>
	class WordDesc
	{
		public const string oms = "oms";
		public const string NA = "NA";

		/// <summary>
		/// Entries run from bit 0 to bit 15; "NA" marks bits whose meaning GetDesc may supply per
		/// operating mode.
		/// </summary>
		public static List<WordDesc> CtrlwordDesc { get; } = new List<WordDesc>
		{
			new WordDesc("so", "switch-on", 1),
			new WordDesc("ev", "enable voltage", 1),
			new WordDesc("qs", "quick stop (inverse)", 1),
			new WordDesc("eo", "enable operation", 1),
			new WordDesc("oms", NA, 1),
			new WordDesc("oms", NA, 1),
			new WordDesc("oms", NA, 1),
			new WordDesc("fr", "fault reset", 1),

			new WordDesc("h", "halt", 3),
			new WordDesc("oms", NA, 1),
			new WordDesc("r", "reserved", 1),
			new WordDesc("ms", "manufacturer-specific", 1),
			new WordDesc("ms", "manufacturer-specific", 1),
			new WordDesc("ms", "manufacturer-specific", 1),
			new WordDesc("ms", "manufacturer-specific", 1),
			new WordDesc("ms", "manufacturer-specific", 1)
		};

		public static List<WordDesc> StatwordDesc { get; } = new List<WordDesc>
		{
			new WordDesc("rtso", "ready to switch on", 1),
			new WordDesc("so", "switched on", 1),
			new WordDesc("oe", "operation enabled", 1),
			new WordDesc("f", "fault", 3),
			new WordDesc("ve", "voltage enabled", 1),
			new WordDesc("qs", "quick stop", 1),
			new WordDesc("sod", "switch on disabled", 1),
			new WordDesc("w", "warning", 2),

			new WordDesc("ms", "manufacturer-specific", 1),
			new WordDesc("rm", "remote", 1),
			new WordDesc("tr", "target reached", 1),
			new WordDesc("ila", "internal limit active", 2),
			new WordDesc("oms", NA, 1),
			new WordDesc("oms", NA, 1),
			new WordDesc("fe", "fatal error", 3),
			new WordDesc("ms", "manufacturer-specific", 1)
		};

		private WordDesc(string key, string desc, int bitColorKey)
		{
			BitKey = key;
			BitColorKey = bitColorKey;
			_Desc = desc;
		}

		public string BitKey { get; }
		public int BitColorKey { get; }
		private readonly string _Desc;

		/// <summary>
		/// Returns an override for some mode-dependent bits in operating modes 1, 6 and 8, and the
		/// table's default text otherwise. Example: mode 6, control bit 4 gives "Homing operation
		/// start"; mode 8 has no control-word overrides, so control bit 4 falls back to "NA". In
		/// mode 1, status bit 13 gives "Following error".
		/// </summary>
		public string GetDesc(int bitIndex, int operMode, bool isCtrl) 
		{
			switch (operMode)
			{
				case 1:
					if (isCtrl)
					{
						if (bitIndex == 4)
							return "New set-point";
						if (bitIndex == 5)
							return "Change set immediately";
						if (bitIndex == 6)
							return "abs (off) / rel (on)";
						if (bitIndex == 9)
							return "Change on set-point";
					}
					else
					{
						if (bitIndex == 12)
							return "Set-point acknowledge";
						if (bitIndex == 13)
							return "Following error";
					}
					break;
				case 6:
					if (isCtrl)
					{
						if (bitIndex == 4)
							return "Homing operation start";
						if (bitIndex == 5)
							return "reserved";
						if (bitIndex == 6)
							return "reserved";
						if (bitIndex == 9)
							return "Halt";
					}
					else
					{
						if (bitIndex == 12)
							return "Homing started";
						if (bitIndex == 13)
							return "Homing error";
					}
					break;
				case 8:
					if (!isCtrl)
					{
						if (bitIndex == 12)
							return "Drive follows the command value";
						if (bitIndex == 13)
							return "Following error";
					}
					break;
			}

			// Reached for any other operating mode, and for any bit the chosen mode does not
			// override.
			return _Desc;
		}
	}
}
