using System.Collections.Generic;
using System.Windows;
using DataRecLib.Models;

namespace DataRecLib.Views
{
    /// <summary>
    /// Sets up to three triggers and how they combine. A logical connection of 1 is AND, 0 is OR.
    /// </summary>
    public partial class AdvancedTriggersV : Window
    {
        public AdvancedTriggersV(AdvancedTriggersM advancedTriggersM)
        {
            InitializeComponent();
            CBOX_NumOfTriggers.ItemsSource = new List<int> { 1, 2, 3 };
            CBOX_T1T2.ItemsSource = new List<string> { "OR", "AND" };
            CBOX_T2T3.ItemsSource = new List<string> { "OR", "AND" };
            TV_Trigger1.DataContext = advancedTriggersM.Triggers[0];
            TV_Trigger2.DataContext = advancedTriggersM.Triggers[1];
            TV_Trigger3.DataContext = advancedTriggersM.Triggers[2];
        }
    }
}
