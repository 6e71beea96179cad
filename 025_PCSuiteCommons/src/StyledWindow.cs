/*
 * Root class of the suite's windows. Before the first one loads its XAML, the shared style
 * dictionaries (Styles/DefaultStyles.xaml and Styles/SizesAndFormats.xaml) are merged into the
 * application's resources, so every window and control, styled or not, finds the shared keys.
 * Keys the application sets itself (its colours and branding) stay in front of the merged ones.
 */
using System;
using System.Windows;

namespace PCSuiteCommons
{
    public class StyledWindow : Window
    {
        public StyledWindow()
        {
            SharedStyles.MergeInto(this);
        }
    }

    internal static class SharedStyles
    {
        private static ResourceDictionary _DefaultStyles;
        private static ResourceDictionary _SizesAndFormats;
        private static bool _MergedIntoApp;

        private static void Load()
        {
            _DefaultStyles ??= new ResourceDictionary { Source = new Uri("/PCSuiteCommons;component/Styles/DefaultStyles.xaml", UriKind.RelativeOrAbsolute) };
            _SizesAndFormats ??= new ResourceDictionary { Source = new Uri("/PCSuiteCommons;component/Styles/SizesAndFormats.xaml", UriKind.RelativeOrAbsolute) };
        }

        internal static void MergeIntoApplication()
        {
            Application app = Application.Current;
            if (_MergedIntoApp || app == null) return;
            Load();
            app.Resources.MergedDictionaries.Add(_DefaultStyles);
            app.Resources.MergedDictionaries.Add(_SizesAndFormats);
            _MergedIntoApp = true;
        }

        /// <summary>
        /// Without an application (a control hosted elsewhere) the dictionaries go into the
        /// element's own resources instead.
        /// </summary>
        internal static void MergeInto(FrameworkElement element)
        {
            MergeIntoApplication();
            if (_MergedIntoApp) return;
            Load();
            element.Resources.MergedDictionaries.Add(_DefaultStyles);
            element.Resources.MergedDictionaries.Add(_SizesAndFormats);
        }
    }
}
