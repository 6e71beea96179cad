/*
 * Shows a sum block's input definition in a text box and lets the user type only plus and minus
 * signs; Block keeps the edited block for the caller.
 */
using DrawControl.Blocks;
using PCSuiteCommons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace DrawControl.BlockDialogWindows.SpecialAreas
{
    /// <summary>
    /// Interaction logic for SumBlockSpecialArea.xaml
    /// </summary>
    public partial class SumBlockSpecialArea : StyledUserControl
    {
        #region Properties




        public DrawControl.Blocks.SumBlock Block { get; }
        #endregion

        #region Constructor

        public SumBlockSpecialArea(DrawControl.Blocks.SumBlock block)
        {
            InitializeComponent();
            this.Block = block;
            this.TBOX_InputDefinition.Text = block.InputDefinition;
        }
        #endregion

        private void TBOX_InputDefinition_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (e.Text != "+" && e.Text != "-")
                e.Handled = true; // Block anything other than + and -.
        }
        /// <summary>
        /// In a WPF TextBox, space never reaches PreviewTextInput, so it has to be blocked here as
        /// a key.
        /// </summary>
        private void TBOX_InputDefinition_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
                e.Handled = true; // Block space.
        }
    }
}
