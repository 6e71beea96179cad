/*
 * Double-click contract for diagram items; IHierarchical extends it, so every hierarchical page
 * also implements it.
 */
using DrawControl.Views.Diagrams;

namespace DrawControl.Interfaces
{
    public interface IDoubleClickableItem
    {
        public void OnDoubleClick(BaseDiagramV diagramV);
    }
}
