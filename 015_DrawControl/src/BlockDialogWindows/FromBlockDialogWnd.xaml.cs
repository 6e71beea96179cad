/*
 * Lets the user rename, recolour, comment and relink a From block. The window binds its fields to
 * a copy of the block's structure data, so Cancel or Escape drops all edits. Apply or Enter first
 * checks the name against the diagram's other items. It then copies the name, comments and colour
 * back to the block. Only when the link name text differs from the block's current one does it
 * move the block to the new link name in the scheme's to/from data, and then it closes.
 */
using System.Windows;
using Xceed.Wpf.Toolkit;
using DrawControl.Blocks;
using DrawControl.Models.Diagrams;
using PCSuiteCommons;
using QualaTix;
using GeneralServices;
using DrawControl.Services;

namespace DrawControl.BlockDialogWindows
{
    public partial class FromBlockDialogWnd : StyledWindow
    {
        public FromBlock Block { get; }
        public StructureData TempSData { get; }
        public BaseDiagramM DiagramM { get; }

        public FromBlockDialogWnd(FromBlock block, BaseDiagramM diagramM)
        {
            InitializeComponent();

            Block = block;
            // Edits go to this copy; the block's own SData changes only in
            // UpdateOriginalBlockData.
            TempSData = new StructureData(block.SData);
            DiagramM = diagramM;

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

        private void Apply()
        {
            if (!CheckIfValidName())
                return;

            if (!CheckIfValidLinkName())
                return;

            UpdateOriginalBlockData();
            Close();
        }

        private bool CheckIfValidName()
        {
            // The block itself is passed in, so keeping its current name does not count as taken.
            if (ItemsNameManager.DoesItemNameExist(TempSData.Name, DiagramM, Block))
            {
                TBLOCK_Error.Text = Local.Format(Local.DesignMain_NameAlreadyTaken, TempSData.Name);
                return false;
            }
            return true;
        }

        private bool CheckIfValidLinkName()
        {
            return true;
        }

        private void UpdateOriginalBlockData()
        {
            // update struct
            Block.SData.Name = TempSData.Name;
            Block.SData.UserComments = TempSData.UserComments;
            Block.SData.Color = TempSData.Color;

            // link name
            string newLinkName = TBOX_LinkName.Text;
            string oldLinkName = Block.LinkName;
            // An unchanged link name needs no re-registration, so the method ends after the
            // display settings.
            if (newLinkName == oldLinkName)
                return;

            ToFromSchemeData schemeData = ToFromMngr.Instance.GetSchemeData(DiagramM.SchemeAxis);
            // Removing first and then adding under newLinkName moves the block from its old link
            // entry to the new one in the same scheme's data.
            schemeData.RemoveFromBlock(Block);
            schemeData.AddFromBlock(Block, newLinkName);
        }

        private void SetupWindow()
        {
            SetWindowPosition();

            // PreviewKeyDown tunnels from the window downward, so Enter and Escape are seen here
            // before the focused text box gets them.
            PreviewKeyDown += OnPreviewKeyDown;
        }

        private void OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
                Close();
            else if (e.Key == System.Windows.Input.Key.Enter)
            {
                Apply();
                e.Handled = true;
            }
        }

        private void SetWindowPosition()
        {
            // Centring waits for Loaded, when the window has its laid-out size.
            Owner = Application.Current.MainWindow;

            Loaded += (sender, args) =>
            {
                WindowPositionHelper.MoveToScreenCenter(this);
            };
        }
    }
}
