/*
 * Builds a two-level checkbox tree under an "All Tests" root from lists of items, where each
 * list's first item is a group and the rest are its tests. Each TreeViewItem's header string is
 * both the checkbox's DataContext and the key in a name lookup, and its Tag holds the item's
 * enabled flag. A disabled test is held checked: clicking it sets it back to checked, and a group
 * counts it as checked. Clicks update the descendants, then recompute the direct parent's checked
 * or indeterminate state. Index-based methods address items in creation order and reach checkboxes
 * by searching the visual tree through the Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace PCSuiteControls
{
    /// <summary>
    ///     Interaction logic for CheckboxTreeView.xaml
    /// </summary>
    public partial class CheckboxTreeViewControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Items in creation order, without the root; this is the index space used by IsItemChecked
        /// and the color methods. It is created in SetData, so SetData must run before those
        /// methods.
        /// </summary>
        List<TreeViewItem> m_TreeViewItemsList;
        /// <summary>
        /// Maps header text to its item, including "All Tests"; the checkbox click handlers find
        /// their item here through the checkbox's DataContext.
        /// </summary>
        Dictionary<string, TreeViewItem> m_ItemNameToTreeViewItem;

        #endregion
        
        #region Constructor

        public CheckboxTreeViewControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Functions

        private TreeViewItem CreateNewItem(ref TreeViewItem parent, CheckboxTreeViewItem item)
        {
            if (m_ItemNameToTreeViewItem == null || m_TreeViewItemsList == null)
                return null;
            
            TreeViewItem treeViewItem = new TreeViewItem();
            treeViewItem.Header = item.Text;
            treeViewItem.IsExpanded = true;
            // True means the test can be unchecked; false marks a disabled test that stays
            // checked.
            treeViewItem.Tag = item.IsEnabled;
            treeViewItem.Foreground = item.ForegroundColor;


            // The item is added to the tree before its header may change below, so the displayed
            // header and the lookup key always match.
            if (parent != null)
                parent.Items.Add(treeViewItem);
            // A repeated name gets leading spaces, one per existing copy, until its key is
            // unique.
            while (m_ItemNameToTreeViewItem.ContainsKey((string)treeViewItem.Header))
            {
                treeViewItem.Header = " " + treeViewItem.Header?.ToString();

            }
            m_ItemNameToTreeViewItem.Add((string)treeViewItem.Header, treeViewItem);
            m_TreeViewItemsList.Add(treeViewItem);
            return treeViewItem;
        }

        public void SetData(List<List<CheckboxTreeViewItem>> listItems)
        {
            m_TreeViewItemsList = new List<TreeViewItem>();
            m_ItemNameToTreeViewItem = new Dictionary<string, TreeViewItem>();
            TreeViewItem rootAll = new TreeViewItem();
            rootAll.Header = "All Tests";
            rootAll.IsExpanded = true;
            treeView1.Items.Add(rootAll);
            // The root is only in the name map, not in m_TreeViewItemsList, so index 0 is the
            // first group.
            m_ItemNameToTreeViewItem.Add((string)rootAll.Header, rootAll);

            // For example [[A, B, C], [D]] builds All Tests > A > {B, C} and All Tests > D, with
            // indexes A=0, B=1, C=2, D=3. Null lists and null items are skipped.
            foreach (List<CheckboxTreeViewItem> list in listItems)
            {
                if (list != null)
                {
                    bool isFirst = true;
                    TreeViewItem treeViewItem = null;
                    foreach (CheckboxTreeViewItem item in list)
                    {
                        if (item != null)
                        {
                            if (isFirst)
                            {
                                isFirst = false;
                                // The first non-null item becomes the group node, and the later
                                // items are added under it.
                                treeViewItem = CreateNewItem(ref rootAll, item);
                            }
                            else
                            {
                                CreateNewItem(ref treeViewItem, item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A group (i.e. tests that have sub-tests) was clicked
        /// </summary>
        /// <param name="checkBox"></param>
        /// <param name="item"></param>
        private void OnGroupCheckBoxClicked(CheckBox checkBox, TreeViewItem item)
        {
            // Collects every descendant checkbox whose state is not indeterminate, at any depth,
            // not only direct children.
            var checkBoxList = GetSelectedCheckBoxes(item.Items);
            bool isChecked = checkBox.IsChecked == true;

            int numChecked = 0, numUnChecked = 0;

            foreach (CheckBox child in checkBoxList)
            {
                // First thing, check if child checkbox is not disabled. e.g., its checkbox/test can't be enabled (unchecked).
                if (m_ItemNameToTreeViewItem.ContainsKey((string)child.DataContext))
                {
                    // A disabled child is never changed and always counts as checked.
                    if (child.Tag != null && !((bool)child.Tag)) // Disabled
                    {
                        numChecked++;
                    }
                    else  // Enabled
                    {
                        if (isChecked) // if group is check, check all childs...
                        {
                            numChecked++;
                        }
                        else
                        {
                            numUnChecked++;
                        }
                        child.IsChecked = isChecked;
                    }

                }
            }

            // For example, unchecking a group with one disabled and two enabled tests gives 1
            // checked and 2 unchecked, so the group shows indeterminate. With no counted children
            // the group also becomes indeterminate.
            if (numChecked > 0 && numUnChecked == 0)
            {
                checkBox.IsChecked = true;
            }
            else if (numChecked == 0 && numUnChecked > 0)
            {
                checkBox.IsChecked = false;
            }
            else
            {
                checkBox.IsChecked = null;
            }
        }

        /// <summary>
        /// A checkbox (under a group) was clicked
        /// </summary>
        /// <param name="checkBox"></param>
        /// <param name="item"></param>
        private void OnChildCheckBoxClicked(CheckBox checkBox, TreeViewItem item)
        {
            // Turns an indeterminate value into unchecked.
            if (!checkBox.IsChecked.HasValue)
                checkBox.IsChecked = false;
        }

        private void HandleParenOnClicked(CheckBox checkBox, TreeViewItem item)
        {
            // Reads the clicked item's siblings, the item itself and all their descendants under
            // the direct parent.
            var checkBoxList = GetSelectedCheckBoxes(((TreeViewItem)item.Parent).Items);
            bool isAnyChecked = true;
            bool isAnyUnChecked = false;
            
            foreach (CheckBox child in checkBoxList)
            {
                var childIsChecked = child.IsChecked == true;
                // After the loop, isAnyChecked is true only if every collected box is checked, and
                // isAnyUnChecked is true if at least one is checked. An empty list therefore
                // leaves the parent checked.
                isAnyChecked &= childIsChecked;
                isAnyUnChecked |= childIsChecked;
            }

            // Only the direct parent is updated; the levels above it are not recomputed here.
            var control = GetChildControl((TreeViewItem)item.Parent, "chk");

            if (control != null)
            {
                if (isAnyChecked)
                    ((CheckBox)control).IsChecked = true;
                else if (isAnyUnChecked == false)
                    ((CheckBox)control).IsChecked = false;
                else
                    ((CheckBox)control).IsChecked = null;
            }
        }

        /// <summary>
        /// Checkbox was clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCheckBoxClicked(object sender, RoutedEventArgs e)
        {
            if(!(sender is CheckBox checkbox) ||
                !m_ItemNameToTreeViewItem.ContainsKey((string)checkbox.DataContext))
            {
                return;
            }

            // The checkbox's DataContext is the header string from the header template, which is
            // why it works as the lookup key.
            TreeViewItem item = m_ItemNameToTreeViewItem[(string)checkbox.DataContext];
            if (item == null)
                return;
            // Items that have children are handled as groups; a leaf is then routed by its enabled
            // flag in Tag.
            if (item.HasItems)
            {
                OnGroupCheckBoxClicked(checkbox, item);
            }
            else if ((bool)item.Tag)
            {
                OnChildCheckBoxClicked(checkbox, item);
            }
            else//disabled
            {
                checkbox.IsChecked = true;
            }
            // The root's parent is the TreeView, not a TreeViewItem, so clicking "All Tests"
            // updates no parent.
            if (item.Parent != null 
                && item.Parent.GetType() == typeof(TreeViewItem))
            {
                // if last test we need to mark parent checkbox status
                HandleParenOnClicked(checkbox, item);
            }
        }

        private List<CheckBox> GetSelectedCheckBoxes(ItemCollection items)
        {
            if (items == null)
                return null;
            List<CheckBox> checkBoxList = new List<CheckBox>();
            foreach (TreeViewItem item in items)
            {
                var control = GetChildControl(item, "chk");

                if (control != null)
                {
                    CheckBox childCheckBox = ((CheckBox)control);

                    // Indeterminate checkboxes are left out, so a nested group that shows
                    // indeterminate does not count in its parent's totals.
                    if (childCheckBox.IsChecked != null)
                        checkBoxList.Add(childCheckBox);
                }
                var childList = GetSelectedCheckBoxes(item.Items);
                checkBoxList = checkBoxList.Concat(childList).ToList();
            }
            return checkBoxList;
        }
        /// <summary>
        /// Find a UI control in UI tree by it's name
        /// </summary>
        /// <param name="parentObject"></param>
        /// <param name="childName"></param>
        /// <returns></returns>
        private UIElement GetChildControl(DependencyObject parentObject, string childName)
        {
            int totalChild;
            UIElement element = null;
            if (parentObject != null)
            {
                totalChild = 0;
                parentObject.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { totalChild = VisualTreeHelper.GetChildrenCount(parentObject); }));
                for (int i = 0; i < totalChild; i++)
                {
                    DependencyObject child = null;

                    parentObject.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                        child = VisualTreeHelper.GetChild(parentObject, i);
                        if (child is FrameworkElement fe && fe.Name == childName)
                        {
                            element = child as UIElement;
                        }
                        else
                        {
                            // The recursion runs inside the Invoke callback, and a match deeper in
                            // the tree stops the loop through the check below.
                            element = GetChildControl(child, childName);
                        }
                    }));
                    if (element != null)
                        break;

                }
            }
            return element;
        }

        public bool IsItemChecked(int index)
        {
            if (index < 0 || index >= m_TreeViewItemsList.Count)
                return false;
            var item = m_TreeViewItemsList[index];
            var element = GetChildControl(item, "chk");
            if (element == null)
                return false;
            bool isChecked = false;
            // The read runs on the UI thread; an indeterminate checkbox counts as not checked.
            element.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { isChecked = ((CheckBox)element).IsChecked == true; }));
            return isChecked;

        }

        public void SetItemColor(int index, Brush color) 
        {
            if (index < 0 || index >= m_TreeViewItemsList.Count)
                return;
            var item = m_TreeViewItemsList[index];
            if (item == null)
                return;
            item.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { item.Background = color; }));
        }

        public void SetChckeBoxColor(int index, Brush background, Brush border)
        {
            if (index < 0 || index >= m_TreeViewItemsList.Count)
                return;
            var item = m_TreeViewItemsList[index];
            var element = GetChildControl(item, "chk");

            if (element == null)
                return;
            element.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                ((CheckBox)element).Background = background;
                ((CheckBox)element).BorderBrush = border;
            }));
        }

        public void ResetAllColors()
        {
            if (m_ItemNameToTreeViewItem == null)
                return;
            Brush baseBackColor = Brushes.Black;
            Brush baseBorderColor = Brushes.Black;
            // The root checkbox's current brushes become the baseline; if its template is not
            // applied yet, nothing is changed.
            TreeViewItem root = m_ItemNameToTreeViewItem["All Tests"];
            var rootElement = GetChildControl(root, "chk");

            if (rootElement == null)
                return;

            root.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                baseBackColor = ((CheckBox)rootElement).Background;
                baseBorderColor = ((CheckBox)rootElement).BorderBrush;
            }));

            for (int i = 0; i < m_TreeViewItemsList.Count; i++)
            {
                // Disabled tests get white with a silver border, and enabled tests get the root's
                // colors.
                if (!((bool)m_TreeViewItemsList[i].Tag)) // Disabled
                {
                    SetChckeBoxColor(i, Brushes.White, Brushes.Silver);
                }
                else  // Enabled
                {
                    SetChckeBoxColor(i, baseBackColor, baseBorderColor);
                }
            }
        }

        #endregion

        #region EventHandlers

        private void treeView1_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Clears any selection right away, so rows never stay highlighted as selected.
            treeView1.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                if (treeView1.SelectedItem is TreeViewItem item)
                {
                    item.IsSelected = false;
                }
            }));

        }
        private void treeView1_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            treeView1.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                if (sender is TreeViewItem item)
                {
                    var control = GetChildControl(item, "chk");
                    ((CheckBox)control).IsChecked = ((CheckBox)control).IsChecked != true;
                }
            }));
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var textBlock = sender as TextBlock;
            // Assumes the text is a known key; an unknown text makes the dictionary indexer throw.
            var treeViewItem = m_ItemNameToTreeViewItem[textBlock.Text];
            var control = GetChildControl(treeViewItem, "chk");
            if (control == null)
                return;

            if (!((CheckBox)control).IsEnabled)
            {
                return;
            }
            ((CheckBox)control).IsChecked = ((CheckBox)control).IsChecked != true;
            OnCheckBoxClicked(control, new RoutedEventArgs());
        }

        #endregion

        #region Properties

        /// <summary>
        /// Turning off hit testing on the root blocks mouse input for the whole tree below it.
        /// </summary>
        public bool DoAllowClick
        {
            set
            {
                TreeViewItem root = m_ItemNameToTreeViewItem["All Tests"];
                root.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    root.IsHitTestVisible = value;
                }));

            }
        }

        #endregion

        /// <summary>
        /// Input for SetData: Text becomes the header and the lookup key, IsEnabled goes into Tag,
        /// and ForegroundColor sets the header's text color.
        /// </summary>
        public class CheckboxTreeViewItem
        {
            public string Text;
            public bool IsChecked = false;
            public bool IsEnabled = false;
            public Brush ForegroundColor;
        }
    }
}
