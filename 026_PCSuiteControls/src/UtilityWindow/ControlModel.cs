/*
 * Holds one utility window's connection choices (channel type, IPv4 octets, CAN address, COM port,
 * stay-on-top) and persists them to the shared settings store under keys that begin with a
 * caller-supplied prefix. LoadSettings fills the properties and leaves the defaults where values
 * are missing, SaveSettings writes them all back, and GetConnectionData turns the chosen channel
 * into a ConnectionData, checking the matching input first.
 */
using System;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using GeneralServices;
using QualaTix;

namespace PCSuiteControls.UtilityWindow;

public class ControlModel {
    /// <summary>
    /// Different prefixes keep the stored values of several windows apart; for example, prefix
    /// "Log" gives keys "Log_IsOnTop", "Log_IP" and so on.
    /// </summary>
    private readonly string _prefix;

    public bool IsStayOnTop { get; set; } = false;
    public int ChannelTypeIndex { get; set; } = 0;
    public int IP1 { get; set; } = 10;
    public int IP2 { get; set; } = 0;
    public int IP3 { get; set; } = 0;
    public int IP4 { get; set; } = 100;
    public int CANAddress { get; set; } = 64;
    public string COMPort { get; set; } = "";
    private string Key_OnTop => this._prefix + "_IsOnTop";
    private string Key_ChannelType => this._prefix + "_ChannelType";
    private string Key_IP => this._prefix + "_IP";
    private string Key_CAN => this._prefix + "_CAN";
    private string Key_COM => this._prefix + "_COM";

    public ControlModel(string settingsPrefix) {
        this._prefix = settingsPrefix;
    }
    public void LoadSettings() {
        SettingsHandler settings = SettingsHandler.Instance;

        this.IsStayOnTop = settings.GetBoolSettingsDataSetDefaultOnFail(this.Key_OnTop, false);
        this.ChannelTypeIndex = settings.GetIntSettingsDataSetDefaultOnFail(this.Key_ChannelType, 0);
        this.CANAddress = settings.GetIntSettingsDataSetDefaultOnFail(this.Key_CAN, 0x40);
        this.COMPort = settings.GetSettingsDataSetDefaultOnFail(this.Key_COM, "");

        // The parse failures are swallowed: for "10.0.x.5", IP1 and IP2 are set before the
        // exception, and IP3 and IP4 keep their previous values. A string with fewer than four
        // parts stops the same way.
        try {
            string[] ipParts = settings.GetSettingsDataSetDefaultOnFail(this.Key_IP, ConnectionData.ET_IP_Default).Split(new[] { '.' });
            this.IP1 = int.Parse(ipParts[0]);
            this.IP2 = int.Parse(ipParts[1]);
            this.IP3 = int.Parse(ipParts[2]);
            this.IP4 = int.Parse(ipParts[3]);
        }
        catch {
        }
    }
    public void SaveSettings() {
        SettingsHandler settings = SettingsHandler.Instance;
        settings.SetSettingsData(this.Key_OnTop, this.IsStayOnTop.ToString());
        settings.SetSettingsData(this.Key_ChannelType, this.ChannelTypeIndex.ToString());
        // Saved in the dotted form that LoadSettings splits on '.'.
        settings.SetSettingsData(this.Key_IP, $"{this.IP1}.{this.IP2}.{this.IP3}.{this.IP4}");
        settings.SetSettingsData(this.Key_CAN, this.CANAddress.ToString());
        settings.SetSettingsData(this.Key_COM, this.COMPort);
        settings.Save();
    }
    /// <summary>
    /// The index order 0 Ethernet, 1 CAN, 2 RS232 must match the channel combo box. Any other index
    /// returns a ConnectionData with its default channel type. Invalid input throws
    /// ArgumentException with a localized message.
    /// </summary>
    public ConnectionData GetConnectionData(SetIP ipCtrl, bool canIsValid, int canValue, int comSelectedIndex, string comSelectedItem) {
        ConnectionData data = new();

        switch (this.ChannelTypeIndex) {
            case 0:
                if (!ipCtrl.IsValid) {
                    throw new ArgumentException(Local.DataLogger_Error_InvalidIP);
                }
                data.CommChannelType = ChannelType.Ethernet;
                data.ET_IP_1 = ipCtrl.IP1;
                data.ET_IP_2 = ipCtrl.IP2;
                data.ET_IP_3 = ipCtrl.IP3;
                data.ET_IP_4 = ipCtrl.IP4;
                break;
            case 1:
                if (!canIsValid) {
                    throw new ArgumentException(Local.DataLogger_Error_InvalidCANAddress);
                }

                data.CommChannelType = ChannelType.CAN;
                data.CAN_SendAddress = canValue;
                // The receive address is always the send address plus one; a send address of 64
                // gives 65.
                data.CAN_ReceiveAddress = canValue + 1;
                break;
            case 2:
                // -1 means no port is selected, typically because the list is empty.
                if (comSelectedIndex == -1) {
                    throw new ArgumentException(Local.DataLogger_Error_NoCOMPorts);
                }

                data.CommChannelType = ChannelType.RS_232;
                data.Rs232_PortName = comSelectedItem;
                break;
        }
        return data;
    }
}
