/*
 * Panel that edits a single expression through one EditFuncModel bound as its DataContext, with
 * its editor held to its first laid-out size.
 */
using System.Windows;

namespace DrawControl.BlockDialogWindows.SpecialAreas
{
    /// <summary>
    /// Interaction logic for ExpressionBlockSpecialArea.xaml
    /// </summary>
    public partial class ExpressionBlockSpecialArea
    {
        public EditFuncModel EditFuncM { get; } = new EditFuncModel();

        public ExpressionBlockSpecialArea(string expression)
        {
            EditFuncM.Expression = expression;
            InitializeComponent();
            DataContext = EditFuncM;
            CEDITOR_Editor.Editor.Loaded += (s, e) =>
            {
                // Caps the editor at its size when first loaded, so longer content scrolls instead
                // of enlarging the panel.
                CEDITOR_Editor.Editor.MaxWidth = CEDITOR_Editor.Editor.ActualWidth;
                CEDITOR_Editor.Editor.MaxHeight = CEDITOR_Editor.Editor.ActualHeight;
            };
        }
    }
}
