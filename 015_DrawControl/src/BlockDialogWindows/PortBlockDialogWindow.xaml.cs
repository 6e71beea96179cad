/*
 * Edits a port block's name, colour, comments and output-value display in a copy of its
 * StructureData, and writes them back only when Apply passes the name check. The window binds to
 * itself and follows DCModeManager mode changes while open. Escape cancels and Return applies.
 * Applying also renames the port data and, depending on mode and block kind, notifies the parent
 * block or the related state blocks.
 */
using DrawControl.Blocks;
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Blocks.Ports.Data;
using DrawControl.Utilities;
using GeneralServices;
using QualaTix;
using System.Windows;
using System.Windows.Input;
using DrawControl.Modes.General;

namespace DrawControl.BlockDialogWindows
{
    /// <summary>
    /// Interaction logic for PortBlockDialogWnd.xaml
    /// </summary>
    public partial class PortBlockDialogWindow : PCSuiteCommons.StyledWindow
    {
        public BasePortBlock Block { get; }
        /// <summary>
        /// Copy edited by the bindings; Block.SData stays untouched until UpdateOriginalBlockData.
        /// </summary>
        public StructureData TempSData { get; }
        public Models.Diagrams.BaseDiagramM DiagramM { get; }
        public BasePortData OriginalPortData { get; }
        public BasePortData TempPortData { get; }

        /// <summary>
        /// Reads through DiagramM, so it works only after DiagramM is assigned in the constructor.
        /// </summary>
        string SchemeAxis { get => DiagramM.SchemeAxis; }

        public PortBlockDialogWindow(BasePortBlock block, BasePortData portData, Models.Diagrams.BaseDiagramM diagramM)
        {
            InitializeComponent();
            OriginalPortData    = portData;
            TempPortData        = portData.Clone();
            TempSData           = new StructureData(block.SData);
            Block               = block;
            DiagramM            = diagramM;
            // Lets XAML bindings such as TempSData.Name resolve against this window. Set after
            // TempSData, which raises no change notice, so the bindings read it filled.
            DataContext         = this;

            // Applies the current mode once, then follows later changes. The handler is removed on
            // Closing so the singleton DCModeManager no longer holds or updates a closed window.
            UpdateControlsByMode(DCModeManager.Instance.GetMode(SchemeAxis), SchemeAxis);
            DCModeManager.Instance.DCModeChanged += UpdateControlsByMode;
            Closing += (s, e) => DCModeManager.Instance.DCModeChanged -= UpdateControlsByMode;

            SetupWindow();
        }

        #region Private Methods

        private void UpdateControlsByMode(Enums.DCModes mode, string schemeAxis)
        {
            if (schemeAxis != SchemeAxis)
                return;

            // Only Edit mode allows renaming; every other mode disables the name box.
            TBOX_Name.IsEnabled             = mode == Enums.DCModes.Edit;
        }

        private void BTN_CancelClicked(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BTN_ApplyClicked(object sender, RoutedEventArgs e)
        {
            Apply();
        }

        private void Apply()
        {
            // On a duplicate name the error is shown and the window stays open with the edits
            // intact.
            if (!CheckIfValidName())
            {
                return;
            }
            UpdateOriginalBlockData();
            Close();
        }

        private bool CheckIfValidName()
        {
            if (ItemsNameManager.DoesItemNameExist(TempSData.Name, DiagramM, Block))
            {
                TBLOCK_Error.Text = Local.Format(
                    Local.DesignMain_NameAlreadyTaken, TempSData.Name);
                return false;
            }
            return true;
        }

        private void UpdateOriginalBlockData()
        {
            Block.SData.Name            = TempSData.Name;
            Block.SData.UserComments    = TempSData.UserComments;
            Block.SData.Color           = TempSData.Color;
            OriginalPortData.Name       = TempSData.Name;

            // The old flag is read before it is overwritten, so the parent is notified only in
            // tune mode and only when the flag changed, for example from unchecked to checked.
            var oldShowOutput           = Block.SData.ShowOutputValues;
            var newShowOutput           = TempSData.ShowOutputValues;
            Block.SData.ShowOutputValues = newShowOutput;

            if (DCModeManager.Instance.IsTuneMode(DiagramM.SchemeAxis) &&
                oldShowOutput != newShowOutput)
            {
                (DiagramM.ParentH as HierarchicalBlock)?.ShowOutputValuesChanged?.Invoke();
            }

            // A state-variable port's diagram parent is taken as a state machine, and each state
            // block linked to this variable is told the name may have changed.
            if (Block is StateVariablePortBlock stateVariableBlock)
            {
                var stateMachine    = DiagramM.ParentH as Blocks.StateMachine.StateMachineBlock;
                var relatedStates   = stateMachine.StatesRelationManager.GetRelatedStateBlocks(stateVariableBlock);
                foreach (var state in relatedStates)
                {
                    state.OnRelatedStateVariableNameChanged();
                }
            }
        }

        #endregion


        #region Private Methods

        private void SetupWindow()
        {
            SetWindowPosition();
            PreviewKeyDown += PortBlockDialogWindow_PreviewKeyDown;
        }

        private void PortBlockDialogWindow_PreviewKeyDown(object sender,KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
            else if (e.Key == Key.Return)
            {
                Apply();
                // Marking Return handled keeps the key from reaching the multi-line comments box,
                // so Return applies instead of adding a line.
                e.Handled = true;
            }
        }


        private void SetWindowPosition()
        {
            // Centring waits for Loaded, by which time SizeToContent layout has given the window
            // its final size.
            Owner = Application.Current.MainWindow;
            this.Loaded += (sender, args) =>
            {
                WindowPositionHelper.MoveToScreenCenter(this);
            };
        }
        #endregion
    }
}
