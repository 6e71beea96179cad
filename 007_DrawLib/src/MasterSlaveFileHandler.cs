/*
 * Loads and saves a two-column master/slave table as comma-separated text, together with key lines
 * for the spline type index, the left and right slopes and the master gap. Reading clears the grid
 * and fills both the grid and the caller's master and slave lists from each numeric pair, then
 * returns the key values as raw strings. The MasterSlaveFileData overloads convert those strings
 * to numbers and back. Writing puts the grid rows first and the four key lines after them,
 * formatting the slopes in the invariant culture. When no path is given, both directions only show
 * a prompt.
 */
using PCSuiteCommons;
using PCSuiteControls;
using PCSuiteControlsForms;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Windows.Media;

namespace DrawLib
{
    public static class MasterSlaveFileHandler
    {
        const string InsertPath = "Please insert Master / Slave file path";

        const string SplineTypeIdxStr = "SplineTypeIdx";
        const string LeftSlopeStr = "LeftSlope";
        const string RightSlopeStr = "RightSlope";
        const string MasterGapStr = "MasterGap";

        public static void ReadMasterSlaveFile(
            string filePath, SimpleTable simpleTable_MasterSlave, ref List<double> master, ref List<double> slave,
            out string splineTypeIdx, out string leftSlope, out string rightSlope, out string masterGap)
        {
            // The out values are cleared before any early return, so a missing path or a null
            // table leaves every key as an empty string, which the data overload maps to 0.
            splineTypeIdx = "";
            leftSlope = "";
            rightSlope = "";
            masterGap = "";

            if (string.IsNullOrEmpty(filePath))
            {
                ModalDialogHandler.Instance.Show(
                    ControllerData.ToolNameL, InsertPath);
                return;
            }

            if (simpleTable_MasterSlave == null) { return; }
            // Existing rows are removed, but master and slave are only appended to, so pairs from
            // the file land after anything the lists already hold.
            simpleTable_MasterSlave.DeleteAllRow();

            using (StreamReader reader = new StreamReader(filePath))
            {
                string line = reader.ReadLine();
                int rowIndex = 0;
                while (line != null)
                {
                    // A line without a comma gives one element and is skipped.
                    string[] splitted = line.Split(',');
                    if (splitted.Length < 2)
                    {
                        line = reader.ReadLine();
                        continue;
                    }

                    // Key lines must match the first field exactly, including case, and only the
                    // second field is kept; if a key appears twice, its last value wins.
                    if (splitted[0] == SplineTypeIdxStr)
                    {
                        splineTypeIdx = splitted[1];
                        line = reader.ReadLine();
                        continue;
                    }

                    if (splitted[0] == LeftSlopeStr)
                    {
                        leftSlope = splitted[1];
                        line = reader.ReadLine();
                        continue;
                    }

                    if (splitted[0] == RightSlopeStr)
                    {
                        rightSlope = splitted[1];
                        line = reader.ReadLine();
                        continue;
                    }

                    if (splitted[0] == MasterGapStr)
                    {
                        masterGap = splitted[1];
                        line = reader.ReadLine();
                        continue;
                    }

                    // A line of two empty fields, such as ",", ends reading at once, and every
                    // later line, key lines included, is ignored.
                    if (splitted[0] == "" && splitted[1] == "")
                    { return; }

                    simpleTable_MasterSlave.AddRow();

                    double masterValue;
                    double slaveValue;
                    // NumberStyles.Float with the invariant culture accepts "2.5" or "1e3" but no
                    // thousands separator, so the line "0,100" gives master 0 and slave 100.
                    if (double.TryParse(splitted[0], NumberStyles.Float, CultureInfo.InvariantCulture, out masterValue) &&
                        double.TryParse(splitted[1], NumberStyles.Float, CultureInfo.InvariantCulture, out slaveValue))
                    {
                        simpleTable_MasterSlave.SetTextToCell(rowIndex, 0, 
                            masterValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        Color color = Commons.CLR_Blue.Color;
                        simpleTable_MasterSlave.SetCellForeColor(rowIndex, 0, 
                            color.A, color.R, color.G, color.B);
                        simpleTable_MasterSlave.SetTextToCell(rowIndex, 1,
                            slaveValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        simpleTable_MasterSlave.SetCellForeColor(rowIndex, 1,
                            color.A, color.R, color.G, color.B);

                        // Only the first parsed pair is checked; a nonzero master there turns the
                        // cell dark red and throws, which keeps that pair out of master and slave
                        // and skips the rest of the file.
                        if (rowIndex == 0 && masterValue != 0)
                        {
                            ModalDialogHandler.Instance.Show(ControllerData.ToolNameL, "The first Master value of the table must be 0");
                            color = Commons.CLR_RedDark.Color;
                            simpleTable_MasterSlave.SetCellForeColor(rowIndex, 0,
                                color.A, color.R, color.G, color.B);
                            throw new ArgumentException();
                        }

                        master.Add(masterValue);
                        slave.Add(slaveValue);

                        rowIndex++;
                    }
                    else
                    {
                        // A pair that fails to parse adds nothing to master or slave and does not
                        // advance rowIndex.
                        line = reader.ReadLine();
                        continue;
                    }

                    line = reader.ReadLine();
                }
            }
        }

        /// <summary>
        /// Reads data.FilePath into data.Table and data.Master/Slave, then sets the spline type,
        /// slopes and master gap from the key lines; a missing key leaves 0.
        /// </summary>
        public static void ReadMasterSlaveFile(MasterSlaveFileData data)
        {
            List<double> master = data.Master, slave = data.Slave;
            ReadMasterSlaveFile(data.FilePath, data.Table, ref master, ref slave,
                out string splineTypeIdx, out string leftSlope, out string rightSlope, out string masterGap);
            data.Master = master;
            data.Slave = slave;
            // SplineTypeIdx and MasterGap use int.Parse with the current culture, so a value like
            // "2.5" throws FormatException, while the slopes are parsed in the invariant culture
            // as the writer formats them.
            data.SplineTypeIdx = string.IsNullOrEmpty(splineTypeIdx) ? 0 : int.Parse(splineTypeIdx);
            data.LeftSlope = string.IsNullOrEmpty(leftSlope) ? 0 : double.Parse(leftSlope, CultureInfo.InvariantCulture);
            data.RightSlope = string.IsNullOrEmpty(rightSlope) ? 0 : double.Parse(rightSlope, CultureInfo.InvariantCulture);
            data.MasterGap = string.IsNullOrEmpty(masterGap) ? 0 : int.Parse(masterGap);
        }

        public static void WriteMasterSlaveFile(MasterSlaveFileData data)
        {
            WriteMasterSlaveFile(data.FilePath, data.Table, data.SplineTypeIdx.ToString(), data.LeftSlope, data.RightSlope, data.MasterGap);
        }

        public static void WriteMasterSlaveFile(
            string filePath, SimpleTable simpleTable_MasterSlave, 
            string splineTypeIdx, double leftSlope, double rightSlope, int masterGap)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                ModalDialogHandler.Instance.Show(
                    ControllerData.ToolNameL, InsertPath);
                return;
            }

            if (simpleTable_MasterSlave == null) { return; }

            // Opening a StreamWriter on a path replaces any existing file there.
            using (StreamWriter writer = new StreamWriter(filePath))
            {
                var tableTexts = simpleTable_MasterSlave.GetTableTexts();
                foreach (var raw in tableTexts)
                {
                    // Writing stops at the first row whose cells are both empty, so no rows below
                    // it are saved.
                    if (raw[0] == "" && string.IsNullOrEmpty(raw[1]))
                    { break; }

                    writer.WriteLine(raw[0] + "," + raw[1]);
                }

                // Key lines come after the data rows; the reader accepts them in any position
                // before a "," line.
                writer.WriteLine("SplineTypeIdx," + splineTypeIdx);
                // Doubles are formatted with the invariant culture so the decimal separator is
                // always a dot.
                writer.WriteLine($"{LeftSlopeStr}," + leftSlope.ToString(CultureInfo.InvariantCulture));
                writer.WriteLine($"{RightSlopeStr}," + rightSlope.ToString(CultureInfo.InvariantCulture));
                writer.WriteLine($"{MasterGapStr},{masterGap}");

                writer.Close();
            }
        }
    }
}
