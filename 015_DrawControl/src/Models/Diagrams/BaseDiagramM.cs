/*
 * Provides the shared editing model behind every scheme diagram: it sets up grid, snapping, link
 * routing and link styling, and it clones another diagram's nodes and links. It also wraps
 * undo/redo, flip, align, copy and paste, ID assignment and the validation checks, and routes
 * watch, chart and trigger requests to the parent. The parent (ParentH) gives the scheme axis, the
 * view and the callbacks, so most members expect it to be set. Copy stores how many IDs the
 * selection needs, and TryPaste checks that count against the scheme's free IDs. Saving and
 * loading the diagram XML also write and restore the view's zoom and scroll.
 */
using DrawControl.Blocks;
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Blocks.Properties;
using DrawControl.Blocks.StateMachine;
using DrawControl.Blocks.Subsystem;
using DrawControl.DiagramSettings;
using DrawControl.Enums;
using DrawControl.Interfaces;
using DrawControl.MindfusionCommands;
using DrawControl.Utilities;
using DrawControl.Watch;
using DrawControl.Watch.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DiagramItem = MindFusion.Diagramming.Wpf.DiagramItem;
using Diagram = MindFusion.Diagramming.Wpf.Diagram;
using ElementTemplate = MindFusion.Diagramming.Wpf.ElementTemplate;
using DiagramNode = MindFusion.Diagramming.Wpf.DiagramNode;
using System.Windows.Media;
using MindFusion.Diagramming.Wpf;
using System.Xml;
using GeneralServices;
using TreeSitter;
using System.Text;
using SyvaZo.Services;
using QualaTix;
using DrawControl.Modes.General;

namespace DrawControl.Models.Diagrams
{
    public abstract class BaseDiagramM : Diagram
    {
        public const int GridSize = 10;
        /// <summary>
        /// Null when there is no parent. The axis string picks the scheme's ID manager and is also
        /// checked against the edit mode.
        /// </summary>
        public string SchemeAxis => ParentH?.SchemeAxis;
        public IHierarchical ParentH { get; set; }
        public Point LastRightClickPosition { get; set; } = new Point(0, 0);
        public DiagramNode LastNodeRightClicked { get; set; }
        /// <summary>
        /// Returns the first properties block found, or null if the diagram has none. Several
        /// selection checks below treat this block as "not really selected".
        /// </summary>
        public BasePropertiesBlock PropertiesBlock => Nodes.OfType<BasePropertiesBlock>().FirstOrDefault();
        /// <summary>
        /// How many IDs the last Copy needs. TryPaste compares it to the free IDs. It starts at 0,
        /// so a paste before any Copy always passes the check.
        /// </summary>
        private int _LastCopyAmountOfIDs;
        /// <summary>
        /// Looked up again on each access from the current SchemeAxis, so it follows a change of
        /// parent.
        /// </summary>
        private SchemeIDManager SchemeIDManager { get => IDManager.Instance.GetSchemeIDManager(SchemeAxis); }
        /// <summary>
        /// Any mode other than edit mode counts as tune mode, and edits that change the layout are
        /// skipped in it.
        /// </summary>
        private bool IsTuneMode => !DCModeManager.Instance.IsEditMode(SchemeAxis);
        public bool IsEditingInplace { get; set; } = false;

        /// <summary>
        /// Does no initialisation at all: no settings, no properties block and no mode
        /// subscription.
        /// </summary>
        public BaseDiagramM()
        {
        }

        /// <summary>
        /// A new diagram gets its own properties block. Mode changes then reach OnDCModeChanged for
        /// this instance.
        /// </summary>
        public BaseDiagramM(IHierarchical parent)
        {
            ParentH = parent;
            InitializeDiagram(true);

            DCModeManager.Instance.DCModeChanged += OnDCModeChanged;
        }

        /// <summary>
        /// The properties block is not created here because the node clone copies the source's
        /// block along with the other nodes.
        /// </summary>
        public BaseDiagramM(BaseDiagramM other, IHierarchical parent)
        {
            ParentH = parent;
            InitializeDiagram(false);
            CloneNodesAndLinksFrom(other, parent);

            DCModeManager.Instance.DCModeChanged += OnDCModeChanged;
        }

        /// <summary>
        /// Each source node is cloned and mapped to its copy, and CloneLinksFrom then uses this map
        /// to reconnect links. Port blocks are re-parented so they belong to the new parent, not
        /// the source's.
        /// </summary>
        private void CloneNodesAndLinksFrom(BaseDiagramM other, IHierarchical parent)
        {
            Nodes.Clear();
            Dictionary<DiagramNode, DiagramNode> oldNodesToNewNodes = new Dictionary<DiagramNode, DiagramNode>();
            foreach (DiagramNode otherNode in other.Nodes)
            {
                var newNode = otherNode.Clone(false) as DiagramNode;
                oldNodesToNewNodes.Add(otherNode, newNode);

                if (newNode is BasePortBlock portBlock)
                {
                    portBlock.ParentH = parent;
                }

                Nodes.Add(newNode);
            }

            CloneLinksFrom(other, oldNodesToNewNodes);
        }

        /// <summary>
        /// Every link end must be a node of the source diagram, or the dictionary lookup throws.
        /// Anchors are copied by index, so the cloned nodes must keep the same anchor layout.
        /// Cloned links get no head shape.
        /// </summary>
        protected virtual void CloneLinksFrom(BaseDiagramM other, Dictionary<DiagramNode, DiagramNode> oldNodesToNewNodes)
        {
            foreach (var otherLink in other.Links)
            {
                var link = new DiagramLink(this)
                {
                    Origin = oldNodesToNewNodes[otherLink.Origin],
                    Destination = oldNodesToNewNodes[otherLink.Destination],
                    OriginAnchor = otherLink.OriginAnchor,
                    DestinationAnchor = otherLink.DestinationAnchor
                };
                link.HeadShape = null;

                Links.Add(link);
            }
        }

        /// <summary>
        /// Settings are applied before the properties block is added. Grid and link setup follow
        /// the general properties.
        /// </summary>
        protected void InitializeDiagram(bool createPropertiesBlock)
        {
            SetUserSettings(DiagramSettingsManager.Instance.LoadSettings());
            if (createPropertiesBlock)
            {
                CreateAndAddPropertiesBlock();
            }
            SetGeneralProperties();
            SetGridProperties();
            SetLinksProperties();
        }

        /// <summary>
        /// Only the grid visibility and grid style come from the stored user settings; everything
        /// else is fixed in code.
        /// </summary>
        public void SetUserSettings(DiagramSettingsContainer settings)
        {
            ShowGrid = settings.ShowGrid;
            GridStyle = settings.GridType;
        }

        public abstract void CreateAndAddPortBlocks();
        public abstract void CreateAndAddPropertiesBlock();

        /// <summary>
        /// Virtual so a derived diagram can change the defaults. LoadFromXml calls it again after
        /// loading.
        /// </summary>
        protected virtual void SetGeneralProperties()
        {
            AutoSnapLinks = true;
            LicenseKey = "YOUR_MINDFUSION_LICENSE_KEY";
            ShowAnchors = ShowAnchors.Mouseover;
            Bounds = new Rect(0, 0, 2500, 1000);
            AutoResize = AutoResize.ToHide;
            UndoManager.UndoEnabled = true;
            ShowDisabledHandles = false;
            AutoSnapDistance = 10;
            AllowMultipleResize = true;
            AllowDrop = true;
            AutoAlignNodes = true;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;
        }

        protected void SetGridProperties()
        {
            AlignToGrid = true;
            GridSizeX = GridSize;
            GridSizeY = GridSize;
        }

        /// <summary>
        /// The head shape is built from three line segments, (20,100)-(50,0), (50,0)-(80,100) and
        /// (80,100)-(20,100). Together they close into a triangle whose tip is at (50,0).
        /// </summary>
        protected virtual void SetLinksProperties()
        {
            RouteLinks = true;
            RoundedLinks = true;
            RoundedLinksRadius = 2d;
            LinkTextStyle = LinkTextStyle.Rotated;
            // Specify link arrow-head shape.
            ElementTemplate arrowHeadTemplate1 = new LineTemplate(20f, 100f, 50f, 0.0f);
            ElementTemplate arrowHeadTemplate2 = new LineTemplate(50f, 0.0f, 80f, 100f);
            ElementTemplate arrowHeadTemplate3 = new LineTemplate(80f, 100f, 20f, 100f);

            Shape shape = new Shape(new ElementTemplate[] { arrowHeadTemplate1, arrowHeadTemplate2, arrowHeadTemplate3 }, FillRule.EvenOdd, "myShape");
            LinkHeadShape = shape;

            // Setting a new theme here styles every link: black, 0.9 thick, font size 11.
            Theme theme = new Theme();
            Style DLstyle = new Style();
            DLstyle.Setters.Add(new Setter(DiagramItem.BrushProperty, Brushes.Black));
            DLstyle.Setters.Add(new Setter(DiagramItem.StrokeThicknessProperty, 0.9));
            DLstyle.Setters.Add(new Setter(DiagramItem.FontSizeProperty, 11d));
            theme.RegisterStyle(typeof(DiagramLink), DLstyle);
            Theme = theme;
        }

        /// <summary>
        /// State machine diagrams keep their routed points as they are. Elsewhere the link is
        /// rerouted, and then every control point except the last is snapped to the grid. For
        /// example, with 4 points, indices 0, 1 and 2 are snapped and the point at the destination
        /// end is left unchanged.
        /// </summary>
        public void RefreshLinkPoints(DiagramLink link)
        {
            if (this is StateMachineDiagramM)
                return;

            link.Route();
            int count = link.ControlPoints.Count;

            for (int i = 0; i < count - 1; ++i)
            {
                link.ControlPoints[i] = AlignPointToGrid(link.ControlPoints[i]);
            }

            link.UpdateFromPoints();
        }

        /// <summary>
        /// Returns the first port block with a matching name, or null. If two port blocks share a
        /// name, only the first in node order is found.
        /// </summary>
        public BasePortBlock GetPortBlockByName(string name)
        {
            var portBlocks = GetAllBlocksOfType<BasePortBlock>(false);
            return portBlocks.FirstOrDefault(portBlock => portBlock.SData.Name == name);
        }

        /// <summary>
        /// Does nothing in tune mode. The blocks flip first, and then the command is added to the
        /// undo history with the same block list. Ports and links are redrawn afterwards.
        /// </summary>
        public void FlipSelected()
        {
            if (IsTuneMode)
            {
                return;
            }

            var selBlocks = GetAllBlocksOfType<BaseBlock>(true);
            foreach (var block in selBlocks)
            {
                block.Flip();
            }

            ExecuteCommand(new IsFlippedChangeCmd(selBlocks));
            RefreshDiagram();
        }

        /// <summary>
        /// True whenever the history holds any command, whether or not an undo or a redo is
        /// actually possible.
        /// </summary>
        public bool CanUndoRedo()
        {
            return UndoManager.History.Commands.Count > 0;
        }

        /// <summary>
        /// Blocked while text is being edited in place. Redrawing after the undo lines ports and
        /// links up with the restored state.
        /// </summary>
        public void Undo()
        {
            if (IsEditingInplace)
            {
                return;
            }

            UndoManager.Undo();
            RefreshDiagram();
        }

        public void Redo()
        {
            if (IsEditingInplace)
            {
                return;
            }

            UndoManager.Redo();
            RefreshDiagram();
        }

        /// <summary>
        /// Redraws every block's ports and then refreshes all link anchors. Ports go first, so
        /// links snap to the current port positions.
        /// </summary>
        public void RefreshDiagram()
        {
            GetAllBlocksOfType<BaseBlock>(false).ForEach(block => block.DrawPorts());
            RefreshLinksAnchorPoints();
        }

        /// <summary>
        /// With no block given, every link is refreshed. Otherwise only the block's incoming and
        /// outgoing links are refreshed, and Distinct makes sure a link that is both is handled
        /// once.
        /// </summary>
        public void RefreshLinksAnchorPoints(BaseBlock block = null)
        {
            if (block == null)
            {
                foreach (var link in Links)
                {
                    RefreshLinkAnchorPoints(link);
                }
            }
            else
            {
                foreach (var link in block.GetAllIncomingLinks().Concat(block.GetAllOutgoingLinks()).Distinct())
                {
                    RefreshLinkAnchorPoints(link);
                }
            }
        }

        /// <summary>
        /// The saved anchor indices are set to -1 and then back again, so the link reattaches to
        /// the same ports before it is rerouted and snapped.
        /// </summary>
        private void RefreshLinkAnchorPoints(DiagramLink link)
        {
            var anchor = link.OriginAnchor;
            var destAnchor = link.DestinationAnchor;
            link.OriginAnchor = -1;
            link.DestinationAnchor = -1;
            link.OriginAnchor = anchor;
            link.DestinationAnchor = destAnchor;
            RefreshLinkPoints(link);
        }

        /// <summary>
        /// Keeps only the links with neither end on a port block.
        /// </summary>
        public List<DiagramLink> GetLinksNotConnectedToPorts()
        {
            return Links.Where(link =>
            !(link.Origin is BasePortBlock) &&
            !(link.Destination is BasePortBlock)).ToList();
        }

        /// <summary>
        /// Filters every node of type T with the predicate. The selectionOnly argument does not
        /// take part in the result.
        /// </summary>
        public List<T> GetFilteredBlocksOfType<T>(Func<T, bool> predicate, bool selectionOnly = false) where T : DiagramNode
        {
            return GetAllBlocksOfType<T>(false).Where(predicate).ToList();
        }

        /// <summary>
        /// Returns a new list, so callers can add or remove nodes while they loop over it.
        /// </summary>
        public List<T> GetAllBlocksOfType<T>(bool selectionOnly = false)
        {
            if (selectionOnly)
            {
                return Selection.Nodes.OfType<T>().ToList();
            }
            else
            {
                return Nodes.OfType<T>().ToList();
            }
        }

        public List<T> GetAllDiagramItemsOfType<T>(bool selectionOnly = false)
        {
            if (selectionOnly)
            {
                return Selection.Items.OfType<T>().ToList();
            }
            else
            {
                return Items.OfType<T>().ToList();
            }
        }

        /// <summary>
        /// Pairs each block with this diagram's parent.
        /// </summary>
        public List<Tuple<IHierarchical, T>> GetAllBlocksOfTypeWithParent<T>() where T : DiagramNode
        {
            return GetAllBlocksOfType<T>(false).Select(block => Tuple.Create(ParentH, block)).ToList();
        }

        /// <summary>
        /// True when the last right-clicked node is a T and exactly one node is selected. It does
        /// not check that the two are the same node.
        /// </summary>
        public bool IsMouseOnSelectedBlockType<T>() where T : MindFusion.Diagramming.Wpf.DiagramNode
        {
            return LastNodeRightClicked is T && Selection.Nodes.Count == 1;
        }

        public bool IsMouseOnBlockOfType<T>() where T : MindFusion.Diagramming.Wpf.DiagramNode
        {
            return LastNodeRightClicked is T;
        }

        /// <summary>
        /// True only for exactly one selected link with no selected nodes, and that link must start
        /// at a T.
        /// </summary>
        public bool IsOnlyOneLinkFromBlockOfTypeIsSelected<T>() where T : DiagramNode
        {
            return Selection.Nodes.Count == 0 && Selection.Links.Count == 1 && Selection.Links[0].Origin is T;
        }

        public bool IsSingleSelectedStatusBlock()
        {
            if (Selection.Nodes.Count == 1)
            {
                if (Selection.Nodes[0] is NormalBlock nb)
                {
                    return nb.IsBlockWithStatus;
                }
            }
            return false;
        }

        /// <summary>
        /// Asks the scheme's ID manager for the next free ID. When none is left, the user is told
        /// how many IDs are used out of the maximum, the item is removed from the diagram and its
        /// ID stays unchanged.
        /// </summary>
        public void FindUniqueIDForNewItem(IActionDataHolder newItem)
        {
            int? idToUse = SchemeIDManager.GetNextAvailableID();
            if (idToUse == null)
            {
                int maxNumOfIDs = SchemeIDManager.GetMaxNumOfIDs();
                int usedIDs = SchemeIDManager.GetNumOfIDsUsed();
                string msg = Local.Format(Local.DCDiagramControlM_CantAddBlocksToScheme, usedIDs, maxNumOfIDs);
                ParentH.OnInfo?.Invoke(msg);
                this.Items.Remove(newItem as DiagramItem);
                return;
            }
            newItem.AData.ID = idToUse.Value;
        }

        /// <summary>
        /// Empty by default. Derived diagrams override it to react when the edit/tune mode changes.
        /// </summary>
        protected virtual void OnDCModeChanged(DCModes newMode, string schemeAxis) { }

        /// <summary>
        /// The properties block keeps its visibility, and every other item gets the given value.
        /// </summary>
        public void SetItemsVisibility(bool visible)
        {
            foreach (DiagramItem item in Items)
            {
                if (item is BasePropertiesBlock)
                {
                    continue;
                }

                item.Visible = visible;
            }
        }

        public void ShowFontSettingsWindow()
        {
            var TBsVM = new TextBlocksSettingsWindow(Selection.Nodes.OfType<DCTextBlock>().ToList());
            TBsVM.ShowDialog();
        }

        /// <summary>
        /// Lists one line for each item whose ID is above the scheme maximum. It returns an empty
        /// string when all IDs are in range.
        /// </summary>
        public string CheckForItemWithInvalidID()
        {
            StringBuilder sb = new StringBuilder();
            var allItems = GetAllDiagramItemsOfType<IActionDataHolder>(false);
            int maxNumOfIDs = SchemeIDManager.GetMaxNumOfIDs();
            foreach (var item in allItems)
            {
                if (item.AData.ID > maxNumOfIDs)
                {
                    sb.AppendLine(string.Format("Invalid diagram item ID. Item of type '{0}' has ID '{1}', but the maximum allowed ID is {2}.", item.AData.Type, item.AData.ID, maxNumOfIDs));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Stops at the first block with an unconnected output and returns only that message. A
        /// hierarchical block that is neither a subsystem nor a state machine produces no message,
        /// so the loop goes on. It returns an empty string when every output is connected.
        /// </summary>
        public string CheckForBlockWithUnconnectedOutput()
        {
            var allBlocks = GetAllBlocksOfType<BaseBlock>(false);
            foreach (var block in allBlocks)
            {
                if (!block.AreAllOutputPortsConnected())
                {
                    if (block is NormalBlock nb)
                    {
                        return Local.Format(Local.DCDiagramControlM_BlockUnresolvedOutput, nb.AData.ID);
                    }
                    else if (block is HierarchicalBlock)
                    {
                        if (block is SubsystemBlock sb)
                        {
                            return Local.Format(Local.DCDiagramControlM_SubsystemUnresolvedOutput, sb.SData.Name);
                        }
                        else if (block is StateMachineBlock smb)
                        {
                            return "State Machine '" + smb.SData.Name + "' has unresolved output.";
                        }
                    }
                }
            }
            return "";
        }

        public void Copy()
        {
            // Counts selected items that carry action data, without dummy blocks, and then adds
            // each selected hierarchical item's own NumOfIDs. For example, two non-dummy blocks
            // and an item whose NumOfIDs is 5 give 2 + 5, plus 1 if that item also carries action
            // data.
            int numOfIDsToCopy = GetAllDiagramItemsOfType<IActionDataHolder>(true).Where(nb => !nb.AData.IsDummyBlock).Count();

            // add the amount of ids of the subsystems

            var subs = GetAllDiagramItemsOfType<IHierarchical>(true);
            foreach (var sub in subs)
            {
                numOfIDsToCopy += sub.NumOfIDs();
            }

            // Stored before the clipboard copy so that TryPaste can check it.
            _LastCopyAmountOfIDs = numOfIDsToCopy;

            CopyToClipboard(true);
        }

        public void AddToWatch1()
        {
            AddToWatch(0);
        }

        public void AddToWatch2()
        {
            AddToWatch(1);
        }

        public void AddToWatch3()
        {
            AddToWatch(2);
        }

        /// <summary>
        /// Expects at least one selected link and uses the first one. Nothing is added unless the
        /// link starts at a NormalBlock.
        /// </summary>
        private void AddToWatch(int wndIdx)
        {
            var link = Selection.Links[0];

            if (link.Origin is NormalBlock nb)
            {
                string type = nb.AData.Type;
                string scheme = SchemeAxis;
                int blockID = nb.AData.ID;
                string blockName = nb.SData.Name;
                // The origin anchor counts the input ports first and then the outputs, which gives
                // a 1-based output number. For example, with 2 inputs, anchor 3 gives 3 - 2 + 1 =
                // 2, the second output, whose data sits at index 1 of OutputsPortsData.
                int portRealOutIdx = link.OriginAnchor - nb.SData.ActualInputPortsNum + 1;
                string portName = BlocksDB.Instance.Blocks[type].OutputsPortsData[portRealOutIdx - 1].Name;
                string outVarName = Common.OutVar(SyvaZoAxisHelper.ToAxisIdx(scheme), blockID, portRealOutIdx);
                // The address stays empty unless DB file data is loaded and the scheme's name
                // table holds this output variable.
                string address = "";
                if (DCControl.DBFileData != null && DCControl.DBFileData.SchemesDBFileData[SyvaZoAxisHelper.ToAxisIdx(SchemeAxis)].NameToAddress.ContainsKey(outVarName))
                {
                    address = DCControl.DBFileData.SchemesDBFileData[SyvaZoAxisHelper.ToAxisIdx(SchemeAxis)].NameToAddress[outVarName];
                }

                DrawEntryM deM = new DrawEntryM(scheme, blockID, blockName, outVarName, portRealOutIdx, portName, address);

                WatchWindowsDataMngr.Instance.AddEntryToWatchWnd(wndIdx, deM);
            }
        }

        /// <summary>
        /// Uses the first selected node as a NormalBlock and hands its CCC index for this scheme to
        /// the parent's chart callback.
        /// </summary>
        public void AddToChart(int chartIdx)
        {
            int cccIdx = (Selection.Nodes[0] as NormalBlock).GetCCC(SchemeAxis);
            ParentH.AddToFloatingChart.Invoke(chartIdx, cccIdx);
        }

        public void AddToFloatingGraphicStatus(int wndIdx)
        {
            int cccIdx = (Selection.Nodes[0] as NormalBlock).GetCCC(SchemeAxis);
            ParentH.AddToFloatingGraphicStatus.Invoke(wndIdx, cccIdx);
        }

        public void SetAsTriggerForDR()
        {
            int cccIdx = (Selection.Nodes[0] as NormalBlock).GetCCC(SchemeAxis);
            ParentH.SetTrigger.Invoke(cccIdx);
        }

        readonly static string SubsystemFilterStr = "Subsystem Files (*.sub)|*.sub";

        /// <summary>
        /// From the tools the subsystem is placed at (200, 200), and otherwise at the last
        /// right-click point, keeping the size read from the file. The parent is told about the new
        /// block before it is added to the nodes.
        /// </summary>
        public void ImportSubsystem(bool fromTools = false)
        {
            string file = BrowseDlgHelper.GetFileOpen(SubsystemFilterStr, "DrawControl_SchemeImportLastDir");
            if (string.IsNullOrEmpty(file))
            {
                return;
            }

            SubsystemBlock subBlock = SubsystemBlock.ReadSubFile(file);

            double x = fromTools ? 200 : LastRightClickPosition.X;
            double y = fromTools ? 200 : LastRightClickPosition.Y;

            subBlock.Bounds = new Rect(x, y, subBlock.Bounds.Width, subBlock.Bounds.Height);

            ParentH.ItemCreated?.Invoke(subBlock, this);
            Nodes.Add(subBlock);
        }

        public void ImportSubsystemFromContextMenu()
        {
            ImportSubsystem();
        }

        public void SetShowOutputValuesOfSelected()
        {
            SetOutputValuesVisibilityOfSelected(true);
        }

        public void SetHideOutputValuesOfSelected()
        {
            SetOutputValuesVisibilityOfSelected(false);
        }

        /// <summary>
        /// Changes only the selected NormalBlocks; other selected nodes are left as they are.
        /// </summary>
        public void SetOutputValuesVisibilityOfSelected(bool show)
        {
            var selBlocks = GetAllBlocksOfType<NormalBlock>(true);
            foreach (var block in selBlocks)
            {
                block.SData.ShowOutputValues = show;
            }
        }

        /// <summary>
        /// Does nothing unless the first selected node is a subsystem. The mode manager's
        /// SavingCustomSubsystem flag is set only while the block writes itself into the new
        /// "Subsystem" element, and the element becomes the document root afterwards.
        /// </summary>
        public void SaveSelectedSubsystem()
        {
            if (!(Selection.Nodes[0] is SubsystemBlock sb))
            {
                return;
            }

            string file = BrowseDlgHelper.GetFileSave(SubsystemFilterStr, "DrawControl_SchemeSaveLastDir");
            if (string.IsNullOrEmpty(file))
            {
                return;
            }

            XmlDocument doc = new XmlDocument();
            XmlElement element1 = doc.CreateElement("Subsystem");
            DCModeManager.Instance.SavingCustomSubsystem = true;
            sb.Save(element1, new XmlPersistContext(this, doc, 1));
            DCModeManager.Instance.SavingCustomSubsystem = false;
            doc.AppendChild(element1);
            doc.Save(file);
        }

        /// <summary>
        /// Does nothing in tune mode, and also when the last Copy needs more IDs than are free. The
        /// pasted items are offset by 40 in x and y (4 grid cells), so they do not cover the
        /// originals.
        /// </summary>
        public void TryPaste()
        {
            if (IsTuneMode)
            {
                return;
            }

            int amntOfFreeIDs = SchemeIDManager.GetAmountOfFreeIDs();
            if (_LastCopyAmountOfIDs > amntOfFreeIDs)
            {
                int usedIDs = SchemeIDManager.GetNumOfIDsUsed();
                int maxNumOfIDs = SchemeIDManager.GetMaxNumOfIDs();
                string msg = Local.Format(Local.DCDiagramControlM_CantAddBlocksToScheme, usedIDs, maxNumOfIDs, _LastCopyAmountOfIDs);
                ParentH.OnInfo(msg);
                return;
            }

            PasteFromClipboard(new Vector(GridSize * 4, GridSize * 4));
        }

        public void AlignHorizontally()
        {
            // align selected nodes horizontally (to Center of LastNodeRightClicked)

            if (LastNodeRightClicked == null)
            {
                return;
            }

            // For example, a reference node at Y = 100 with height 40 has its centre at 120. A
            // selected node of height 20 then moves to Y = 110. The reference node itself never
            // moves, and only the selected nodes are aligned.
            var centerY = LastNodeRightClicked.Bounds.Y + (LastNodeRightClicked.Bounds.Height / 2);

            foreach (DiagramNode node in this.Selection.Nodes)
            {
                if (node != LastNodeRightClicked)
                {
                    var newNodeCenterY = centerY - (node.Bounds.Height / 2);
                    node.Bounds = new Rect(node.Bounds.X, newNodeCenterY, node.Bounds.Width, node.Bounds.Height);
                }
            }
            RefreshDiagram();
        }

        public void AlignVertically()
        {
            // align selected nodes vertically (to Center of LastNodeRightClicked)

            if (LastNodeRightClicked == null)
            {
                return;
            }

            // Same as the horizontal case on the other axis: each selected node's X becomes the
            // reference centre minus half the node's width.
            var centerX = LastNodeRightClicked.Bounds.X + (LastNodeRightClicked.Bounds.Width / 2);

            foreach (DiagramNode node in this.Selection.Nodes)
            {
                if (node != LastNodeRightClicked)
                {
                    var newNodeCenterX = centerX - (node.Bounds.Width / 2);
                    node.Bounds = new Rect(newNodeCenterX, node.Bounds.Y, node.Bounds.Width, node.Bounds.Height);
                }
            }
            RefreshDiagram();
        }

        /// <summary>
        /// A selection that holds only the properties block counts as empty.
        /// </summary>
        public bool IsSelectionEmpty()
        {
            if (Selection.Items.Count == 0)
            {
                return true;
            }

            if (Selection.Items.Count == 1 && Selection.Nodes.Count == 1 && Selection.Nodes[0] is BasePropertiesBlock)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A lone selected properties block does not count as a node.
        /// </summary>
        public bool IsSelectionContainsNodes()
        {
            if (Selection.Nodes.Count == 1 && Selection.Nodes[0] is BasePropertiesBlock)
            {
                return false;
            }

            return Selection.Nodes.Count > 0;
        }

        /// <summary>
        /// Ignores properties blocks. It returns true for an empty selection, because All on no
        /// elements is true.
        /// </summary>
        public bool IsSelectionNodesOnlyOfType<T>() where T : class
        {
            return Selection.Nodes.Where(n => !(n is BasePropertiesBlock)).All(n => n is T);
        }

        /// <summary>
        /// Each pass removes the first remaining link. The loop relies on that removal also
        /// shrinking the block's own incoming or outgoing list.
        /// </summary>
        public void RemoveLinksOfBlock(BaseBlock block, bool incoming)
        {
            var links = incoming ? block.IncomingLinks : block.OutgoingLinks;
            while (links.Count > 0)
            {
                Links.Remove(links[0]);
            }
        }

        /// <summary>
        /// The diagram is written first, so the root element already exists when the view data is
        /// appended to it.
        /// </summary>
        public override void SaveToXml(XmlDocument document)
        {
            base.SaveToXml(document);
            SaveZoomFactorAndScroll(document);
        }

        /// <summary>
        /// Zoom and scroll are written as children of the root in invariant culture, so the decimal
        /// separator does not depend on the machine's locale.
        /// </summary>
        private void SaveZoomFactorAndScroll(XmlDocument document)
        {
            var diagramV = ParentH.DiagramV;
            XmlElement strategyElement = document.DocumentElement;

            XmlElement zoomElement = document.CreateElement(XmlZoomFactorTag);
            XmlElement scrollXElement = document.CreateElement(XmlScrollXTag);
            XmlElement scrollYElement = document.CreateElement(XmlScrollYTag);

            zoomElement.InnerText = diagramV.ZoomFactor.ToString(System.Globalization.CultureInfo.InvariantCulture);
            scrollXElement.InnerText = diagramV.ScrollX.ToString(System.Globalization.CultureInfo.InvariantCulture);
            scrollYElement.InnerText = diagramV.ScrollY.ToString(System.Globalization.CultureInfo.InvariantCulture);

            strategyElement.AppendChild(zoomElement);
            strategyElement.AppendChild(scrollXElement);
            strategyElement.AppendChild(scrollYElement);
        }

        /// <summary>
        /// The general settings are applied again after loading so that the fixed editor options
        /// take effect. The mode subscription is also made here for loaded diagrams.
        /// </summary>
        public override void LoadFromXml(XmlDocument document)
        {
            base.LoadFromXml(document);
            LoadZoomFactorAndScroll(document);
            SetGeneralProperties();
            DCModeManager.Instance.DCModeChanged -= OnDCModeChanged;
            DCModeManager.Instance.DCModeChanged += OnDCModeChanged;
        }

        const string XmlZoomFactorTag = "ZoomFactor";
        const string XmlScrollXTag = "ScrollX";
        const string XmlScrollYTag = "ScrollY";

        /// <summary>
        /// The view is changed only when all three elements exist and all three parse. Otherwise
        /// the current zoom and scroll are kept.
        /// </summary>
        private void LoadZoomFactorAndScroll(XmlDocument document)
        {
            var diagramV = ParentH.DiagramV;
            XmlElement strategyElement = document.DocumentElement;

            XmlNode zoomNode = strategyElement.SelectSingleNode(XmlZoomFactorTag);
            XmlNode scrollXNode = strategyElement.SelectSingleNode(XmlScrollXTag);
            XmlNode scrollYNode = strategyElement.SelectSingleNode(XmlScrollYTag);

            if (zoomNode != null && scrollXNode != null && scrollYNode != null)
            {
                if (double.TryParse(scrollXNode.InnerText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double scrollX) &&
                    double.TryParse(scrollYNode.InnerText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double scrollY) &&
                    double.TryParse(zoomNode.InnerText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double zoomFactor))
                {
                    diagramV.ZoomFactor = zoomFactor;
                    diagramV.ScrollX = scrollX;
                    diagramV.ScrollY = scrollY;
                }
            }
        }
    }
}
