/*
 * Keeps the data recorder's oscilloscope chart and any multi-charts, links them to a shared
 * parameter selection, and turns the chosen signals into the list used for recording. Picking a
 * vector in a chart copies its axis, mnemonic and index into the selection, and the add, update
 * and remove commands then apply the selection to the chart that last took focus. Every signal
 * query depends on Common.ScopeMode: oscilloscope mode reads only the oscilloscope chart, and
 * multi-chart mode reads the enabled multi-charts. Chart settings and vectors are saved to nested
 * XML sections and read back under the same section names.
 */
using DataRecLib.Models;
using DataRecLib.ViewModels;
using DataRecLib.Views;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls.ParameterSelection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;

namespace DataRecLib.Scope.Models
{
    class ChartsM : ViewModelBase
    {
        readonly ParameterSelectionM _ParamSelectionM = new ParameterSelectionM("Selection:", isShowLimits: false) { IsSetModifiedFG = false };

        /// <summary>
        /// Set only by ChartGotFocus; stays null until a chart takes focus or a vector is added, so
        /// Update and Remove do nothing before then.
        /// </summary>
        DataRecVectorsChartViewModel _FocusedChartVM;

        readonly DataRecVectorsChartM _OscilChartM;
        readonly List<DataRecVectorsChartM> _MultiChartMs = new List<DataRecVectorsChartM>();

        /// <summary>
        /// With NumOfCharts at 1, the constructor builds only the oscilloscope chart, and loading
        /// from XML keeps at most NumOfMultiCharts multi-charts.
        /// </summary>
        const int NumOfMultiCharts = 0;
        const int NumOfCharts = 1;

        /// <summary>
        /// Starting display range for a newly added vector, stored in Offset (minimum) and Gain
        /// (maximum).
        /// </summary>
        const double DefaultOscilMin = -100;
        const double DefaultOscilMax = 100;

        public const string ChartsS = "Charts";
        const string OscilChartS = "Oscilloscope";
        const string MultiChartsS = "MultiCharts";

        public Action<string> OnError { get; set; }

        public static string TitleStr => QualaTix.Local.ChartsM_TitleStr;

        public static string TextColorStr => QualaTix.Local.ChartsM_TextColorStr;
        public static string BGColorStr => QualaTix.Local.ChartsM_BGColorStr;
        public static string GridColorStr => QualaTix.Local.ChartsM_GridColorStr;

        public ICommand AddToChartCommand { get; }
        public ICommand UpdateCommand { get; }
        public ICommand RemoveCommand { get; }

        public List<DataRecVectorsChartViewModel> ChartVMs { get; } = new List<DataRecVectorsChartViewModel>();

        public CommonM Common { get; }
        public StatusM Status { get; }

        public ParameterSelectionVM ParamSelectionVM { get; }
        /// <summary>
        /// Reads Common.MaxNumOfSignals on every get, so Connect raises a change for it to refresh
        /// the bound text.
        /// </summary>
        public string MaxSignalsNote => $"Up to {Common.MaxNumOfSignals} Signals";
        public string MaxSignalsError => MaxSignalsNote + " are supported";

        public string SignalsSummary => string.Join("\n", GetSignals().Select(s => s.FullMessage));

        public ChartsM(CommonM common, StatusM status)
        {
            Common = common;
            Status = status;

            ParamSelectionVM = new ParameterSelectionVM(_ParamSelectionM);

            for (int i = 0; i < NumOfCharts; i++)
            {
                // Index 0 is always the oscilloscope. Its ChartIndex is NumOfCharts, so with one
                // chart i=0 gives ChartIndex 1, the same number the multi-chart branch gives its
                // first chart.
                var isOscil = i == 0;
                var chartM = new DataRecVectorsChartM(isOscil)
                {
                    ChartIndex = isOscil ? NumOfCharts : i + 1,
                    Title = isOscil ? OscilChartS : $"Chart {i + 1}"
                };
                // Choosing a vector in the chart pushes it back into the selection panel, so
                // Update can then edit it; a null choice leaves the selection as it is.
                chartM.VectorSelectedEvent +=
                    delegate (DataRecVectorM vector)
                    {
                        if (vector is null) return;
                        _ParamSelectionM.SetSelection(vector.Axis, vector.Mnemonic, vector.Index);
                    };
                if (isOscil)
                    _OscilChartM = chartM;
                else
                    _MultiChartMs.Add(chartM);

                var chartVM = new DataRecVectorsChartViewModel(chartM);
                // The for loop shares one variable across iterations, so without this copy every
                // handler would see the final value of i (NumOfCharts) and index past ChartVMs.
                var temp = i;
                chartVM.ChartGotFocus += () => ChartGotFocus(temp);
                ChartVMs.Add(chartVM);
            }

            // The command parameter is the target chart's index in ChartVMs.
            AddToChartCommand = new RelayCommand(chartIdx => AddVector(chartIdx));
            UpdateCommand = new RelayCommand(_ => Update());
            RemoveCommand = new RelayCommand(_ => Remove());
        }

        public void SetResolvedMinMaxSignals(MinMaxResolveResult result)
        {
            // Matches by FullMessage and only in the oscilloscope chart; results without a
            // matching vector are ignored. Offset takes the resolved minimum and Gain the maximum,
            // the same pairing used for the defaults.
            foreach (var signalResult in result.Results)
            {
                var vectorM = _OscilChartM.Vectors
                    .Where(v => v.FullMessage == signalResult.SignalName)
                    .FirstOrDefault();
                if (vectorM is not null)
                {
                    vectorM.Offset = signalResult.Min;
                    vectorM.Gain = signalResult.Max;
                }
            }
        }

        public List<ChartSetup> GetChartsSetup()
        {
            // Returns one setup for the oscilloscope, or one per multi-chart in list order; any
            // other mode throws.
            if (Common.ScopeMode == ScopeModes.Oscilloscope)
            {
                return new List<ChartSetup>()
                {
                    new ChartSetup()
                    {
                        TextColor = _OscilChartM.TextColor, BGColor = _OscilChartM.BgColor, GridColor = _OscilChartM.GridColor
                    },
                };
            }
            else if (Common.ScopeMode == ScopeModes.MultiChart)
            {
                return _MultiChartMs
                    .Select(mChart => new ChartSetup()
                    {
                        TextColor = mChart.TextColor, BGColor = mChart.BgColor, GridColor = mChart.GridColor
                    })
                .ToList();
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void Connect(string axis)
        {
            OnPropertyChanged(nameof(MaxSignalsNote));
            _ParamSelectionM.Connect(axis);

            // Axis context menus are rebuilt for every vector already in a chart after the
            // selection connects to the new axis.
            foreach (var chartVM in ChartVMs)
            {
                foreach (var vector in chartVM.DataRecVectorChartM.Vectors)
                {
                    vector.CreateAxisContextMenu();
                }
            }
        }

        public List<DataRecVectorM> ValidateAndGetSignals()
        {
            // Throws when no enabled signal exists. In oscilloscope mode each enabled view is cast
            // to OscilloscopeVectorView, so a view of another type throws InvalidCastException; in
            // multi-chart mode every signal must have a nonzero Gain.
            var signals = GetSignals();
            if (!signals.Any())
                throw new Exception(QualaTix.Local.NoSignalsSelectedError);

            if (Common.ScopeMode == ScopeModes.Oscilloscope)
                _OscilChartM.VectorsViews
                    .Where(d => d.IsEnabled == true)
                    .Cast<OscilloscopeVectorView>()
                    .ToList()
                    .ForEach(v => v.Validate());
            else
                foreach (var signal in signals)
                {
                    if (signal.Gain == 0)
                        throw new Exception(QualaTix.Local.GainMustNotBeZeroError);
                }
            return signals;
        }

        public void SetSuggestedSignalsToOscilloscope(List<DataRecVectorM> vectors)
        {
            // Replaces all vectors, and each one's scale is computed as it is added.
            _OscilChartM.Clear();
            vectors.ForEach(v => _OscilChartM.AddVector(v, isCalculateScale: true));
        }

        public void ClearCharts()
        {
            _OscilChartM.Clear();
            _MultiChartMs.ForEach(v => v.Clear());
        }

        public void Disconnect()
        {
            _ParamSelectionM.Disconnect();
        }

        public void AddVector(object chartIdx)
        {
            // The signal limit counts only what GetSignals returns for the current mode. Example:
            // with a limit of 8 and 8 enabled signals, the error is reported and nothing is added.
            if (!_ParamSelectionM.IsValid) return;
            if (GetSignals().Count >= Common.MaxNumOfSignals)
            {
                OnError?.Invoke(MaxSignalsError);
                return;
            }

            // The parameter is parsed from its text, so a non-numeric value throws FormatException
            // and an index beyond ChartVMs throws ArgumentOutOfRangeException.
            var _chartIdx = Int32.Parse(chartIdx.ToString());
            var vector = new DataRecVectorM(_ParamSelectionM.DisplayAxis, _ParamSelectionM.ParameterData.Mnemonic, _ParamSelectionM.ArrayIndex)
            {
                Offset = DefaultOscilMin,
                Gain = DefaultOscilMax
            };
            // Focus moves to the target chart only when its AddVector reports success.
            if (ChartVMs[_chartIdx].DataRecVectorChartM.AddVector(vector, isCalculateScale: true))
                ChartGotFocus(_chartIdx);
        }

        public void Update()
        {
            // When _FocusedChartVM is null the lifted comparison null >= 0 is false, so the block
            // is skipped; a selected index of -1 is skipped as well.
            if (_FocusedChartVM?.DataRecVectorChartM?.SelectedVectorIdx >= 0)
            {
                var parameterM = new ParameterData()
                {
                    ParameterAxis = _ParamSelectionM.DisplayAxis,
                    ParameterIndex = _ParamSelectionM.ArrayIndex,
                    ParameterFullData = _ParamSelectionM.ParameterData
                };
                _FocusedChartVM.DataRecVectorChartM.UpdateSelectedVector(parameterM);
            }
        }

        public void Remove()
        {
            if (_FocusedChartVM?.DataRecVectorChartM?.SelectedVectorIdx >= 0)
            {
                _FocusedChartVM.DataRecVectorChartM.RemoveSelectedVector();
            }
        }

        private void ChartGotFocus(int idx)
        {
            // The focused chart gets the CLR_MainTop border brush and all others get a transparent
            // one.
            for (int i = 0; i < NumOfCharts; i++)
                ChartVMs[i].DataRecVectorChartM.ControlBrushColor = i == idx ? Commons.CLR_MainTop : Colors.Transparent;

            _FocusedChartVM = ChartVMs[idx];
            // Assigns the current selection index to itself so that its setter runs again for the
            // newly focused chart.
            _FocusedChartVM.DataRecVectorChartM.SelectedVectorIdx = _FocusedChartVM.DataRecVectorChartM.SelectedVectorIdx;
        }

        private List<DataRecVectorM> GetSignals()
        {
            if (Common.ScopeMode == ScopeModes.Oscilloscope)
            {
                // Only enabled vectors count. In multi-chart mode a disabled chart hides all of
                // its vectors, even enabled ones.
                return _OscilChartM.Vectors.Where(d => d.IsEnabled).ToList();
            } 
            else if (Common.ScopeMode == ScopeModes.MultiChart)
            {

                return _MultiChartMs
                    .Where(c => c.IsChartEnabled)
                    .SelectMany(d => d.Vectors)
                    .Where(d => d.IsEnabled)
                    .ToList();
            } 
            else
            {
                throw new ArgumentOutOfRangeException();
            }
        }

        public void LoadConfig(XmlNodeList chartNodes)
        {
            // Both the oscilloscope node and the multi-charts node must be present; if either is
            // missing, FirstOrDefault returns null and reading its ChildNodes throws
            // NullReferenceException.
            var oscilChartNode = chartNodes.Cast<XmlNode>().FirstOrDefault(node => node.Name == OscilChartS);
            var multiChartsNode = chartNodes.Cast<XmlNode>().FirstOrDefault(node => node.Name == MultiChartsS);

            _OscilChartM.ReadChartFromXML(oscilChartNode.ChildNodes);
            ReadVectorsFromXML(oscilChartNode.SelectNodes(".//Vector"), _OscilChartM);

            ReadMultiChartsFromXML(multiChartsNode.ChildNodes);
        }

        private void ReadVectorsFromXML(XmlNodeList vectorNodes, DataRecVectorsChartM chartM)
        {
            // An empty or null list leaves the chart exactly as it was.
            if (vectorNodes == null || vectorNodes.Count == 0) return; // No vectors to load

            foreach (XmlNode vectorlNode in vectorNodes)
            {
                // Vectors whose mnemonic is not in MessagesContainer are skipped. Kept vectors are
                // added without recalculating scale, so the values read from XML remain, and each
                // is refreshed once it is in the chart.
                var vector = new DataRecVectorM();
                vector.ReadVectorFromXML(vectorlNode);

                // Load vector only if mnemonic still exists in messages dictionary
                if (SyvaZo.CommAPIWrapper.MessagesContainer.Contains(vector.Mnemonic))
                {
                    chartM.AddVector(vector, isCalculateScale: false);
                    vector.Refresh();
                }
            }
        }

        private void ReadMultiChartsFromXML(XmlNodeList chartNodes)
        {
            // The multi-chart list is emptied first, so the loaded charts replace the existing
            // ones instead of being appended to them.
            _MultiChartMs.Clear();

            // Capped at NumOfMultiCharts. Example: three chart nodes with a cap of 0 give
            // numOfChartsToLoad = 0, so no multi-chart is loaded.
            var numOfChartsToLoad = chartNodes.Count > NumOfMultiCharts ? NumOfMultiCharts : chartNodes.Count;
            for (int i = 0; i < numOfChartsToLoad; i++)
            {
                var chartNode = chartNodes.Item(i);

                var vectorsChartM = new DataRecVectorsChartM(false);
                vectorsChartM.ReadChartFromXML(chartNode.ChildNodes);
                
                ReadVectorsFromXML(chartNode.SelectNodes(".//Vector"), vectorsChartM);

                _MultiChartMs.Add(vectorsChartM);
            }
        }

        public void SaveConfig(XmlTextWriterExt writer, int nTabs)
        {
            // Writes Charts (nTabs), then Oscilloscope and MultiCharts (nTabs+1), then Chart_1,
            // Chart_2 and so on (nTabs+2). Sections are closed in reverse order, and the section
            // names must match the ones LoadConfig looks up.
            writer.StartSection(ChartsS, nTabs);
            _OscilChartM.WriteChartToXML(writer, OscilChartS, nTabs + 1);

            writer.StartSection(MultiChartsS, nTabs + 1);
            for (int i = 0; i < _MultiChartMs.Count; i++)
            {
                _MultiChartMs[i].WriteChartToXML(writer, $"Chart_{i + 1}", nTabs + 2);
            }
            writer.EndSection(nTabs + 1);
            writer.EndSection(nTabs);
        }
    }
}
