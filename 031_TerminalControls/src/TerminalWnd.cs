/*
 * Window hosting one terminal control; Connect and Disconnect forward straight to it, so the axis
 * connection lives in the control.
 */
using System.Windows;

namespace TerminalControls
{
	/// <summary>
	/// Interaction logic for TerminalWnd.xaml
	/// </summary>
	public partial class TerminalWnd : PCSuiteCommons.StyledWindow
    {
		public TerminalWnd()
		{
			this.InitializeComponent();
        }

        public void Connect(string axis) => this.CTRL_Terminal.Connect(axis);

        public void Disconnect() => this.CTRL_Terminal.Disconnect();
	}
}
