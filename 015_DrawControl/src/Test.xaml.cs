/*
 * A styled window whose constructor only loads its XAML, which holds an empty grid.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using PCSuiteCommons;

namespace DrawControl
{
    /// <summary>
    /// Interaction logic for Test.xaml
    /// </summary>
    public partial class Test : StyledWindow
    {
        public Test()
        {
            InitializeComponent();
        }
    }
}
