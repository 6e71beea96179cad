/*
 * Edits a state block: three code sections, each held in a StateBlockEditCodeModel and shown in
 * its own tab, plus the state's text, value, initial flag and related state variable. The
 * constructor copies the block's StateData into the controls and models, and lists every
 * StateVariablePortBlock in the diagram for the combo box. The class never writes back to the
 * block; the edited values are read through the public getters and models. Before accepting,
 * CheckCodeSections can be called, and editing or tab switching can be locked with SetEditEnabled,
 * DisableNotSelectedTabs and EnableAllTabs.
 */
using DrawControl.Blocks;
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Blocks.StateMachine;
using DrawControl.Models.Diagrams;
using DrawControl.Utilities;
using MindFusion.Diagramming.Wpf;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DrawControl.BlockDialogWindows.SpecialAreas
{
    /// <summary>
    /// Interaction logic for StateBlockSpecialArea.xaml
    /// </summary>
    public partial class StateBlockSpecialArea: StyledUserControl
    {
        #region Constants

        /// <summary>
        /// Upper limit on characters in each code section, applied to all three models.
        /// </summary>
        private const int _CodeMaxLength = 2048;

        #endregion

        #region Properties

        public StateBlockEditCodeModel CodeSection1M { get; } = new StateBlockEditCodeModel() { ExpressionMaxLength = _CodeMaxLength };


        public StateBlockEditCodeModel CodeSection2M { get; } = new StateBlockEditCodeModel() { ExpressionMaxLength = _CodeMaxLength };


        public StateBlockEditCodeModel CodeSection3M { get; } = new StateBlockEditCodeModel() { ExpressionMaxLength = _CodeMaxLength };



        public List<StateVariablePortBlock> StateVariables { get; set; } = new List<StateVariablePortBlock>();


         /// <summary>
         /// True while any one of the three sections is in expression-editing mode.
         /// </summary>
         public bool IsEditingCode => CodeSection1M.IsEditingExpression || CodeSection2M.IsEditingExpression || CodeSection3M.IsEditingExpression;


        public string StateText => TBOX_StateText.Text;
        public int StateValue => SITB_StateValue.Value;
        /// <summary>
        /// IsChecked is a nullable bool, and .Value would throw if it held null; the checkbox is
        /// not three-state in its markup and is set from the block at construction.
        /// </summary>
        public bool IsInitial => CBOX_IsInitial.IsChecked!.Value;
        /// <summary>
        /// Both are bound to CBOX_StateVariable: the names fill its list, and its selected item
        /// binds back to SelectedStateVariable, which starts as the related variable's name, or
        /// empty when the block has none.
        /// </summary>
        public List<string> StateVariablesNames { get; set; }
        public string SelectedStateVariable { get; set; }


        #endregion

        #region Constructor



        public StateBlockSpecialArea(StateBlock block, StateMachineDiagramM diagramM)
        {
            InitializeComponent();
            // Makes this control the binding source, so the XAML paths StateVariablesNames,
            // SelectedStateVariable and CodeSectionNM resolve to the properties above.
            this.DataContext = this;

            CodeSection1M.SetData(block.StateData.Code1);
            CodeSection2M.SetData(block.StateData.Code2);
            CodeSection3M.SetData(block.StateData.Code3);

            TBOX_StateText.Text = block.StateData.StateText;
            SITB_StateValue.Value = block.StateData.StateValue;
            CBOX_IsInitial.IsChecked = block.StateData.IsInitialState;


            CodeSection1M.ExpressionMaxLength = _CodeMaxLength;
            CodeSection2M.ExpressionMaxLength = _CodeMaxLength;
            CodeSection3M.ExpressionMaxLength = _CodeMaxLength;



            // Both lists come from the whole diagram, not only from variables linked to this
            // block, and the names are taken from each block's SData.Name.
            StateVariables = diagramM.GetAllBlocksOfType<StateVariablePortBlock>();
            StateVariablesNames = diagramM.GetAllBlocksOfType<StateVariablePortBlock>().Select(spb => spb.SData.Name).ToList();
            SelectedStateVariable = block.StateData.RelatedStateVariableBlock?.SData.Name ?? "";



            // Once laid out, each editor is capped at the first editor's measured size, so long
            // code cannot grow it past that. Sections 2 and 3 copy editor 1's size, which keeps
            // all three tabs alike; their editors load only when their tab is first shown, after
            // editor 1 already has a size.
            CEDITOR_CodeSection1.Editor.Loaded += (s, e) =>
            {
                CEDITOR_CodeSection1.Editor.MaxWidth = CEDITOR_CodeSection1.Editor.ActualWidth;
                CEDITOR_CodeSection1.Editor.MaxHeight = CEDITOR_CodeSection1.Editor.ActualHeight;
            };
            CEDITOR_CodeSection2.Editor.Loaded += (s, e) =>
            {
                CEDITOR_CodeSection2.Editor.MaxWidth = CEDITOR_CodeSection1.Editor.ActualWidth;
                CEDITOR_CodeSection2.Editor.MaxHeight = CEDITOR_CodeSection1.Editor.ActualHeight;
            };
            CEDITOR_CodeSection3.Editor.Loaded += (s, e) =>
            {
                CEDITOR_CodeSection3.Editor.MaxWidth = CEDITOR_CodeSection1.Editor.ActualWidth;
                CEDITOR_CodeSection3.Editor.MaxHeight = CEDITOR_CodeSection1.Editor.ActualHeight;

            };

            CBOX_IsInitial.ToolTip = "Will set the initial value of the related State Variable to this State value. The State Variable is set to this value upon running the diagram for the first time, or during the falling edge of DrawSignals[1], i.e.,  transition from “active” to “idle”.";
        }

        /// <summary>
        /// Toggles every input together; the code models are switched through EditEnabled rather
        /// than IsEnabled.
        /// </summary>
        public void SetEditEnabled(bool isEnabled)
        {
            CodeSection1M.EditEnabled = isEnabled;
            CodeSection2M.EditEnabled = isEnabled;
            CodeSection3M.EditEnabled = isEnabled;

            TBOX_StateText.IsEnabled = isEnabled;
            SITB_StateValue.IsEnabled = isEnabled;
            CBOX_StateVariable.IsEnabled = isEnabled;
            CBOX_IsInitial.IsEnabled = isEnabled;
        }

        #endregion

        /// <summary>
        /// Leaves only the current tab selectable, so the user cannot switch code sections until
        /// EnableAllTabs runs.
        /// </summary>
        public void DisableNotSelectedTabs()
        {
            foreach (TabItem tab in TAB_Code.Items)
            {
                tab.IsEnabled = tab == TAB_Code.SelectedItem;
            }
        }

        public void EnableAllTabs()
        {
            foreach (TabItem tab in TAB_Code.Items)
            {
                tab.IsEnabled = true;
            }
        }

        /// <summary>
        /// Returns the first problem found as a message, or an empty string when everything is
        /// valid. The phase check covers all three sections before any code is parsed, so a section
        /// with no Entry, During or Exit flag is reported even if another section's code is also
        /// invalid. The code is then validated in order 1, 2, 3, stopping at the first error.
        /// </summary>
        public string CheckCodeSections()
        {
            if (!(CodeSection1M.OnEntry || CodeSection1M.OnDuring || CodeSection1M.OnExit) ||
                !(CodeSection2M.OnEntry || CodeSection2M.OnDuring || CodeSection2M.OnExit) ||
                !(CodeSection3M.OnEntry || CodeSection3M.OnDuring || CodeSection3M.OnExit))
            {
                return "Some code sections are missing a phase. Set every section’s Phase to Entry, During, or Exit.";
            }

            string result = StateMachineExpressionAnalyzer.ValidateCode(CodeSection1M.Expression);
            if (!string.IsNullOrEmpty(result))
                return result;

            result = StateMachineExpressionAnalyzer.ValidateCode(CodeSection2M.Expression);
            if (!string.IsNullOrEmpty(result))
                return result;

            result = StateMachineExpressionAnalyzer.ValidateCode(CodeSection3M.Expression);
            if (!string.IsNullOrEmpty(result))
                return result;

            return "";
        }
    }
}
