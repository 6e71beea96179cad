using System.Windows.Controls;

namespace TesterLib.Views
{
    /// <summary>
    /// The tests list and the settings of the selected test of a PTP settling sequence.
    /// </summary>
    public partial class PtpMotionView : UserControl
    {
        public PtpMotionView()
        {
            InitializeComponent();
            DataContextChanged += (s, e) => Bind();
        }

        /// <summary>The settings grid shows the test selected in the list.</summary>
        private void Bind()
        {
            if (DataContext is TestsSetup ts)
            {
                GRID_Test.DataContext = ts.ListManagerM.ListSelectedItem;
                ts.ListManagerM.SelectedItemChanged -= OnSelected;
                ts.ListManagerM.SelectedItemChanged += OnSelected;
            }
        }

        private void OnSelected(object item) => GRID_Test.DataContext = item;
    }
}
