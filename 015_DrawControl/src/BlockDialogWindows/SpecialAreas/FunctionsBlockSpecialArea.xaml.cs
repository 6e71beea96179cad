/*
 * Three-tab editor for a functions block, with one EditFuncModel each for its Idle, RunStep and
 * StateUpdate code. The control is its own DataContext, so the XAML binds to the models by
 * property name. Callers can switch editing on or off for all three models together and can lock
 * the user onto the current tab.
 */
using DrawControl.Blocks;
using QualaTix;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DrawControl.BlockDialogWindows.SpecialAreas
{
    /// <summary>
    /// Interaction logic for FunctionsBlockSpecialArea.xaml
    /// </summary>
    public partial class FunctionsBlockSpecialArea
    {
        /// <summary>
        /// These strings match the tab headers declared in the XAML.
        /// </summary>
        public const string IdleTabHeader = "Idle";
        public const string RunStepTabHeader = "RunStep";
        public const string StateUpdateTabHeader = "StateUpdate";

        /// <summary>
        /// True while any one of the three editors is in editing state.
        /// </summary>
        public bool IsEditingFunctions
        {
            get
            {
                return IdleEditFuncM.IsEditingExpression || RunStepEditFuncM.IsEditingExpression || StateUpdateEditFuncM.IsEditingExpression;
            }
        }

        public EditFuncModel IdleEditFuncM { get; } = new EditFuncModel();
        public EditFuncModel RunStepEditFuncM { get; } = new EditFuncModel();
        public EditFuncModel StateUpdateEditFuncM { get; } = new EditFuncModel();

        public FunctionsBlockSpecialArea(FunctionsBlock block)
        {
            InitializeComponent();
            DataContext = this;
            IdleEditFuncM.Expression = block.IdleExpression;
            RunStepEditFuncM.Expression = block.RunStepExpression;
            StateUpdateEditFuncM.Expression = block.StateUpdateExpression;

            CEDITOR_IdleCode.Editor.Loaded += (s, e) =>
            {
                CEDITOR_IdleCode.Editor.MaxWidth = CEDITOR_IdleCode.Editor.ActualWidth;
                CEDITOR_IdleCode.Editor.MaxHeight = CEDITOR_IdleCode.Editor.ActualHeight;
            };
            // This editor and the StateUpdate editor both take their limits from the Idle editor's
            // measured size, not from their own.
            CEDITOR_RunStepCode.Editor.Loaded += (s, e) =>
            {
                CEDITOR_RunStepCode.Editor.MaxWidth = CEDITOR_IdleCode.Editor.ActualWidth;
                CEDITOR_RunStepCode.Editor.MaxHeight = CEDITOR_IdleCode.Editor.ActualHeight;
            };
            CEDITOR_StateUpdateCode.Editor.Loaded += (s, e) =>
            {
                CEDITOR_StateUpdateCode.Editor.MaxWidth = CEDITOR_IdleCode.Editor.ActualWidth;
                CEDITOR_StateUpdateCode.Editor.MaxHeight = CEDITOR_IdleCode.Editor.ActualHeight;
            };
        }

        public void SetEditEnabled(bool isEnabled)
        {
            IdleEditFuncM.EditEnabled = isEnabled;
            RunStepEditFuncM.EditEnabled = isEnabled;
            StateUpdateEditFuncM.EditEnabled = isEnabled;
        }

        /// <summary>
        /// Only the selected tab stays enabled. EnableAllTabs undoes this.
        /// </summary>
        public void DisableNotSelectedTabs()
        {
            foreach (TabItem item in TAB_Code.Items)
            {
                item.IsEnabled = item == TAB_Code.SelectedItem;
            }
        }
        public void EnableAllTabs()
        {
            foreach (TabItem item in TAB_Code.Items)
            {
                item.IsEnabled = true;
            }
        }
    }
}
