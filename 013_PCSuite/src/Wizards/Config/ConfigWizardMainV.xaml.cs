/*
 * Hosts the configuration wizard's main view; it has no logic beyond loading its XAML.
 */
using System.Windows.Controls;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;

namespace PCSuite.Wizards.Config
{
	/// <summary>
	/// Interaction logic for ConfigWizardMain.xaml
	/// </summary>
	public partial class ConfigWizardMainV : StyledUserControl
	{
		public ConfigWizardMainV()
		{
			InitializeComponent();
		}
	}
}
