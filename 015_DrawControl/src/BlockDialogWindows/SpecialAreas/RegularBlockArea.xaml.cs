/*
 * Styled user control holding an empty parameter grid inside a group box.
 */
using System.Windows;
using System.Windows.Controls;

namespace DrawControl.BlockDialogWindows.SpecialAreas
{
    /// <summary>
    /// Interaction logic for RegularBlockArea.xaml
    /// </summary>
    public partial class RegularBlockArea
    {

        public RegularBlockArea()
        {
            InitializeComponent();
        }


    }
}
