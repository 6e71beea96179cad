/*
 * Shows a box for each signal that has at least one selected measurement, stacked down the chart's
 * right edge, with the results of those measurements over the visible ranges. OnStart builds one
 * SignalMeasurData per visible signal. UpdateSignalMeasurements adds, edits or removes a single
 * entry when a signal's settings change. After every draw UpdateAnnotations recomputes each active
 * box's text from the signal's samples and the current axis ranges, and before every draw
 * UpdateAnnotationsPosition resizes and restacks the visible boxes. Chart data is looked up by
 * signal name in the dictionary passed to the constructor.
 */
using Steema.TeeChart;
using Steema.TeeChart.Styles;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DataRecLib.Scope.Models
{
    internal class ChartMeasurementsManager
    {
        /// <summary>
        /// Links a signal's box to its two measurement selections; an index of 0 marks an unused
        /// slot, and a signal with both slots at 0 gets no box.
        /// </summary>
        public class SignalMeasurData
        {
            public Steema.TeeChart.Tools.Annotation SignalAnnotation { get; set; }
            public int Measurement1Idx { get; set; }
            public int Measurement2Idx { get; set; }

            public SignalMeasurData(Steema.TeeChart.Tools.Annotation annotation, int measurement1Idx, int measurement2Idx)
            {
                SignalAnnotation = annotation;
                Measurement1Idx = measurement1Idx;
                Measurement2Idx = measurement2Idx;
            }
        }

        private readonly Steema.TeeChart.TChart _TChart;
        private readonly Dictionary<string, SignalChartData> _SignalToChartData;
        private readonly Dictionary<string, SignalMeasurData> _SignalToMeasurData = new Dictionary<string, SignalMeasurData>();

        private List<Steema.TeeChart.Tools.Annotation> Annotations => _SignalToMeasurData.Values.Select(data => data.SignalAnnotation).ToList();
        private List<Steema.TeeChart.Tools.Annotation> VisibleAnnotations => Annotations.Where(a => a.Active).ToList();
        /// <summary>
        /// Kept from OnStart so boxes created later by UpdateSignalMeasurements get the same
        /// background.
        /// </summary>
        private Color _BGColor = Color.White;


        internal ChartMeasurementsManager(Steema.TeeChart.TChart chart, Dictionary<string, SignalChartData> signalToChartData)
        {
            _TChart = chart;
            _SignalToChartData = signalToChartData;

            // Text is recomputed after each draw from the axis ranges then in effect, and
            // positions are recomputed before each draw.
            _TChart.AfterDraw += (s, e) => UpdateAnnotations();
            _TChart.BeforeDraw += (s, e) => UpdateAnnotationsPosition();
            DPIManager.Instance.DpiScaleChanged += OnDpiScaleChanged;
            _TChart.Disposed += (s, e) => DPIManager.Instance.DpiScaleChanged -= OnDpiScaleChanged;
        }

        private void UpdateAnnotations()
        {
            double xAxisMin = _TChart.Axes.Bottom.Minimum;
            double xAxisMax = _TChart.Axes.Bottom.Maximum;

            foreach (string signal in _SignalToMeasurData.Keys)
            {
                Steema.TeeChart.Tools.Annotation annotation = _SignalToMeasurData[signal].SignalAnnotation;
                // Hidden boxes are skipped, so their text is refreshed only once they are active
                // again.
                if (!annotation.Active) continue;

                // Throws if a signal that has a box is missing from the chart data dictionary.
                SignalChartData chartData = _SignalToChartData[signal];

                List<double> xAxisVals = ConvertValueListToList(chartData.FastLine.XValues);
                List<double> yAxisVals = ConvertValueListToList(chartData.FastLine.YValues);
                int measurIdx1 = _SignalToMeasurData[signal].Measurement1Idx;
                int measurIdx2 = _SignalToMeasurData[signal].Measurement2Idx;

                Axis yAxis = _SignalToChartData[signal].YAxis;
                double yAxisMin = yAxis.Minimum;
                double yAxisMax = yAxis.Maximum;

                // Both measurements use the same window: the bottom axis range and this signal's
                // own Y axis range.
                string calculationString1 = Charter.MathCalculations.GetCalculationString(measurIdx1, xAxisVals, yAxisVals, xAxisMin, xAxisMax, yAxisMin, yAxisMax);
                string calculationString2 = Charter.MathCalculations.GetCalculationString(measurIdx2, xAxisVals, yAxisVals, xAxisMin, xAxisMax, yAxisMin, yAxisMax);

                // Blank results are dropped. Two non-blank results are joined by a newline, a
                // single one stands alone, and if both are blank the text is blank.
                if (string.IsNullOrWhiteSpace(calculationString1))
                {
                    annotation.Text = calculationString2;
                }
                else
                {
                    annotation.Text = string.IsNullOrWhiteSpace(calculationString2) ? $"{calculationString1}" : $"{calculationString1}\n{calculationString2}";
                }
            }

            // A change in text length changes the box sizes, so the layout is redone at once.
            UpdateAnnotationsPosition();
        }

        public void OnStart(DataCollectM dataCollect, Color bgColor)
        {
            _BGColor = bgColor;
            // Removes the previous run's boxes from the chart before new ones are made.
            Clear();

            foreach (var signalVecPair in dataCollect.VisibleSignals)
            {
                // Signals with no selected measurement get no box.
                if (signalVecPair.VectorM.Measurement1Idx == 0 && signalVecPair.VectorM.Measurement2Idx == 0)
                {
                    continue;
                }
                Color signalColor = Charter.ChartDataToZData.MColorToDColor(signalVecPair.VectorM.Color);
                Steema.TeeChart.Tools.Annotation annotation = ChartElementsFactory.CreateAnnotation(_TChart, signalColor, borderVisible: true, active: true, textAlign: StringAlignment.Near, false, false, bgColor);
                var data = new SignalMeasurData(annotation, signalVecPair.VectorM.Measurement1Idx, signalVecPair.VectorM.Measurement2Idx);

                _SignalToMeasurData.Add(signalVecPair.Signal, data);
            }
        }

        internal void UpdateSignalMeasurements(SignalConfigData data)
        {
            // Three cases. An existing box is removed when both indices are 0, or else it takes
            // the new indices. A signal without a box gets one only if it now has a measurement.
            bool containsMeasurements = data.Measurement1Idx != 0 || data.Measurement2Idx != 0;

            if (_SignalToMeasurData.ContainsKey(data.Signal))
            {
                if (!containsMeasurements)
                {
                    RemoveAnnotation(data.Signal);
                }
                else
                {
                    SignalMeasurData measurData = _SignalToMeasurData[data.Signal];
                    measurData.Measurement1Idx = data.Measurement1Idx;
                    measurData.Measurement2Idx = data.Measurement2Idx;
                }
            }
            else if (containsMeasurements)
            {
                Color signalColor = Charter.ChartDataToZData.MColorToDColor(data.Color);
                Steema.TeeChart.Tools.Annotation annotation = ChartElementsFactory.CreateAnnotation(_TChart, signalColor, borderVisible: true, active: true, textAlign: StringAlignment.Near, false, false, _BGColor);
                var measurData = new SignalMeasurData(annotation, data.Measurement1Idx, data.Measurement2Idx);
                _SignalToMeasurData.Add(data.Signal, measurData);
            }

            // Recomputes every text so the change shows without waiting for a redraw.
            UpdateAnnotations();
        }

        private void RemoveAnnotation(string signal)
        {
            // Nothing to do for a signal that has no box.
            if (!_SignalToMeasurData.ContainsKey(signal))
            {
                return;
            }

            Steema.TeeChart.Tools.Annotation annotation = _SignalToMeasurData[signal].SignalAnnotation;
            _SignalToMeasurData.Remove(signal);
            _TChart.Tools.Remove(annotation);
        }

        /// <summary>
        /// Runs two passes over the visible boxes. The first sets a common width from the widest
        /// text plus 10 pixels, so texts of 80 and 120 pixels give 130 for both. The second gives
        /// each box the height of its text wrapped at that width plus 5, then stacks the boxes from
        /// the top margin with 10-pixel gaps, aligned to the right margin.
        /// </summary>
        private void UpdateAnnotationsPosition()
        {
            if (VisibleAnnotations.Count == 0)
            {
                return;
            }

            int maxWidth = 0;

            using (Graphics graphics = _TChart.CreateGraphics())
            {
                foreach (Steema.TeeChart.Tools.Annotation anno in VisibleAnnotations)
                {
                    SizeF textSize;
                    using (var annoFont = new Font(anno.Shape.Font.Name, (float)anno.Shape.Font.Size))
                    {
                        textSize = graphics.MeasureString(anno.Text, annoFont);
                    }

                    int textWidth = (int)Math.Ceiling(textSize.Width);

                    maxWidth = Math.Max(maxWidth, textWidth);
                }

                maxWidth += 10;

                for (int i = 0; i < VisibleAnnotations.Count; i++)
                {
                    Steema.TeeChart.Tools.Annotation currAnno = VisibleAnnotations[i];
                    currAnno.Width = maxWidth;
                    SizeF textSize;
                    using (var annoFont = new Font(currAnno.Shape.Font.Name, (float)currAnno.Shape.Font.Size))
                    {
                        textSize = graphics.MeasureString(currAnno.Text, annoFont, maxWidth);
                    }
                    currAnno.Height = (int)Math.Ceiling(textSize.Height) + 5;

                    currAnno.Top = i == 0 ? (int)_TChart.Panel.MarginTop : VisibleAnnotations[i - 1].Top + VisibleAnnotations[i - 1].Height + 10;
                    currAnno.Left = (int)(_TChart.Width - _TChart.Panel.MarginRight - currAnno.Width) + 1;
                }
            }
        }

        internal void RefreshFromVisualProperties()
        {
            // Only signals that have a box are updated, and box visibility follows line
            // visibility; the draw handlers recompute the positions.
            foreach (string signal in _SignalToChartData.Keys)
            {
                if (_SignalToMeasurData.ContainsKey(signal))
                {
                    Steema.TeeChart.Tools.Annotation annotation = _SignalToMeasurData[signal].SignalAnnotation;
                    annotation.Shape.Font.Color = _SignalToChartData[signal].FastLine.Color;
                    annotation.Active = _SignalToChartData[signal].FastLine.Visible;
                }
            }
        }

        private List<double> ConvertValueListToList(ValueList valueList)
        {
            // Copies exactly Count values into a plain list for the calculation routines.
            var list = new List<double>(valueList.Count);
            for (int i = 0; i < valueList.Count; i++)
            {
                list.Add(valueList[i]);
            }
            return list;
        }

        private void Clear()
        {
            // Tools are removed from the chart first, so no box stays drawn after the dictionary
            // drops it.
            Annotations.ForEach(a => _TChart.Tools.Remove(a));
            _SignalToMeasurData.Clear();
        }

        private void OnDpiScaleChanged()
        {
            // A new font size changes the text sizes, so the boxes are resized and restacked.
            Annotations.ForEach(a => a.Shape.Font.Size = DPIManager.Instance.ScaledFontSize);
            UpdateAnnotationsPosition();
        }
    }
}
