/******************************************************************************************************
 * @file           FloatingAlgsStats.xaml.cs
 *
 * @brief          Floating window to monitor key algorithms statuses.
 ******************************************************************************************************/

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using SyvaZo;
using static SyvaZo.CommAPIWrapper;
using SyvaZo.Services;
using ConfigurationLib.Discrete;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteCommons;
using PCSuiteControls;
using StatusesLib.Messages;
using Timer = System.Timers.Timer;

namespace PCSuite.FloatingTools
{
    public partial class FloatingAlgsStats : IFloatingWindow
	{
		/// <summary>
		/// Polls the controller for the selected axis and shows one row per algorithm parameter,
		/// each with a state string, a color and a button that writes a value to turn the feature
		/// off (or on). Connect builds the rows, binds them to IC_Statuses and starts a one-shot
		/// timer. Each Refresh sends one bulk read for the algorithm rows and one for every DInMode
		/// entry; only the DInMode callback restarts the timer, so polls never overlap. Replies are
		/// matched to rows by position in _AlgStats. Button clicks go through DisableCommand to
		/// SendDisableCommand, and closing the window hides it unless ForceClose ran first.
		/// </summary>
		public const string WindowStr = "FloatingAlgorithmsStatuses";
		public string WindowTitle => WindowStr;
		public bool NotForSingleAxis => false;
		public Action<string> RequestToolNavigation { get; set; }
		private string _Axis;
		/// <summary>
		/// Setting Axis also passes the new value to _FloatingAxis, which holds the axis that every
		/// read and write is sent to.
		/// </summary>
		public string Axis { get { return _Axis; }
			set
			{
				_Axis = value;
				_FloatingAxis.PCSuiteAxisChanged(value);
			} }
        private readonly FloatingAxis _FloatingAxis;
        /// <summary>
        /// Two separate bulk senders, so the algorithm reads and the DInMode reads each finish in
        /// their own callback.
        /// </summary>
        private readonly BulkSender _GetStatuses = new BulkSender {SuppressErrorMessage = true};
		private readonly BulkSender _GetDioStatus = new BulkSender {SuppressErrorMessage = true};
		/// <summary>
		/// AutoReset is false, so the timer fires once per Start; OnDioStatus restarts it after
		/// each full poll.
		/// </summary>
		private readonly Timer _Timer = new Timer(100) {AutoReset = false};
		/// <summary>
		/// _Disable writes new values; _GetValue reads the current value first for parameters where
		/// a single bit is changed.
		/// </summary>
		private readonly APISendWrapper _Disable = new APISendWrapper();
		private readonly APISendWrapper _GetValue = new APISendWrapper();

        /// <summary>
        /// The window stays disabled until Connect has built the rows.
        /// </summary>
        public FloatingAlgsStats()
		{
			InitializeComponent();
			IsEnabled = false;
			_FloatingAxis = new FloatingAxis(TB_AxisLetter, LBL_Axis, CBOX_Axis);

			// The on-top choice is read from settings (default false) and saved back in
			// ForceClose.
			CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingAlgorithmsStatuses_IsOnTop", false);
			Loaded += (s, e) => { WindowPositionHelper.RestoreWindowPosition(this, WindowStr); };
			Closing += FloatingWindow_OnClosing;

			// Elapsed comes from System.Timers.Timer, so Refresh runs on a thread-pool thread
			// rather than the UI thread.
			_Timer.Elapsed += (s, e) => Refresh();
			_GetStatuses.OnDone += OnGotStatuses;
			_GetDioStatus.OnDone += OnDioStatus;
			_Disable.ServiceEndedEvent += Disable_ServiceEndedEvent;
			_GetValue.ServiceEndedEvent += GetValue_ServiceEndedEvent;
		}

		#region Display strings

		/// <summary>
		/// Maps 1 to "Enabled" and 0 to "Disabled"; any other value, e.g. 5, gives "Unknown (5)".
		/// </summary>
		private static string Dz_Eo(int val)
		{
			switch (val)
			{
				case 1:  return "Enabled";
				case 0:  return AlgStat.DB;
				default: return $"Unknown ({val})";
			}
		}
		/// <summary>
		/// Any value other than disabledVal counts as enabled, e.g. 3 gives "Enabled" and 0 gives
		/// "Disabled".
		/// </summary>
		private static string Dz_Enz(int val, int disabledVal = 0)
		{
			return (val == disabledVal) ? AlgStat.DB : "Enabled";
		}

		/// <summary>
		/// For example val 6 (binary 110): bit 1 gives 6 &amp; 2 = 2, so true; bit 0 gives 6 &amp;
		/// 1 = 0, so false.
		/// </summary>
		private static bool IsBitOn(int val, int bit)
		{
			return (val & (1 << bit)) != 0;
		}

		#endregion

		#region Display colors

		/// <summary>
		/// Blue when the value equals the disabled value, dark red for anything else.
		/// </summary>
		private static SolidColorBrush Bz_Rnz(int val, int disabledVal = 0)
		{
			return (val == disabledVal) ? Commons.CLR_TextBlue : Commons.CLR_RedDark;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// The rows are rebuilt on every call. Their order in _AlgStats sets both the order of
		/// reads in Refresh and how OnGotStatuses matches replies to rows.
		/// </summary>
		public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
		{
			Title = "Floating Window – Algorithms Statuses" + connectionName;

			_AlgStats = new List<AlgStat>
			{
				new AlgStat(
					"Operation Mode",
					"Config/CFG",
					"Basic Configuration",
					new DisableCommand(this, new DisableInst("OperationMode")),
					val =>
					{
						switch (val)
						{
							case 4:  return "Force";
							case 3:  return "Position";
							case 2:  return "Velocity";
							case 1:  return "Current";
							default: return $"Unknown ({val})";
						}
					},
					val => Commons.CLR_TextBlue,
					$""
				),
			};
			// This row is added only when MessageHandler.NewComtAng is set, so the row count and
			// positions vary between connections.
			if (MessageHandler.NewComtAng)
			{
				_AlgStats.Add(new AlgStat(
					"Commutation overwrite\non homing/index",
					"None (use Terminal)",
					null,
					new DisableCommand(this, new DisableInst("HomeComtAngOn")),
					val => Dz_Eo(val),
					val => Bz_Rnz(val),
					$""
				));
			}
			_AlgStats.Add(new AlgStat(
					"User program",
					"Program/IDE+",
					"IDE+",
					new DisableCommand(this, new DisableInst("ProgStatAll")),
					val =>
					{
						// -1 is checked before the switch and shown as "None".
						if (val == -1)
						{
							return "None";
						}
						switch (val)
						{
							case 2:  return "Halted (ERR)";
							case 1:  return "Running";
							case 0:  return "Not running";
							default: return $"Unknown ({val})";
						}
					},
					val => Commons.CLR_TextBlue,
					$""
				));
			_AlgStats.Add(new AlgStat(
					"Error Mapping",
					"Feedback/ERR",
					"Feedback Error Mapping",
					new DisableCommand(this, new DisableInst("MapType")),
					val =>
					{
						switch (val)
						{
							case 3:  return "Enabled (3D)";
							case 2:  return "Enabled (2D)";
							case 1:  return "Enabled (1D)";
							case 0:  return AlgStat.DB;
							default: return $"Unknown ({val})";
						}
					},
					val => Commons.CLR_TextBlue,
					$""
				));
			// Any nonzero value shows as, for example, "Enabled - 3". Because that text contains
			// "Enabled", the Disable button appears, and clicking it writes ScheduleMode=0.
			_AlgStats.Add(new AlgStat(
				"Gain Scheduling",
				"Tune/PIV",
				"PIV",
				new DisableCommand(this, new DisableInst("ScheduleMode")),
				val => val == 0 ? "None" : $"{"Enabled"} - {val}",
				val => Commons.CLR_TextBlue,
				$""
			));
			_AlgStats.Add(new AlgStat(
					"Gantry",
					"Tune/GNTR",
					"Gantry",
					new DisableCommand(this, new DisableInst("GantryOn")),
					val => Dz_Eo(val),
					val => Bz_Rnz(val),
					$""
				));

			_AlgStats.Add(new AlgStat(
					"Gantry Dual Loop",
					"Tune/GNTR",
					"Gantry",
					new DisableCommand(this, new DisableInst("GantryDLoopOn")),
					val => Dz_Eo(val),
					val => Bz_Rnz(val),
					$""
				));
			_AlgStats.Add(new AlgStat(
					"UPM Disturbance Rejection",
					"Tune/UPM",
					"Melletra Ultra Precision Mode",
					new DisableCommand(this, new DisableInst("UPMDistOn")),
					val => Dz_Eo(val),
					val => Bz_Rnz(val),
					$""
				));
			_AlgStats.Add(new AlgStat(
					"UPM Constant Velocity",
					"Tune/UPM",
					"Melletra Ultra Precision Mode",
					new DisableCommand(this, new DisableInst("UPMVelOn")),
					val => Dz_Eo(val),
					val => Bz_Rnz(val),
					$""
				));
			_AlgStats.Add(new AlgStat(
					"UPM Repeated Motion",
					"Tune/UPM",
					"Melletra Ultra Precision Mode",
					new DisableCommand(this, new DisableInst("UPMRptOn")),
					val => Dz_Eo(val),
					val => Bz_Rnz(val),
					$""
				));
			_AlgStats.Add(new AlgStat(
					"Stall Detection",
					"Tune/STAL",
					"Stepper Open Loop Stall Detection",
					new DisableCommand(this, new DisableInst("StallCfg")),
					val =>
					{
						switch (val)
						{
							case 2:  return "Enabled - Alarm + Mot. Off";
							case 1:  return "Enabled - On Alarm";
							case 0:  return AlgStat.DB;
							default: return $"Unknown ({val})";
						}
					},
					val => Bz_Rnz(val),
					$""
				));
			_AlgStats.Add(new AlgStat(
					"Anomaly Detection",
					"Tune/ANOM",
					"Anomaly Detection",
					new DisableCommand(this, new DisableInst("AnomDtctOn")),
					val => Dz_Eo(val),
					val => Bz_Rnz(val),
					$""
				));
			_AlgStats.Add(new AlgStat(
					"Input Shaping",
					"Tune/SHAP",
					"Trajectory Shaping",
					new DisableCommand(this, new DisableInst("ShapingOn")),
					val => Dz_Eo(val),
					val => Bz_Rnz(val),
					$""
				));
			_AlgStats.Add(new AlgStat(
					"Accel/Decel. Shaping",
					"Tune/SHAP",
					"Trajectory Shaping",
					new DisableCommand(this, new DisableInst("AccShapeOn")),
					val => Dz_Eo(val),
					val => Bz_Rnz(val),
					$""
				));
			_AlgStats.Add(new AlgStat(
					"Profiler (Position) filter",
					"Tune/PIV",
					"PIV",
					new DisableCommand(this, new DisableInst("PosFiltOn[1]")),
					val => Dz_Eo(val),
					val => Bz_Rnz(val),
					$""
				));
			_AlgStats.Add(new AlgStat(
					"Spring Compensation",
					"Tune/SPNG",
					"Spring Compensation",
					new DisableCommand(this, new DisableInst("SpringOn")),
					val => Dz_Eo(val),
					val => Bz_Rnz(val),
					$""
				));

			_AlgStats.Add(new AlgStat(
					"Friction compensation",
					"Config/MORE",
					"Additional configurations",
					new DisableCommand(this, new DisableInst("FrictionComp")),
					val => Dz_Enz(val),
					val => Bz_Rnz(val),
					$""
				));
			_AlgStats.Add(new AlgStat(
					"User mode",
					"Config/MORE",
					"Additional configurations",
					new DisableCommand(this, new DisableInst("UserMode")),
					val => Dz_Enz(val),
					val => Bz_Rnz(val),
					$""
				));
			_AlgStats.Add(new AlgStat(
					"Automatic Gain",
					"Tune/INER",
					"Automatic Gain",
					new DisableCommand(this, new DisableInst("AutoGOn")),
					val => Dz_Enz(val),
					val => Bz_Rnz(val),
					$""
				));
			_AlgStats.Add(new AlgStat(
				"Dual loop",
				"Config/MORE",
				"Additional configurations",
				new DisableCommand(this, new DisableInst("DualLoopOn")),
				val => Dz_Eo(val),
				val => Bz_Rnz(val),
				$""
			));
			_AlgStats.Add(new AlgStat(
					"Static brake",
					"Config/CFG",
					"Basic Configuration",
					new DisableCommand(this, new DisableInst("BrakeUsed")),
					val => Dz_Eo(val),
					val => Bz_Rnz(val),
					$""
				));
			_AlgStats.Add(new AlgStat(
					"Dynamic  brake",
					"Config/CFG",
					"Basic Configuration",
					new DisableCommand(this, new DisableInst("DynBrakeOn")),
					val => Dz_Eo(val),
					val => Bz_Rnz(val),
					$""
				));
			_AlgStats.Add(new AlgStat(
					"Regeneration",
					"Config/CFG",
					"Basic Configuration",
					new DisableCommand(this, new DisableInst("RegenUsed")),
					val => Dz_Eo(val),
					val => Bz_Rnz(val),
					$""
				));
			_AlgStats.Add(new AlgStat(
					"Torque limitation",
					"Config/MORE",
					"Additional configurations",
					new DisableCommand(this, new DisableInst("CurrLimMode")),
					val => Dz_Enz(val),
					val => Bz_Rnz(val),
					$""
				));
			// This feature is off at -1, so both the displayed state and the written value use -1
			// instead of 0.
			_AlgStats.Add(new AlgStat(
					"Torque compensation",
					"Config/MORE",
					"Additional configurations",
					new DisableCommand(this, new DisableInst("TorqCompMode") {DisableVal = -1}),
					val => Dz_Enz(val, -1),
					val => Bz_Rnz(val, -1),
					$""
				));
			// ClickToDisable is false here. The button reads "Enable", appears only while the
			// state is "Disabled", and sets bit 0 instead of clearing it. The colors are reversed
			// compared with the two rows below.
			_AlgStats.Add(new AlgStat(
				"Enhanced speed range",
				"Config/MORE",
				"Additional configurations",
				new DisableCommand(this, new DisableInst("ControlMode", false) {DisableBit = 0}),
				val => IsBitOn(val, 0) ? "Enabled" : AlgStat.DB,
				val => IsBitOn(val, 0) ? Commons.CLR_TextBlue : Commons.CLR_RedDark,
				$"[bit_0]"
				));
			// Shown in red while bit 1 is set; the Disable button clears bit 1 through a read,
			// then a write of ControlMode.
			_AlgStats.Add(new AlgStat(
					"Avoid vector control",
					"Config/MORE",
					"Additional configurations",
					new DisableCommand(this, new DisableInst("ControlMode") {DisableBit = 1}),
					val => IsBitOn(val, 1) ? "Enabled" : AlgStat.DB,
					val => IsBitOn(val, 1) ? Commons.CLR_RedDark : Commons.CLR_TextBlue,
					$"[bit_1]"
				));
			_AlgStats.Add(new AlgStat(
					"Avoid current control",
					"Config/MORE",
					"Additional configurations",
					new DisableCommand(this, new DisableInst("ControlMode") {DisableBit = 2}),
					val => IsBitOn(val, 2) ? "Enabled" : AlgStat.DB,
					val => IsBitOn(val, 2) ? Commons.CLR_RedDark : Commons.CLR_TextBlue,
					$"[bit_2]"
				));
			// The discrete-input row has no DisableCmd. It is kept out of _AlgStats because
			// AlgMnemonic and Update in that list depend on one.
			_DioStatus = new AlgStat(
				"Discrete inputs func.",
				"Config/DIG",
				"Discrete I/Os Configuration",
				"DInMode (All axes)"
			);

			// Display list is the algorithm rows followed by the discrete-input row last.
			var bl = new List<AlgStat>(_AlgStats) {_DioStatus};
			IC_Statuses.ItemsSource = new BindingList<AlgStat>(bl);

			// _IsConnected must be true before the timer starts, or the first Refresh returns at
			// once.
			_IsConnected = true;
			_FloatingAxis.Connect(axis);
			_Timer.Start();
			IsEnabled = true;
		}

		/// <summary>
		/// Clearing _IsConnected makes any reply still in flight return early. _AlgStats is null
		/// before the first Connect, so an empty list stands in for it.
		/// </summary>
		public void Disconnect()
		{
			_Timer.Stop();
			_IsConnected = false;
			_FloatingAxis.Clear();

			foreach (AlgStat alg in _AlgStats ?? new List<AlgStat>())
			{
				alg.Clear();
			}
			_DioStatus?.Clear();
			IsEnabled = false;
		}

		/// <summary>
		/// Saves position and on-top state, then sets _RealClose so FloatingWindow_OnClosing lets
		/// the close go through instead of hiding.
		/// </summary>
		public void ForceClose()
		{
			WindowPositionHelper.SaveWindowPosition(this, WindowStr);
			SettingsHandler.Instance.SetSettingsData("FloatingAlgorithmsStatuses_IsOnTop", (CHECKB_OnTop.IsChecked == true).ToString());
			_RealClose = true;
			Close();
		}

		/// <summary>
		/// The window stays disabled until the write's reply, so only one disable runs at a time. A
		/// bit-level instruction is kept in _Instructions for GetValue_ServiceEndedEvent, which
		/// finishes the read-modify-write.
		/// </summary>
		internal void SendDisableCommand(DisableInst instructions)
		{
			IsEnabled = false;
			if (instructions.DisableBit != null)
			{
				_Instructions = instructions;
				_GetValue.SendMessage(_FloatingAxis.WindowAxis, instructions.Mnemonic);
			}
			else
			{
				// Whole-value write, e.g. "TorqCompMode=-1", sent to the window's axis.
				_Disable.SendMessage(_FloatingAxis.WindowAxis, $"{instructions.Mnemonic}={instructions.DisableVal}");
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// The reply may come off the UI thread, so IsEnabled is set through the Dispatcher.
		/// </summary>
		private void Disable_ServiceEndedEvent(object sender, SyvaZoEventArgs e)
		{
			Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate { IsEnabled = true; }));
			if (e.IsError)
			{
				ModalDialogHandler.Instance.Show(
					WindowStr, "Error disabling Algorithm: " + ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e));
			}
		}

		/// <summary>
		/// On success the window stays disabled here; the follow-up write's reply in
		/// Disable_ServiceEndedEvent turns it back on.
		/// </summary>
		private void GetValue_ServiceEndedEvent(object sender, SyvaZoEventArgs e)
		{
			if (e.IsError)
			{
				Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate { IsEnabled = true; }));
				ModalDialogHandler.Instance.Show(
					WindowStr, "Error reading Algorithm state: " + ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e));
			}
			else
			{
				// Example: reply 5 (binary 101), bit 0. With ClickToDisable true, 5 & ~1 gives 4.
				// With ClickToDisable false and a reply of 4, 4 | 1 gives 5. int.Parse throws on a
				// non-numeric reply.
				int enabledVal = int.Parse(e.MsgReceived);
				int mask = 1 << (_Instructions.DisableBit.Value);
				int disabledVal = _Instructions.ClickToDisable ? enabledVal & ~mask : enabledVal | mask;
				_Disable.SendMessage(_FloatingAxis.WindowAxis, $"{_Instructions.Mnemonic}={disabledVal}");
			}
		}

		/// <summary>
		/// Stops the timer first, so a new cycle can only be started again from OnDioStatus.
		/// </summary>
		private void Refresh()
		{
			_Timer?.Stop();
			if (!_IsConnected) { return; }

			// Each query is the axis prefix joined to the row's mnemonic, in the same order as
			// _AlgStats.
			List<string> strCommandList = _AlgStats.Select(d => _FloatingAxis.WindowAxis + d.AlgMnemonic).ToList();
			_GetStatuses.Send(strCommandList);

			var dioMsgData = MessagesContainer.GetDataFromMnemonic("DInMode");
			List<string> dioMsgQuery = new List<string>();
			// Reads indexes 1 through MaxArrayIndex for each axis. If DInMode is not axis-related,
			// the loop breaks after axis 0. Example: 2 axes, MaxArrayIndex 3 and axis-related
			// gives 6 queries.
			for (int ax = 0; ax < IdentityContainer.NumberOfAxes; ax++)
			{
				for (int i = 1; i <= dioMsgData.MaxArrayIndex; i++)
				{
					dioMsgQuery.Add($"{ax.ToAxis()}DInMode[{i}]");
				}
				if (!dioMsgData.IsAxisRelated) { break; }
			}
			_GetDioStatus.Send(dioMsgQuery);
		}

		/// <summary>
		/// A count mismatch shows an error and leaves the previous states on screen. The timer is
		/// not restarted here.
		/// </summary>
		private void OnGotStatuses(List<SyvaZoEventArgs> results, string status)
		{
			if (!_IsConnected) { return; }

			if (results.Count != _AlgStats.Count)
			{
				ModalDialogHandler.Instance.Show(WindowStr, $"Error reading controller data: {status}");
				return;
			}
			for (int i = 0; i < results.Count; i++)
			{
				_AlgStats[i].Update(results[i].MsgReceived);
			}
		}

		/// <summary>
		/// The timer restarts even after an error, so polling continues while connected.
		/// </summary>
		private void OnDioStatus(List<SyvaZoEventArgs> results, string status)
		{
			if (!_IsConnected) { return; }

			if (string.IsNullOrEmpty(status))
			{
				UpdateDIO(results);
			}
			else
			{
				ModalDialogHandler.Instance.Show(WindowStr, $"Error reading controller data: {status}");
			}
			_Timer.Start();
		}

		/// <summary>
		/// Each reply packs an axis mask in the top 16 bits and a mode index in the bottom 16.
		/// Example: val 0x00020003 on axis index 1 gives ourAxis 2, top half 2, a match, and mode 3
		/// is listed. On axis index 0, 1 &amp; 2 is 0, so it is skipped. Unparsable replies are
		/// listed for every axis.
		/// </summary>
		private void UpdateDIO(List<SyvaZoEventArgs> results)
		{
			List<string> state = new List<string>();
			for (int i = 0; i < results.Count; i++)
			{
				if (!int.TryParse(results[i].MsgReceived, out int val))
				{
					state.Add($"Failed reading {results[i].MsgSent} : {results[i].MsgReceived};");
					continue;
				}
				int ourAxis = 1 << _FloatingAxis.WindowAxis.ToAxisIdx();
				int weAreAtTopHalf = val >> 16;
				bool weDidNotFindAxis = (ourAxis & weAreAtTopHalf) == 0;
				if (weDidNotFindAxis)
				{
					continue;
				}
				int bottomHalf = val & 0b1111_1111_1111_1111;
				// A mode index of 0 on a matching axis adds nothing, so it counts the same as no
				// assignment.
				if (bottomHalf != 0)
				{
					state.Add($"{results[i].MsgSent} : {InputItem.AllDInModes[bottomHalf]};");
				}
			}
			_DioStatus.UpdateDIO(state);
		}

		/// <summary>
		/// The TextBlock's Tag carries a tool path string such as "Tune/PIV", which is passed on to
		/// RequestToolNavigation.
		/// </summary>
		private void AnyToolNavigate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (sender is TextBlock txtBlock && txtBlock.Tag != null)
			{
				RequestToolNavigation?.Invoke(txtBlock.Tag as string);
			}
		}

		/// <summary>
		/// Every close disconnects. Unless ForceClose set _RealClose, the close is cancelled and
		/// the window is only hidden, so it can be connected again later.
		/// </summary>
		private void FloatingWindow_OnClosing(object sender, CancelEventArgs e)
		{
			Disconnect();
			if (!_RealClose)
			{
				e.Cancel = true;
				Hide();
			}
		}

		#endregion

		#region Private class: DisableInst and DisableCommand

		/// <summary>
		/// With DisableBit null, Mnemonic=DisableVal is written directly. With DisableBit set, the
		/// value is read and written back with that bit cleared (ClickToDisable true) or set
		/// (false).
		/// </summary>
		internal class DisableInst
		{
			public string Mnemonic { get; }
			public bool ClickToDisable { get; }
			public int? DisableBit { get; set; }
			public DisableInst(string mnemonic, bool clickToDisable = true)
			{
				Mnemonic = mnemonic;
				ClickToDisable = clickToDisable;
			}

			/// <summary>
			/// Defaults to 0, the disabled value for most rows.
			/// </summary>
			public int? DisableVal { get; set; } = 0;
		}

		/// <summary>
		/// Always executable; CanExecuteChanged is forwarded to CommandManager.RequerySuggested.
		/// </summary>
		private class DisableCommand : ICommand
		{
			private readonly FloatingAlgsStats _FAS;
			public DisableInst Instructions { get; }
			public DisableCommand(FloatingAlgsStats fas, DisableInst instructions)
			{
				_FAS = fas;
				Instructions = instructions;
			}
			public event EventHandler CanExecuteChanged
			{
				add { CommandManager.RequerySuggested += value; }
				remove { CommandManager.RequerySuggested -= value; }
			}
			public bool CanExecute(object parameter) { return true; }
			public void Execute(object parameter)
			{
				_FAS.SendDisableCommand(Instructions);
			}
		}
		/// <summary>
		/// View model for one row. State, color and button visibility raise PropertyChanged so the
		/// bound items update on each poll.
		/// </summary>
		private class AlgStat : INotifyPropertyChanged
		{
			public const string EB = "Enabled";
			public const string DB = "Disabled";
			private string _AlgState;
			private SolidColorBrush _AlgStateColor;

			/// <summary>
			/// Requires DisableCmd, so it cannot be used on the discrete-input row.
			/// </summary>
			public string AlgMnemonic => DisableCmd.Instructions.Mnemonic;
			public string AlgName { get; }
			public string Tooltip { get; private set; }
			public string RefTool { get; }
			public string RefToolName { get; }
			public DisableCommand DisableCmd { get; }
			public string DisEnbText { get; }
			public string AlgState
			{
				get { return _AlgState; }
				private set
				{
					_AlgState = value;
					OnPropertyChanged();
				}
			}
			public SolidColorBrush AlgStateColor
			{
				get { return _AlgStateColor; }
				private set
				{
					_AlgStateColor = value;
					OnPropertyChanged();
				}
			}
			public Visibility BtnVis
			{
				get { return _BtnVis; }
				private set
				{
					_BtnVis = value;
					OnPropertyChanged();
				}
			}
			/// <summary>
			/// The button is hidden until Update decides from the current state text.
			/// </summary>
			private Visibility _BtnVis = Visibility.Hidden;
			private readonly Func<int, string> UpdateState;
			private readonly Func<int, SolidColorBrush> UpdateColor;

			/// <summary>
			/// Used only for the discrete-input row: there is no command, formatter or button text.
			/// </summary>
			public AlgStat(string algName, string refTool, string refToolName, string tooltip)
			{
				AlgName = algName + ":";
				RefTool = refTool;
				RefToolName = refToolName;
				Tooltip = tooltip;
			}
			
			public AlgStat(string algName, string refTool, string refToolName, DisableCommand disableCmd,
				Func<int, string> updateState, Func<int, SolidColorBrush> updateColor, string ttPost = "")
			{
				AlgName = algName + ":";
				RefTool = refTool;
				RefToolName = refToolName;
				DisableCmd = disableCmd;

				DisEnbText = (disableCmd.Instructions.ClickToDisable) ? "Disable" : "Enable";
				// Tooltip is the mnemonic plus the suffix, e.g. "ControlMode[bit_0]".
				Tooltip = $"{disableCmd.Instructions.Mnemonic}{ttPost}";

				UpdateState = updateState;
				UpdateColor = updateColor;
			}

			/// <summary>
			/// A numeric reply goes through the row's formatter and color functions. A non-numeric
			/// reply is shown as is, or as "Not supported" when it contains "ERR 13", always in
			/// dark red.
			/// </summary>
			public void Update(string valStr)
			{
				if (int.TryParse(valStr, out int val))
				{
					AlgState = UpdateState(val);
					AlgStateColor = UpdateColor(val);
				}
				else
				{
					AlgState = valStr.Contains("ERR 13") ? "Not supported" : valStr;
					AlgStateColor = Commons.CLR_RedDark;
				}

				// Decided from the state text. "Enabled (2D)" shows the Disable button. "Unknown
				// (5)" and "Not supported" hide it. Rows with ClickToDisable false show the Enable
				// button only when the text contains "Disabled".
				BtnVis = (DisableCmd.Instructions.ClickToDisable && AlgState.Contains(EB)) || 
				         (!DisableCmd.Instructions.ClickToDisable && AlgState.Contains(DB)) ?
					Visibility.Visible : Visibility.Hidden;
			}

			/// <summary>
			/// An empty list shows "None" in blue. Otherwise the entries are joined one per line
			/// into the tooltip. PropertyChanged is raised by hand because the Tooltip setter does
			/// not raise it.
			/// </summary>
			public void UpdateDIO(List<string> state)
			{
				Tooltip = $"DInMode (All axes)";
				AlgStateColor = (state.Count == 0) ? Commons.CLR_TextBlue : Commons.CLR_RedDark;
				if (state.Count == 0)
				{
					AlgState = "None";
				}
				else
				{
					AlgState = "Enabled! (see tooltip)";
					Tooltip = state.Aggregate("", (c, n) => c += n + "\n").TrimEnd('\n');
				}
				OnPropertyChanged(nameof(Tooltip));
			}

			/// <summary>
			/// Clears only the text and button; the last color stays until the next Update.
			/// </summary>
			public void Clear()
			{
				AlgState = "";
				BtnVis = Visibility.Hidden;
			}

			public event PropertyChangedEventHandler PropertyChanged;

			private void OnPropertyChanged([CallerMemberName] string propertyName = null)
			{
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
		}
        #endregion

        #region IFloatingWindow

        private bool _IsConnected;
		private bool _RealClose;
		private List<AlgStat> _AlgStats;
		private AlgStat _DioStatus;
		/// <summary>
		/// Shared between SendDisableCommand and GetValue_ServiceEndedEvent; holds the instruction
		/// for the pending bit-level write.
		/// </summary>
		private DisableInst _Instructions;
        /// <summary>
        /// Goes through FloatingWindow_OnClosing, so the window is hidden rather than closed unless
        /// ForceClose set _RealClose.
        /// </summary>
        void IFloatingWindow.Close()
        {
            Close();
        }
        #endregion
	}
}
