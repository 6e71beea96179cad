/*
 * Polls a controller for status values on a timer and writes the replies into bound WPF text boxes
 * and LED lists. Connect splits the given commands into supported and unsupported lists and starts
 * a cycle. StateMachineHandler then walks Start, CommandList (one message at a time through the
 * send wrapper, or all at once through the bulk sender), the status-register, general and digital
 * I/O LED handlers, and finally TimerWait. Each reply event and each handler's OnDone calls
 * StateMachineHandler again, so a step begins only after the previous one reports back. The
 * one-shot timer is started at the beginning of each cycle, and it starts the next cycle only once
 * TimerWait has been reached. Disconnect, or the services clearing the connection state, stops the
 * cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Timers;
using System.Windows.Threading;

using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using PCSuiteControls;
using PCSuiteCommons;
using StatusesLib.Messages;

namespace StatusesLib
{
	public class StatusHandler
	{
		/// <summary>
		/// Written into a status box instead of a value when HandleStatusReply finds the axis port
		/// disconnected and the argument is read-only and axis-related.
		/// </summary>
		public const string DiscCiStatusText = "###";
		public const string StatusesStr = "Status Handler";

		/// <summary>
		/// None means stopped and TimerWait means the cycle has ended. Every other state is set
		/// just before the step whose completion calls StateMachineHandler again.
		/// </summary>
		private enum StatusHandlerStates {None, Start, CommandList, Leds_StatReg, Leds_General, Leds_DigitalIO, TimerWait}

		/// <summary>
		/// Filled from replies in HandleStatusReply before display, and read by MessageHandler when
		/// it builds the text for a value.
		/// </summary>
		private readonly ServiceData _ServiceData = new ServiceData();
		private readonly List<MsgToControlArgs> _Commands = new List<MsgToControlArgs>();
		/// <summary>
		/// Kept so that Clear can reset these controls too. HandleStatusReply also moves commands
		/// here when their error is suppressed.
		/// </summary>
		private readonly List<MsgToControlArgs> _UnsupportedCommands = new List<MsgToControlArgs>();
		/// <summary>
		/// Snapshot of the commands sent in the last bulk request, so that reply i maps to entry i.
		/// </summary>
		private List<MsgToControlArgs> _BulkCommands;
		private readonly BulkSender _BulkSender = new BulkSender(false);
		private readonly APISendWrapper _CommandsListSOM = new APISendWrapper(false);
		private bool _IsBulk; //=false
		/// <summary>
		/// Index into _Commands of the single message in flight. GotBulkReply sets it to Count to
		/// end the list walk.
		/// </summary>
		private int _CommandIdx; //=0
		private StatusHandlerStates _State = StatusHandlerStates.None;

		/// <summary>
		/// Starts true, so the first notification fires only if refreshing turns out to be
		/// disabled.
		/// </summary>
		private bool _IsEnabled = true;
		/// <summary>
		/// One-shot timer; its interval is overwritten from settings at the start of each cycle.
		/// </summary>
		private readonly Timer _Timer = new Timer(1000) { AutoReset = false };
		private bool _IsConnected; //=false
		public Action<bool> StatusRefreshEnableChanged { get; set; }
		public Action CommandsCycleEnded { get; set; }
		private readonly string _UpdateRateKey;
		/// <summary>
		/// Holds the key's default period in seconds, for example 0.5 for StatusTools, used when
		/// the setting is missing.
		/// </summary>
		private readonly double _UpdateRateMs;

		private readonly StatRegLedsHandler _StatRegLedsHandler = new StatRegLedsHandler();
		private readonly List<GeneralLed> _StatRegLeds;
		private readonly GeneralLedsHandler _GeneralLedsHandler = new GeneralLedsHandler();
		private readonly List<GeneralLed> _GeneralLeds;
		private readonly DigitalIOLedsHandler _DigitalIOLedsHandler = new DigitalIOLedsHandler();
		private readonly List<Led> _DigitalIOLeds;

		private readonly MessageHandler _MessageHandler = new MessageHandler();

		public int AutoGModeType { set { _ServiceData.AutoGModeType = value; } }

		public MotionReasonTexts.MotionEndedType MotionEndedType { set => _ServiceData.MotionEndedType = value; }

		private readonly MnemonicHelper _MH = new MnemonicHelper();
		private string _Axis;
		/// <summary>
		/// Propagates the axis to all three LED handlers. During CommandList it rewinds the index
		/// to 0, so the pending reply is attributed to the first command and sending resumes from
		/// the second with the new axis.
		/// </summary>
		public string Axis
		{
			get => _Axis;
			set 
			{
				_Axis = value;
				_StatRegLedsHandler.Axis = value;
				_GeneralLedsHandler.Axis = value;
				_DigitalIOLedsHandler.Axis = value;
				if (_State == StatusHandlerStates.CommandList) {_CommandIdx = 0;}
			}
		}
		public StatusHandler(string updateRateKey) : this(updateRateKey, null, null) { }
		/// <summary>
		/// digitalIOLeds show the bits of DInPort, refreshed after the general leds in each cycle.
		/// </summary>
		public StatusHandler(string updateRateKey, List<GeneralLed> statRegLeds, List<GeneralLed> generalLeds, List<Led> digitalIOLeds = null)
		{
			_DigitalIOLeds = digitalIOLeds;
			_UpdateRateKey = updateRateKey;
			_UpdateRateMs = StatusUpdateRate.GetRefreshRateByKey(updateRateKey);

			_StatRegLeds = statRegLeds;
			_GeneralLeds = generalLeds;

			// Clearing the connection state stops polling but leaves the displayed values in
			// place.
			Services.OnClearConnectionState += () => Disconnect(false);
			_CommandsListSOM.ServiceEndedEvent += GotCommandsListReply;

			_BulkSender.OnDone += GotBulkReply;
			_GeneralLedsHandler.OnDone += StateMachineHandler;
			_StatRegLedsHandler.OnDone += StateMachineHandler;
			_DigitalIOLedsHandler.OnDone += StateMachineHandler;

			_Timer.Elapsed += TimerCallback;
		}

		public void Connect(string axis, List<MsgToControlArgs> commands)
		{
			// Does nothing when already connected or when the communication layer is offline.
			if (_IsConnected || !CommAPIWrapper.Instance.IsConnected) {return;}

			Axis = axis;
			_IsBulk = false;
			_ServiceData.Clear();

			_UnsupportedCommands.Clear();
			_Commands.Clear();

			foreach (var cmd in commands) {AddToMessagesListIfValid(cmd);}

			_ServiceData.InsertServiceMessagesIfNeed(_Commands);

			// Set before starting the cycle, because StateMachineHandler exits at once while not
			// connected.
			_IsConnected = true;
			StartCycleIfPeriodNotZero();
		}

		public void Disconnect(bool isClear = true)
		{
			// Callbacks that arrive later reach StateMachineHandler, see _IsConnected false, stop
			// the timer and reset the state to None.
			_IsConnected = false;
			_Timer.Stop();
			_GeneralLedsHandler.Stop();
			_State = StatusHandlerStates.None;
			if (isClear) {Clear();}
		}

		/// <summary>
		/// Returns true for the listed controller error codes. HandleStatusReply then marks the
		/// control unsupported and drops it from polling instead of showing a dialog.
		/// </summary>
		public static bool SuppressError(string msg)
		{
			int errCode = ControllerErrorInterpreter.Instance.GetErrorCodeFromErrorString(msg);
			switch (errCode)
			{
				case 2:
				case 6:
				case 7:
				case 10:
				case 13:
				case 14:
				case 20:
				case 24:
				case 25:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Rejects a message if its mnemonic is unknown, or it is a command other than the
		/// ProgExpDepth/ProgCallDepth/ProgStat prefixes, or its index fails to parse, or it has an
		/// index above 0 on a non-array or beyond MaxArrayIndex (for example, index 5 with a
		/// maximum of 4), or it contains an assignment and is not ProgArg.
		/// </summary>
		private void AddToMessagesListIfValid(MsgToControlArgs args)
		{
			args.IsStatus = true;

			bool isIdxOk = _MH.SeparateArrayIndex(args.Message, out string mnemonic, out int arrayIdx);

			MessageData msgData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(mnemonic);

			if (msgData == null ||
				(msgData.IsCommand &&
				 !mnemonic.StartsWith("ProgExpDepth", StringComparison.InvariantCultureIgnoreCase) &&
				 !mnemonic.StartsWith("ProgCallDepth", StringComparison.InvariantCultureIgnoreCase) &&
				 !mnemonic.StartsWith("ProgStat", StringComparison.InvariantCultureIgnoreCase)) ||
				!isIdxOk ||
				(arrayIdx > 0 && (!msgData.IsArray || arrayIdx > msgData.MaxArrayIndex)) ||
				(_MH.IndexOfAssignment(args.Message) > 0 && !mnemonic.StartsWith("ProgArg", StringComparison.InvariantCultureIgnoreCase)))
			{
				HandleNotSupportedControl(args);
			}
			else
			{
				// Tag may hold the tooltip that HandleStatusReply saved before showing the
				// disconnected warning, so it is restored before the tooltip is set up again.
				var curTooltip = args.UiControl.Tag as string;
				if (curTooltip != null)
				{
					args.UiControl.ToolTip = curTooltip;
					args.UiControl.Tag = null;
				}
				Services.HandleControlTooltip(args.Message, args.UiControl, false, args.Axis, args.DontTouchTooltip);
				_Commands.Add(args);
			}
		}

		private void TimerCallback(object source, ElapsedEventArgs e)
		{
			_Timer?.Stop();
			// If the cycle has not yet reached TimerWait, the timer waits another full interval
			// rather than starting an overlapping cycle.
			if (_State == StatusHandlerStates.TimerWait) {StartCycleIfPeriodNotZero();}
			else {_Timer.Start();} // timer is still working, this shouldn't happen but just in case...
		}

		/// <summary>
		/// The settings period is in seconds, so 0.25 becomes a 250 ms interval. A period of 0
		/// marks refreshing disabled and re-checks the setting every second, so re-enabling it
		/// takes effect within about a second.
		/// </summary>
		private void StartCycleIfPeriodNotZero()
		{
			var periodSec = StatusUpdateRate.GetRefreshRateFromSettings(_UpdateRateKey, _UpdateRateMs);
			if (periodSec > 0)
			{
				NotifyUserEnabledChangedIfNeed(true);
				_Timer.Interval = periodSec * 1000;
				_State = StatusHandlerStates.Start;
				StateMachineHandler();
			}
			else
			{
				NotifyUserEnabledChangedIfNeed(false);
				_State = StatusHandlerStates.TimerWait;
				_Timer.Interval = 1000;
				_Timer.Start();
			}
		}

		private void NotifyUserEnabledChangedIfNeed(bool isNowEnabled)
		{
			if (_IsEnabled != isNowEnabled)
			{
				_IsEnabled = isNowEnabled;
				StatusRefreshEnableChanged?.Invoke(_IsEnabled);
			}
		}

		private void SendCommandList()
		{
			List<string> cmdArr;
			if (_IsBulk)
			{
				_BulkCommands = _Commands.Where(d=>!d.DontUpload).ToList();
				cmdArr = _BulkCommands.Select(d=>d.GetMessage(Axis, true)).ToList();
				_BulkSender.Send(cmdArr);
			}
			else
			{
				// A DontUpload entry is skipped by advancing the state machine directly, so runs
				// of such entries nest calls.
				if (_Commands[_CommandIdx].DontUpload) {StateMachineHandler();}
				else {_CommandsListSOM.SendMessageAsIs(_Commands[_CommandIdx].GetMessage(Axis, true));}
			}
		}

		private void GotCommandsListReply(object sender, SyvaZoEventArgs e)
		{
			// Reply handling is skipped once the index is past the end of the list, but the state
			// machine always advances.
			if (_CommandIdx < _Commands.Count) {HandleStatusReply(e, _Commands[_CommandIdx]);}

			StateMachineHandler();
		}

		/// <summary>
		/// Errors go to the dialog history, not a popup. On a length mismatch every reply is
		/// ignored, and an exception stops handling of the rest of the batch. Setting the index to
		/// Count (say 3) makes the CommandList check 3 &lt; 2 fail, which ends the command part of
		/// the cycle.
		/// </summary>
		private void GotBulkReply(List<SyvaZoEventArgs> results, string error)
		{
			if (_IsConnected)
			{
				if (!string.IsNullOrEmpty(error)) {ModalDialogHandler.Instance.AddToHistory(StatusesStr, "Bulk error: " + error);}
				else if (results.Count != _BulkCommands.Count) {ModalDialogHandler.Instance.AddToHistory(StatusesStr, "Bulk error: inconsistent reply length");}
				else
				{
					try
					{
						for (var i = 0; i < _BulkCommands.Count; i++) {HandleStatusReply(results[i], _BulkCommands[i]);}
					}
					catch {}
				}
			}

			_CommandIdx = _Commands.Count;
			StateMachineHandler();
			return;
		}

		private void HandleStatusReply(SyvaZoEventArgs e, MsgToControlArgs msgToCtrl)
		{
			if (e.IsError)
			{
				if (SuppressError(e.MsgReceived))
				{
					msgToCtrl.UiControl.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => 
					{ 
						HandleNotSupportedControl(msgToCtrl);
					}));
					// In single mode the index is decremented, so the next increment lands on the
					// entry that moved into the removed slot. For example, removing at 2 sets the
					// index to 1, and the next step sends the former entry 3.
					if (_Commands.Remove(msgToCtrl) && !_IsBulk) {_CommandIdx--;}
				}
				else {ModalDialogHandler.Instance.Show(StatusesStr, CommAPIWrapper.GetFormattedErrorText(e));}
				return;
			}

			// These controls receive the raw reply text and skip all formatting.
			if (msgToCtrl.SkipStatusHandling)
			{
				msgToCtrl.HandleUploadedMessage(e.MsgReceived);
				return;
			}

			var ctrl = msgToCtrl.UiControl;
			var textBox = ctrl as TextBox;
			// Only TextBox controls are updated; other control types are left unchanged.
			if (textBox == null) {return;}

			// Drops the leading axis character and uppercases the rest, so a sent "ACiStatus[6]"
			// becomes "CISTATUS[6]".
			var msgNoAxisUp = e.MsgSent.Substring(1).ToUpper();
			if (CommAPIWrapper.IdentityContainer.IsCiMaster && msgNoAxisUp != "CiStatus[1]".ToUpper() && msgNoAxisUp != "CiStatus[6]".ToUpper())
			{
				//is this axis port connected on the disc ci (also False for SA)
				if (!CiInfoHandler.Instance.IsPortConnected(e.MsgSent[0]))
				{
					MessageData msgData;
					try
					{
						//try to get argument mnemonic without any array index
						msgData = CommAPIWrapper.MessagesContainer.MnemonicToData[_MH.RemoveArrayIndex(msgNoAxisUp)];
					}
					catch {return;}

					// Only read-only, non-command, axis-related arguments not flagged IgnoreDiscCi
					// are masked. All others fall through to normal display.
					if (!msgToCtrl.IgnoreDiscCi && !msgData.IsCommand && msgData.ReadOnly && msgData.IsAxisRelated)
					{
						textBox.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
							{
								textBox.Text = DiscCiStatusText;
								// The original tooltip is saved only once, so later cycles do not
								// replace it with the warning text.
								if (textBox.Tag == null) {textBox.Tag = textBox.ToolTip?.ToString();}
								textBox.ToolTip = "Remote Central-i unit disconnected. Data is invalid.";
								textBox.Foreground = Commons.CLR_RedDark;
							}));
						return; //stop going further down to set CiOF-specific parameters etc...
					}
				}
				else
				{
					textBox.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
						{
							if (textBox.Tag != null)
							{
								textBox.ToolTip = textBox.Tag.ToString();
								textBox.Tag = null;
							}
						}));

				}
			}

			// A reply that is not an integer leaves value at 0.
			int.TryParse(e.MsgReceived, out var value);

			_ServiceData.SetServiceDataIfNeed(msgNoAxisUp, value);

			textBox.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
			{
				System.Windows.Media.Brush clr = Commons.CLR_Blue;

				string tooltip = textBox.ToolTip?.ToString();
				string valueDisplayStr;

				var usi = msgToCtrl.UserStatInst;
				var remoteInstructionsExists =  usi != null;

				if (remoteInstructionsExists)
				{
					// Example: value 10 with gain 0.5 and offset 1 gives 6, with no decimal part.
					// Format "X4" shows "0x0006", and an F format shows an integer. Value 7 gives
					// 4.5, shown with the digits after F, or 3 digits if that part does not parse.
					var calcedValue = value * usi.Gain + usi.Offset;
					var asHex = usi.Format.StartsWith("X");
					var noDecimalParts = Math.Abs(Math.Floor(calcedValue) - calcedValue) < double.Epsilon;

					if (asHex)
					{
						valueDisplayStr = noDecimalParts ? $"{"0x" + ((int)calcedValue).ToString(usi.Format)}" : "Non-integer!";
					}
					else //F0 F1 F2 F3...
					{
						if (noDecimalParts)
						{
							valueDisplayStr = $"{NumbersHelper.ToDisplayIntStr((int)calcedValue)}";
						}
						else
						{
							var noOfDecimalDigits = int.TryParse(usi.Format.TrimStart('F'), out var i) ? i : 3;
							var format = NumbersHelper.GetDoubleFormat(noOfDecimalDigits);

							valueDisplayStr = $"{NumbersHelper.ToDisplayDoubleStr(calcedValue, format)}";
						}
					}
				}
				else //normal arguments (commands have been filtered during check)
				{
					valueDisplayStr = _MessageHandler.HandleMessage(msgNoAxisUp, value, _ServiceData, ref clr, ref tooltip);
				}

				// Blanking Text first makes the next assignment an actual change of the dependency
				// property, even when the value repeats.
				if (remoteInstructionsExists && textBox.Text == valueDisplayStr) {textBox.Text = "";}
				textBox.Text = valueDisplayStr;
				textBox.Foreground = clr;
				textBox.ToolTip = tooltip;
			}));
		}

		private void HandleNotSupportedControl(MsgToControlArgs args)
		{
			_UnsupportedCommands.Add(args);
			args.SetControlUnsupported();
		}

		private void Clear()
		{
			foreach (var args in _Commands) {args.ClearControl();}
			foreach (var args in _UnsupportedCommands) {args.ClearControl();}
			if (_GeneralLeds != null) {foreach (var led in _GeneralLeds) {led.Clear();}}
			if (_StatRegLeds != null) {foreach (var led in _StatRegLeds) {led.Clear();}}
			// Digital I/O LEDs are plain Led objects, so they are reset by color instead of Clear.
			if (_DigitalIOLeds != null) {foreach (var led in _DigitalIOLeds) {led.LedColor = GeneralLed.InitialLedColor;}}
		}

		/// <summary>
		/// Each case starts one asynchronous step and returns. With 3 commands, the replies to
		/// indexes 0 and 1 advance the index, and the reply to 2 raises CommandsCycleEnded and
		/// starts the LEDs. An empty list goes straight to the LEDs. The timer is started here, so
		/// the period counts from the start of the cycle.
		/// </summary>
		private void StateMachineHandler()
		{
			if (!_IsConnected)
			{
				_Timer.Stop();
				_State = StatusHandlerStates.None;
				return;
			}

			switch (_State)
			{
				case StatusHandlerStates.Start:
					_Timer.Start();
					if (_Commands.Count > 0)
					{
						_State = StatusHandlerStates.CommandList;
						_CommandIdx = 0;
						SendCommandList();
					}
					else
					{
						_State = StatusHandlerStates.Leds_StatReg;
						_StatRegLedsHandler.Start(_StatRegLeds);
					}
					break;
				case StatusHandlerStates.CommandList:
					if (_CommandIdx < _Commands.Count - 1)
					{
						_CommandIdx++;
						SendCommandList();
					}
					else
					{
						CommandsCycleEnded?.Invoke();
						_State = StatusHandlerStates.Leds_StatReg;
						_StatRegLedsHandler.Start(_StatRegLeds);
					}
					break;
				case StatusHandlerStates.Leds_StatReg:
					_State = StatusHandlerStates.Leds_General;
					_GeneralLedsHandler.Start(_GeneralLeds);
					break;
				case StatusHandlerStates.Leds_General:
					_State = StatusHandlerStates.Leds_DigitalIO;
					_DigitalIOLedsHandler.Start(_DigitalIOLeds);
					break;
				case StatusHandlerStates.Leds_DigitalIO:
					_State = StatusHandlerStates.TimerWait;
					break;
			}
		}
	}
}
