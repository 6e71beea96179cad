/*
 * Collects the twelve axis status controls from the markup into one list. The first control's
 * enabled state decides whether the notice or the status panel is shown.
 */
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace ToolsLib.Machine
{
    /// <summary>
    /// Interaction logic for AxesStatuses.xaml
    /// </summary>
    public partial class AxesStatuses : UserControl
    {
        public List<AxisStatus> Statuses { get; }
         
        public AxesStatuses()
        {
            this.InitializeComponent();
            
            Statuses = new List<AxisStatus>() { AS_A, AS_B, AS_C, AS_D, AS_E, AS_F, AS_G, AS_H, AS_I, AS_J, AS_K, AS_L };

            // Only AS_A's event drives the toggle. The change is marshalled through the Dispatcher
            // before touching the elements, and exactly one of the two elements is visible
            // afterwards.
            AS_A.StatusesEnabledChangd += isEnabled =>
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    CTRLS_Notice.Visibility = isEnabled ? Visibility.Collapsed : Visibility.Visible;
                    SP_Statuses.Visibility = isEnabled ? Visibility.Visible : Visibility.Collapsed;
                }));
            };
        }
    }
}
