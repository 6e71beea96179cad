/*
 * Keeps a newest-first list of recently used files for one browse combo box. The list is stored
 * as numbered settings entries under the given key prefix.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;

namespace GeneralServices
{
    public class RecentBrowseHandler
    {
        private const int MaxNumOfItems = 10;

        private readonly ComboBox _ComboBox;
        private readonly string _KeyPrefix;
        private readonly List<string> _Items = new List<string>();

        public RecentBrowseHandler(ComboBox comboBox, string keyPrefix)
        {
            _ComboBox = comboBox;
            _KeyPrefix = keyPrefix;
        }

        /// <summary>
        /// Files that no longer exist are dropped; the newest remaining file is selected.
        /// </summary>
        public void ReadAndUpdateRecentBrowseItems()
        {
            _Items.Clear();
            for (int i = 0; i < MaxNumOfItems; i++)
            {
                string file = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(_KeyPrefix + i, "");
                if (File.Exists(file) && !_Items.Contains(file))
                    _Items.Add(file);
            }
            UpdateComboBox();
        }

        /// <summary>
        /// Moves the file to the top of the list and selects it.
        /// </summary>
        public void UpdateRecentBrowseItemsListAndComboBox(string file)
        {
            if (string.IsNullOrEmpty(file))
                return;
            _Items.Remove(file);
            _Items.Insert(0, file);
            if (_Items.Count > MaxNumOfItems)
                _Items.RemoveAt(MaxNumOfItems);
            UpdateComboBox();
        }

        public void SaveRecentBrowseItems()
        {
            for (int i = 0; i < MaxNumOfItems; i++)
            {
                SettingsHandler.Instance.SetSettingsData(_KeyPrefix + i, i < _Items.Count ? _Items[i] : "");
            }
        }

        private void UpdateComboBox()
        {
            _ComboBox.Items.Clear();
            foreach (var item in _Items)
                _ComboBox.Items.Add(item);
            _ComboBox.SelectedIndex = _Items.Count > 0 ? 0 : -1;
        }
    }
}
