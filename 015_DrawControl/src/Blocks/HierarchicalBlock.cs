/*
 * Base for blocks that contain their own nested diagram, keeping the outer block's ports, enable
 * state and visibility in step with what lives inside. Port data goes through AddPortData and
 * RemovePortData so that the counts in SData and the links in the parent diagram match PortsData;
 * anchor points are then tagged by index with port names. Enable state and down-sampling values
 * flow downward: each refresh method updates its direct hierarchical children, then asks each
 * child to do the same. Most members read through DiagramM, which subclasses must set before use.
 */
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Blocks.Ports.Data;
using DrawControl.Blocks.Properties;
using DrawControl.Enums;
using DrawControl.Interfaces;
using DrawControl.Models.Diagrams;
using DrawControl.Views.Diagrams;
using MindFusion.Diagramming.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml;

namespace DrawControl.Blocks
{
    public abstract class HierarchicalBlock : BaseBlock, IHierarchical, IDoubleClickableItem
    {
        public const double InputPortsXPos = 45;
        public const double OutputPortsXPos = 700;
        public const double FirstPortBlockYPos = 195;
        public const double PortBlocksMargin = 100;

        /// <summary>
        /// Callbacks supplied from outside. Where this code raises them it uses ?.Invoke, so an
        /// unset callback is simply skipped.
        /// </summary>
        public Action<DiagramItem, BaseDiagramM> ItemCreated { get; set; }
        public Action<Window, bool, string> BlockDialogClosedOrOpened { get; set; }
        public Action<string> OnInfo { get; set; }
        public Action<bool> IsPageHiddenChanged { get; set; }
        public Action<BaseBlock> BlockDoubleClicked { get; set; }
        public Action ShowOutputValuesChanged { get; set; }

        /// <summary>
        /// Set only by subclasses. The page properties below all read through it, so they throw a
        /// null reference exception until it is assigned.
        /// </summary>
        public BaseDiagramM DiagramM { get; protected set; }
        public BaseDiagramV DiagramV { get; protected set; }
        public string SchemeAxis { get; set; }
        public IHierarchical ParentH { get; set; }
        public IHierarchical Root { get; set; }
        public BasePortsData PortsData { get; set; }
        public bool IsRoot { get; set; }

        public bool IsPageHidden { get; set; }
        public long ActualPageGap { get { return PropertiesBlock.ImpliedProperties.ActualGap; } }
        public long ActualPageOffset { get { return PropertiesBlock.ImpliedProperties.ActualOffset; } }
        public PageEnableStates PageEnableState { get { return PropertiesBlock.PageEnableState; } }
        public BasePropertiesBlock PropertiesBlock { get { return DiagramM.PropertiesBlock; } }

        public Action<int, int> AddToFloatingChart { get; set; }
        public Action<int, int> AddToFloatingGraphicStatus { get; set; }
        public Action<int> SetTrigger { get; set; }

        public HierarchicalBlock()
        {

        }
        /// <summary>
        /// The base receives a newly created Diagram rather than an existing one, and the outer
        /// diagram is reached through ParentH instead. DiagramM and PortsData are still unset at
        /// this point.
        /// </summary>
        public HierarchicalBlock(IHierarchical parent, StructureData sData, string schemeAxis, bool isRoot)
            : base(new Diagram(), sData)
        {
            ParentH = parent;
            SchemeAxis = schemeAxis;
            IsRoot = isRoot;
        }
        /// <summary>
        /// Copies references, not objects: the copy shares ParentH and Root with the source.
        /// DiagramM, DiagramV and PortsData are not copied here.
        /// </summary>
        public HierarchicalBlock(HierarchicalBlock other)
            : base(other)
        {
            ParentH = other.ParentH;
            SchemeAxis = other.SchemeAxis;
            IsRoot = other.IsRoot;
            Root = other.Root;
        }

        /// <summary>
        /// Tagging runs after base.DrawPorts so it applies to the anchor points that exist after
        /// drawing. Anchor i is tagged with the name of port i, so PortsData must already be set.
        /// </summary>
        public override void DrawPorts()
        {
            base.DrawPorts();

            AttachTagsToAnchorPoints();
        }
        protected virtual void AttachTagsToAnchorPoints()
        {
            for (int i = 0; i < AnchorPattern.Points.Count; i++)
            {
                AnchorPattern.Points[i].Tag = PortsData.GetPortName(i);
            }
        }

        /// <summary>
        /// Forwards the properties block's hidden-page notification to IsPageHiddenChanged. The
        /// lambda reads the callback when the event fires, so a callback assigned after subscribing
        /// is still reached.
        /// </summary>
        protected virtual void SubscribeToPropertiesBlockEvents()
        {
            PropertiesBlock.IsPageHiddenChanged += (hidden) => {
                IsPageHiddenChanged?.Invoke(hidden); };
        }

        public void OnDoubleClick(BaseDiagramV diagramV)
        {
            BlockDoubleClicked?.Invoke(this);
        }

        //use this instead of PortsData.AddData()
        public virtual void AddPortData(BasePortData data)
        {
            // Keeps the SData port counts matching PortsData; adding data directly to PortsData
            // would leave the counts stale.
            PortsData.AddPortData(data);

            bool isInput = data is InputPortData;
            if (isInput)
                SData.ActualInputPortsNum++;
            else
                SData.ActualOutputPortsNum++;

            // A block without a parent has no outer links to adjust, so only the counts change.
            if (ParentH == null)
                return;

            // Output anchors follow input anchors, so one more input shifts every output anchor up
            // by one. Example: when inputs grow from 2 to 3, an outgoing link leaving from anchor
            // 2, the first output, must now leave from anchor 3; the call receives the new count 3
            // and the old count 2. Input-side links are removed first and anchor points are
            // refreshed last.
            if (isInput)
            {
                ParentH.DiagramM.RemoveLinksOfBlock(this, true);
                UpdateOutgoingLinksOriginAnchor(SData.ActualInputPortsNum, SData.ActualInputPortsNum - 1);
                ParentH.DiagramM.RefreshLinksAnchorPoints(this);
            }
            else
                ParentH.DiagramM.RemoveLinksOfBlock(this, false);
        }
        //use this instead of PortsData.RemoveData()
        public virtual void RemovePortData(BasePortData data)
        {
            // Mirrors AddPortData. Example: when inputs drop from 3 to 2, outgoing links move back
            // by one anchor, and the shift call receives the new count 2 and the old count 3.
            PortsData.RemovePortData(data);

            if (data is InputPortData)
            {
                SData.ActualInputPortsNum--;

                if (ParentH == null)
                    return;

                ParentH.DiagramM.RemoveLinksOfBlock(this, true);
                UpdateOutgoingLinksOriginAnchor(SData.ActualInputPortsNum, SData.ActualInputPortsNum + 1);
            }
            else
            {
                SData.ActualOutputPortsNum--;
                if (ParentH == null)
                    return;
                ParentH.DiagramM.RemoveLinksOfBlock(this, false);
            }
        }

        public override void Draw(System.Windows.Media.DrawingContext graphics, RenderOptions options)
        {
            base.Draw(graphics, options);
            DrawAnchorPoints(graphics);
        }
        public override void DrawAnchorPoints(System.Windows.Media.DrawingContext graphics)
        {
            for (int i = 0; i < AnchorPattern.Points.Count; i++)
                AnchorPointPainter.DrawAnchorPoint(new DrawAnchorPointEventArgs(graphics, new Point(0, 0), this, AnchorPattern, i), this);
        }

        /// <summary>
        /// Resolves an outer port index in two steps: index to name through PortsData, then name to
        /// the port block inside the nested diagram.
        /// </summary>
        public BasePortBlock GetPortBlock(int idx)
        {
            return DiagramM.GetPortBlockByName(PortsData.GetPortName(idx));
        }

        /// <summary>
        /// A blank name, or a name PortsData does not know, gives an empty list rather than
        /// failing. For an input port, the result is this block's own incoming links whose
        /// destination anchor equals the port index. For an output port, it is the incoming links of
        /// the matching port block inside.
        /// </summary>
        public List<DiagramLink> GetPortIncomingLinks(string name)
        {
            if (String.IsNullOrWhiteSpace(name))
                return new List<DiagramLink>();

            var portIndex = PortsData.GetPortIndex(name);
            if (portIndex < 0)
                return new List<DiagramLink>();

            if (PortsData.IsInputPort(name))
                return IncomingLinks.Where(l => l.DestinationAnchor == portIndex).ToList();
            return GetPortIncomingLinks(portIndex);
        }

        public List<DiagramLink> GetPortIncomingLinks(int idx)
        {
            return GetPortBlock(idx).IncomingLinks.ToList();
        }

        /// <summary>
        /// Unlike the incoming variant, the name is not checked; its index goes straight to
        /// GetPortBlock.
        /// </summary>
        public List<DiagramLink> GetPortOutgoingLinks(string name)
        {
            return GetPortOutgoingLinks(PortsData.GetPortIndex(name));
        }

        public List<DiagramLink> GetPortOutgoingLinks(int idx)
        {
            return GetPortBlock(idx).OutgoingLinks.ToList();
        }

        public List<T> GetAllLocalBlocksOfType<T>() where T : BaseBlock
        {
            return DiagramM.GetAllBlocksOfType<T>(false);
        }

        public List<T> GetAllLocalDiagramItemsOfType<T>()
        {
            return DiagramM.GetAllDiagramItemsOfType<T>(false);
        }

        /// <summary>
        /// Gets a value indicating whether the block is actually enabled or not. Since the value of the 'isEnabled' property
        /// in a hierarchical is determined by a block which is calculated differently than the other blocks,
        /// it is necessary to override it here for hierarchical.
        /// </summary>
        /// <returns></returns>
        public override bool GetRealIsEnabled()
        {
            // With no nested diagram model there is nothing to decide from, so the block counts as
            // enabled.
            if (DiagramM == null)
                return true;

            // A forcing implied state, inherited from above, decides outright; only when the
            // implied state is Ignore does this page's own state decide. Example: implied Ignore
            // with own ForceDisableAll gives false, and implied ForceEnableAll gives true whatever
            // the own state is. Any implied value not listed gives false.
            switch (PropertiesBlock.ImpliedProperties.ImpliedPageEnableState)
            {
                case PageEnableStates.Ignore:
                    //there could be a special case: hierarchical 1 is enable
                    //hierarchical2 inside hierarchical1 is disable.
                    //there is a block inside hierarchical2 that is forceable. It's the same as having forceEnableState.
                    return PageEnableState != PageEnableStates.ForceDisableAll;
                case PageEnableStates.ForceEnableAll:
                    return true;
                case PageEnableStates.ForceDisableAll:
                    return false;
            }
            return false;
        }

        public void SetIsPageHidden(bool hide)
        {
            IsPageHidden = hide;
            DiagramM.SetItemsVisibility(!hide);
        }
        public virtual string CheckIfAllPortBlocksConnected()
        {
            // Reports only the first problem found, checking in-ports before out-ports. An in-port
            // needs at least one outgoing link and an out-port at least one incoming link. An
            // empty string means every port block is connected.
            List<InPortBlock> inPortBlocks = DiagramM.GetAllBlocksOfType<InPortBlock>(false);
            List<OutPortBlock> outPortBlocks = DiagramM.GetAllBlocksOfType<OutPortBlock>(false);

            foreach (var block in inPortBlocks)
            {
                if (block.GetAllOutgoingLinks().Count == 0)
                {
                    return QualaTix.Local.Format(QualaTix.Local.DesignMain_InPortNotConnected, block.SData.Name);
                }
            }
            foreach (var block in outPortBlocks)
            {
                if (block.GetAllIncomingLinks().Count == 0)
                {
                    return QualaTix.Local.Format(QualaTix.Local.DesignMain_OutPortNotConnected, block.SData.Name);
                }
            }
            return "";
        }

        //IHierarchical
        public BasePortData CreateInputPortData(string name)
        {
            return CreateInputPortDataCore(name);
        }
        public BasePortData CreateOutputPortData(string name)
        {
            return CreateOutputPortDataCore(name);
        }

        /// <summary>
        /// A recursive call for items that have StructureData, down through the tree of IHierarchical
        /// </summary>
        public virtual void RefreshChildsDownSamplingProperties()
        {
            // Order matters here. Each child first recomputes its actual down-sampling from this
            // block's actual gap and offset and refreshes its text, and only then recurses. This
            // way the grandchildren receive the child's fresh values rather than stale ones.
            foreach (var item in GetAllLocalDiagramItemsOfType<IHierarchical>())
            {
                BasePropertiesBlock propBlock = item.PropertiesBlock;
                propBlock.ImpliedProperties.RefreshActualDownSamplingAfterImpliedChanged(ActualPageGap, ActualPageOffset);
                propBlock.SetTextInside();

                item.RefreshChildsDownSamplingProperties();
            }
        }

        public virtual void RefreshChildsImpliedEnableState()
        {
            // The state passed down is the inherited one when it forces, otherwise this page's own
            // state. Example: implied Ignore with own ForceDisableAll sends ForceDisableAll to the
            // children. Each child is repainted before the recursion moves below it.
            PageEnableStates impliedEnableState = PropertiesBlock.ImpliedProperties.ImpliedPageEnableState;
            PageEnableStates actualPageEnableState = PropertiesBlock.PageEnableState;
            PageEnableStates sendingState = (impliedEnableState == PageEnableStates.Ignore) ?
                                                                                   actualPageEnableState : impliedEnableState;

            foreach (var item in this.GetAllLocalDiagramItemsOfType<IHierarchical>())
            {
                item.PropertiesBlock.ImpliedProperties.ImpliedPageEnableState = sendingState;
                (item as DiagramItem).Repaint(false);
                item.RefreshChildsImpliedEnableState();
            }
        }

        /// <summary>
        /// return the number of actions inside this root. only ActionData are count.
        /// </summary>
        public int NumOfIDs()
        {
            // Counts holders at every nested level, not only the local diagram, and skips those
            // flagged as dummy blocks.
            return this.GetAllDescendantItemsOfType<IActionDataHolder>()
                .Count(d => !d.AData.IsDummyBlock);
        }

        /// <summary>
        /// Public entry point for saving. It and the overrides below only defer to the base, so
        /// subclasses add their own fields in their own SaveToXml and LoadFromXml.
        /// </summary>
        public virtual void Save(XmlElement xmlElement, XmlPersistContext context)
        {
            SaveToXml(xmlElement, context);
        }
        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
        }
        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
        }
        /// <summary>
        /// Subclasses decide the concrete port data type; CreateInputPortData and
        /// CreateOutputPortData only forward to these.
        /// </summary>
        public abstract BasePortData CreateInputPortDataCore(string name);
        public abstract BasePortData CreateOutputPortDataCore(string name);
    }
}
