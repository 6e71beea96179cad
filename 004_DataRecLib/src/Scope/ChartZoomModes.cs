/*
 * Defines the two chart zoom modes: scrolling and XY.
 */
using MultiLang = QualaTix.Local;

namespace DataRecLib.Scope
{
    public enum ChartZoomModes
    {
        Scroll,
        XY
    }
}
