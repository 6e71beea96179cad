/*
 * The list-manager view: the items of the ListManagerModel set as its DataContext, with Add,
 * Remove (the selected items) and Remove All buttons; removing asks for confirmation.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PCSuiteCommons;
using QualaTix;

namespace PCSuiteControls.ListManager;

public partial class MultiSelectListView : StyledUserControl
{
    public MultiSelectListView()
    {
        InitializeComponent();
        BTN_RemoveAll.Content = Local.MultiSelectListView_RemoveAll;
    }

    private ListManagerModel Model => DataContext as ListManagerModel;

    private void LVIEW_List_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (Model != null)
            Model.ListSelectedItems = LVIEW_List.SelectedItems.Cast<object>().ToList();
    }

    private void BTN_Add_OnClick(object sender, RoutedEventArgs e)
    {
        if (Model == null) return;
        if (Model.IsFull)
            ModalDialogHandler.Instance.Show(Local.ListManager_Title, Local.ListManager_MaxItemsLimitReached);
        else
            Model.AddItem();
    }

    private void BTN_Remove_OnClick(object sender, RoutedEventArgs e)
    {
        if (Model == null || Model.ListSelectedItems.Count == 0) return;
        if (ModalDialogHandler.Instance.Show(Local.ListManager_Title, Local.ListManager_RemoveConfirmation, EDialogTheme.Question, Local.Yes, Local.No))
            Model.RemoveItems(Model.ListSelectedItems);
    }

    private void BTN_RemoveAll_OnClick(object sender, RoutedEventArgs e)
    {
        if (Model == null || Model.ListItems.Count == 0) return;
        if (ModalDialogHandler.Instance.Show(Local.ListManager_Title, Local.ListManager_RemoveAllConfirmation, EDialogTheme.Question, Local.Yes, Local.No))
            Model.RemoveAll();
    }
}
