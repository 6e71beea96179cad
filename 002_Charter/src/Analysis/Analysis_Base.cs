/*
 * Shared helper behind the analysis controls, tied to one graph through GraphParent, which is used
 * as the key into GraphsHandler.Instance. RefreshGraphData fills the given vector combos from the
 * graph's time-domain charts and passes the chart list to the new-vector control. AddNewLine reads
 * that control's parameters and either overwrites an existing vector of the same name or creates a
 * new one, attaching it as requested. It then refreshes the combos and marks the graph modified.
 * GetOperationLabel and VSI_FromCBox are stateless helpers that the controls use to map operation
 * names to symbols and to read the selected vector.
 */
using GeneralServices;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Controls;

namespace Charter.Analysis
{
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    internal class Analysis_Base
    {
        private readonly List<ComboBox> _LinesCombos;
        private readonly Analysis_NewVector _NewVecCtrl;

        public string GraphParent { get; set; }

        public Analysis_Base(List<ComboBox> linesCombos, Analysis_NewVector newVecCtrl)
        {
            _LinesCombos = linesCombos;
            _NewVecCtrl = newVecCtrl;
        }

        /// <summary>
        /// Maps the operation names used in the combos to the symbols shown in the formula text.
        /// Any name it does not recognise, like "None", maps to an empty string.
        /// </summary>
        public static string GetOperationLabel(string comboText)
        {
            switch (comboText)
            {
                case "None": return "";
                case "Add": return "+";
                case "Subtract": return "-";
                case "Multiply": return "*";
                case "Divide": return "/";
                case "Bitwise OR": return "|";
                case "Bitwise AND": return "&";
                case "Bitwise XOR": return "^";
                default: return "";
            }
        }

        /// <summary>
        /// Returns null when nothing is selected or the selected content is not a
        /// VectorSelectionItem.
        /// </summary>
        public static VectorSelectionItem VSI_FromCBox(ComboBox combo)
        {
            return (combo.SelectedItem as ComboBoxItem)?.Content as VectorSelectionItem;
        }

        /// <summary>
        /// Does nothing when no graph name is set or the handler does not know it. A graph without
        /// lines is also skipped.
        /// </summary>
        public void RefreshGraphData()
        {
            if (GraphParent == null || !GraphsHandler.Instance.Contains(GraphParent))
            {
                return;
            }

            GraphData graphData = GraphsHandler.Instance[GraphParent];
            if (graphData?.Lines == null)
            {
                return;
            }

            foreach (ComboBox combo in _LinesCombos)
            {
                // Only time-domain charts feed the vector combos, so frequency charts never appear
                // as inputs.
                List<ChartData> charts = graphData.Charts.Where(d => d.IsTimeDomain).ToList();

                List<VectorSelectionItem> temp = new List<VectorSelectionItem>();
                foreach (ChartData d in charts)
                {
                    foreach (ChartLine line in d.ChartLines)
                    {
                        // Lines are compared by their text, so a line whose name appears in
                        // several charts is listed once, paired with the first chart where it was
                        // found.
                        if (temp.Find(item => item.Line.ToString() == line.ToString()) == null)
                        {
                            temp.Add(new VectorSelectionItem(d, line));
                        }
                    }
                }

                if (charts.Count > 0)
                {
                    // The X axis of the first time-domain chart is added as one more selectable
                    // vector, so it can be used as an operand.
                    temp.Add(new VectorSelectionItem(charts[0], charts[0].ChartXAxis));
                }

                int oldIndex = combo.SelectedIndex;

                combo.Items.Clear();

                foreach (var item in temp)
                {
                    combo.Items.Add(new ComboBoxItem() { Content = item });
                }

                // Restores the previous position by index, not by item. A combo that had no
                // selection starts at the first entry.
                combo.SelectedIndex = oldIndex == -1 ? 0 : oldIndex;
            }

            _NewVecCtrl?.PopulateCharts(graphData.Charts);
        }

        /// <summary>
        /// Any rule failure throws, is caught below, and is shown as a message, so the caller only
        /// sees true for success and false otherwise. The xAxis argument is read only in the
        /// frequency paths.
        /// </summary>
        public bool AddNewLine(List<double> data, List<double> xAxis = null)
        {
            try
            {
                NewVectorParams nvp = _NewVecCtrl.GetParams();

                // The new vector's name must pass the alphanumeric check before anything in the
                // graph is changed.
                if (!CommonStrings.IsStringAlphaNumeric(nvp.Name))
                {
                    throw new Exception("Invalid 'New vector name'");
                }

                //Check if the desired vector is already there
                GraphData gData = GraphsHandler.Instance[GraphParent];
                ChartData chart = null;
                ChartLine chartLine = null;
                ChartLine line = null;
                // Looks for a chart line with the requested name. It keeps that line, its chart,
                // and the same-named entry in the graph's own line list, so both can be updated
                // together.
                foreach (var d in gData.Charts)
                {
                    foreach (var o in d.ChartLines)
                    {
                        if (o.ToString() == nvp.Name)
                        {
                            chart = d;
                            chartLine = o;
                            line = gData.Lines.Find(l => l.ToString() == nvp.Name);
                            break;
                        }
                    }
                }

                // The rules for an existing name are: a new chart is refused, an existing chart
                // must be the one already holding the vector, and a frequency vector must have an
                // X axis that matches on count, first value and last value. With DontAdd, no check
                // runs here and only the confirmation below applies.
                if (chartLine != null)
                {
                    //Already existing vector: check what to do
                    if (nvp.Logic == ChartLogic.AddNew)
                    {
                        throw new Exception("Can't create new chart: vector '" + nvp.Name + "' already exists");
                    }
                    else if (nvp.Logic == ChartLogic.AddExisting)
                    {
                        //Requested action: add new vector to existing chart

                        if (nvp.Chart?.ChartTitle != chart.ChartTitle)
                        {
                            throw new Exception("Vector '" + nvp.Name + "' already exist in chart " + chart.ChartTitle + ".\n(Can't overwrite into a different chart)");
                        }
                    }
                    else if (nvp.Logic == ChartLogic.AddNewFreq)
                    {
                        var xaxis = chart.ChartXAxis;
                        if (xaxis != null)
                        {
                            if (xaxis.Data.Count != xAxis.Count || xaxis.Data.First() != xAxis.First() || xaxis.Data.Last() != xAxis.Last())
                            {
                                throw new Exception("Vector '" + nvp.Name + "' already exist.\n(Can't overwrite: Freq. X axes don't match)");
                            }
                        }
                    }

                    if (ModalDialogHandler.Instance.Show("Analysis", "Vector '" + nvp.Name + "' already exists.\nDo you wish to overwrite it?", EDialogTheme.Message, "Yes", "No"))
                    {
                        // On overwrite, the chart's line and the graph-level line both get the new
                        // data, color and visibility, so the two stay in step.
                        chartLine.Data = line.Data = data;
                        chartLine.Color = line.Color = nvp.Color;
                        chartLine.IsVisibleOnGraph = line.IsVisibleOnGraph = true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {

                    //Not existing vector: add it
                    ChartLine newLine = new ChartLine() { Title = nvp.Name + "_!#!_" + 666.ToString(), Data = data, Color = nvp.Color};
                    string message;

                    // For a new name, the logic decides where the line goes. With DontAdd it is
                    // only added to the graph's line list at the end, so it is not shown in any
                    // chart.
                    switch (nvp.Logic)
                    {
                        case ChartLogic.DontAdd:
                            message = "Requested vector created. Please use 'Properties' dialog to add it to a chart";
                            break;
                        case ChartLogic.AddExisting:
                            nvp.Chart.ChartLines.Add(newLine);
                            message = "Requested vector created and added to chart '" + nvp.Chart.ChartTitle + "'";
                            break;
                        case ChartLogic.AddNew:
                        {
                            // A graph holds at most 6 charts. At 6 a new chart is refused.
                            if (gData.Charts.Count == 6)
                            {
                                throw new Exception(string.Format("Maximum number of charts ({0}) has been reached", 6));
                            }

                            // The new chart name must be non-empty and alphanumeric, and it must
                            // not equal the name reserved for frequency charts.
                            if (string.IsNullOrEmpty(nvp.NewChartName) || !CommonStrings.IsStringAlphaNumeric(nvp.NewChartName) ||
                                nvp.NewChartName == Analysis_NewVector.FreqChartName)
                            {
                                throw new Exception("Invalid new chart name");
                            }

                            // The new chart index is one above the last chart's index. For
                            // example, a last index of 3 gives 4. The new chart shares the first
                            // chart's X axis.
                            int maxIndex = gData.Charts.Last().ChartIndex;
                            ChartData chartData = new ChartData(nvp.NewChartName, maxIndex + 1, new List<ChartLine>() { newLine }, gData.Charts.First().ChartXAxis);
                            gData.Charts.Add(chartData);
                            message = "Requested vector and chart '" + chartData.ChartTitle + "' created and added to Graph";
                            break;
                        }
                        case ChartLogic.AddNewFreq:
                        {
                            // A frequency vector reuses a chart that already has the requested
                            // name. Its X axis must match the supplied one on count, first value
                            // and last value.
                            var curChart = gData.Charts.Find(d => d.ChartTitle == nvp.NewChartName);
                            if (curChart != null)
                            {
                                var curXAxis = curChart.ChartXAxis;
                                if (curXAxis != null && (curXAxis.Data.Count != xAxis.Count || curXAxis.Data.First() != xAxis.First() || curXAxis.Data.Last() != xAxis.Last()))
                                {
                                    throw new Exception("Can't add vector '" + nvp.Name + "' to chart " + curChart.ChartTitle + ".\n(Freq. X axes don't match)");
                                }

                                // When the reused chart has no X axis, a new frequency axis is
                                // built from the supplied values.
                                newLine.XAxis = curXAxis ?? new ChartLine() { Title = "Frequency [Hz]", Data = xAxis };
                                curChart.ChartLines.Add(newLine);
                                message = "Requested vector created and added to '" + curChart.ChartTitle + "'";
                            }
                            else
                            {
                                //Check max charts reached
                                if (gData.Charts.Count == 6)
                                {
                                    throw new Exception(string.Format("Maximum number of charts ({0}) has been reached", 6));
                                }

                                //Add chart: prepare data
                                newLine.XAxis = new ChartLine() { Title = "Frequency [Hz]", Data = xAxis };

                                //Create chart
                                int maxIndex = gData.Charts.Last().ChartIndex;
                                ChartData chartData = new ChartData(nvp.NewChartName, maxIndex + 1, new List<ChartLine>() { newLine }, newLine.XAxis);

                                //Freq chart only stuff
                                chartData.IsXLogarithmic = true;

                                //Add chart
                                gData.Charts.Add(chartData);

                                message = "Requested vector and chart '" + chartData.ChartTitle + "' created and added to Graph";
                            }
                            break;
                        }
                        default:
                        {
                            throw new Exception(string.Format("Unrecognized operation: {0}", nvp.Logic));
                        }
                    }

                    //Add vector
                    gData.Lines.Add(newLine);
                    ModalDialogHandler.Instance.Force("Analysis", message + ".\n\nNOTE: Analysis result vectors are NOT automatically saved.\nMake sure to save the updated file if need.", EDialogTheme.WarningYesNo);
                }

                //Recreate list of chart lines
                RefreshGraphData();

                gData.Modified = true;

                return true;
            }
            catch (Exception ex)
            {
                // The dialog shows the message text of every failure thrown above, whether a name
                // check, a chart limit or an axis mismatch.
                ModalDialogHandler.Instance.Show("Analysis", ex.Message, EDialogTheme.Message, string.Empty, string.Empty);
            }

            return false;
        }

        public string GetVectorComboText(ComboBox comboBox)
        {
            VectorSelectionItem temp = VSI_FromCBox(comboBox);
            // Returns the selected line's text, or an empty string when nothing is selected.
            return temp == null ? "" : temp.Line.ToString();
        }
    }
}
