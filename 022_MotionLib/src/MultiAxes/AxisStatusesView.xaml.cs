/*
 * Lays out twelve axis labels and status controls (A to L) in a scrolling grid, with a notice
 * shown instead when status refreshing is disabled. Scrolling SV_Main moves SC_Left vertically and
 * SC_Top horizontally, and the horizontal offset is reported through OnHorizontalScroll.
 * SetHorizontalScroll lets another view push an offset back in, with _Setting blocking the echo.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PCSuiteControls;

namespace MotionLib.MultiAxes
{
    /// <summary>
    /// Interaction logic for AxisStatusesView.xaml
    /// </summary>
    public partial class AxisStatusesView : UserControl
    {
        /// <summary>
        /// Called with SV_Main's new horizontal offset each time it scrolls horizontally.
        /// </summary>
        public Action<double> OnHorizontalScroll { get; set; }

        /// <summary>
        /// Both lists are fixed in order A to L, so the same index in each refers to the same axis.
        /// </summary>
        public List<AxisLabel> LabelsList { get; }
        public List<AxisStatuses> StatusesList { get; }

        public Visibility LabelsVisibility { set => SPANEL_AxisLabels.Visibility = value; }
        public Visibility StatusesVisibility { set => SPANEL_Statuses.Visibility = value; }
        public Visibility NoStatusesLabelVisibility { set => LBL_NoStatuses.Visibility = value; }

        public TextBlock UserProgStatus => TBLOCK_UPRunning;
        public TextBlock BadFPGAStatus => TBLOCK_BadFPGA;

        /// <summary>
        /// True only while OnHorizontalScroll runs. An offset pushed back by a listener during that
        /// call is ignored, so the scroll does not loop.
        /// </summary>
        private bool _Setting;

        public AxisStatusesView()
        {
            InitializeComponent();

            LabelsList = new List<AxisLabel> { Label_A, Label_B, Label_C, Label_D, Label_E, Label_F, Label_G, Label_H, Label_I, Label_J, Label_K, Label_L };
            StatusesList = new List<AxisStatuses> { Statuses_A, Statuses_B, Statuses_C, Statuses_D, Statuses_E, Statuses_F, Statuses_G, Statuses_H, Statuses_I, Statuses_J, Statuses_K, Statuses_L };

            TBLOCK_BadFPGA.Visibility = Visibility.Hidden;
            TBLOCK_UPRunning.Visibility = Visibility.Hidden;

            // Only Statuses_A's event is watched, and its state decides notice versus grid for the
            // whole view. The change is run on the control's dispatcher before visibility is
            // touched.
            Statuses_A.StatusesEnabledChangd += isEnabled => Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                CTRLS_Notice.Visibility = isEnabled ? Visibility.Collapsed : Visibility.Visible;
                GRID_Statuses.Visibility = isEnabled ? Visibility.Visible : Visibility.Collapsed;
            }));
        }

        public void SetHorizontalScroll(double offset)
        {
            if (!_Setting)
            {
                SV_Main.ScrollToHorizontalOffset(offset);
            }
        }

        private void SV_Main_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Keeps the left column in line with the main area vertically.
            if (e.VerticalChange != 0)
            {
                SC_Left.ScrollToVerticalOffset(e.VerticalOffset);
            }

            if (e.HorizontalChange != 0)
            {
                // Keeps the top header in line with the main area horizontally.
                SC_Top.ScrollToHorizontalOffset(e.HorizontalOffset);

                _Setting = true;
                OnHorizontalScroll?.Invoke(SV_Main.HorizontalOffset);
                _Setting = false;
            }
        }
    }
}
