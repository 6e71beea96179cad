/*
 * Breadcrumb bar showing the path from the root diagram to the current one, plus the current
 * diagram's zoom factor. Refresh rebuilds every entry from DiagramsTree. Clicking an entry makes
 * that item current and rebuilds the bar.
 */
using DrawControl.Blocks;
using DrawControl.Interfaces;
using PCSuiteCommons;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DrawControl.HierarchicalLevels
{
    /// <summary>
    /// Interaction logic for HierarchicalLevel.xaml
    /// </summary>
    public partial class HierarchicalLevel : StyledUserControl
    {
        /// <summary>
        /// Until this is set, Refresh does nothing.
        /// </summary>
        public DiagramsTree DiagramsTree { get; set; }

        // Diagrams whose zoom changes already update the zoom text.
        private readonly HashSet<object> _zoomSubscribed = new HashSet<object>();

        public HierarchicalLevel()
        {
            InitializeComponent();
        }
        public void OnLevelClicked(IHierarchical hItem)
        {
            // The current item changes first, so the rebuilt path ends at the clicked item.
            DiagramsTree.SetCurrentHItem(hItem);
            Refresh();
        }

        public void Refresh()
        {
            if (DiagramsTree == null)
                return;

            List<IHierarchical> road = DiagramsTree.GetRoadFromRoot();
            // The old entries are dropped and the whole path is recreated on every refresh.
            SP_Road.Children.Clear();
            //create road components
            for (int i = 0; i < road.Count; i++)
            {
                // Only the final entry, the current diagram, shows no trailing arrow.
                bool isLastOne = (i == (road.Count - 1));
                HierarchicalLevelItem hi = new HierarchicalLevelItem(road[i], isLastOne);
                hi.Clicked += OnLevelClicked;
                SP_Road.Children.Add(hi);
            }

            //zoom factor
            //set it to first time
            TBLOCK_ZoomFactor.Text = DiagramsTree.CurrentHItem.DiagramV.ZoomFactor.ToString();
            //now update when zoom is changing every time
            if (_zoomSubscribed.Add(DiagramsTree.CurrentHItem.DiagramV))
            DiagramsTree.CurrentHItem.DiagramV.ZoomFactorChanged += (s, e) =>
            {
                // The handler shows the zoom cut down to a whole number, so 125.7 shows as 125.
                TBLOCK_ZoomFactor.Text = ((int)DiagramsTree.CurrentHItem.DiagramV.ZoomFactor).ToString();
            };
        }
    }
}
