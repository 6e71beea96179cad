/*
 * Output-side port block; it passes each constructor straight to BasePortBlock and adds no
 * behaviour.
 */
using DrawControl.Interfaces;
using MindFusion.Diagramming.Wpf;

namespace DrawControl.Blocks.Ports.Blocks
{
    public abstract class OutPortBlock : BasePortBlock
    {
        public OutPortBlock() { }

        public OutPortBlock(IHierarchical parent, StructureData common) : base(parent, common) { }

        public OutPortBlock(OutPortBlock other) : base(other) { }
    }
}
