/*
 * Fills the gain-margin, phase-margin and closed-loop bandwidth fields from one PerformanceValues,
 * and falls back to red N/A when there is no data or the phase margin is negative.
 */
using System.Windows;
using QualaTix;
using PCSuiteCommons;

namespace DesignLib.Views
{
    public partial class StatsView : StyledUserControl
    {
        public StatsView()
        {
            InitializeComponent();
        }

        public void Clear()
        {
            GM_Neg.Clear(); GM_Pos.Clear();
            TBLOCK_PhaseMargin.Text = TBLOCK_CloseLoop.Text = "";
        }

        public void SetPerformanceDataByMethod(PerformanceValues perf, bool show_3dB)
        {
            CANVAS_3dB.Visibility = show_3dB ? Visibility.Visible: Visibility.Hidden;
            TBLOCK_PhaseMargin.Text = (perf == null || double.IsInfinity(perf.PM) ? Local.NA : perf.PM.ToString("F2"));

            // A negative phase margin keeps the number written on the line above but turns it red,
            // so -12.5 shows as "-12.50". NaN is passed so that both gain-margin controls take
            // their N/A branch.
            if (perf == null || perf.PM < 0)
            {
                GM_Neg.SetGM(double.NaN, double.NaN);
                GM_Pos.SetGM(double.NaN, double.NaN);
                TBLOCK_PhaseMargin.Foreground = Commons.CLR_RedDark;
                TBLOCK_CloseLoop.Text = Local.NA;
                TBLOCK_CloseLoop.Foreground = Commons.CLR_RedDark;
                return;
            }
            GM_Neg.SetGM(perf.GM_neg, perf.Freq_at_GMN);
            GM_Pos.SetGM(perf.GM_pos, perf.Freq_at_GMP);
            TBLOCK_PhaseMargin.Foreground = Commons.CLR_Blue;
            // The bandwidth uses one decimal, where the other fields use two: 123.456 shows as
            // "123.5".
            TBLOCK_CloseLoop.Text = perf.dB3Freq.ToString("F1");
            TBLOCK_CloseLoop.Foreground = Commons.CLR_Blue;
        }
    }
}
