/*
 * The window's persisted user settings (user.config): its position.
 */
using System.Configuration;
using GeneralServices;

namespace PCSuiteViewer.Properties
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
    }
}
