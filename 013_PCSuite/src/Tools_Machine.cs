/*
 * Switches one content area between an operator view and an admin setup view. The admin view owns
 * the setup data; each time it closes, the title and the operator view's axes, status items and
 * actions are reloaded from it, and the operator view reconnects to the remembered axis if the
 * controller is connected. Axis and connect calls reach the operator view only while it is shown.
 */
using GeneralServices.Interfaces;
using PCSuiteControls;
using System;
using System.Windows;
using System.Windows.Controls;
using ToolsLib.Machine;
using ToolsLib.Machine.Admin;
using SyvaZo;
using QualaTix;
using PCSuiteCommons;
using static ToolsLib.Machine.User;
using SyvaZo.Services;
using GeneralServices;
using GeneralServices.MUI_Units;

namespace PCSuite
{
    public partial class Tools_Machine : StyledUserControl, IMainTool
    {
        /// <summary>
        /// Kept even while admin is shown, so closing admin can reconnect the operator view to the
        /// latest axis.
        /// </summary>
        private string _Axis;
        public Action<string> RequestAxisChange { get; set; }
        public Action OnAdminDataChanged { get; set; }

        private readonly AdminView _Admin = new AdminView();
        public Tools_Machine()
        {
            InitializeComponent();

            // Leaving the page clears the password entered in the operator view.
            Unloaded += (object s, RoutedEventArgs e) => CTRL_User.ClearPassword();
            CTRL_User.OnAdminRequest += OnAdminRequest;
            CTRL_User.RequestAxisChange += (string axis) => RequestAxisChange?.Invoke(axis);
            _Admin.OnClose += OnCloseAdmin;

            // Fills the operator view from the admin data before any connection.
            RefreshSetupData();
        }
        public void AxisChanged(string axis)
        {
            _Axis = axis;
            if (CC_Main.Content is User)
                CTRL_User.AxisChanged(axis);
        }
        public void Connect(string axis)
        {
            _Axis = axis;
            if (CC_Main.Content is User)
                CTRL_User.Connect(axis);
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
            // The admin default file is saved on every exit attempt, before and regardless of the
            // answer about operator changes.
            _Admin.SaveDefaultFile();
            if (!IsDataChanged())
                return true;
            return ModalDialogHandler.Instance.Show(User.ToolNameL, CommonStrings.LooseChanges, EDialogTheme.Warning, Local.Yes, Local.No);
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
            // An empty MachineTitle gives the title Machine; a title of Cell gives Machine - Cell.
            var title = string.IsNullOrEmpty(_Admin.MachineTitle) ? "" : $" - {_Admin.MachineTitle}";
            LBL_Title.Content = $"Machine{title}";

            var axesData = _Admin.GetAxesData();
            var bitData = _Admin.GetBitStatData();
            var outputData = _Admin.GetOutputStatData();
            var valueData = _Admin.GetValueStatData();
            var actions = _Admin.GetActionsData();
            CTRL_User.SetSetupData(axesData, bitData, outputData, valueData, actions);
        }
        private void OnAdminRequest()
        {
            // The operator view is disconnected before it is replaced, so it holds no connection
            // while admin is shown.
            CTRL_User.Disconnect();
            CC_Main.Content = _Admin;
        }
        private void OnCloseAdmin()
        {
            RefreshSetupData();
            CC_Main.Content = CTRL_User;
            if (CommAPIWrapper.Instance.IsConnected)
            {
                CTRL_User.Connect(_Axis);
                // Raised only when connected; closing admin offline updates the view without
                // notifying.
                OnAdminDataChanged?.Invoke();
            }
        }
    }
}
