/*
 * Turns a spreadsheet of measured frequency responses into a gain chart and a phase chart
 * registered with the graphs handler, and checks whether a loaded file's about data marks it as an
 * identification file. LoadExcelIdentFile reads the rows and takes the first row with no empty
 * cell as the header. It then takes column triples named Frequency_n, Gain_n and Phase_n for n =
 * 1, 2, … until one member of a triple is missing. Each triple becomes three lines sharing one
 * color, with the frequency line as the X axis of the other two. IsCompatibleFile reads no file;
 * it only inspects the about data and talks to the user through modal dialogs.
 */
using Charter;
using DataRecLib;
using DesignIdentCommon;
using GeneralServices;
using PCSuiteControls;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;

namespace IdentificationLib
{
  public static class ManageHelper
  {
    public static void LoadExcelIdentFile(string fileName, string graphParent)
    {
      ExcelHandler excelHandler = new ExcelHandler();

      ArrayList dataList;

      // CloseFile runs in the finally block whether opening or reading succeeds. Any failure is
      // rethrown with a repair hint followed by the inner message.
      try
      {
        excelHandler.OpenFile(fileName, false, false);
        dataList = excelHandler.ReadFromFile();
      }
      catch (Exception ex)
      {
        throw new Exception("Failed opening MS Office file\nRunning MS Office installation repair may fix this issue\n" + ex.Message);
      }
      finally
      {
        excelHandler.CloseFile();
      }

      // At least two rows are needed, a header plus one data row. Rows are expected to be
      // ArrayLists of cells, but only the first row's type is checked.
      if (dataList.Count < 2 || !(dataList[0] is ArrayList))
      {
        throw new Exception("Invalid XLS file");
      }

      GraphData graphData = new GraphData
      {
        RecHeader = new DataRecHeader(1),
        About = new GraphAboutData(),
        Charts = new List<ChartData>(),
        Lines = new List<ChartLine>()
      };

      ChartData gainChartData = DesignIdentHelper.InitDesignChart("Gain [dB]", 1);
      ChartData phaseChartData = DesignIdentHelper.InitDesignChart("Phase [deg]", 2);

      // Rows containing any null cell are skipped, so the header is the first fully filled row.
      // For example, two title rows with blank cells followed by the column names give dataRow =
      // 2, and every later row is read as data.
      int dataRow = 0;
      while (((ArrayList)dataList[dataRow]).ToArray().Any(d => d == null))
      {
        dataRow++;
      }

      object[] headerRow = ((ArrayList)dataList[dataRow]).ToArray();
      // A chart is added only when some header cell contains its word. Graph 1 below needs both a
      // Gain_1 and a Phase_1 column, so a file that passes that check has both charts.
      if (headerRow.Any(d => ((string)d).Contains("Gain")))
      {
        graphData.Charts.Add(gainChartData);
      }
      if (headerRow.Any(d => ((string)d).Contains("Phase")))
      {
        graphData.Charts.Add(phaseChartData);
      }
      if (graphData.Charts.Count == 0)
      {
        throw new Exception("Invalid XLS file");
      }

      // The loop has no upper bound and ends at the first index whose three columns are not all
      // present. With Frequency_1, Gain_1, Phase_1, Frequency_2, Gain_2 and Phase_2 it builds
      // graphs 1 and 2 and breaks at 3; a missing graph 1 is an error.
      for (int graphIndex = 1; ; graphIndex++)
      {
        string gainColumnName = string.Format("{0}_{1}", "Gain", graphIndex);
        string phaseColumnName = string.Format("{0}_{1}", "Phase", graphIndex);
        string frequencyColumnName = string.Format("{0}_{1}", "Frequency", graphIndex);

        int gainColumnIndex = -1;
        int phaseColumnIndex = -1;
        int frequencyColumnIndex = -1;
        for (int colIndex = 0; colIndex < headerRow.Length && headerRow[colIndex] != null; colIndex++)
        {
          // Names are compared exactly after leading spaces are trimmed, so "gain_1" or a trailing
          // space does not match. If a name repeats, the last matching column wins.
          string columnName = ((string)headerRow[colIndex]).TrimStart(' ');
          if (columnName == gainColumnName)
          {
            gainColumnIndex = colIndex;
          }
          if (columnName == phaseColumnName)
          {
            phaseColumnIndex = colIndex;
          }
          if (columnName == frequencyColumnName)
          {
            frequencyColumnIndex = colIndex;
          }
        }
        if (gainColumnIndex == -1 || phaseColumnIndex == -1 || frequencyColumnIndex == -1)
        {
          if (graphIndex == 1)
          {
            throw new Exception("Invalid XLS file");
          }
          break;
        }

        List<double> gain = new List<double>();
        List<double> phase = new List<double>();
        List<double> freq = new List<double>();
        // Every row after the header must hold a value in each of the three columns that can be
        // unboxed as double. A cell of another type or a null cell makes the cast throw.
        for (int rowIndex = dataRow + 1; rowIndex < dataList.Count; rowIndex++)
        {
          gain.Add((double)((ArrayList)dataList[rowIndex])[gainColumnIndex]);
          phase.Add((double)((ArrayList)dataList[rowIndex])[phaseColumnIndex]);
          freq.Add((double)((ArrayList)dataList[rowIndex])[frequencyColumnIndex]);
        }

        // Colors cycle through the viewer palette; with a palette of 8 colors, graph 9 reuses the
        // first color.
        Color color = GraphicViewerControl.ColorsList[(graphIndex - 1) % GraphicViewerControl.ColorsList.Count];
        ChartLine freqChartLine = new ChartLine { Color = color, Data = freq, Title = frequencyColumnName };
        // The frequency line is its own X axis, and the gain and phase lines point to it, so each
        // triple plots against its own frequency column.
        freqChartLine.XAxis = freqChartLine;
        ChartLine gainChartLine = new ChartLine { Color = color, Data = gain, Title = gainColumnName, XAxis = freqChartLine };
        ChartLine phaseChartLine = new ChartLine { Color = color, Data = phase, Title = phaseColumnName, XAxis = freqChartLine };

        // Only the first graph's frequency line becomes the chart X axis. Later graphs keep their
        // own axis through each line's XAxis.
        if (gainChartData.ChartXAxis == null)
        {
          gainChartData.ChartXAxis = freqChartLine;
        }
        if (phaseChartData.ChartXAxis == null)
        {
          phaseChartData.ChartXAxis = freqChartLine;
        }

        gainChartData.ChartLines.Add(gainChartLine);
        phaseChartData.ChartLines.Add(phaseChartLine);

        graphData.Lines.Add(freqChartLine);
        graphData.Lines.Add(gainChartLine);
        graphData.Lines.Add(phaseChartLine);
      }

      // The finished set is added under graphParent or replaces the one already stored there.
      GraphsHandler.Instance.AddOrUpdate(graphParent, graphData);
    }

    public static bool IsCompatibleFile(GraphAboutData gad)
    {
      // A file lacking either type field cannot be classified, so the user decides. Only a false
      // answer from the dialog rejects the file.
      if (string.IsNullOrEmpty(gad.FrequencyResponseFileType) || string.IsNullOrEmpty(gad.FrequencyResponseType))
      {
        if (ModalDialogHandler.Instance.Show("Identification", "Trying to open file that was generated by older version of the PC Suite. Type of file can't be identified. Please confirm that this file indeed contains data of Plant frequency response.", PCSuiteControls.EDialogTheme.Old, "Confirm", "Cancel") == false)
        {
          return false;
        }
      }
      else if (gad.FrequencyResponseFileType != "Identification")
      {
        // A known but different type is always rejected after an informational dialog. "Design
        // File" gets a pointer to the design tool, and any other type is named as unsupported.
        string msg = "Only 'Identification Plant' files are allowed. You are trying to open a file of type: '";
        if (gad.FrequencyResponseFileType == "Design File")
        {
          msg += "Design File'. Please use the 'Design' tool to open/save 'Design' files.";
        }
        else
        {
          msg += "Unsupported " + gad.FrequencyResponseFileType;
        }

        ModalDialogHandler.Instance.Show("Identification", msg, PCSuiteControls.EDialogTheme.Old, "", "");
        return false;
      }
      // Reached for the exact type "Identification" or for an untyped file the user confirmed.
      return true;
    }
  }
}
