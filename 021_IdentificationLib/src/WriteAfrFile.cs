/*
 * Writes identification results into .afr files, each an XML Graph document with about data, a
 * header and two charts for gain and phase. InitiateAfrFile first creates a new file. AddLine then
 * adds each result set: it reloads the whole document, adds a gain line and a phase line to the
 * charts, appends Frequency, Gain, Phase and optional quality data sources tagged with the line
 * index, and saves it. Write and WriteOrAppend add one line to a new or given file, and
 * WriteMultiPlant creates a file that holds several lines.
 */
using SyvaZo;
using Charter;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace IdentificationLib
{
    public static class WriteAfrFile
    {
        /// <summary>
        /// Line colors are picked by lineIdx - 1, so line indices run from 1 up to the list's 10
        /// entries.
        /// </summary>
        private static readonly List<string> _OptionalColors = new List<string> { "#FFFF0000", "#FF00FF00", "#FF0000FF",
            "#FFFFA500", "#FF800080", "#FFFF1493", "#FF4169E1", "#FF00CED1", "#FF006400", "#FFDAA520" };

        /// <summary>
        /// One less than the color count, so 9.
        /// </summary>
        public static int MaxPlants { get { return _OptionalColors.Count - 1; } }

        /// <summary>
        /// Builds the path by appending to PCSuiteDir and creates the folder if it is missing.
        /// </summary>
        public static string GetIdentOutputDir()
        {
            string dir = GeneralServices.SettingsHandler.Instance.PCSuiteDir + "IdentificationOutput\\";
            if (!Directory.Exists(dir)) { Directory.CreateDirectory(dir); }
            return dir;
        }

        /// <summary>
        /// Appends to appendToFile when one is given, otherwise creates a new file with default
        /// about data. Any exception is shown in a dialog, and an empty path is returned instead of
        /// throwing.
        /// </summary>
        public static string Write(IdentResults ir, string appendToFile, int lineIdx, DateTime startTime, string axis)
        {
            try
            {
                string file;
                if (!string.IsNullOrEmpty(appendToFile)) { file = appendToFile; }
                else
                {
                    // The file name combines the start time, formatted by ToFileNameDT, with the
                    // axis.
                    file = GetIdentOutputDir() + $"IdentificationData_{GeneralServices.CommonStrings.ToFileNameDT(startTime)}_{axis}.afr";
                    InitiateAfrFile(file, new GraphAboutData(), "");
                }
                AddLine(file, lineIdx, ir.Frequency, ir.Gain, ir.Phase, ir.HarmonicsQuality, ir.NoiseQuality);
                return file;
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show("Identification", $"Error writing to AFR file:\n" + ex.Message + "\nPlease contact Cynevex for support", EDialogTheme.FixedError);
                return "";
            }
        }
        /// <summary>
        /// Appends the results as line lineIdx of appendToFile, or writes them to a new
        /// identification file named from the start time and axis, whose about data holds the
        /// frequency response type, the transfer function (an index of DesignFuncs) and the
        /// post-processing amount. Returns the path; a failure throws.
        /// </summary>
        public static string WriteOrAppend(IdentResults ir, string appendToFile, int lineIdx, int transferFuncIdx, DateTime startTime,
                                           string axis, string freqRespType, int postProcessAmount)
        {
            string file = appendToFile;
            if (string.IsNullOrEmpty(file))
            {
                file = GetIdentOutputDir() + $"IdentificationData_{GeneralServices.CommonStrings.ToFileNameDT(startTime)}_{axis}.afr";
                // RecordingTime is formatted with the invariant culture, so the stored text does
                // not depend on the machine's locale.
                InitiateAfrFile(file, new GraphAboutData
                {
                    FrequencyResponseFileType = GraphAboutData.FRFT_Ident,
                    FrequencyResponseType = freqRespType,
                    TransferFunctionType = DesignIdentCommon.DesignIdentHelper.DesignFuncs[transferFuncIdx],
                    PostProcessAmount = postProcessAmount,
                    RecordingTime = startTime.ToString(CultureInfo.InvariantCulture),
                }, "");
            }
            AddLine(file, lineIdx, ir.Frequency, ir.Gain, ir.Phase, ir.HarmonicsQuality, ir.NoiseQuality);
            return file;
        }

        /// <summary>
        /// Starts a new document at filePath and adds one line per entry of freqs, numbered from 1.
        /// The gain and phase lists need at least as many entries; the quality lists may be null,
        /// in which case those data sources are left out.
        /// </summary>
        public static void WriteMultiPlant(string filePath, string plantNotes, GraphAboutData about,
                                            List<List<double>> freqs, List<List<double>> gains, List<List<double>> phases,
                                            List<List<double>> harmonicsQs, List<List<double>> noiseQs)
        {
            InitiateAfrFile(filePath, about, plantNotes);
            for (int idx = 0; idx < freqs.Count; idx++)
            {
                AddLine(filePath, idx + 1, freqs[idx], gains[idx], phases[idx], harmonicsQs?[idx], noiseQs?[idx]);
            }
        }

        /// <summary>
        /// Every file gets design data with the plant notes and ShowModel false, a header with the
        /// controller's current-loop sample rate, and gain and phase charts built by
        /// InitDesignChart.
        /// </summary>
        private static void InitiateAfrFile(string filePath, GraphAboutData about, string plantNotes)
        {
            about.Design = new DesignData { PlantNotes = plantNotes, ShowModel = false };
            DataRecHeader dataRecHeaderData = new DataRecHeader(1) { ControllerSampleRate = CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate };
            List<ChartData> dataRecGraphData = new List<ChartData>{DesignIdentCommon.DesignIdentHelper.InitDesignChart("Gain [dB]", 1),
                                              DesignIdentCommon.DesignIdentHelper.InitDesignChart("Phase [deg]", 2)};
            GeneralServices.XmlTextWriterExt xmlW = new GeneralServices.XmlTextWriterExt(filePath, "Graph", (Encoding)null);
            GraphFileHandler gfd = new GraphFileHandler();
            gfd.WriteAbout(xmlW, about);
            gfd.WriteHeader(xmlW, dataRecHeaderData);
            gfd.WriteCharts(xmlW, dataRecGraphData);
            xmlW.EndDocument();
        }

        /// <summary>
        /// Loads the whole file into memory and rewrites it, so the cost grows with the number of
        /// lines already stored. It expects at least two Chart elements, the first for gain and the
        /// second for phase.
        /// </summary>
        private static void AddLine(string filePath, int lineIdx, List<double> freq, List<double> gain, List<double> phase,
                                    List<double> harmonicsQ, List<double> noiseQ)
        {
            StreamReader cR = new StreamReader(filePath);
            string fileText = cR.ReadToEnd();
            cR.Close();
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(fileText);
            XmlNodeList chartNode = xmlDocument.SelectNodes("Graph/Chart");
            XmlNodeList chartLinesNodes = xmlDocument.SelectNodes("Graph/Chart/ChartLines");
            if (chartNode == null || chartLinesNodes == null) { return; }
            // The first line added creates a ChartLines element in each of the two charts.
            if (chartLinesNodes.Count == 0)
            {
                XmlNode cLN = xmlDocument.CreateElement("ChartLines");
                chartNode[0].AppendChild(cLN);
                cLN = xmlDocument.CreateElement("ChartLines");
                chartNode[1].AppendChild(cLN);
            }
            XmlNode gainChart = chartNode[0];
            AddLineToChartLines(xmlDocument, gainChart, "Gain", lineIdx);
            XmlNode phaseChart = chartNode[1];
            AddLineToChartLines(xmlDocument, phaseChart, "Phase", lineIdx);
            AddDataSource(xmlDocument, "Frequency", freq, lineIdx);
            AddDataSource(xmlDocument, "Gain", gain, lineIdx);
            AddDataSource(xmlDocument, "Phase", phase, lineIdx);
            if (harmonicsQ != null) { AddDataSource(xmlDocument, "HarmonicsQuality", harmonicsQ, lineIdx); }
            if (noiseQ != null) { AddDataSource(xmlDocument, "NoiseQuality", noiseQ, lineIdx); }
            xmlDocument.Save(filePath);
        }

        /// <summary>
        /// Data source names carry the line index and point at that line's frequency source; e.g.
        /// lineIdx 2 with gain [1.5, 2] yields Gain_2 with Frequency_2 as X axis, Data1 1.5 and
        /// Data2 2.
        /// </summary>
        private static void AddDataSource(XmlDocument xmlDocument, string name, List<double> dataList, int lineIdx)
        {
            XmlNodeList graphNodes = xmlDocument.SelectNodes("Graph");
            if (graphNodes == null) { return; }
            XmlNode dataSource = xmlDocument.CreateElement("DataSource");
            XmlNode dataSourceName = xmlDocument.CreateElement("Name");
            dataSourceName.InnerText = $"{name}_{lineIdx}";
            dataSource.AppendChild(dataSourceName);
            XmlNode dataSourceColor = xmlDocument.CreateElement("Color");
            // Data sources get a fixed white color, while line colors come from the palette.
            dataSourceColor.InnerText = "#FFFFFFFF";
            dataSource.AppendChild(dataSourceColor);
            XmlNode dataSourceXAxis = xmlDocument.CreateElement("XAxisDataSource");
            dataSourceXAxis.InnerText = $"Frequency_{lineIdx}";
            dataSource.AppendChild(dataSourceXAxis);
            XmlNode dataSourceDataList = xmlDocument.CreateElement("DataList");
            for (int i = 0; i < dataList.Count; i++)
            {
                XmlNode dataNode = xmlDocument.CreateElement($"Data{i+1}");
                // The invariant culture keeps the decimal point independent of the machine's
                // locale.
                dataNode.InnerText = dataList[i].ToString(CultureInfo.InvariantCulture);
                dataSourceDataList.AppendChild(dataNode);
            }
            dataSource.AppendChild(dataSourceDataList);
            graphNodes[0].AppendChild(dataSource);
        }

        /// <summary>
        /// Adds a Line named lineName_lineIdx, with the palette color for that index, to the
        /// chart's first ChartLines element.
        /// </summary>
        private static void AddLineToChartLines(XmlDocument xmlDocument, XmlNode chartNode, string lineName, int lineIdx)
        {
            XmlNodeList chartLinesNode = chartNode.SelectNodes("ChartLines");
            if (chartLinesNode == null) { return; }
            XmlNode line = xmlDocument.CreateElement("Line");
            XmlNode lineNameNode = xmlDocument.CreateElement("LineName");
            lineNameNode.InnerText = $"{lineName}_{lineIdx}";
            line.AppendChild(lineNameNode);
            XmlNode lineColor = xmlDocument.CreateElement("LineColor");
            lineColor.InnerText = $"{_OptionalColors[lineIdx - 1]}";
            line.AppendChild(lineColor);
            chartLinesNode[0].AppendChild(line);
        }
    }
}
