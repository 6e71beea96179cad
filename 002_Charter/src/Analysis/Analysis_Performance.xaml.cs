/*
 * Computes statistics or step-response figures for one chart vector picked in CBOX_Vector and
 * shows them in an information dialog. BTN_Analyze_Click routes to CalculateStatistics or
 * CalculateStep. The statistics path reads CBOX_VectorRange through GetSelectedRangeToHandle,
 * taking the whole vector, the span between the markers or the zoomed span. Both range paths and
 * the step path turn X positions into indexes with GetVerticalMarkersRangeIndexes and then read Y
 * values at those same indexes, so X and Y data are taken to be aligned. Changing the analysis
 * type locks the range combo to the marker option for step analysis.
 */
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZedGraph;

namespace Charter.Analysis
{
    /// <summary>
    /// Interaction logic for Analysis_Performance.xaml
    /// </summary>
    public partial class Analysis_Performance : UserControl, IAnalysis
    {
        /// <summary>
        /// Holds the vector combo box and the GraphParent value, and performs RefreshGraphData for
        /// this control.
        /// </summary>
        readonly Analysis_Base _Analysis_Base;
        /// <summary>
        /// Temporary method to calculate correct indexes based on high and low boundaries
        /// </summary>
        void GetVerticalMarkersRangeIndexes(List<double> data, double lowerLimit, double upperLimit, out int startingIndex, out int endingIndex)
        {
            // Picks the X value nearest to lowerLimit. On a tie the strict < keeps y, the later
            // element, so with data [0,1,2,3,4] and lowerLimit 1.5 the pick is 2. An empty list
            // makes Aggregate throw.
            double valuetochange = data.Aggregate((x, y) => Math.Abs(x - lowerLimit) < Math.Abs(y - lowerLimit) ? x : y);
            // IndexOf returns the first occurrence, so duplicated X values resolve to the earliest
            // copy.
            startingIndex = data.IndexOf(valuetochange);
            // A nearest value below the limit lies outside the range, so the start moves one step
            // right: with lowerLimit 1.4 the nearest value is 1 at index 1, and the start becomes
            // 2.
            if (valuetochange < lowerLimit)
                startingIndex++;

            // The same nearest-value search runs for the upper limit. With upperLimit 3.6 the
            // nearest value is 4 at index 3, which is above the limit, so the end drops to 2. The
            // result can leave startingIndex greater than endingIndex, which the callers reject.
            valuetochange = data.Aggregate((x, y) => Math.Abs(x - upperLimit) < Math.Abs(y - upperLimit) ? x : y);
            endingIndex = data.IndexOf(valuetochange);
            if (valuetochange > upperLimit)
                endingIndex--;
        }
        /// <summary>
        /// Temporary method to "find" a range of data between user defined vertical markers
        /// </summary>
        List<double> GetVerticalMarkersRange(ChartData selectedChartData, ChartLine selectedDataSource, out int startingIndex, out int endingIndex, out double startingX, out double endingX)
        {
            // Sets every out value first so that the early null returns leave defined values for
            // the caller.
            startingIndex = 0;
            endingIndex = 0;
            startingX = 0;
            endingX = 0;
            //Markers must be selected.
            if (selectedChartData.GraphMarkerData == null || selectedChartData.GraphMarkerData.Type == MarkersTypes.None)
            {
                ModalDialogHandler.Instance.Show("Information",
                        "Markers were not selected",
                        EDialogTheme.Ok,
                        "", "");
                return null;
            }
            //Calculate correct point onto chart for areas.
            List<double> XCompare = selectedChartData.ChartXAxis.GetData();
            // MajorX is used as the lower limit and MinorX as the upper, so the markers are
            // assumed to be ordered left to right.
            GetVerticalMarkersRangeIndexes(XCompare, selectedChartData.GraphMarkerData.MajorX, selectedChartData.GraphMarkerData.MinorX, out startingIndex, out endingIndex);
            startingX = selectedChartData.GraphMarkerData.MajorX;
            endingX = selectedChartData.GraphMarkerData.MinorX;

            // The indexes come from the X axis but are checked against the Y vector's Count,
            // because the range is cut from the Y data.
            if (startingIndex < 0 || startingIndex >= selectedDataSource.Data.Count ||
                endingIndex < 0 || endingIndex >= selectedDataSource.Data.Count || startingIndex > endingIndex)
                return null;

            // The count endingIndex - startingIndex leaves out the element at endingIndex. With
            // indexes 2 and 2 the range is empty.
            List<double> range = selectedDataSource.Data.GetRange(startingIndex, endingIndex - startingIndex);

            // Markers that enclose at most one sample get a second look at the sample nearest the
            // markers' midpoint, measured on the X axis.
            if (range.Count == 1 || range.Count == 0)
            {
                double rangeCenter = (selectedChartData.GraphMarkerData.MinorX - selectedChartData.GraphMarkerData.MajorX) / 2;
                rangeCenter += (selectedChartData.GraphMarkerData.MajorX);

                // With data [0,1,2,3,4], markers at 1.4 and 2.6 give indexes 2 and 2, so the range
                // is empty. The midpoint 2.0 picks index 2, which lies inside the markers, so
                // data[2] is added.
                double valuetochange = XCompare.
                    Aggregate((x, y) => Math.Abs(x - rangeCenter) < Math.Abs(y - rangeCenter) ? x : y);
                int idxOfSelection = XCompare.IndexOf(valuetochange);

                if (valuetochange >= selectedChartData.GraphMarkerData.MajorX &&
                    valuetochange <= selectedChartData.GraphMarkerData.MinorX)
                {
                    // If the range already holds one value, the midpoint sample is added only when
                    // its index differs from startingIndex, so the same sample is not counted
                    // twice.
                    if (range.Count == 0 || idxOfSelection != startingIndex)
                        range.Add(selectedDataSource.Data[idxOfSelection]);
                }
                else
                {
                    // When the midpoint sample lies outside the markers, a single collected value
                    // is dropped and the range is returned empty.
                    if (range.Count == 1) range.Clear();
                }
            }
            return range;
        }
        /// <summary>
        ///     Used for getting displayed range
        /// </summary>
        List<double> GetDisplayedRange(ChartData selectedChartData, ChartLine selectedDataSource, out double startingX, out double endingX)
        {
            int startingIndex;
            int endingIndex;

            List<double> xData = selectedChartData.ChartXAxis.GetData();
            // The zoom rectangle's Left and Right act as the lower and upper X limits, in place of
            // the markers.
            GetVerticalMarkersRangeIndexes(xData, selectedChartData.ZoomRect.Left, selectedChartData.ZoomRect.Right, out startingIndex, out endingIndex);
            startingX = selectedChartData.ZoomRect.Left;
            endingX = selectedChartData.ZoomRect.Right;

            // The bounds are checked against Data.Count, while the values are read from GetData()
            // on the next lines.
            if (startingIndex < 0 || startingIndex >= selectedDataSource.Data.Count ||
                endingIndex < 0 || endingIndex >= selectedDataSource.Data.Count || startingIndex > endingIndex)
                return null;

            List<double> yData = selectedDataSource.GetData();
            // As in the marker path, the element at endingIndex is left out.
            List<double> range = yData.GetRange(startingIndex, endingIndex - startingIndex);

            //Zoom area is solely just a line. Get the middle.
            if (range.Count == 0)
            {

                // An empty range means no sample lies strictly between the zoom edges, so the
                // sample nearest the zoom centre is taken if it falls within the rectangle. Unlike
                // the marker path, a single-value range is returned as it is.
                double rangeCenter = (selectedChartData.ZoomRect.Right - selectedChartData.ZoomRect.Left) / 2;
                rangeCenter += (selectedChartData.ZoomRect.Left);


                //Find closest element to the middle, and get it's index.
                double valuetochange = xData.
                    Aggregate((x, y) => Math.Abs(x - rangeCenter) < Math.Abs(y - rangeCenter) ? x : y);
                int idxOfSelection = xData.IndexOf(valuetochange);

                if (valuetochange >= selectedChartData.ZoomRect.Left &&
                    valuetochange <= selectedChartData.ZoomRect.Right)
                    range.Add(yData[idxOfSelection]);
            }

            return range;
        }
        /// <summary>
        /// Main method, which takes in user settings such as vector and type of range data, and determines what list of data to return
        /// </summary>
        List<double> GetSelectedRangeToHandle(out double startingX, out double endingX)
        {
            startingX = 0;
            endingX = 0;

            var selectedChartDataSource = GetSelectedChartDataSource();
            if (selectedChartDataSource == null) return null;

            var selectedChartData = GetSelectedChart();
            if (selectedChartData == null) return null;

            // These are the defaults for the "whole vector" choice. The marker and zoom choices
            // overwrite them with their own X limits. Index 0 throws if the X axis has no data.
            startingX = selectedChartData.ChartXAxis.Data[0];
            endingX = selectedChartData.ChartXAxis.Data[selectedChartData.ChartXAxis.Data.Count - 1];

            // Index 0 returns the full vector, index 1 the span between the markers, and index 2
            // the zoomed span. Any other index returns null, which CalculateStatistics reports as
            // no data.
            switch (CBOX_VectorRange.SelectedIndex)
            {
                case 0:
                    return selectedChartDataSource.GetData();
                case 1:
                    int s, e;
                    return GetVerticalMarkersRange(selectedChartData, selectedChartDataSource, out s, out e, out startingX, out endingX);
                case 2:
                    return GetDisplayedRange(selectedChartData, selectedChartDataSource, out startingX, out endingX);
                default:
                    return null;
            }
        }

        /* Stats Analysis */
        /// <summary>
        /// Returns Average of list and it's sum
        /// </summary>
        void VectorAvg(List<double> vectorData, out double vectorAvg, out double sum)
        {
            sum = vectorData.Sum();
            // The caller guarantees at least two points, so the zero-count division that would
            // give NaN cannot occur here.
            vectorAvg = sum / vectorData.Count;
        }
        double VectorRMS(List<double> vectorData)
        {
            // This is the square root of the mean of squares. For [3,4]: (9+16)/2 = 12.5, whose
            // square root is about 3.536.
            return Math.Sqrt(vectorData.Sum(data => Math.Pow(data, 2)) / vectorData.Count);
        }
        double VectorAC_RMS(List<double> vectorData, double avg)
        {
            // This is the population standard deviation about avg. For [3,4] with avg 3.5:
            // (0.25+0.25)/2 = 0.25, whose square root is 0.5.
            return Math.Sqrt(vectorData.Sum(data => Math.Pow(data - avg, 2)) / vectorData.Count);
        }
        void CalculateStatistics()
        {
            double startingX, endingX;
            List<double> dataToHandle = GetSelectedRangeToHandle(out startingX, out endingX);
            if (dataToHandle == null)
            {
                ModalDialogHandler.Instance.Show("Information",
                    "No data found in the selected range",
                    EDialogTheme.Ok,
                    "", "");
                return;
            }

            string infoString;

            // With fewer than two points only the count and the X limits are shown, so Max, Min
            // and the averages are never computed on an empty list.
            if (dataToHandle.Count < 2)
            {
                infoString = "Number of points:\t" + dataToHandle.Count.ToString("F03") +
                    "\r\nX axis minimum:\t" + startingX.ToString("F03") +
                    "\r\nX axis maximum:\t" + endingX.ToString("F03") +
                    "\r\nNo information";
                ModalDialogHandler.Instance.Force("Information",
                    infoString,
                    EDialogTheme.IconInfo);
                return;
            }

            double avg, sum;
            VectorAvg(dataToHandle, out avg, out sum);
            double rms = VectorRMS(dataToHandle);
            double acRMS = VectorAC_RMS(dataToHandle, avg);
            double maxValue = dataToHandle.Max();
            double minValue = dataToHandle.Min();
            // Tolerance is the peak-to-peak spread. For [3,4] it is 1, and the percentage relative
            // to the average is 1/3.5*100, about 28.571.
            double tolerance = maxValue - minValue;
            double tolerancePercent = 0;
            if (avg != 0)
                tolerancePercent = (tolerance / avg) * 100;

            infoString = "Number of points:\t" + dataToHandle.Count.ToString("F03") +
                    "\r\nX axis minimum:\t" + startingX.ToString("F03") +
                    "\r\nX axis maximum:\t" + endingX.ToString("F03") +
                    "\r\nAverage:\t\t" + avg.ToString("F03") +
                    "\r\nRMS:\t\t\t" + rms.ToString("F03") +
                    "\r\nAC RMS:\t\t" + acRMS.ToString("F03") +
                    "\r\nMaximum:\t\t" + maxValue.ToString("F03") +
                    "\r\nMinimum:\t\t" + minValue.ToString("F03") +
                    "\r\nTolerance:\t\t" + tolerance.ToString("F03") + "\r\n";
            // A zero average leaves tolerancePercent at 0, so the text reports that it cannot be
            // calculated and does not print that 0.
            if (avg == 0)
                infoString += "Tolerance %:\t\tCan't calculate";
            else
                infoString += "Tolerance %:\t\t" + tolerancePercent.ToString("F03");

            ModalDialogHandler.Instance.Force("Information",
                    infoString,
                    EDialogTheme.IconInfo);
        }
        /* Step Analysis */
        void CalculateStep()
        {
            // Step analysis ignores CBOX_VectorRange and always uses the vertical markers.
            var selectedChartDataSource = GetSelectedChartDataSource();
            if (selectedChartDataSource == null) return;
            var selectedChartData = GetSelectedChart();
            if (selectedChartData == null) return;

            //Must use markers to get the desired range to be analyzed.
            if (selectedChartData.GraphMarkerData == null || selectedChartData.GraphMarkerData.Type != MarkersTypes.Vertical)
            {
                ModalDialogHandler.Instance.Show("Step",
                        "For Step analysis, vertical markers must be used to indicate location of step start and location of end of response.",
                        EDialogTheme.Ok,
                        "", "");
                return;
            }

            //X axis will always only ever use "All" display, as it's main purpose to display vector in time basis.
            if (selectedChartDataSource.Title == selectedChartData.ChartXAxis.Title)
            {
                ModalDialogHandler.Instance.Show("Step",
                        "Can’t perform Step analysis for vector which is used as X axis in the selected chart.",
                        EDialogTheme.Ok,
                        "", "");
                return;
            }

            //GET STARTING AND ENDING INDEX OF X AXIS
            int startingIndex, endingIndex;
            List<double> XCompare = selectedChartData.ChartXAxis.GetData();
            // The same nearest-sample rounding as the statistics path turns the marker positions
            // into indexes into the X axis.
            GetVerticalMarkersRangeIndexes(XCompare, selectedChartData.GraphMarkerData.MajorX, selectedChartData.GraphMarkerData.MinorX, out startingIndex, out endingIndex);

            // As in the statistics path, startingIndex > endingIndex is rejected here, so the
            // +1 count below is at least one. Indexes are checked against the X axis
            // length while Y is read with the same indexes.
            if (startingIndex < 0 || startingIndex >= selectedChartData.ChartXAxis.Data.Count ||
                endingIndex < 0 || endingIndex >= selectedChartData.ChartXAxis.Data.Count || startingIndex > endingIndex)
            {
                ModalDialogHandler.Instance.Show("Step",
                        "No data found to analyse.",
                        EDialogTheme.Ok,
                        "", "");
                return;
            }

            // Here the count is endingIndex - startingIndex + 1, so both marker samples are
            // included, unlike in GetVerticalMarkersRange.
            List<double> xDataToHandle = XCompare.GetRange(startingIndex, endingIndex - startingIndex + 1);
            List<double> yData = selectedChartDataSource.GetData();
            List<double> yDataToHandle = yData.GetRange(startingIndex, endingIndex - startingIndex + 1);
            if (xDataToHandle.Count == 0 || yDataToHandle.Count == 0)
            {
                ModalDialogHandler.Instance.Show("Step",
                        "No data found to analyse.",
                        EDialogTheme.Ok,
                        "", "");
                return;
            }

            double startTime = XCompare[startingIndex];
            double endingTime = XCompare[endingIndex];
            double startValue = yData[startingIndex];
            double endValue = yData[endingIndex];
            double peakValue = yDataToHandle.Max();
            // IndexOf gives the first peak within the slice, so timeToPeak is measured from the
            // start marker's sample to the first occurrence of the maximum.
            int indexOfPeak = yDataToHandle.IndexOf(peakValue);
            double timeToPeak = xDataToHandle[indexOfPeak] - startTime;
            double stepSize = endValue - startValue;



            // The peak must exceed the final value in magnitude, which also guarantees peakValue
            // != endValue. The overshoot is then nonzero and its logarithm is finite.
            if (Math.Abs(peakValue) <= Math.Abs(endValue))
            {
                ModalDialogHandler.Instance.Show("Step",
                        "Can’t perform step analysis for damped response. Must be under-damped response.",
                        EDialogTheme.Ok,
                        "", "");
                return;
            }

            double overshoot;
            double overshootPercent;
            if (endValue != startValue)
            {
                // Overshoot is the peak excess as a fraction of the step. For start 0, end 1 and
                // peak 1.2 it is 0.2, or 20 %.
                overshoot = Math.Abs((peakValue - endValue) / stepSize);
                overshootPercent = overshoot * 100;
            }
            else
            {
                ModalDialogHandler.Instance.Show("Step",
                        "Can’t perform step analysis when start and end values are equal.",
                        EDialogTheme.Ok,
                        "", "");
                return;
            }

            //Follow quote:
            //"Overshoot(or damping ratio) can also be used to determine damping in an unforced spring-mass-damper,
            //with the use of logarithms. In order for overshoot to occur, the initial position relative to equilibrium 
            //position of unforced spring-mass-damper system must not be zero. If position is zero, then the damping can 
            //be calculated from the following formula:"
            double logOvershoot = Math.Log(overshoot) * Math.Log(overshoot);
            // This is the standard overshoot-to-damping-ratio relation. For overshoot 0.2, ln² is
            // about 2.590, so damping is sqrt(2.590/(2.590+9.870)), about 0.456.
            double damping = Math.Sqrt(logOvershoot / (logOvershoot + Math.Pow(3.1416, 2)));

            double bandwidth = 0;
            // This is the inverse of twice the peak time times the damped factor. For peak time
            // 0.5 s and damping 0.456: 1/(2*0.5*0.890) is about 1.124 Hz. A zero peak time leaves
            // the bandwidth at 0.
            if (timeToPeak != 0)
                bandwidth = 1 / (2 * timeToPeak * Math.Sqrt(1 - Math.Pow(damping, 2)));

            //Format data
            string infoString = "Start time:\t" + startTime.ToString("F06") + " seconds" +
                "\r\nEnd time:\t" + endingTime.ToString("F06") + " seconds" +
                "\r\nStep size:\t" + stepSize.ToString("F06") +
                "\r\nPeak time:\t" + timeToPeak.ToString("F06") + " seconds" +
                "\r\nOvershoot:\t" + overshootPercent.ToString("F06") + " %" +
                "\r\nDamping:\t" + damping.ToString("F06") +
                "\r\nBandwidth:\t" + bandwidth.ToString("F06") + "Hz";

            ModalDialogHandler.Instance.Force("Information",
                infoString,
                EDialogTheme.IconInfo);
        }

        /* IANALYSIS */
        public Action Reload { get; set; }
        /// <summary>
        /// GraphParent stores nothing itself and reads and writes the value held by _Analysis_Base.
        /// </summary>
        public string GraphParent { get => _Analysis_Base.GraphParent; set { _Analysis_Base.GraphParent = value; } }
        public Analysis_Performance()
        {
            InitializeComponent();
            // Only CBOX_Vector is handed to the shared base, which fills it and resolves the
            // selected vector. The second argument is null.
            _Analysis_Base = new Analysis_Base(new List<ComboBox>() { CBOX_Vector }, null);
            // Index 0 selects statistics mode. Through CBOX_AnalysisType_SelectionChanged, this
            // enables every range option and selects the first one.
            CBOX_AnalysisType.SelectedIndex = 0;
        }
        public void RefreshGraphData()
        {
            _Analysis_Base.RefreshGraphData();
        }
        ChartLine GetSelectedChartDataSource()
        {
            // The null-conditional returns null when no vector is selected. Both callers stop
            // silently in that case.
            return Analysis_Base.VSI_FromCBox(CBOX_Vector)?.Line;
        }
        ChartData GetSelectedChart()
        {
            return Analysis_Base.VSI_FromCBox(CBOX_Vector)?.Chart;
        }

        private void BTN_Analyze_Click(object sender, RoutedEventArgs e)
        {
            // Index 0 runs statistics and index 1 runs step analysis. Other indexes do nothing.
            switch (CBOX_AnalysisType.SelectedIndex)
            {
                case 0:
                    CalculateStatistics();
                    break;
                case 1:
                    CalculateStep();
                    break;
                default:
                    break;
            }
        }
        private void CBOX_AnalysisType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Step mode disables the whole-vector and zoomed options and selects markers, which
            // matches the marker-only input of CalculateStep. Leaving step mode re-enables both
            // options and returns to the whole vector.
            if (CBOX_AnalysisType.SelectedIndex == 1)
            {
                ((ComboBoxItem)CBOX_VectorRange.Items[0]).IsEnabled = false;
                ((ComboBoxItem)CBOX_VectorRange.Items[2]).IsEnabled = false;
                CBOX_VectorRange.SelectedIndex = 1;
            }
            else
            {
                ((ComboBoxItem)CBOX_VectorRange.Items[0]).IsEnabled = true;
                ((ComboBoxItem)CBOX_VectorRange.Items[2]).IsEnabled = true;
                CBOX_VectorRange.SelectedIndex = 0;
            }
        }
    }
}
