/*
 * Computes frequency responses for every visible control set of a loaded design, against each
 * plant line of another registered graph, and turns them into overlaid gain and phase lines.
 * LoadDesignFile must run first: it fills the chart layout of the graph registered by the
 * constructor and stores the key of the source graph that both calculation methods read. The
 * parameters tab serves as a converter: a set is pushed into it with FillUIFromParameters and read
 * back as calculation parameters. The active set is pushed back into the tab before returning.
 * Results for the six set slots live in static lists shared by every instance.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using AlgorithmsWrapper;
using Charter;
using DesignLib.CurveMatch;


namespace DesignLib
{
    public class MultiDesignChartHandler
    {
        /// <summary>
        /// Supplies calculation parameters; during a multi-design pass it is loaded with each
        /// visible set in turn and then restored to the active set.
        /// </summary>
        private readonly Design_ControlParams _ParamsTab;
        /// <summary>
        /// Key in GraphsHandler of the source graph whose plant lines are read; empty until
        /// LoadDesignFile succeeds.
        /// </summary>
        private string _GraphToWorkOn = "";
        /// <summary>
        /// Holds the overlaid result lines; its Charts come from the design file, and its Lines are
        /// rebuilt on every UpdateChartDataAccordingToDesignParams call.
        /// </summary>
        private readonly GraphData _MultiGraphData = new GraphData();

        /// <summary>
        /// Slot j belongs to control set j; the lists never grow, so indexes 0 to 5 are the only
        /// valid ones.
        /// </summary>
        public static List<double> AllDesignsCosts { get;  }
        public static List<double> AllDesignsDb3Freq { get;}
        public static List<CurveMatchResult> CloseLoopResults { get;}

        public ControlParamsDisplay CtrlParamsDisplay { get; } = new ControlParamsDisplay();
        public ControlParamsDisplay OpenLoopCurrResults { get; } = new ControlParamsDisplay();

        static MultiDesignChartHandler()
        {
            AllDesignsCosts = new List<double>();
            AllDesignsDb3Freq = new List<double>();
            CloseLoopResults = new List<CurveMatchResult>();
            // Six slots, matching the 0..5 loops over IsSetVisible and over the Worst and Mean
            // arrays below.
            for (int i = 0; i < 6; i++)
            {
                AllDesignsCosts.Add(0);
                AllDesignsDb3Freq.Add(0);
                CloseLoopResults.Add(null);
            }
        }

        public MultiDesignChartHandler(Design_ControlParams paramsTab)
        {
            _ParamsTab = paramsTab;
            // Registers the still-empty graph at construction; LoadDesignFile later fills this
            // same object, so the registered reference stays the same.
            GraphsHandler.Instance.AddOrUpdate("Multi_design_graph_parent", _MultiGraphData);
        }

        public void LoadDesignFile(string graphToWorkOn, string graphFilePath)
        {
            // An unknown source key or an unreadable file returns quietly and keeps the previous
            // layout and source key.
            if (!GraphsHandler.Instance.Contains(graphToWorkOn))
            {
                return;
            }

            GraphData gd = new GraphFileHandler().ReadFile(graphFilePath);

            if (gd == null)
            {
                return;
            }

            foreach (ChartData cd in gd.Charts)
            {
                cd.IsPropertiesEnabled = false;
            }

            _MultiGraphData.RecHeader = gd.RecHeader;
            _MultiGraphData.Charts = gd.Charts;
            // Lines start empty; only UpdateChartDataAccordingToDesignParams produces them.
            _MultiGraphData.Lines = new List<ChartLine>();
            _MultiGraphData.About = gd.About;
            _MultiGraphData.ControlSets = gd.ControlSets;
            _GraphToWorkOn = graphToWorkOn;
        }

        /// <summary>
        /// Runs the frequency response with the parameters currently shown in the tab, once per
        /// plant line, and feeds each result to OpenLoopCurrResults under the active set index.
        /// Returns false on the first failure; results for earlier plant lines have already been
        /// applied by then.
        /// </summary>
        public bool CalculateOpenLoopForActiveDesign()
        {
            if (_MultiGraphData.Charts == null)
            {
                return false;
            }

            // The Gain and Phase charts are looked up only to confirm that the loaded layout has
            // both; this method adds no lines to them.
            ChartData gainChartData = _MultiGraphData.Charts.FirstOrDefault(d => d.ChartTitle.Contains("Gain"));
            ChartData phaseChartData = _MultiGraphData.Charts.FirstOrDefault(d => d.ChartTitle.Contains("Phase"));

            if (gainChartData == null || phaseChartData == null)
            {
                return false;
            }

            GraphData gd = GraphsHandler.Instance[_GraphToWorkOn];

            // Each line of the source graph's first chart is one plant. The number parsed from its
            // title links it to the Frequency_n, Gain_n and Phase_n data lines, so index 2 selects
            // "Frequency_2".
            for (int i = 0; i < gd.Charts[0].ChartLines.Count; i++)
            {
                ChartLine chartLine = gd.Charts[0].ChartLines[i];

                int lineIdx = ChartData.GetIndexFromLineTitle(chartLine.Title);

                ChartLine chartFreq = gd.Lines.FirstOrDefault(d => d.Title == $"Frequency_{lineIdx}");
                ChartLine chartGain = gd.Lines.FirstOrDefault(d => d.Title == $"Gain_{lineIdx}");
                ChartLine chartPhase = gd.Lines.FirstOrDefault(d => d.Title == $"Phase_{lineIdx}");

                if (chartFreq == null || chartGain == null || chartPhase == null)
                {
                    return false;
                }

                // FunctionType is fixed at 1 here, unlike the caller-chosen type in the
                // multi-design pass.
                CAFR_InParams inParams = new CAFR_InParams
                {
                    FunctionType = 1, FreqList = chartFreq.Data, GainList = chartGain.Data,
                    PhaseList    = chartPhase.Data
                };

                // Nothing is pushed into the tab first, so the values come from whatever set it
                // currently shows.
                if (!_ParamsTab.GetCurrParamsForCalculation(inParams.Params) ||
                    !_ParamsTab.GetCurrFiltersForCalculation(inParams.Filters))
                {
                    return false;
                }

                CAFR_ReturnParams outParams = new CAFR_ReturnParams();

                if (!Algorithms.Instance.CalculateAnyFrequencyResponse(inParams, outParams))
                {
                    return false;
                }

                PerformanceValues.UpdateCAFR_MagicNumbers(outParams);

                // The last argument is true only for the first plant line.
                OpenLoopCurrResults.UpdateParams(outParams, gd.ControlSets.ActiveSet, i == 0);
            }

            return true;
        }

        /// <summary>
        /// Returns "" on success or a short message. Charts must already be loaded by
        /// LoadDesignFile. Every return after the source graph is read restores the active set into
        /// the tab, so the tab never ends up showing a hidden or inactive set.
        /// </summary>
        public string UpdateChartDataAccordingToDesignParams(int functionType)
        {
            // NaN and null mark "not computed", so an early return leaves no values from the
            // previous pass.
            for (int i = 0; i < AllDesignsCosts.Count; i++)
            {
                AllDesignsCosts[i] = double.NaN;
                AllDesignsDb3Freq[i] = double.NaN;
                CloseLoopResults[i] = null;
            }

            _MultiGraphData.Lines.Clear();

            foreach (ChartData cd in _MultiGraphData.Charts)
            {
                cd.ChartLines.Clear();
            }

            ChartData gainChartData = _MultiGraphData.Charts.FirstOrDefault(d => d.ChartTitle.Contains("Gain"));
            ChartData phaseChartData = _MultiGraphData.Charts.FirstOrDefault(d => d.ChartTitle.Contains("Phase"));

            if (gainChartData == null || phaseChartData == null)
            {
                return "invalid chart data";
            }

            GraphData gd = GraphsHandler.Instance[_GraphToWorkOn];
            int activeDesign = gd.ControlSets.ActiveSet;
            // doCalculateCloseLoop stays true for every set of each plant line, up to and
            // including the first line that computes a closed loop, and is false afterwards. For
            // lines with indexes 0, 1, 2: index 0 computes none, index 1 passes true, index 2
            // passes false.
            bool doCalculateCloseLoop = true;
            bool closeLoopCalculated = false;
            for (int i = 0; i < gd.Charts[0].ChartLines.Count; i++)
            {
                if (closeLoopCalculated)
                {
                    doCalculateCloseLoop = false;
                }

                ChartLine chartLine = gd.Charts[0].ChartLines[i];

                int lineIdx = ChartData.GetIndexFromLineTitle(chartLine.Title);

                ChartLine chartFreq = gd.Lines.FirstOrDefault(d => d.Title == $"Frequency_{lineIdx}");
                ChartLine chartGain = gd.Lines.FirstOrDefault(d => d.Title == $"Gain_{lineIdx}");
                ChartLine chartPhase = gd.Lines.FirstOrDefault(d => d.Title == $"Phase_{lineIdx}");

                if (chartFreq == null || chartGain == null || chartPhase == null)
                {
                    _ParamsTab.FillUIFromParameters(gd.ControlSets.ActiveSetData);
                    return "invalid chart data source lists";
                }

                CAFR_InParams inParams = new CAFR_InParams
                {
                    FunctionType = functionType, FreqList = chartFreq.Data, GainList = chartGain.Data,
                    PhaseList    = chartPhase.Data
                };

                // Hidden sets get no chart lines and no new closed-loop result.
                for (int j = 0; j < 6; j++)
                {
                    if (gd.ControlSets.IsSetVisible[j])
                    {
                        DesignControlSet set = gd.ControlSets.ControlSets[j];

                        // Loading the set into the tab and reading it back is how a stored set
                        // becomes calculation parameters.
                        _ParamsTab.FillUIFromParameters(set);

                        if (!_ParamsTab.GetCurrParamsForCalculation(inParams.Params) ||
                            !_ParamsTab.GetCurrFiltersForCalculation(inParams.Filters))
                        {
                            _ParamsTab.FillUIFromParameters(gd.ControlSets.ActiveSetData);
                            return "failed loading parameters";
                        }

                        CAFR_ReturnParams outParams = new CAFR_ReturnParams();

                        if (!Algorithms.Instance.CalculateAnyFrequencyResponse(inParams, outParams))
                        {
                            _ParamsTab.FillUIFromParameters(gd.ControlSets.ActiveSetData);

                            // Only -110 and -111 have messages; any other code is reported with
                            // its number.
                            switch (outParams.ErrorCode)
                            {
                                case -110: return "filter coefficient is too small";
                                case -111: return "zero frequency in plant data";
                            }

                            return $"unknown error code ({outParams.ErrorCode})";
                        }

                        PerformanceValues.UpdateCAFR_MagicNumbers(outParams);

                        // Plant line index 0 gets no closed-loop result and no display update.
                        // Each later plant line overwrites CloseLoopResults[j], so the value from
                        // the last such line remains.
                        if (lineIdx != 0)
                        {
                            CloseLoopResults[j] = CurvesShapeMatch.CalculateCloseLoopForActiveDesign(outParams.dB3Freq,_ParamsTab);
                            CtrlParamsDisplay.UpdateParams(outParams, j, doCalculateCloseLoop);
                            closeLoopCalculated = true;
                        }

                        // The active set keeps the source line's style and the other sets are
                        // dashed. Prefixing the set name keeps the same plant's lines distinct per
                        // set.
                        ChartLine freq = new ChartLine
                        {
                            Color = chartLine.Color, Data = chartFreq.Data,
                            LineStyle = activeDesign == j ? chartLine.LineStyle : System.Drawing.Drawing2D.DashStyle.Dash, Title = set.Name + "_" + chartFreq.Title
                        };

                        // The frequency line serves as its own x-axis and as the x-axis of the
                        // gain and phase lines.
                        freq.XAxis = freq;

                        ChartLine gain = new ChartLine
                        {
                            Color = chartLine.Color, Data = outParams.GainList,
                            LineStyle = activeDesign == j ? chartLine.LineStyle : System.Drawing.Drawing2D.DashStyle.Dash, Title = set.Name + "_" + chartGain.Title,
                            XAxis     = freq
                        };

                        ChartLine phase = new ChartLine
                        {
                            Color = chartLine.Color, Data = outParams.PhaseList,
                            LineStyle = activeDesign == j ? chartLine.LineStyle : System.Drawing.Drawing2D.DashStyle.Dash,
                            Title     = set.Name + "_" + chartPhase.Title,
                            XAxis     = freq
                        };

                        gainChartData.ChartLines.Add(gain);
                        phaseChartData.ChartLines.Add(phase);
                        // Only gain and phase go on charts; the frequency line appears only in
                        // Lines.
                        _MultiGraphData.Lines.Add(freq);
                        _MultiGraphData.Lines.Add(gain);
                        _MultiGraphData.Lines.Add(phase);
                    }
                }

                // Costs are recomputed after each plant line from the running values in
                // CtrlParamsDisplay, so the final lists reflect the state after the last line. All
                // six slots are filled, visible or not. MeanSTD reads the Worst values just as
                // Worst does; any other method keeps the NaN set at the start.
                DesignCostCalculator calc = DesignCostCalculator.Instance;

                switch (calc.ControlParamsFmMethod)
                {
                    case DesignCostCalculator.ControlParamsFmMethods.Worst:
                    case DesignCostCalculator.ControlParamsFmMethods.MeanSTD:
                        PerformanceValues[] worstVals = CtrlParamsDisplay.Worst;

                        for (int j = 0; j < 6; j++)
                        {
                            AllDesignsCosts[j] = calc.CalculateCost(worstVals[j].PM, worstVals[j].GM_pos, worstVals[j].GM_neg, worstVals[j].CLPeakGain);
                            AllDesignsDb3Freq[j] = worstVals[j].dB3Freq;
                        }
                        break;

                    case DesignCostCalculator.ControlParamsFmMethods.Mean:
                        PerformanceValues[] meanVals = CtrlParamsDisplay.Mean;

                        for (int j = 0; j < 6; j++)
                        {
                            AllDesignsCosts[j] = calc.CalculateCost(meanVals[j].PM, meanVals[j].GM_pos, meanVals[j].GM_neg, meanVals[j].CLPeakGain);
                            AllDesignsDb3Freq[j] = meanVals[j].dB3Freq;
                        }
                        break;
                }
            }

            // Leaves the tab showing the active set, as on the error paths.
            _ParamsTab.FillUIFromParameters(gd.ControlSets.ActiveSetData);
            return "";
        }
    }
}
