// Stand-in for the SpreadsheetLight library: a one-sheet workbook of text and number cells with
// bold and top-border styles and fitted column widths, read from and saved to real .xlsx files
// through the Open XML SDK. A stand-in written for this project.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace SpreadsheetLight
{
    public class SLBorderSide
    {
        public BorderStyleValues BorderStyle = BorderStyleValues.None;
    }

    public class SLBorder
    {
        public readonly SLBorderSide TopBorder = new SLBorderSide();
    }

    public class SLStyle
    {
        public readonly SLBorder Border = new SLBorder();
        internal bool Bold;

        public void SetFontBold(bool isBold) => Bold = isBold;

        internal SLStyle Merge(SLStyle other)
        {
            var s = new SLStyle { Bold = Bold || other.Bold };
            s.Border.TopBorder.BorderStyle = other.Border.TopBorder.BorderStyle != BorderStyleValues.None
                ? other.Border.TopBorder.BorderStyle : Border.TopBorder.BorderStyle;
            return s;
        }
    }

    public class SLWorksheetStatistics
    {
        public int EndRowIndex { get; internal set; }
        public int EndColumnIndex { get; internal set; }
    }

    public class SLDocument : IDisposable
    {
        private sealed class CellData
        {
            public object Value;
            public SLStyle Style;
        }

        private readonly Dictionary<(int Row, int Col), CellData> _Cells = new Dictionary<(int Row, int Col), CellData>();
        private readonly Dictionary<int, double> _ColumnWidths = new Dictionary<int, double>();

        public SLDocument()
        {
        }

        /// <summary>
        /// Reads the first worksheet of an existing workbook.
        /// </summary>
        public SLDocument(string fileName)
        {
            // Only cell text is read: styles, number formats and column widths in the file are
            // dropped, so a number comes back as its stored string, such as "3.5".
            using (var doc = SpreadsheetDocument.Open(fileName, false))
            {
                WorkbookPart wb = doc.WorkbookPart;
                Sheet sheet = wb.Workbook.Sheets.Elements<Sheet>().First();
                var ws = (WorksheetPart)wb.GetPartById(sheet.Id);
                var shared = wb.SharedStringTablePart?.SharedStringTable.Elements<SharedStringItem>().Select(i => i.InnerText).ToList();
                foreach (Cell c in ws.Worksheet.Descendants<Cell>())
                {
                    (int row, int col) = ParseReference(c.CellReference);
                    string text = c.InlineString?.InnerText ?? c.CellValue?.Text ?? "";
                    if (c.DataType != null && c.DataType.Value == CellValues.SharedString && shared != null)
                        text = shared[int.Parse(text, CultureInfo.InvariantCulture)];
                    _Cells[(row, col)] = new CellData { Value = text };
                }
            }
        }

        public SLStyle CreateStyle() => new SLStyle();

        /// <summary>
        /// Always returns true here, with no check of the indices, whereas SpreadsheetLight returns
        /// false when the row or column index is invalid.
        /// </summary>
        public bool SetCellValue(int row, int column, string value) => Set(row, column, value);
        public bool SetCellValue(int row, int column, int value) => Set(row, column, value);
        public bool SetCellValue(int row, int column, double value) => Set(row, column, value);

        private bool Set(int row, int column, object value)
        {
            Cell(row, column).Value = value;
            return true;
        }

        private CellData Cell(int row, int column)
        {
            if (!_Cells.TryGetValue((row, column), out CellData c))
                _Cells[(row, column)] = c = new CellData();
            return c;
        }

        public bool SetCellStyle(int row, int column, SLStyle style) => SetCellStyle(row, column, row, column, style);

        /// <summary>
        /// Styles every cell of the rectangle; the style adds to what a cell already has.
        /// </summary>
        public bool SetCellStyle(int startRow, int startColumn, int endRow, int endColumn, SLStyle style)
        {
            // Returns true even for invalid indices, unlike SpreadsheetLight, which returns false
            // for them; a start past the end styles nothing.
            for (int r = startRow; r <= endRow; r++)
                for (int c = startColumn; c <= endColumn; c++)
                {
                    CellData cell = Cell(r, c);
                    cell.Style = cell.Style == null ? style : cell.Style.Merge(style);
                }
            return true;
        }

        public string GetCellValueAsString(int row, int column)
        {
            return _Cells.TryGetValue((row, column), out CellData c) && c.Value != null
                ? Convert.ToString(c.Value, CultureInfo.InvariantCulture) : "";
        }

        public int GetCellValueAsInt32(int row, int column)
        {
            double.TryParse(GetCellValueAsString(row, column), NumberStyles.Float, CultureInfo.InvariantCulture, out double v);
            return (int)v;
        }

        public SLWorksheetStatistics GetWorksheetStatistics()
        {
            var used = _Cells.Where(c => c.Value.Value != null).Select(c => c.Key).ToList();
            return new SLWorksheetStatistics
            {
                EndRowIndex = used.Count == 0 ? 0 : used.Max(k => k.Row),
                EndColumnIndex = used.Count == 0 ? 0 : used.Max(k => k.Col)
            };
        }

        /// <summary>
        /// Widens the columns to their longest text; column 0 counts as 1.
        /// </summary>
        public void AutoFitColumn(int startColumnIndex, int endColumnIndex)
        {
            for (int col = Math.Max(1, startColumnIndex); col <= endColumnIndex; col++)
            {
                int len = _Cells.Where(c => c.Key.Col == col).Select(c => GetCellValueAsString(c.Key.Row, col).Length).DefaultIfEmpty(0).Max();
                // The width is estimated from character count instead of being measured with the
                // cell font as SpreadsheetLight does: a longest text of 10 characters gives 10 ×
                // 1.1 + 2 = 13, capped at 255.
                if (len > 0) _ColumnWidths[col] = Math.Min(255, len * 1.1 + 2);
            }
        }

        public void SaveAs(string fileName)
        {
            using (var doc = SpreadsheetDocument.Create(fileName, SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart wb = doc.AddWorkbookPart();
                wb.Workbook = new Workbook();
                var styles = new List<(bool Bold, BorderStyleValues Top)> { (false, BorderStyleValues.None) };
                var sheetData = new SheetData();
                foreach (var rowCells in _Cells.Where(c => c.Value.Value != null || c.Value.Style != null).GroupBy(c => c.Key.Row).OrderBy(g => g.Key))
                {
                    var row = new Row { RowIndex = (uint)rowCells.Key };
                    foreach (var kv in rowCells.OrderBy(c => c.Key.Col))
                    {
                        var cell = new Cell { CellReference = Reference(kv.Key.Row, kv.Key.Col) };
                        object v = kv.Value.Value;
                        if (v is string s)
                        {
                            cell.DataType = CellValues.InlineString;
                            cell.InlineString = new InlineString(new Text(s));
                        }
                        else if (v != null)
                        {
                            cell.CellValue = new CellValue(Convert.ToString(v, CultureInfo.InvariantCulture));
                        }
                        if (kv.Value.Style != null)
                        {
                            var key = (kv.Value.Style.Bold, kv.Value.Style.Border.TopBorder.BorderStyle);
                            int idx = styles.IndexOf(key);
                            if (idx < 0) { styles.Add(key); idx = styles.Count - 1; }
                            cell.StyleIndex = (uint)idx;
                        }
                        row.Append(cell);
                    }
                    sheetData.Append(row);
                }
                var sheetPart = wb.AddNewPart<WorksheetPart>();
                var worksheet = new Worksheet();
                if (_ColumnWidths.Count > 0)
                    worksheet.Append(new Columns(_ColumnWidths.OrderBy(c => c.Key).Select(c =>
                        new Column { Min = (uint)c.Key, Max = (uint)c.Key, Width = c.Value, CustomWidth = true })));
                worksheet.Append(sheetData);
                sheetPart.Worksheet = worksheet;
                WriteStyles(wb, styles);
                // Only one worksheet, named Sheet1, is written, and of each style only bold and
                // the top border are kept.
                wb.Workbook.AppendChild(new Sheets(new Sheet { Id = wb.GetIdOfPart(sheetPart), SheetId = 1, Name = "Sheet1" }));
                wb.Workbook.Save();
            }
        }

        /// <summary>
        /// Fonts 0 plain and 1 bold; one border per top style; one cell format per used pair.
        /// </summary>
        private static void WriteStyles(WorkbookPart wb, List<(bool Bold, BorderStyleValues Top)> styles)
        {
            var tops = styles.Select(s => s.Top).Distinct().ToList();
            if (!tops.Contains(BorderStyleValues.None)) tops.Insert(0, BorderStyleValues.None);
            var part = wb.AddNewPart<WorkbookStylesPart>();
            part.Stylesheet = new Stylesheet(
                new Fonts(new Font(), new Font(new Bold())),
                new Fills(new Fill(new PatternFill { PatternType = PatternValues.None }), new Fill(new PatternFill { PatternType = PatternValues.Gray125 })),
                new Borders(tops.Select(t => new Border(new LeftBorder(), new RightBorder(),
                    t == BorderStyleValues.None ? new TopBorder() : new TopBorder { Style = t }, new BottomBorder(), new DiagonalBorder()))),
                new CellFormats(styles.Select(s => new CellFormat
                {
                    FontId = s.Bold ? 1u : 0u, FillId = 0, BorderId = (uint)tops.IndexOf(s.Top),
                    ApplyFont = s.Bold, ApplyBorder = s.Top != BorderStyleValues.None
                })));
            part.Stylesheet.Save();
        }

        private static string Reference(int row, int col)
        {
            string letters = "";
            for (int c = col; c > 0; c = (c - 1) / 26) letters = (char)('A' + (c - 1) % 26) + letters;
            return letters + row.ToString(CultureInfo.InvariantCulture);
        }

        private static (int Row, int Col) ParseReference(string reference)
        {
            int col = 0, i = 0;
            for (; i < reference.Length && char.IsLetter(reference[i]); i++) col = col * 26 + (char.ToUpperInvariant(reference[i]) - 'A' + 1);
            return (int.Parse(reference.Substring(i), CultureInfo.InvariantCulture), col);
        }

        /// <summary>
        /// Empty, since no package stays open after the constructor or SaveAs returns.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
