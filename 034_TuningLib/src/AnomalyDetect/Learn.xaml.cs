/*
 * A WPF user control that sets up an anomaly-detection learn run for one axis and shows the
 * controller's detection status. Params holds the signal, cutoff, controlled-stop and motion
 * settings as MsgToControlArgs bindings. GetMotionAndRecParams and AppendDownloadParams turn the
 * same controls into command strings for the caller to send. Text changes on the hidden
 * AnomDtctSt[1] and MotionMode boxes drive SetState and SetMotionMode. When the mode reads back as
 * CSP, the motion settings are hidden, left out of downloads and commands, and NCycles adds one
 * cycle. UpdateCCC encodes the picked signal into the AnomDtctCnfg[1] value, and UploadEnded
 * decodes it back into the picker.
 */
using SyvaZo;
using static SyvaZo.CommAPIWrapper;
using SyvaZo.Services;
using Charter;
using CharterLib;
using DataRecLib;
using DataRecLib.Models;
using GeneralServices;
using MotionLib;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PCSuiteCommons;
using System.Windows.Media;
using System.Windows.Threading;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using GeneralComms;
using PCSuiteControls.ParameterSelection;

namespace TuningLib.AnomalyDetect
{
	/// <summary>
	/// Interaction logic for Learn.xaml
	/// </summary>
	public partial class Learn : UserControl
	{
		private	string _Axis;
		/// <summary>
		/// Setting Axis also moves the signal picker to that axis, so the picker and the command
		/// prefixes stay on the same axis.
		/// </summary>
		public string Axis { get { return _Axis; } set{ _Axis = value; ParamSelectM.CurrentAxis = value; } }

		#region SyvaZo
		public MsgToControlArgs AnomDtctSt_1 { get; private set; }
		public MsgToControlArgs AnomDtctCnfg_2 { get; private set; }
		public MsgToControlArgs MotionMode { get; private set; }
		public List<MsgToControlArgs> Params { get; private set; }
		#endregion

		private readonly APISendWrapper _Send = new APISendWrapper(true);
		public const string AnomDtctSt = "AnomDtctSt";
		public const string AnomDtctCnfg = "AnomDtctCnfg";
		public string RisingEdgeSrc { get { return "dPosRef"; } }
		/// <summary>
		/// In CSP one cycle is added, so 10 entered cycles record as 11.
		/// </summary>
		public int NCycles { get { return IsCSP() ? (SITB_NumOfCycles.Value + 1) : SITB_NumOfCycles.Value; } }
		public int CycleTimeMs { get { return SITB_CycleTimeMs.Value; } }
		/// <summary>
		/// ValidateData compares this result against the cycle time outside CSP.
		/// </summary>
		public double MotionTimeMs { get { return MotionGeneralServices.CalcMotionTimeMs(SITB_RelTarget.Value, SITB_Accel.Value, SITB_AccelFact.Value, CBOX_Smooth.SelectedIndex, SITB_Speed.Value, SITB_Decel.Value); } }
		private const String CSP = "CSP";

		/// <summary>
		/// Code-only controls that are not in the layout; they act as binding targets for values
		/// with no visible editor. _SignalCCC holds the encoded signal description.
		/// </summary>
		private readonly SmartIntTextBox _SignalCCC = new();
		private readonly TextBox _AnomDtctSt_1 = new();
		private readonly SmartIntTextBox _MotionMode = new();
		public ParameterSelectionM ParamSelectM { get; private set; } = new ParameterSelectionM("Signal:", false);

		/// <summary>
		/// The motion case (bound slot) that a learn's bounds are written to; the bounds panel shows
		/// it.
		/// </summary>
		public ComboBox AnomDtctCnfg_11 { get; } = new ComboBox();
		/// <summary>
		/// Set only by the one-argument constructor and null otherwise; Connect skips it when it is
		/// null.
		/// </summary>
		private readonly ComboBox _AnomDtctCnfg_12;
		/// <summary>
		/// Params entries from this index on are the motion settings that CSP leaves out.
		/// </summary>
		private int _FirstMotionParam = 5;

		/// <summary>
		/// anomDtctCnfg12 is the page's AnomDtctCnfg[12] selector: the page writes it at once, so it
		/// is uploaded here but never downloaded.
		/// </summary>
		public Learn(ComboBox anomDtctCnfg12) : this()
		{
			_AnomDtctCnfg_12 = anomDtctCnfg12;
			// Inserting at the front keeps the motion settings at the end of Params, which is why
			// _FirstMotionParam moves from 5 to 7 below. this() has already created Params.
			Params.InsertRange(0, new List<MsgToControlArgs>()
			{
				new("AnomDtctCnfg[11]", AnomDtctCnfg_11),
				new("AnomDtctCnfg[12]", anomDtctCnfg12) { DontDownload = true },
			});
			_FirstMotionParam += 2;
		}

		public Learn()
		{
			InitializeComponent();

			// Shown only when SetMotionMode finds CSP, where NCycles adds one cycle.
			LBL_PlusOne.Visibility = Visibility.Hidden;
			AnomDtctSt_1 = new MsgToControlArgs("AnomDtctSt[1]", _AnomDtctSt_1);
			AnomDtctCnfg_2 = new MsgToControlArgs("AnomDtctCnfg[2]", SITB_CutoffFreq){DontTouchTooltip = true};
			MotionMode = new MsgToControlArgs("MotionMode", _MotionMode);

			CTRL_ParamSelectV.DataContext = new ParameterSelectionVM(ParamSelectM);
			ParamSelectM.MessageChangedEvent += UpdateCCC;

			// Each button sends a single assignment and disables the control until _Send reports
			// the end or an error.
			BTN_MotorOn.Click += (_, _) => BTN_On_Click("MotorOn=1");
			BTN_MotorOff.Click += (_, _) => BTN_On_Click("MotorOn=0");
			BTN_Activate.Click += (_, _) => BTN_On_Click("AnomDtctOn=1");
			BTN_Deactivate.Click += (_, _) => BTN_On_Click("AnomDtctOn=0");
			// Dispatcher.Invoke runs the re-enable on the UI thread, whichever thread raises the
			// event.
			_Send.ServiceEndedEvent += (_, _) => Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { IsEnabled = true; }));
			_Send.ErrorEvent += (_, _) => Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { IsEnabled = true; }));
			_AnomDtctSt_1.TextChanged += (_, _) => { SetState(); };
			_MotionMode.TextChanged += (_, _) => { SetMotionMode(); };

			// Order matters: SetMotionMode marks entries from _FirstMotionParam on (Speed onward) as
			// not downloaded in CSP, so motion settings must stay at the end.
			Params = new List<MsgToControlArgs>()
			{
				new("AnomDtctCnfg[1]", _SignalCCC),
				AnomDtctCnfg_2,
				new("AnomDtctCnfg[10]", CHECKB_ControlledStop),
				new("AccelFact", SITB_AccelFact),
				new("EmrgDec", SITB_EmrgDec),
				new("Speed", SITB_Speed),
				new("Accel", SITB_Accel),
				new("Decel", SITB_Decel),
				new("Jerk", CBOX_Smooth),
				new("RelTrgt", SITB_RelTarget),
			};

			// Reloads the values Disconnect stored, or uses 10 cycles and 200 ms instead.
			SITB_NumOfCycles.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AnomDtct_NumOfCycles", 10);
			SITB_CycleTimeMs.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AnomDtct_CycleTime", 200);
		}

		/// <summary>
		/// Each selector gets one item per AnomDtctGap entry, or none if that mnemonic is unknown.
		/// With 4 entries, the items are "#1" to "#4". A selector is refilled only when its count
		/// differs, so a reconnect keeps its selection.
		/// </summary>
		public void Connect(string axis)
		{
			// One selector item per motion case, that is per AnomDtctGap entry.
			int nCases = MessagesContainer.GetDataFromMnemonic("AnomDtctGap")?.MaxArrayIndex ?? 0;
			foreach (ComboBox cbox in new[] { AnomDtctCnfg_11, _AnomDtctCnfg_12 })
			{
				if (cbox == null || cbox.Items.Count == nCases) continue;
				cbox.Items.Clear();
				for (int i = 1; i <= nCases; i++) cbox.Items.Add($"#{i}");
			}
			// The bounds always go to a slot; the upload then shows the controller's choice.
			if (AnomDtctCnfg_11.SelectedIndex < 0 && nCases > 0) AnomDtctCnfg_11.SelectedIndex = 0;
			JerkHandler.InitSmoothCombo(CBOX_Smooth, true);
			ParamSelectM.Connect(axis);
		}

		/// <summary>
		/// Saves cycle count and cycle time so the next constructor restores them.
		/// </summary>
		public void Disconnect()
		{
			ParamSelectM.Disconnect();
			SettingsHandler.Instance.SetSettingsData("AnomDtct_NumOfCycles", SITB_NumOfCycles.Value.ToString());
			SettingsHandler.Instance.SetSettingsData("AnomDtct_CycleTime", SITB_CycleTimeMs.Value.ToString());
		}

		/// <summary>
		/// Reads the text SetMotionMode wrote, through the Dispatcher so callers off the UI thread
		/// get the value too.
		/// </summary>
		public bool IsCSP()
		{
			bool isCSP = false;
			Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { isCSP = TBLOCK_MotionMode.Text == CSP; }));
			return isCSP;
		}

		/// <summary>
		/// The checks run in order, and the first failure shows its message in a red dialog and
		/// returns false. The motion checks apply only outside CSP.
		/// </summary>
		public bool ValidateData() 
		{
			try
			{
				if (IsCSP() == false)
				{
					if (SITB_RelTarget.Value == 0) { throw new Exception("Relative target must not be zero"); }
					if (SITB_Speed.Value == 0) { throw new Exception("Speed must not be zero"); }
					if (SITB_Accel.Value == 0) { throw new Exception("Acceleration must not be zero"); }
					if (SITB_Decel.Value == 0) { throw new Exception("Deceleration must not be zero"); }
					if (MotionTimeMs > SITB_CycleTimeMs.Value) { throw new Exception("Motion time must not exceed cycle time"); }
				}
				if (SITB_CycleTimeMs.Value == 0) { throw new Exception("Cycle time must not be zero"); }
				if (SITB_NumOfCycles.Value == 0 || SITB_NumOfCycles.Value > 30) { throw new Exception("Number of cycles must be non zero, less than 30"); }
				// This uses the entered cycle count, not NCycles. For example, 30 cycles of 2000
				// ms total exactly 60000 and pass.
				if (SITB_NumOfCycles.Value * SITB_CycleTimeMs.Value > 60000) { throw new Exception("Total recording time must not exceed 60 seconds"); }
				if (SITB_CutoffFreq.Value < 1 || SITB_CutoffFreq.Value > 2000) { throw new Exception("Noise rejection value must be between 1 and 2000"); }
				if (SITB_AccelFact.Value == 0) { throw new Exception("Acceleration factor must not be zero"); }
				if (SITB_EmrgDec.Value == 0) { throw new Exception("Emergency deceleration must not be zero"); }
				return true;
			}
			catch(Exception e)
			{
				ModalDialogHandler.Instance.Show("Anomaly Detection", e.Message, EDialogTheme.Red, "", "");
				return false;
			}
		}

		public void CalcGapAndRecLen(int nParams, out int gap, out int recLen)
		{
			// The cycles' total time gets a 20% margin. For example, 10 cycles of 200 ms give 2.4
			// s, outside CSP.
			double recTimeSeconds = NCycles * SITB_CycleTimeMs.Value / 1000.0 * 1.2;
			ChartData.CalcGapAndRecLen(recTimeSeconds, nParams, out gap, out recLen);
		}

		/// <summary>
		/// The list records AnomDtctSt[2] and dPosRef and sets the gap, length, AccelFact and
		/// EmrgDec. Outside CSP it adds a point-to-point move: speed, accel, decel, jerk, AbsTrgt=0
		/// and the relative target. It then adds one trigger on dPosRef greater than 0 and every
		/// recording slot. Finally it lists stop and start commands.
		/// </summary>
		public List<string> GetMotionAndRecParams()
		{
			List<int> can = new() { MessagesContainer.GetDataFromMnemonic(AnomDtctSt).GetCanMessage(_Axis, 2), MessagesContainer.GetDataFromMnemonic(RisingEdgeSrc).GetCanMessage(_Axis, 0) };
			// The number of recorded signals is passed on, so gap and length fit the two vectors.
			CalcGapAndRecLen(can.Count, out var gap, out var recLen);

			RecParamsResolver r = new(1);
			List<string> p = new List<string>() { $"{_Axis}{r.RecGap}={gap}", $"{_Axis}{r.RecLength}={recLen}", $"{_Axis}AccelFact={SITB_AccelFact.Value}", $"{_Axis}EmrgDec={SITB_EmrgDec.Value}" };
			if (IsCSP() == false)
			{
				p.Add($"{_Axis}Speed={SITB_Speed.Value}");
				p.Add($"{_Axis}Accel={SITB_Accel.Value}");
				p.Add($"{_Axis}Decel={SITB_Decel.Value}");
				p.Add($"{_Axis}Jerk={CBOX_Smooth.SelectedIndex}");
				p.Add($"{_Axis}MotionMode={(int)EMotionMode.PTP}");
				p.Add($"{_Axis}AbsTrgt=0");
				p.Add($"{_Axis}RelTrgt={SITB_RelTarget.Value}");
			}
			TriggerParamsValues t = new TriggerParamsValues((int)CharterLib.TriggerType.GreaterThan, _Axis + RisingEdgeSrc, 0, -1, 0);
			p.AddRange(TriggerParams.GetSingleTrigDownloadCommands(_Axis, t, 0, 1));
			// Every recording slot is written: the first ones get the two signal descriptions, and
			// the rest get 0.
			for (int i = 0; i < IdentityContainer.MaxNumOfRecVectors; ++i)
				p.Add($"{_Axis}{r.RecParam}[{i + 1}]={(i < can.Count ? can[i] : 0)}");
			// Stop is listed before start, so a running recording ends before the new one begins.
			p.Add($"{_Axis}{r.RecStop}");
			p.Add($"{_Axis}{r.RecStart}");
			return p;
		}

		/// <summary>
		/// Clears the picker's modified mark once the download has gone through.
		/// </summary>
		public void DownloadEnded()
		{
			Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => ParamSelectM.SetNotModified()));
		}

		public void UploadEnded()
		{
			this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
			{
				// A description that does not decode leaves the picker marked invalid instead of
				// pointing at a stale signal.
				ParameterData d = ParameterCanDescriptionHandler.ParameterDataFromCanDescription(_SignalCCC.Value);
				if (d == null){ ParamSelectM.SetToInvalid(); }
				else
				{
					ParamSelectM.SetSelection(d.ParameterAxis, d.ParameterFullData.Mnemonic, d.ParameterIndex);
					ParamSelectM.SetNotModified();
				}
				// A zero cutoff becomes 200, which is inside ValidateData's 1 to 2000 range.
				if (SITB_CutoffFreq.Value == 0) { SITB_CutoffFreq.Value = 200; }
			}));
		}

		/// <summary>
		/// Appends to the caller's list. The cutoff and CalcFilters go only when motorOff is true.
		/// The motion settings go only outside CSP, to AnomDtctCnfg entries 5 to 9 rather than to
		/// the motion mnemonics in Params.
		/// </summary>
		public void AppendDownloadParams(List<string> p, bool motorOff)
		{
			p.Add($"{Axis}{AnomDtctCnfg}[1]={_SignalCCC.Value}");
			if (motorOff)
			{
				p.Add($"{Axis}{AnomDtctCnfg}[2]={SITB_CutoffFreq.Value}");
				p.Add($"{Axis}CalcFilters");
			}
			if (IsCSP()) { return; }

			p.Add($"{Axis}{AnomDtctCnfg}[5]={SITB_Speed.Value}");
			p.Add($"{Axis}{AnomDtctCnfg}[6]={SITB_Accel.Value}");
			p.Add($"{Axis}{AnomDtctCnfg}[7]={SITB_Decel.Value}");
			p.Add($"{Axis}{AnomDtctCnfg}[8]={CBOX_Smooth.SelectedIndex}");
			p.Add($"{Axis}{AnomDtctCnfg}[9]={SITB_RelTarget.Value}");
		}

		private void UpdateCCC()
		{
			// Reset first, so an invalid selection leaves 0 as the signal description.
			_SignalCCC.Value = 0;
			if (ParamSelectM.IsValid == false) { return; }

			ParameterData p = new ParameterData(){ ParameterFullData = ParamSelectM.ParameterData, ParameterAxis = ParamSelectM.SelectedAxis, ParameterIndex = ParamSelectM.ArrayIndex };
			_SignalCCC.Value = ParameterCanDescriptionHandler.CanDescriptionFromParameterData(p);
		}

		private void SetState()
		{
			// Text that does not parse becomes -1, which blanks the state and hides both buttons.
			if (!Int32.TryParse(_AnomDtctSt_1.Text, out int statusCode)){ statusCode = -1; }

			string state;
			SolidColorBrush color = Commons.CLR_TextBlack;
			string tooltip;

			// In states 0 and 1 only Activate shows, and in state 2 only Deactivate shows. States
			// 3, 4 and unknown codes show both buttons.
			switch (statusCode)
			{
				case -1:
					state = ""; tooltip = null;
					BTN_Deactivate.Visibility = Visibility.Collapsed; BTN_Activate.Visibility = Visibility.Collapsed;
					break;
				case 0:
					state = "Idle"; tooltip = "Anomaly detection is disabled by user";
					BTN_Deactivate.Visibility = Visibility.Collapsed; BTN_Activate.Visibility = Visibility.Visible;
					break;
				case 1:
					state = "Waiting for motion"; tooltip = "Waiting for motion";
					BTN_Deactivate.Visibility = Visibility.Collapsed; BTN_Activate.Visibility = Visibility.Visible;
					break;
				case 2:
					state = "Active"; tooltip = "Anomaly detection is enabled";
					color = Commons.CLR_GreenDark;
					BTN_Deactivate.Visibility = Visibility.Visible; BTN_Activate.Visibility = Visibility.Collapsed;
					break;
				case 3:
					state = "Anomaly detected"; tooltip = "Anomaly detected";
					color = Commons.CLR_RedDark;
					BTN_Deactivate.Visibility = Visibility.Visible; BTN_Activate.Visibility = Visibility.Visible;
					break;
				case 4:
					state = "Suspended"; tooltip = "Current motion parameters don’t match the expected cycle.\nAnomaly Detection will be switched back to 'active'\nwhen the machine returns to perform the expected cycle";
					color = Commons.CLR_Orange;
					BTN_Deactivate.Visibility = Visibility.Visible; BTN_Activate.Visibility = Visibility.Visible;
					break;
				default:
					state = $"Unresolved ({statusCode})"; tooltip = "Unresolved status code";
					color = Commons.CLR_RedDark;
					BTN_Deactivate.Visibility = Visibility.Visible; BTN_Activate.Visibility = Visibility.Visible;
					break;
			}
			TBOX_AnomDtctSt_1.Text = state;
			TBOX_AnomDtctSt_1.Foreground = color;
			// The mnemonic is always prefixed, so state -1 shows "AnomDtctSt[1]; " with nothing
			// after it.
			TBOX_AnomDtctSt_1.ToolTip = "AnomDtctSt[1]; " + tooltip;
		}

		private void SetMotionMode()
		{
			string mode;
			if (Int32.TryParse(_MotionMode.Text,out int modeNum) == false){ mode = "";	}
			else if (modeNum == (int)EMotionMode.CSP){ mode = CSP;	}
			else{ mode = ((EMotionMode)modeNum).ToString();	}

			bool isCSP = (modeNum == (int)EMotionMode.CSP);
			TBLOCK_MotionMode.Text = mode;
			// Hidden, not Collapsed, so the layout keeps its space when CSP hides the motion
			// settings.
			SP_MotionParams.Visibility = isCSP ? Visibility.Hidden : Visibility.Visible;
			LBL_PlusOne.Visibility = isCSP ? Visibility.Visible : Visibility.Hidden;
			// Entries from _FirstMotionParam on are excluded from downloads in CSP and included
			// again in any other mode.
			for (int i = _FirstMotionParam; i < Params.Count; ++i) { Params[i].DontDownload = isCSP; }
		}

		private void BTN_On_Click(string what)
		{
			// The whole control stays disabled until _Send raises ServiceEndedEvent or ErrorEvent.
			IsEnabled = false;
			_Send.SendMessage(_Axis, what);
		}
	}
}
