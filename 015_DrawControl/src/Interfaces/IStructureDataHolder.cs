/*
 * For objects exposing a settable StructureData, the same SData member that IHierarchical
 * requires.
 */
using DrawControl.Blocks;

namespace DrawControl.Interfaces
{
    public interface IStructureDataHolder
    {
        public StructureData SData { get; set; }

    }
}
