/*
 * Code-behind for a control that holds twelve axis selectors in a list, ordered Selector_A to
 * Selector_L. Setting IsStatusMode to true changes the header text, shows the non-active-axes
 * checkbox and hides every selector's motion-type combo, while setting it to false changes
 * nothing. Checking the box calls RequestShowNonActiveAxes, and IsShowNonAxisChecked reads the
 * current state.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System;

namespace MotionLib.MultiAxes
{
    /// <summary>
    /// Interaction logic for AxisSelectorsView.xaml
    /// </summary>
    public partial class AxisSelectorsView : UserControl
    {
        public List<AxisSelector> SelectorsList { get; }

        public Visibility SelectorsVisibility { set => SPANEL_Selectors.Visibility = value; }
        /// <summary>
        /// A null IsChecked, the indeterminate state, counts as unchecked.
        /// </summary>
        public bool IsShowNonAxisChecked => this.CHECKB_NonActiveAxes.IsChecked == true;
        public Action RequestShowNonActiveAxes;

        public bool IsStatusMode
        {
            set
            {
                if (value == true)
                {
                    this.LBL_Axes.Content = "Show:";
                    this.CHECKB_NonActiveAxes.Visibility = Visibility.Visible;

                    foreach (AxisSelector S in this.SelectorsList)
                        S.IsShowMotionTypeCombo = false;
                }
            }
        }


        public AxisSelectorsView()
        {
            InitializeComponent();

            SelectorsList = new List<AxisSelector>()
            {
                Selector_A, Selector_B, Selector_C, Selector_D, Selector_E, Selector_F,
                Selector_G, Selector_H, Selector_I, Selector_J, Selector_K, Selector_L
            };
        }

        private void CHECKB_NonActiveAxes_OnChecked(object sender, RoutedEventArgs e)
        {
            // Does nothing when no callback is assigned.
            this.RequestShowNonActiveAxes?.Invoke();
        }
    }
}
