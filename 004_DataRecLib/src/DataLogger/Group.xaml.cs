/*
 * Holds a list of up to five parameter names for one logging group and reports edits to its owner
 * through callback properties. Callers add, replace, remove, reorder or clear entries, and each of
 * these edits raises DataChanged. The _IgnoreChange flag stops selection changes made by the code
 * itself from reaching SelectedParamChanged. SetParameters and GetParameters convert between the
 * shown names and CAN description IDs, where 0 marks an empty slot.
 */
using SyvaZo;
using SyvaZo.Services;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DataRecLib.DataLogger
{
  /// <summary>
  /// Interaction logic for Group.xaml
  /// </summary>
  public partial class Group : UserControl
  {
    /// <summary>
    /// Fixed slot count: GetParameters always returns an array of this length, and AddParam refuses
    /// entries beyond it.
    /// </summary>
    public const int ParamsInGroup = 5;

    private int _GroupIdx;
    /// <summary>
    /// Set around list changes made in code so the SelectionChanged handler does not forward them.
    /// </summary>
    private bool _IgnoreChange;
    public Action<string> OnError { get; set; }
    public Action DataChanged { get; set; }
    public Action<string> SelectedParamChanged { get; set; }
    public Action<int, string> GroupFocused { get; set; }

    public string Axis { get; set; }

    /// <summary>
    /// Stored zero-based but shown one-based, so a value of 0 displays "Group 1:".
    /// </summary>
    public int GroupIdx
    {
      set
      {
        _GroupIdx = value;
        LBL_Group.Content = String.Format("Group {0}:", value + 1);
      }
    }

    public Brush BorderClr
    {
      set
      {
        LVIEW_Params.BorderBrush = value;
      }
    }

    /// <summary>
    /// Each new or edited entry starts in Commons.CLR_Blue until ClearDataChanged turns it black.
    /// </summary>
    private static TextBlock GetNewParam(string param)
    {
      return new TextBlock() { Text = param, Foreground = Commons.CLR_Blue };
    }

    private string SelectedParam
    {
      get { return (LVIEW_Params.SelectedItem as TextBlock)?.Text; }
    }

    private readonly CanDescriptionBuilder _CDB = new CanDescriptionBuilder();

    public Group()
    {
      InitializeComponent();

      // Only selection changes not flagged by _IgnoreChange reach SelectedParamChanged, which gets
      // null when nothing is selected.
      LVIEW_Params.SelectionChanged += (sender, args) =>
      {
        if (!_IgnoreChange)
        {
          SelectedParamChanged?.Invoke(SelectedParam);
        }
      };

      // Tells the owner which group gained focus and what is selected in it.
      LVIEW_Params.GotFocus += (sender, args) => GroupFocused?.Invoke(_GroupIdx, SelectedParam);
    }

    public void AddParam(string param)
    {
      // When five entries are already present, a sixth is rejected through OnError and nothing
      // changes.
      if (LVIEW_Params.Items.Count == ParamsInGroup)
      {
        OnError?.Invoke(String.Format("Up to {0} parameters per group allowed", ParamsInGroup));
        return;
      }

      _IgnoreChange = true;

      TextBlock txtBlock = GetNewParam(param);
      LVIEW_Params.Items.Add(txtBlock);
      // The new entry is selected while suppressed, so SelectedParamChanged is not raised for it.
      LVIEW_Params.SelectedItem = txtBlock;

      _IgnoreChange = false;
      DataChanged?.Invoke();
    }

    public void UpdateSelected(string param)
    {
      if (LVIEW_Params.SelectedItem == null)
      {
        return;
      }

      // Returns early without a selection; otherwise the entry is replaced with a new blue one at
      // the same index.
      _IgnoreChange = true;

      int index = LVIEW_Params.SelectedIndex;
      LVIEW_Params.Items.RemoveAt(index);
      LVIEW_Params.Items.Insert(index, GetNewParam(param));

      _IgnoreChange = false;

      // Selecting again after the flag is cleared lets listeners see the replaced value.
      LVIEW_Params.SelectedIndex = index;
      DataChanged?.Invoke();
    }

    public void RemoveSelected()
    {
      if (LVIEW_Params.SelectedItem == null)
      {
        return;
      }

      int index = LVIEW_Params.SelectedIndex;

      _IgnoreChange = true;
      LVIEW_Params.Items.Remove(LVIEW_Params.SelectedItem);
      _IgnoreChange = false;

      // Selects the item that moved into the removed slot, so removing index 1 of 4 selects the
      // former index 2; removing the last item selects nothing in code.
      if (index < LVIEW_Params.Items.Count)
      {
        LVIEW_Params.SelectedItem = LVIEW_Params.Items[index];
      }

      DataChanged?.Invoke();
    }

    public void SetParameters(List<int> parameters)
    {
      // Adds to the existing entries without raising DataChanged and skips zero IDs, so the zero
      // padding from GetParameters is dropped on the way back.
      _IgnoreChange = true;

      foreach (int canDesc in parameters)
      {
        if (canDesc == 0)
        {
          continue;
        }

        string param = _CDB.GetParameterFromCanDescription(canDesc, CommAPIWrapper.MessagesContainer);
        LVIEW_Params.Items.Add(GetNewParam(param));
      }

      _IgnoreChange = false;
    }

    /// <summary>
    /// Slots past the last entry stay 0, so two entries give [a, b, 0, 0, 0].
    /// </summary>
    public int[] GetParameters()
    {
      int[] parameters = new int[ParamsInGroup];

      for (int i = 0; i < parameters.Length; i++)
      {
        int canDescId = 0;
        if (i < LVIEW_Params.Items.Count)
        {
          canDescId = CommAPIWrapper.GetCanDescriptionFromParameter((LVIEW_Params.Items[i] as TextBlock).Text);
        }

        parameters[i] = canDescId;
      }

      return parameters;
    }

    public void ClearAll()
    {
      _IgnoreChange = true;
      LVIEW_Params.Items.Clear();
      _IgnoreChange = false;
      DataChanged?.Invoke();
    }

    /// <summary>
    /// Turns every entry black, ending the blue marking given to added, edited or moved entries.
    /// </summary>
    public void ClearDataChanged()
    {
      foreach (TextBlock txtBlock in LVIEW_Params.Items)
      {
        txtBlock.Foreground = System.Windows.Media.Brushes.Black;
      }
    }

    private void MoveUp_OnClick(object sender, RoutedEventArgs e)
    {
      int index = LVIEW_Params.SelectedIndex;
      // Index 0 (already at the top) and -1 (no selection) both leave the list unchanged.
      if (index > 0)
      {
        MoveItem(index - 1);
      }
    }

    private void MoveDown_OnClick(object sender, RoutedEventArgs e)
    {
      int index = LVIEW_Params.SelectedIndex;
      // Guards both the no-selection case (-1) and the last item.
      if (index >= 0 && index < LVIEW_Params.Items.Count - 1)
      {
        MoveItem(index + 1);
      }
    }

    /// <summary>
    /// offset is the target index; the selected item is removed, reinserted there in blue and
    /// selected again.
    /// </summary>
    private void MoveItem(int offset)
    {
      TextBlock txtBlock = LVIEW_Params.SelectedItem as TextBlock;

      _IgnoreChange = true;

      LVIEW_Params.Items.Remove(txtBlock);
      txtBlock.Foreground = Commons.CLR_Blue;
      LVIEW_Params.Items.Insert(offset, txtBlock);

      _IgnoreChange = false;
      LVIEW_Params.SelectedItem = txtBlock;

      DataChanged?.Invoke();
    }

    private void Remove_OnClick(object sender, RoutedEventArgs e)
    {
      // Removes the selected entry, or nothing when none is selected, and reports the edit.
      LVIEW_Params.Items.Remove(LVIEW_Params.SelectedItem);
      DataChanged?.Invoke();
    }

    private void RemoveAll_OnClick(object sender, RoutedEventArgs e)
    {
      LVIEW_Params.Items.Clear();
      DataChanged?.Invoke();
    }
  }
}
