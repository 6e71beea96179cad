/*
 * Plain holder for diagram display options (grid, execution order, block IDs), directory paths and
 * the user type, with no behaviour of its own.
 */
using DrawControl.Enums;
using MindFusion.Diagramming.Wpf;

namespace DrawControl.DiagramSettings
{
    public class DiagramSettingsContainer
    {
        public bool ShowGrid { get; set; }
        public bool ShowExecutionOrder { get; set; }
        public GridStyle GridType { get; set; }
        public bool ShowBlocksID { get; set; }
        public string UserBlocksDir { get; set; }
        public string DCCOutputDir { get; set; }
        public string GCCRootDir { get; set; }
        public UserTypes UserType { get; set; }
    }
}
