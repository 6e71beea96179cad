/*
 * Holds a fixed index, a display name and a tooltip that describe one design function.
 */
namespace DesignIdentCommon
{
    public class DesignFunc
    {
        public int Index { get; }
        public string Name { get; }
        public string Tooltip { get; }

        public DesignFunc(int index, string name, string tooltip)
        {
            Index = index;
            Name = name;
            Tooltip = tooltip;
        }
    }
}
