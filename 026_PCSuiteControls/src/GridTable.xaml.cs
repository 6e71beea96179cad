/*
 * Builds a table of numeric text boxes under column and row headers. CreateTable first clears any
 * earlier table, then adds a column header and grid column per ColumnData, a row header and
 * fixed-height grid row per header string, then one integer or decimal box per cell. TableData
 * keeps those boxes indexed column first, then row. Every cell's change event is forwarded to
 * DataChangedEvent, and the validity and foreground helpers walk all cells. FieldHeight and
 * NeedBottomCellBorder are read only while building, so they must be set before CreateTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using PCSuiteCommons.CustomControls;

namespace PCSuiteControls
{
  /// <summary>
  /// Interaction logic for GridTable.xaml
  /// </summary>
  public partial class GridTable : System.Windows.Controls.UserControl
  {
    /// <summary>
    /// Raised with no arguments whenever any cell reports a change; when it is null nobody is
    /// notified.
    /// </summary>
    public Action DataChangedEvent { get; set; }

    /// <summary>
    /// Also true for an empty table, because All over an empty sequence returns true.
    /// </summary>
    public bool IsDataValid => TableData.All(d => d.All(dd => dd.IsValid));

    /// <summary>
    /// Indexed as TableData[column][row], matching the outer column loop in CreateTable.
    /// </summary>
    public List<List<SmartTextBox>> TableData { get; } = new();

    public System.Windows.Controls.Grid TableGrid => GRID_Table;

    public string TopLeftText
    {
      set => TBLOCK_TopLeft.Text = value;
    }

    public string ColumnsHeader
    {
      set
      {
        TBLOCK_ColumnsHeader.Text    = value;
        TBLOCK_ColumnsHeader.Visibility = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
      }
    }

    public double RowsHeadersWidth
    {
      set => SP_RowsHeaders.Width = value;
    }

    public bool NeedBottomCellBorder { get; set; }

    /// <summary>
    /// Height of each grid row and each row header, so the headers stay level with their rows.
    /// </summary>
    public int FieldHeight { get; set; } = 23;

    public int Offset { get; set; }

    public int NumOfRows { get; private set; }

    public int NumOfColumns { get; private set; }

    private readonly Thickness _ZeroMargin = new(0);

    private readonly Thickness _Padding = new(2);

    private bool              _IsAllowWheel;

    public GridTable()
    {
      this.InitializeComponent();
      TBLOCK_ColumnsHeader.Visibility = Visibility.Collapsed;
    }

    public void CreateTable(List<ColumnData> columnData,
                            RowsData         rowsData,
                            bool             isAllowWheel)
    {
      // The counts are stored before clearing, so a zero count still removes the old table and
      // leaves the control empty.
      NumOfRows   = rowsData.NumOfRows;
      NumOfColumns = columnData.Count;
      _IsAllowWheel = isAllowWheel;

      ClearTable();

      if (NumOfRows==0||NumOfColumns==0)
        return;

      for ( int i = 0; i < NumOfColumns; i++ )
      {
        SP_ColumnsHeaders.Children.Add(new System.Windows.Controls.TextBlock
                                        {
                                            Text              = columnData[i].Header,
                                            Width               = columnData[i].Width,
                                            TextAlignment       = TextAlignment.Center,
                                            Margin              = _ZeroMargin
                                        });


		// The same Width sizes both the header text and the grid column, which keeps each header
		// over its cells.
		GRID_Table.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition {Width = new GridLength(columnData[i].Width)});
      }

      for ( int i = 0; i < NumOfRows; i++ )
      {
        SP_RowsHeaders.Children.Add(new System.Windows.Controls.TextBlock
                                     {
                                         Text              = rowsData.Headers[i],
                                         Height              = FieldHeight,
                                         TextAlignment       = TextAlignment.Right,
                                         Margin              = _ZeroMargin,
                                         Padding             = _Padding
                                     });
		GRID_Table.RowDefinitions.Add(new System.Windows.Controls.RowDefinition {Height = new GridLength(FieldHeight)});
      }

      // The outer loop runs over columns, so each tlLine becomes one column of TableData.
      for ( int i = 0; i < NumOfColumns; i ++ )
      {
        List<SmartTextBox> tlLine = new();

        for (int j = 0; j < NumOfRows; j++)
        {
          SmartTextBox tlSTB = CreateSTB(i, j, columnData[i]);
          GRID_Table.Children.Add(tlSTB);
          tlLine.Add(tlSTB);
        }

        TableData.Add(tlLine);
      }
    }

    /// <summary>
    /// Removing an absent control does nothing; TableData is not changed.
    /// </summary>
    public void RemoveControlFromGrid(SmartTextBox control)
    {
      if (GRID_Table.Children.Contains(control))
      {
        GRID_Table.Children.Remove(control);
      }
    }

    /// <summary>
    /// Adding a control already present does nothing, which avoids a second-parent error from the
    /// Children collection.
    /// </summary>
    public void AddControlToGrid(SmartTextBox control)
    {
      if (!GRID_Table.Children.Contains(control))
      {
        GRID_Table.Children.Add(control);
      }
    }

    public void ClearChangedStatus()
    {
      foreach ( List<SmartTextBox> lineOfSTB in TableData )
      {
        foreach ( SmartTextBox stb in lineOfSTB )
        {
          stb.SetNormalForeground();
        }
      }
    }

    public void SetAllAsChanged()
    {
      foreach ( List<SmartTextBox> lineOfSTB in TableData )
      {
        foreach ( SmartTextBox stb in lineOfSTB )
        {
          stb.SetModifiedForeground();
        }
      }
    }

    /// <summary>
    /// Clears the text of every cell but keeps the cells and their layout.
    /// </summary>
    public void SetTableToEmpty()
    {
      foreach ( List<SmartTextBox> lineOfSTB in TableData )
      {
        foreach ( SmartTextBox stb in lineOfSTB )
        {
          stb.Text = "";
        }
      }
    }

    private void ClearTable()
    {
      SP_RowsHeaders.Children.Clear();
      SP_ColumnsHeaders.Children.Clear();

      GRID_Table.Children.Clear();
      GRID_Table.ColumnDefinitions.Clear();
      GRID_Table.RowDefinitions.Clear();

      // Each inner list is emptied before the outer list is cleared.
      foreach ( List<SmartTextBox> stbList in TableData )
      {
        stbList.Clear();
      }

      TableData.Clear();
    }

    private SmartTextBox CreateSTB(int gridColumn, int gridRow, ColumnData columnData)
    {
      SmartTextBox stb;

      // IsFloat selects a decimal box using NumOfDecDigits; otherwise an integer box is built and
      // NumOfDecDigits is ignored.
      if (columnData.IsFloat)
      {
        SmartDoubleTextBox tlSDTB = new()
        {
          DecPlaces = columnData.NumOfDecDigits
        };
        tlSDTB.DataChangedEvent += InvokeDataChanged;
        stb = tlSDTB;
      }
      else
      {
        SmartIntTextBox tlSITB = new();
        tlSITB.DataChangedEvent += InvokeDataChanged;
        stb                        = tlSITB;
      }

      bool   isLastRow    = NumOfRows - 1 == gridRow;
      // With 3 columns, columns 0 and 1 get a right border of 1 and column 2 gets 0. The last row
      // drops its bottom border unless NeedBottomCellBorder is set.
      double rightBorder = gridColumn != NumOfColumns - 1 ? 1.0 : 0.0;
      double bottomBorder = isLastRow && !NeedBottomCellBorder ? 0.0 : 1.0;

      stb.BorderThickness = new Thickness(0.0, 0.0, rightBorder, bottomBorder);
      stb.BorderBrush     = Brushes.Black;
      stb.IsReadOnly      = columnData.IsReadOnly;
      stb.IsPosOnly       = !columnData.IsAllowNegative;
      stb.IsAllowWheel    = _IsAllowWheel;
      stb.ToolTip         = columnData.Tooltip;

      stb.HorizontalContentAlignment = HorizontalAlignment.Center;
      stb.VerticalContentAlignment   = VerticalAlignment.Center;

      // Tab order is row by row even though cells are created column by column: with 3 columns,
      // row 1 column 2 gets 1*3+2 = 5.
      stb.TabIndex = gridRow*NumOfColumns + gridColumn;

      System.Windows.Controls.Grid.SetColumn(stb, gridColumn);
      System.Windows.Controls.Grid.SetRow(stb, gridRow);

      return stb;
    }

    #region EVENT HANDLERS

    /// <summary>
    /// Drops the sending cell and raises the table-wide event.
    /// </summary>
    private void InvokeDataChanged(SmartTextBox stb)
    {
      DataChangedEvent?.Invoke();
    }

    #endregion EVENT HANDLERS
    
    public class ColumnData
    {
      public bool   IsFloat          { get; set; }
      public bool   IsAllowNegative  { get; set; }
      public bool   IsReadOnly       { get; set; }
      public int    NumOfDecDigits   { get; set; }
      public string Header           { get; set; }
      public int    Width            { get; set; }
      public string Tooltip          { get; set; }
    }

    /// <summary>
    /// NumOfRows is derived from Headers, so the row count and the row labels always agree.
    /// </summary>
    public class RowsData
    {
      public List<string> Headers      { get; } = new();
      public int          NumOfRows => Headers.Count;
    }
  }
}
