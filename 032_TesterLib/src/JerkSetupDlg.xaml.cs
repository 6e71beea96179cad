/*
 * Loads the given settings into the jerk setup control. It fills the text block above it with an
 * unsupported note or a not-connected message, and reads the settings back when the window closes.
 */
using SyvaZo;
using MotionLib.Jerk;
using QualaTix;
using PCSuiteCommons;
using System.Windows;
using System.Windows.Controls;

namespace TesterLib
{
    /// <summary>
    /// Dlg with Jerk setup.
    /// </summary>
    public partial class JerkSetupDlg : StyledWindow
    {
        /// <summary>
        /// Stays null until the window starts closing.
        /// </summary>
        public JerkSetupModel Setup { get; private set; }

        public JerkSetupDlg(JerkSetupModel setup)
        {
            InitializeComponent();

            CTRL_JerkSetup.SetSetup(setup);
            if (CommAPIWrapper.Instance.IsConnected)
            {
                bool isSupported = JerkSetup.JerkSupported;
                TBLOCK_Unsupported.Visibility = isSupported ? Visibility.Collapsed : Visibility.Visible;
                CTRL_JerkSetup.IsEnabled = isSupported;
            }
            else
            {
                TBLOCK_Unsupported.Text = Local.Status_ControllerNotConnected;
            }

            // Closing fires however the window is closed, so Setup is always filled afterwards.
            Closing += (s, e) =>
            {
                Setup = CTRL_JerkSetup.GetSetup();
            };
        }
    }
}
