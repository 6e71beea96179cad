/*
 * Edits two lists held by the ShortcutsListHandler singleton: shortcut items (name, commands, key
 * text) and alias axes that map a custom axis letter from Q to Z to an axes-group string. Each
 * button handler checks the form, changes the handler's list by index, saves it through Save or
 * SaveAxesGroups, and then sets a list selection. Selecting a list item copies it into the form.
 * Typing marks the form with two dirty flags and blue text, and clearing a flag turns the text
 * black again. The shortcut flag makes the page ask the user before a selection change, a reorder,
 * a load or a save-as discards edits, and both flags feed the exit prompt in IsCanExitPage.
 */
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteCommons;
using PCSuiteControls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for Shortcuts.
    /// </summary>
    public partial class Shortcuts : UserControl, IMainTool
    {
        #region Fields (3)

        /// <summary>
        /// Set by key-up in the shortcut text boxes. Cleared by ClearScDataChanged and by
        /// IsLooseScChangesIfMade after the user agrees to discard edits.
        /// </summary>
        private bool _ScDataChanged;
        /// <summary>
        /// Set by typing in the axes-group box or by changing the custom axis combo. IsDataChanged
        /// is the only code that reads it, so it affects the exit prompt but not list navigation.
        /// </summary>
        private bool _AgDataChanged;

        #endregion Fields

        #region Properties (1)

        /// <summary>
        /// Title shown on every dialog this page opens.
        /// </summary>
        private static string ToolNameL { get { return QualaTix.MenuIcons.S_ManageShort; } }

        #endregion Properties

        #region Constructors (1)

        /// <summary>
        /// InitializeComponent must run first, because the remaining steps read and fill the named
        /// controls.
        /// </summary>
        public Shortcuts()
        {
            InitializeComponent();
            // Keeps only the uppercase built-in keys for the hint; for built-ins 'C', 'x' and '3',
            // the hint shows just C.
            var excluded = ShortcutsListHandler.UsedShortcuts.Where(shortcut => shortcut >= 'A' && shortcut <= 'Z');
            TBLOCK_Excluded.Text = "(letters only, excluding " + string.Join(", ", excluded) + ")";
            LoadShortcutsFile();
            LoadAxesGroups();
        }

        #endregion Constructors

        #region Indexers (0)

        #endregion Indexers

        #region Methods (30)

        /// <summary>
        /// Index of the shortcut last copied into the form, or -1 when none is. It lets
        /// SelectionChanged restore a refused selection and skip the event that restoring raises.
        /// </summary>
        private int _PrevSelectedIdx = -1;

        #region Methods

        #region Public

        /// <summary>
        /// Connect to the terminal's driver.
        /// </summary>
        /// <param name="axis">The selected axis.</param>
        public void Connect(string axis) { }

        /// <summary>
        /// Disconnect from the terminal's driver.
        /// </summary>
        public void Disconnect() { }

        /// <summary>
        /// Check for unsaved data changes; if any, ask the user whether to discard them.
        /// <returns>True if the user want to leave without saving.</returns>
        /// </summary>
        public bool IsCanExitPage() { return (!IsDataChanged() || (ModalDialogHandler.Instance.Show(ToolNameL, "Are you sure you wish to lose your changes?", EDialogTheme.PCSuite, "Yes", "No"))); }

        /// <summary>
        /// Check whether shortcuts or axes groups have unsaved changes.
        /// </summary>
        public bool IsDataChanged() { return _ScDataChanged || _AgDataChanged; }

        ///<summary>
        /// Check if AC connect is required.
        /// </summary>
        public bool IsAllowedConnected() => true;

        ///<summary>
        /// Check if has communication combo.
        /// </summary>
        public bool DoShowCommunicationCombo() => true;

        ///<summary>
        /// Check if has general buttons.
        /// </summary>
        public bool DoShowGeneralButtons() => true;

        ///<summary>
        /// Check if has axis combo.
        /// </summary>
        public bool DoShowAxisCombo() => true;

        ///<summary>
        /// Update axis changes in ui.
        /// </summary>
        public void AxisChanged(string axis) { }

        /// <summary>
        /// Update view changes in ui.
        /// </summary>
        public void ViewChanged(string newView) { }

        #endregion Public

        #region Shortcuts

        /// <summary>
        /// The checks run in order: empty key, built-in key, key already used. The built-in check
        /// compares only the first character, so "QX" is rejected when 'Q' is built in. The in-use
        /// check compares the whole string.
        /// </summary>
        private void BTN_AddShortcut_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(TB_ShortcutChar.Text))
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Please specify a shortcut key.", EDialogTheme.PCSuite);
                return;
            }

            if (ShortcutsListHandler.UsedShortcuts.Any(c => c == TB_ShortcutChar.Text[0]))
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "The selected control key is a built-in shortcut of the terminal", EDialogTheme.PCSuite);
                return;
            }

            if (IsShortcutInUse(TB_ShortcutChar.Text))
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "The selected control key is already in use", EDialogTheme.PCSuite);
                return;
            }

            ShortcutsListHandler.Instance.ShortcutItems.Add(new ShortcutItem(TB_ShortcutName.Text, TB_ShortcutCmd.Text, TB_ShortcutChar.Text));
            SaveChanges();
            // The list box is bound to the handler's collection, so the new item is at Count - 1.
            // Selecting it loads it into the form through SelectionChanged.
            LBOX_Shortcuts.SelectedIndex = LBOX_Shortcuts.Items.Count - 1;
        }

        private void BTN_UpdateShortcut_Click(object sender, RoutedEventArgs e)
        {
            if (LBOX_Shortcuts.SelectedIndex < 0)
                return;
            if (string.IsNullOrEmpty(TB_ShortcutChar.Text))
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Please specify a shortcut key", EDialogTheme.PCSuite);
                return;
            }
            // The built-in and duplicate checks are skipped when the key is unchanged, so an item
            // can keep its own key without clashing with itself.
            if (ShortcutsListHandler.Instance.ShortcutItems[LBOX_Shortcuts.SelectedIndex].Key != TB_ShortcutChar.Text)
            {
                if (ShortcutsListHandler.UsedShortcuts.Any(c => c == TB_ShortcutChar.Text[0]))
                {
                    ModalDialogHandler.Instance.Show(ToolNameL, "The selected control key is a built-in shortcut of the terminal", EDialogTheme.PCSuite);
                    return;
                }

                if (IsShortcutInUse(TB_ShortcutChar.Text))
                {
                    ModalDialogHandler.Instance.Show(ToolNameL, "The selected control key is already in use", EDialogTheme.PCSuite);
                    return;
                }
            }
            int selectedIdx = LBOX_Shortcuts.SelectedIndex;
            // The item is replaced by removing it and inserting a new one at the same index, so it
            // keeps its place in the list.
            ShortcutsListHandler.Instance.ShortcutItems.RemoveAt(selectedIdx);
            ShortcutsListHandler.Instance.ShortcutItems.Insert(selectedIdx,
                        new ShortcutItem(TB_ShortcutName.Text, TB_ShortcutCmd.Text, TB_ShortcutChar.Text));
            SaveChanges();
            LBOX_Shortcuts.SelectedIndex = selectedIdx;
        }

        private void BTN_DeleteShortcut_Click(object sender, RoutedEventArgs e)
        {
            // The page asks the user only when the form has unsaved edits. An unedited item is
            // deleted without confirmation.
            if (LBOX_Shortcuts.SelectedIndex < 0 || !IsLooseScChangesIfMade()) return;
            int selectedIdx = LBOX_Shortcuts.SelectedIndex;
            ShortcutsListHandler.Instance.ShortcutItems.RemoveAt(selectedIdx);
            SaveChanges();
            // Keeps the selection at the same position, within range: deleting index 2 of 3 gives
            // Min(2, 1) = 1. An empty list gives Min(0, -1) = -1, which means no selection.
            LBOX_Shortcuts.SelectedIndex = Math.Min(selectedIdx, LBOX_Shortcuts.Items.Count - 1);
            if (LBOX_Shortcuts.Items.Count == 0)
            {
                // No item remains to show, so the form is blanked and marked clean.
                TB_ShortcutName.Text = TB_ShortcutCmd.Text = TB_ShortcutChar.Text = "";
                ClearScDataChanged();
            }
        }

        private void BTN_MoveUpShortcut_Click(object sender, RoutedEventArgs e)
        {
            // Index 0 cannot move up. A negative index also stops here.
            if (LBOX_Shortcuts.SelectedIndex <= 0 || !IsLooseScChangesIfMade()) return;
            var sc = LBOX_Shortcuts.SelectedItem as ShortcutItem;
            if (sc == null) return;
            int selectedIdx = LBOX_Shortcuts.SelectedIndex;
            ShortcutsListHandler.Instance.ShortcutItems.RemoveAt(selectedIdx);
            // The same ShortcutItem instance is reinserted one place earlier. The selection
            // follows it before the list is saved.
            ShortcutsListHandler.Instance.ShortcutItems.Insert(selectedIdx - 1, sc);
            LBOX_Shortcuts.SelectedIndex = selectedIdx - 1;
            SaveChanges();
        }

        private void BTN_MoveDownShortcut_Click(object sender, RoutedEventArgs e)
        {
            // The last item cannot move down, and no selection means nothing to move.
            if (LBOX_Shortcuts.SelectedIndex < 0 || LBOX_Shortcuts.SelectedIndex == LBOX_Shortcuts.Items.Count - 1
                || !IsLooseScChangesIfMade()) return;
            var sc = LBOX_Shortcuts.SelectedItem as ShortcutItem;
            if (sc == null) return;
            int selectedIdx = LBOX_Shortcuts.SelectedIndex;
            ShortcutsListHandler.Instance.ShortcutItems.RemoveAt(selectedIdx);
            ShortcutsListHandler.Instance.ShortcutItems.Insert(selectedIdx + 1, sc);
            LBOX_Shortcuts.SelectedIndex = selectedIdx + 1;
            SaveChanges();
        }

        private void BTN_LoadShortcut_Click(object sender, RoutedEventArgs e)
        {
            // The overwrite prompt appears only when the list has items, and it comes before the
            // file browser, so cancelling either step leaves the list unchanged.
            if (ShortcutsListHandler.Instance.ShortcutItems.Count > 0 && !ModalDialogHandler.Instance.Show(ToolNameL,
                                                      "Are you sure you wish to override the shortcuts list?",
                                                      EDialogTheme.PCSuite, "Yes", "No"))
                return;
            var path = BrowseDlgHelper.GetFileOpen("XML file|*.xml", "Shortcut_Load_StartDirectory");
            if (string.IsNullOrEmpty(path)) return;
            // The current items are cleared before LoadShortcutsFile fills the list, rebinds it
            // and selects index 0.
            ShortcutsListHandler.Instance.ShortcutItems.Clear();
            LoadShortcutsFile(path);
            if (ShortcutsListHandler.Instance.ShortcutItems.Count == 0)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Empty shortcuts file was loaded", EDialogTheme.PCSuite);
                ClearScDataChanged();
            }
            // Saves the loaded list through Save with an empty path, the same call that runs after
            // every edit.
            SaveChanges();
        }

        private void BTN_LoadAppendShortcut_Click(object sender, RoutedEventArgs e)
        {
            if (!IsLooseScChangesIfMade()) return;
            var path = BrowseDlgHelper.GetFileOpen("XML file|*.xml", "Shortcut_LoadAppend_StartDirectory");
            if (string.IsNullOrEmpty(path)) return;
            // A true result is reported to the user as shortcuts skipped because of duplicates.
            // The list is saved either way.
            if (ShortcutsListHandler.Instance.Append(path))
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Some shortcuts couldn't be appended, due to duplications", EDialogTheme.PCSuite);
            }
            SaveChanges();
        }

        private void BTN_SaveAsShortcut_Click(object sender, RoutedEventArgs e)
        {
            if (!IsLooseScChangesIfMade()) return;
            // Cancelling the dialog returns an empty path, and then nothing is written.
            var path = BrowseDlgHelper.GetFileSave("XML file|*.xml", "Shortcuts_SaveAsShortcut_StartDirectory");
            if (!string.IsNullOrEmpty(path))
                SaveChanges(path);
        }

        /// <summary>
        /// Returns true when there are no edits to lose or the user agrees to discard them.
        /// Re-assigning ItemsSource would reset the selection, so the index is kept and set again
        /// afterwards.
        /// </summary>
        private bool IsLooseScChangesIfMade()
        {
            if (!_ScDataChanged) return true;
            if (!ModalDialogHandler.Instance.Show(ToolNameL, "Are you sure you wish to lose your changes?", EDialogTheme.PCSuite, "Yes", "No")) return false;
            int selectedIdx = LBOX_Shortcuts.SelectedIndex;
            LBOX_Shortcuts.ItemsSource = ShortcutsListHandler.Instance.ShortcutItems;
            LBOX_Shortcuts.SelectedIndex = selectedIdx;
            _ScDataChanged = false;
            return true;
        }

        /// <summary>
        /// Exact string comparison against every stored key, including the item being edited, which
        /// is why Update checks only changed keys.
        /// </summary>
        private bool IsShortcutInUse(string shortcut)
        {
            return ShortcutsListHandler.Instance.ShortcutItems.Any(d => d.Key == shortcut);
        }

        /// <summary>
        /// If Save throws, the message is shown and ClearScDataChanged is skipped, so the form
        /// still counts as unsaved.
        /// </summary>
        private void SaveChanges(string path = "")
        {
            try
            {
                ShortcutsListHandler.Instance.Save(path);
                ClearScDataChanged();
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Failed saving Shortcuts file: " + e.Message, EDialogTheme.PCSuite);
            }
        }

        /// <summary>
        /// Black text marks the form as matching the stored item. Blue text is set on key-up.
        /// </summary>
        private void ClearScDataChanged()
        {
            TB_ShortcutName.Foreground = TB_ShortcutCmd.Foreground = TB_ShortcutChar.Foreground = Brushes.Black;
            _ScDataChanged = false;
        }

        /// <summary>
        /// An empty argument is passed when the page is built, and a browsed path when the user
        /// loads a file. Either way the list is rebound and the first item selected.
        /// </summary>
        private void LoadShortcutsFile(string fileToLoad = "")
        {
            ShortcutsListHandler.Instance.Load(fileToLoad);
            LBOX_Shortcuts.ItemsSource = ShortcutsListHandler.Instance.ShortcutItems;
            LBOX_Shortcuts.SelectedIndex = 0;
        }

        /// <summary>
        /// The key pressed is not checked, so every key-up in these boxes marks the form dirty.
        /// </summary>
        private void TBOX_ScKeyUp(object sender, KeyEventArgs e)
        {
            (sender as TextBox).Foreground = Commons.CLR_Blue;
            _ScDataChanged = true;
        }

        private void LBOX_Shortcuts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (LBOX_Shortcuts.SelectedIndex < 0)
            {
                // With no selection, the next selection always loads into the form, even at the
                // old index.
                _PrevSelectedIdx = -1;
                return;
            }
            // Setting SelectedIndex back to _PrevSelectedIdx raises this event again. This check
            // ends that second call. For example, the user edits item 2, clicks item 4 and answers
            // No: the selection goes back to 2, the event returns here, and the edits stay in the
            // form.
            if (_PrevSelectedIdx == LBOX_Shortcuts.SelectedIndex) return;
            if (_ScDataChanged && !ModalDialogHandler.Instance.Show(ToolNameL, "Are you sure you wish to lose your changes?", EDialogTheme.PCSuite, "Yes", "No"))
            {
                LBOX_Shortcuts.SelectedIndex = _PrevSelectedIdx;
                return;
            }

            var sc = LBOX_Shortcuts.SelectedItem as ShortcutItem;
            if (sc == null) return;
            TB_ShortcutName.Text = sc.Name;
            TB_ShortcutCmd.Text = sc.Commands;
            TB_ShortcutChar.Text = sc.Key;
            // The index is recorded only after the form holds the item, so a refused change goes
            // back to the last item actually shown.
            _PrevSelectedIdx = LBOX_Shortcuts.SelectedIndex;
            ClearScDataChanged();
        }
        #endregion

        #region AxesGroups

        /// <summary>
        /// This also fires when LBOX_AxesGroups_SelectionChanged sets the combo from code. That
        /// handler clears the flag right after.
        /// </summary>
        private void CBOX_CustomAxis_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _AgDataChanged = true;
            CBOX_CustomAxis.Foreground = Commons.CLR_Blue;
        }

        private void LBOX_AxesGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null result, from no selection or a non-AliasAxis item, leaves the form as it is.
            var alias = LBOX_AxesGroups.SelectedItem as AliasAxis;
            if (alias == null) return;
            CBOX_CustomAxis.SelectedItem = alias.CustomAxis;
            TBOX_AxesGroup.Text = alias.AxesGroup;
            ClearAgDataChanged();
        }

        private void BTN_AddAxesGroup_Click(object sender, RoutedEventArgs e)
        {
            // GetAxesGroup has already shown the reason when it returns null.
            var alias = GetAxesGroup();
            if (alias == null) return;
            ShortcutsListHandler.Instance.AxesGroups.Add(alias);
            SaveAxesGroup(ShortcutsListHandler.Instance.AxesGroups.Count - 1);
        }

        private void BTN_UpdateAxesGroup_Click(object sender, RoutedEventArgs e)
        {
            int selectedIdx = LBOX_AxesGroups.SelectedIndex;
            if (selectedIdx == -1)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Please select an item to update", EDialogTheme.PCSuite);
                return;
            }
            var prevAxesGroup = ShortcutsListHandler.Instance.AxesGroups[selectedIdx];

            // The old entry is removed before GetAxesGroup runs, so its own axis does not count as
            // a duplicate. For example, an entry with axis R and new group text still passes with
            // R.
            ShortcutsListHandler.Instance.AxesGroups.RemoveAt(selectedIdx);
            var cur = GetAxesGroup();
            if (cur != null)
            {
                ShortcutsListHandler.Instance.AxesGroups.Insert(selectedIdx, cur);
            }
            else
            {
                // When validation fails, the original entry goes back to the same index, so the
                // list is unchanged.
                ShortcutsListHandler.Instance.AxesGroups.Insert(selectedIdx, prevAxesGroup);
            }
            SaveAxesGroup(selectedIdx);
        }

        private void BTN_RemoveAxesGroup_Click(object sender, RoutedEventArgs e)
        {
            // The selected group is removed without any confirmation.
            if (LBOX_AxesGroups.SelectedIndex < 0) return;
            int selectedIdx = LBOX_AxesGroups.SelectedIndex;
            ShortcutsListHandler.Instance.AxesGroups.RemoveAt(selectedIdx);
            if (ShortcutsListHandler.Instance.AxesGroups.Count == 0)
            {
                CBOX_CustomAxis.SelectedIndex = -1;
                TBOX_AxesGroup.Text = "";
            }
            // Same clamping as shortcut delete: removing the last entry selects the new last one,
            // and an empty list gives -1.
            SaveAxesGroup(Math.Min(selectedIdx, ShortcutsListHandler.Instance.AxesGroups.Count - 1));
        }

        /// <summary>
        /// Validation errors are thrown as exceptions, caught here, shown in a dialog, and turned
        /// into a null result. The group text is not checked and may be empty.
        /// </summary>
        private AliasAxis GetAxesGroup()
        {
            try
            {
                if (CBOX_CustomAxis.SelectedItem == null) throw new ArgumentException("Please select an axis");
                // The cast holds because LoadAxesGroups fills the combo only with char values.
                var axis = (char)CBOX_CustomAxis.SelectedItem;
                var axesGroup = TBOX_AxesGroup.Text;
                // Each custom axis letter may appear in at most one group.
                if (ShortcutsListHandler.Instance.AxesGroups.Any(d => d.CustomAxis == axis))
                {
                    throw new ArgumentException(String.Format("Custom axis '{0}' is already defined", axis));
                }
                return new AliasAxis(axis, axesGroup);
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, ex.Message, EDialogTheme.PCSuite);
                return null;
            }
        }

        private void LoadAxesGroups()
        {
            // Offers the ten letters Q to Z as custom axes.
            for (char c = 'Q'; c <= 'Z'; ++c)
            {
                CBOX_CustomAxis.Items.Add(c);
            }

            LBOX_AxesGroups.ItemsSource = ShortcutsListHandler.Instance.AxesGroups;
            // Saves the groups and selects index 0 when the page is built, which also fills the
            // form with the first group.
            SaveAxesGroup(0);
        }

        private void TBOX_GroupKeyUp(object sender, KeyEventArgs e)
        {
            TBOX_AxesGroup.Foreground = Commons.CLR_Blue;
            _AgDataChanged = true;
        }

        /// <summary>
        /// Every axes-group change ends here. Setting the selection raises
        /// LBOX_AxesGroups_SelectionChanged, which copies the selected entry back into the form.
        /// </summary>
        private void SaveAxesGroup(int setIndex)
        {
            ShortcutsListHandler.Instance.SaveAxesGroups();
            LBOX_AxesGroups.SelectedIndex = setIndex;
            ClearAgDataChanged();
        }

        private void ClearAgDataChanged()
        {
            // Black text shows that the form matches the stored entry, as opposed to blue after an
            // edit.
            TBOX_AxesGroup.Foreground = CBOX_CustomAxis.Foreground = Brushes.Black;
            _AgDataChanged = false;
        }

        #endregion
        #endregion
        #endregion Methods
    }
}
