/*
 * Collects where a new analysis vector should go: its name, its color, and whether it is kept
 * outside any chart, added to an existing chart, added to a new one, or placed in the frequency
 * chart. In frequency mode the time-domain options are hidden, and GetParams always reports the
 * frequency logic with the reserved chart name. PopulateCharts lists only time-domain charts for
 * selection, while counting every chart toward the limit on new charts.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Charter.Analysis
{
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    public partial class Analysis_NewVector : UserControl
    {
        public const string FreqChartName = "Frequency chart";

        private bool _FrequencyAnalysis;

        public bool FrequencyAnalysis
        {
            get => _FrequencyAnalysis;
            set
            {
                _FrequencyAnalysis = value;

                TBLOCK_FreqNote.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                SP_TimeDomain.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public Analysis_NewVector()
        {
            InitializeComponent();
            TBLOCK_FreqNote.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Skipped frequency charts still count toward the limit of 6. For example, 4 time-domain
        /// charts plus 2 others disable the new-chart option. When that option was checked, the
        /// choice falls back to not adding the vector to a chart.
        /// </summary>
        public void PopulateCharts(List<ChartData> charts)
        {
            int oldIndex = CBOX_Charts.SelectedIndex;

            CBOX_Charts.Items.Clear();

            int skippedItems = 0;
            foreach (ChartData d in charts)
            {
                if (d.IsTimeDomain)
                {
                    CBOX_Charts.Items.Add(new ChartComboItem() { Chart = d });
                }
                else
                {
                    skippedItems++;
                }
            }

            CBOX_Charts.SelectedIndex = oldIndex == -1 ? 0 : oldIndex;

            //Enable "Add new chart" only if we have space left
            bool enableNewChart = (CBOX_Charts.Items.Count + skippedItems) < 6;

            RBTN_AddNew.IsEnabled = enableNewChart;
            if (!enableNewChart && RBTN_AddNew.IsChecked == true)
            {
                RBTN_DontAdd.IsChecked = true;
            }
        }

        public NewVectorParams GetParams()
        {
            return new NewVectorParams()
            {
                Name = TBOX_NewVectorName.Text,
                Color = CLR_Picker.SelectedColor,
                Logic = FrequencyAnalysis ? ChartLogic.AddNewFreq : RBTN_DontAdd.IsChecked == true ? ChartLogic.DontAdd : RBTN_AddNew.IsChecked == true ? ChartLogic.AddNew : ChartLogic.AddExisting,
                Chart = (CBOX_Charts.SelectedItem as ChartComboItem)?.Chart,
                NewChartName = FrequencyAnalysis ? FreqChartName : RBTN_AddNew.IsChecked == true ? TBOX_NewChartName.Text : string.Empty
            };
        }
    }
}
