/*
 * Window whose only content is a ChartHandler control declared in its XAML.
 */
using System.Windows;

namespace Charter
{
    /// <summary>
    /// Interaction logic for ChartWindow.xaml
    /// </summary>
    public partial class ChartWindow : Window
    {
        public ChartWindow()
        {
            InitializeComponent();
        }
    }
}
