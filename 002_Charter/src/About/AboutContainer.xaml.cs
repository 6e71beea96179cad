/*
 * Groups three child panels and forwards refresh calls and the graph key to each of them, so all
 * the panels read the same graph.
 */
using System.Windows.Controls;

namespace Charter.About
{
    /// <summary>
    /// Interaction logic for AboutContainer.xaml
    /// </summary>
    public partial class AboutContainer : UserControl
    {
        public AboutContainer()
        {
            InitializeComponent();
        }

        public void RefreshData()
        {
            CTRL_General.RefreshData();
            CTRL_Freq.RefreshData();
            CTRL_RecData.RefreshData();
        }

        string _GraphParent = null;
        public string GraphParent
        {
            get { return _GraphParent; }
            // Each assignment is copied to all three children, which is how they learn which graph
            // to read.
            set 
            {
                _GraphParent = value;
                CTRL_General.GraphParent = value;
                CTRL_Freq.GraphParent = value;
                CTRL_RecData.GraphParent = value;
            }
        }
    }
}
