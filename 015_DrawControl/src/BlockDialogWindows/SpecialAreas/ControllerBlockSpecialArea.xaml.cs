/*
 * Parameter panel for a controller block that holds only a parameter selector and a text block.
 */
using DrawControl.Enums;
using System.Windows;

namespace DrawControl.BlockDialogWindows.SpecialAreas
{
    /// <summary>
    /// Interaction logic for ControllerBlockSpecialArea.xaml
    /// </summary>
    public partial class ControllerBlockSpecialArea
    {
        public ControllerBlockSpecialArea()
        {
            InitializeComponent();
        }
    }
}
