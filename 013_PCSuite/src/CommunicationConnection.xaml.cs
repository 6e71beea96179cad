/*
 * Edits, reorders, imports and exports the list of saved communication connections, shown as
 * ConnectionDataWrapper items in LBOX_Connections. OnLoaded fills the port and controller combos
 * and copies ConnHandlerList's stored list into the list box. The edit fields are turned into a
 * ConnectionData by GetConnectionDataFromControls and filled back from one by
 * SetConnectionDataToControls. Each handler that changes the list ends in SaveList, which hands
 * the whole list to ConnHandlerList and clears the changed mark. _IsDataChanged, _IgnoreSelection
 * and _PrevSelectedIdx are shared by every handler and decide when the user is asked before losing
 * edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuite;
using PCSuite.HelperClasses;
using PCSuiteCommons;
using PCSuiteControls;

namespace PCSuite
{
    public partial class CommunicationConnection : UserControl , IMainTool
    {
        /// <summary>
        /// Set by any key-up in a text box or any combo change not done under _IgnoreSelection.
        /// Cleared only by ClearChangedStatus. Checked before leaving the page, switching items,
        /// deleting, moving, appending and saving to a file.
        /// </summary>
        private bool _IsDataChanged;
        /// <summary>
        /// Raised while code refills a combo or the list box, so the two selection handlers neither
        /// mark the fields changed nor load an item during the refill.
        /// </summary>
        private bool _IgnoreSelection;

        /// <summary>
        /// Index of the item whose data is in the edit fields. It is used to put back a selection
        /// the user cancels, and to skip a selection event for that same index.
        /// </summary>
        private int _PrevSelectedIdx;

        /// <summary>
        /// Title passed to every dialog this page opens.
        /// </summary>
        public static string ToolNameL { get { return QualaTix.MenuIcons.S_ManageConn; } }

        public CommunicationConnection()
        {
            InitializeComponent();
            // Only one extra panel is shown, and the debug check wins if both flags are set.
            if (AssemblyVersionContainer.IsUser1Debug)
            {
                User1Debug.Visibility = Visibility.Visible;
            }
            else if (AssemblyVersionContainer.IsUser1Tests)
            {
                User1Tests.Visibility = Visibility.Visible;
            }
            // The refresh handler uses neither argument, so it can be called with nulls whenever
            // the "all ports" box is clicked.
            CHECKB_AllPorts.Click += (s, e) => BTN_RefreshComPorts_OnClick(null, null);
        }

        #region IMainTool

        /// <summary>
        /// This page never connects, so the connection members of IMainTool do nothing, and the
        /// members below hide the shared communication combo, axis combo and general buttons.
        /// </summary>
        public void Connect(string axis)
        {
            return;
        }

        public void Disconnect()
        {
            return;
        }

        /// <summary>
        /// Returns true without asking when nothing was edited; otherwise the dialog's Yes/No
        /// result decides.
        /// </summary>
        public bool IsCanExitPage()
        {
            if (!_IsDataChanged) return true;

            return ModalDialogHandler.Instance.Show(ToolNameL, "Are you sure you wish to lose your changes?", EDialogTheme.NoError, "Yes", "No");
        }

        public bool IsDataChanged()
        {
            return _IsDataChanged;
        }

        public bool IsAllowedConnected()
        {
            return false;
        }

        public bool DoShowCommunicationCombo()
        {
            return false;
        }

        public bool DoShowGeneralButtons()
        {
            return false;
        }

        public bool DoShowAxisCombo()
        {
            return false;
        }

        public void AxisChanged(string axis)
        {
            return;
        }

        public void ViewChanged(string newView)
        {
            return;
        }

        /// <summary>
        /// OnLoaded first reloads the combos and list from ConnHandlerList, which replaces whatever
        /// is in the edit fields. A match is an item whose wrapper ToString equals the new one's.
        /// For example, a match at index 3 is selected and deleted, and the new entry is then put
        /// at index 0 and saved.
        /// </summary>
        public void AddAutoConnectionFromWizard(ConnectionData connectionData)
        {
            OnLoaded(null, null);
            var wrapper = new ConnectionDataWrapper(connectionData);

            int existingIndex = -1;
            for (int i = 0; i < LBOX_Connections.Items.Count; i++)
            {
                if (LBOX_Connections.Items[i].ToString() != wrapper.ToString()) continue;

                existingIndex = i;
                break;
            }

            // The same connection is already first, so nothing is changed or saved.
            if (existingIndex == 0) return;

            if (existingIndex > 0)
            {
                LBOX_Connections.SelectedIndex = existingIndex;
                BTN_Delete_Click(null, null);
            }

            LBOX_Connections.Items.Insert(0, new ConnectionDataWrapper(connectionData));
            SaveList();
        }

        #endregion

        #region Events

        #region Buttons click

        /// <summary>
        /// The name is compared with ConnHandlerList's list, which SaveList is given after every
        /// list change.
        /// </summary>
        private void BTN_Add_Click(object sender, RoutedEventArgs e)
        {
            if (ConnHandlerList.Instance.ConnectionsDataList.Any(comm => comm.Name == TBOX_ConnName.Text))
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "The selected connection name already exist.\nPlease select another name", EDialogTheme.NoError, "", "");
                return;
            }
            // Cleared before selecting the new last item, so the list selection handler does not
            // ask about losing the edits that were just added.
            ClearChangedStatus();
            ConnectionData connectionData = GetConnectionDataFromControls();
            LBOX_Connections.Items.Add(new ConnectionDataWrapper(connectionData));
            LBOX_Connections.SelectedIndex = LBOX_Connections.Items.Count - 1;
            SaveList();
        }

        private void BTN_Update_Click(object sender, RoutedEventArgs e)
        {
            if (LBOX_Connections.SelectedIndex < 0) return;
            int selectedIndex = LBOX_Connections.SelectedIndex;
            ConnectionData newConnectionData = GetConnectionDataFromControls();
            // The duplicate check runs only when the name was changed, so an item can be updated
            // under its own name.
            if (((ConnectionDataWrapper)LBOX_Connections.Items[selectedIndex]).Data.Name != newConnectionData.Name &&
                ConnHandlerList.Instance.ConnectionsDataList.Any(comm => comm.Name == newConnectionData.Name))
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "The selected connection name already exist.\nPlease select another name", EDialogTheme.NoError, "", "");
                return;
            }
            LBOX_Connections.Items[selectedIndex] = new ConnectionDataWrapper(newConnectionData);
            // _PrevSelectedIdx already equals selectedIndex here, so the selection handler returns
            // without asking, and SaveList then clears the changed mark.
            LBOX_Connections.SelectedIndex = selectedIndex;
            SaveList();
        }

        private void BTN_Delete_Click(object sender, RoutedEventArgs e)
        {
            if (LBOX_Connections.SelectedIndex < 0) return;
            if (!IsLooseChangesIfMade()) return;
            int selectedIndex = LBOX_Connections.SelectedIndex;
            LBOX_Connections.Items.RemoveAt(selectedIndex);
            // Reset so the index chosen below never equals it, and the selection handler loads the
            // item now at that place. ClearChangedStatus keeps that handler from asking again.
            _PrevSelectedIdx = -1;
            ClearChangedStatus();
            // With 5 items, deleting index 4 leaves 4 items, so index 3 is selected. Deleting
            // index 2 selects index 2, which now holds the next item.
            if (selectedIndex == 0)
                LBOX_Connections.SelectedIndex = 0;
            else if (selectedIndex == LBOX_Connections.Items.Count)
                LBOX_Connections.SelectedIndex = LBOX_Connections.Items.Count - 1;
            else LBOX_Connections.SelectedIndex = selectedIndex;
            SaveList();
        }

        private void BTN_Load_Click(object sender, RoutedEventArgs e)
        {
            // The user is asked to confirm only when the list has items. A null result from the
            // reader leaves the list as it is.
            if (LBOX_Connections.Items.Count > 0 && !ModalDialogHandler.Instance.Show(ToolNameL, "Are you sure you wish to override the connections list?", EDialogTheme.NoError, "Yes", "No")) return;
            string fileName = BrowseDlgHelper.GetFileOpen("XML file|*.xml", "CommunicationConnection_Load_StartDirectory");
            if (string.IsNullOrEmpty(fileName)) return;
            List<ConnectionData> retConnections = ConnHandlerList.Instance.ReadListFromFile(fileName, true);
            if (retConnections == null) return;

            // Under _IgnoreSelection the clear and refill raise no prompt and load no item. Null
            // entries from the file are skipped.
            _IgnoreSelection = true;
            LBOX_Connections.Items.Clear();
            foreach (ConnectionData connectionData in retConnections.Where(comm => comm != null))
            {
                LBOX_Connections.Items.Add(new ConnectionDataWrapper(connectionData));
            }
            _IgnoreSelection = false;
            if (LBOX_Connections.Items.Count == 0)
            {
                // The method returns here before SaveList is called.
                ModalDialogHandler.Instance.Show(ToolNameL, "Empty connections file was loaded.", EDialogTheme.NoError, "", "");
                ClearChangedStatus();
                return;
            }
            LBOX_Connections.SelectedIndex = 0;
            // Set after the selection, because if the old index was already 0 the handler returned
            // early and the fields were not loaded; the next line loads them either way.
            _PrevSelectedIdx = LBOX_Connections.SelectedIndex;
            SetConnectionDataToControls((LBOX_Connections.SelectedItem as ConnectionDataWrapper)?.Data); // when saving, this is the only way to save NonVisibleSettings
            SaveList();
            ClearChangedStatus();
        }

        private void BTN_LoadAppend_Click(object sender, RoutedEventArgs e)
        {
            if (!IsLooseChangesIfMade()) return;

            string fileName = BrowseDlgHelper.GetFileOpen("XML file|*.xml", "CommunicationConnection_LoadAppend_StartDirectory");
            if (string.IsNullOrEmpty(fileName)) return;
            List<ConnectionData> retConnections = ConnHandlerList.Instance.ReadListFromFile(fileName, true);

            if (retConnections == null) return;
            bool duplicateNameFound = false;
            // Each name from the file is compared with ConnHandlerList's list. Entries with a
            // matching name are skipped, and one message covers all of them.
            foreach (ConnectionData connData in retConnections.Where(commHandler => commHandler != null))
            {
                if (ConnHandlerList.Instance.ConnectionsDataList.Any(comm => comm.Name == connData.Name))
                {
                    duplicateNameFound = true;
                    continue;
                }

                LBOX_Connections.Items.Add(new ConnectionDataWrapper(connData));
            }

            if (duplicateNameFound)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Some items weren't appended, due to duplicate Connection Name.", EDialogTheme.NoError, "", "");
            }
            LBOX_Connections.SelectedIndex = 0;
            _PrevSelectedIdx = LBOX_Connections.SelectedIndex;
            SaveList();
            ClearChangedStatus();
        }

        private void BTN_SaveAs_Click(object sender, RoutedEventArgs e)
        {
            if (!IsLooseChangesIfMade()) return;

            string fileName = BrowseDlgHelper.GetFileSave("XML file|*.xml", "CommunicationConnection_SaveAs_StartDirectory");
            if (string.IsNullOrEmpty(fileName)) return;
            // Writes the items in the list box, not any unsaved edits in the fields.
            ConnHandlerList.Instance.WriteList(LBOX_Connections.Items.Cast<ConnectionDataWrapper>().Select(d => d.Data).ToList(), fileName, true);
            ClearChangedStatus();
        }

        private void BTN_RefreshComPorts_OnClick(object sender, RoutedEventArgs e)
        {
            // Kept so the same port can be selected again after the combo is rebuilt.
            var selectedItem = (string)CBOX_RSCom.SelectedItem;

            // Passing true when "all ports" is checked asks for every port instead of the default
            // set.
            List<string> comPorts = COMTools.GetFTDI_COMs(CHECKB_AllPorts.IsChecked == true);
            _IgnoreSelection = true;
            CBOX_RSCom.Items.Clear();
            foreach (string com in comPorts)
            {
                CBOX_RSCom.Items.Add(com);
            }
            // For example, with COM7 selected and a scan that returns COM3 and COM4, the combo
            // holds COM3, COM4 and COM7, COM7 stays selected, and a note is shown.
            if (selectedItem != null && !comPorts.Contains(selectedItem)) // If currently selected item is not in list, add it and inform
            {
                CBOX_RSCom.Items.Add(selectedItem);
                ModalDialogHandler.Instance.Force(ToolNameL, "Note: " + selectedItem + " is unavailable", EDialogTheme.IsAllGood);
            }
            CBOX_RSCom.SelectedItem = selectedItem;
            _IgnoreSelection = false;
        }


        #region Buttons that doesnt effect "_IsDataChanged"

        private void BTN_MoveUp_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens at the top or when nothing is selected. The item is removed and put
            // back one place higher, and the new order is saved.
            if (LBOX_Connections.SelectedIndex <= 0) return;
            if (!IsLooseChangesIfMade()) return;
            int selectedIndex = LBOX_Connections.SelectedIndex;
            int newIndex = selectedIndex - 1;
            var selectedItem = (ConnectionDataWrapper)LBOX_Connections.SelectedItem;
            LBOX_Connections.Items.RemoveAt(selectedIndex);
            LBOX_Connections.Items.Insert(newIndex, selectedItem);
            LBOX_Connections.SelectedIndex = newIndex;
            SaveList();
        }

        private void BTN_MoveDown_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens at the bottom or when nothing is selected.
            if (LBOX_Connections.SelectedIndex < 0 || LBOX_Connections.SelectedIndex == LBOX_Connections.Items.Count - 1) return;
            if (!IsLooseChangesIfMade()) return;
            int selectedIndex = LBOX_Connections.SelectedIndex;
            int newIndex = selectedIndex + 1;
            var selectedItem = (ConnectionDataWrapper)LBOX_Connections.SelectedItem;
            LBOX_Connections.Items.RemoveAt(selectedIndex);
            LBOX_Connections.Items.Insert(newIndex, selectedItem);
            LBOX_Connections.SelectedIndex = newIndex;
            SaveList();
        }

        private void BTN_TestConn_Click(object sender, RoutedEventArgs e)
        {
            // Tests the values now in the fields, so edits can be tried before they are saved.
            ConnectionData connectionData = GetConnectionDataFromControls();
            ConnectResult connRet = CommAPIWrapper.Instance.TestConnection(connectionData, true);
            if (connRet == ConnectResult.Success)
            {
                ModalDialogHandler.Instance.Force(ToolNameL, "Connection tested successfully", EDialogTheme.IsAllGood);
                return;
            }

            ModalDialogHandler.Instance.Force(ToolNameL, "Failed to test Connection:\n" + ConnectResultInterpreter.Interpret(connRet), EDialogTheme.NoError);
        }

        private void CBOX_CommType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var newConnData = new ConnectionData();
            // Index order is 0 Serial, 1 CAN, 2 Ethernet, 3 Simulation, 4 Udp, 5 Optima, the same
            // order GetConnectionDataFromControls uses. SetConnectionDataToControls instead casts
            // the channel enum to the index, so a saved item selects the right entry only when the
            // enum's values follow this order.
            switch (CBOX_CommType.SelectedIndex)
            {
                case 0:
                // Serial and Optima share the RS panel. Ethernet and Udp share the Ethernet panel
                // and differ only in the label.
                case 5:
                    newConnData.CommChannelType = CBOX_CommType.SelectedIndex == 0 ? ChannelType.Serial : ChannelType.Optima;
                    CANVAS_CAN_Params.Visibility = Visibility.Hidden;
                    CANVAS_Ethernet_Params.Visibility = Visibility.Hidden;
                    CANVAS_Simulation_Params.Visibility = Visibility.Hidden;
                    CANVAS_RS_Params.Visibility = Visibility.Visible;
                    break;
                case 1:
                    newConnData.CommChannelType = ChannelType.CAN;
                    CANVAS_RS_Params.Visibility = Visibility.Hidden;
                    CANVAS_Ethernet_Params.Visibility = Visibility.Hidden;
                    CANVAS_Simulation_Params.Visibility = Visibility.Hidden;
                    CANVAS_CAN_Params.Visibility = Visibility.Visible;
                    break;
                case 2:
                    newConnData.CommChannelType = ChannelType.Ethernet;
                    CANVAS_CAN_Params.Visibility = Visibility.Hidden;
                    CANVAS_RS_Params.Visibility = Visibility.Hidden;
                    CANVAS_Simulation_Params.Visibility = Visibility.Hidden;
                    CANVAS_Ethernet_Params.Visibility = Visibility.Visible;
                    LBL_ET_Type.Content = "(TCP/IP)";
                    break;
                case 3:
                    newConnData.CommChannelType = ChannelType.Simulation;
                    CANVAS_CAN_Params.Visibility = Visibility.Hidden;
                    CANVAS_RS_Params.Visibility = Visibility.Hidden;
                    CANVAS_Ethernet_Params.Visibility = Visibility.Hidden;
                    CANVAS_Simulation_Params.Visibility = Visibility.Visible;
                    break;
                case 4:
                    newConnData.CommChannelType = ChannelType.Udp;
                    CANVAS_CAN_Params.Visibility = Visibility.Hidden;
                    CANVAS_RS_Params.Visibility = Visibility.Hidden;
                    CANVAS_Simulation_Params.Visibility = Visibility.Hidden;
                    CANVAS_Ethernet_Params.Visibility = Visibility.Visible;
                    LBL_ET_Type.Content = "(UDP)";
                    break;
            }
            // A new ConnectionData with only the channel type set refills that channel's fields
            // from its defaults, while the name and controller type stay as they are.
            SetConnectionDataToControls(newConnData, true);
            // A change of channel type counts as an edit, so the combo turns blue and the data is
            // marked changed.
            CBOX_SelectionChanged(sender, e);
        }

        #endregion

        #endregion

        #region Text and Combo

        /// <summary>
        /// Any key released in the box, even one that changes no text, marks the data changed.
        /// </summary>
        private void TBOX_KeyUp(object sender, KeyEventArgs e)
        {
            ((Control)sender).Foreground = Commons.CLR_Blue;
            _IsDataChanged = true;
        }

        private void CBOX_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IgnoreSelection) return;

            ((Control)sender).Foreground = Commons.CLR_Blue;
            _IsDataChanged = true;
        }

        #endregion

        #region Contol's Events

        private void LBOX_Connections_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The last check also stops the handler when the revert below raises the event again,
            // so the user is not asked twice.
            if (_IgnoreSelection ||
                LBOX_Connections.SelectedIndex < 0 ||
                _PrevSelectedIdx == LBOX_Connections.SelectedIndex) return;

            if (_IsDataChanged && !ModalDialogHandler.Instance.Show(ToolNameL, "Are you sure you wish to lose your changes?", EDialogTheme.NoError, "Yes", "No"))
            {
                // If the user refuses, the old item is selected again and its unsaved edits stay
                // in the fields.
                LBOX_Connections.SelectedIndex = _PrevSelectedIdx;
                return;
            }

            if (!(LBOX_Connections.SelectedItem is ConnectionDataWrapper connData)) return;
            _PrevSelectedIdx = LBOX_Connections.SelectedIndex;
            SetConnectionDataToControls(connData.Data);
            ClearChangedStatus();
        }

        #endregion

        #endregion

        #region Private

        /// <summary>
        /// If there are no changes, or the user agrees to lose them, this returns true. Otherwise
        /// it returns false, the changes are kept, and callers stop.
        /// </summary>
        private bool IsLooseChangesIfMade()
        {
            if (!_IsDataChanged || ModalDialogHandler.Instance.Show(ToolNameL, "Are you sure you wish to lose your changes?", EDialogTheme.NoError, "Yes", "No"))
                return true;
            return false;
        }

        /// <summary>
        /// The port combo lists the default set of ports, and the controller combo lists the
        /// strings from ProductsContainer.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            CBOX_RSCom.Items.Clear();
            List<string> comPorts = COMTools.GetFTDI_COMs(false);
            foreach (string com in comPorts)
            {
                CBOX_RSCom.Items.Add(com);
            }
            CBOX_ControllerType.Items.Clear();
            List<string> connectionsStrings = ProductsContainer.Instance.GetConnectionsStrings();
            foreach (string s in connectionsStrings)
            {
                CBOX_ControllerType.Items.Add(new ComboBoxItem() { Content = s });
            }

            _IgnoreSelection = true;
            LBOX_Connections.Items.Clear();
            foreach (ConnectionData connectionData in ConnHandlerList.Instance.ConnectionsDataList)
            {
                LBOX_Connections.Items.Add(new ConnectionDataWrapper(connectionData));
            }
            _IgnoreSelection = false;
            // With no saved connections, the fields show a blank ConnectionData with
            // ControllerType 5.
            if (LBOX_Connections.Items.Count == 0)
            {
                var emptyData = new ConnectionData() { ControllerType = 5 };
                SetConnectionDataToControls(emptyData);
            }
            else SetConnectionDataToControls((LBOX_Connections.Items[0] as ConnectionDataWrapper)?.Data);
            // Filling the fields changes combos, and their handlers set the changed mark. Clearing
            // it before selecting index 0 keeps the selection handler from asking to lose changes.
            ClearChangedStatus();
            LBOX_Connections.SelectedIndex = 0;
            _PrevSelectedIdx = LBOX_Connections.SelectedIndex;
        }

        /// <summary>
        /// Every editable field must be reset here, or its blue mark and changed state stay after a
        /// save or reload. The port box and IP control reset through their own methods.
        /// </summary>
        private void ClearChangedStatus() // Must not be static, because controls are not static!
        {
            _IsDataChanged = false;
            TBOX_ConnName.Foreground = System.Windows.Media.Brushes.Black;
            CBOX_CommType.Foreground = System.Windows.Media.Brushes.Black;
            CBOX_ControllerType.Foreground = System.Windows.Media.Brushes.Black;
            CBOX_CANBoud.Foreground = System.Windows.Media.Brushes.Black;
            CBOX_CANChannel.Foreground = System.Windows.Media.Brushes.Black;
            TBOX_CANDSendAddress.Foreground = System.Windows.Media.Brushes.Black;
            CBOX_CANDelay.Foreground = System.Windows.Media.Brushes.Black;
            CBOX_RSCom.Foreground = System.Windows.Media.Brushes.Black;
            CBOX_RSBoud.Foreground = System.Windows.Media.Brushes.Black;
            SITB_ET_Port.SetNormalForeground();
            CTRL_IP.SetNoramlFG();
        }

        private ConnectionData GetConnectionDataFromControls() // Must not be Static, because controls are not static!
        {
            ConnectionData retData = new ConnectionData() { Name = TBOX_ConnName.Text };
            // The controller combo holds "ID - Type" strings. For example, "3 - Motor" becomes
            // "Motor", which is turned into an ID through ProductsContainer. Text without " - " is
            // used whole.
            if (!string.IsNullOrEmpty(CBOX_ControllerType.Text)) // Intentional. Offline i receive a null here... I don't know how. Protection!
            {
                // This is to support the "ID - Type" pattern of the combo!
                int dashIndex = CBOX_ControllerType.Text.IndexOf(" - ", StringComparison.InvariantCulture);
                string controllerType = CBOX_ControllerType.Text;
                if (dashIndex >= 0)
                {
                    controllerType = controllerType.Substring(dashIndex + " - ".Length);
                }
                retData.ControllerType = ProductsContainer.Instance.GetIDByName(controllerType);
            }
            // If no channel type is selected, index -1 matches no case and the channel type keeps
            // its default.
            switch (CBOX_CommType.SelectedIndex)
            {
                case 0:
                case 5: // Or Optima
                    retData.CommChannelType = CBOX_CommType.SelectedIndex == 0 ? ChannelType.Serial : ChannelType.Optima;
                    int rSBoud;
                    
                    // This is to support the "ID - Type" pattern of the combo!
                    string boudRate = CBOX_RSBoud.Text.Replace(",", "");
                    int dashIndex = boudRate.IndexOf(" - ", StringComparison.InvariantCulture);
                    if (dashIndex >= 0)
                    {
                        boudRate = boudRate.Substring(dashIndex + " - ".Length);
                    }
                    
                    int.TryParse(boudRate, out rSBoud);
                    retData.Rs232_BaudRate = rSBoud;
                    retData.Rs232_PortName = CBOX_RSCom.Text;
                    break;
                case 1:
                    retData.CommChannelType = ChannelType.CAN;
                    
                    // This is to support the "ID - Type" pattern of the combo!
                    string canBoud = CBOX_CANBoud.Text;
                    int canDash = canBoud.IndexOf(" - ", StringComparison.InvariantCulture);
                    if (canDash >= 0)
                    {
                        canBoud = canBoud.Substring(canDash + " - ".Length);
                    }

                    NumbersHelper.TryParseDisplayInt(canBoud, out rSBoud);

                    retData.CAN_BaudRate = rSBoud;
                    // rSBoud is reused as scratch space for each integer field in turn.
                    int.TryParse(CBOX_CANChannel.Text, out rSBoud);
                    retData.CAN_Channel = rSBoud;
                    int.TryParse(TBOX_CANDSendAddress.Text, out rSBoud);
                    retData.CAN_SendAddress = rSBoud;
                    // There is no receive-address field; it is always the send address plus one,
                    // so 100 gives 101.
                    retData.CAN_ReceiveAddress = rSBoud + 1;
                    int.TryParse(CBOX_CANDelay.Text, out rSBoud);
                    retData.CAN_Delay = rSBoud;
                    break;
                case 2:
                    retData.CommChannelType = ChannelType.Ethernet;
                    // Ethernet and Udp read the same port and IP controls. Simulation stores only
                    // its channel type.
                    retData.ET_Port = SITB_ET_Port.Value;
                    retData.ET_IP_1 = CTRL_IP.IP1;
                    retData.ET_IP_2 = CTRL_IP.IP2;
                    retData.ET_IP_3 = CTRL_IP.IP3;
                    retData.ET_IP_4 = CTRL_IP.IP4;
                    break;
                case 3:
                    retData.CommChannelType = ChannelType.Simulation;
                    break;
                case 4:
                    retData.CommChannelType = ChannelType.Udp;
                    retData.ET_Port = SITB_ET_Port.Value;
                    retData.ET_IP_1 = CTRL_IP.IP1;
                    retData.ET_IP_2 = CTRL_IP.IP2;
                    retData.ET_IP_3 = CTRL_IP.IP3;
                    retData.ET_IP_4 = CTRL_IP.IP4;
                    break;
            }
            return retData;
        }

        private void SetConnectionDataToControls(ConnectionData data, bool setCommunicationDataOnly = false)
        {
            // A null item, for example a list entry that is not a wrapper, leaves the fields as
            // they are.
            if (data == null) return;
            if (!setCommunicationDataOnly)
            {
                TBOX_ConnName.Text = data.Name;
                string productName = ProductsContainer.Instance.GetNameByID(data.ControllerType);
                foreach (ComboBoxItem item in CBOX_ControllerType.Items)
                {
                    // The items are "ID - Type" strings, so the first item whose text contains the
                    // product name is selected. If none contains it, the selection is left as it
                    // was.
                    if (!((string)item.Content).Contains(productName))
                        continue;
                    CBOX_ControllerType.SelectedItem = item;
                    break;
                }
                int commTypeIdx = (int)data.CommChannelType;
                // The channel type is selected only when its index is in range and that entry is
                // visible; otherwise the combo is cleared. Changing this index runs
                // CBOX_CommType_SelectionChanged, which resets the channel fields to defaults.
                if (commTypeIdx < CBOX_CommType.Items.Count && ((ComboBoxItem)CBOX_CommType.Items[commTypeIdx]).Visibility == Visibility.Visible)
                {
                    CBOX_CommType.SelectedIndex = commTypeIdx;
                }
                else
                {
                    CBOX_CommType.SelectedIndex = -1;
                }
            }
            // The channel fields are set after the channel type is selected, so the reset made by
            // the combo handler does not overwrite the item's values.
            switch (data.CommChannelType)
            {
                case ChannelType.Serial:
                case ChannelType.Optima:
                    CBOX_RSBoud.SelectedIndex = FromRsBaudToIndex((int)data.Rs232_BaudRate);

                    // A port that is not in the current scan is added to the combo, so the saved
                    // port can still be shown.
                    if (CBOX_RSCom.Items.IndexOf(data.Rs232_PortName) < 0)
                    {
                        CBOX_RSCom.Items.Add(data.Rs232_PortName);
                    }
                    CBOX_RSCom.Text = data.Rs232_PortName;
                    break;
                case ChannelType.CAN:
                    CBOX_CANBoud.SelectedIndex = FromCanBaudToIndex((int)data.CAN_BaudRate);
                    // The CAN channel and delay values are used directly as positions in their
                    // combos.
                    CBOX_CANChannel.SelectedIndex = data.CAN_Channel;
                    TBOX_CANDSendAddress.Text = data.CAN_SendAddress.ToString();
                    CBOX_CANDelay.SelectedIndex = data.CAN_Delay;
                    break;
                case ChannelType.Udp:
                case ChannelType.Ethernet:
                    SITB_ET_Port.Value = data.ET_Port;
                    CTRL_IP.IP1 = data.ET_IP_1;
                    CTRL_IP.IP2 = data.ET_IP_2;
                    CTRL_IP.IP3 = data.ET_IP_3;
                    CTRL_IP.IP4 = data.ET_IP_4;
                    break;
            }
        }

        /// <summary>
        /// Saves the list in its on-screen order. Every handler that changes the list ends here, so
        /// the stored list follows the list box.
        /// </summary>
        private void SaveList()
        {
            ConnHandlerList.Instance.SaveList(LBOX_Connections.Items.Cast<ConnectionDataWrapper>().Select(d => d.Data).ToList());
            ClearChangedStatus();
        }

        /// <summary>
        /// Returns the position of the rate in CBOX_RSBoud. For example, 19200 gives 1, and any
        /// rate not listed gives 0, the 9600 entry.
        /// </summary>
        private static int FromRsBaudToIndex(int baudRate)
        {
            switch (baudRate)
            {
                case 9600: return 0;
                case 19200: return 1;
                case 38400: return 2;
                case 115200: return 3;
                default: return 0;
            }
        }

        /// <summary>
        /// Returns the position of the rate in CBOX_CANBoud. For example, 250000 gives 2, and any
        /// rate not listed gives 4, the same as 1000000.
        /// </summary>
        private static int FromCanBaudToIndex(int baudRate)
        {
            switch (baudRate)
            {
                case 62500: return 0;
                case 125000: return 1;
                case 250000: return 2;
                case 500000: return 3;
                case 1000000: return 4;
                default: return 4;
            }
        }
        #endregion
    }
}
