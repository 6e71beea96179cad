/*
 * Sets up a splash window that uses a branding image as its background when one is found,
 * otherwise keeping the styled background. It shows "v." plus the assembly version and centers
 * itself on screen through a shared helper once loaded.
 */
using PCSuiteCommons;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PCSuite.HelperClasses
{
    /// <summary>
    /// Interaction logic for SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen : PCSuiteCommons.StyledWindow
    {
        public SplashScreen()
        {
            InitializeComponent();
            string splashPath = QualaTix.ClientBrandingProvider.TryGetImagePath("SplashScreen.png");
            if (splashPath != null)
                Background = new ImageBrush(new BitmapImage(new Uri(splashPath, UriKind.Absolute)));
            TBLOCK_Version.Text = "v." + GeneralServices.AssemblyVersionContainer.Version;
            // Centering waits for Loaded, after the window has been laid out.
            Loaded += (s, e) => GeneralServices.WindowPositionHelper.MoveToScreenCenter(this, "PCSuite");
        }
    }
}
