/*
 * Shows a read-only table of damping factors with their matching cycle and peak values, adding one
 * text line per entry to each of three panels. The window restores its saved position when it
 * loads and saves it when it closes, under a fixed key.
 */
using System.Windows;
using System.Windows.Controls;
using GeneralServices;

namespace TuningLib.TrajectoryShaping
{
    public partial class SuggestDampingWindow
    {
        private const string _WindowStr = "InputShapingSuggestWindow";

        public SuggestDampingWindow()
        {
            InitializeComponent();
            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, _WindowStr);
            Closing += (s, e) => WindowPositionHelper.SaveWindowPosition(this, _WindowStr);
            
            // These are parallel arrays of 30 entries each, where index i of every array forms one
            // table row. The loop is bounded by dampingFactors, so the other arrays must be no
            // shorter.
            double[] dampingFactors = new double[] { 0.01, 0.02, 0.03, 0.04, 0.05, 0.06, 0.07, 0.08, 0.09, 0.10, 0.11, 0.12, 0.13, 0.14, 0.15, 0.16, 0.17, 0.18, 0.19, 0.20, 0.21, 0.22, 0.23, 0.24, 0.25, 0.26, 0.27, 0.28, 0.29, 0.30 };
            double[] cycles = new double[] { 48, 24, 16, 12, 10, 8, 7, 6, 5, 5, 4, 4, 4, 3, 3, 3, 3, 3, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };
            double[] peaks = new double[] { 0.9391, 0.88187, 0.82808, 0.77748, 0.72987, 0.68506, 0.64284, 0.60307, 0.56565, 0.53078, 0.49767, 0.46727, 0.43852, 0.41077, 0.38499, 0.36036, 0.33789, 0.31702, 0.29661, 0.27684, 0.25951, 0.24282, 0.22621, 0.21136, 0.19768, 0.18435, 0.17159, 0.15975, 0.14896, 0.13874 };

            var margin = new Thickness(0,5,0,0);
            for (int i = 0; i < dampingFactors.Length; i++)
            {
                // Damping and peak values use two decimals and cycles use one, so a cycles value
                // of 5 shows as 5.0 and a peak of 0.9391 shows as 0.94.
                SP_Damping.Children.Add(new TextBlock{ Text = dampingFactors[i].ToString("F2"), Margin = margin, HorizontalAlignment = HorizontalAlignment.Center});
                SP_Cycle.Children.Add(new TextBlock { Text = cycles[i].ToString("F1"), Margin = margin, HorizontalAlignment = HorizontalAlignment.Center});
                SP_Peak.Children.Add(new TextBlock { Text = peaks[i].ToString("F2"), Margin = margin, HorizontalAlignment = HorizontalAlignment.Center});
            }
        }
    }
}
