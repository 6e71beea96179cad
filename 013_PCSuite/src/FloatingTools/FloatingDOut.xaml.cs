/*
 * Shows the digital outputs of the chosen axis or remote unit as a row of clickable LEDs, and lets
 * the user flip one bit of the output port. Connect builds the LED row only once the API messages
 * are loaded. On a CI master the output count arrives later from the remote unit identity;
 * otherwise it comes from the size of the DOutMode array. A status handler then polls DOutPort
 * into a hidden integer box, and that box's change event recolours the LEDs. Clicking an LED runs
 * three requests in turn (DOutSelect, then DOutMode, then a write of DOutPort), and any of them
 * can stop the chain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using ConfigurationLib.Discrete;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using Local = QualaTix.Local;
using ConfigurationLib;
using StatusesLib;

namespace PCSuite.FloatingTools
{
	public partial class FloatingDOut : StyledWindow, IFloatingWindow, ICiRemoteUnitAware
	{
		public const string WindowStr = "FloatingDOut";
		public string WindowTitle { get { return WindowStr; } }
		public bool NotForSingleAxis { get { return false; } }
		private string _Axis;
		public string Axis
		{
			get { return _Axis; }
			set
			{
				_Axis = value;
				// The floating axis helper's callback, SetAxisToControls, retargets polling. On a
				// CI master it also rebuilds the LED row.
				_FloatingAxis.PCSuiteAxisChanged(value);
			}
		}

		private static string MsgStr { get { return Local.FloatingDOut_MsgStr; } }

		private const string BitPrefix = "bit_";

		/// <summary>
		/// Kept in bit order: entry idx stands for bit idx of DOutPort, which DOutPortChanged
		/// relies on.
		/// </summary>
		private readonly List<Led> _LedsList = new List<Led>();
		private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_StatusTools");
		/// <summary>
		/// Never placed on screen. It only receives the polled DOutPort value through
		/// _StatusCommands and raises DataChangedEvent.
		/// </summary>
		private readonly SmartIntTextBox _SITB_DOutPort = new SmartIntTextBox();
		private readonly APISendWrapper _GetDOutSelect = new APISendWrapper(true);
		private readonly APISendWrapper _GetDOutMode = new APISendWrapper(true);
		private readonly RemoteUnitID _RemoteUnitID = new RemoteUnitID(false);
		private readonly APISendWrapper _SetDOutPort = new APISendWrapper(true);

		/// <summary>
		/// Set only at the end of RefreshNumOfOutputs. Until then, repeated Connect calls keep
		/// retrying setup.
		/// </summary>
		private bool _Connected;
		private bool _RealClose;
		/// <summary>
		/// Axis string passed to the remote unit and the status handler. SetCiState uses only its
		/// first character as the port.
		/// </summary>
		private string _AxisForCi;
		private readonly List<MsgToControlArgs> _StatusCommands;

		private readonly FloatingAxis _FloatingAxis;

		public FloatingDOut()
		{
			InitializeComponent();
			_FloatingAxis = new FloatingAxis(TB_AxisLetter, LBL_Axis, CBOX_Axis, SetAxisToControls);
			CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingDOut_IsOnTop", false);

			_StatusCommands = new List<MsgToControlArgs> { new MsgToControlArgs("DOutPort", _SITB_DOutPort, null) };
			_StatusHandler.StatusRefreshEnableChanged += StatusRefreshEnableChanged;
			_SITB_DOutPort.DataChangedEvent += DOutPortChanged;
			_RemoteUnitID.OnDone += GotCiData;
			_GetDOutSelect.ServiceEndedEvent += GotDOutSelect;
			_GetDOutMode.ServiceEndedEvent += GotDOutMode;
			_GetDOutSelect.ErrorEvent += ErrorOnCheckUncheck;
			_GetDOutMode.ErrorEvent += ErrorOnCheckUncheck;
			_SetDOutPort.ErrorEvent += ErrorOnCheckUncheck;
			TBLOCK_RemoteDis.Visibility = Visibility.Collapsed;
			Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, GetVisualChild(0));
		}

		public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
		{
			Title = Local.Format(Local.FloatingDOut_Title, connectionName);
			TBLOCK_RemoteDis.Visibility = Visibility.Collapsed;

			// A hidden window still gets its title updated but skips connecting when asked to.
			if (connectOnlyIfVisible && Visibility != Visibility.Visible) return;
			Axis = axis;

			_AxisForCi = axis;
			if (_Connected) return;
			var messageData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("DOutMode");
			if (messageData == null) return; // formal API messages were not yet loaded.
			// API is ready, connect to all modules.
			CiInfoHandler.Instance.RegisterRemoteUnitListener(this);
			_FloatingAxis.Connect(axis);
			// The CI master path is asynchronous: GotCiData calls RefreshNumOfOutputs later. The
			// other path builds the row at once from the array's maximum index.
			if (CommAPIWrapper.IdentityContainer.IsCiMaster) GetNumOfOutputs();
			else
			{
				_RemoteUnitID.SetForController(CommAPIWrapper.IdentityContainer.ProductType, CommAPIWrapper.Versions.ProductVariant);
				RefreshNumOfOutputs(messageData.MaxArrayIndex);
			}
		}

		public void Disconnect()
		{
			if (!_Connected) return;
			CiInfoHandler.Instance.UnregisterRemoteUnitListener(this);
			_Connected = false;
			_StatusHandler.Disconnect(true);
			_FloatingAxis.Clear();
			// The LEDs are dropped together with their click handlers, so a later Connect rebuilds
			// them from scratch.
			_LedsList.Clear();
			WPANEL_Leds.Children.Clear();
		}

		public void OnRemoteUnitConnectionChanged(string port, bool isConnected)
		{
			// Only events for the watched port matter. The output count is reread, because the
			// connected unit may now report a different number.
			if (port != _AxisForCi) return;
			SetCiState();
			if (_Connected) GetNumOfOutputs();
		}

		public void ForceClose() //Called by Main Window to close the FloatingTools Management
		{
			//Save the Window Location
			WindowPositionHelper.SaveWindowPosition(this, WindowStr);
			SettingsHandler.Instance.SetSettingsData("FloatingDOut_IsOnTop", CHECKB_OnTop.IsChecked.GetValueOrDefault().ToString());
			_RealClose = true;
			Close();
		}

		private void SetCiState()
		{
			// The note and the remote-disconnected message are shown one at a time, never both.
			var isConnected = CiInfoHandler.Instance.IsPortConnected(_AxisForCi[0]);
			TBLOCK_Note.Visibility = isConnected ? Visibility.Visible : Visibility.Collapsed;
			TBLOCK_RemoteDis.Visibility = isConnected ? Visibility.Collapsed : Visibility.Visible;
		}

		#region Connection/Disconnection

		private void StatusRefreshEnableChanged(bool isEnabled)
		{
			// Marshalled to the UI thread because the status handler may raise this from
			// elsewhere.
			Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
			{
				SP_Main.Visibility = isEnabled ? Visibility.Visible : Visibility.Collapsed;
				SP_Disabled.Visibility = isEnabled ? Visibility.Collapsed : Visibility.Visible;
			}));
		}

		private void SetAxisToControls(string axis)
		{
			_StatusHandler.Axis = axis;
			// On a CI master a new axis means a different remote unit, so the output count is
			// fetched again and the LEDs are rebuilt.
			if (CommAPIWrapper.IdentityContainer.IsCiMaster) {
				_AxisForCi = axis;
				GetNumOfOutputs();
			}
		}

		private static readonly Thickness _LedMargin = new Thickness(5, 5, 0, 0);

		#endregion

		#region On the fly updating

		private void DOutPortChanged(SmartTextBoxBase textBox)
		{
			// Example: a value of 5 (binary 101) with three LEDs lights bits 0 and 2 green and
			// leaves bit 1 in the initial colour. An invalid value shows every LED as disabled.
			// LEDs named "BAD" keep their disabled colour.
			for (int idx = 0; idx < _LedsList.Count; idx++) {
				if (_LedsList[idx].Name == "BAD") continue;
				if (_SITB_DOutPort.IsValid)
					_LedsList[idx].LedColor = (_SITB_DOutPort.Value & (1 << idx)) != 0
						                          ? Commons.CLR_GreenDark
						                          : GeneralLed.InitialLedColor;
				else
					_LedsList[idx].LedColor = GeneralLed.DisabledLedColor;
			}
		}

		private Led _ClickedLed;
		private int _ClickedBit;
		private string _ClickedAxis;

		private void LedOnMouseLeftButtonUp(object sender, MouseButtonEventArgs mouseButtonEventArgs)
		{
			// Get data from clicked led.
			_ClickedLed = (Led)sender;
			// Index 0 in the axis combo means the window's own axis. Any other index maps index
			// minus one to an axis string.
			_ClickedAxis = CBOX_Axis.SelectedIndex == 0 ? Axis : SyvaZoAxisHelper.ToAxisStr(CBOX_Axis.SelectedIndex - 1);
			Dispatcher.Invoke(DispatcherPriority.Normal,
			                  new Action(() => int.TryParse(_ClickedLed.Name.Remove(0, BitPrefix.Length), out _ClickedBit)));
			_GetDOutSelect.SendMessage(_ClickedAxis, $"DOutSelect[{_ClickedBit + 1}]");
		}

		private void GotDOutSelect(object o, SyvaZoEventArgs args)
		{
			int val;
			int.TryParse(args.MsgReceived, out val);
			// A reply that fails to parse counts as 0, so the chain goes on.
			if (val != 0) {
				// tied to hardware signal and therefore it can not be set from another place
				ModalDialogHandler.Instance.Show(MsgStr, Local.Format(Local.FloatingDOut_TiedToHWSignal, "DOutSelect"));
				return;
			}
			// The mode query starts only after the select check passes, and it reuses the stored
			// clicked axis and bit.
			_GetDOutMode.SendMessage(_ClickedAxis, $"DOutMode[{_ClickedBit + 1}]");
		}

		private void GotDOutMode(object sender, SyvaZoEventArgs e)
		{
			int val;
			int.TryParse(e.MsgReceived, out val);
			// Check if bit is in special mode - if it is, setting it is considered illegal 
			if ((val << 16) != (int)DOutput.SpecialModes.disabled) {
				ModalDialogHandler.Instance.Show(MsgStr, OutputItem.SpecialModeErr);
				return;
			}
			Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
				{
					int toSend;
					// The LED's colour sets the direction: a Transparent LED gets its bit set, any
					// other colour gets it cleared. The rest of the port comes from the last
					// polled value. Example: with the port at 5, clicking bit 1 sends 7, and
					// clicking bit 2 sends 1.
					if (_ClickedLed.LedColor.Equals(Brushes.Transparent)) {
						toSend = _SITB_DOutPort.Value | 1 << _ClickedBit;
					} else {
						toSend = _SITB_DOutPort.Value & ~(1 << _ClickedBit);
					}
					_SetDOutPort.SendMessage(_ClickedAxis, $"DOutPort={toSend}");
				}));
		}

		private void ErrorOnCheckUncheck(object sender, SimpleEvent_EventArgs e)
		{
			// A failure in any of the three requests is only added to the dialog history, without
			// a modal message.
			ModalDialogHandler.Instance.AddToHistory(MsgStr, Local.Format(Local.FloatingDOut_FailedSetBitOperation, e.Message));
		}

		private void GetNumOfOutputs()
		{
			_RemoteUnitID.Refresh(_AxisForCi);
		}

		private void GotCiData()
		{
			// Runs when _RemoteUnitID raises OnDone after the Refresh in GetNumOfOutputs.
			RefreshNumOfOutputs(CiCommons.NumOfDiscreteOutputs(_RemoteUnitID));
		}

		private void RefreshNumOfOutputs(int nOutputs)
		{
			// If the hardware info doesn't match the reported count, an error is shown and the
			// info is ignored, so every LED becomes clickable.
			Dictionary<int, IOInfo> pInfo = HWInfoHandler.GetProductHWInfo(_RemoteUnitID)?.DOutputs;
			if (!HWInfoHandler.VerifyDbIntegrity(nOutputs, pInfo)) {
				HWInfoHandler.ShowIntegrityError("#Discrete Outputs");
				pInfo = null;
			}
			Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
			{
				// Polling stops and the old LEDs are removed before the rebuild, so nothing stale
				// stays on screen.
				_StatusHandler.Disconnect(false);
				_LedsList.Clear();
				WPANEL_Leds.Children.Clear();
				if (CommAPIWrapper.IdentityContainer.IsCiMaster) SetCiState();
				// The note shows only when there are no outputs. On a CI master this replaces the
				// note visibility that SetCiState just set.
				TBLOCK_Note.Visibility = nOutputs == 0 ? Visibility.Visible : Visibility.Collapsed;
				TBLOCK_Note.Text = nOutputs == 0
									   ? Local.Format(Local.FloatingDOut_NoteText, CommAPIWrapper.IdentityContainer.IsCiMaster ? Local.FloatingDOut_RemoteUnit : Local.FloatingDOut_Controller)
									   : "";

				for (int i = 0; i < nOutputs; i++) {
					string toolTipsTxt = $"DOutPort[{BitPrefix}{i}]; ";
					var newLed = new Led
					{
						LedText = (i + 1).ToString(),
						Margin = _LedMargin,
						Width = 40,
						Name = $"{BitPrefix}{i}",
						ToolTip = Local.Format(Local.FloatingDOut_ToolTip, toolTipsTxt)
					};
					_LedsList.Add(newLed);
					WPANEL_Leds.Children.Add(newLed);
					// An output marked not available is greyed out, with the reason in its
					// tooltip. It is renamed "BAD" so DOutPortChanged skips it, and it gets no
					// click handler.
					if (pInfo?.ContainsKey(i) == true && pInfo[i].IsNA) {
						newLed.LedColor = GeneralLed.DisabledLedColor;
						newLed.ToolTip = toolTipsTxt + "Disabled: " + pInfo[i].WhyNA;
						newLed.Name = "BAD";
					} else { 
						newLed.MouseLeftButtonUp += LedOnMouseLeftButtonUp;
					}
				}
				// Polling restarts only once the LED list matches nOutputs.
				_StatusHandler.Connect(_AxisForCi, _StatusCommands);
				_Connected = true;
			}));
		}
		#endregion

		[SuppressMessage("AsyncUsage.CSharp.Warning", "AsyncUsage.CSharp.Warning")]
		private void FloatingDInWindow_OnClosing(object sender, CancelEventArgs e)
		{
			// Closing always disconnects. Unless ForceClose set _RealClose, the close is cancelled
			// and the window is only hidden, so it can be shown again.
			if (_Connected) Disconnect();
			if (_RealClose) return;
			e.Cancel = true;
			Hide();
		}
	}
}
