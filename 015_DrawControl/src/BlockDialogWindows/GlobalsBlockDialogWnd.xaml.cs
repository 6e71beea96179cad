/*
 * Edits a globals block: its name, colour and a code section of global declarations. Name and
 * colour bind to a copy of the structure data, and the code sits in the editor. Both reach the
 * block only when Apply or Enter passes the name and code checks. Name and editor enabling follow
 * the scheme's mode, with changes arriving through DCModeManager while the window is open. Tune
 * mode blocks editing of both.
 */
using DrawControl.Blocks;
using DrawControl.Blocks.StateMachine;
using DrawControl.Models.Diagrams;
using QualaTix;
using PCSuiteCommons;
using System.Windows;
using Xceed.Wpf.Toolkit;
using GeneralServices;
using DrawControl.Modes.General;

namespace DrawControl.BlockDialogWindows
{
    public partial class GlobalsBlockDialogWnd : StyledWindow
    {
        public GlobalsBlock Block { get; } // original block
        public StructureData TempSData { get; }
        public BaseDiagramM DiagramM { get; }
        private string SchemeAxis => DiagramM.SchemeAxis;

        public GlobalsBlockDialogWnd(GlobalsBlock block, BaseDiagramM diagramM)
        {
            InitializeComponent();

            TempSData = new StructureData(block.SData);
            Block = block;
            DiagramM = diagramM;

            // set controls
            CEDITOR_CodeEditor.Text = block.GlobalsCode;
            // Starts disabled; the UpdateControlsByMode call just below sets the state for the
            // current mode.
            CEDITOR_CodeEditor.IsEditorEnabled = false; // basically a read-only mode

            UpdateControlsByMode(DCModeManager.Instance.GetMode(SchemeAxis), SchemeAxis);
            DCModeManager.Instance.DCModeChanged += UpdateControlsByMode;
            // Unsubscribed on Closing, so the manager stops calling into a closed window.
            Closing += (s, e) => DCModeManager.Instance.DCModeChanged -= UpdateControlsByMode;

            DataContext = this;
            SetupWindow();

            // sets the editor MaxHeight and MaxWidth properties at the beginning to prevent
            // the scrollviewer from going wild with no reason.
            CEDITOR_CodeEditor.Editor.Loaded += (s, e) =>
            {
                // Fixing the limits to the first laid-out size makes long code scroll inside the
                // editor instead of growing it.
                CEDITOR_CodeEditor.Editor.MaxWidth = CEDITOR_CodeEditor.Editor.ActualWidth;
                CEDITOR_CodeEditor.Editor.MaxHeight = CEDITOR_CodeEditor.Editor.ActualHeight;
            };
        }

        private void UpdateControlsByMode(Enums.DCModes mode, string schemeAxis)
        {
            if (schemeAxis != SchemeAxis)
                return;

            bool tuneMode = mode == Enums.DCModes.Tune;
            TBOX_Name.IsEnabled = !tuneMode;
            CEDITOR_CodeEditor.IsEditorEnabled = !tuneMode;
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
            if (!CheckIfValidName())
                return;

            if (!CheckIfValidCode())
                return;

            UpdateOriginalBlockData();
            Close();
        }

        private bool CheckIfValidCode()
        {
            string code = CEDITOR_CodeEditor.Text;

            // assignments cannot happen in the globals section
            if (code.Contains("="))
            {
                TBLOCK_Error.Text = "Assignment operator '=' is not allowed in the code section.";
                return false;
            }

            return true;
        }

        private bool CheckIfValidName()
        {
            // Passing Block excludes the block itself, so keeping its own name is allowed.
            if (ItemsNameManager.DoesItemNameExist(TempSData.Name, DiagramM, Block))
            {
                TBLOCK_Error.Text = Local.Format(Local.DesignMain_NameAlreadyTaken, TempSData.Name);
                return false;
            }

            return true;
        }

        private void UpdateOriginalBlockData()
        {
            // block display settings
            Block.SData.Name = TempSData.Name;
            Block.SData.UserComments = TempSData.UserComments;
            Block.SData.Color = TempSData.Color;

            // code setting
            Block.GlobalsCode = CEDITOR_CodeEditor.Text;
        }

        private void SetupWindow()
        {
            SetWindowPosition();

            KeyDown += OnKeyDown;
        }

        private void OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // KeyDown bubbles up from the focused child, so a key that child already marked
            // handled is skipped here.
            if (e.Handled)
                return;

            if (e.Key == System.Windows.Input.Key.Escape)
            {
                Close();
            }
            else if (e.Key == System.Windows.Input.Key.Enter)
            {
                Apply();
                e.Handled = true;
            }
        }

        private void SetWindowPosition()
        {
            Owner = Application.Current.MainWindow;

            Loaded += (sender, args) =>
            {
                WindowPositionHelper.MoveToScreenCenter(this);
            };
        }
    }
}
