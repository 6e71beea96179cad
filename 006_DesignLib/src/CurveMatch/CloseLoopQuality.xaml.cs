/*
 * Shows one closed-loop match result as a table of the worst band costs and, on request, as gain
 * and phase charts that overlay each plant's resampled curve on the reference. The constructor
 * fills the table at once. InitAndShowChart builds chart data from the same stored result,
 * registers it with the graph handler under a fixed key and opens it in a modal window.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using Charter;
using DataRecLib;
using PCSuiteCommons;

namespace DesignLib.CurveMatch
{
    /// <summary>
    /// Interaction logic for CloseLoopQuality.xaml
    /// </summary>
    public partial class CloseLoopQuality : UserControl
    {
        /// <summary>
        /// Key under which the chart graph is registered and then shown; each showing replaces the
        /// graph kept under it.
        /// </summary>
        private const string GraphParent = "CurvesShapeMatch";
        private readonly CurveMatchResult _MatchResult;

        public CloseLoopQuality(CurveMatchResult res)
        {
            InitializeComponent();

            _MatchResult = res;
            // Worst values across all plants, one per band, placed in table columns in the order
            // Low, Below BW, Above BW, High.
            RangeResult range1 = res.WorstLow;
            RangeResult range2 = res.WorstBelowBW;
            RangeResult range3 = res.WorstAboveBW;
            RangeResult range4 = res.WorstHigh;

            TBLOCK_LowF.Text = range1.RangeStr("Low");
            TBLOCK_MidF.Text = range2.RangeStr("Below BW");
            TBLOCK_HighF.Text = range3.RangeStr("Above BW");
            TBLOCK_vhF.Text = range4.RangeStr("High");

            TBLOCK_L_IntegralDiff.Text = range1.IntegralDiffCost.ToHumanDisplay();
            TBLOCK_L_OutOfBand.Text = range1.OutOfBandCost.ToHumanDisplay();
            // Metrics the curve matcher does not compute for a band show NA: max dB exists only
            // below BW, and R squared exists in every other band.
            TBLOCK_L_MaxDB.Text = "NA";
            TBLOCK_L_RSqr.Text = range1.RSquaredCost.ToHumanDisplay();
            TBLOCK_L_Avrg.Text = range1.GetAverage().ToHumanDisplay();

            TBLOCK_M_IntegralDiff.Text = range2.IntegralDiffCost.ToHumanDisplay();
            TBLOCK_M_OutOfBand.Text = range2.OutOfBandCost.ToHumanDisplay();
            TBLOCK_M_MaxDB.Text = range2.MaxDbDiffCost.ToHumanDisplay();
            TBLOCK_M_RSqr.Text = "NA";
            TBLOCK_M_Avrg.Text = range2.GetAverage().ToHumanDisplay();

            // "(+)" marks costs in the two upper bands that count only gain above the reference.
            TBLOCK_H_IntegralDiff.Text = range3.IntegralDiffCost.ToHumanDisplay() + " (+)";
            TBLOCK_H_OutOfBand.Text = range3.OutOfBandCost.ToHumanDisplay() + " (+)";
            TBLOCK_H_MaxDB.Text = "NA";
            TBLOCK_H_RSqr.Text = range3.RSquaredCost.ToHumanDisplay();
            TBLOCK_H_Avrg.Text = range3.GetAverage().ToHumanDisplay();

            TBLOCK_VH_IntegralDiff.Text = range4.IntegralDiffCost.ToHumanDisplay() + " (+)";
            TBLOCK_VH_OutOfBand.Text = range4.OutOfBandCost.ToHumanDisplay() + " (+)";
            TBLOCK_VH_MaxDB.Text = "NA";
            TBLOCK_VH_RSqr.Text = range4.RSquaredCost.ToHumanDisplay();
            TBLOCK_VH_Avrg.Text = range4.GetAverage().ToHumanDisplay();
        }

        public void InitAndShowChart()
        {
            CurveMatchResult r = _MatchResult;
            // Damping is stored as a fraction, so 0.45 is shown as 45.0%.
            string title = string.Format("Actual vs. Optimal, BW = {0:F3}Hz (optimal by LPF2: {1:F3} Hz, {2:F1}% damping)",
                                         r.Bw,r.Lpf2Pole,r.Lpf2Damping *100.0);
            ChartLine axis = new ChartLine
            {
                Data = r.InterpolatedFreq,
                Color = Colors.Black,
                Title = "Frequency [Hz]"
            };
            // The frequency line serves as its own X axis and is shared by every other line.
            axis.XAxis = axis;

            var lpfGain = new ChartLine
            {
                Data = r.LpfGain, Color = Colors.Red, Title = "Optimal Gain [dB]", XAxis = axis
            };
            var lpfPhase = new ChartLine
            {
                Data = r.LpfPhase, Color = Colors.Red, Title = "Optimal Phase [deg]", XAxis = axis
            };

            ChartData gains = new ChartData("Closed Loop Gain: " + title, (int) ChartData.ChartType.Gain, new List<ChartLine> {lpfGain}, axis) { IsPropertiesEnabled = false, IsXLogarithmic = true };
            for (int i = 0; i < r.InterpGains.Count; i++)
            {
                // Plant colours start one entry into the palette and wrap around, and plants are
                // numbered from 1 in the titles.
                gains.ChartLines.Add(new ChartLine
                {
                    Data = r.InterpGains[i], Color = GraphicViewerControl.ColorsList[(i + 1) % GraphicViewerControl.ColorsList.Count], Title = string.Format("{0}_{1} [dB]", "Gain", i + 1), XAxis = axis
                });
            }

            ChartData phases = new ChartData("Closed Loop Phase: " + title, (int) ChartData.ChartType.Phase, new List<ChartLine> { lpfPhase }, axis) {IsPropertiesEnabled = false, IsXLogarithmic = true};
            for (int i = 0; i < r.InterpPhases.Count; i++)
            {
                phases.ChartLines.Add(new ChartLine
                {
                    Data = r.InterpPhases[i], Color = GraphicViewerControl.ColorsList[(i + 1) % GraphicViewerControl.ColorsList.Count], Title = string.Format("{0}_{1} [deg]", "Phase", i + 1), XAxis = axis
                });
            }

            // Lines collects the axis, both reference lines and every plant line, so the graph
            // holds every line its two charts draw.
            var graph = new GraphData
            {
                Charts = new List<ChartData> {gains, phases},
                RecHeader = new DataRecHeader(1),
                About = new GraphAboutData(),
                Lines = new List<ChartLine> {axis, lpfGain, lpfPhase},
            };
            graph.Lines.AddRange(gains.ChartLines);
            graph.Lines.AddRange(phases.ChartLines);

            GraphsHandler.Instance.AddOrUpdate(GraphParent, graph);
            ModalChart.Show(GraphParent, "Close Loop quality assessment", true);
        }
    }
}
