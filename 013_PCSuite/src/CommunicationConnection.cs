/*
 * Manages the page's editable list of saved controller connections. The list box holds
 * ConnectionDataWrapper items in stored order, and a form of combo boxes and text boxes shows the
 * selected entry. OnLoaded fills the combos and the list from ConnHandlerList,
 * SetConnectionDataToControls copies an entry into the form, and GetConnectionDataFromControls
 * builds a new entry back from it. Every change to the list ends in SaveList, which writes the
 * whole list and clears the dirty state. Edits set _IsDataChanged through key and selection
 * handlers, while _IgnoreSelection silences those handlers during bulk refills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuite.HelperClasses;
using PCSuiteCommons;
using PCSuiteControls;
using BrowseDlg = GeneralServices.BrowseDlgHelper;
using CommType = SyvaZo.Shared.ChannelType;
using Controls = System.Windows.Controls;
using Commons = PCSuiteCommons.Commons;

namespace PCSuite
{
	public partial class CommunicationConnection : IMainTool
	{
		/// <summary>
		/// Used as the title of every dialog this page shows.
		/// </summary>
		public static string ToolNameL { get { return MenuIcons.S_ManageConn; } }

		/// <summary>
		/// Set by any key-up or combo selection in the form and cleared by ClearChangedStatus;
		/// while true, switching or reordering entries asks whether to lose the edits.
		/// </summary>
		private bool _IsDataChanged;
		/// <summary>
		/// Raised around bulk clears and refills of the list box and port combo, so their selection
		/// events neither mark the form dirty nor load an entry.
		/// </summary>
		private bool _IgnoreSelection;
		/// <summary>
		/// Index of the entry last loaded into the form; the list selection handler compares
		/// against it to skip redundant loads and to restore the selection when the user declines
		/// to lose edits.
		/// </summary>
		private int _PrevSelectedIdx;


		public CommunicationConnection()
		{
			InitializeComponent();

			// The fixed-baud text starts hidden; the controller type handler shows it in place of
			// the baud combo for some controllers.
			TBLOCK_FixedBaud.Visibility = Visibility.Collapsed;
			// Toggling the check box reruns the port refresh, so the combo follows the new
			// all-ports setting.
			CHECKB_AllPorts.Click += (s, e) => { BTN_RefreshComPorts_OnClick(null, null); };

			// Only one of the two fast-acknowledgement notes is shown, chosen by whether the
			// system reports Windows with major version 10 or later.
			bool isWindows = System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
				&& Environment.OSVersion.Version.Major >= 10;
			TBLOCK_FastAckDis.Visibility = isWindows ? Visibility.Visible : Visibility.Collapsed;
			TBLOCK_FastAckNot.Visibility = isWindows ? Visibility.Collapsed : Visibility.Visible;

			// Keeps the push-port hint in step with every edit of the Ethernet port.
			SITB_ET_Port.TextChanged += (s, e) => UpdatePushPortHint(SITB_ET_Port.Text);
		}

		private void UpdatePushPortHint(string ethernetPort)
		{
			// The hint is cleared when the port text does not parse; otherwise it shows the port
			// plus 10, e.g. a port of 5000 gives a hint of 5010.
			if (!NumbersHelper.TryParseDisplayInt(ethernetPort, out int etherPort))
			{
				TBLOCK_PushPortHint.Text = "";
				return;
			}

			TBLOCK_PushPortHint.Text = Local.Format(Local.CommunicationConnection_EthernetPushEventsPortHint, NumbersHelper.ToDisplayIntStr(etherPort + 10));
		}


		#region IMainTool interface methods

		public void Connect(string axis) { }
		public void Disconnect() { }
		/// <summary>
		/// The host may leave without a question when nothing is dirty; otherwise the answer of the
		/// lose-changes dialog decides.
		/// </summary>
		public bool IsCanExitPage()
		{
			if (!_IsDataChanged)
			{
				return true;
			}

			return ModalDialogHandler.Instance.Show(ToolNameL, CommonStrings.LooseChanges, default(EDialogTheme), Local.Yes, Local.No);
		}
		public bool IsDataChanged() { return _IsDataChanged; }
		/// <summary>
		/// The page does not allow a connection and hides the shared communication, general and
		/// axis controls.
		/// </summary>
		public bool IsAllowedConnected() { return false; }
		public bool DoShowCommunicationCombo() { return false; }
		public bool DoShowGeneralButtons() { return false; }
		public bool DoShowAxisCombo() { return false; }
		public void AxisChanged(string axis) { }
		public void ViewChanged(string newView) { }

		#endregion

		#region Public Methods

		/// <summary>
		/// Add the connection data specificly created for the autodetect wizard into the main list, loaded when startng the PCSUite
		/// </summary>
		/// <param name="connectionData">The connection information that will be added, if one already exists with the same name, it will be overwritten</param>
		public void AddAutoConnectionFromWizard(ConnectionData connectionData)
		{
			// We need to be sure the connection item is already initiallized
			OnLoaded(null, null);

			// Existing entries are matched by comparing the wrappers' display strings, not by the
			// Name field alone.
			ConnectionDataWrapper autoConnection = new ConnectionDataWrapper(connectionData, false);
			int existingConnectionIndex = -1;
			for (int i = 0; i < LBOX_Connections.Items.Count; i++)
			{
				if (LBOX_Connections.Items[i].ToString() == autoConnection.ToString())
				{
					existingConnectionIndex = i;
					break;
				}
			}

			// An equal entry already at the top leaves the list untouched and skips the save; one
			// found lower is selected and removed through the delete handler, which also saves.
			if (existingConnectionIndex == 0)
			{
				return;
			}
			else if (existingConnectionIndex > 0)
			{
				LBOX_Connections.SelectedIndex = existingConnectionIndex;
				BTN_Delete_Click(null, null);
			}

			// Inserted at index 0, so the wizard's entry becomes the first in the stored list.
			LBOX_Connections.Items.Insert(0, new ConnectionDataWrapper(connectionData, false));

			SaveList();
		}
		#endregion

		/// <summary>
		/// add the specified communication type into the list
		/// </summary>
		private void BTN_Add_Click(object sender, RoutedEventArgs e)
		{
			// The name is checked against ConnHandlerList's list rather than against the list box
			// items.
			if (ConnHandlerList.Instance.ConnectionsDataList.Any(comm => comm.Name == TBOX_ConnName.Text))
			{
				ModalDialogHandler.Instance.Show(ToolNameL, Local.CommunicationConnection_Error_ConnectionNameExists, default(EDialogTheme), "", "");
				return;
			}
			// Clearing the dirty flag before selecting the new item keeps the list selection
			// handler from asking about lost edits; that handler then loads the new entry back
			// into the form.
			ClearChangedStatus();

			ConnectionData conn = GetConnectionDataFromControls();
			LBOX_Connections.Items.Add(new ConnectionDataWrapper(conn, false));
			LBOX_Connections.SelectedIndex = LBOX_Connections.Items.Count - 1;
			SaveList();
		}

		private void BTN_Update_Click(object sender, RoutedEventArgs e)
		{
			// Update needs a selected entry to replace.
			if (LBOX_Connections.SelectedIndex < 0)
			{
				return;
			}

			int selIdx = LBOX_Connections.SelectedIndex;

			// construct the communicateion type
			ConnectionData newConnectionData = GetConnectionDataFromControls();

			// make sure we don't have a connection with that same name
			if (((ConnectionDataWrapper)LBOX_Connections.Items[selIdx]).Data.Name != newConnectionData.Name
				&& ConnHandlerList.Instance.ConnectionsDataList.Any(comm => comm.Name == newConnectionData.Name))
			{
				ModalDialogHandler.Instance.Show(ToolNameL, Local.CommunicationConnection_Error_ConnectionNameExists, default(EDialogTheme), "", "");
				return;
			}

			// The name test above is skipped when the name is unchanged, so an entry can be edited
			// in place; the wrapper at the same index is replaced and reselected so the form stays
			// on it.
			LBOX_Connections.Items[selIdx] = new ConnectionDataWrapper(newConnectionData, false);
			LBOX_Connections.SelectedIndex = selIdx;

			SaveList();
		}

		private void BTN_Delete_Click(object sender, RoutedEventArgs e)
		{
			if (LBOX_Connections.SelectedIndex < 0)
			{
				return;
			}

			if (!IsLooseChangesIfMade())
			{
				return;
			}

			int idx = LBOX_Connections.SelectedIndex;
			LBOX_Connections.Items.RemoveAt(idx);
			_PrevSelectedIdx = -1;
			ClearChangedStatus();

			// The selection stays near the removed spot: index 0 stays 0, removing the last item
			// selects the new last one, and otherwise the same index now holds the following item.
			// For example, removing index 2 of 3 leaves 2 items and selects index 1.
			if (idx == 0)
			{ LBOX_Connections.SelectedIndex = 0; }
			else if (idx == (LBOX_Connections.Items.Count))
			{ LBOX_Connections.SelectedIndex = LBOX_Connections.Items.Count - 1; }
			else
			{ LBOX_Connections.SelectedIndex = idx; }

			SaveList();
		}

		private void BTN_Load_Click(object sender, RoutedEventArgs e)
		{
			// Replacing a non-empty list needs confirmation.
			if (LBOX_Connections.Items.Count > 0)
			{
				if (!ModalDialogHandler.Instance.Show(ToolNameL, Local.CommunicationConnection_Error_OverrideConnectionsList, default(EDialogTheme), Local.Yes, Local.No))
				{
					return;
				}
			}

			string outFileName = BrowseDlg.GetFileOpen("XML file|*.xml", "CommunicationConnection_Load_StartDirectory");
			if (string.IsNullOrEmpty(outFileName))
			{
				return;
			}

			// A null list from ReadListFromFile aborts with the current list unchanged; null
			// entries in a returned list are dropped below.
			List<ConnectionData> list = ConnHandlerList.Instance.ReadListFromFile(outFileName, true);
			if (list == null)
			{
				return;
			}

			// Selection events are silenced while the list box is emptied and refilled.
			_IgnoreSelection = true;
			LBOX_Connections.Items.Clear();
			foreach (ConnectionData comm in list.Where(comm => comm != null))
			{
				LBOX_Connections.Items.Add(new ConnectionDataWrapper(comm, false));
			}
			_IgnoreSelection = false;

			// When the file yields no entries, the list box is left empty and the method returns
			// before SaveList, so the stored list is not rewritten.
			if (LBOX_Connections.Items.Count == 0)
			{
				ModalDialogHandler.Instance.Show(ToolNameL, Local.CommunicationConnection_Error_EmptyConnectionsFile, default(EDialogTheme), "", "");
				ClearChangedStatus();
				return;
			}
			// The form is loaded explicitly because the selection handler skips its load when the
			// previous index was already 0.
			LBOX_Connections.SelectedIndex = 0;
			_PrevSelectedIdx = LBOX_Connections.SelectedIndex;

			SetConnectionDataToControls((LBOX_Connections.SelectedItem as ConnectionDataWrapper)?.Data);

			SaveList();

			ClearChangedStatus();
		}

		private void BTN_LoadAppend_Click(object sender, RoutedEventArgs e)
		{
			if (!IsLooseChangesIfMade())
			{
				return;
			}

			string outFileName = BrowseDlg.GetFileOpen("XML file|*.xml", "CommunicationConnection_LoadAppend_StartDirectory");
			if (string.IsNullOrEmpty(outFileName))
			{
				return;
			}

			List<ConnectionData> list = ConnHandlerList.Instance.ReadListFromFile(outFileName, true);
			if (list == null)
			{
				return;
			}

			// Entries whose name already exists in ConnHandlerList's list are skipped, and the
			// rest are appended; a single message reports that some were dropped.
			bool duplicateFound = false;
			foreach (var connData in list.Where(commHandler => commHandler != null))
			{
				if (ConnHandlerList.Instance.ConnectionsDataList.Any(comm => comm.Name == connData.Name))
				{
					duplicateFound = true;
				}
				else
				{
					LBOX_Connections.Items.Add(new ConnectionDataWrapper(connData, false));
				}
			}
			if (duplicateFound)
			{
				ModalDialogHandler.Instance.Show(ToolNameL, Local.CommunicationConnection_Error_DuplicateConnectionName, default(EDialogTheme), "", "");
			}

			LBOX_Connections.SelectedIndex = 0;
			_PrevSelectedIdx = LBOX_Connections.SelectedIndex;
			SaveList();

			ClearChangedStatus();
		}

		private void BTN_SaveAs_Click(object sender, RoutedEventArgs e)
		{
			if (!IsLooseChangesIfMade())
			{
				return;
			}

			string outFileName = BrowseDlg.GetFileSave("XML file|*.xml", "CommunicationConnection_SaveAs_StartDirectory");
			if (string.IsNullOrEmpty(outFileName))
			{
				return;
			}

			// Exports the list box entries, in displayed order, to the chosen file.
			ConnHandlerList.Instance.WriteList(LBOX_Connections.Items.Cast<ConnectionDataWrapper>().Select(d => d.Data).ToList(), outFileName, true);

			ClearChangedStatus();
		}

		/// <summary>
		/// raise the item in the list
		/// </summary>
		private void BTN_MoveUp_Click(object sender, RoutedEventArgs e)
		{
			// Nothing to do when no entry is selected or it is already first.
			if (LBOX_Connections.SelectedIndex <= 0)
			{
				return;
			}

			if (!IsLooseChangesIfMade())
			{
				return;
			}

			int currIndex = LBOX_Connections.SelectedIndex;
			int nextIndex = currIndex - 1;

			// The item is removed and reinserted one place higher, then reselected, and SaveList
			// persists the new order at once.
			ConnectionDataWrapper temp = (ConnectionDataWrapper)LBOX_Connections.SelectedItem;
			LBOX_Connections.Items.RemoveAt(currIndex);
			LBOX_Connections.Items.Insert(nextIndex, temp);

			LBOX_Connections.SelectedIndex = nextIndex;

			SaveList();
		}

		/// <summary>
		/// lower the item in the list
		/// </summary>
		private void BTN_MoveDown_Click(object sender, RoutedEventArgs e)
		{
			// Nothing to do when no entry is selected or it is already last.
			if (LBOX_Connections.SelectedIndex < 0 || LBOX_Connections.SelectedIndex == LBOX_Connections.Items.Count - 1)
			{
				return;
			}

			if (!IsLooseChangesIfMade())
			{
				return;
			}

			int currIndex = LBOX_Connections.SelectedIndex;
			int nextIndex = currIndex + 1;

			ConnectionDataWrapper temp = (ConnectionDataWrapper)LBOX_Connections.SelectedItem;
			LBOX_Connections.Items.RemoveAt(currIndex);
			LBOX_Connections.Items.Insert(nextIndex, temp);

			LBOX_Connections.SelectedIndex = nextIndex;

			SaveList();
		}

		private void BTN_TestConn_Click(object sender, RoutedEventArgs e)
		{
			// The test uses what the form currently shows, whether or not it has been added or
			// updated in the list.
			ConnectionData conn = GetConnectionDataFromControls();

			// we'll show the adapter choice dialog, so the user has the way to chose the wanted adapter in case of multiple adapters in the same network and to be sure there is connectivity otherwise
			if (conn.CommChannelType == ChannelType.Ethernet)
			{
				// net holds the first three octets and ip all four, both taken from the form;
				// closing the adapter window without a choice cancels the test.
				var net = $"{conn.ET_IP_1}.{conn.ET_IP_2}.{conn.ET_IP_3}";
				var ip = $"{conn.ET_IP_1}.{conn.ET_IP_2}.{conn.ET_IP_3}.{conn.ET_IP_4}";
				if (!EthernetServices.ShowAdapterSelectionWindow(net, ip, Application.Current.MainWindow))
				{
					return;
				}
			}

			// Any result other than Success is turned into text by ConnectResultInterpreter and
			// shown in an error dialog.
			ConnectResult res = CommAPIWrapper.Instance.TestConnection(conn, true);
			if (res == ConnectResult.Success)
			{
				ModalDialogHandler.Instance.Force(ToolNameL, Local.CommunicationConnection_Info_ConnectionTestedSuccessfully, EDialogTheme.Success);
				return;
			}

			ModalDialogHandler.Instance.Force(ToolNameL, Local.Format(Local.CommunicationConnection_Error_FailedToTestConnection, ConnectResultInterpreter.Interpret(res, false)), default(EDialogTheme));
		}

		private void BTN_RefreshComPorts_OnClick(object sender, RoutedEventArgs e)
		{
			// The current port is remembered so it survives the refill.
			string currentPort = (string)CBOX_RSCom.SelectedItem;

			// The check box state is passed straight to COMTools.GetFTDI_COMs.
			List<string> ports = COMTools.GetFTDI_COMs(CHECKB_AllPorts.IsChecked.GetValueOrDefault());

			_IgnoreSelection = true;
			CBOX_RSCom.Items.Clear();
			foreach (string port in ports)
			{
				CBOX_RSCom.Items.Add(port);
			}

			// A remembered port that is missing from the fresh list is added back and reported, so
			// the entry being edited keeps its saved port.
			if (currentPort != null && !ports.Contains(currentPort))
			{
				CBOX_RSCom.Items.Add(currentPort);
				ModalDialogHandler.Instance.Force(ToolNameL, Local.Format(Local.CommunicationConnection_Info_PortUnavailable, currentPort), EDialogTheme.Success);
			}

			CBOX_RSCom.SelectedItem = currentPort;
			_IgnoreSelection = false;
		}

		#region events

		private void CBOX_ControllerType_SelectionChanged(object sender, Controls.SelectionChangedEventArgs e)
		{
			// Marks the combo dirty first; the rest only adjusts which options are offered.
			CBOX_SelectionChanged(sender, e);

			if (CBOX_ControllerType.SelectedItem == null)
			{
				return;
			}

			string name = CBOX_ControllerType.SelectedItem.ToString();

			// True when the communication combo's selected text contains CAN, and false when
			// nothing is selected.
			bool isCANChannel = (CBOX_CommType.SelectedItem?.ToString().Contains("CAN")) ?? false;

			//Check if there are any need to change things
			if (name.Contains("AGM800"))
			{
				//Disable CAN option
				CBI_CAN.Visibility = Visibility.Collapsed;

				// For controllers whose name contains AGM800, the CAN item is hidden, a selected
				// CAN channel is moved to index 2 (Ethernet), and the baud combo gives way to the
				// fixed-baud text.
				if (isCANChannel)
				{ CBOX_CommType.SelectedIndex = 2; }

				//Change RS232 option
				CANVAS_RS232_Baud.Visibility = Visibility.Collapsed;
				TBLOCK_FixedBaud.Visibility = Visibility.Visible;

				return;
			}

			// These three controller names also lose CAN and are moved off it the same way, but
			// they keep the selectable RS-232 baud.
			if (name.Contains("AGD155-EC") || name.Contains("AGD101-EC") || name.Contains("AGD156-EC"))
			{
				//Disable CAN option
				CBI_CAN.Visibility = Visibility.Collapsed;

				if (isCANChannel)
				{ CBOX_CommType.SelectedIndex = 2; }

				//Change RS232 option
				CANVAS_RS232_Baud.Visibility = Visibility.Visible;
				TBLOCK_FixedBaud.Visibility = Visibility.Collapsed;

				return;
			}

			//enable back everything
			CBI_CAN.Visibility = Visibility.Visible;

			// Any other controller gets CAN and the baud combo back.
			CANVAS_RS232_Baud.Visibility = Visibility.Visible;
			TBLOCK_FixedBaud.Visibility = Visibility.Collapsed;
		}

		private void CBOX_CommType_SelectionChanged(object sender, Controls.SelectionChangedEventArgs e)
		{
			// By doing this quick trick we can easily show only the right items to the user
			ConnectionData tmpData = new ConnectionData();

			// Indexes follow the item order in the XAML: 0 is RS-232, 1 is CAN, 2 is Ethernet and
			// 3 is Simulation. Only the group for the chosen type stays visible, and Hidden keeps
			// its layout space.
			switch (CBOX_CommType.SelectedIndex)
			{
				case 0:	//RS-232
					tmpData.CommChannelType = CommType.RS_232;
					CANVAS_CAN_Params.Visibility = Visibility.Hidden;
					CANVAS_Ethernet_Params.Visibility = Visibility.Hidden;
					CANVAS_Simulation_Params.Visibility = Visibility.Hidden;
					CANVAS_RS_Params.Visibility = Visibility.Visible;
					break;
				case 1:	//CAN
					tmpData.CommChannelType = CommType.CAN;
					CANVAS_RS_Params.Visibility = Visibility.Hidden;
					CANVAS_Ethernet_Params.Visibility = Visibility.Hidden;
					CANVAS_Simulation_Params.Visibility = Visibility.Hidden;
					CANVAS_CAN_Params.Visibility = Visibility.Visible;
					break;
				case 2:	//ETHERNET TCP/IP
					tmpData.CommChannelType = CommType.Ethernet;
					CANVAS_CAN_Params.Visibility = Visibility.Hidden;
					CANVAS_RS_Params.Visibility = Visibility.Hidden;
					CANVAS_Simulation_Params.Visibility = Visibility.Hidden;
					CANVAS_Ethernet_Params.Visibility = Visibility.Visible;
					LBL_ET_Type.Content = "(TCP/IP)";
					break;
				case 3:
					tmpData.CommChannelType = CommType.Simulator;
					CANVAS_CAN_Params.Visibility = Visibility.Hidden;
					CANVAS_RS_Params.Visibility = Visibility.Hidden;
					CANVAS_Ethernet_Params.Visibility = Visibility.Hidden;
					CANVAS_Simulation_Params.Visibility = Visibility.Visible;
					break;
			}

			// A fresh ConnectionData of the chosen type resets only that group's fields, leaving
			// the name and controller type alone, before the combo itself is marked dirty.
			SetConnectionDataToControls(tmpData, true);
			CBOX_SelectionChanged(sender, e);
		}

		private void TBOX_KeyUp(object sender, KeyEventArgs e)
		{
			// Mark the box and GB as a dirty one
			((Controls.Control)sender).Foreground = Commons.CLR_Blue;
			// Any key release, including navigation keys, marks the form dirty.
			_IsDataChanged = true;
		}

		private void CBOX_SelectionChanged(object sender, Controls.SelectionChangedEventArgs e)
		{
			if (_IgnoreSelection)
			{
				return;
			}

			// Mark the box and GB as a dirty one
			((Controls.Control)sender).Foreground = Commons.CLR_Blue;
			_IsDataChanged = true;
		}

		private void LBOX_Connections_SelectionChanged(object sender, Controls.SelectionChangedEventArgs e)
		{
			// Skips bulk refills, an empty selection, and re-entry when the index equals the last
			// one loaded. The revert below relies on this, since setting SelectedIndex back raises
			// this handler again with the previous index.
			if (_IgnoreSelection || LBOX_Connections.SelectedIndex < 0
				|| _PrevSelectedIdx == LBOX_Connections.SelectedIndex)
			{
				return;
			}

			if (_IsDataChanged)
			{
				if (!ModalDialogHandler.Instance.Show(ToolNameL, CommonStrings.LooseChanges, default(EDialogTheme), Local.Yes, Local.No))
				{
					LBOX_Connections.SelectedIndex = _PrevSelectedIdx;
					return;
				}
			}

			ConnectionDataWrapper selectedConn = LBOX_Connections.SelectedItem as ConnectionDataWrapper;
			if (selectedConn == null)
			{
				return;
			}

			// The index is recorded before loading, so a later declined switch returns to this
			// entry.
			_PrevSelectedIdx = LBOX_Connections.SelectedIndex;
			SetConnectionDataToControls(selectedConn.Data);
			// IsDataChanged is set in SetConnectionDataToControls, so just force it again here
			ClearChangedStatus();
		}

		#endregion

		/// <summary>
		/// Asks for save question if the data has changed.
		/// </summary>
		/// <returns>True - we can exit (no change or user wants)</returns>
		private bool IsLooseChangesIfMade()
		{
			// when the content was changed but not saved in any way, pop open a warning
			if (!_IsDataChanged || ModalDialogHandler.Instance.Show(ToolNameL, CommonStrings.LooseChanges, default(EDialogTheme), Local.Yes, Local.No))
			{
				// Returns true when the form is clean or when the user agrees to lose the edits.
				return true;
			}

			return false;
		}

		/// <summary>
		/// Gets all the data from textboxes and sets all the controls
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// Runs on the Loaded event and also from AddAutoConnectionFromWizard, so every combo
			// and the list are rebuilt from scratch each time instead of appended to.
			CBOX_RSCom.Items.Clear();
			// The port list here always passes false, whatever the state of the all-ports check
			// box.
			foreach (string port in COMTools.GetFTDI_COMs(false))
			{
				CBOX_RSCom.Items.Add(port);
			}

			CBOX_ControllerType.Items.Clear();
			foreach (string controller in ProductsContainer.Instance.GetConnectionsStrings())
			{
				// Controller entries are wrapped in ComboBoxItem, which
				// SetConnectionDataToControls relies on when it casts each item.
				CBOX_ControllerType.Items.Add(new Controls.ComboBoxItem { Content = controller });
			}

			_IgnoreSelection = true;
			LBOX_Connections.Items.Clear();
			foreach (ConnectionData conn in ConnHandlerList.Instance.ConnectionsDataList)
			{
				LBOX_Connections.Items.Add(new ConnectionDataWrapper(conn, false));
			}
			_IgnoreSelection = false;

			// set all houses to load the data
			if (LBOX_Connections.Items.Count == 0)
			{
				// An empty stored list shows a blank entry with controller type 5, so the form
				// still has values to show.
				ConnectionData conn = new ConnectionData() { ControllerType = 5 };
				SetConnectionDataToControls(conn);
			}
			else
			{
				SetConnectionDataToControls((LBOX_Connections.Items[0] as ConnectionDataWrapper)?.Data);
			}

			// Cleared after filling because the combo selections made inside
			// SetConnectionDataToControls mark the form dirty.
			ClearChangedStatus();
			LBOX_Connections.SelectedIndex = 0;
			// _PrevSelectedIdx is synced to 0, so later list clicks are compared with the entry
			// already shown.
			_PrevSelectedIdx = LBOX_Connections.SelectedIndex;

		}

		private void ClearChangedStatus()
		{
			// Resets the dirty flag and repaints each control that can be marked blue; the port
			// box and the IP control use their own reset methods.
			_IsDataChanged = false;

			// paint all the controls to the default color
			TBOX_ConnName.Foreground = Brushes.Black;
			CBOX_CommType.Foreground = Brushes.Black;
			CBOX_ControllerType.Foreground = Brushes.Black;

			// can params
			CBOX_CANBoud.Foreground = Brushes.Black;
			CBOX_CANChannel.Foreground = Brushes.Black;
			TBOX_CANDSendAddress.Foreground = Brushes.Black;
			CBOX_CANDelay.Foreground = Brushes.Black;

			// rs232 params
			CBOX_RSCom.Foreground = Brushes.Black;
			CBOX_RSBaud.Foreground = Brushes.Black;

			SITB_ET_Port.SetNormalForeground();
			CTRL_IP.SetNoramlFG();
		}

		/// <summary>
		/// Gets all the data from textboxes
		/// </summary>
		private ConnectionData GetConnectionDataFromControls()
		{
			// A new ConnectionData is built on each call, and only the fields of the selected
			// channel type are filled from the form.
			ConnectionData conn = new ConnectionData() { Name = TBOX_ConnName.Text };

			if (!string.IsNullOrEmpty(CBOX_ControllerType.Text))
			{
				// Combo text of the form "prefix - name" is cut to the part after the first " - "
				// before the lookup; text without the separator is looked up whole. An empty combo
				// leaves ControllerType unset.
				int dashIdx = CBOX_ControllerType.Text.IndexOf(" - ", StringComparison.InvariantCulture);
				string controllerName = CBOX_ControllerType.Text;
				if (dashIdx >= 0)
				{
					controllerName = controllerName.Substring(dashIdx + " - ".Length);
				}
				conn.ControllerType = ProductsContainer.Instance.GetIDByName(controllerName);
			}

			switch (CBOX_CommType.SelectedIndex)
			{
				case 0:	//RS-232
					conn.CommChannelType = CommType.RS_232;
					int tmp;
					// The RS-232 baud comes from the selected ComboBoxItem's content, and the port
					// from the combo's text, so a re-added port name is kept.
					NumbersHelper.TryParseDisplayInt((CBOX_RSBaud.SelectedItem as Controls.ComboBoxItem).Content.ToString(), out tmp);
					conn.Rs232_BaudRate = tmp;
					conn.Rs232_PortName = CBOX_RSCom.Text;
					break;
				case 1:	//CAN
					conn.CommChannelType = CommType.CAN;
					NumbersHelper.TryParseDisplayInt(CBOX_CANBoud.SelectedItem.ToString(), out tmp);
					conn.CAN_BaudRate = tmp;
					// int.TryParse leaves tmp at 0 when the text does not parse.
					int.TryParse(CBOX_CANChannel.Text, out tmp);
					conn.CAN_Channel = tmp;
					int.TryParse(TBOX_CANDSendAddress.Text, out tmp);
					conn.CAN_SendAddress = tmp;
					// The receive address is always the send address plus one, e.g. a send address
					// of 10 gives a receive address of 11.
					conn.CAN_ReceiveAddress = tmp + 1;
					int.TryParse(CBOX_CANDelay.Text, out tmp);
					conn.CAN_Delay = tmp;
					break;
				case 2:	//ETHERNET TCP/IP
					conn.CommChannelType = CommType.Ethernet;
					conn.ET_Port = SITB_ET_Port.Value;
					conn.ET_IP_1 = CTRL_IP.IP1;
					conn.ET_IP_2 = CTRL_IP.IP2;
					conn.ET_IP_3 = CTRL_IP.IP3;
					conn.ET_IP_4 = CTRL_IP.IP4;
					break;
				case 3:
					conn.CommChannelType = ChannelType.Simulator;
					break;
			}

			return conn;
		}

		/// <summary>
		/// Sets the text boxes and controls to the connection type
		/// </summary>
		private void SetConnectionDataToControls(ConnectionData data, bool setCommunicationDataOnly = false)
		{
			// A null entry, such as from a selection that is not a wrapper, leaves the form as it
			// is.
			if (data == null)
			{
				return;
			}

			if (!setCommunicationDataOnly)
			{
				TBOX_ConnName.Text = data.Name;
				string controllerName = ProductsContainer.Instance.GetNameByID(data.ControllerType);
				foreach (Controls.ComboBoxItem item in CBOX_ControllerType.Items)
				{
					// The first controller item whose text contains the looked-up name is chosen,
					// which matches the "prefix - name" text that GetConnectionDataFromControls
					// cuts apart.
					if (((string)item.Content).Contains(controllerName))
					{
						CBOX_ControllerType.SelectedItem = item;
						break;
					}
				}

				// The channel enum's numeric value is used as the combo index, so the enum order
				// and the XAML item order must match. A type that is out of range, or whose item
				// is hidden (such as CAN for some controllers), clears the selection.
				int idx = (int)data.CommChannelType;
				if ((idx < CBOX_CommType.Items.Count) && ((Controls.ComboBoxItem)CBOX_CommType.Items[idx]).Visibility == Visibility.Visible)
				{
					CBOX_CommType.SelectedIndex = idx;
				}
				else
				{
					CBOX_CommType.SelectedIndex = -1;
				}
			}

			switch (data.CommChannelType)
			{
				case CommType.RS_232:
					// Unknown baud rates fall back to the 115200 item, and a saved port that is
					// not currently listed is added so it can be shown.
					CBOX_RSBaud.SelectedIndex = FromRsBaudToIndex(data.Rs232_BaudRate);
					if (CBOX_RSCom.Items.IndexOf(data.Rs232_PortName) < 0)
					{
						CBOX_RSCom.Items.Add(data.Rs232_PortName);
					}
					CBOX_RSCom.Text = data.Rs232_PortName;
					break;
				case CommType.CAN:
					CBOX_CANBoud.SelectedIndex = FromCanBaudToIndex(data.CAN_BaudRate);
					// Channel and delay are used directly as indexes, which the XAML items cover
					// from 0 to 3 and from 0 to 5.
					CBOX_CANChannel.SelectedIndex = data.CAN_Channel;
					TBOX_CANDSendAddress.Text = data.CAN_SendAddress.ToString();
					CBOX_CANDelay.SelectedIndex = data.CAN_Delay;
					break;
				case CommType.Ethernet:
					SITB_ET_Port.Value = data.ET_Port;
					CTRL_IP.IP1 = data.ET_IP_1;
					CTRL_IP.IP2 = data.ET_IP_2;
					CTRL_IP.IP3 = data.ET_IP_3;
					CTRL_IP.IP4 = data.ET_IP_4;
					break;
			}
		}

		private void SaveList()
		{
			// Persists every list box entry in displayed order, so the list box order is the
			// stored order, then clears the dirty state.
			ConnHandlerList.Instance.SaveList(LBOX_Connections.Items.Cast<ConnectionDataWrapper>().Select(d => d.Data).ToList());
			ClearChangedStatus();
		}

		#region ---baud rates ---
		/// <summary>
		/// Converts the baud rates to the index (of the UI - RS232)
		/// </summary>
		private static int FromRsBaudToIndex(int baudRate)
		{
			// Indexes follow the XAML item order, where 115200 sits at 3 and 57600 at 4; any other
			// rate maps to 3.
			switch (baudRate)
			{
				case 9600:
					return 0;
				case 19200:
					return 1;
				case 38400:
					return 2;
				case 115200:
					return 3;
				case 57600:
					return 4;
				default:
					return 3;
			}
		}

		/// <summary>
		/// Converts the baud rates to the index (of the UI - CAN)
		/// </summary>
		private static int FromCanBaudToIndex(int baudRate)
		{
			// converting the baud rates
			switch (baudRate)
			{
				// Indexes follow the XAML strings from 62500 to 1000000; unknown rates map to 4,
				// the 1000000 item.
				case 62500:
					return 0;
				case 125000:
					return 1;
				case 250000:
					return 2;
				case 500000:
					return 3;
				case 1000000:
					return 4;
				default:
					return 4;
			}
		}
		#endregion // ---baud rates ---
	}
}
