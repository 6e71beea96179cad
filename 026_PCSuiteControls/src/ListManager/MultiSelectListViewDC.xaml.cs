/*
 * A list view with extended multi-selection that copies its selection into the ListManagerModel
 * set as its DataContext on every change.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PCSuiteCommons;

namespace PCSuiteControls.ListManager;

public partial class MultiSelectListViewDC : StyledUserControl {
    public MultiSelectListViewDC() {
        this.InitializeComponent();
    }
    /// <summary>
    /// Write-only; assigning any value removes the margin.
    /// </summary>
    public bool NoMargin { set => this.DP_Main.Margin = new Thickness(0); }

    private void LVIEW_List_OnSelectionChanged(object sender, SelectionChangedEventArgs e) {
        ListManagerModel model = (ListManagerModel)this.DataContext;
        if (model == null) {
            return;
        }

        // A new list snapshot is created on each change, so the model never sees the live
        // SelectedItems collection.
        model.ListSelectedItems = this.LVIEW_List.SelectedItems.Cast<object>().ToList();
    }
}
