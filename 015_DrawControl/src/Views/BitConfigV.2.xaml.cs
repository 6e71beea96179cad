/*
 * Backs the bit settings view; its constructor only loads the XAML through InitializeComponent.
 */
using PCSuiteCommons;
using System.Windows;
using System.Windows.Controls;

namespace DrawControl.Views
{
    /// <summary>
    /// Interaction logic for BitConfigV.xaml
    /// </summary>
    public partial class BitConfigV : StyledUserControl
    {
        public BitConfigV()
        {
            InitializeComponent();
        }
    }
}
