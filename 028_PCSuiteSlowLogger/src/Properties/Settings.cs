/*
 * The window's persisted user settings (user.config): its position, stay-on-top, and the
 * connection bar's last channel, IP address, CAN address and COM port. The IP starts at this
 * machine; the user edits it.
 */
using System.Configuration;
using GeneralServices;

namespace PCSuiteSlowLogger.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        public WindowPosition WndPos
        {
            get => (WindowPosition)this[nameof(WndPos)];
            set => this[nameof(WndPos)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsOnTop
        {
            get => (bool)this[nameof(IsOnTop)];
            set => this[nameof(IsOnTop)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int ChannelType
        {
            get => (int)this[nameof(ChannelType)];
            set => this[nameof(ChannelType)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("127.0.0.1")]
        public string IP
        {
            get => (string)this[nameof(IP)];
            set => this[nameof(IP)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int CAN_Address
        {
            get => (int)this[nameof(CAN_Address)];
            set => this[nameof(CAN_Address)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string COM_Port
        {
            get => (string)this[nameof(COM_Port)];
            set => this[nameof(COM_Port)] = value;
        }
    }
}
