/*
 * Shows and edits the discrete input/output configuration of a connected controller, plus a signal
 * multiplexer sub-page when the controller is a master. Connect first checks that the controller
 * has the required mnemonics, binds them to the Inputs and Outputs controls, then assigns Axis,
 * whose setter calls Refresh. Refresh works out the I/O counts, from a remote unit query on a
 * master or from product type and variant otherwise, then lays out both sub-pages and reads the
 * parameters with a bulk getter. On a master, applying runs a chain of steps: check DInMode across
 * axes, then DOutMode, then optionally zero hidden modes, then send everything in
 * ContinueApplyAll. BiDirConfig appears on both sub-pages and is kept equal by a re-entrancy flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;
using PCSuiteControls;
using PCSuiteCommons;
using StatusesLib;
using GeneralServices;
using GeneralComms;
using PCSuiteCommons.CustomControls;
using SyvaZo.Services;
using System.Windows.Threading;
using ConfigurationLib.Centrali;
using SyvaZo;
using static SyvaZo.CommAPIWrapper;
using System.Linq;

namespace ConfigurationLib.Discrete
{
	/// <summary>
	/// Interaction logic for DiscreteIOs.xaml
	/// </summary>
	public partial class DiscreteIOs : UserControl, IConfiguration, ISnapshotPage
	{
		/// <summary>
		/// Stored even when the page is unsupported, so the remote-connection handler can assign it
		/// back to itself.
		/// </summary>
		private string _Axis;	
		public event SimpleEvent UploadEndedEvent;
		public event SimpleEvent DownloadEndedEvent;
		public event SimpleEvent ErrorEvent;

		internal const int MaxIOs = 32;
		internal const int MaxIOsInRow = 8;

		public Action OpenFloatingFuncs { get; set; }

		public string ToolStr => "Discrete I/Os";

		public string Axis
		{
			get => _Axis;
			// Assigning Axis, even to its current value, restarts the whole read chain through
			// Refresh; the remote-connection handler uses this to force a reload.
			set
			{
				_Axis = value;
				if (!_IsToolSupported) return;
				_StatusHandler.Axis = value;
				_Inputs.Axis = value;
				Refresh();
			}
		}		
		private readonly Inputs _Inputs = new Inputs();
		private readonly Outputs _Outputs = new Outputs();
		private readonly CiMultiplexer _CiMux = new CiMultiplexer();
		private readonly List<MsgToControlArgs> _StatusCommands;
		/// <summary>
		/// Polls DInPort and DInPortHigh into the Inputs display boxes while connected, at the rate
		/// named by the given setting.
		/// </summary>
		private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");
		private readonly RemoteUnitID _RemoteUnitID = new RemoteUnitID(true);
		/// <summary>
		/// Reads and writes use separate senders, so each completion reaches its own handler
		/// (GotIOsParams or SentIOsParams).
		/// </summary>
		private readonly BulkSender _GetIOsParams = new BulkSender(true) { SuppressErrorMessage = true };
		private readonly BulkSender _SendIOsParams = new BulkSender(true) { SuppressErrorMessage = true };
		private readonly DataControlsSync _DSC;
		/// <summary>
		/// These two getters collect mode values from all axes during apply, for the duplicate and
		/// unused non-zero checks.
		/// </summary>
		private readonly AllModeAllAxesGetter _DInModeAllAxesGetter = new AllModeAllAxesGetter();
		private readonly AllModeAllAxesGetter _DOutModeAllAxesGetter = new AllModeAllAxesGetter();
		private readonly BulkSender _NonZeroModeSetter = new BulkSender(true) { SuppressErrorMessage = true };
		/// <summary>
		/// Placed in the content area instead of the sub-pages when ValidateToolSupported fails.
		/// </summary>
		private readonly ToolDisabledNotice _TDN = new ToolDisabledNotice()
		{
			DisabledText = "The connected controller runs a relatively old FW/FPGA,\nwhich is not supported (Discrete I/Os page) by this newer version of PCSuite.\nPlease use PCSuite version 9.8.1 or earlier, or upgrade to latest FW/FPGA version.\n\nPlease contact Cynevex for support"
		};
		/// <summary>
		/// Shown on the multiplexer tab when the controller lacks the CiMuxDir mnemonic.
		/// </summary>
		private readonly ToolDisabledNotice _NoMux = new ToolDisabledNotice()
		{
			DisabledText = "Download a newer FW version, supporting the keywords CiMuxDir, CiMuxSel[], to enjoy this great connectivity feature!",
			DisableBorder = true
		};

		private bool _IsToolSupported;
		private bool _CiMuxSupported;
		/// <summary>
		/// Set only after a successful parameter read and cleared on Disconnect; it gates the
		/// reload in the remote-connection handler.
		/// </summary>
		private bool _Connected;

		public DiscreteIOs()
		{
			InitializeComponent();
			// Both sub-pages stay hidden until a layout is known from the I/O counts.
			_Inputs.HideUI();
			_Outputs.HideUI();
			_DSC = new DataControlsSync(ToolStr);
			_StatusCommands = new List<MsgToControlArgs>()
			{
				new MsgToControlArgs("DInPort", _Inputs.SITB_DInPort),
				new MsgToControlArgs("DInPortHigh", _Inputs.SITB_DInPortHigh),
			};
			_RemoteUnitID.OnDone += GotCiData;
			_GetIOsParams.OnDone += GotIOsParams;
			_SendIOsParams.OnDone += SentIOsParams;
			_DInModeAllAxesGetter.JobsDoneEvent += GotAllDInMode;
			_DOutModeAllAxesGetter.JobsDoneEvent += GotAllDOutMode;		
			_DInModeAllAxesGetter.ErrorEvent += (s, e) => OnError(e.Message);
			_DOutModeAllAxesGetter.ErrorEvent += (s, e) => OnError(e.Message);
			_NonZeroModeSetter.OnDone += SentNonZeroModes;

			// Each sub-page has its own BiDirConfig box; a change in either is copied to the
			// other.
			_Inputs.SITB_BiDirConfig.DataChangedEvent += SyncBiDirConfig;
			_Outputs.SITB_BiDirConfig.DataChangedEvent += SyncBiDirConfig;

			_Outputs.BTN_RefreshOutputs.Click += (s, e) => RefreshIOsParams(true);
			// A remote unit on the current port connecting or disconnecting after the first read
			// reloads the layout, because the counts may have changed.
			CiInfoHandler.Instance.RemoteUnitConnectionStateChanged += (port, _) =>
			{
				if (_Connected && port == Axis)
					Axis = _Axis;
			};
			BTN_OpenFuncsSummary.Visibility = Visibility.Collapsed;
			BTN_OpenFuncsSummary.Click += (s, e) => OpenFloatingFuncs?.Invoke();

			TAB_Buttons.ButtonClickedEvent += TAB_Buttons_Clicked;
			TAB_Buttons.AddButton("Discrete Inputs");
			TAB_Buttons.AddButton("Discrete Outputs");
			TAB_Buttons.AddButton("Central-i Remote Signals Multiplexer");

			// All three tabs are built here and the last used one is restored;
			// ValidateToolSupported rebuilds the tabs on each connect.
			TAB_Buttons.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(DiscreteIO_LastTabStr, "Discrete Inputs"));
		}


		public void Connect(string axis)
		{
			// Runs before anything else; on failure the notice stays shown and no commands are
			// bound or polled.
			ValidateToolSupported();
			if (!_IsToolSupported)
				return;
			// BiDirConfig is bound twice, once for each sub-page's box.
			_DSC.InitCommands(new List<MsgToControlArgs>()
			{
				new MsgToControlArgs("DInLog", _Inputs.SITB_DInLog),
				new MsgToControlArgs("DInFilt", _Inputs.SITB_DInFilt),
				new MsgToControlArgs("DInLogHigh", _Inputs.SITB_DInLogHigh),
				new MsgToControlArgs("BiDirConfig", _Inputs.SITB_BiDirConfig),

				new MsgToControlArgs("DOutPort", _Outputs.SITB_DOutPort),
				new MsgToControlArgs("DOutLog", _Outputs.SITB_DOutLog),
				new MsgToControlArgs("DOutType", _Outputs.SITB_DOutType),
				new MsgToControlArgs("UserPWM[1]", _Outputs.SDTB_UserPWM_1),
				new MsgToControlArgs("UserPWM[2]", _Outputs.SDTB_UserPWM_2),

				new MsgToControlArgs("BiDirConfig", _Outputs.SITB_BiDirConfig),
			});

			BTN_OpenFuncsSummary.Visibility = CommAPIWrapper.IdentityContainer.IsCiMaster ? Visibility.Visible : Visibility.Collapsed;

			if(_CiMuxSupported)
				_CiMux.InitUiOnConnect();

			_StatusHandler.Connect(axis, _StatusCommands);
			// Assigned last because the setter starts Refresh, which needs the commands and status
			// handler set up.
			Axis = axis;

		}

		public void Disconnect()
		{
			// Cleared first so a remote-connection event arriving during teardown does not reload
			// the page.
			_Connected = false;
			_StatusHandler.Disconnect(true);
			_DSC.ClearControls();
			_Inputs.HideUI();
			_Outputs.HideUI();
			_CiMux.HideUI();
		}

		public bool IsDataChanged()
		{
			return _Inputs.DataChanged || _Outputs.DataChanged || _CiMux.DataChanged;
		}

		public void RefreshAll() { RefreshIOsParams(false); }

		/// <summary>
		/// On a master, apply is asynchronous: GotAllDInMode, GotAllDOutMode and possibly
		/// SentNonZeroModes run before ContinueApplyAll. A non-master writes at once.
		/// </summary>
		public void ApplyAll()
		{

			// Validate configuration
			if (CommAPIWrapper.IdentityContainer.IsCiMaster)
			{
				// An invalid multiplexer setup stops apply before any controller traffic.
				if (_CiMuxSupported && !_CiMux.IsValid)
				{
					OnError("Invalid Multiplexer setup!\nEach port must be defined as a Source of signal or a Destination of a signal.\nFor every defined Source Unit, the Source Signal must be properly configured.");
					return;
				}
				// Passes the inputs' low DInMode values and the first character of Axis; the
				// result arrives in GotAllDInMode.
				_DInModeAllAxesGetter.BeginProcess("DInMode", "CiIdentity[5]", Axis[0], _Inputs.GetAllLowDInModes());
			}
			else
				ContinueApplyAll();
		}

		public void AppendSnapshotParams(SnapshotParams p)
		{
			try
			{
				// Uses an empty axis prefix; any exception is swallowed, so the snapshot goes on
				// without this page's parameters.
				var l = IOsParams.GetParams("");
				p.AppendParams(l);
			}
			catch {}
		}

		public void SetSubTool(string subTool) => TAB_Buttons.ClickButton(subTool);

		/// <summary>
		/// Shift binds tighter than &amp;, so this tests one bit of val; e.g. val 10 (binary 1010)
		/// has bit 1 set (10 &amp; 2 = 2) and bit 2 clear. In clean mode set bits show dark green.
		/// Otherwise a newly set bit on a transparent LED turns blue, a cleared bit turns
		/// transparent, and an LED that is already coloured keeps its colour while its bit stays
		/// set.
		/// </summary>
		internal static void SetLedColor(Led led, int bit, int val, bool setClean)
		{
			bool isSet = (val & 1 << bit) != 0;
			if (setClean)
			{
				led.LedColor = isSet ? (Brush)Commons.CLR_GreenDark : Brushes.Transparent;
				return;
			}
			if (led.LedColor == Brushes.Transparent && isSet)
				led.LedColor = Commons.CLR_Blue;
			else if (!isSet)
				led.LedColor = Brushes.Transparent;
		}

		/// <summary>
		/// Refreshes via Put/Get with the controller
		/// </summary>
		private void Refresh()
		{
			// The master path is asynchronous and continues in GotCiData. The other path is
			// synchronous, and NumOfIOs may throw for a product it cannot map, leaving an empty
			// layout.
			if (CommAPIWrapper.IdentityContainer.IsCiMaster)
				_RemoteUnitID.Refresh(Axis);
			else
			{
				try
				{
					NumOfIOs n = new NumOfIOs(CommAPIWrapper.IdentityContainer.ProductType, CommAPIWrapper.IdentityContainer.ProductVariant);
					_RemoteUnitID.SetForController(CommAPIWrapper.IdentityContainer.ProductType, CommAPIWrapper.IdentityContainer.ProductVariant);
					RefreshIOsUI(n);
				}
				catch (Exception e)
				{
					RefreshIOsUI(null);
					OnError(e.Message + "\nPlease contact Cynevex for support");
				}
			}
		}

		private void GotCiData()
		{
			try
			{
				// Turns a query error into an exception so the catch block handles it like any
				// other failure.
				if (_RemoteUnitID.IsError) throw new Exception(_RemoteUnitID.Error);
				SetCiState(_RemoteUnitID.RemoteConnected);
				var n = new NumOfIOs(_RemoteUnitID);
				// Mismatches between table counts and reported counts are only logged to the
				// history; the layout still uses the table counts in n.
				if (CiCommons.ValidateTables(_RemoteUnitID.RemoteConnected))
				{
					if (n.InLow != _RemoteUnitID.NumOfDIn)
						ModalDialogHandler.Instance.AddToHistory("Discrete Inputs", string.Format("Inputs Table ({0}) and Actual ({1}={2}) mismatch!", n.InLow, "CiIdentity[5]", _RemoteUnitID.NumOfDIn));
					if (n.Outputs != _RemoteUnitID.NumOfDOut)
						ModalDialogHandler.Instance.AddToHistory("Discrete Outputs", string.Format("Outputs Table ({0}) and Actual ({1}={2}) mismatch!", n.Outputs, "CiIdentity[6]", _RemoteUnitID.NumOfDOut));
					if (n.OutFullIso != _RemoteUnitID.NumOfDOutIsoFull)
						ModalDialogHandler.Instance.AddToHistory("Discrete Outputs", string.Format("Full Isolated Outputs Table ({0}) and Actual ({1}={2}) mismatch!", n.OutFullIso, "CiIdentity[7]", _RemoteUnitID.NumOfDOutIsoFull));
				}
				RefreshIOsUI(n);
			}
			catch (Exception e)
			{
				RefreshIOsUI(null);
				OnError(e.Message + "\nPlease contact Cynevex for support.");
			}
		}

		private void RefreshIOsUI(NumOfIOs nIOs)
		{
			var pInfo = HWInfoHandler.GetProductHWInfo(_RemoteUnitID);
			if (nIOs != null)
			{
				// Compares counts with the hardware database, with bidirectional I/Os removed from
				// each side; e.g. InLow 8, InHigh 4 and BidirIOs 2 gives 10, checked against
				// DInputs. On a mismatch the layout is built without hardware info.
				if(!HWInfoHandler.VerifyDbIntegrity(nIOs.InLow + nIOs.InHigh - nIOs.BidirIOs, pInfo?.DInputs) || !HWInfoHandler.VerifyDbIntegrity(nIOs.Outputs - nIOs.BidirIOs, pInfo?.DOutputs) || !HWInfoHandler.VerifyDbIntegrity(nIOs.BidirIOs, pInfo?.BiDirect))
				{
					HWInfoHandler.ShowIntegrityError("#Discrete IO's");
					pInfo = null;
				}
			}
			// May be called from a communication callback, so the layout update is marshalled to
			// the UI thread.
			Dispatcher.Invoke(() =>
			{
				_Inputs.UpdateLayout(nIOs, pInfo);
				_Outputs.UpdateLayout(nIOs, pInfo);
			});
			// Parameters are read only when counts are known; a null layout stops the chain here.
			if (nIOs != null)
				RefreshIOsParams(false);
		}

		private void RefreshIOsParams(bool outputsOnly)
		{
			// Read back in GotIOsParams; an outputs-only refresh leaves pending input edits
			// untouched.
			_RefreshingOutputsOnly = outputsOnly;
			var p = IOsParams.GetParams(Axis);
			_GetIOsParams.Send(p);
		}

		private bool _RefreshingOutputsOnly;
		private void GotIOsParams(List<SyvaZoEventArgs> results, string state)
		{
			// A non-empty state means failure; UploadEndedEvent is then not raised and _Connected
			// stays unchanged.
			if (!string.IsNullOrEmpty(state))
			{
				OnError(state);
				return;
			}
			var ip = new IOsParams(results);
			Dispatcher.Invoke(() =>
			{
				// Sync BiDir between the 2 UIs
				_SyncingBiDir = true;
				_Inputs.SITB_BiDirConfig.Value = ip.BiDirConfig;
				_Outputs.SITB_BiDirConfig.Value = ip.BiDirConfig;
				_SyncingBiDir = false;
				if (!_RefreshingOutputsOnly)
					_Inputs.UpdateParameters(ip);
				_Outputs.UpdateParameters(ip);
				if(_CiMuxSupported)
					_CiMux.UpdateParameters(ip);
			});
			_Connected = true;
			UploadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
		}

		private void SentIOsParams(List<SyvaZoEventArgs> results, string state)
		{
			if (!string.IsNullOrEmpty(state))
			{
				OnError(state);
				return;
			}
			// Clears the changed flags of the Inputs and Outputs sub-pages only after the write
			// succeeded.
			Dispatcher.Invoke(() =>
			{
				_Inputs.ClearDataChanged();
				_Outputs.ClearDataChanged();
			});
			DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
		}

		private void SetCiState(bool rmtConnected)
		{
			Dispatcher.Invoke(() =>
			{
				// The remote-disconnected notice is shown on both sub-pages whenever the remote
				// unit is not connected.
				_Inputs.TBLOCK_RemoteDis.Visibility = rmtConnected ? Visibility.Collapsed : Visibility.Visible;
				_Outputs.TBLOCK_RemoteDis.Visibility = rmtConnected ? Visibility.Collapsed : Visibility.Visible;
			});
		}

		/// <summary>
		/// Based on results from all axes, validate duplications.
		///Depending on result - either gets to 'GotAllDOutMode'
		/// </summary>
		private void GotAllDInMode()
		{
			// Any duplicates found among the collected input modes need the user's consent; Cancel
			// ends apply through DownloadEndedEvent with a message.
			var duplicates = _DInModeAllAxesGetter.GetDuplicatesStr(new List<int>() { 0, 1 }, "input");
			if(!string.IsNullOrEmpty(duplicates) && !ModalDialogHandler.Instance.Show("Discrete Inputs", "Duplicate inputs detected:\n(Desired inputs can be accessed by changing the active Port)\n\n" + duplicates + "\nContinue anyway?", EDialogTheme.Orange, "Yes", "Cancel"))
			{
				DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs("Apply all canceled"));
				return;
			}

			List<uint> allDOutModes = null;
			// The output modes are read on the UI thread into a local before the second getter
			// starts.
			Dispatcher.Invoke(() => allDOutModes = _Outputs.GetAllDOutModes());
			_DOutModeAllAxesGetter.BeginProcess("DOutMode", "CiIdentity[6]", Axis[0], allDOutModes);
		}

		private void GotAllDOutMode()
		{
			var dInPWMs = _DInModeAllAxesGetter.GetUnusedNonZeroData();
			var dOutPWMs = _DOutModeAllAxesGetter.GetUnusedNonZeroData();
			// With no unused non-zero modes on either side, apply goes straight on.
			if(dInPWMs.Count == 0 && dOutPWMs.Count == 0)
				ContinueApplyAll();
			else
			{
				var errMsg = "";
				if (dInPWMs.Count > 0)
					errMsg += AllModeAllAxesGetter.PortNonZeroVals.GetNonZeroMsgNoInstructions(dInPWMs, "DInMode");
				if (dOutPWMs.Count > 0)
					errMsg += AllModeAllAxesGetter.PortNonZeroVals.GetNonZeroMsgNoInstructions(dOutPWMs, "DOutMode");
				errMsg += "\nIt's strongly recommended to set the hidden definitions to '0'.\nSet to '0' prior to applying all?";
				var ret = ModalDialogHandler.Instance.ShowYesNoCancel(ToolStr, errMsg, EDialogTheme.Orange);
				switch (ret)
				{
					// Yes builds one assignment per entry, formatted as port, mnemonic, index and
					// value; e.g. port P, index 3, value v gives "PDInMode[3]=v". The result
					// continues in SentNonZeroModes.
					case EButtons.Buttons1:
						var line = new List<string>();
						foreach (var prt in dInPWMs)
							for (int i = 0; i < prt.NonZeroIndex.Count; i++)
								line.Add(string.Format("{0}{1}[{2}]={3}", prt.Port, "DInMode", prt.NonZeroIndex[i], prt.ValueToSet[i]));
						foreach (var prt in dOutPWMs)
							for (int i = 0; i < prt.NonZeroIndex.Count; i++)
								line.Add(string.Format("{0}{1}[{2}]={3}", prt.Port, "DOutMode", prt.NonZeroIndex[i], prt.ValueToSet[i]));
						_NonZeroModeSetter.Send(line);
						break;
					// No applies without changing the hidden modes; any other answer cancels.
					case EButtons.Buttons2:
						ContinueApplyAll();
						break;
					default:
						DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs("Apply all canceled"));
						break;
				}
			}
		}

		private void SentNonZeroModes(List<SyvaZoEventArgs> results, string error)
		{
			// If zeroing fails, apply stops; the main parameters are not sent.
			if (!string.IsNullOrEmpty(error))
				DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs("Failed setting hidden DInMode/DOutMode to '0'"));
			else
				ContinueApplyAll();
		}

		/// <summary>
		/// Reads UI to IOsParams and applys to controller
		/// </summary>
		private void ContinueApplyAll()
		{
			IOsParams p = new IOsParams();
			// All UI values are read on the UI thread, then the assignments are sent outside it.
			Dispatcher.Invoke(() =>
			{
				// BiDir config always are in sync in both In and Out
				p.BiDirConfig = _Inputs.SITB_BiDirConfig.Value;
				_Inputs.FillParamsForApplyAll(p);
				_Outputs.FillParamsForApplyAll(p);
				if (_CiMuxSupported)
					_CiMux.FillParamsForApplyAll(p);
			});
			_SendIOsParams.Send(p.GetAssignemts(Axis));
		}

		private bool _SyncingBiDir;
		private void SyncBiDirConfig(SmartIntTextBox sitb)
		{
			// Setting the box values below can raise DataChangedEvent again; the flag makes those
			// nested calls return at once.
			if (_SyncingBiDir) return;
			_SyncingBiDir = true;
			_Inputs.SITB_BiDirConfig.Value = sitb.Value;
			_Outputs.SITB_BiDirConfig.Value = sitb.Value;
			_SyncingBiDir = false;
		}

		private void OnError(string err)
		{
			// The modal dialog appears before listeners get ErrorEvent.
			ModalDialogHandler.Instance.Show(ToolStr, err);
			ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs(err));
		}

		private void ValidateToolSupported()
		{
			// Requires the DInPort, DOutSelect, DInMode and DOutMode mnemonics, both mode
			// mnemonics with MaxValue above 16000, and either a master or an FPGAVersion of at
			// least 3033.
			_IsToolSupported = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("DInPort") != null &&
				CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("DOutSelect") != null &&
				CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("DInMode") is MessageData Din && Din.MaxValue > 16000 &&
				CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("DOutMode") is MessageData Dout && Dout.MaxValue > 16000 &&
				(CommAPIWrapper.IdentityContainer.IsCiMaster ||
					(!CommAPIWrapper.IdentityContainer.IsCiMaster &&
					 (CommAPIWrapper.IdentityContainer.FPGAVersion >= 3033)));

			if (!_IsToolSupported)
				CC_IO.Content = _TDN;
			else
			{
				TAB_Buttons.ClearButtons();
				TAB_Buttons.AddButton("Discrete Inputs");
				TAB_Buttons.AddButton("Discrete Outputs");

				var lastTab = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(DiscreteIO_LastTabStr, "Discrete Inputs");
				// Only a master gets the multiplexer tab; a non-master whose saved tab was the
				// multiplexer falls back to Discrete Inputs.
				if (CommAPIWrapper.IdentityContainer.IsCiMaster)
				{
					_CiMuxSupported = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("CiMuxDir") != null;
					TAB_Buttons.AddButton("Central-i Remote Signals Multiplexer");
					TAB_Buttons.ClickButton(lastTab);
				}
				else
				{
					_CiMuxSupported = false;
					TAB_Buttons.ClickButton(lastTab == "Central-i Remote Signals Multiplexer" ? "Discrete Inputs" : lastTab);
				}
			}
		}
		private const string DiscreteIO_LastTabStr = "DiscreteIO_LastTab";
		/// <summary>
		/// Saves the tab name so the next constructor or connect restores it; an unknown name is
		/// still saved but leaves the content unchanged.
		/// </summary>
		private void TAB_Buttons_Clicked(object sender, SimpleEvent_EventArgs e)
		{
			SettingsHandler.Instance.SetSettingsData(DiscreteIO_LastTabStr, e.Message);
			BTN_InfoIO.ForceHideInfo();
			BTN_InfoMux.ForceHideInfo();
			switch (e.Message)
			{
				case "Discrete Inputs":
					CC_IO.Content = _Inputs;
					BTN_InfoIO.Visibility = Visibility.Visible;
					BTN_InfoMux.Visibility = Visibility.Collapsed;
					break;
				case "Discrete Outputs":
					CC_IO.Content = _Outputs;
					BTN_InfoIO.Visibility = Visibility.Visible;
					BTN_InfoMux.Visibility = Visibility.Collapsed;
					break;
				case "Central-i Remote Signals Multiplexer":
					CC_IO.Content = _CiMuxSupported ? _CiMux : _NoMux;
					BTN_InfoIO.Visibility = Visibility.Collapsed;
					BTN_InfoMux.Visibility = Visibility.Visible;
					break;
			}
		}
	}
}
