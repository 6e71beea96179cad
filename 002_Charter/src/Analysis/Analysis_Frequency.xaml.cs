/*
 * Turns a chosen chart line into a frequency-domain vector and adds it as a new line through the
 * shared Analysis_Base helper. The constructor restores the operation type and filter frequency
 * from settings and writes each back whenever it changes. On the button click, the code reads the
 * sample rate of the graph named by GraphParent and checks the optional filter frequency. It then
 * runs ForwardFFT over the line's full time range, optionally converts the result to a power
 * spectrum or its integral, and raises Reload when a line was added.
 */
using PCSuiteCommons.CustomControls;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System;
using System.Linq;
using GeneralServices;
using PCSuiteControls;

namespace Charter.Analysis
{
    /// <summary>
    /// Interaction logic for Analysis_Frequency.xaml
    /// </summary>
    public partial class Analysis_Frequency : UserControl, IAnalysis
    {
        /// <summary>
        /// Shared helper that owns the vector combo box and CTRL_NV; GraphParent and graph
        /// refreshing are passed straight through to it.
        /// </summary>
        readonly Analysis_Base _Analysis_Base = null;

        public Action Reload { get; set; }

        public string GraphParent
        {
            get => _Analysis_Base.GraphParent; 
            set => _Analysis_Base.GraphParent = value;
        }

        public Analysis_Frequency()
        {
            InitializeComponent();

            _Analysis_Base = new Analysis_Base(new List<ComboBox>() { CBOX_Vector }, CTRL_NV);

            CBOX_Operation.SelectedIndex = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("Analysis_Frequency_Type", 0);
            CBOX_Operation.SelectionChanged += (s, e) => { SettingsHandler.Instance.SetSettingsData("Analysis_Frequency_Type", CBOX_Operation.SelectedIndex.ToString()); };

            SDTB_FilterFreq.Value = SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("Analysis_Frequency_FilterHz", 80);
            SDTB_FilterFreq.DataChangedEvent += (_) => { SettingsHandler.Instance.SetSettingsData("Analysis_Frequency_FilterHz", SDTB_FilterFreq.Value.ToString()); };
        }

        public void RefreshGraphData() => _Analysis_Base.RefreshGraphData();

        private void BTN_AddVector_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var samplingRate = GraphsHandler.Instance[GraphParent].RecHeader.ControllerSampleRate;
                // Stays NaN and is passed that way to ForwardFFT when the filtered option is not
                // checked.
                double filterFreq = double.NaN;
                if (RBTN_Filtered.IsChecked == true)
                {
                    // The upper limit is the sample rate divided by 2π, rounded down; a rate of
                    // 1000 gives floor(159.15) = 159.
                    double nyquist = Math.Floor(samplingRate / (2 * Math.PI));
                    if (SDTB_FilterFreq.Value < 1 || SDTB_FilterFreq.Value > nyquist)
                        throw new Exception(string.Format("'Filter Frequency' must be >= 1 and <= {0:F2}", nyquist));

                    filterFreq = SDTB_FilterFreq.Value;
                }

                var selectedSectionCtrl = Analysis_Base.VSI_FromCBox(CBOX_Vector);
                var inputChart = selectedSectionCtrl.Chart.ChartXAxis;
                var inputLine = selectedSectionCtrl.Line;

                // Both the X axis data and the selected line's data need at least three points
                // before the transform runs.
                if (inputChart.Data.Count < 3 ||
                    inputLine.Data.Count < 3)
                    throw new Exception("Not enough data points to perform analysis");

                var timeData = inputChart.Data;

                // The transform covers the whole line, from the first to the last X value, and its
                // error text is empty on success.
                var result = MathCalculations.ForwardFFT(timeData, inputLine.Data, timeData.First(), timeData.Last(), filterFreq, samplingRate, out List<double> outData, out List<double> outX);
                if (!string.IsNullOrEmpty(result))
                    throw new Exception("Failed operation: " + result);

                int opType = CBOX_Operation.SelectedIndex;
                // Index 0 keeps the raw transform output, 1 converts it to a power spectrum, and 2
                // converts it and then integrates it.
                if (opType == 1 ||
                    opType == 2) // power spectrum
                    outData = MathCalculations.GetPowerSpectrum(outData, samplingRate);
                if (opType == 2) // power spectrum integrated
                    outData = MathCalculations.GetPowerSpectrumIntegral(outData, (double)samplingRate / timeData.Count);

                // Reload is raised only when AddNewLine reports that a line was added.
                if (_Analysis_Base.AddNewLine(outData, outX))
                    Reload?.Invoke();
            }
            catch (Exception ex) { ModalDialogHandler.Instance.Show("Analysis", ex.Message); }
        }
    }
}
