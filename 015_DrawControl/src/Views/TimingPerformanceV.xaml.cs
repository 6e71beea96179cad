/*
 * Shows CPU load and scheme execution time from a TimingPerformanceM model that the view creates,
 * owns and binds as its DataContext. The tooltips for interrupt CPU load and scheme execution time
 * are rebuilt each time they open, so they show the history recorded at that moment rather than a
 * snapshot taken at construction.
 */
using Charter.LiveChart;
using DrawControl.Models;
using QualaTix;
using PCSuiteCommons;
using System.Windows;
using System.Windows.Controls;

namespace DrawControl.Views
{
    /// <summary>
    /// Interaction logic for TimingPerformanceV.xaml
    /// </summary>
    public partial class TimingPerformanceV : StyledUserControl
    {
        public readonly TimingPerformanceM TimingPerM = new TimingPerformanceM();

        public TimingPerformanceV()
        {
            InitializeComponent();

            DataContext = TimingPerM; //Bind

            TBLOCK_IntCPULoad.ToolTipOpening += TBLOCK_IntCPULoad_ToolTipOpening;
            TBLOCK_SchemeExecTime.ToolTipOpening += TBLOCK_SchemeExecTime_ToolTipOpening;
        }

        private void TBLOCK_IntCPULoad_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            // The tooltip title comes from a static text, and the statistics come from this
            // instance's history.
            TBLOCK_IntCPULoad.ToolTip = StatsTooltip.GetTooltip(
                TimingPerformanceM.IntCPULoadTooltip, TimingPerM.IntCPULoadHistoryData, true);
        }

        private void TBLOCK_SchemeExecTime_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            // When no run times are recorded yet, the plain text is shown instead of a statistics
            // tooltip.
            TBLOCK_SchemeExecTime.ToolTip = TimingPerM.SchemeExecTimeHistoryData.IsEmpty() ?
                TimingPerM.SchemeExecTimeTooltip
                : StatsTooltip.GetTooltip(TimingPerM.SchemeExecTimeTooltip, TimingPerM.SchemeExecTimeHistoryData, true);
        }
    }
}
