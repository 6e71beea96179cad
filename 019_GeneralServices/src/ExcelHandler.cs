using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;
using Range = Microsoft.Office.Interop.Excel.Range;

namespace GeneralServices
{
	public class ExcelHandler
	{
		private string m_FilePath = "";

		private Application m_ExcelApp;
		private Workbook m_WorkBook;
		private Worksheet m_WorkSheet;

		private Range m_FileUsedRange;

		/// <summary>
		/// When the file is missing, a new workbook is created and m_FilePath still holds the path,
		/// so Save writes the new book there.
		/// </summary>
		public void OpenFile(string filePath, bool readOnly, bool openApp)
		{
			m_FilePath = filePath;

			m_ExcelApp = new Application();
			if (openApp)
			{
				m_ExcelApp.Visible = true;
			}

			// suppress alerts
			m_ExcelApp.DisplayAlerts = false;

			// open the workbook
			if (File.Exists(filePath))
			{
				m_WorkBook = m_ExcelApp.Workbooks.Open(
					filePath,
					0,                          // UpdateLinks
					readOnly,                   // ReadOnly
					5,                          // Format
					"",                         // Password
					"",                         // WriteResPassword
					true,                       // IgnoreReadOnlyRecommended
					XlPlatform.xlWindows,       // Origin
					"\t",                       // Delimiter
					false,                      // Editable
					false,                      // Notify
					0,                          // Converter
					true,                       // AddToMru
					1,                          // Local
					0                           // CorruptLoad
				);
			}
			else
			{
				m_WorkBook = m_ExcelApp.Workbooks.Add(Missing.Value);
			}

			// active worksheet
			m_WorkSheet = (Worksheet) m_WorkBook.ActiveSheet;

			// The used range is read once here; ReadFromFile works on this snapshot, not on cells
			// written later.
			m_FileUsedRange = m_WorkSheet.UsedRange;
		}

		/// <summary>
		/// This reuses the instance fields, so any file already opened on this handler is closed
		/// first, and the converted book is closed by the finally block.
		/// </summary>
		public void ConvertCsvToXls(string csvFile, string xlsFile)
		{
			try
			{
				CloseFile();
				m_ExcelApp = new Application();

				// open the workbook
				m_WorkBook = m_ExcelApp.Workbooks._Open(
					csvFile,
					Missing.Value,                          // UpdateLinks
					Missing.Value,                   // ReadOnly
					Missing.Value,                          // Format
					Missing.Value,                         // Password
					Missing.Value,                         // WriteResPassword
					Missing.Value,                       // IgnoreReadOnlyRecommended
					Missing.Value,       // Origin
					Missing.Value,                       // Delimiter
					false,                      // Editable
					Missing.Value,                      // Notify
					Missing.Value,                          // Converter
					false                        // AddToMru
				);

				m_WorkBook.SaveAs(
					xlsFile,    // Filename
					XlFileFormat.xlWorkbookNormal,    // file format
					Missing.Value,                    // Password
					Missing.Value,                    // WriteResPassword
					Missing.Value,                    // ReadOnlyRecommended
					Missing.Value,                    // CreateBackup
					XlSaveAsAccessMode.xlNoChange,
					Missing.Value,                    // ConflictResolution
					Missing.Value,                    // AddToMru
					Missing.Value,                    // TextCodepage
					Missing.Value,                    // TextVisualLayout
					Missing.Value                     // Local
				);
			}
			finally
			{
				CloseFile();
			}
		}

		/// <summary>
		/// Each COM object is released so the Excel process can exit; Close and Quit errors are
		/// ignored so release always runs.
		/// </summary>
		public void CloseFile()
		{
			if (m_FileUsedRange != null) ReleaseObject(m_FileUsedRange);

			if (m_WorkBook != null)
			{
				try
				{
					m_WorkBook.Close(false, false, false);
				}
				catch (Exception)
				{
				}

				ReleaseObject(m_WorkBook);
				m_WorkBook = null;
			}
			if (m_ExcelApp != null)
			{
				try
				{
					m_ExcelApp.Quit();
				}
				catch (Exception)
				{
				}
				
				ReleaseObject(m_ExcelApp);
				m_ExcelApp = null;

				// Collecting after the last release lets the runtime free remaining COM wrappers
				// that still hold Excel open.
				GC.Collect();
			}
			if (m_WorkSheet != null) ReleaseObject(m_WorkSheet);
		}

		/// <summary>
		/// Any SaveAs error is passed on to the caller, so a file that was not written is reported.
		/// </summary>
		public void Save()
		{
			try
			{
				m_WorkBook.SaveAs(
					m_FilePath, // Filename
					Missing.Value,     // file format
					Missing.Value,      // Password
					Missing.Value,      // WriteResPassword
					Missing.Value,      // ReadOnlyRecommended
					Missing.Value,      // CreateBackup
					XlSaveAsAccessMode.xlNoChange,
					Missing.Value,      // ConflictResolution
					Missing.Value,                    // AddToMru
					Missing.Value,                    // TextCodepage
					Missing.Value,                    // TextVisualLayout
					Missing.Value                     // Local
				);
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Returns one ArrayList per used row, holding raw Value2 cell values; Excel cells are
		/// 1-based, hence r + 1.
		/// </summary>
		public ArrayList ReadFromFile()
		{
			var rows = new ArrayList();
			for (int r = 0; r < m_FileUsedRange.Rows.Count; r++)
			{
				var cols = new ArrayList();
				for (int c = 1; c <= m_FileUsedRange.Columns.Count; c++)
				{
					cols.Add((m_FileUsedRange.Cells[r + 1, c] as Range).Value2);
				}
				rows.Add(cols);
			}

			return rows;
		}

		/// <summary>
		/// rowIndex is 0-based; row 0 writes to sheet row 1, column 0 to column A.
		/// </summary>
		public void WriteRowToFile(List<string> rowList, int rowIndex)
		{
			for (int c = 0; c < rowList.Count; c++)
			{
				m_WorkSheet.Cells[rowIndex + 1, c + 1] = rowList[c];
			}
		}

		private void ReleaseObject(object obj)
		{
			try
			{
				Marshal.ReleaseComObject(obj);
				obj = null;
			}
			catch
			{
				obj = null;
			}
			finally
			{
				GC.Collect();
			}
		}
	}
}
