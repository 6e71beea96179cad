/*
 * Reads and writes a spline buffer parameter spreadsheet. The file constructor finds each section
 * by searching the sheet for a fixed label, then reads the values to the right of that label or
 * below it. WriteSplineData lays out a header, a legend and the data so that the same labels sit
 * where the reader looks for them. Both directions share the label constants and the public
 * properties. Every row or column read stops at the first empty cell.
 */
using QualaTix;
using SpreadsheetLight;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GeneralServices
{
    public class OpenXmlHandlerSpline
    {
        /// <summary>
        /// These texts are written as labels and also searched for by exact, case-sensitive match
        /// when loading, so changing one breaks reading of files already saved.
        /// </summary>
        public const string SplineTypeStr = "Spline Type";
        public const string LeftSlopeStr = "Left Slope";
        public const string RightSlopeStr = "Right Slope";
        public const string SplineDegreeStr = "Spline Degree";
        public const string NumberOfCyclesStr = "Number of Cycles";
        public const string PrimeAxisStr = "Prime Axis";
        public const string MemberAxesStr = "Member Axes";

        public int SplineDegree { get; set; }
        public int NumOfCycles { get; set; }
        public char PrimeAxis { get; set; }
        /// <summary>
        /// Member axis letters in sheet order; each letter is also a key of MAxesToBuffPos, whose
        /// list is the column read from below that letter. A letter repeated in the file appears
        /// twice here, but the dictionary keeps only the later column.
        /// </summary>
        public List<char> MAxes { get; } = new List<char>();
        public Dictionary<char, List<int>> MAxesToBuffPos { get; } = new Dictionary<char, List<int>>();
        public List<int> BuffTime { get; set; }
        /// <summary>
        /// These lists hold boxed values so that FillRow can write them back by type. The loader
        /// stores ints here and doubles in the slope lists; FillRow skips values of any other type.
        /// </summary>
        public List<object> SplineTypes { get; set; }
        public List<object> LeftSlopes { get; set; }
        public List<object> RightSlopes { get; set; }

        // blank constructor to be used for writing
        public OpenXmlHandlerSpline()
        { }

        // load existing parameters from selected file             
        public OpenXmlHandlerSpline(string fileName)
        {
            using (SLDocument sl = new SLDocument(fileName))
            {
                // The end row and end column of the used range bound the label search in
                // FindCellByKey.
                SLWorksheetStatistics stats = sl.GetWorksheetStatistics();
                int nCol = stats.EndColumnIndex;
                int nRow = stats.EndRowIndex;

                // spline degree
                SplineDegree = GetAdjacentCellIntVal(sl, nCol, nRow, SplineDegreeStr);

                // num of cycles
                NumOfCycles = GetAdjacentCellIntVal(sl, nCol, nRow, NumberOfCyclesStr);

                // read Prime Axis
                FindCellByKey(sl, nCol, nRow, PrimeAxisStr, out int cPrimeAxis, out int rPrimeAxis);
                // The axis letter is the first character of the cell right of the label, so that
                // cell must not be empty; cPrimeAxis now points at the letter's column.
                PrimeAxis = sl.GetCellValueAsString(rPrimeAxis, ++cPrimeAxis)[0];

                // read BuffTime[] col
                List<int> BuffTimes = GetIntsColumn(sl, ++rPrimeAxis, cPrimeAxis);
                if (BuffTimes.Count == 0)
                {
                    throw new Exception(Local.EmptyTimeColumn);
                }
                if (BuffTimes[0] == 0)
                {
                    throw new Exception(Local.FirstTimeEntryZero);
                }
                // Each entry must exceed the one before it, except that a following zero is not
                // checked. For example, [10, 20, 0] passes, while [10, 10] throws naming positions
                // 1 and 2, which are 1-based places in the column.
                for( int i = 0; i < BuffTimes.Count - 1; i++) 
                {
                    double time2 = BuffTimes[i + 1];
                    if ((time2 != 0) && (time2 <= BuffTimes[i]))
                    {
                        throw new Exception(Local.Format(Local.TimeValuesAscending, i + 1, i + 2));                        
                    }
                }
                BuffTime = BuffTimes;

                // read Member Axes
                FindCellByKey(sl, nCol, nRow, MemberAxesStr, out int cMemAxes, out int rMemAxes);
                string sMemberAxis = sl.GetCellValueAsString(rMemAxes, ++cMemAxes);
                // Letters are read rightward from the cell after the label until a blank cell;
                // each letter's position column starts one row below the letter row.
                while (!string.IsNullOrEmpty(sMemberAxis))
                {                    
                    MAxes.Add(sMemberAxis[0]);
                    MAxesToBuffPos[sMemberAxis[0]] = GetIntsColumn(sl, rMemAxes + 1, cMemAxes);
                    sMemberAxis = sl.GetCellValueAsString(rMemAxes, ++cMemAxes);
                }

                // read Spline Types row
                FindCellByKey(sl, nCol, nRow, SplineTypeStr, out int cSplineType, out int rSplineType);
                // Each cell after the label is parsed on its own, so a non-numeric cell throws
                // from int.Parse or double.Parse; double.Parse uses the current culture's decimal
                // separator.
                SplineTypes = GetRowValues(sl, rSplineType, ++cSplineType, int.Parse).Select(d => (object)d).ToList();

                // read L-Slopes
                FindCellByKey(sl, nCol, nRow, LeftSlopeStr, out int cLSlope, out int rLSlope);
                LeftSlopes = GetRowValues(sl, rLSlope, ++cLSlope, double.Parse).Select(d => (object)d).ToList();

                // read R-Slopes
                FindCellByKey(sl, nCol, nRow, RightSlopeStr, out int cRSlope, out int rRSlope);
                RightSlopes = GetRowValues(sl, rRSlope, ++cRSlope, double.Parse).Select(d => (object)d).ToList();
            }
        }

        // write parameters to chosen file name in output folder
        public void WriteSplineData(string fileName, int maxTableIdx)
        {
            // Builds a new workbook and saves it as fileName. maxTableIdx decides how many rows
            // the time and position table takes.
            using (SLDocument sl = new SLDocument())
            {
                int row = 1;

                // System Stuff
                SLStyle lineStyle = sl.CreateStyle();
                lineStyle.Border.TopBorder.BorderStyle = DocumentFormat.OpenXml.Spreadsheet.BorderStyleValues.Thin;
                SLStyle bold = sl.CreateStyle();
                bold.SetFontBold(true);

                sl.SetCellValue(row, 1, "Spline Buffer parameters file");
                sl.SetCellStyle(row++, 1, bold);

                FillRow(sl, row++, 1, new List<object>() { "Created:", CommonStrings.ToDisplayDT(DateTime.Now) });
                FillRow(sl, row++, 1, new List<object>() { "PCSuite version:", AssemblyVersionContainer.Version });
                FillRow(sl, row++, 1, new List<object>() { "Controller Type:", ProductsContainer.Instance.GetNameByID(SyvaZo.CommAPIWrapper.IdentityContainer.ProductType) });
                FillRow(sl, row++, 1, new List<object>() { "Controller FW version:", SyvaZo.CommAPIWrapper.Versions.FirmwareVersionStr });

                row++;
                FillRow(sl, row, 1, new List<object>() { "Legend:" });
                sl.SetCellStyle(row++, 1, bold);  //"Legend:"
                FillRow(sl, row++, 1, new List<object>() { "Spline Degree:", "1=Linear Interpolation", "2=Parabolic Spline", "3=Cubic Spline" });
                FillRow(sl, row++, 1, new List<object>() { "Spline Type:", "0=User Defined (including Slope)", "1=Natural Interpolation", "2=Multi-Cycle motion" });
                FillRow(sl, row++, 1, new List<object>() { "Prime Axis:", "column of BuffTime[] values, in [msec]" });
                FillRow(sl, row++, 1, new List<object>() { "Member Axes:", "column(s) of BuffPos[] values, in [counts]" });

                row++;
                FillRow(sl, row, 1, new List<object>() { "* Start of data *", "* Keep this format *", "* This row is mandatory *" });
                sl.SetCellStyle(row, 1, row, 3, bold);  //"* Start of data *"
                // Gives rows row and row+1, columns 1 to 10, a thin top border, so a line runs
                // above the marker row and above the row after it.
                sl.SetCellStyle(row, 1, row + 1, 10, lineStyle);  // border above "* Start of data *"
                row++;

                FillRow(sl, row++, 1, new List<object>() { SplineDegreeStr, SplineDegree });
                FillRow(sl, row++, 1, new List<object>() { NumberOfCyclesStr, NumOfCycles });

                row++;
                // LIST BEGINS
                List<object> listAxes = new List<object>() { PrimeAxisStr, PrimeAxis.ToString(), MemberAxesStr };
                foreach (char ax in MAxes)
                {
                    listAxes.Add(ax.ToString());
                }
                FillRow(sl, row++, 1, new List<object>() { "", "BuffTime[], in [msec]", "BuffPos[], in [counts]" });
                // The prime letter goes in as a string because FillRow skips chars; member letters
                // follow from column 4, matching the constructor's reading order.
                FillRow(sl, row++, 1, listAxes);

                // Times go in column 2 under the prime letter, and member i's positions go in
                // column 4+i under its letter, starting on the row after the letters.
                FillIntColumn(sl, row, 2, BuffTime);

                for (int i = 0; i < MAxes.Count; i++)
                {
                    FillIntColumn(sl, row, 4 + i, MAxesToBuffPos[MAxes[i]]);
                }
                // Skips maxTableIdx+1 rows past the table start: with maxTableIdx 9, the spline
                // type row lands 10 rows below the first time value.
                row += maxTableIdx + 1;
                // LIST ENDS

                FillRow(sl, row++, 3, SplineTypes);
                // The spline type row above and these slope rows start at column 3. The loader
                // finds each row by its label and reads from the cell right of it, so a list's
                // items from its second onward fall under the member axis columns.
                FillRow(sl, row++, 3, LeftSlopes);
                FillRow(sl, row++, 3, RightSlopes);

                sl.AutoFitColumn(0, 3);
                sl.SaveAs(fileName);
            }
        }

        private static int GetAdjacentCellIntVal(SLDocument sl, int nCol, int nRow, string key)
        {
            FindCellByKey(sl, nCol, nRow, key, out int cCon, out int rCon);
            return sl.GetCellValueAsInt32(rCon, ++cCon);
        }

        private static List<int> GetIntsColumn(SLDocument sl, int row, int column)
        {
            List<int> ints = new List<int>();
            string sVal = sl.GetCellValueAsString(row, column);
            while (!string.IsNullOrEmpty(sVal))
            {
                ints.Add(int.Parse(sVal));
                sVal = sl.GetCellValueAsString(++row, column); // read next value
            }
            return ints;
        }

        private static List<T> GetRowValues<T>(SLDocument sl, int row, int column, Func<string, T> parse)
        {
            List<T> values = new List<T>();
            string sVal = sl.GetCellValueAsString(row, column);
            while (!string.IsNullOrEmpty(sVal))
            {
                values.Add(parse(sVal));
                sVal = sl.GetCellValueAsString(row, ++column); // read next value
            }
            return values;
        }

        // frequntly used utility methods ---------------------------
        private static void FindCellByKey(SLDocument sl, int nCol, int nRow, string key, out int column, out int row)
        {
            // Scans column by column, top to bottom within each column, and returns the first
            // exact match, so a copy of the label in an earlier column wins. Throws when the label
            // is absent.
            for (int i = 1; i <= nCol; i++)
            {
                for (int j = 1; j <= nRow; j++)
                {
                    if (sl.GetCellValueAsString(j, i) == key)
                    {
                        column = i;
                        row = j;
                        return;
                    }
                }
            }
            throw new Exception(Local.Format(Local.KeyNotFound, key));
        }

        private static void FillRow(SLDocument sl, int row, int startCell, List<object> vals)
        {
            for (int i = 0; i < vals.Count; i++)
            {
                int idx = startCell + i;
                if (vals[i] is string) { sl.SetCellValue(row, idx, (string)vals[i]); }
                else if (vals[i] is int) { sl.SetCellValue(row, idx, (int)vals[i]); }
                else if (vals[i] is double) { sl.SetCellValue(row, idx, (double)vals[i]); }
            }
        }

        private static void FillIntColumn(SLDocument sl, int row, int startCell, List<int> vals)
        {
            for (int i = 0; i < vals.Count; i++)
            {
                sl.SetCellValue(row + i, startCell, vals[i]);
            }
        }
    }
}
