/*
 * Holds the settings for a new vector and wraps ChartData so it can be listed in a combo box.
 */
using System.Windows.Controls;
using ZedGraph;

namespace Charter.Analysis
{
    public class NewVectorParams
    {
        public string Name { get; set; }
        public System.Windows.Media.Color Color { get; set; }
        public ChartLogic Logic { get; set; }
        public ChartData Chart { get; set; }

        public string NewChartName { get; set; }
    }

    public class ChartComboItem
    {
        public ChartData Chart { get; set; }

        public override string ToString()
        {
            // For example, an untitled chart with index 2 is shown as "Chart #2: <no title>".
            var t = string.IsNullOrEmpty(Chart.ChartTitle) ? "<no title>" : Chart.ChartTitle;
            return $"Chart #{Chart.ChartIndex}: {t}";
        }
    }
}
