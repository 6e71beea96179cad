/*
 * Panel that edits a function's code through one EditFuncModel and caps its editor at the size it
 * has when first loaded.
 */
using System.Windows;

namespace DrawControl.BlockDialogWindows.SpecialAreas
{
    /// <summary>
    /// Interaction logic for SMFunctionBlockSpecialArea.xaml
    /// </summary>
    public partial class SMFunctionBlockSpecialArea
    {
        /// <summary>
        /// The 65536 limit is set in the initializer, before the constructor assigns Expression, so
        /// the counter shows it from the start.
        /// </summary>
        public EditFuncModel EditFuncM { get; } = new EditFuncModel() { ExpressionMaxLength = 65536 };

        public SMFunctionBlockSpecialArea(string functionCode)
        {
            InitializeComponent();
            DataContext = EditFuncM;
            EditFuncM.Expression = functionCode;
            CEDITOR_Code.Editor.Loaded += (s, e) =>
            {
                CEDITOR_Code.Editor.MaxWidth = CEDITOR_Code.Editor.ActualWidth;
                CEDITOR_Code.Editor.MaxHeight = CEDITOR_Code.Editor.ActualHeight;
            };
        }
    }
}
