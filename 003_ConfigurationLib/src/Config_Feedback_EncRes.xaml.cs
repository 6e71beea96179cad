/*
 * A user control whose constructor loads its XAML layout and then hides the resolution help text
 * block.
 */
using System.Windows;
using System.Windows.Controls;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using GeneralServices;

namespace ConfigurationLib
{
    /// <summary>
    /// Control for Encoder Resolution command(s)
    /// </summary>
    public partial class Config_Feedback_EncRes : UserControl
    {
        public Config_Feedback_EncRes()
        {
            InitializeComponent();
            // Collapsed rather than Hidden, so the help text also gives up its layout space; it
            // must follow InitializeComponent, which creates the element.
            TBLOCK_ResHelp.Visibility = Visibility.Collapsed;
        }
    }
}
