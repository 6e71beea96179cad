/*
 * Application base class that prepares shared state at startup. It loads the client configuration
 * and branding, publishes theme colours into application resources, and gives each window that has
 * no icon of its own a branded icon once it loads. Colours come from built-in defaults, which
 * branding values with keys starting CLR_ can override or extend.
 */
using QualaTix;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GeneralServices
{
    public class PCSuiteApplication : Application
    {
        private static BitmapFrame _appIcon;

        /// <summary>
        /// These keys are published as SolidColorBrush resources. Branding keys that are not Color
        /// keys are added here too, so XAML can use branded keys that have no default.
        /// </summary>
        private static readonly Dictionary<string, string> _BrushDefaults = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "CLR_TextBlack",       "Black" },
            { "CLR_TextBlue",        "RoyalBlue" },
            { "CLR_TextYellow",      "#FFE7C809" },
            { "CLR_TextBoxBG",       "#3CFFFFFF" },
            { "CLR_FrameBG",         "White" },
            { "CLR_ActionButton",    "#A0CD5C5C" },
            { "CLR_Border",          "Black" },
            { "CLR_DarkGray",        "#FFA9A9A9" },
            { "CLR_GreenDark",       "DarkGreen" },
            { "CLR_Yellow",          "Yellow" },
            { "CLR_Orange",          "DarkOrange" },
            { "CLR_Tomato",          "Tomato" },
            { "CLR_RedDark",         "#FFB70B18" },
            { "CLR_ModalMsgInfoBG",  "#FFDCDCDC" },
            { "CLR_ModalMsgErrBG",   "#FFEEB4B4" },
            { "CLR_ModalMsgErrFG",   "#FFB70B18" },
            { "CLR_SelectedTab",     "#804682B4" },
            { "CLR_TabText",         "Black" },
            { "CLR_ContrastFG",      "Black" },
        };

        /// <summary>
        /// These keys are published as Color values rather than brushes; a branding value replaces
        /// one only when its key is already listed here.
        /// </summary>
        private static readonly Dictionary<string, string> _ColorDefaults = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "CLR_ErrAnimationStart", "IndianRed" },
            { "CLR_MainBG",            "#C07DBDCF" },
            { "CLR_MainBottom",        "#FFF2F2F2" },
            { "CLR_MainTop",           "#FF008FAF" },
            { "CLR_MenuTop",           "#FFBFBFBF" },
            { "CLR_MenuBottom",        "#FF8A8A8A" },
        };

        protected override void OnStartup(StartupEventArgs e)
        {
            // Order matters here. VersionProvider throws when the company name is missing, which
            // ends startup before any window exists. Branding must load before InjectColors reads
            // it. base.OnStartup runs last, so the resources exist before the Startup event.
            VersionProvider.Initialize(AppDomain.CurrentDomain.BaseDirectory);
            ClientBrandingProvider.Initialize(AppDomain.CurrentDomain.BaseDirectory);
            InjectColors();
            EventManager.RegisterClassHandler(typeof(Window), FrameworkElement.LoadedEvent,
                new RoutedEventHandler(OnWindowLoaded));
            base.OnStartup(e);
        }

        private void InjectColors()
        {
            var effectiveBrushes = new Dictionary<string, string>(_BrushDefaults, StringComparer.OrdinalIgnoreCase);
            var effectiveColors = new Dictionary<string, string>(_ColorDefaults, StringComparer.OrdinalIgnoreCase);

            if (ClientBrandingProvider.HasClientBranding)
            {
                foreach (var kvp in ClientBrandingProvider.GetBrandingValues("CLR_"))
                {
                    // Key matching ignores case; overriding an existing entry keeps the default's
                    // key spelling, and that spelling is the key stored in Resources.
                    if (effectiveColors.ContainsKey(kvp.Key))
                        effectiveColors[kvp.Key] = kvp.Value;
                    else
                        effectiveBrushes[kvp.Key] = kvp.Value;
                }
            }

            foreach (var kvp in effectiveBrushes)
                Resources[kvp.Key] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(kvp.Value));
            foreach (var kvp in effectiveColors)
                Resources[kvp.Key] = (Color)ColorConverter.ConvertFromString(kvp.Value);
        }

        /// <summary>
        /// Assigns the application icon (client-branding-aware)
        /// to any Window that has not explicitly set its own icon.
        /// </summary>
        private static void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            Window window = sender as Window;
            if (window == null) return;
            if (window.Icon != null) return;

            // The icon is looked up once and cached for later windows; when no path is found it
            // stays null and the lookup repeats on the next window load.
            if (_appIcon == null)
            {
                // For an entry assembly named Tool.exe the icon searched for is Tool.ico;
                // PCSuite.ico is used when there is no entry assembly.
                string assemblyName = Path.GetFileNameWithoutExtension(
                    Assembly.GetEntryAssembly()?.Location ?? "PCSuite");

                string path = ClientBrandingProvider.TryGetAppIconPath(assemblyName + ".ico");
                if (path != null)
                    _appIcon = BitmapFrame.Create(new Uri(path, UriKind.Absolute));
            }

            if (_appIcon != null)
                window.Icon = _appIcon;
        }
    }
}
