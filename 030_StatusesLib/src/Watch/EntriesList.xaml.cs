/*
 * Code-behind for a watch list. It holds an ObservableCollection of Entry rows that keeps one
 * empty row at the end for typing a new watch, plus a StatusHandler that polls the values of the
 * rows for the current axis. Adding, removing, reordering or clearing rows ends in
 * UpdateWatchEntries. That method restores the single empty row, then rebuilds the polling by
 * disconnecting and reconnecting the StatusHandler with the current messages. SetSupportedDefines
 * stores the defines that rows look up by name through GetWatchModelByName, and drops define-based
 * rows that are no longer supported. Each Entry gets callbacks into this class so it can select
 * itself and start the same update.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GeneralComms;
using PCSuiteControls;

namespace StatusesLib.Watch
{
    public partial class EntriesList
    {
        #region WatchStr
        public const string WatchStr = "Watch";
        #endregion

        #region Fields
        private readonly bool _CollapseSource;
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_StatusTools");
        private readonly List<WatchModel> _SupportedDefines = new List<WatchModel>();
        #endregion

        #region DisableSourceEdit
        private bool _DisableSourceEdit;
        public bool DisableSourceEdit
        {
            get { return _DisableSourceEdit; }
            set
            {
                _DisableSourceEdit = value;
                // Only rows that already exist are updated here; rows created later get the flag
                // through their constructor.
                foreach (var entry in Entries) entry.TB_Source.DisableEdit = value;
                MENU_ITEM_Up.IsEnabled = !value;
                MENU_ITEM_Down.IsEnabled = !value;
                MENU_ITEM_Remove.IsEnabled = !value;
                MENU_ITEM_RemoveAll.IsEnabled = !value;
            }
        }
        #endregion

        #region DisableValueEdit
        public bool DisableValueEdit { get; set; }
        #endregion

        #region SelectedEntry
        private Entry _SelectedEntry;
        public Entry SelectedEntry
        {
            get { return _SelectedEntry; }
            set
            {
                _SelectedEntry = value;
                // Runs before the null check, so clearing the selection also hides the multi-scope
                // note.
                ShowMultiScopeNote?.Invoke(value?.MultiScope ?? false);
                if(value == null) return;
                var selectedIndex = Entries.IndexOf(value);
                // Up is hidden on the first row and on the empty row. Down is hidden on the empty
                // row and on the row just above it (index Count-2). For example, with three
                // watches plus the empty row, Down is hidden at index 2.
                MENU_ITEM_Up.Visibility = value.IsEmpty || selectedIndex == 0 ? Visibility.Collapsed : Visibility.Visible;
                MENU_ITEM_Down.Visibility = (value.IsEmpty || selectedIndex == Entries.Count - 2) ? Visibility.Collapsed : Visibility.Visible;
                MENU_ITEM_Remove.Visibility = value.IsEmpty ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        #endregion

        #region Axis
        private string _Axis;
        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                foreach(var entry in Entries)
                {
                    entry.Axis = value;
                }
                // Setting Axis rebuilds the polling at once, so Connect(axis) starts polling the
                // current rows.
                _StatusHandler.Axis = value;
                UpdateStatusHandler();
            }
        }

        #endregion

        #region StatusRefreshEnableChanged
        public Action<bool> StatusRefreshEnableChanged { get; set; }
        #endregion

        #region ShowMultiScopeNote
        public Action<bool> ShowMultiScopeNote { get; set; }
        #endregion

        #region Entries
        public ObservableCollection<Entry> Entries { get; } = new ObservableCollection<Entry>();
        #endregion

        #region Constructors
        public EntriesList() : this(false)
        {
        }

        public EntriesList(bool collapseSource)
        {
            _CollapseSource = collapseSource;
            InitializeComponent();
            
            DataContext = this;
            // The lambda reads StatusRefreshEnableChanged when the event fires, so the property
            // can be replaced later without subscribing again.
            _StatusHandler.StatusRefreshEnableChanged += isEnabled => StatusRefreshEnableChanged?.Invoke(isEnabled);
            // The trailing empty row is created while Axis is still null.
            AddEmptyEntry();
        }
        #endregion

        #region PublicMethods
        public void Connect(string axis)
        {
            Axis = axis;
        }
        
        public static void ShowPAxisErr()
        {
            ModalDialogHandler.Instance.AddToHistory(WatchStr,
                "Dynamic 'P' axis is not allowed in Watch windows.\n" +
                "Please use a proper Axis letter.");
        }

        public void SetSupportedDefines(List<WatchModel> defines, bool addAutos)
        {
            _SupportedDefines.Clear();
            _SupportedDefines.AddRange(defines);
            var notFoundEntries = new List<Entry>();
            // Unsupported rows are gathered first and removed afterwards, because removing from
            // Entries while enumerating it would invalidate the enumerator.
            foreach (var entry in Entries.Where(e => e.FromDefine))
            {
                if (!entry.IsSupported(defines))
                    notFoundEntries.Add(entry);
            }
            foreach (var notFound in notFoundEntries)
            {
                Entries.Remove(notFound);
            }

            if(!addAutos) return;
            foreach (var auto in defines)
            {
                // ReSharper disable once PossibleNullReferenceException
                if (!auto.Scope.IsWatch) continue;
                AddWatch(auto, false);
            }
        }

        public void AddWatch(WatchModel watchM, bool updateStatusHandler = true)
        {
            // Duplicates are ignored. New rows go at Count-1, just before the trailing empty row,
            // so this needs that row to exist; on an empty collection the index would be -1.
            if (Entries.Any(d => d.IsSameWatch(watchM))) return;
            var entry = new Entry(watchM, Axis, DisableSourceEdit, DisableValueEdit, _CollapseSource, GetWatchModelByName, SelectEntry, UpdateWatchEntries);
            Entries.Insert(Entries.Count - 1, entry);
            if (updateStatusHandler)
                UpdateWatchEntries();
        }

        public void AddArrayWatch(WatchModel watchM, string array, bool updateStatusHandler = true)
        {
            if (Entries.Any(d => d.IsSameWatchArray(watchM, array))) return;
            var entry = new Entry(watchM, array, Axis, DisableSourceEdit, DisableValueEdit, GetWatchModelByName, SelectEntry, UpdateWatchEntries);
            Entries.Insert(Entries.Count - 1, entry);
            if (updateStatusHandler)
                UpdateWatchEntries();
        }

        public void ClearAll()
        {
            // Clearing also removes the empty row. UpdateWatchEntries then adds a new one and
            // reconnects with no messages.
            Entries.Clear();
            UpdateWatchEntries();
        }

        public void Disconnect()
        {
            _StatusHandler.Disconnect(true);
        }
        #endregion

        #region PrivateMethods
        private void AddEmptyEntry()
        {
            Entries.Add(new Entry(Axis, DisableSourceEdit, DisableValueEdit, _CollapseSource, GetWatchModelByName, SelectEntry, UpdateWatchEntries));
        }
        private void UpdateWatchEntries()
        {
            // With no empty row, one is added at the end. With more than one, only the first is
            // removed per call, so an emptied middle row goes and the trailing one stays.
            var emptyEntries = Entries.Where(d => d.IsEmpty).ToList();
            if (emptyEntries.Count == 0)
                AddEmptyEntry();
            else if (emptyEntries.Count > 1)
                Entries.Remove(emptyEntries.First());
            UpdateStatusHandler();
        }

        private WatchModel GetWatchModelByName(string define)
        {
            foreach (var watchModel in _SupportedDefines)
            {
                // Returns the first supported define whose scope resolves the name, or null if
                // none does. A multi-scope match returns a new, ambiguous WatchModel that has no
                // scope.
                var target = watchModel.Scope.FindTarget(define);
                if (!string.IsNullOrEmpty(target))
                    return watchModel.MultiScope ? new WatchModel() : watchModel;
            }
            return null;
        }

        private void SelectEntry(Entry entry)
        {
            LBOX_Entries.SelectedItem = entry;
        }

        private void UpdateStatusHandler()
        {
            List<MsgToControlArgs> msgs = new List<MsgToControlArgs>();
            foreach (var entry in Entries)
            {
                var msgArg = entry.GetArg();
                // The comparison with false leaves out both null args and args with DontUpload
                // set.
                if (msgArg?.DontUpload == false)
                    msgs.Add(msgArg);
            }

            // Every change does a full disconnect and reconnect rather than an incremental update.
            _StatusHandler.Disconnect(true);
            _StatusHandler.Connect(Axis, msgs);
        }
        #endregion

        #region EventHandlers
        private void MoveUp_OnClick(object sender, RoutedEventArgs e)
        {
            var entry = LBOX_Entries.SelectedItem as Entry;
            var idx = Entries.IndexOf(entry);
            // idx < 1 rejects the first row and no selection (-1), and the last index is the empty
            // row.
            if (idx < 1 || idx == Entries.Count - 1) return;
            RepositionTo(idx - 1, entry);
        }

        private void MoveDown_OnClick(object sender, RoutedEventArgs e)
        {
            var entry = LBOX_Entries.SelectedItem as Entry;
            var idx = Entries.IndexOf(entry);
            // Rejects no selection, the empty row and the row above it. For example, with Count 4
            // only indexes 0 and 1 can move down.
            if (idx < 0 || idx >= Entries.Count-2) return;
            RepositionTo(idx + 1, entry);
        }

        private void RepositionTo(int idx, Entry entry)
        {
            // The target is next to the current index, so it is still valid after the removal.
            Entries.Remove(entry);
            Entries.Insert(idx, entry);
            UpdateWatchEntries();
        }

        private void Remove_OnClick(object sender, RoutedEventArgs e)
        {
            var entry = LBOX_Entries.SelectedItem as Entry;
            if (entry == null || entry.IsEmpty) return;
            Entries.Remove(entry);
            UpdateWatchEntries();
        }

        private void RemoveAll_OnClick(object sender, RoutedEventArgs e)
        {
            // Count > 1 means at least one watch exists besides the empty row. The user must
            // confirm before everything is cleared.
            if(Entries.Count > 1)
            {
                var ans = ModalDialogHandler.Instance.Show(WatchStr, "Are you sure you wish to remove all Watch items?", PCSuiteControls.EDialogTheme.Info, "Yes", "Cancel");
                if (!ans) return;

                ClearAll();
            }
        }
        #endregion
    }
}
