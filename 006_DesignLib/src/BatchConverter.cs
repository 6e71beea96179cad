/*
 * Turns frequency-response files picked in a multi-select dialog into comma-separated tables that
 * hold only the measured lines and skip the model lines. Convert writes one table beside each
 * source file, using the same name with a .csv extension. ConvertAndMerge asks for one save path
 * and places each file's lines side by side as column blocks. For the merge, BatchFileDB reads one
 * file when it is constructed and then writes that file's part of the name, title and data rows,
 * so each merged row is built by asking every file in turn. Both commands report success, or the
 * exception message, in a modal dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DesignLib
{
    internal static class BatchConverter
    {
        /// <summary>
        /// Holds one file's non-model lines in memory; all reading happens in the constructor, so
        /// an unreadable file throws while the list of files is being built.
        /// </summary>
        private class BatchFileDB
        {
            public string FileName { get; }
            public List<Charter.ChartLine> ChartLines { get; }
            public int MaxDataIndex { get; }

            public BatchFileDB(string file)
            {
                FileName = Path.GetFileName(file);

                Charter.GraphData gd = new Charter.GraphFileHandler().ReadFile(file);
                ChartLines = gd.Lines.Where(d => !d.IsModel).ToList();

                // This is the point count of the longest line; Max throws
                // InvalidOperationException when the file has no non-model lines, and the merge
                // then shows its failure dialog.
                MaxDataIndex = ChartLines.Max(d => d.Data.Count);
            }

            /// <summary>
            /// Writes the name followed by one comma per line, so the name heads the first column
            /// of this file's block and the block is as wide as the titles row; with 3 lines it
            /// writes "name,,,".
            /// </summary>
            public void AppendNameLine(StringBuilder sb)
            {
                sb.Append(FileName).Append(',');
                for (int i = 1; i < ChartLines.Count; i++)
                {
                    sb.Append(',');
                }
            }

            public void AppendTitlesLine(StringBuilder sb)
            {
                foreach (Charter.ChartLine dl in ChartLines)
                {
                    sb.Append(dl.Title).Append(',');
                }
            }

            /// <summary>
            /// A line shorter than idx leaves an empty cell but still writes its comma, which keeps
            /// later files' columns aligned; with lines of 3 and 5 points, idx 4 gives ",v,".
            /// </summary>
            public void AppendDataLine(StringBuilder sb, int idx)
            {
                foreach (Charter.ChartLine dl in ChartLines)
                {
                    if (idx < dl.Data.Count)
                    {
                        sb.Append(dl.Data[idx]);
                    }
                    sb.Append(',');
                }
            }
        }

        public static void Convert()
        {
            try
            {
                string[] files = GeneralServices.BrowseDlgHelper.GetMultiFileOpen(
                    QualaTix.Local.BatchConverter_SelectFiles,
                    "Frequency Response File|*.afr",
                    "DesignGraphFile_BatchConvert_OpenDirectory");
                if (files == null)
                {
                    return;
                }
                foreach (string di in files)
                {
                    // Any existing .csv of that name is overwritten. Each table is closed before
                    // the next file is read, so a failure keeps the earlier tables and stops the
                    // batch.
                    using (StreamWriter sw = new StreamWriter(Path.ChangeExtension(di, ".csv")))
                    {
                        Charter.GraphData gd = new Charter.GraphFileHandler().ReadFile(di);
                        sw.WriteLine($"Created at: {GeneralServices.CommonStrings.ToDisplayDT(DateTime.Now)}");
                        sw.WriteLine($"PCSuite version: {GeneralServices.AssemblyVersionContainer.Version}");
                        sw.WriteLine();
                        sw.WriteLine($"Converted file: {di}");
                        sw.WriteLine();
                        List<Charter.ChartLine> cls = gd.Lines.Where(d => !d.IsModel).ToList();
                        foreach (Charter.ChartLine dataLine in cls)
                        {
                            sw.Write(dataLine.Title);
                            sw.Write(',');
                        }
                        sw.WriteLine();
                        // The longest line sets the row count, and shorter lines get empty cells
                        // below their last point.
                        int maxPoints = cls.Max(d => d.Data.Count);
                        for (int i = 0; i < maxPoints; i++)
                        {
                            foreach (Charter.ChartLine dataLine in cls)
                            {
                                if (i < dataLine.Data.Count)
                                {
                                    sw.Write(dataLine.Data[i]);
                                }
                                sw.Write(',');
                            }
                            sw.WriteLine();
                        }
                    }
                }
                // The message gives the file count and the folder of the first file only, although
                // each table is written beside its own source.
                PCSuiteControls.ModalDialogHandler.Instance.Force(DesignIdentCommon.DI_Str.DesignStrL,
                    QualaTix.Local.Format(QualaTix.Local.BatchConverter_ConversionSuccess,
                    files.Length, Path.GetDirectoryName(files[0])));
            }
            catch (Exception ex)
            {
                PCSuiteControls.ModalDialogHandler.Instance.Force(DesignIdentCommon.DI_Str.DesignStrL,
                    QualaTix.Local.Format(QualaTix.Local.BatchConverter_ConversionFailure, ex.Message),
                    dialogTheme: PCSuiteControls.EDialogTheme.ERROR);
            }
        }

        public static void ConvertAndMerge()
        {
            try
            {
                string[] files = GeneralServices.BrowseDlgHelper.GetMultiFileOpen(
                    QualaTix.Local.BatchConverter_SelectFiles,
                    "Frequency Response File|*.afr",
                    "DesignGraphFile_BatchConvert_OpenDirectory");
                if (files == null)
                {
                    return;
                }
                string saveDir = GeneralServices.BrowseDlgHelper.GetFileSave(
                    "Comma separated values|*.csv",
                    "DesignGraphFile_BatchConvert_SaveDirectory");
                // A null or empty save path stops before anything is written.
                if (string.IsNullOrEmpty(saveDir))
                {
                    return;
                }
                // The header and the source paths are written before any file is read, so a read
                // failure leaves a file holding only this header.
                using (StreamWriter sw = new StreamWriter(saveDir))
                {
                    sw.WriteLine("Created at: " + GeneralServices.CommonStrings.ToDisplayDT(DateTime.Now));
                    sw.WriteLine("PCSuite version: " + GeneralServices.AssemblyVersionContainer.Version);
                    sw.WriteLine();
                    sw.WriteLine("Converted files:");
                    foreach (string di in files)
                    {
                        sw.WriteLine(di);
                    }
                    sw.WriteLine();
                    // Every file is read before any table row is written, because the name and
                    // title rows need every file's line count.
                    List<BatchFileDB> bfdb = files.Select(d => new BatchFileDB(d)).ToList();
                    StringBuilder sb = new StringBuilder();
                    foreach (BatchFileDB bf in bfdb)
                    {
                        bf.AppendNameLine(sb);
                    }
                    sw.WriteLine(sb.ToString());
                    sb.Clear();
                    foreach (BatchFileDB bf in bfdb)
                    {
                        bf.AppendTitlesLine(sb);
                    }
                    sw.WriteLine(sb.ToString());
                    // For example, file A with lines of 3 points and file B with one line of 5
                    // points give 5 rows, and A's cells in the last two rows are empty.
                    int maxPoints = bfdb.Max(d => d.MaxDataIndex);
                    for (int i = 0; i < maxPoints; i++)
                    {
                        sb.Clear();
                        foreach (BatchFileDB bf in bfdb)
                        {
                            bf.AppendDataLine(sb, i);
                        }
                        sw.WriteLine(sb.ToString());
                    }
                    PCSuiteControls.ModalDialogHandler.Instance.Force(DesignIdentCommon.DI_Str.DesignStrL,
                        QualaTix.Local.Format(QualaTix.Local.BatchConverter_MergeSuccess, saveDir));
                }
            }
            catch (Exception ex)
            {
                PCSuiteControls.ModalDialogHandler.Instance.Force(DesignIdentCommon.DI_Str.DesignStrL,
                    QualaTix.Local.Format(QualaTix.Local.BatchConverter_MergeFailure, ex.Message),
                    dialogTheme: PCSuiteControls.EDialogTheme.ERROR);
            }
        }
    }
}
