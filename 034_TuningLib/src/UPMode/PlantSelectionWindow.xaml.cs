/*
 * Shows the chart of the reference plant held in a RefPlantModel and refreshes it whenever the
 * plant file or index changes. The window position and the chosen plant are both saved under one
 * settings key. When the model has no file yet, the constructor loads the last choice from
 * settings before the window binds to it.
 */
using Charter;
using GeneralServices;
using QualaTix;
using PCSuiteCommons;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using TesterLib.Models;

namespace TuningLib.UPMode
{
    public partial class PlantSelectionWindow : StyledWindow
    {
        private readonly RefPlantModel _RefPlant;
        private readonly string _SettingsKey;

        public PlantSelectionWindow(RefPlantModel refPlant, string settingsKey)
        {
            _RefPlant = refPlant;
            _SettingsKey = settingsKey;

            if (string.IsNullOrEmpty(refPlant.AFRFile))
            {
                UPM_ControlModel.LoadPlantFromSettings(refPlant, settingsKey);
            }

            InitializeComponent();
            DataContext = refPlant;

            Loaded += (s, e) =>
            {
                WindowPositionHelper.RestoreWindowPosition(this, _SettingsKey);
                RefreshChart();
            };

            Closing += (s, e) =>
            {
                WindowPositionHelper.SaveWindowPosition(this, _SettingsKey);
                SaveSettings();
            };

            PropertyChangedEventHandler onPlantChanged = (s, e) =>
            {
                if (e.PropertyName == "PlantIdx" || e.PropertyName == "AFRFile")
                {
                    RefreshChart();
                }
            };
            refPlant.PropertyChanged += onPlantChanged;
            Closed += (s, e) => refPlant.PropertyChanged -= onPlantChanged;
        }

        /// <summary>
        /// Hides the chart when the first plant is invalid or has no graph data. Otherwise it
        /// reloads the chart from the model's GraphParent, with the tabs shown in a single chart.
        /// </summary>
        private void RefreshChart()
        {
            if (!_RefPlant.PlantOneValid || _RefPlant.GData == null)
            {
                CHART_Handler.Visibility = Visibility.Collapsed;
                return;
            }

            CHART_Handler.Visibility = Visibility.Visible;
            _RefPlant.UpdateChartVisibility();
            CHART_Handler.GraphParent = _RefPlant.GraphParent;
            CHART_Handler.Order = ChartsOrder.TabsInOneChart;
            CHART_Handler.LoadChartNoTabs();
            CHART_Handler.ResetAllCharts();
        }

        private void SaveSettings()
        {
            // Writes "file,index", the format LoadPlantFromSettings parses. With no file chosen,
            // the previous setting is kept.
            if (!string.IsNullOrEmpty(_RefPlant.AFRFile))
            {
                SettingsHandler.Instance.SetSettingsData(_SettingsKey,
                    string.Format("{0},{1}", _RefPlant.AFRFile, _RefPlant.PlantIdx));
            }
        }
    }
}
