/*
 * Keeps a message list for the ListBox, which shows each item's text in a colour taken from its
 * type. AddItem and Clear change the collection through the control's dispatcher, so they can be
 * called from worker threads. A double-click hands the selected item, with its file name and line
 * number, to OnListItemClicked.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows;
using System.Windows.Threading;

namespace IdeLib
{
    /// <summary>
    /// Interaction logic for InfoRegion.xaml
    /// </summary>
    public partial class InfoRegion : UserControl
    {
        /// <summary>
        /// Public field; while it is null, double-clicks do nothing.
        /// </summary>
        public Action<ListItem> OnListItemClicked;

        public ObservableCollection<ListItem> ListItems { get; } = new ObservableCollection<ListItem>();

        public InfoRegion()
        {
            InitializeComponent();
            LBOX_LowerArea.ItemsSource = ListItems;
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the item is already in the list when the call
        /// returns; the bound collection has to change on the UI thread.
        /// </summary>
        public void AddItem(string content, ListItemType type = ListItemType.Info, string fileName = "", int lineNumber = 0)
        {
            ListItem item = new ListItem { Type = type, Content = content, FileName = fileName, LineNumber = lineNumber };

            this.Dispatcher.Invoke(() =>
            {
                ListItems.Add(item);
                // Scrolling reaches into the ListBox template, taking its first child as a Border
                // whose first child is the ScrollViewer; if the template is shaped differently,
                // the cast throws and the exception is swallowed.
                if (ListItems.Count > 1)
                {
                    try
                    {
                        ((ScrollViewer)(VisualTreeHelper.GetChild((Border)VisualTreeHelper.GetChild(LBOX_LowerArea, 0), 0)))
                                .ScrollToBottom();
                    }
                    catch { }
                }
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Matches by substring, not equality: if the last item is "Build failed: 2 errors", the
        /// text "Build failed" adds nothing. The check and the add both run through the
        /// dispatcher.
        /// </summary>
        public void AddItemIfTextNotLast(string text)
        {
            this.Dispatcher.Invoke(() =>
            {
                if (ListItems.Count == 0 || !ListItems[ListItems.Count - 1].Content.Contains(text))
                    AddItem(text);
            }, DispatcherPriority.Normal);
        }

        public void Clear()
        {
            this.Dispatcher.Invoke(() =>
            {
                ListItems.Clear();
            }, DispatcherPriority.Normal);
        }

        public enum ListItemType
        {
            Info,
            Warning,
            Error
        }

        public class ListItem
        {
            public ListItemType Type { get; set; }

            public string Content { get; set; }

            public string FileName { get; set; }

            /// <summary>
            /// Read by the item template binding; Info and any other unlisted type fall to the
            /// default black.
            /// </summary>
            public SolidColorBrush Color
            {
                get
                {
                    switch (this.Type)
                    {
                        default:
                            return Brushes.Black;
                        case ListItemType.Warning:
                            return Brushes.DarkOrange;
                        case ListItemType.Error:
                            return Brushes.DarkRed;
                    }
                }
            }

            public int LineNumber { get; set; }
        }

        private void LBOX_LowerArea_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (LBOX_LowerArea.SelectedItem != null)
                OnListItemClicked?.Invoke(LBOX_LowerArea.SelectedItem as ListItem);
        }
    }
}
