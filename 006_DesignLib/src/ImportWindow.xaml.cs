/*
 * Lets the user tick up to a fixed number of plant responses and returns the ticked plant indexes
 * in Imports, while an embedded chart shows the non-model lines of the same graph data. Checkbox
 * events keep the Import button and the limit in step: reaching the limit disables every unticked
 * box, and any untick enables them all again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Charter;
using QualaTix;
using PCSuiteCommons;

namespace DesignLib
{
    public partial class ImportWindow : StyledWindow
    {
        /// <summary>
        /// Filled only by Import, from the Tag of each ticked box, so it stays empty when the
        /// window is closed any other way.
        /// </summary>
        public List<int> Imports { get; } = new List<int>();
        private readonly int _MaxPlants;
        private readonly List<CheckBox> _Plants = new List<CheckBox>();

        public ImportWindow(bool isDual, int maxPlants, GraphData gd)
        {
            _MaxPlants = maxPlants;

            InitializeComponent();
            TBLOCK_nPlants.Text = Local.Format(Local.UpToPlants, maxPlants, isDual ? "-pairs" : "s");
            BTN_Import.Click += Import;
            BTN_Cancel.Click += (s, e) => Close();
            // Only enabled boxes are ticked, and each tick runs CB_Checked, which may disable the
            // rest partway through the loop; with a limit of 3 and five boxes, the first three get
            // ticked and the last two are skipped.
            BTN_CheckAll.Click += (s, e) =>
            {
                foreach (var cb in _Plants)
                    if (cb.IsEnabled) cb.IsChecked = true;
            };

            foreach (var line in gd.Lines) line.IsVisibleOnGraph = !line.IsModel;
            foreach (var index in gd.IndexesNoModel)
            {
                var cb = new CheckBox
                {
                    Content = isDual ? Local.Format(Local.DualPlant, index) : Local.Format(Local.SinglePlant, index),
                    ToolTip = isDual ? Local.DualPlantToolTip : Local.SinglePlantToolTip,
                    Tag = index,
                    Margin = new Thickness(0, 5, 0, 0)
                };
                cb.Checked += CB_Checked;
                cb.Unchecked += CB_Unchecked;
                _Plants.Add(cb);
            }
            IC_Plants.ItemsSource = _Plants;

            // The graph data is registered under the same key that the chart is then pointed at,
            // and this happens before the chart loads.
            GraphsHandler.Instance.AddOrUpdate("DesignImportDlg", gd);
            CHART_Handler.GraphParent = "DesignImportDlg";
            CHART_Handler.Order = ChartsOrder.LeftRight;
            CHART_Handler.Margin = new Thickness(5);
            CHART_Handler.LoadChartNoTabs();
        }
        private void CB_Checked(object sender, RoutedEventArgs e)
        {
            var num = _Plants.Count(cb => cb.IsChecked == true);
            BTN_Import.IsEnabled = num > 0;
            if (num < _MaxPlants) return;
            foreach (var cb in _Plants) if (cb.IsChecked == false) cb.IsEnabled = false;
        }
        private void CB_Unchecked(object sender, RoutedEventArgs e)
        {
            BTN_Import.IsEnabled = _Plants.Count(cb => cb.IsChecked == true) > 0;
            foreach (var cb in _Plants) cb.IsEnabled = true;
        }
        private void Import(object sender, RoutedEventArgs e)
        {
            foreach (var cb in _Plants) if (cb.IsChecked == true) Imports.Add((int)cb.Tag);
            if (Imports.Count > 0) Close();
        }
    }
}
