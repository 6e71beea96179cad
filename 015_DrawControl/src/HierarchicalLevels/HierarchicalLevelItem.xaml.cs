/*
 * One breadcrumb entry: a button showing a hierarchical item's name, followed by an arrow unless
 * it is the last entry. Clicking the button passes that item to the Clicked callback.
 */
using DrawControl.Blocks.StateMachine;
using DrawControl.Blocks.Subsystem;
using DrawControl.Interfaces;
using DrawControl.Views.Diagrams;
using PCSuiteCommons;
using System;
using System.Windows.Controls;

namespace DrawControl.HierarchicalLevels
{
    /// <summary>
    /// Interaction logic for HierarchicalLevelItem.xaml
    /// </summary>
    public partial class HierarchicalLevelItem : StyledUserControl
    {
        public Action<IHierarchical> Clicked { get; set; }
        public IHierarchical HItem { get; private set; }

        public HierarchicalLevelItem(IHierarchical hItem, bool isLastOne)
        {
            InitializeComponent();
            HItem = hItem;
            BTN_Subsystem.Content = HItem.SData.Name;
            // Collapsed rather than Hidden, so the last entry leaves no space for the arrow.
            TB_Arrow.Visibility = isLastOne ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }

        //events
        private void BTN_Subsystem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Clicked?.Invoke(HItem);
        }
    }
}
