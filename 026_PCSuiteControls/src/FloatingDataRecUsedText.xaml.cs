/*
 * Code-behind for a small floating panel whose constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace PCSuiteControls
{
    /// <summary>
    /// Interaction logic for FloatingDataRecUsedText.xaml
    /// </summary>
    public partial class FloatingDataRecUsedText : UserControl
    {
        public FloatingDataRecUsedText()
        {
            InitializeComponent();
        }
    }
}
