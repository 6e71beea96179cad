/*
 * Hosts a user view (CTRL_User) and an admin view (_Admin) in one content area and switches
 * between them. Axis and connect calls from the host reach the user view only while it is shown,
 * but the axis is always stored in _Axis. Opening admin disconnects the user view. Closing admin
 * reloads setup data from the admin view, puts the user view back, and reconnects to the stored
 * axis if the communication layer still reports a connection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using ToolsLib.Machine;
using ToolsLib.Machine.Admin;

namespace PCSuite
{
    public partial class Tools_Machine : UserControl, GeneralServices.Interfaces.IMainTool
    {
        public Action<string> RequestAxisChange { get; set; }
        public Action OnAdminDataChanged { get; set; }

        private readonly AdminView _Admin = new AdminView();
        private string _Axis;

        public Tools_Machine()
        {
            InitializeComponent();
            // The user view's password is cleared each time this control is unloaded.
            Unloaded += (s, e) => CTRL_User.ClearPassword();
            CTRL_User.OnAdminRequest += OnAdminRequest;
            // Axis requests from the user view go on to the host; if RequestAxisChange is unset,
            // nothing happens.
            CTRL_User.RequestAxisChange += (axis) => RequestAxisChange?.Invoke(axis);
            _Admin.OnClose += OnCloseAdmin;

            RefreshSetupData();
        }

        public void AxisChanged(string axis)
        {
            // The axis is kept even while admin is shown, so OnCloseAdmin can reconnect to it
            // later.
            _Axis = axis;

            if (CC_Main.Content is User)
            {
                CTRL_User.AxisChanged(axis);
            }
        }

        public void Connect(string axis)
        {
            _Axis = axis;

            if (CC_Main.Content is User)
            {
                CTRL_User.Connect(axis);
            }
        }

        public void Disconnect()
        {
            CTRL_User.Disconnect();
        }

        public bool DoShowAxisCombo()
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

        public bool IsAllowedConnected()
        {
            return true;
        }

        public bool IsCanExitPage()
        {
            // The admin default file is saved on every exit attempt, whether or not leaving is
            // then allowed.
            _Admin.SaveDefaultFile();

            if (IsDataChanged() == false)
            {
                return true;
            }

            // With unsaved changes, the result of the warning dialog decides whether the page may
            // be left.
            return PCSuiteControls.ModalDialogHandler.Instance.Show(
                                                                    User.ToolNameL, 
                                                                    "Are you sure you wish to lose your changes?",
                                                                    PCSuiteControls.EDialogTheme.Warning, 
                                                                    "Yes", 
                                                                    "No");
        }

        public bool IsDataChanged()
        {
            return CTRL_User.IsDataChanged;
        }

        public void ViewChanged(string newView)
        {
        }

        private void RefreshSetupData()
        {
            // A machine title of "Mill" gives "Machine - Mill"; a null or empty title gives just
            // "Machine".
            string title = string.IsNullOrEmpty(_Admin.MachineTitle) ? "" : " - " + _Admin.MachineTitle;
            LBL_Title.Content = "Machine" + title;

            List<GeneralServices.MUI_Units.MUI_AxisSetup> setupData = _Admin.GetAxesData();
            List<BitStatSetupData> setupDataBit = _Admin.GetBitStatData();
            List<OutputStatSetupData> setupDataOutput = _Admin.GetOutputStatData();
            List<ValueStatSetupData> setupDataValue = _Admin.GetValueStatData();
            List<ActionSetupData> setupDataAction = _Admin.GetActionsData();
            CTRL_User.SetSetupData(setupData, setupDataBit, setupDataOutput, setupDataValue, setupDataAction);
        }

        private void OnAdminRequest()
        {
            // The user view is disconnected before the admin view replaces it.
            CTRL_User.Disconnect();
            CC_Main.Content = _Admin;
        }

        private void OnCloseAdmin()
        {
            RefreshSetupData();
            CC_Main.Content = CTRL_User;

            // Reconnect and the host notification happen only while the communication layer
            // reports a connection; otherwise only the refreshed setup data is applied.
            if (SyvaZo.CommAPIWrapper.Instance.IsConnected)
            {
                CTRL_User.Connect(_Axis);
                OnAdminDataChanged?.Invoke();
            }
        }
    }
}
