using System.Collections.Generic;
using System.Linq;

namespace Charter
{
    /// <summary>
    /// Data about all the charts loaded at a particular time.
    /// </summary>
    public class GraphData
    {
        /// <summary>
        /// Default conbstructor
        /// </summary>
        public GraphData() { }

        /// <summary>
        /// Builds new lists of copied lines and charts and a copy of the header, so clearing or
        /// disposing one set leaves the other's lists intact. Throws if the other set's Lines or
        /// Charts is null.
        /// </summary>
        public GraphData(GraphData other)
        {
            Lines = new List<ChartLine>();
            foreach (var line in other.Lines)
            {
                Lines.Add(new ChartLine(line, false));
            }

            Charts = new List<ChartData>();
            foreach (var chart in other.Charts)
            {
                Charts.Add(new ChartData(chart));
            }

            RecHeader = other.RecHeader?.Copy();
            About = other.About;
        }

        /// <summary>
        /// Data about the recording these charts came from (if any)
        /// </summary>
        public DataRecHeader RecHeader { get; set; }

        /// <summary>
        /// Various information about the designer version that generated this graph
        /// </summary>
        public GraphAboutData About { get; set; }

        /// <summary>
        /// The invidual lines loaded for this set of charts. Irrelevant Charts may not be displayed,
        /// but they will be loaded nonetheless.
        /// </summary>
        public List<ChartLine> Lines { get; set; }

        /// <summary>
        /// The Charts, each with their own set of relevant individual lines, to be displayed on the screen.
        /// </summary>
        public List<ChartData> Charts { get; set; }

        /// <summary>
        /// Control push-button settings for the Charter UI.
        /// </summary>
        public DesignControlSets ControlSets { get; set; }

        /// <summary>
        /// The gain and phase charts of a frequency-response graph.
        /// </summary>
        public ChartData GainChart => Charts?.FirstOrDefault(c => c.ChartIndex == (int)ChartData.ChartType.Gain);
        public ChartData PhaseChart => Charts?.FirstOrDefault(c => c.ChartIndex == (int)ChartData.ChartType.Phase);

        /// <summary>
        /// The model lines, found by their titles; a single model's lines count as the motor's.
        /// </summary>
        public ChartLine ModelFreq => LineTitled(IdentHelper.ModelFreqStr);
        public ChartLine ModelGainMotor => LineTitled(IdentHelper.ModelGainMotorStr) ?? LineTitled(IdentHelper.ModelGainStr);
        public ChartLine ModelPhaseMotor => LineTitled(IdentHelper.ModelPhaseMotorStr) ?? LineTitled(IdentHelper.ModelPhaseStr);
        public ChartLine ModelGainLoad => LineTitled(IdentHelper.ModelGainLoadStr);
        public ChartLine ModelPhaseLoad => LineTitled(IdentHelper.ModelPhaseLoadStr);

        /// <summary>
        /// The line indexes of the measured (non-model) data, ascending.
        /// </summary>
        public List<int> IndexesNoModel => Lines.Where(l => !l.IsModel).Select(l => ChartData.GetIndexFromLineTitle(l.Title)).Where(i => i > 0).Distinct().OrderBy(i => i).ToList();
        private ChartLine LineTitled(string title) => Lines?.FirstOrDefault(l => l.Title == title);

        /// <summary>
        /// Stores whether this chart has been modified.
        /// </summary>
        public bool Modified { get; set; }

        /// <summary>
        /// Releases all plotted data. Afterwards Lines, Charts and RecHeader are null, so the set
        /// cannot be displayed or copied again.
        /// </summary>
        internal void Dispose()
        {
            RecHeader?.Params?.Clear();
            RecHeader = null;
            ClearLines( Lines );

            Lines = null;
            // Lines are released before this check, so a set without charts still frees them.
            if (Charts == null)
                return;

            for(int i=0; i < Charts.Count; ++i)
            {
                // A line already released has null Data and is skipped, so a line listed here and
                // in Lines is cleared only once.
                ClearLines(Charts[i].ChartLines);
                Charts[i].ChartLines = null;
                if (Charts[i].ChartXAxis != null)
                {
                    Charts[i].ChartXAxis.Data?.Clear();
                    Charts[i].ChartXAxis.Data = null;
                    Charts[i].ChartXAxis = null;
                }

            }

            Charts.Clear();
            Charts = null;
        }

        /// <summary>
        /// Empties the given list. A null list is ignored. A line's X axis is released only when
        /// the line still had Data. Null entries and lines without Data are only dropped by the
        /// final Clear.
        /// </summary>
        static private void ClearLines( List<ChartLine> lines)
        {
            if (lines == null)
                return;

            for(int i=0; i < lines.Count; ++i)
            {
                var line = lines[i];
                if( line?.Data != null)
                {
                    line.Data.Clear();
                    line.Data = null;
                    if (line.XAxis != null)
                    {
                        line.XAxis.Data?.Clear();
                        line.XAxis.Data = null;
                        line.XAxis = null;
                    }
                    lines[i] = null;
                }
            }

            lines.Clear();
        }
    }
}
