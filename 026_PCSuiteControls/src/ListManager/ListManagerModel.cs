/*
 * The model behind the list-manager views: an ordered list of items of any type, the selected
 * item(s), and adding and removing. A new item is asked from the owner through RequestItemToAdd
 * (null means nothing is added), the list holds at most the number given to the constructor, and
 * with DontRemoveLast the last remaining item is never removed one by one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace PCSuiteControls.ListManager
{
    public class ListManagerModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public event Func<object> RequestItemToAdd;
        public event Action<object> ItemRemoved;
        public event Action<object> SelectedItemChanged;

        public int MaxItems { get; }

        public bool DontRemoveLast { get; set; }

        public ObservableCollection<object> ListItems { get; } = new ObservableCollection<object>();

        public ListManagerModel(int maxItems)
        {
            MaxItems = maxItems;
        }

        private int _ListSelectedIndex = -1;
        /// <summary>
        /// -1 when nothing is selected; setting it raises SelectedItemChanged with the item there.
        /// </summary>
        public int ListSelectedIndex
        {
            get => _ListSelectedIndex;
            set
            {
                if (value < -1 || value >= ListItems.Count) value = -1;
                if (_ListSelectedIndex == value) return;
                _ListSelectedIndex = value;
                OnPropertyChanged(nameof(ListSelectedIndex));
                OnPropertyChanged(nameof(ListSelectedItem));
                SelectedItemChanged?.Invoke(ListSelectedItem);
            }
        }

        public object ListSelectedItem => _ListSelectedIndex >= 0 ? ListItems[_ListSelectedIndex] : null;

        /// <summary>
        /// The items selected in a multi-selection view, in selection order.
        /// </summary>
        public List<object> ListSelectedItems { get; set; } = new List<object>();

        public bool IsFull => ListItems.Count >= MaxItems;

        /// <summary>
        /// Replaces the items without raising ItemRemoved, and selects the first one.
        /// </summary>
        public void InitList(IEnumerable items)
        {
            _ListSelectedIndex = -1;
            ListItems.Clear();
            if (items != null)
                foreach (object item in items)
                    ListItems.Add(item);
            ListSelectedIndex = ListItems.Count > 0 ? 0 : -1;
        }

        public List<T> GetCastedItemsList<T>() => ListItems.Cast<T>().ToList();

        /// <summary>
        /// Asks the owner for a new item and adds it at the end, selected. Returns false when the
        /// list is full or the owner gave none.
        /// </summary>
        public bool AddItem()
        {
            if (IsFull) return false;
            object item = RequestItemToAdd?.Invoke();
            if (item == null) return false;
            ListItems.Add(item);
            ListSelectedIndex = ListItems.Count - 1;
            return true;
        }

        /// <summary>
        /// Removes the given items, keeping the last one when DontRemoveLast is set, and selects the
        /// item that took the first removed one's place.
        /// </summary>
        public void RemoveItems(IEnumerable<object> items)
        {
            int firstIdx = -1;
            foreach (object item in items.ToList())
            {
                if (DontRemoveLast && ListItems.Count <= 1) break;
                int idx = ListItems.IndexOf(item);
                if (idx < 0) continue;
                if (firstIdx < 0 || idx < firstIdx) firstIdx = idx;
                _ListSelectedIndex = -1;
                ListItems.RemoveAt(idx);
                ItemRemoved?.Invoke(item);
            }
            if (firstIdx >= 0)
                ListSelectedIndex = Math.Min(firstIdx, ListItems.Count - 1);
        }

        public void RemoveAll()
        {
            _ListSelectedIndex = -1;
            List<object> removed = ListItems.ToList();
            ListItems.Clear();
            foreach (object item in removed)
                ItemRemoved?.Invoke(item);
            OnPropertyChanged(nameof(ListSelectedIndex));
            OnPropertyChanged(nameof(ListSelectedItem));
            SelectedItemChanged?.Invoke(null);
        }

        private void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
