/*
 * Declares what every hierarchical page, root or nested, exposes: its diagram model and view,
 * links to its parent and root, timing values, enable and hidden state, port data and XML saving.
 * The Action properties are callbacks an owner assigns to hear about item creation, block dialogs
 * opening or closing, info messages, hidden-state changes, block double clicks, and chart, status
 * and trigger requests. Because it extends IDoubleClickableItem, each implementer also handles
 * double clicks in a diagram view.
 */
using DrawControl.Blocks;
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Blocks.Ports.Data;
using DrawControl.Blocks.Properties;
using DrawControl.Enums;
using DrawControl.Models.Diagrams;
using DrawControl.Utilities;
using DrawControl.Views.Diagrams;
using MindFusion.Diagramming.Wpf;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml;

namespace DrawControl.Interfaces
{
    /// <summary>
    /// Holds methods/properties for root and non-root schemes, and their Navigation Blocks.
    /// </summary>
    public interface IHierarchical : IDoubleClickableItem
    {
        /// <summary>
        /// Receives each newly created diagram item together with the diagram model it belongs to.
        /// </summary>
        public Action<DiagramItem, BaseDiagramM> ItemCreated { get; set; }
        public Action<Window, bool, string> BlockDialogClosedOrOpened { get; set; }
        public Action<string> OnInfo { get; set; }
        public Action<bool> IsPageHiddenChanged { get; set; }
        public Action<BaseBlock> BlockDoubleClicked { get; set; }

        /// <summary>
        /// Chart, graphic-status and trigger requests are identified only by integers; what they
        /// mean is left to the implementer and the owner.
        /// </summary>
        public Action<int, int> AddToFloatingChart { get; set; }
        public Action<int, int> AddToFloatingGraphicStatus { get; set; }
        public Action<int> SetTrigger { get; set; }

        #region Get/Set
        public BaseDiagramM DiagramM { get; }
        public BaseDiagramV DiagramV { get; }
        /// <summary>
        /// The diagram containing this IHierarchical Navigation Block.
        /// </summary>
        public IHierarchical ParentH { get; set; }
        /// <summary>
        /// The root of current scheme.
        /// </summary>
        public IHierarchical Root { get; set; }
        public StructureData SData { get; set; }
        /// <summary>
        /// Page timing values are read-only through this interface and use long rather than int.
        /// </summary>
        public long ActualPageGap { get; }
        public long ActualPageOffset { get; }
        public PageEnableStates PageEnableState { get; }
        public string SchemeAxis { get; set; }
        public bool IsRoot { get; set; }
        public BasePortsData PortsData { get; }

        /// <summary>
        /// IsPageHidden has only a getter here; SetIsPageHidden is the way to change it.
        /// </summary>
        public bool IsPageHidden { get; }
        public BasePropertiesBlock PropertiesBlock { get; }
        #endregion

        /// <summary>
        /// Refresh the IsEnabled of all of this non-root scheme childs that aren't IHierarchicals themselves.
        /// </summary>
        public void RefreshChildsImpliedEnableState();

        /// <summary>
        /// Refresh the down-sampling properties of all of this scheme childs(deep) that aren't IHierarchicals themselves.
        /// </summary>
        public void RefreshChildsDownSamplingProperties();

        public void SetIsPageHidden(bool hide);

        /// <summary>
        /// Returns if the conversion block is enabled. It returns false if Ground block is disabled.
        /// </summary>
        /// <returns></returns>
        public bool GetRealIsEnabled();

        /// <summary>
        /// Reports its result as a string rather than a bool, so a message can be returned.
        /// </summary>
        public string CheckIfAllPortBlocksConnected();

        #region PortData
        public BasePortData CreateInputPortData(string name);
        public BasePortData CreateOutputPortData(string name);

        public void AddPortData(BasePortData data);
        public void RemovePortData(BasePortData data);

        /// <summary>
        /// Ports can be addressed by index or by name; the overloads let a caller use whichever it
        /// holds.
        /// </summary>
        public int NumOfIDs();
        public BasePortBlock GetPortBlock(int idx);

        public List<DiagramLink> GetPortIncomingLinks(string name);
        public List<DiagramLink> GetPortIncomingLinks(int idx);

        public List<DiagramLink> GetPortOutgoingLinks(string name);
        public List<DiagramLink> GetPortOutgoingLinks(int idx);

        #endregion

        /// <summary>
        /// Persistence writes into the given XmlElement through MindFusion's XmlPersistContext.
        /// </summary>
        public void Save(XmlElement xmlElement, XmlPersistContext context);
    }
}
