/*
 * Edits a signal-out port block in a state machine diagram: its name, colour, comments,
 * output-value display and the global variable it drives. Edits go to a StructureData copy and to
 * the bound SelectedGlobalVariable. Apply writes them to the block only after the name passes the
 * uniqueness check. The window binds to itself and tracks mode changes while open. Escape cancels
 * and Return applies.
 */
using DrawControl.Blocks;
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Blocks.Ports.Data;
using DrawControl.Utilities;
using GeneralServices;
using QualaTix;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using DrawControl.Modes.General;

namespace DrawControl.BlockDialogWindows
{
    /// <summary>
    /// Interaction logic for SignalOutPortBlockDialogWnd.xaml
    /// </summary>
    public partial class SignalOutPortBlockDialogWnd : PCSuiteCommons.StyledWindow
    {
        public SignalOutPortBlock Block { get; }
        public StructureData TempSData { get; }
        public Models.Diagrams.StateMachineDiagramM DiagramM { get; }
        public BasePortData OriginalPortData { get; }
        public BasePortData TempPortData { get; }
        /// <summary>
        /// Filled once in the constructor from the diagram's global variables and listed by the
        /// combo box.
        /// </summary>
        public List<string> GlobalVariablesNames { get; set; }
        /// <summary>
        /// Starts as the block's current signal parameter name. The combo box's SelectedItem
        /// binding is two-way by default, so a pick updates it.
        /// </summary>
        public string SelectedGlobalVariable { get; set; }

        string SchemeAxis { get => DiagramM.SchemeAxis; }

        public SignalOutPortBlockDialogWnd(SignalOutPortBlock block, BasePortData portData, Models.Diagrams.StateMachineDiagramM diagramM)
        {
            InitializeComponent();
            OriginalPortData    = portData;
            TempPortData        = portData.Clone();
            TempSData           = new StructureData(block.SData);
            Block               = block;
            DiagramM            = diagramM;

            UpdateControlsByMode(DCModeManager.Instance.GetMode(SchemeAxis), SchemeAxis);
            // Removed on Closing so the DCModeManager singleton no longer keeps or updates this
            // window after it closes.
            DCModeManager.Instance.DCModeChanged += UpdateControlsByMode;
            Closing += (s, e) => DCModeManager.Instance.DCModeChanged -= UpdateControlsByMode;


            GlobalVariablesNames                = diagramM.GetAllGlobalsVariables();
            SelectedGlobalVariable              = block.SignalParameterName;
            // Set last: these properties raise no change notice, so the bindings must read them
            // only after they are filled.
            DataContext                         = this;
            SetupWindow();
        }

        private void UpdateControlsByMode(Enums.DCModes mode, string schemeAxis)
        {
            if (schemeAxis != SchemeAxis)
                return;

            // Name and variable can be changed in any mode except Tune.
            var isTune              = mode == Enums.DCModes.Tune;
            TBOX_Name.IsEnabled             = !isTune;
            CBOX_GlobalVariables.IsEnabled  = !isTune;
        }

        private void BTN_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BTN_Apply_Click(object sender, RoutedEventArgs e)
        {
            Apply();
        }

        private void Apply()
        {
            // A duplicate name leaves the window open with the error shown and nothing written.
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

            // Captured before being overwritten, so the parent is notified only in tune mode and
            // only when the flag actually flipped.
            var oldShowOutput           = Block.SData.ShowOutputValues;
            var newShowOutput           = TempSData.ShowOutputValues;
            Block.SData.ShowOutputValues = newShowOutput;

            if (DCModeManager.Instance.IsTuneMode(DiagramM.SchemeAxis) &&
                oldShowOutput != newShowOutput)
            {
                (DiagramM.ParentH as HierarchicalBlock)?.ShowOutputValuesChanged?.Invoke();
            }

            // Hands the selected variable to the block after the structure data has been updated.
            Block.SetSignalParameterName(SelectedGlobalVariable);
        }

        private void SetupWindow()
        {
            SetWindowPosition();
            PreviewKeyDown += PortBlockDialogWindow_PreviewKeyDown;
        }

        private void PortBlockDialogWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
            else if (e.Key == Key.Return)
            {
                Apply();
                // Handling Return keeps the multi-line comments box from taking it as a new line,
                // so Return applies instead.
                e.Handled = true;
            }
        }


        private void SetWindowPosition()
        {
            // Centring waits for Loaded, by which time SizeToContent has produced the final window
            // size.
            Owner = Application.Current.MainWindow;
            this.Loaded += (sender, args) =>
            {
                WindowPositionHelper.MoveToScreenCenter(this);
            };
        }
    }
}
