/*
 * Writes and reads a table of strings as the first sheet of an .xlsx file.
 */
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace GeneralServices
{
	public class OpenXmlHandler
	{

		public OpenXmlHandler()
		{
		}

		/// <summary>
		/// Each inner list is one row, written from column A; values are stored as text.
		/// </summary>
		public static void WriteTable(string fileName, List<List<string>> table)
		{
			using (var doc = SpreadsheetDocument.Create(fileName, SpreadsheetDocumentType.Workbook))
			{
				var workbookPart = doc.AddWorkbookPart();
				workbookPart.Workbook = new Workbook();
				var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
				var sheetData = new SheetData();
				worksheetPart.Worksheet = new Worksheet(sheetData);

				foreach (var rowValues in table)
				{
					var row = new Row();
					foreach (var value in rowValues)
					{
						row.Append(new Cell { DataType = CellValues.InlineString, InlineString = new InlineString(new Text(value ?? "")) });
					}
					sheetData.Append(row);
				}

				workbookPart.Workbook.AppendChild(new Sheets()).Append(
					new Sheet { Id = workbookPart.GetIdOfPart(worksheetPart), SheetId = 1, Name = "Sheet1" });
				workbookPart.Workbook.Save();
			}
		}

		/// <summary>
		/// One list per row of the first sheet, with a cell's text at its column's position; empty
		/// cells before a value read as "".
		/// </summary>
		public static List<List<string>> ReadTable(string fileName)
		{
			var table = new List<List<string>>();
			using (var doc = SpreadsheetDocument.Open(fileName, false))
			{
				var workbookPart = doc.WorkbookPart;
				var sheet = workbookPart.Workbook.Descendants<Sheet>().First();
				var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id);
				var sharedStrings = workbookPart.SharedStringTablePart?.SharedStringTable;

				foreach (var row in worksheetPart.Worksheet.Descendants<Row>())
				{
					var values = new List<string>();
					foreach (var cell in row.Elements<Cell>())
					{
						int column = cell.CellReference == null ? values.Count : ColumnIndex(cell.CellReference.Value);
						while (values.Count < column)
							values.Add("");
						values.Add(CellText(cell, sharedStrings));
					}
					table.Add(values);
				}
			}
			return table;
		}

		private static string CellText(Cell cell, SharedStringTable sharedStrings)
		{
			if (cell.DataType != null && cell.DataType.Value == CellValues.InlineString)
				return cell.InlineString?.InnerText ?? "";
			string value = cell.CellValue?.Text ?? "";
			if (cell.DataType != null && cell.DataType.Value == CellValues.SharedString && sharedStrings != null)
				return sharedStrings.ElementAt(int.Parse(value)).InnerText;
			return value;
		}

		/// <summary>
		/// Zero-based column of a reference such as "C7" (2).
		/// </summary>
		private static int ColumnIndex(string cellReference)
		{
			int index = 0;
			foreach (char c in cellReference.TakeWhile(char.IsLetter))
				index = index * 26 + (char.ToUpper(c) - 'A' + 1);
			return index - 1;
		}
	}
}
