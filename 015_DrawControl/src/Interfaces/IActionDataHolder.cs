/*
 * For objects carrying ActionData and an execution-order label that can be shown with a number or
 * hidden.
 */
using DrawControl.Blocks;

namespace DrawControl.Interfaces
{
    public interface IActionDataHolder
    {
        public ActionData AData { get; set; }
        public void SetExecutionOrderLabel(int order);
        public void HideExecutionOrderLabel();
    }
}
