/*
 * The code-behind only loads the layout, an effective-code checkbox with numerator and denominator
 * up-down boxes, and holds no logic.
 */
using PCSuiteCommons;
using System.Windows;
using System.Windows.Controls;

namespace DrawControl.BlockDialogWindows.SpecialAreas.Filters
{
    /// <summary>
    /// Interaction logic for FilterConfig.xaml
    /// </summary>
    public partial class FilterConfig : StyledUserControl
    {
        public FilterConfig()
        {
            InitializeComponent();

        }
    }
}
