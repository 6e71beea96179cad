/*
 * A help page that loads a fixed web address into its browser when built and does nothing else of
 * its own. It answers the main tool contract with fixed values: connecting and disconnecting do
 * nothing, it never reports changed data, it always lets the user leave, and it always shows the
 * shared combos and buttons.
 */
using System.Windows;
using System.Windows.Controls;
using GeneralServices.Interfaces;

namespace PCSuite
{
	/// <summary>
	/// Interaction logic for Help_Info.xaml
	/// </summary>
	public partial class Help_Info : UserControl, IMainTool
    {
		public Help_Info()
		{
			this.InitializeComponent();
			this.Help_WebBrowser.Navigate("http://www.cynevex.example");
		}

		#region IMainTool Members

		public void Connect(string axis)
		{
		}

		public void Disconnect()
		{
		}

		public bool IsCanExitPage()
		{
			return true;
		}

		public bool IsDataChanged()
		{
			return false;
		}


		public bool IsAllowedConnected()
		{
			return true;
		}

		public bool DoShowCommunicationCombo()
		{
			return true;
		}

		public bool DoShowGeneralButtons()
		{
			return true;
		}

		public bool DoShowAxisCombo()
		{
			return true;
		}

		public void AxisChanged(string axis)
		{
		}

		public void ViewChanged(string newView)
		{
		}

		#endregion
	}
}
