/*
 * Dialog whose IsApply becomes true only when the Select button closes it; Cancel or any other way
 * of closing leaves it false, so callers read it after the window closes.
 */
using System.Windows;
using PCSuiteCommons;

namespace IdentificationLib.TransferFunction
{
    /// <summary>
    /// Interaction logic for AnyPointSrcWnd.xaml
    /// </summary>
    public partial class AnyPointSrcWnd : StyledWindow
    {
        public bool IsApply { get; private set; }

        public AnyPointSrcWnd()
        {
            InitializeComponent();
        }

        private void Select_Click(object sender, RoutedEventArgs e)
        {
            IsApply = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
