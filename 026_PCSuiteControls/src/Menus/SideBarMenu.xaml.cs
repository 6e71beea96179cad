/*
 * Sidebar of a fixed number of icon slots held in CurrentItems, where a null entry is an empty
 * slot and each stored ToolDescription's Index is kept equal to its slot. SetMenuItem,
 * SetItemAtTop, reset and the icons' unpin and move handlers edit the list, and SetIcons then
 * rebuilds the panel from it. A header containing "Recent" changes behaviour: an already present
 * item is moved to the top, and icons get a different context menu. Icon clicks and pin requests
 * are forwarded through the two public events, and SaveToSettings writes each slot's name.
 */
using GeneralServices;

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PCSuiteControls.Menus
{
    public partial class SideBarMenu : UserControl
    {
        /// <summary>
        /// The constructor fills CurrentItems with this many nulls, and the code here only assigns
        /// by index, so the list length stays at this count.
        /// </summary>
        public const int MaxSideBarIcons = 5;

        public event SubMenuItemEvent NewPageSelectedEvent;
        public event SubMenuItemEvent PinItemToFavoritEvent;
        public string Header { set { TBLOCK_Header.Text = value; } }

        public List<ToolDescription> CurrentItems { get; } = new List<ToolDescription>();

        public SideBarMenu()
        {
            InitializeComponent();
            for(int i = 0; i < MaxSideBarIcons; i++)
            {
                CurrentItems.Add(null);
            }
        }

        /// <summary>
        /// A negative Index pins the item into the first free slot, an in-range Index overwrites
        /// that slot, and an Index at or past the slot count is ignored; icons are rebuilt even
        /// when pinning found no room.
        /// </summary>
        public void SetMenuItem(ToolDescription item)
        {
            if(item == null || item.Index >= CurrentItems.Count)
            {
                return;
            }
            if(item.Index < 0)
            {
                PinNewItem(item);
            }
            else
            {
                CurrentItems[item.Index] = item;
            }
            SetIcons();
        }

        public void SetItemAtTop(ToolDescription item)
        {
            if(item == null)
            {
                return;
            }
            // A name already in the bar is not added twice; it is only moved up when the bar is a
            // "Recent" list.
            if(IsNameExist(item.Name))
            {
                if (TBLOCK_Header.Text.Contains("Recent"))
                {
                    MoveToTop(item);
                }

                return;
            }
            // Shifts entries down from the bottom so none is overwritten before it moves, and the
            // last entry drops off; [A,B,C,D,E] becomes [A,A,B,C,D], then slot 0 takes the new
            // item. At i = 0 the source index is -1, which SetItemInNewIndex ignores.
            for(int i = CurrentItems.Count - 1; i >= 0; i--)
            {
                SetItemInNewIndex(i - 1, i);
            }
            CurrentItems[0] = item;
            CurrentItems[0].Index = 0;
            SetIcons();
            return;
        }

        public void SaveToSettings(string prefix)
        {
            for (int i = 0; i < CurrentItems.Count; i++)
            {
                // Keys are 1-based and empty slots are stored as an empty string, e.g. prefix
                // "Fav" and slot 0 give "Fav_1_Name".
                SettingsHandler.Instance.SetSettingsData($"{prefix}_{i+1}_Name", CurrentItems[i] == null ? "" : CurrentItems[i].Name);
            }
        }

        private string GetItemName(int index)
        {
            if(index < 0 || index >= CurrentItems.Count)
            {
                return "";
            }
            if(CurrentItems[index] != null)
            {
                return CurrentItems[index].Name;
            }
            return "";
        }

        /// <summary>
        /// Compares the name against every slot, with empty or out-of-range slots read as an empty
        /// string by GetItemName.
        /// </summary>
        private bool IsNameExist(string name)
        {
            bool ret = false;
            for (int j = 0; j < CurrentItems.Count; j++)
            {
                string itemName = GetItemName(j);
                ret |= (itemName == name);
            }
            return ret;
        }

        private void PinNewItem(ToolDescription item)
        {
            if (item == null)
            {
                return;
            }

            if (IsNameExist(item.Name))
            {
                return;
            }
            // The first empty slot takes the item; if the loop finds none, an error dialog is
            // shown and the list is left unchanged.
            int i = 0;
            for (; i < CurrentItems.Count; i++)
            {
                if (CurrentItems[i] == null)
                {
                    CurrentItems[i] = item;
                    item.Index = i;
                    break;
                }
            }
            if (i >= CurrentItems.Count)
            {
                ModalDialogHandler.Instance.Show("Pin to Favorites", "Favorites bar full.\nPlease unpin some items.", EDialogTheme.ERROR, "", "");
            }
        }

        private void SetIcons()
        {
            // One icon is added per slot, empty slots included, but index counts only filled
            // slots, so icon Index equals the slot only while empty slots are at the end.
            int index = 0;
            StackP_Fav.Children.Clear();
            foreach (ToolDescription item in CurrentItems)
            {
                SideBarMenuIcon icon = new SideBarMenuIcon();
                if (item != null)
                {
                    icon.IconName = item.NameLocal;
                    icon.ToolTip = item.Tooltip;
                    icon.IconToolDescription = item;
                    icon.Index = index++;
                    icon.SetContextMenu(TBLOCK_Header.Text.Contains("Recent"));
                    // The old icons are removed from the panel above, and each rebuild attaches
                    // these handlers to newly created icons.
                    icon.NewPageSelected += (sender, e) => { NewPageSelectedEvent?.Invoke(sender, e); };
                    icon.OnSideBarItemPin += (sender, e) => { PinItemToFavoritEvent?.Invoke(this, e); };
                    icon.OnSideBarItemUnpin += SideBarItemRemove;
                    icon.OnSideBarItemMoveUp += SideBarItemMoveUp;
                    icon.OnSideBarItemMoveDown += SideBarItemMoveDown;
                }
                icon.SetIconUri(item?.IconSvgUri);
                StackP_Fav.Children.Add(icon);
            }
        }

        /// <summary>
        /// Copies the entry at oldIndex into newIndex and updates its Index; the old slot still
        /// holds the same reference, so callers must overwrite it afterwards. Out-of-range indices
        /// do nothing.
        /// </summary>
        private void SetItemInNewIndex(int oldIndex, int newIndex)
        {
            if (oldIndex < 0 || oldIndex >= CurrentItems.Count || newIndex < 0 || newIndex >= CurrentItems.Count)
            {
                return;
            }
            CurrentItems[newIndex] = CurrentItems[oldIndex];
            if (CurrentItems[newIndex] != null)
            {
                CurrentItems[newIndex].Index = newIndex;
            }
        }

        /// <summary>
        /// Swaps two slots, doing nothing if the first is empty. For example, swapping 3 and 2 in
        /// [A,B,C,D] puts C into slot 3 with Index 3, then D into slot 2 with Index 2.
        /// </summary>
        private void ReplaceTwoItems(int index_1, int index_2)
        {
            if (index_1 < 0 || index_1 >= CurrentItems.Count || index_2 < 0 || index_2 >= CurrentItems.Count)
            {
                return;
            }
            ToolDescription item_1 = CurrentItems[index_1];
            if (item_1 == null)
            {
                return;
            }
            SetItemInNewIndex(index_2, index_1);
            CurrentItems[index_2] = item_1;
            if (CurrentItems[index_2] != null)
            {
                CurrentItems[index_2].Index = index_2;
            }
        }

        /// <summary>
        /// Closes the gap by shifting later entries up one and clearing the last slot; removing
        /// Index 1 from [A,B,C,D,E] gives [A,C,D,E,null]. This relies on the item's Index matching
        /// its slot.
        /// </summary>
        private void SideBarItemRemove(object sender, MenuItemDescriptionEventArgs e)
        {
            int lastIndex = CurrentItems.Count - 1;
            for (int i = e.SubMenuItemDescription.Index; i < lastIndex; i++)
            {
                SetItemInNewIndex(i + 1, i);
            }
            CurrentItems[lastIndex] = null;
            SetIcons();
        }

        private void SideBarItemMoveUp(object sender, MenuItemDescriptionEventArgs e)
        {
            if (e.SubMenuItemDescription.Index == 0)
            {
                return;
            }
            ReplaceTwoItems(e.SubMenuItemDescription.Index, e.SubMenuItemDescription.Index - 1);
            SetIcons();
        }

        private void SideBarItemMoveDown(object sender, MenuItemDescriptionEventArgs e)
        {
            // Moving down is refused at the last slot or when the next slot is empty, so an item
            // is not moved into the empty tail.
            if (e.SubMenuItemDescription.Index == CurrentItems.Count - 1 || CurrentItems[e.SubMenuItemDescription.Index + 1] == null)
            {
                return;
            }
            ReplaceTwoItems(e.SubMenuItemDescription.Index, e.SubMenuItemDescription.Index + 1);
            SetIcons();
        }

        private void MoveToTop(ToolDescription item)
        {
            // The slot is found by name and not by the passed item's Index; if no name matches,
            // that Index is used as is.
            int index = item.Index;
            // get current index in collection
            for (int i = 0; i < CurrentItems.Count; i++)
            {
                if(GetItemName(i) == item.Name)
                {
                    index = i;
                }
            }
            // replace allways from top
            for (int i = index; i > 0; i--)
            {
                ReplaceTwoItems(i, i - 1);
            }
            SetIcons();
        }

        /// <summary>
        /// Clears every slot and redraws; nothing is written to settings here.
        /// </summary>
        private void ResetFavorites_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < CurrentItems.Count; i++)
            {
                CurrentItems[i] = null;
            }
            SetIcons();
        }
    }
}
