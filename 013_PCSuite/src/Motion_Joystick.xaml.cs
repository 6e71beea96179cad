/*
 * Hosts two joystick sub-tools, position and velocity, switched by tab buttons, and feeds both of
 * them the live analog input that the axis uses. On connect, on an axis change and on a
 * remote-unit change for this axis, it stops status polling and looks up the AInMode. That result
 * chooses which AInPort entry to poll. The status handler writes the polled value into a hidden
 * TextBox, and its text changes are pushed to both sub-tools. Apply and refresh act only on the
 * visible sub-tool, while the unsaved-changes check and snapshots cover both. The chosen tab is
 * saved in settings and restored at startup.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SyvaZo.Services;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib;
using QualaTix;
using PCSuiteControls;
using PCSuiteCommons;
using StatusesLib;
using ICiRemoteUnitAware = StatusesLib.ICiRemoteUnitAware;
using UserControl = System.Windows.Controls.UserControl;

namespace PCSuite
{
	/// <summary>
	/// Interaction logic for Motion_Joystick.xaml
	/// </summary>
	public partial class Motion_Joystick : StyledUserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage, ICiRemoteUnitAware
	{
		#region Members
		private readonly Joystick_Pos _JoystickPos = new Joystick_Pos();
		private readonly Joystick_Vel _JoystickVel = new Joystick_Vel();
		private readonly StatusHandler _StatusHandler;
		/// <summary>
		/// This list is reused and cleared before each reconnection, so only one AInPort entry is
		/// ever polled.
		/// </summary>
		private readonly List<MsgToControlArgs> _StatusCommands = new List<MsgToControlArgs>();
		private readonly GetAInModeIdxWithMode _GetAInMode = new GetAInModeIdxWithMode();
		/// <summary>
		/// The TextBox is never added to the layout. It only serves as the status handler's write
		/// target, and its TextChanged event relays the value.
		/// </summary>
		private readonly TextBox _TBOX_InPort = new TextBox();
		private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();
		private GraphicViewerControl _GraphicViewerControl;
		private string _Axis;
		/// <summary>
		/// This flag gates OnRemoteUnitConnectionChanged, so remote-unit events are ignored before
		/// Connect and after Disconnect.
		/// </summary>
		private bool _IsConnected;

		/// <summary>
		/// This is the settings key that stores the caption of the last chosen tab.
		/// </summary>
		private const string JoystickSubStr = "Joystick_SubTool";
		#endregion Members

		#region CTOR
		public Motion_Joystick()
		{
			InitializeComponent();

			_TBOX_InPort.TextChanged += TboxInPortOnTextChanged;

			_StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");

			// GotAInMode receives the result of the AInMode query started in
			// RefreshAInModeStatusHandler.
			_GetAInMode.OnDone += GotAInMode;

			TAB_Buttons.AddButton("Joystick Position", Local.Tab_JoyPos);
			TAB_Buttons.AddButton("Joystick Velocity", Local.Tab_JoyVel);
			TAB_Buttons.ButtonClickedEvent += TAB_Buttons_Clicked;
			// Reopens the tab saved by TAB_Buttons_Clicked, with "Joystick Position" as the
			// fallback value.
			TAB_Buttons.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(JoystickSubStr, "Joystick Position"));
		}
		#endregion CTOR

		#region IMainTool Server

		public void Connect(string axis)
		{
			// The listener is registered first, but OnRemoteUnitConnectionChanged still ignores
			// events until _IsConnected is set at the end of this method.
			CiInfoHandler.Instance.RegisterRemoteUnitListener(this);

			_Axis = axis;

			_JoystickPos.Connect(axis);
			_JoystickVel.Connect(axis);

			// _Axis must already be set here, because the lookup reads it.
			RefreshAInModeStatusHandler();

			_IsConnected = true;
		}

		public void Disconnect()
		{
			CiInfoHandler.Instance.UnregisterRemoteUnitListener(this);

			// _IsConnected is cleared before polling stops, so remote-unit events cannot restart
			// the lookup while the page is torn down.
			_IsConnected = false;

			_StatusHandler.Disconnect(true);

			_JoystickPos.Disconnect();
			_JoystickVel.Disconnect();
		}
		#endregion IMainTool Server

		#region IMasterPanelController Server

		public bool IsCanExitPage()
		{
			return !IsDataChanged() || ModalDialogHandler.Instance.Show(MenuIcons.S_MotionJoy, CommonStrings.LooseChanges, EDialogTheme.Default, Local.Yes, Local.No);
		}

		public bool IsDataChanged()
		{
			// Unsaved changes in either sub-tool count, including the tab that is hidden.
			return _JoystickPos.IsDataChanged || _JoystickVel.IsDataChanged;
		}

		public bool IsAllowedConnected()
		{
			return true;
		}

		public bool DoShowCommunicationCombo()
		{
			return true;
		}

		public bool DoShowGeneralButtons()
		{
			return true;
		}

		public bool DoShowAxisCombo()
		{
			return true;
		}

		public void AxisChanged(string axis)
		{
			_Axis = axis;
			// The status handler, both sub-tools and the input lookup all follow the new axis. The
			// lookup runs here even when the page is not connected.
			_StatusHandler.Axis = axis;

			_JoystickPos.Axis = axis;
			_JoystickVel.Axis = axis;

			RefreshAInModeStatusHandler();
		}


		public void ViewChanged(string newView)
		{
		}
		#endregion IMasterPanelController Server

		#region IRecordingTool Server
		public void SetGraphicControl(object graphicViewerControl)
		{
			_GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
			CC_DataRec.Content = _GraphicViewerControl;
		}

		public bool IsGraphicControlEnabledInCurrentView()
		{
			return true;
		}

		public void ForfeitGraphicControl(bool doForfeit)
		{
			CC_DataRec.Content = doForfeit ? _FloatingDataRecUsed : _GraphicViewerControl as UIElement;
		}
		#endregion IRecordingTool Server

		#region IApplyOrRefreshData Server
		public void ApplyAll()
		{
			// Only the visible sub-tool is applied. If CC_Main is empty, neither branch runs.
			if (CC_Main.Content is Joystick_Pos) _JoystickPos.ApplyAll();
			else if (CC_Main.Content is Joystick_Vel) _JoystickVel.ApplyAll();
		}

		public void RefreshAll()
		{
			if (CC_Main.Content is Joystick_Pos) _JoystickPos.RefreshAll();
			else if (CC_Main.Content is Joystick_Vel) _JoystickVel.RefreshAll();
		}
		#endregion IApplyOrRefreshData Server

		#region IPageWithStatus Server
		public void SetStatusControl(object statusControl)
		{
			StatusContainer.Content = statusControl;
		}

		public void AppendSnapshotParams(SnapshotParams p)
		{
			// Both sub-tools add to the snapshot, whichever tab is shown.
			_JoystickPos.AppendSnapshotParams(p);
			_JoystickVel.AppendSnapshotParams(p);
		}

		#endregion IPageWithStatus Server

		#region ICiRemoteUnitAware Server

		public void OnRemoteUnitConnectionChanged(string port, bool isConnected)
		{
			// Events for other ports, or events that arrive while the page is disconnected, are
			// ignored. The isConnected argument is not checked, so the lookup re-runs on both
			// connect and disconnect.
			if (_IsConnected && port == _Axis)
			{
				RefreshAInModeStatusHandler();
			}
		}
		#endregion ICiRemoteUnitAware Server

		#region Methods

		private void RefreshAInModeStatusHandler()
		{
			// Polling stops first so the old port is not read while the lookup runs.
			_StatusHandler.Disconnect(true);

			// If Start returns true, the result arrives later through GotAInMode. If it returns
			// false, the port is derived straight from the axis instead.
			if (_GetAInMode.Start(_Axis, 5))
				return;

			// For example, an axis whose ToAxisIdx() is 2 gives index 3, so both sub-tools show
			// "3" and the status command polls "AInPort[3]".
			int inPortIndex = _Axis.ToAxisIdx() + 1;

			_JoystickPos.SetInPortIndex(inPortIndex.ToString());
			_JoystickVel.SetInPortIndex(inPortIndex.ToString());

			_StatusCommands.Clear();
			_StatusCommands.Add(new MsgToControlArgs(string.Format("{0}[{1}]", "AInPort", inPortIndex), _TBOX_InPort));

			_StatusHandler.Connect(_Axis, _StatusCommands);
		}
		private void GotAInMode(int aInModeIdx, string error)
		{
			// Both sub-tools lose their port index first. Only the branch for an index other than
			// -1 and 0 sets it again.
			_JoystickPos.SetInPortIndex("");
			_JoystickVel.SetInPortIndex("");

			// On a CI master whose remote unit for this axis is disconnected, a dark red message
			// replaces the value and polling stays stopped.
			if (SyvaZo.CommAPIWrapper.IdentityContainer.IsCiMaster && !CiInfoHandler.Instance.IsPortConnected(_Axis.ToAxisChar()))
			{
				SetInPort(Local.CentralIRemoteUnitDisconnected, Commons.CLR_RedDark, null);
				return;
			}

			// A read error or an unassigned input (-1) shows a blue message and leaves polling
			// stopped.
			if (!string.IsNullOrEmpty(error))
			{
				SetInPort(Local.Format(Local.ErrorReadingAInMode1, "AInMode"), Commons.CLR_Blue, null);
				return;
			}

			if (aInModeIdx == -1)
			{
				SetInPort(Local.Format(Local.JoystickNotAssigned, "AInMode"), Commons.CLR_Blue, null);
				return;
			}

			string inPort;
			// Index 0 polls the unindexed AInPort and leaves the index empty. For example,
			// aInModeIdx 2 sets index "2" on both sub-tools and polls "AInPort[2]".
			if (aInModeIdx == 0)
			{
				inPort = "AInPort";
			}
			else
			{
				_JoystickPos.SetInPortIndex(aInModeIdx.ToString());
				_JoystickVel.SetInPortIndex(aInModeIdx.ToString());
				inPort = string.Format("{0}[{1}]", "AInPort", aInModeIdx);
			}

			// The reconnection is run on the UI thread through the synchronous Dispatcher.Invoke,
			// because _TBOX_InPort belongs to that thread while this callback may run on another.
			Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
			{
				if (!_IsConnected)
					return;
				_StatusCommands.Clear();
				_StatusCommands.Add(new MsgToControlArgs(inPort, _TBOX_InPort));
				_StatusHandler.Connect(_Axis, _StatusCommands);
			}));
		}

		private void TboxInPortOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
		{
			// Relays each polled value in blue, with a tooltip built from the text box's ToolTip.
			SetInPort(_TBOX_InPort.Text, Commons.CLR_Blue, Local.Format(Local.Joystick_InPortTooltip, _TBOX_InPort.ToolTip));
		}

		private void SetInPort(string text, SolidColorBrush color, string tt)
		{
			// Status messages and live values take the same path to both sub-tools, so the two
			// tabs show the same input line.
			_JoystickPos.SetInPortVal(text, color, tt);
			_JoystickVel.SetInPortVal(text, color, tt);
		}

		private void TAB_Buttons_Clicked(object sender, SimpleEvent_EventArgs e)
		{
			// Any caption other than "Joystick Position" selects the velocity tool.
			if (e.Message == "Joystick Position")
			{
				CC_Main.Content = _JoystickPos;
			}
			else
			{
				CC_Main.Content = _JoystickVel;
			}

			// The caption is saved so the constructor reopens the same tab next time.
			SettingsHandler.Instance.SetSettingsData(JoystickSubStr, e.Message);
		}
		#endregion Methods
	}
}
