/*
 * Holds the view state for a tuning quality summary. Every criterion (stability, bandwidth and
 * four closed-loop shape ranges) exposes a brush, a tick or cross symbol and a display string, and
 * all the values start as "NA". The private setters sort each score into four bands: dark green,
 * orange, tomato and dark red, with a tick for the first two bands and a cross for the others.
 * Shape scores come from the worst-case range averages in a CurveMatchResult. The two commands let
 * the view open a details chart and a help text.
 */
using System.Windows.Controls;
using System.Windows.Media;
using PCSuiteCommons;
using System.Windows.Input;

namespace DesignLib.CurveMatch
{
    public class TuneQualityReportModel
    {
        /// <summary>
        /// Each band's upper limit is inclusive: 1.5 or less is green, up to 3 is orange, up to 5
        /// is tomato, and anything above is red.
        /// </summary>
        public const double StabilityLow = 1.5;
        public const double StabilityMid = 3;
        public const double StabilityHigh = 5.0;

        private readonly CloseLoopQuality _QualityDlg;

        //http://www.fileformat.info/info/unicode/char/2717/index.htm
        //http://www.fileformat.info/info/unicode/char/2713/index.htm
        private readonly string _OkSymbol = '✓'.ToString();
        private readonly string _BadSymbol = '✗'.ToString(); 

        public SolidColorBrush StabilityColor { get; set; }
        public string StabilitySymbol { get; set; }
        public string StabilityVal { get; set; }
        public string ErrorText { get; set; } = "";

        public bool NoModelNoteVisible { get; set; }

        public SolidColorBrush BwColor { get; set; }
        public string BwSymbol { get; set; }
        public string BwVal { get; set; }
        public string BwRequiredVal { get; set; }

        public SolidColorBrush LowFreqColor { get; set; }
        public string LowFreqSymbol { get; set; }
        public string LowFreqVal { get; set; }

        public SolidColorBrush BelowBwColor { get; set; }
        public string BelowBwSymbol { get; set; }
        public string BelowBwVal { get; set; }

        public SolidColorBrush AboveBwColor { get; set; }
        public string AboveBwSymbol { get; set; }
        public string AboveBwVal { get; set; }

        public SolidColorBrush HighFreqColor { get; set; }
        public string HighFreqSymbol { get; set; }
        public string HighFreqVal { get; set; }

        public ICommand ShowDetailsCommand { get; } = new CommandShowDetails(null);
        public ICommand ShowHelpCommand { get; } = new CommandShowHelp();

        public TuneQualityReportModel()
        {
            // Only the value strings get defaults; colors and symbols stay null until a setter
            // runs.
            AboveBwVal = HighFreqVal = BelowBwVal = LowFreqVal = BwVal = StabilityVal = "NA";
        }

        public void ShowDetailsDlg()
        {
            _QualityDlg?.InitAndShowChart();
        }

        #region Wrapper for Client
        /// <summary>
        /// For example, 2.2 gives orange with a tick. NaN fails every comparison and ends up dark
        /// red with a cross.
        /// </summary>
        private void SetStability(double stability)
        {
            StabilityVal = $"({stability.ToHumanDisplay()})";
            if (stability <= StabilityLow)
            {
                StabilityColor = Commons.CLR_GreenDark;
                StabilitySymbol = _OkSymbol;
            }
            else if (stability <= StabilityMid)
            {
                StabilityColor = Commons.CLR_Orange;
                StabilitySymbol = _OkSymbol;
            }
            else if (stability <= StabilityHigh)
            {
                StabilityColor = Commons.CLR_Tomato;
                StabilitySymbol = _BadSymbol;
            }
            else
            {
                StabilityColor = Commons.CLR_RedDark;
                StabilitySymbol = _BadSymbol;
            }
        }

        // Closed Loop bandwidth
        // Green if actual bandwidth is within 10% of required/desired, orange if 25%, tomato if 40%, else red
        private void SetBw(double resBw, double reqBw)
        {
            // A NaN required bandwidth still shows as "N/A", and the rating below then treats it
            // as a complete mismatch.
            bool cantFindReqBw = double.IsNaN(reqBw);
            BwRequiredVal = cantFindReqBw ? $"(Required: N/A)" :
                                            $"(Required: {reqBw:F2} Hz)";

            // With no measured bandwidth, only the color and value are reset, so BwSymbol keeps
            // whatever it was set to last.
            if (double.IsNaN(resBw))
            {
                BwColor = Brushes.Gray;
                BwVal = "NA";
            }
            else
            {
                BwVal = $"({resBw:F2} Hz)";

                // The ratio is required over actual: 100 Hz required and 120 Hz measured gives
                // about 0.83, which is orange. The missing-requirement value and a 0 Hz result
                // (infinite ratio) both fall past 1.4 and come out red.
                double ratioReq = cantFindReqBw ? 666 : (reqBw / resBw);
                if (ratioReq >= 0.9 && ratioReq <= 1.1) // 10% 
                {
                    BwColor = Commons.CLR_GreenDark;
                    BwSymbol = _OkSymbol;
                }
                else if (ratioReq >= 0.75 && ratioReq <= 1.25) // 25% 
                {
                    BwColor = Commons.CLR_Orange;
                    BwSymbol = _OkSymbol;
                }
                else if (ratioReq >= 0.6 && ratioReq <= 1.4) // 40% 
                {
                    BwColor = Commons.CLR_Tomato;
                    BwSymbol = _BadSymbol;
                }
                else
                {
                    BwColor = Commons.CLR_RedDark;
                    BwSymbol = _BadSymbol;
                }
            }
        }

        /// <summary>
        /// Requires SetResults to have been called on res, because every Worst range is read here
        /// without a null check.
        /// </summary>
        private void SetShapeStats(CurveMatchResult res)
        {
            SolidColorBrush clr;
            string sym;

            GetColorAndSymbolByVal(res.WorstLow.GetAverage(), out clr, out sym);
            LowFreqColor = clr;
            LowFreqSymbol = sym;
            LowFreqVal = $"({res.WorstLow.GetAverage().ToHumanDisplay()})";

            GetColorAndSymbolByVal(res.WorstBelowBW.GetAverage(), out clr, out sym);
            BelowBwColor = clr;
            BelowBwSymbol = sym;
            BelowBwVal = $"({res.WorstBelowBW.GetAverage().ToHumanDisplay()})";

            GetColorAndSymbolByVal(res.WorstAboveBW.GetAverage(), out clr, out sym);
            AboveBwColor = clr;
            AboveBwSymbol = sym;
            AboveBwVal = $"({res.WorstAboveBW.GetAverage().ToHumanDisplay()})";

            GetColorAndSymbolByVal(res.WorstHigh.GetAverage(), out clr, out sym);
            HighFreqColor = clr;
            HighFreqSymbol = sym;
            HighFreqVal = $"({res.WorstHigh.GetAverage().ToHumanDisplay()})";
        }

        /// <summary>
        /// Thresholds are inclusive: 4.2 is orange with a tick and 10 is tomato. A NaN average from
        /// an unknown range type falls through to red.
        /// </summary>
        private void GetColorAndSymbolByVal(double val, out SolidColorBrush clr, out string symbol)
        {
            if (val <= 1)
            {
                clr = Commons.CLR_GreenDark;
                symbol = _OkSymbol;
            }
            else if (val <= 5)
            {
                clr = Commons.CLR_Orange;
                symbol = _OkSymbol;
            }
            else if (val <= 10)
            {
                clr = Commons.CLR_Tomato;
                symbol = _BadSymbol;
            }
            else
            {
                clr = Commons.CLR_RedDark;
                symbol = _BadSymbol;
            }
        }
        #endregion
    }
}
