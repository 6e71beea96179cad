/*
 * Shows one window's entries as DrawEntryV rows. The Entries collection and the manager's
 * WatchWindowData.EntriesData are kept in the same order, so row i always shows model i. Move and
 * remove rely on that, because they find the model by the row's position. After every change, the
 * entries that are in tune and have an address are registered again with this list's status
 * handler. The handler receives each entry's ValTextBox as the control to fill. A context menu
 * offers move up, move down, remove and remove all.
 */
using DrawControl.Watch.Models;
using PCSuiteCommons;
using PCSuiteControls;
using StatusesLib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DrawControl.Enums;
using GeneralComms;
using QualaTix;

namespace DrawControl.Watch.Views
{
    /// <summary>
    /// Interaction logic for DrawEntriesList.xaml
    /// </summary>
    public partial class DrawEntriesList : StyledUserControl
    {
        private const string WatchStr = "Draw Watch";
        public int WndIdx { get; set; }
        /// <summary>
        /// Fetched on every use, so after RestoreState replaces the window objects this still
        /// reaches the current one.
        /// </summary>
        private WatchWindowData _WindowData => WatchWindowsDataMngr.Instance.GetWatchWindowData(WndIdx);
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_StatusTools");

        private DrawEntryV _SelectedEntry;

        /// <summary>
        /// The setter also sets the context menu: with three rows, selecting the first hides Move
        /// Up and selecting the last hides Move Down. Selecting the only row hides both. Remove is
        /// always shown.
        /// </summary>
        public DrawEntryV SelectedEntry
        {
            get
            {
                return _SelectedEntry;
            }
            set
            {
                _SelectedEntry = value;
                int entryIndex = Entries.IndexOf(value);
                MENU_ITEM_Up.Visibility = entryIndex == 0 ? Visibility.Collapsed : Visibility.Visible;
                MENU_ITEM_Down.Visibility = entryIndex == Entries.Count - 1 ? Visibility.Collapsed : Visibility.Visible;
                MENU_ITEM_Remove.Visibility = Visibility.Visible;
            }
        }

        public ObservableCollection<DrawEntryV> Entries { get; } = new ObservableCollection<DrawEntryV>();

        public DrawEntriesList()
        {
            InitializeComponent();
            DataContext = this;
        }

        public void UpdateEntries(WatchWindowData watchWndData)
        {
            // Invoke runs synchronously on the UI thread, so callers on other threads wait until
            // the rows are rebuilt. Each row added re-registers the status handler, so N entries
            // cause N reconnects.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                                                      delegate
                                                      {
                                                          Entries.Clear();
                                                          for (int i = 0; i < watchWndData.EntriesData.Count; i++)
                                                          {
                                                              AddEntry(watchWndData.EntriesData[i], false, true);
                                                          }
                                                      }));
        }

        public void UpdateStatusHandler()
        {
            // Entries not in tune, or without an address, are not registered and receive no live
            // values.
            List<MsgToControlArgs> msgToControlArgs = new List<MsgToControlArgs>();
            foreach (DrawEntryM entry in _WindowData.EntriesData)
            {
                if (entry.InTune && !string.IsNullOrEmpty(entry.Address))
                {
                    msgToControlArgs.Add(new MsgToControlArgs(entry.AnyVariable, entry.ValTextBox, entry.SchemeAxis));
                }
            }
            // Disconnecting first means the handler ends up watching exactly the new list, and an
            // empty list stops all updates.
            _StatusHandler.Disconnect(true);
            _StatusHandler.Connect("A", msgToControlArgs);
        }

        public void OnDownloading()
        {
            _StatusHandler.Disconnect(true);
        }

        /// <summary>
        /// The model and the rows are both emptied, then the empty registration stops value
        /// updates.
        /// </summary>
        private void ClearAll()
        {
            _WindowData.RemoveAllEntries();
            Entries.Clear();
            UpdateWatchEntries();
        }

        private void UpdateWatchEntries()
        {
            UpdateStatusHandler();
        }

        private void AddEntry(DrawEntryM watchM, bool updateMngr, bool updateStatusHandler = true)
        {
            // The object initializer runs after DrawEntryV's constructor, so the model replaces
            // the row's self DataContext and the row's bindings read the model.
            DrawEntryV entry = new DrawEntryV
            {
                DataContext = watchM
            };
            Entries.Insert(Entries.Count, entry);
            // updateMngr is false when rows are rebuilt from a model that already holds the entry;
            // true would add it to the model a second time.
            if (updateMngr)
            {
                _WindowData.AddEntry(watchM);
            }
            if (updateStatusHandler)
            {
                UpdateStatusHandler();
            }
        }

        private void MoveUp_OnClick(object sender, RoutedEventArgs e)
        {
            DrawEntryV drawEntry = LBOX_Entries.SelectedItem as DrawEntryV;
            int idx = Entries.IndexOf(drawEntry);
            // Row 2 moves to position 1; Move Up is hidden for the first row, so a position of -1
            // is not reached through the menu.
            RepositionTo(idx - 1, drawEntry);
        }

        private void MoveDown_OnClick(object sender, RoutedEventArgs e)
        {
            DrawEntryV drawEntry = LBOX_Entries.SelectedItem as DrawEntryV;
            int idx = Entries.IndexOf(drawEntry);
            RepositionTo(idx + 1, drawEntry);
        }

        /// <summary>
        /// Both lists are changed in the same steps so that they keep matching positions. Moving
        /// row 1 down among three rows removes it from both lists, leaving two, and then reinserts
        /// it at 2, the end.
        /// </summary>
        private void RepositionTo(int idx, DrawEntryV entry)
        {
            if (Entries.IndexOf(entry) < 0)
            {
                return;
            }
            DrawEntryM entryM = WatchWindowsDataMngr.Instance.GetWatchWindowData(WndIdx).EntriesData[Entries.IndexOf(entry)];
            _WindowData.RemoveEntry(entryM);
            Entries.Remove(entry);
            Entries.Insert(idx, entry);
            _WindowData.AddEntry(idx, entryM);
            UpdateWatchEntries();
        }

        private void Remove_OnClick(object sender, RoutedEventArgs e)
        {
            DrawEntryV drawEntry = LBOX_Entries.SelectedItem as DrawEntryV;
            if (Entries.IndexOf(drawEntry) < 0)
            {
                return;
            }
            // The model is taken by the row's position before the row is removed, while both lists
            // still match.
            DrawEntryM entryM = WatchWindowsDataMngr.Instance.GetWatchWindowData(WndIdx).EntriesData[Entries.IndexOf(drawEntry)];
            Entries.Remove(drawEntry);
            WatchWindowsDataMngr.Instance.GetWatchWindowData(WndIdx).RemoveEntry(entryM);
            UpdateWatchEntries();
        }

        private void RemoveAll_OnClick(object sender, RoutedEventArgs e)
        {
            // Clears only when the user confirms with Yes.
            if (ModalDialogHandler.Instance.Show(WatchStr, Local.Format(Local.DrawEntriesList_RemoveAllConfirmation, WatchStr), EDialogTheme.Inform, Local.Yes, Local.Cancel))
            {
                ClearAll();
            }
        }
    }
}
