/*
 * Lets the user pick a charted vector and adds a derivative or integral of it, taken over its
 * chart's X data, as a new line. The operation choice and the filter frequency are read from
 * settings when the control is built and saved again on each change. The button handler reads the
 * recording's controller sample rate, checks the data, calls MathCalculations and runs Reload only
 * when the new line was added.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GeneralServices;
using PCSuiteControls;

namespace Charter.Analysis
{
    /// <summary>
    /// Adds the first or second derivative (optionally low-passed first) or integral of a vector
    /// over its chart's X axis as a new vector.
    /// </summary>
    public partial class Analysis_Calculus : UserControl, IAnalysis
    {
        readonly Analysis_Base _Analysis_Base = null;

        public Action Reload { get; set; }

        public string GraphParent
        {
            get => _Analysis_Base.GraphParent;
            set => _Analysis_Base.GraphParent = value;
        }

        public Analysis_Calculus()
        {
            InitializeComponent();

            _Analysis_Base = new Analysis_Base(new List<ComboBox>() { CBOX_Vector }, CTRL_NV);

            // Falls back to operation index 0 when nothing is stored, and to 80 for the filter
            // frequency.
            CBOX_Operation.SelectedIndex = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("Analysis_Calculus_Type", 0);
            CBOX_Operation.SelectionChanged += (s, e) => { SettingsHandler.Instance.SetSettingsData("Analysis_Calculus_Type", CBOX_Operation.SelectedIndex.ToString()); };

            SDTB_FilterFreq.Value = SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("Analysis_Calculus_FilterHz", 80);
            SDTB_FilterFreq.DataChangedEvent += (_) => { SettingsHandler.Instance.SetSettingsData("Analysis_Calculus_FilterHz", SDTB_FilterFreq.Value.ToString()); };
        }

        public void RefreshGraphData() => _Analysis_Base.RefreshGraphData();

        private void BTN_AddVector_Click(object sender, RoutedEventArgs e)
        {
            // Any failure, including too few points, is shown in a dialog rather than thrown to
            // the caller.
            try
            {
                var samplingRate = GraphsHandler.Instance[GraphParent].RecHeader.ControllerSampleRate;
                // NaN is passed whenever the filtered option is not checked, including when
                // IsChecked is null.
                var filterFreq = RBTN_Filtered.IsChecked == true ? SDTB_FilterFreq.Value : double.NaN;

                var selectedSectionCtrl = Analysis_Base.VSI_FromCBox(CBOX_Vector);
                var xData = selectedSectionCtrl.Chart.ChartXAxis.Data;
                var inputLine = selectedSectionCtrl.Line;
                if (xData.Count < 3 || inputLine.Data.Count < 3)
                    throw new Exception("Not enough data points to perform analysis");

                int opType = CBOX_Operation.SelectedIndex;
                // Indexes 0 and 1 give derivative orders 1 and 2; index 2 and above give integral
                // order opType - 1, so index 2 gives order 1 and index 3 gives order 2.
                var outData = opType < 2
                    ? MathCalculations.Derivate(xData, inputLine.Data, opType + 1, filterFreq, samplingRate)
                    : MathCalculations.Integral(xData, inputLine.Data, opType - 1);

                if (_Analysis_Base.AddNewLine(outData))
                    Reload?.Invoke();
            }
            catch (Exception ex) { ModalDialogHandler.Instance.Show("Analysis", ex.Message); }
        }
    }
}
