/*
 * Hosts the analysis panels in a combo box and shows the selected one in CC_Main. The panel list
 * is fixed at construction, and each panel's Reload is forwarded to this control's Reload. The
 * chosen index is saved to settings and restored from them. Before a panel is shown, or when this
 * control loads, it receives the current GraphParent and refreshes its graph data.
 */
using GeneralServices;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Charter.Analysis
{
    public class AnalysisComboItem
    {
        public IAnalysis Ctrl { get; }
        public string Name { get; }

        public AnalysisComboItem(IAnalysis ctrl, string name)
        {
            Ctrl = ctrl;
            Name = name;
        }

        /// <summary>
        /// The combo box shows each item's ToString result, so this name is the text users see.
        /// </summary>
        public override string ToString() => Name;
    }

    /// <summary>
    /// Interaction logic for Analysis_Main.xaml
    /// </summary>
    public partial class Analysis_Main : UserControl
    {
        readonly List<AnalysisComboItem> _Analysis = null;
        const string LastType = "Analysis_LastType";

        public Action Reload { get; set; }
        public string GraphParent { get; set; }

        /// <summary>
        /// Indexes the list by the combo position, which works because the list itself is the
        /// ItemsSource.
        /// </summary>
        private IAnalysis SelectedItem => _Analysis[CBOX_AnalysisType.SelectedIndex].Ctrl;

        public Analysis_Main()
        {
            InitializeComponent();

            _Analysis = new List<AnalysisComboItem>
            {
                new AnalysisComboItem(new Analysis_2VectorsMath(), "Math operations"),
                new AnalysisComboItem(new Analysis_BitManipulation(), "Bit manipulation"),
                new AnalysisComboItem(new Analysis_ConditionalOperations(), "Conditional operations"),
                new AnalysisComboItem(new Analysis_Calculus(), "Calculus"),
                new AnalysisComboItem(new Analysis_Frequency(), "Frequency"),
                new AnalysisComboItem(new Analysis_Performance(), "Performance"),
            };

            foreach (var item in _Analysis)
                item.Ctrl.Reload += () => Reload?.Invoke();

            CBOX_AnalysisType.ItemsSource = _Analysis;
            CBOX_AnalysisType.SelectedIndex = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(LastType, 0);

            // GraphParent is assigned after construction, so loading refreshes the shown panel
            // with the current value.
            Loaded += (s, e) => Refresh();
        }

        private void CBOX_AnalysisType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Refresh();
            CC_Main.Content = SelectedItem;

            SettingsHandler.Instance.SetSettingsData(LastType, CBOX_AnalysisType.SelectedIndex.ToString());
        }

        void Refresh()
        {
            var ctrl = SelectedItem;
            // This is set first because the panel reads its GraphParent while refreshing.
            ctrl.GraphParent = GraphParent;
            ctrl.RefreshGraphData();
        }
    }
}
