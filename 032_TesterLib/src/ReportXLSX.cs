/*
 * Builds an XLSX test report with SpreadsheetLight, writing one row at a time through the shared
 * row cursor R. CreateReport resets R to 1 and fills the sections in order: title, general data,
 * PTP motion settings, overall result, test definitions, detailed results and the overall result
 * again. Every helper writes at row R and moves it forward, so the order of calls decides the
 * layout. Each row is a list of string, int or double cells laid out from column SC to the right.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DocumentFormat.OpenXml.Spreadsheet;
using GeneralServices;
using SpreadsheetLight;
using TesterLib.Models;

namespace TesterLib
{
	/// <summary>
	/// Creates a XLSX report at the end of the test
	/// </summary>
	static class ReportXLSX
	{
		/// <summary>
		/// Column index of the first cell in every row; SpreadsheetLight indexes are 1-based.
		/// </summary>
		private const int SC = 1; // Start cell
		private const int LastCol = 100; // Last column for style formatting
		/// <summary>
		/// Row cursor shared by all methods here; AddRow writes to it and then adds one, and a bare
		/// R++ leaves an empty row.
		/// </summary>
		private static int R;

		/// <summary>
		/// Builds dir + type\machineName\sn, creates that folder if needed and returns a path
		/// without extension. Example: type "Ptp", machine "M1", sn "7" gives dir + "Ptp\M1\7\Ptp_"
		/// + the formatted start time. dir is joined with no separator, so it must end in one.
		/// </summary>
		public static string GetReportFilePathNoExt( DateTime startTime, string type, string machineName, string sn )
		{
			string dir = SettingsHandler.Instance.PCSuiteDir;
			string suffix = type + "\\" + machineName + "\\" + sn;
			string d = dir + suffix;
			if( !Directory.Exists( d ) ) Directory.CreateDirectory( d );
			return d + "\\" + type + "_" + CommonStrings.ToFileNameDT( startTime );
		}

		public static void CreateReport( string filePath, RunSequence rs, string endReason )
		{
			// Must be reset here because R is static and keeps its value from the last report.
			R = 1;
			SLDocument sl = new SLDocument();
			SLStyle s = sl.CreateStyle();
			s.Border.TopBorder.BorderStyle = BorderStyleValues.Thin;

			// First the setup

			// Title
			AddRow( sl, SC, new List<object>{ "Test Report: " + rs.TestsS.TestDesc.TestName }, true );
			// AddRow has already moved R on, so the top border goes on the row below the heading
			// and draws a line under it.
			sl.SetCellStyle( R, SC, R, LastCol, s );
			R += 2;

			// General
			AddRow( sl, SC, new List<object>{ "General information:" }, true );
			sl.SetCellStyle( R, SC, R, LastCol, s );
			R++;
			AddRow( sl, SC, new List<object>{ "Machine name:", rs.MachineName }, false );
			AddRow( sl, SC, new List<object>{ "Machine S/N:", rs.MachineSN }, false );
			AddRow( sl, SC, new List<object>{ "Operator name:", rs.OperatorName }, false );
			AddRow( sl, SC, new List<object>{ "Test notes:", rs.TestNotes }, false );
			AddRow( sl, SC, new List<object>{ "Test definitions file:", Path.GetFileName( filePath ) }, false );
			R++;

			// PTP motion params
			AddRow( sl, SC, new List<object>{ "PTP motion to test location parameters:" }, true );
			sl.SetCellStyle( R, SC, R, LastCol, s );
			R++;
			AddRow( sl, SC, rs.GlobalS.BrowseFileM.ReportString, false );
			foreach( AxisModel a in rs.GlobalS.CheckedAxes )
				AddRow(
					sl,
					SC,
					new List<object>
					{
						$"Axis {a.Axis}:", "Accel.", a.Accel, "Decel.", a.Decel, "Accel. Factor", a.AccelFactor, "Speed", a.Speed, "Smooth", a.SmoothValue
					},
					false );
			AddRow(
				sl,
				SC,
				new List<object> { "Maximal duration of the PTP motion to test location", rs.GlobalS.PTPTimeoutMsec, "msec" },
				false );
			AddRow( sl, SC, new List<object> { "Wait after moving to a test location, before starting the test", rs.GlobalS.WaitAfterPTPMsec, "msec" }, false );

			// The same list feeds the summary, the definitions and the results, so test numbers
			// match across all three sections.
			List<TestBaseModel> tests = rs.TestsS.Tests;

			// Then the overall results
			AddOverallTestsResult( sl, tests, endReason );

			// Then the tests definitions
			R++;
			AddRow( sl, SC, new List<object>{ "Tests definitions:" }, true );
			sl.SetCellStyle( R, SC, R, LastCol, s );
			for( int i = 0; i < tests.Count; i++ )
			{
				AddTestDef( sl, tests[i], i + 1 );
			}

			// Then the tests results
			R++;
			AddRow( sl, SC, new List<object>{ "Detailed tests results:" }, true );
			sl.SetCellStyle( R, SC, R, LastCol, s );
			for( int i = 0; i < tests.Count; i++ )
			{
				AddTestResult( sl, tests[i], i + 1 );
			}

			// Then the end reason
			AddOverallTestsResult( sl, tests, endReason );

			// Sizes every column up to LastCol to fit its content, once all rows have been
			// written.
			sl.AutoFitColumn( 0, LastCol );

			sl.SaveAs( filePath );
		}

		/// <summary>
		/// Writes the overall summary block, which CreateReport calls twice. The result is "Passed"
		/// only when every test in the list passed, so a test that was not run also makes it
		/// "Failed". Example: 5 tests, 4 run, 4 passed gives "Failed", "4 of 5", "4 of 4" and "0 of
		/// 4".
		/// </summary>
		private static void AddOverallTestsResult( SLDocument sl, List<TestBaseModel> tests, string endReason )
		{
			SLStyle s = sl.CreateStyle();
			s.Border.TopBorder.BorderStyle = BorderStyleValues.Thin;
			R++;
			TestBaseModel.GetNumPerformedPassed( tests, out int numPerformed, out int numPassed );
			AddRow( sl, SC, new List<object> { "Overall tests result:", numPassed == tests.Count ? "Passed" : "Failed" }, true );
			sl.SetCellStyle( R, SC, R, LastCol, s );
			R++;
			AddRow( sl, SC, new List<object> { "Test sequence ended due to:", endReason }, false );
			AddRow(
				sl,
				SC,
				new List<object> { "Number of tests performed:", $"{numPerformed} of {tests.Count}" },
				false );
			AddRow( sl, SC, new List<object> { "Number of tests passed:", $"{numPassed} of {numPerformed}" }, false );
			AddRow(
				sl,
				SC,
				new List<object> { "Number of tests failed:", $"{numPerformed - numPassed} of {numPerformed}" },
				false );
		}

		private static void AddTestDef( SLDocument sl, TestBaseModel test, int testNum )
		{
			R++;
			AddRow( sl, SC, new List<object>{ string.Format( "Tests #{0}:", testNum ), test.TestName }, true );
			foreach( List<object> row in test.GetTestDefinitions() )
				AddRow( sl, SC, row, false );
		}

		/// <summary>
		/// Writes the header row "Test #n", the name and the status, then the rows from
		/// GetTestResults. The status is "Not performed" when Result is null, otherwise the
		/// result's own pass check against the test's FailuresThreshold.
		/// </summary>
		private static void AddTestResult( SLDocument sl, TestBaseModel test, int testNum )
		{
			// No need to add notes of the tests...
			R++;
			string res = "Not performed";
			if( test.Result != null )
			{
				bool isSuccess = test.Result.IsPassed( test.FailuresThreshold );
				res = test.Result.FormatStatus( isSuccess, test.FailuresThreshold );
			}
			AddRow( sl, SC, new List<object> { string.Format( "Test #{0}:", testNum ), test.TestName, res }, true );
			foreach( List<object> row in test.GetTestResults() )
				AddRow( sl, SC, row, false );
		}

		/// <summary>
		/// Writes vals into row R, one cell per item from startCell on, and then advances R. An
		/// item must be a string, int or double: any other type throws ArgumentException, and a
		/// null item fails when GetType is called on it.
		/// </summary>
		private static void AddRow( SLDocument sl, int startCell, List<object> vals, bool isBold = false )
		{
			SLStyle bold = sl.CreateStyle();
			bold.SetFontBold( true );
			for( int i = 0; i < vals.Count; i++ )
			{
				int c = startCell + i;
				if( vals[i] is string ) sl.SetCellValue( R, c, (string)vals[i] );
				else if( vals[i] is int ) sl.SetCellValue( R, c, (int)vals[i] );
				else if( vals[i] is double ) sl.SetCellValue( R, c, (double)vals[i] );
				else throw new ArgumentException( $"Unsupported value type: {vals[i].GetType()}" );
				if( isBold ) sl.SetCellStyle( R, c, bold );
			}

			R++;
		}
	}
}
