/*
 * Edits a named link block: its structure data on a copy and its link name in a plain text box
 * read at apply time. Apply checks that the item name is unique and that the new link name has no
 * other To block. It then writes the data back and closes. A changed link name re-registers the
 * block in the scheme's To/From data. Enter applies, Escape closes without applying, and the
 * window is owned by the main window and centred when loaded.
 */
using DrawControl.Blocks;
using DrawControl.Models.Diagrams;
using GeneralServices;
using QualaTix;
using PCSuiteCommons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DrawControl.Services;

namespace DrawControl.BlockDialogWindows
{
    /// <summary>
    /// Interaction logic for ToBlockDialogWnd.xaml
    /// </summary>
    public partial class ToBlockDialogWnd : StyledWindow
    {
        public ToBlock Block { get; }
        public StructureData TempSData { get; }

        public BaseDiagramM DiagramM { get; }
        /// <summary>
        /// Null-safe, so it yields null when no diagram model was given.
        /// </summary>
        private string SchemeAxis
        {
            get { return DiagramM?.SchemeAxis; }
        }

        public ToBlockDialogWnd(ToBlock block, BaseDiagramM diagramM)
        {
            InitializeComponent();

            Block = block;
            TempSData = new StructureData(block.SData);
            DiagramM = diagramM;

            // name
            TBOX_LinkName.Text = block.LinkName;

            DataContext = this;
            SetupWindow();
        }

        private void BTN_CancelClicked(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BTN_ApplyClicked(object sender, RoutedEventArgs e)
        {
            Apply();
        }

        /// <summary>
        /// Closes only after both checks pass and the data is written; on failure the window stays
        /// open with the error shown.
        /// </summary>
        private void Apply()
        {
            if (!CheckIfValidName())
            {
                return;
            }

            if (!CheckIfValidLinkName())
            {
                return;
            }

            UpdateOriginalBlockData();
            Close();
        }

        private bool CheckIfValidName()
        {
            // The check excludes this block itself, so keeping the current name passes.
            if (ItemsNameManager.DoesItemNameExist(TempSData.Name, DiagramM, Block))
            {
                TBLOCK_Error.Text = Local.Format(Local.DesignMain_NameAlreadyTaken, TempSData.Name);
                return false;
            }
            return true;
        }

        /// <summary>
        /// An unchanged name always passes. A new name is refused only if a link of that name
        /// already has a To block. For example, a name used so far only by a From block can still
        /// be taken.
        /// </summary>
        private bool CheckIfValidLinkName()
        {
            string newLinkName = TBOX_LinkName.Text;
            string originalLinkName = Block.LinkName;
            if (newLinkName == originalLinkName)
            {
                return true;
            }

            var toFromSchemeData = ToFromMngr.Instance.GetSchemeData(SchemeAxis);
            if (toFromSchemeData.DoesLinkNameExist(newLinkName)) {
                if (toFromSchemeData.GetLinkData(newLinkName).ToBlock != null)
                {
                    TBLOCK_Error.Text = Local.Format(Local.DesignMain_LinkNameAlreadyExist, newLinkName);
                    return false;
                }                
            }
            return true;
        }

        /// <summary>
        /// Item name, comments and colour are always copied. The registration changes only when the
        /// link name changed, and the block is removed before being added under the new name.
        /// </summary>
        private void UpdateOriginalBlockData()
        {
            Block.SData.Name = TempSData.Name;
            Block.SData.UserComments = TempSData.UserComments;
            Block.SData.Color = TempSData.Color;

            // link name

            string newLinkName = TBOX_LinkName.Text;
            string originalLinkName = Block.LinkName;
            if (newLinkName == originalLinkName)
            {
                return;
            }

            var toFromSchemeData = ToFromMngr.Instance.GetSchemeData(SchemeAxis);
            toFromSchemeData.RemoveToBlock(Block);
            toFromSchemeData.AddToBlock(Block, newLinkName);
        }

        private void SetupWindow()
        {
            SetWindowPosition();
            PreviewKeyDown += PortBlockDialogWindow_PreviewKeyDown;
        }

        /// <summary>
        /// Enter is marked handled so the key does not also reach the focused control after Apply.
        /// </summary>
        private void PortBlockDialogWindow_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
                return;
            }

            if (e.Key == Key.Return)
            {
                Apply();
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Centring waits for Loaded, when the size-to-content window has its final size.
        /// </summary>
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
