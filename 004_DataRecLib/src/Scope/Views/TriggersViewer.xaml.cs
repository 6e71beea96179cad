/*
 * Loads the trigger panel's markup and fills the suggestion boxes: the main signal group, and the
 * additional groups with "None" first.
 */
using System.Linq;
using DataRecLib.Models;

namespace DataRecLib.Scope.Views
{
    public partial class TriggersV : PCSuiteCommons.StyledUserControl
    {
        public TriggersV()
        {
            InitializeComponent();
            CBOX_Main.ItemsSource = SuggestVectorsModel.MainItems;
            CBOX_More_1.ItemsSource = CBOX_More_2.ItemsSource = CBOX_More_3.ItemsSource =
                SuggestVectorsModel.MoreItems.Prepend(SuggestVectorsModel.None).ToList();
        }
    }
}
