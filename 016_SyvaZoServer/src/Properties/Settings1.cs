/*
 * The window's persisted user settings (user.config). AllowSim is on by default and
 * SimParamsFile names controller.par beside the program (the controller stand-in shipped from
 * stubs/controller.par), so the server's Simulator channel answers where no controller is
 * connected. A relative SimParamsFile is read from the program's folder.
 */
using System;
using System.Configuration;
using System.IO;

namespace SyvaZoServer.Properties
{
    internal sealed class Settings1 : ApplicationSettingsBase
    {
        public static Settings1 Default { get; } = (Settings1)Synchronized(new Settings1());

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool AllowSim
        {
            get => (bool)this[nameof(AllowSim)];
            set => this[nameof(AllowSim)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("controller.par")]
        public string SimParamsFile
        {
            get => Path.Combine(AppContext.BaseDirectory, (string)this[nameof(SimParamsFile)]);
            set => this[nameof(SimParamsFile)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool SaveImplicitLog
        {
            get => (bool)this[nameof(SaveImplicitLog)];
            set => this[nameof(SaveImplicitLog)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ShowDebugLog
        {
            get => (bool)this[nameof(ShowDebugLog)];
            set => this[nameof(ShowDebugLog)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsMinimizeToTray
        {
            get => (bool)this[nameof(IsMinimizeToTray)];
            set => this[nameof(IsMinimizeToTray)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsSnifferEnabled
        {
            get => (bool)this[nameof(IsSnifferEnabled)];
            set => this[nameof(IsSnifferEnabled)] = value;
        }
    }
}
