using System.Windows.Controls;

namespace TesterLib.Views
{
    /// <summary>
    /// The tests list and the settings of the selected test of an identification sequence, and the identification progress.
    /// </summary>
    public partial class IdentView : UserControl
    {
        public IdentView()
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

        /// <summary>Progress of a sinusoid identification, fed by the runner.</summary>
        public IdentificationLib.BasicIdent.IdentStatusesViewModel StatusesVM { get; } = new IdentificationLib.BasicIdent.IdentStatusesViewModel();
    }
}
