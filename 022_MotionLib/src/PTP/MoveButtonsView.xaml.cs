/*
 * Turns the move panel's eight buttons into two callbacks. OnAbsolute receives the target number
 * (1 or 2) and a repetitive flag. OnRelative receives a forward flag and a repetitive flag. The
 * view performs no motion itself.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace MotionLib.PTP
{
    /// <summary>
    /// Interaction logic for MoveButtonsView.xaml
    /// </summary>
    public partial class MoveButtonsView : UserControl
    {
        #region Props
        public Action<int, bool> OnAbsolute { get; set; }
        public Action<bool, bool> OnRelative { get; set; }
        /// <summary>
        /// Write-only. False hides the line but keeps its layout space.
        /// </summary>
        public bool IsBorderVisible
        {
            set { BRDR_Line.Visibility = value ? Visibility.Visible : Visibility.Hidden; }
        }
        #endregion
        #region Constructor
        public MoveButtonsView()
        {
            InitializeComponent();
            BTN_Go_1.Click += (object sender, RoutedEventArgs args) => { OnAbsolute?.Invoke(1, false); };
            BTN_Go_2.Click += (object sender, RoutedEventArgs args) => { OnAbsolute?.Invoke(2, false); };

            BTN_Go_1_Rep.Click += (object sender, RoutedEventArgs args) => { OnAbsolute?.Invoke(1, true); };
            BTN_Go_2_Rep.Click += (object sender, RoutedEventArgs args) => { OnAbsolute?.Invoke(2, true); };

            // These buttons pass only the direction; the distance and its sign are decided by
            // whoever handles OnRelative.
            BTN_Fwd.Click += (object sender, RoutedEventArgs args) => { OnRelative?.Invoke(true, false); };
            BTN_Back.Click += (object sender, RoutedEventArgs args) => { OnRelative?.Invoke(false, false); };


            BTN_FwdRep.Click += (object sender, RoutedEventArgs args) => { OnRelative?.Invoke(true, true); };
            BTN_BackRep.Click += (object sender, RoutedEventArgs args) => { OnRelative?.Invoke(false, true); };
        }
        #endregion

    }
}
