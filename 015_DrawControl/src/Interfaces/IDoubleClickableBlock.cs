/*
 * Lets a block respond to a double click inside the given diagram view.
 */
using DrawControl.Views.Diagrams;

namespace DrawControl.Interfaces
{
    public interface IDoubleClickableBlock
    {
        public void OnDoubleClick(BaseDiagramV diagramV);
    }
}
