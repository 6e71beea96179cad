/*
 * Input-side port block; it passes each constructor straight to BasePortBlock and adds no
 * behaviour.
 */
using DrawControl.Interfaces;
using MindFusion.Diagramming.Wpf;

namespace DrawControl.Blocks.Ports.Blocks
{
    public abstract class InPortBlock : BasePortBlock
    {
        public InPortBlock() { }

        public InPortBlock(IHierarchical parent, StructureData common) : base(parent, common) { }

        public InPortBlock(InPortBlock other) : base(other) { }
    }
}
