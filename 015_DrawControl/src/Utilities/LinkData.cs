/*
 * Records a link's origin and destination nodes with their anchor indexes, given directly or
 * copied from an existing DiagramLink, plus a list of port blocks.
 */
using DrawControl.Blocks.Ports.Blocks;
using MindFusion.Diagramming.Wpf;
using System.Collections.Generic;

namespace DrawControl.Utilities
{
    public class LinkData
    {
        public DiagramNode Origin { get; }
        public DiagramNode Destination { get; }
        public int OriginAnchor { get; }
        public int DestinationAnchor { get; }
        /// <summary>
        /// Neither constructor fills this list, so it always starts empty and callers add any port
        /// blocks.
        /// </summary>
        public List<BasePortBlock> MiddlePortBlocks { get; } = new();

        public LinkData(DiagramNode origin, DiagramNode destination, int originAnchor, int destinationAnchor)
        {
            Origin = origin;
            Destination = destination;
            OriginAnchor = originAnchor;
            DestinationAnchor = destinationAnchor;
        }

        /// <summary>
        /// Copies only the endpoints and anchors from the live link.
        /// </summary>
        public LinkData(DiagramLink link)
        {
            Origin = link.Origin;
            Destination = link.Destination;
            OriginAnchor = link.OriginAnchor;
            DestinationAnchor = link.DestinationAnchor;
        }
    }
}
