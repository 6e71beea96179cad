/*
 * Code-behind for a labels panel that exposes two write-only visibility switches and passes clicks
 * on its two set-target buttons to a caller-supplied callback, along with the button's number.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace MotionLib.PTP
{
    public partial class MoveParamsLabels
    {
        /// <summary>
        /// Receives 1 or 2 depending on which button was clicked; when it is unset, clicks do
        /// nothing.
        /// </summary>
        public Action<int> SetTargetRequested { get; set; }

        public bool IsBorderVisible      { set => BRDR_Rel.Visibility = value     ? Visibility.Visible : Visibility.Hidden; }
        /// <summary>
        /// True collapses the track-mode label so it frees its layout space, whereas the border
        /// switch only hides the border and keeps its space.
        /// </summary>
        public bool IsWithoutTrackMode { set => LBL_TrackMode.Visibility = value ? Visibility.Collapsed : Visibility.Visible; }

        public MoveParamsLabels()
        {
            InitializeComponent();
        }

        private void BTN_SetTarget_1_OnClick(object sender, RoutedEventArgs e) => SetTargetRequested?.Invoke(1);

        private void BTN_SetTarget_2_OnClick(object sender, RoutedEventArgs e) => SetTargetRequested?.Invoke(2);

    }
}
