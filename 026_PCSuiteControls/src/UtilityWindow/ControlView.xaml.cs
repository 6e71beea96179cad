/*
 * Connection panel that edits a ControlModel and raises events for the host to act on. Init must
 * be called first: it loads the model's settings and pushes them into the controls. SaveSettings
 * and GetConnectionData copy the controls back into the model before using it. The host reports
 * the result through SetConnectedState. Choosing a channel type shows only the matching input
 * panel; choosing RS232 also rescans the serial ports.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;

namespace PCSuiteControls.UtilityWindow;

public partial class ControlView : StyledUserControl {
    /// <summary>
    /// A dependency property, so that the XAML checkbox can bind to it two-way through
    /// ElementName=Root.
    /// </summary>
    public static readonly DependencyProperty IsStayOnTopProperty = DependencyProperty.Register(nameof(IsStayOnTop), typeof(bool), typeof(ControlView), new PropertyMetadata(false));
    private ControlModel _model;
    public bool IsStayOnTop { get => (bool)GetValue(IsStayOnTopProperty); set => SetValue(IsStayOnTopProperty, value); }

    public event EventHandler ConnectRequested;
    public event EventHandler DisconnectRequested;
    public event EventHandler TerminalRequested;

    public ControlView() {
        this.InitializeComponent();

        // Wire up button events
        this.BTN_Connect.Click += (s, e) => this.OnConnectRequested();
        this.BTN_Disconnect.Click += (s, e) => this.OnDisconnectRequested();
        this.BTN_Terminal.Click += (s, e) => this.TerminalRequested?.Invoke(this, EventArgs.Empty);
        this.BTN_RefreshCOM.Click += (s, e) => this.RefreshCOM();
    }
    /// <summary>
    /// Until this runs _model is null, so SaveSettings and GetConnectionData would fail.
    /// </summary>
    public void Init(ControlModel model) {
        this._model = model;
        this._model.LoadSettings();

        // Push model values to UI
        this.IsStayOnTop = this._model.IsStayOnTop;
        // Setting the index raises SelectionChanged, which for RS232 fills the port list; that is
        // why the saved port below can then be matched.
        this.CBOX_ChannelType.SelectedIndex = this._model.ChannelTypeIndex;
        ((SmartIntTextBox)this.SITB_CAN_Address).Value = this._model.CANAddress;
        this.CTRL_IP.IP1 = this._model.IP1;
        this.CTRL_IP.IP2 = this._model.IP2;
        this.CTRL_IP.IP3 = this._model.IP3;
        this.CTRL_IP.IP4 = this._model.IP4;
        if (!string.IsNullOrEmpty(this._model.COMPort)) {
            // A saved port that is not among the listed ports leaves the refreshed selection in
            // place.
            this.CBOX_COMs.SelectedItem = this._model.COMPort;
        }
    }
    public void SaveSettings() {
        this.SyncToModel();
        this._model.SaveSettings();
    }

    /// <summary>
    /// A non-null statusText replaces the generated label; otherwise the connected product's name
    /// is looked up from the current connection's controller type.
    /// </summary>
    public void SetConnectedState(bool isConnected, string statusText = null) {
        // Locks the channel inputs while connected, so the shown settings match the live link.
        this.SP_Connect.IsEnabled = !isConnected;
        this.BTN_Connect.Visibility = isConnected ? Visibility.Collapsed : Visibility.Visible;
        this.BTN_Disconnect.Visibility = isConnected ? Visibility.Visible : Visibility.Collapsed;
        this.BTN_Terminal.IsEnabled = isConnected;
        this.LBL_Connection.Text = statusText ?? (isConnected ? "Connected: " + ProductsContainer.Instance.GetNameByID(CommAPIWrapper.Instance.CurrentConnectionData.ControllerType) : "Disconnected");
    }
    public ConnectionData GetConnectionData() {
        // Syncing first ensures the model switches on the channel the combo box currently shows.
        this.SyncToModel();
        return this._model.GetConnectionData(
            this.CTRL_IP,
            ((SmartTextBoxBase)this.SITB_CAN_Address).IsValid,
            ((SmartIntTextBox)this.SITB_CAN_Address).Value,
            this.CBOX_COMs.SelectedIndex,
            (string)this.CBOX_COMs.SelectedItem
        );
    }
    private void SyncToModel() {
        this._model.IsStayOnTop = this.IsStayOnTop;
        this._model.ChannelTypeIndex = this.CBOX_ChannelType.SelectedIndex;
        this._model.IP1 = this.CTRL_IP.IP1;
        this._model.IP2 = this.CTRL_IP.IP2;
        this._model.IP3 = this.CTRL_IP.IP3;
        this._model.IP4 = this.CTRL_IP.IP4;
        this._model.CANAddress = ((SmartIntTextBox)this.SITB_CAN_Address).Value;
        // Stores an empty string when no port is selected, never null.
        this._model.COMPort = this.CBOX_COMs.SelectedItem as string ?? "";
    }

    private void OnConnectRequested() {
        this.ConnectRequested?.Invoke(this, EventArgs.Empty);
    }
    private void OnDisconnectRequested() {
        this.DisconnectRequested?.Invoke(this, EventArgs.Empty);
    }
    private void RefreshCOM() {
        // Clearing drops any previous selection; the first port found is then selected so a
        // connect has a port by default.
        this.CBOX_COMs.Items.Clear();
        foreach (string port in COMTools.GetFTDI_COMs(false)) {
            this.CBOX_COMs.Items.Add(port);
        }
        if (this.CBOX_COMs.Items.Count > 0) {
            this.CBOX_COMs.SelectedIndex = 0;
        }
    }
    private void CBOX_ChannelType_OnSelectionChanged(object sender, SelectionChangedEventArgs e) {
        int selectedIndex = this.CBOX_ChannelType.SelectedIndex;

        this.SP_Ethernet.Visibility = selectedIndex == 0 ? Visibility.Visible : Visibility.Collapsed;
        this.SP_CAN.Visibility = selectedIndex == 1 ? Visibility.Visible : Visibility.Collapsed;
        this.SP_RS232.Visibility = selectedIndex == 2 ? Visibility.Visible : Visibility.Collapsed;

        if (selectedIndex == 2) {
            this.RefreshCOM();
        }
    }
}
