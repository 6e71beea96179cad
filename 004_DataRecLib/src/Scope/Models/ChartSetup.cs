/*
 * Holds a chart's background, grid and text colours as WPF media colours.
 */
using System.Windows.Media;

namespace DataRecLib.Scope.Models
{
    public class ChartSetup
    {
        public Color BGColor { get; set; }
        public Color GridColor { get; set; }
        public Color TextColor { get; set; }
    }
}
