/*
 * Defines the state-machine Includes block, which holds a list of header file names.
 * Double-clicking opens a modeless editor. Copies get their own list instance. The list is saved
 * as a Headers element with one Header child per entry. Loading clears the list first and then
 * adds back the trimmed text of every non-blank Header.
 */
using System.Collections.Generic;
using System.Xml;
using DrawControl.Blocks.Ports.Data;
using DrawControl.BlockDialogWindows;
using DrawControl.BlocksLibrary;
using DrawControl.Interfaces;
using DrawControl.Views.Diagrams;
using MindFusion.Diagramming.Wpf;

namespace DrawControl.Blocks.StateMachine
{
    public class IncludesBlock : BaseBlock, IDoubleClickableItem
    {
        public const string Type = "Includes";
        public const string Name = "Includes";
        private const string XmlHeadersTag = "Headers";
        private const string XmlHeaderTag = "Header";

        static IncludesBlock()
        {
            BlockDataRO blockData = new BlockDataRO()
            {
                Category = "State Machine",
                HelpText = "",
                Width = 8,
                Height = 4,
                IsDummyBlock = true, 
                Tooltip = ""
            };
            BlocksDB.Instance.Blocks.Add(Type, blockData);
        }

        public override int PortsFontSize => 7;
        /// <summary>
        /// Starts as an empty list, so saving and loading never meet a null list unless one is
        /// assigned from outside.
        /// </summary>
        public List<string> HeaderFiles { get; set; } = new List<string>();

        /// <summary>
        /// The important thing is that you mustn’t perform any operation that requires items of a Diagram object here. 
        /// This is because you don’t yet know the Diagram object the constructed item will be added to.
        /// </summary>
        public IncludesBlock()
        {
        }

        public IncludesBlock(Diagram parent, StructureData commonData) : base(new Diagram(), commonData)
        {
        }

        public IncludesBlock(IncludesBlock other) : base(other)
        {
            // Building a new list means that adding or removing headers on the copy leaves the
            // original's list unchanged.
            HeaderFiles = new List<string>(other.HeaderFiles);
        }

        public void OnDoubleClick(BaseDiagramV diagramV)
        {
            IncludesBlockDialogWnd dlg = new IncludesBlockDialogWnd(this, diagramV.DiagramM);
            // Show is modeless and returns at once, leaving the diagram usable while headers are
            // edited.
            dlg.Show();
        }

        #region Persistence
        /// <summary>
        /// Store block-specific data in the xml element that represents the persisted form of the diagram item.
        /// </summary>
        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            // The Headers element is written even when the list is empty, so an empty list loads
            // back as empty.
            XmlElement headersElement = xmlElement.OwnerDocument.CreateElement(XmlHeadersTag);
            foreach (var header in HeaderFiles)
            {
                XmlElement headerElement = xmlElement.OwnerDocument.CreateElement(XmlHeaderTag);
                // Entries are written untrimmed, and trimming happens only on load.
                headerElement.InnerText = header;
                headersElement.AppendChild(headerElement);
            }
            xmlElement.AppendChild(headersElement);
        }

        /// <summary>
        /// Loads block-specific data from the diagram item's XML representation.
        /// </summary>
        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            // The list is cleared first so that loading into an existing block does not append to
            // old entries.
            HeaderFiles.Clear();
            // The indexer returns the first child element with this name, or null. When the
            // element is absent, the list stays empty.
            XmlElement? headersElement = xmlElement[XmlHeadersTag];
            if (headersElement != null)
            {
                // GetElementsByTagName searches all descendants, not only direct children, in
                // document order.
                var headersRecords = headersElement.GetElementsByTagName(XmlHeaderTag);
                foreach (XmlElement headerElement in headersRecords)
                {
                    // Whitespace-only entries are dropped and the rest are trimmed. For example, a
                    // saved " stdio.h " loads as "stdio.h", and a Header containing only spaces is
                    // skipped.
                    if (!string.IsNullOrWhiteSpace(headerElement.InnerText))
                        HeaderFiles.Add(headerElement.InnerText.Trim());
                }
            }
        }
        #endregion
    }
}
