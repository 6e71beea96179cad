/*
 * Shows a block's input and output ports in two side-by-side lists, each bound to its own list
 * manager and filled from the parent item's port data.
 */
using DrawControl.Blocks.Ports.Data;
using PCSuiteControls.ListManager;

namespace DrawControl.Properties.BlockDialogWindows
{
    /// <summary>
    /// Interaction logic for PropertiesBlockPortsControl.xaml
    /// </summary>
    public partial class PropertiesBlockPortsControl
    {
        public readonly ListManagerModel _InPortsListMngr  = new(int.MaxValue);
        public readonly ListManagerModel _OutPortsListMngr = new(int.MaxValue);

        public PropertiesBlockPortsControl(Interfaces.IHierarchical parentHItem)
        {
            // Must run first, because it creates the named list views assigned below.
            InitializeComponent();
            CTRL_InPortsListView.DataContext = _InPortsListMngr;
            CTRL_OutPortsListView.DataContext = _OutPortsListMngr;

            _InPortsListMngr.InitList(parentHItem.PortsData.InputPortsData);
            _OutPortsListMngr.InitList(parentHItem.PortsData.OutputPortsData);
        }
    }
}
