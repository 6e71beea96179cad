/*
 * Pairs a signal's TeeChart Y axis with its FastLine and Points series. Only the three-argument
 * constructor sets them; the parameterless one leaves all three null.
 */
using Steema.TeeChart;
using Steema.TeeChart.Styles;

namespace DataRecLib.Scope.Models
{
    internal class SignalChartData
    {
        public Axis YAxis { get; }
        public FastLine FastLine { get; }
        public Points Points { get; }

        public SignalChartData()
        {
        }

        public SignalChartData(Axis yAxis, FastLine fastLine, Points points)
        {
            YAxis = yAxis;
            FastLine = fastLine;
            Points = points;
        }
    }
}
