/*
 * Styled user control whose XAML holds only an empty grid.
 */
using System.Windows;
using System.Windows.Controls;

namespace DrawControl.BlockDialogWindows.SpecialAreas
{
    /// <summary>
    /// Interaction logic for ExpressionTextBox.xaml
    /// </summary>
    public partial class ExpressionTextBox
    {
        public ExpressionTextBox()
        {
            InitializeComponent();
        }
    }
}
