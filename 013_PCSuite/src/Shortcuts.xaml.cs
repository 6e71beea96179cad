/*
 * Edits two collections held by ShortcutsListHandler.Instance: shortcut items (name, commands,
 * single-character key) and axis-group aliases keyed by a letter from Q to Z. Both list views have
 * those collections as their ItemsSource. Every add, update, delete, move or load changes the
 * collection and then saves it at once through SaveChanges or SaveAxesGroup, which also reset the
 * dirty flags and text colours. Typing in an edit box turns it blue and sets _ScDataChanged or
 * _AgDataChanged. IsDataChanged combines the two flags, and most shortcut actions first ask
 * whether typed edits may be discarded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PCSuiteCommons;
using PCSuiteControls;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;

namespace PCSuite {
    public partial class Shortcuts : StyledUserControl, IMainTool {
        /// <summary>
        /// Dialog title for every message this page shows.
        /// </summary>
        private static string ToolNameL => MenuIcons.S_ManageShort;
        /// <summary>
        /// Index of the row whose values were last copied into the edit boxes, or -1 when no row is
        /// selected. It lets the selection handler skip re-selections of the same row and put the
        /// selection back when the user refuses to discard edits.
        /// </summary>
        private int _PrevSelectedIdx = -1;
        /// <summary>
        /// Set by key-up in the shortcut boxes; cleared after a successful save, after a row is
        /// loaded, or when the user agrees to discard edits.
        /// </summary>
        private bool _ScDataChanged = false;
        private bool _AgDataChanged = false;

        public Shortcuts() {
            InitializeComponent();

            // Only built-in keys from A to Z are listed in the hint text. Add and Update still
            // reject any other character in UsedShortcuts.
            IEnumerable<char> exUpper = ShortcutsListHandler.UsedShortcuts.Where(shortcut => shortcut >= 'A' && shortcut <= 'Z');
            TBLOCK_Excluded.Text = Local.Format(Local.Shortcut_ExcludedLetters, string.Join(", ", exUpper));
            // Passes an empty path to the handler's Load, then binds the list and selects the
            // first row.
            this.LoadShortcutsFile();
            // Must run after InitializeComponent because it fills the axis combo box and binds its
            // list.
            this.LoadAxesGroups();
        }

        #region IMainTool implementation

        public void Connect(string axis) { }

        public void Disconnect() { }

        /// <summary>
        /// Leaves without asking when nothing is pending. Otherwise the dialog result decides, and
        /// the code treats true as consent to discard.
        /// </summary>
        public bool IsCanExitPage() {
            return !IsDataChanged() || ModalDialogHandler.Instance.Show(ToolNameL, CommonStrings.LooseChanges,
                EDialogTheme.owCommonTheme, Local.Yes, Local.No);
        }

        public bool IsDataChanged() {
            return _ScDataChanged || _AgDataChanged;
        }

        public bool IsAllowedConnected() {
            return true;
        }

        public bool DoShowCommunicationCombo() {
            return true;
        }

        public bool DoShowGeneralButtons() {
            return true;
        }

        public bool DoShowAxisCombo() {
            return false;
        }

        public void AxisChanged(string axis) { }

        public void ViewChanged(string newView) { }

        #endregion

        #region Shortcuts

        /// <summary>
        /// Checks run in this order: key present, key not built in, key not used by another
        /// shortcut. Only the first character is compared, and the XAML sets MaxLength to 1.
        /// </summary>
        private void BTN_AddShortcut_Click(object sender, RoutedEventArgs e) {
            if (string.IsNullOrEmpty(TB_ShortcutChar.Text)) {
                ModalDialogHandler.Instance.Show(ToolNameL, Local.Shortcut_SpecifyKey);
                return;
            }
            if (ShortcutsListHandler.UsedShortcuts.Any(c => c == TB_ShortcutChar.Text[0])) {
                ModalDialogHandler.Instance.Show(ToolNameL, Local.Shortcut_KeyBuiltIn);
                return;
            }

            if (IsShortcutInUse(TB_ShortcutChar.Text)) {
                ModalDialogHandler.Instance.Show(ToolNameL, Local.Shortcut_KeyInUse);
                return;
            }

            // Name and commands are not validated, so they may be empty.
            ShortcutsListHandler.Instance.ShortcutItems.Add(new ShortcutItem(TB_ShortcutName.Text, TB_ShortcutCmd.Text, TB_ShortcutChar.Text));
            SaveChanges();
            // Selecting the new last row fires SelectionChanged, which copies the item back into
            // the boxes. SaveChanges has already cleared the dirty flag, so no prompt appears.
            LBOX_Shortcuts.SelectedIndex = LBOX_Shortcuts.Items.Count - 1;
        }

        private void BTN_UpdateShortcut_Click(object sender, RoutedEventArgs e) {
            if (LBOX_Shortcuts.SelectedIndex < 0)
                return;

            if (string.IsNullOrEmpty(TB_ShortcutChar.Text)) {
                ModalDialogHandler.Instance.Show(ToolNameL, Local.Shortcut_SpecifyKey);
                return;
            }
            // Key checks run only when the key changed, so a shortcut's own key does not count as
            // in use. For example, renaming the item on "F" passes; changing its key to "G" fails
            // if another item already uses "G".
            if (ShortcutsListHandler.Instance.ShortcutItems[LBOX_Shortcuts.SelectedIndex].Key != TB_ShortcutChar.Text) {
                if (ShortcutsListHandler.UsedShortcuts.Any(c => c == TB_ShortcutChar.Text[0])) {
                    ModalDialogHandler.Instance.Show(ToolNameL, Local.Shortcut_KeyBuiltIn);
                    return;
                }

                if (IsShortcutInUse(TB_ShortcutChar.Text)) {
                    ModalDialogHandler.Instance.Show(ToolNameL, Local.Shortcut_KeyInUse);
                    return;
                }
            }

            int selIdx = LBOX_Shortcuts.SelectedIndex;
            // The row is replaced by a new ShortcutItem at the same index, so it keeps its place
            // in the list.
            ShortcutsListHandler.Instance.ShortcutItems.RemoveAt(selIdx);
            ShortcutsListHandler.Instance.ShortcutItems.Insert(selIdx, new ShortcutItem(TB_ShortcutName.Text, TB_ShortcutCmd.Text, TB_ShortcutChar.Text));
            SaveChanges();
            LBOX_Shortcuts.SelectedIndex = selIdx;
        }

        private void BTN_DeleteShortcut_Click(object sender, RoutedEventArgs e) {
            // Asks before discarding typed edits, because the selection changes afterwards.
            if (LBOX_Shortcuts.SelectedIndex < 0 || !IsLooseScChangesIfMade()) {
                return;
            }
            int toDeleteIdx = LBOX_Shortcuts.SelectedIndex;
            ShortcutsListHandler.Instance.ShortcutItems.RemoveAt(toDeleteIdx);
            SaveChanges();
            // Selects the row that moved into the deleted slot, or the new last row. For example,
            // deleting index 4 of 5 leaves 4 items and selects Math.Min(4, 3) = 3. An empty list
            // gives -1.
            LBOX_Shortcuts.SelectedIndex = Math.Min(toDeleteIdx, LBOX_Shortcuts.Items.Count - 1);
            // With no rows, SelectionChanged returns early and does not clear the boxes, so they
            // are cleared here.
            if (LBOX_Shortcuts.Items.Count == 0) {
                TB_ShortcutName.Text = "";
                TB_ShortcutCmd.Text = "";
                TB_ShortcutChar.Text = "";
                ClearScDataChanged();
                return;
            }
        }

        private void BTN_MoveUpShortcut_Click(object sender, RoutedEventArgs e) {
            // "<= 0" rules out both no selection and the top row.
            if (LBOX_Shortcuts.SelectedIndex <= 0 || !IsLooseScChangesIfMade()) {
                return;
            }

            if (!(LBOX_Shortcuts.SelectedItem is ShortcutItem item))
                return;

            int idx = LBOX_Shortcuts.SelectedIndex;
            ShortcutsListHandler.Instance.ShortcutItems.RemoveAt(idx);
            ShortcutsListHandler.Instance.ShortcutItems.Insert(idx - 1, item);
            LBOX_Shortcuts.SelectedIndex = idx - 1;
            SaveChanges();
        }

        private void BTN_MoveDownShortcut_Click(object sender, RoutedEventArgs e) {
            // The last row cannot move down.
            if (LBOX_Shortcuts.SelectedIndex < 0 || LBOX_Shortcuts.SelectedIndex == LBOX_Shortcuts.Items.Count - 1
                || !IsLooseScChangesIfMade()) {
                return;
            }

            if (!(LBOX_Shortcuts.SelectedItem is ShortcutItem item))
                return;

            int idx = LBOX_Shortcuts.SelectedIndex;
            ShortcutsListHandler.Instance.ShortcutItems.RemoveAt(idx);
            ShortcutsListHandler.Instance.ShortcutItems.Insert(idx + 1, item);
            LBOX_Shortcuts.SelectedIndex = idx + 1;
            SaveChanges();
        }

        private void BTN_LoadShortcut_Click(object sender, RoutedEventArgs e) {
            // Asks for confirmation only when existing items would be replaced.
            if (ShortcutsListHandler.Instance.ShortcutItems.Count > 0 && !ModalDialogHandler.Instance.Show(ToolNameL,
                Local.Shortcut_OverrideConfirm, EDialogTheme.owCommonTheme, Local.Yes, Local.No)) {
                return;
            }
            string selFile = BrowseDlgHelper.GetFileOpen("XML file|*.xml", "Shortcut_Load_StartDirectory");
            if (string.IsNullOrEmpty(selFile))
                return;

            // Clearing after the file dialog means a cancelled dialog leaves the list untouched.
            // Clearing before the load makes the file replace the list instead of merging into it.
            ShortcutsListHandler.Instance.ShortcutItems.Clear();
            LoadShortcutsFile(selFile);
            // An empty result is reported. The empty list is still saved below.
            if (ShortcutsListHandler.Instance.ShortcutItems.Count == 0) {
                ModalDialogHandler.Instance.Show(ToolNameL, Local.Shortcut_EmptyFile);
                ClearScDataChanged();
            }
            SaveChanges();
        }

        private void BTN_LoadAppendShortcut_Click(object sender, RoutedEventArgs e) {
            if (!IsLooseScChangesIfMade())
                return;
            string selFile = BrowseDlgHelper.GetFileOpen("XML file|*.xml", "Shortcut_LoadAppend_StartDirectory");
            if (string.IsNullOrEmpty(selFile))
                return;

            // A true result shows the duplicates message. The list is saved either way.
            if (ShortcutsListHandler.Instance.Append(selFile)) {
                ModalDialogHandler.Instance.Show(ToolNameL, Local.Shortcut_AppendDuplicates, EDialogTheme.owCommonTheme);
            }
            SaveChanges();
        }

        private void BTN_SaveAsShortcut_Click(object sender, RoutedEventArgs e) {
            if (!IsLooseScChangesIfMade())
                return;

            string saveFile = BrowseDlgHelper.GetFileSave("XML file|*.xml", "Shortcuts_SaveAsShortcut_StartDirectory");
            // An empty result means the save dialog was cancelled, and nothing is written.
            if (!string.IsNullOrEmpty(saveFile)) {
                SaveChanges(saveFile);
            }
        }

        //Ask for confirmation if data has been changed
        private bool IsLooseScChangesIfMade() {
            // Returns true when nothing is pending or the user agrees to discard.
            if (!_ScDataChanged)
                return true;

            if (!ModalDialogHandler.Instance.Show(ToolNameL, CommonStrings.LooseChanges, EDialogTheme.owCommonTheme, Local.Yes, Local.No)) {
                return false;
            }

            // Re-assigns ItemsSource and restores the selected index. It clears the flag directly,
            // not through ClearScDataChanged, so the boxes keep their text and blue colour.
            int selIdx = LBOX_Shortcuts.SelectedIndex;
            LBOX_Shortcuts.ItemsSource = ShortcutsListHandler.Instance.ShortcutItems;
            LBOX_Shortcuts.SelectedIndex = selIdx;
            _ScDataChanged = false;
            return true;
        }

        private bool IsShortcutInUse(string shortcut) {
            // Plain string equality, so "a" and "A" count as different keys.
            return ShortcutsListHandler.Instance.ShortcutItems.Any(d => d.Key == shortcut);
        }

        /// <summary>
        /// An empty path is handed to the handler's Save. If Save throws, the message is shown and
        /// _ScDataChanged stays set, so the edits still count as unsaved.
        /// </summary>
        private void SaveChanges(string path = "") {
            try {
                ShortcutsListHandler.Instance.Save(path);
                ClearScDataChanged();
            } catch (Exception e) {
                ModalDialogHandler.Instance.Show(ToolNameL, Local.Format(Local.Shortcut_SaveFailed, e.Message));
            }
        }

        private void ClearScDataChanged() {
            TB_ShortcutName.Foreground = Brushes.Black;
            TB_ShortcutCmd.Foreground = Brushes.Black;
            TB_ShortcutChar.Foreground = Brushes.Black;
            _ScDataChanged = false;
        }

        private void LoadShortcutsFile(string fileToLoad = "") {
            ShortcutsListHandler.Instance.Load(fileToLoad);
            LBOX_Shortcuts.ItemsSource = ShortcutsListHandler.Instance.ShortcutItems;
            // Selecting index 0 fires SelectionChanged, which fills the edit boxes from the first
            // item.
            LBOX_Shortcuts.SelectedIndex = 0;
        }

        private void TBOX_ScKeyUp(object sender, KeyEventArgs e) {
            ((TextBox)sender).Foreground = Commons.CLR_Blue;
            // Any released key marks the shortcut as dirty, including keys that change no text,
            // such as arrows.
            _ScDataChanged = true;
        }

        private void LBOX_Shortcuts_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (LBOX_Shortcuts.SelectedIndex < 0) {
                // Resetting to -1 makes the next real selection always load its item.
                _PrevSelectedIdx = -1;
                return;
            }

            // Skips the work when the index has not really changed.
            if (_PrevSelectedIdx == LBOX_Shortcuts.SelectedIndex)
                return;

            if (_ScDataChanged && !ModalDialogHandler.Instance.Show(ToolNameL, CommonStrings.LooseChanges,
                EDialogTheme.owCommonTheme, Local.Yes, Local.No)) {
                // Putting the old index back fires this handler again. It now equals
                // _PrevSelectedIdx, so it returns early without a second prompt.
                LBOX_Shortcuts.SelectedIndex = _PrevSelectedIdx;
                return;
            }

            if (!(LBOX_Shortcuts.SelectedItem is ShortcutItem item))
                return;

            TB_ShortcutName.Text = item.Name;
            TB_ShortcutCmd.Text = item.Commands;
            TB_ShortcutChar.Text = item.Key;
            _PrevSelectedIdx = LBOX_Shortcuts.SelectedIndex;
            // Loading a row counts as a clean state.
            ClearScDataChanged();
        }

        #endregion

        #region Axes Groups

        private void CBOX_CustomAxis_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Also fires when code sets SelectedItem. LBOX_AxesGroups_SelectionChanged clears the
            // flag again afterwards.
            _AgDataChanged = true;
            CBOX_CustomAxis.Foreground = Commons.CLR_Blue;
        }

        private void LBOX_AxesGroups_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (!(LBOX_AxesGroups.SelectedItem is AliasAxis item))
                return;

            // Setting the combo box fires CBOX_CustomAxis_SelectionChanged and marks the group
            // dirty. ClearAgDataChanged below undoes that.
            CBOX_CustomAxis.SelectedItem = item.CustomAxis;
            TBOX_AxesGroup.Text = item.AxesGroup;
            ClearAgDataChanged();
        }

        private void BTN_AddAxesGroup_Click(object sender, RoutedEventArgs e) {
            AliasAxis axesGroup = GetAxesGroup();
            // A null result means validation failed and a message was already shown.
            if (axesGroup == null)
                return;

            ShortcutsListHandler.Instance.AxesGroups.Add(axesGroup);
            SaveAxesGroup(ShortcutsListHandler.Instance.AxesGroups.Count - 1);
        }

        private void BTN_UpdateAxesGroup_Click(object sender, RoutedEventArgs e) {
            int selIdx = LBOX_AxesGroups.SelectedIndex;
            if (selIdx == -1) {
                ModalDialogHandler.Instance.Show(ToolNameL, Local.Shortcut_SelectToUpdate);
                return;
            }

            // The old entry is removed before GetAxesGroup runs, so the duplicate-axis check does
            // not reject the row's own letter. If validation fails, the old entry goes back at the
            // same index.
            AliasAxis oldAxesGroup = ShortcutsListHandler.Instance.AxesGroups[selIdx];
            ShortcutsListHandler.Instance.AxesGroups.RemoveAt(selIdx);
            AliasAxis axesGroup = GetAxesGroup();
            if (axesGroup != null) {
                ShortcutsListHandler.Instance.AxesGroups.Insert(selIdx, axesGroup);
            } else {
                ShortcutsListHandler.Instance.AxesGroups.Insert(selIdx, oldAxesGroup);
            }
            SaveAxesGroup(selIdx);
        }

        private void BTN_RemoveAxesGroup_Click(object sender, RoutedEventArgs e) {
            if (LBOX_AxesGroups.SelectedIndex < 0)
                return;
            int selIdx = LBOX_AxesGroups.SelectedIndex;
            ShortcutsListHandler.Instance.AxesGroups.RemoveAt(selIdx);
            if (ShortcutsListHandler.Instance.AxesGroups.Count == 0) {
                CBOX_CustomAxis.SelectedIndex = -1;
                TBOX_AxesGroup.Text = "";
            }
            // Selects the next row, or the new last one; -1 when no groups remain.
            SaveAxesGroup(Math.Min(selIdx, ShortcutsListHandler.Instance.AxesGroups.Count - 1));
        }

        /// <summary>
        /// Validation failures are thrown as exceptions and caught below. Every failure shows its
        /// message and returns null.
        /// </summary>
        private AliasAxis GetAxesGroup() {
            try {
                if (CBOX_CustomAxis.SelectedItem == null) {
                    throw new ArgumentException(Local.Shortcut_SelectAxis);
                }
                // Combo items are the boxed chars added in LoadAxesGroups, so the cast matches.
                char axis = (char)CBOX_CustomAxis.SelectedItem;
                string aliasAxis = TBOX_AxesGroup.Text;
                // Each axis letter can hold only one group. The group text is not validated and
                // may be empty.
                if (ShortcutsListHandler.Instance.AxesGroups.Any(d => d.CustomAxis == axis)) {
                    throw new ArgumentException(Local.Format(Local.Shortcut_AxisDefined, axis));
                }
                return new AliasAxis(axis, aliasAxis);
            } catch (Exception e) {
                ModalDialogHandler.Instance.Show(ToolNameL, e.Message);
                return null;
            }
        }

        private void LoadAxesGroups() {
            // Fills the combo box with the ten letters Q to Z.
            for (char i = 'Q'; i <= 'Z'; i++) { CBOX_CustomAxis.Items.Add(i); }
            LBOX_AxesGroups.ItemsSource = ShortcutsListHandler.Instance.AxesGroups;
            // Saves the current groups once when the page opens and selects the first row.
            SaveAxesGroup(0);
        }

        private void TBOX_GroupKeyUp(object sender, KeyEventArgs e) {
            TBOX_AxesGroup.Foreground = Commons.CLR_Blue;
            _AgDataChanged = true;
        }

        private void SaveAxesGroup(int setIndex) {
            // Writes every axis group, then sets the selection, which loads that row into the
            // editor. The flag is cleared last.
            ShortcutsListHandler.Instance.SaveAxesGroups();
            LBOX_AxesGroups.SelectedIndex = setIndex;
            ClearAgDataChanged();
        }

        private void ClearAgDataChanged() {
            // Touches only the axis-group fields and flag; the shortcut flag is left alone.
            TBOX_AxesGroup.Foreground = Brushes.Black;
            CBOX_CustomAxis.Foreground = Brushes.Black;
            _AgDataChanged = false;
        }

        #endregion
    }
}
