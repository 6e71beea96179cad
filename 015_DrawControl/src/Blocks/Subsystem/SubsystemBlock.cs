/*
 * Implements the nested subsystem block, a hierarchical node that owns its own model diagram, a
 * view built over that model, and its port data. Construction from data wires up all three and,
 * unless the block is the root, has the model create port blocks. The copy constructor copies the
 * inner model against the new owner. The XML constructor rebuilds everything from a saved
 * SubsystemData section. Saving nests the inner diagram's XML, the scheme axis, the port data and
 * the page-hidden flag under one element. Loading reverses this and re-parents every inner
 * hierarchical item and port block to this instance.
 */
using System;
using System.Xml;
using System.Linq;
using System.Windows.Media;
using MindFusion.Diagramming.Wpf;
using DrawControl.Models.Diagrams;
using DrawControl.Views.Diagrams;
using DrawControl.Blocks.Ports.Data;
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Enums;
using DrawControl.Interfaces;
using DrawControl.BlocksLibrary;

namespace DrawControl.Blocks.Subsystem
{
    public class SubsystemBlock : HierarchicalBlock
    {
        public const string Type = "Subsystem";

        public override int PortsFontSize => 7;

        #region Xml Persistence Const
        public const string XmlSchemeAxisTag = "SchemeAxis";
        public const string XmlDiagramTag = "Diagram";
        public const string XmlParentSubsystemTag = "ParentSubsystem";
        public const string XmlSubsystemDataTag = "SubsystemData";
        public const string XmlIsPageHiddenTag = "IsPageHidden";
        #endregion

        static SubsystemBlock()
        {
            BlockDataRO blockData = new BlockDataRO()
            {
                Category = "Subsystems",
                ShapeID = 5,
                InputPortsNum = 2,
                OutputPortsNum = 1,
                Width = 10,
                Height = 8,
                Tooltip = HardCodedBlocksHelpTexts.SubsystemBlockTooltip
            };
            BlocksDB.Instance.Blocks.Add(Type, blockData);
        }

        #region Subsystem Construction 

        public SubsystemBlock()
        {
        }

        /// <summary>
        /// For creating one subsystem which is already there and not added by the user (For the Root)
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="commonData"></param>
        public SubsystemBlock(IHierarchical parent, StructureData commonData, string schemeAxis, bool isRoot = false) : base(parent, commonData, schemeAxis, isRoot)
        {
            // The model is created first because the view is constructed from it.
            DiagramM = new SubsystemDiagramM(this as IHierarchical);
            DiagramV = new SubsystemDiagramV(DiagramM as SubsystemDiagramM);
            PortsData = new SubsystemPortsData();
            Brush = new SolidColorBrush(Colors.Transparent);
            DrawPorts();
            if (!IsRoot)
            {
                // Only non-root subsystems get port blocks created in their inner diagram.
                DiagramM.CreateAndAddPortBlocks();
            }
            SubscribeToPropertiesBlockEvents();
        }

        /// <summary>
        /// For copy-paste
        /// </summary>
        /// <param name="other"></param>
        public SubsystemBlock(SubsystemBlock other) : base(other)
        {
            // The inner model is copied with this new block as its owner. The properties block is
            // then re-pointed to this instance and its text refreshed, so it reports the copy as
            // its parent.
            DiagramM = new SubsystemDiagramM(other.DiagramM as SubsystemDiagramM, this);
            PropertiesBlock.ParentH = this;
            PropertiesBlock.SetTextInside();
            DiagramV = new SubsystemDiagramV(DiagramM as SubsystemDiagramM);
            // Port data is copied from the original rather than shared, so later port edits on one
            // block do not touch the other.
            PortsData = new SubsystemPortsData(other.PortsData as SubsystemPortsData);
            DrawPorts();
            SubscribeToPropertiesBlockEvents();
        }
        #endregion

        #region MindFusion Overrides
        public override DiagramItem Clone(bool clipboard)
        {
            return new SubsystemBlock(this);
        }
        #endregion

        /// <summary>
        /// Builds a subsystem from a standalone file by loading it into a fresh XmlDocument and
        /// reading from its root element. The context is built on a separate empty
        /// SubsystemDiagramM. Parse or I/O errors from XmlDocument.Load reach the caller.
        /// </summary>
        public static SubsystemBlock? ReadSubFile(string file)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.Load(file);
            XmlPersistContext context = new XmlPersistContext(new SubsystemDiagramM(), xmldoc);
            return new SubsystemBlock(xmldoc.DocumentElement, context);
        }

        /// <summary>
        /// Gives every NormalBlock found anywhere under this subsystem the next free ID from this
        /// scheme axis's ID manager. When the manager returns null, that block keeps its existing
        /// ID.
        /// </summary>
        public void RefreshIDs()
        {
            foreach (var normalBlock in this.GetAllDescendantItemsOfType<NormalBlock>())
            {
                var newID = IDManager.Instance.GetSchemeIDManager(SchemeAxis).GetNextAvailableID();
                if (newID != null)
                    normalBlock.AData.ID = (int)newID;
            }
        }

        #region MindFusion overrides
        /// <summary>
        /// This will be invoked when a new input port will be added to the model
        /// </summary>
        /// <param name="name">The name of the new block</param>
        /// <returns></returns>
        public override BasePortData CreateInputPortDataCore(string name)
        {
            return new InputPortData(name);
        }

        /// <summary>
        /// This will be invoked when a new output port will be added to the model
        /// </summary>
        /// <param name="name">The name of the new block</param>
        /// <returns></returns>
        public override BasePortData CreateOutputPortDataCore(string name)
        {
            return new OutputPortData(name);
        }

        public override void RefreshChildsDownSamplingProperties()
        {
            // Runs after the base refresh. Each inner normal block then recomputes its actual
            // down-sampling from this subsystem's ActualPageGap and ActualPageOffset.
            base.RefreshChildsDownSamplingProperties();
            foreach (NormalBlock normalBlock in DiagramM.GetAllBlocksOfType<NormalBlock>())
            {
                normalBlock.SData.ImpliedProperties.RefreshActualDownSamplingAfterImpliedChanged(ActualPageGap, ActualPageOffset);
            }
        }

        public override void RefreshChildsImpliedEnableState()
        {
            PageEnableStates implied = PropertiesBlock.ImpliedProperties.ImpliedPageEnableState;
            PageEnableStates saved = this.PropertiesBlock.PageEnableState;
            // The value x means nothing is implied from above, so the subsystem's own saved state
            // is used instead. For example, if implied is x and saved is S, every child receives
            // S. Any other implied value overrides the saved one.
            PageEnableStates newImpliedState = implied == PageEnableStates.Ignore ? saved : implied;

            foreach (NormalBlock normalBlock in DiagramM.GetAllBlocksOfType<NormalBlock>())
            {
                normalBlock.SData.ImpliedProperties.ImpliedPageEnableState = newImpliedState;
                // Each child is repainted so the new enable state becomes visible at once.
                normalBlock.Repaint();
            }
        }
        #endregion

        #region LoadAndSave
        /// <summary>
        /// This path skips the data constructor's setup entirely. The model, view, port data and
        /// parent links all come from LoadFromXml.
        /// </summary>
        public SubsystemBlock(XmlElement xmlElement, XmlPersistContext context)
        {
            LoadFromXml(xmlElement, context);
        }

        public override void Save(XmlElement xmlElement, XmlPersistContext context)
        {
            SaveToXml(xmlElement, context);
        }

        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);

            // All subsystem-specific data is grouped under one child element so that loading can
            // find it with a single SelectSingleNode.
            XmlElement subsystemSectionElement = xmlElement.OwnerDocument.CreateElement(XmlSubsystemDataTag);

            context.WriteString(SchemeAxis, XmlSchemeAxisTag, subsystemSectionElement);

            // Save SubsystemDiagramM 
            XmlDocument document = new XmlDocument();
            // The inner diagram is serialized into its own document. Its root is then imported
            // with a deep copy, because XmlDocument does not allow appending a node that belongs
            // to another document.
            DiagramM.SaveToXml(document);
            XmlElement subsystemDiagramMElement = xmlElement.OwnerDocument.ImportNode(document.DocumentElement, true) as XmlElement;
            subsystemSectionElement.AppendChild(subsystemDiagramMElement);

            PortsData.SaveToXml(subsystemSectionElement, context);
            context.WriteBool(IsPageHidden, XmlIsPageHiddenTag, subsystemSectionElement);
            xmlElement.AppendChild(subsystemSectionElement);
        }


        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);

            // Children are handled in document order, and element names that match no case are
            // ignored.
            foreach (var item in (xmlElement.SelectSingleNode(XmlSubsystemDataTag) as XmlElement).ChildNodes)
            {
                if (item is XmlElement element)
                {
                    switch (element.Name)
                    {
                        case XmlSchemeAxisTag:
                            SchemeAxis = element.InnerText;
                            break;

                        case XmlDiagramTag:
                            // The saved diagram element is copied into a document of its own,
                            // because the model's LoadFromXml takes a whole XmlDocument.
                            XmlDocument xmlDocument = new XmlDocument();
                            XmlNode tempNode = xmlDocument.ImportNode(element, true);
                            xmlDocument.AppendChild(tempNode);
                            DiagramM = new SubsystemDiagramM();
                            // The owner is set and the view is created before the diagram contents
                            // are loaded.
                            DiagramM.ParentH = this;
                            DiagramV = new SubsystemDiagramV(DiagramM as SubsystemDiagramM);
                            DiagramM.LoadFromXml(xmlDocument);

                            // Adding the export/import symbols (Goto/From and Inport/outport) to the IDManager
                            foreach (var diagramItem in DiagramM.GetAllDiagramItemsOfType<IHierarchical>())
                            {
                                // Each loaded hierarchical item is then re-parented to this block
                                // and marked non-root.
                                ItemCreated?.Invoke(diagramItem as DiagramItem, DiagramM);
                                diagramItem.ParentH = this;
                                diagramItem.IsRoot = false;
                            }
                            PropertiesBlock.ParentH = this;
                            SubscribeToPropertiesBlockEvents();
                            // Port blocks are re-parented as well. ToList takes a snapshot of the
                            // nodes before ForEach runs over them.
                            DiagramM.Nodes.OfType<BasePortBlock>().ToList().ForEach(portBlock => portBlock.ParentH = this);
                            break;

                        case "SubsystemPortsData":
                            PortsData = new SubsystemPortsData(element);
                            break;
                        
                        case XmlIsPageHiddenTag:
                            // A failed parse leaves isHidden false, so neither the flag nor the
                            // label changes. The text "true" sets the flag and adds the
                            // page-hidden label.
                            if (bool.TryParse(element.InnerText, out bool isHidden))
                                SetIsPageHidden(isHidden);
                            if (isHidden)
                                PropertiesBlock.AddPageHiddenLabel();
                            break;

                        default:
                            break;
                    }
                }
            }
        }
        #endregion
    }
}
