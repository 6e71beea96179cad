/*
 * Code-behind for a user control that gathers twelve axis motion panels into one list. It passes
 * target-set requests from the targets control on to its own callback, and keeps horizontal
 * scrolling in step with outside listeners. Scroll changes are reported through
 * OnHorizontalScroll, while SetHorizontalScroll applies an outside offset unless the control is
 * reporting its own scroll at that moment.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System;

namespace MotionLib.MultiAxes
{
    /// <summary>
    /// Interaction logic for AxisMotionsView.xaml
    /// </summary>
    public partial class AxisMotionsView : UserControl
    {
        public Action<int> TargetSetRequested { get; set; }
        public Action<double> OnHorizontalScroll { get; set; }

        /// <summary>
        /// True only while a scroll change is being reported, so an offset pushed back during that
        /// report is ignored instead of scrolling again in a loop.
        /// </summary>
        private bool _Setting;

        public List<AxisMotions> MotionsList { get; }

        public Visibility MotionsVisibility { set => SPANEL_Motions.Visibility = value; }
        public Visibility PTP_LabelsVisibility { set => CTRL_Targets.Visibility = value; }


        public AxisMotionsView()
        {
            InitializeComponent();

            // Index order follows the panel names, so index 0 is Motions_A and index 11 is
            // Motions_L.
            MotionsList = new List<AxisMotions>() {
                Motions_A, Motions_B, Motions_C, Motions_D, Motions_E, Motions_F,
                Motions_G, Motions_H, Motions_I, Motions_J, Motions_K, Motions_L
            };

            CTRL_Targets.SetTargetRequested += (int target) =>
            {
                this.TargetSetRequested?.Invoke(target);
            };

            this.SV_Motions.ScrollChanged += SV_Motions_ScrollChanged;
        }


        public void SetHorizontalScroll(double offset)
        {
            if (!_Setting)
                this.SV_Motions.ScrollToHorizontalOffset(offset);
        }
        private void SV_Motions_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            this._Setting = true;
            this.OnHorizontalScroll?.Invoke(this.SV_Motions.HorizontalOffset);
            this._Setting = false;
        }
    }
}
