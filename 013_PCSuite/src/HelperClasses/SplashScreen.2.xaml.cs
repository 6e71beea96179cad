/*
 * Splash window that shows the assembly version as "v.<version>" and centers itself on screen once
 * loaded.
 */
using System.Windows;
using GeneralServices;

namespace PCSuite.HelperClasses
{
	/// <summary>
	/// Interaction logic for SplashScreen.xaml
	/// </summary>
	public partial class SplashScreen
	{
		//**********************************************************
		public SplashScreen()
		{
			InitializeComponent();
			TBLOCK_Version.Text = $"v.{AssemblyVersionContainer.Version}";
			Loaded += (s, e) => WindowPositionHelper.MoveToScreenCenter(this, "PCSuite");
		}
	}
}
