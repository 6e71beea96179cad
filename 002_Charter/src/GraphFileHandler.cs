/*
 * Loads and saves chart recording files as XML and exports their series to a spreadsheet. ReadFile
 * builds a GraphData in stages: the header with its triggers, the data sources, X-axis links
 * resolved by title, charts whose lines are built from matching sources, the about fields,
 * optional design control sets, and a final check that every chart line names a loaded source.
 * WriteFile writes the same sections through an XmlTextWriterExt in a fixed order and ends the
 * document before it clears the Modified flag. Lines are matched between sections only by Title,
 * so the reader and writer must agree on element names and titles. The file reader, the writer and
 * the export catch their failures, show a modal dialog and return null, false or nothing, while
 * the sampling-rate lookup returns 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Xml;
using SyvaZo;
using SyvaZo.Services;
using Charter.BitsSelection;
using CharterLib;
using GeneralServices;
using PCSuiteControls;
using ZedGraph;
using ColorConverter = System.Windows.Media.ColorConverter;
using DashStyle = System.Drawing.Drawing2D.DashStyle;

namespace Charter
{
    /// <summary>
    /// Has no instance fields: every method works only on its arguments and the constants below, so
    /// one instance can be reused for many files.
    /// </summary>
    public class GraphFileHandler
    {
        #region Static Prop'

        /// <summary>
        /// Title used for every modal dialog this class shows.
        /// </summary>
        private static string GraphHandler
        {
            get { return "Data Recording"; }
        }

        /// <summary>
        /// Version stamped into every written file and the upper bound for reading. ReadFile
        /// rejects a file whose FileVersion is greater, such as "2.1" or "3.0.0" against 2.0.0,
        /// while "1.5" or "2.0.0" load.
        /// </summary>
        public static Version FileVersion
        {
            get
            {
                // A new instance is built on each call; Version compares by value, so identity
                // does not matter.
                return new Version(2, 0, 0);
            }
        }

        #endregion // Static Prop'

        #region Properties

        /// <summary>
        /// Element name shared with ReadFile's lookup of "Graph/DesignControlParams"; it is public
        /// so other code can use the same name.
        /// </summary>
        public const string DesignCtrlPrms = "DesignControlParams";
        /// <summary>
        /// Header element holding the controller sample rate. It is passed to
        /// DataRecHeader.WriteToXml so the writer uses the key that ReadRecHeader and
        /// GetControllerSamplingRate look up.
        /// </summary>
        private const string SampleRate = "ControllerSamplePerSeconde";
        /// <summary>
        /// Root element name given to the writer; every read path begins with "Graph/", so changing
        /// it would stop newly written files from reading back.
        /// </summary>
        private const string GraphTag = "Graph";
        
        #endregion // Properties

        #region public Methods

        public GraphFileHandler()
        {

        }

        /// <summary>
        /// Returns null on any failure, after showing a dialog, so callers must check for null.
        /// Order matters: data sources are read before charts because chart lines and chart X axes
        /// are looked up by title among them.
        /// </summary>
        public GraphData ReadFile(string filePath)
        {
            try
            {
                XmlHandler xmlHandler = new XmlHandler(filePath);
                // Files without a FileVersion element keep this label in About.FileVersion; a
                // present value replaces it once it passes the version check.
                string ver = "NA (old rec. file)";
                string fileVer = GetVal(xmlHandler, "FileVersion");
                if (!String.IsNullOrEmpty(fileVer))
                {
                    // new Version throws on a malformed string, and the catch below turns that
                    // into the error dialog.
                    if (new Version(fileVer) > FileVersion)
                    {
                        throw new Exception("This recording file was created by a newer PCSuite version and can't be opened by this version.\nPlease contact Cynevex to update the PCSuite");
                    }
                    ver = fileVer;
                }

                var triggersXmlList = xmlHandler.GetXmlNodeByName("Graph/Header/AdvancedTriggers");
                // A missing or empty AdvancedTriggers section means the header is read with the
                // simple trigger layout.
                bool simpleTrigger = ((triggersXmlList == null) || (triggersXmlList.Count == 0));

                GraphData data = new GraphData
                {
                    RecHeader = ReadRecHeader(xmlHandler.GetXmlNodeByName("Graph/Header"), simpleTrigger),
                    Lines = ReadDataSources(xmlHandler.GetXmlNodeByName("Graph/DataSource"))
                };

                //Resolve the X-Axis data source of each line
                foreach (var dataSource in data.Lines)
                {
                    // ReadDataSources leaves XAxis as a placeholder that holds only the title;
                    // this loop swaps it for the loaded source with that title. Example: "Pos"
                    // with XAxisDataSource "Time" ends up pointing at the loaded "Time" object.
                    if (dataSource.XAxis != null)
                    {
                        string xAxisTitle = dataSource.XAxis.Title;
                        dataSource.XAxis = data.Lines.Find(d => xAxisTitle == d.Title);
                        // An unknown title aborts the whole read through the catch below.
                        if (dataSource.XAxis == null)
                        {
                            throw new Exception("Failed locating '" + dataSource.Title + "' X-Axis data-source that matches Title '" + xAxisTitle + "'");
                        }
                        // The source used as an X axis has its own XAxis cleared, so X-axis links
                        // are one level deep. If Pos uses Time and Time uses Clock, Time ends up
                        // with no X axis whichever order the loop meets them in.
                        dataSource.XAxis.XAxis = null;
                    }
                }

                // Charts are read after X-axis resolution, and their lines are built from the
                // sources read above.
                data.Charts = ReadChartsData(xmlHandler.GetXmlNodeByName("Graph/Chart"), data.Lines);
                foreach (var chartData in data.Charts)
                {
                    // Every chart shares the header's recording gap.
                    chartData.RecordingGap = data.RecHeader.RecordingGap;
                }

                data.About = ReadGraphAboutData(xmlHandler);
                // Set after ReadGraphAboutData, which does not read FileVersion itself.
                data.About.FileVersion = ver;

                //Read data if available
                var designPrmsXmlList = xmlHandler.GetXmlNodeByName("Graph/" + DesignCtrlPrms);
                // ControlSets is assigned only when the section exists; WriteFile writes control
                // sets only when they are non-null, so files without the section still save back
                // without it.
                if (designPrmsXmlList != null && designPrmsXmlList.Count > 0)
                {
                    data.ControlSets = new DesignControlSets();
                    // ReadFromXML receives the whole handler rather than the node list, so it
                    // locates its own section.
                    data.ControlSets.ReadFromXML(xmlHandler);
                }

                foreach (var chartData in data.Charts)
                {
                    foreach (var chartLine in chartData.ChartLines)
                    {
                        // Final consistency check. ReadChartLinesData creates a title-only
                        // placeholder for an unknown line name, and this check rejects the file if
                        // any chart line has no data source of the same title.
                        if (data.Lines.Find(d => d.Title == chartLine.Title) == null)
                        {
                            throw new System.FormatException("File is corrupted: No data for vector '" + chartLine.Title + "'");
                        }
                    }
                }

                return data;
            }
            catch (Exception e)
            {
                // Every exception raised during the read ends here, including parse errors and
                // missing-key lookups in the helpers.
                ModalDialogHandler.Instance.Show(GraphHandler, "Error reading Graph file " + filePath + ":\n" + e.Message + "\nPlease contact Cynevex for support");
                // null is the only failure signal to the caller.
                return null;
            }
        }

        /// <summary>
        /// Writes the sections in a fixed order: about, header, data sources, charts, then design
        /// data. Returns true only after EndDocument succeeds. When retry is set, opening the file
        /// is attempted up to 10 times.
        /// </summary>
        public bool WriteFile(string filePath, GraphData graphData, bool retry = false)
        {
            XmlTextWriterExt textWriter = null;
            try
            {
                // Only opening the writer is retried, only on IOException, and with no delay
                // between attempts. With retry=true and the file failing to open on 3 attempts, it
                // opens on the 4th; with retry=false the first failure is final.
                int maxAttempts = retry ? 10 : 1;
                for (int retryCnt = 1; retryCnt <= maxAttempts; retryCnt++)
                {
                    try
                    {
                        // Opening the writer creates the file at filePath with the root element; a
                        // failure here is the case the retry loop handles.
                        textWriter = new XmlTextWriterExt(filePath, GraphTag);
                        break;
                    }
                    catch (IOException e)
                    {
                        // On the last attempt the IOException goes on to the outer catch; earlier
                        // ones are swallowed and the loop tries again.
                        if (retryCnt == maxAttempts)
                        {
                            throw e;
                        }
                    }
                }

                // WriteAbout, WriteHeader and WriteLines return early on null, but WriteCharts and
                // the Design check below need Charts and About to be non-null.
                WriteAbout(textWriter, graphData.About);
                WriteHeader(textWriter, graphData.RecHeader);
                WriteLines(textWriter, graphData.Lines);
                WriteCharts(textWriter, graphData.Charts);

                //Write Design related data if designControlData != null..
                var designCtrlSets = graphData.ControlSets;
                if (designCtrlSets != null)
                {
                    designCtrlSets.WriteToXML(textWriter);
                    if (designCtrlSets.RelatedAlsSettings != null)
                    {
                        // The settings text is written verbatim into the document, so it must
                        // already be well-formed markup; a line break follows each block.
                        textWriter.WriteRaw(designCtrlSets.RelatedAlsSettings);
                        textWriter.WriteWhitespace("\r\n");
                    }
                    if (designCtrlSets.RelatedAlsNewSettings != null)
                    {
                        textWriter.WriteRaw(designCtrlSets.RelatedAlsNewSettings);
                        textWriter.WriteWhitespace("\r\n");
                    }
                }

                if (graphData.About.Design != null)
                {
                    // Design data can add its own sections through optional callbacks, and an
                    // unset callback writes nothing.
                    graphData.About.Design.WriteModelDataCallback?.Invoke(textWriter);
                    graphData.About.Design.WriteTimeResponseDataCallback?.Invoke(textWriter);
                }

                textWriter.EndDocument(); //Document file is saved now..
                // The flag is cleared only once the document is complete, so a failed save leaves
                // Modified as it was.
                graphData.Modified = false;
                return true;
            }
            catch (Exception e)
            {
                // The writer is disposed only on failure, to release the file; errors from
                // disposing are ignored so the dialog still appears.
                try { (textWriter as IDisposable)?.Dispose(); } catch { }
                ModalDialogHandler.Instance.Show(GraphHandler, "Error writing Graph file " + filePath + ":\n" + e.Message + "\nPlease contact Cynevex for support");
                return false;
            }
        }


        /// <summary>
        /// Reads only the sample-rate element without building a GraphData. Any error returns 0: a
        /// missing file, a missing element (indexing an empty list) or a non-integer value. A
        /// result of 0 therefore cannot be told apart from a stored 0.
        /// </summary>
        public static int GetControllerSamplingRate(string filePath)
        {
            try
            {
                XmlHandler xmlHandler = new XmlHandler(filePath);
                XmlNodeList xmlNodeList = xmlHandler.GetXmlNodeByName("Graph/Header/" + SampleRate);

                return int.Parse(xmlNodeList[0].InnerText);
            }
            catch
            {
                return 0; //Error..
            }
        }

        #endregion // Methods

        #region Private Methods

        #region Read file

        /// <summary>
        /// Builds one ChartLine for each DataSource node that has children and sets fields from the
        /// element names below; other names are ignored. A source enters the result only when a
        /// DataList or DataFlat element is met, so one without sample data is dropped. Fields that
        /// come after the data element are still set, because the same object is already in the
        /// list.
        /// </summary>
        private List<ChartLine> ReadDataSources(XmlNodeList xmlNodeList)
        {
            List<ChartLine> dataSourceList = new List<ChartLine>();
            foreach (XmlNode dataSourceNode in xmlNodeList)
            {
                if (dataSourceNode.HasChildNodes)
                {
                    ChartLine dataSource = new ChartLine();
                    var childNodeEnumerator = dataSourceNode.ChildNodes;
                    foreach (XmlElement xmlElement in childNodeEnumerator)
                    {
                        if (xmlElement.Name == "Name")
                        {
                            dataSource.Title = xmlElement.InnerText;
                        }
                        if (xmlElement.Name == "Color")
                        {
                            // ColorConverter accepts strings such as "#FF0000FF", the form
                            // Color.ToString writes. An unparsable value throws and fails the
                            // whole file.
                            dataSource.Color = (Color)ColorConverter.ConvertFromString(xmlElement.InnerText);
                        }
                        if (xmlElement.Name == "LineStyle")
                        {
                            // The text must be a System.Drawing DashStyle name such as "Dash";
                            // Enum.Parse throws otherwise.
                            dataSource.LineStyle = (DashStyle)Enum.Parse(typeof(DashStyle), xmlElement.InnerText);
                        }
                        if (xmlElement.Name == "IsScatter")
                        {
                            dataSource.IsScatter = bool.Parse(xmlElement.InnerText);
                        }
                        if (xmlElement.Name == "XAxisDataSource")
                        {
                            // Placeholder carrying only the title; ReadFile replaces it with the
                            // loaded source of that title.
                            dataSource.XAxis = new ChartLine { Title = xmlElement.InnerText };
                        }
                        if (xmlElement.Name == "Gain")
                        {
                            // Invariant culture matches WriteLines, so "0.5" reads the same on
                            // systems whose decimal separator is a comma.
                            dataSource.Gain = double.Parse(xmlElement.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        if (xmlElement.Name == "Offset")
                        {
                            dataSource.Offset = double.Parse(xmlElement.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        if (xmlElement.Name == "Measurement1Idx")
                        {
                            dataSource.Measurement1Idx = int.Parse(xmlElement.InnerText);
                        }
                        if (xmlElement.Name == "Measurement2Idx")
                        {
                            dataSource.Measurement2Idx = int.Parse(xmlElement.InnerText);
                        }
                        if (xmlElement.Name == "BitsData")
                        {
                            // BitsSelectionM parses the BitsData child nodes itself.
                            dataSource.BitsM = new BitsSelectionM(xmlElement.ChildNodes);
                        }
                        if (xmlElement.Name == "DataList")
                        {
                            // An empty DataList stops reading this node's remaining elements, and
                            // the source is not added.
                            if (!xmlElement.HasChildNodes)
                            {
                                break;
                            }
                            dataSource.Data = new List<double>();
                            foreach (var dataPoint in xmlElement.ChildNodes)
                            {
                                double val;
                                // Layout with one child element per value. Values are parsed with
                                // the current culture, and one that fails to parse is stored as 0
                                // instead of failing the file.
                                double.TryParse(((XmlElement) dataPoint).InnerText, out val);
                                dataSource.Data.Add(val);
                            }
                            // The source is added at its data element, after its values are
                            // parsed.
                            dataSourceList.Add(dataSource);
                        }
                        if (xmlElement.Name == "DataFlat")
                        {
                            // Comma-separated layout written by WriteLines. RemoveEmptyEntries
                            // drops the trailing comma, so "1.5,2,-3," gives [1.5, 2, -3]. Unlike
                            // DataList, a bad value throws here.
                            dataSource.Data = xmlElement.InnerText.Split(
                                new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(d => Double.Parse(d, System.Globalization.CultureInfo.InvariantCulture)).ToList();
                            dataSourceList.Add(dataSource);
                        }
                    }
                }
            }
            return dataSourceList;
        }

        /// <summary>
        /// Builds the chart's own line list from its Line elements and skips any other child name.
        /// Each line is created at its LineName element, so properties listed before LineName are
        /// ignored and a Line without a LineName is not added.
        /// </summary>
        private List<ChartLine> ReadChartLinesData(XmlElement linesXmlElement, List<ChartLine> chartDataSourceList)
        {
            List<ChartLine> chartLines = new List<ChartLine>();
            foreach (XmlElement lineNode in linesXmlElement.ChildNodes)
            {
                if (lineNode.Name != "Line")
                {
                    continue;
                }

                ChartLine tmpLine = null;
                foreach (XmlElement node in lineNode.ChildNodes)
                {
                    if (node.Name == "LineName")
                    {
                        foreach (ChartLine line in chartDataSourceList)
                        {
                            if (line.Title == node.InnerText)
                            {
                                // Built from the first data source whose title equals the LineName
                                // text.
                                tmpLine = new ChartLine(line, false);
                                break;
                            }
                        }
                        if (tmpLine == null)
                        {
                            // Title-only placeholder when no source matches; the final check in
                            // ReadFile rejects the file because of it.
                            tmpLine = new ChartLine { Title = node.InnerText };
                        }
                        continue;
                    }
                    if (node.Name == "IsVisibleOnGraph" && tmpLine != null)
                    {
                        tmpLine.IsVisibleOnGraph = bool.Parse(node.InnerText);
                    }
                    if (node.Name == "LineColor" && tmpLine != null)
                    {
                        tmpLine.Color = (Color) ColorConverter.ConvertFromString(node.InnerText);
                    }
                    if (node.Name == "LineSymbolStyle" && tmpLine != null)
                    {
                        // The text must be a ZedGraph SymbolType name such as "Circle"; unknown
                        // names throw.
                        tmpLine.LineSymbolType = (SymbolType)Enum.Parse(typeof(SymbolType), node.InnerText);
                    }
                }
                if (tmpLine != null)
                {
                    chartLines.Add(tmpLine);
                }
            }
            return chartLines;
        }

        /// <summary>
        /// Hands the Color and GridLines subsections to their readers and reads the zoom settings
        /// directly; other names are ignored.
        /// </summary>
        private void ReadChartGeneralData(XmlElement xmlElement, ChartData chartData)
        {
            foreach (XmlElement xmlElementSection in xmlElement.ChildNodes)
            {
                if (xmlElementSection.Name == "Color")
                {
                    ReadChartGeneralData_Color(xmlElementSection, chartData);
                    continue;
                }
                if (xmlElementSection.Name == "GridLines")
                {
                    ReadChartGeneralData_GridLines(xmlElementSection, chartData);
                    continue;
                }
                if (xmlElementSection.Name == "ZoomMode")
                {
                    int zoomVal;
                    // A missing number or non-numeric text leaves 0, which is cast to
                    // ChartZoomTypes; WriteChartGeneralData stores the enum as this integer.
                    int.TryParse(xmlElementSection.InnerText, out zoomVal);
                    chartData.ZoomType = (ChartZoomTypes)zoomVal;
                    continue;
                }
                if (xmlElementSection.Name == "ZoomRect")
                {
                    // All four edges must be present, or KeyNotFoundException fails the whole
                    // read. Values use the invariant culture, as WriteChartGeneralData writes
                    // them.
                    Dictionary<string, string> zoomRectElementDictionary = XmlTextWriterExt.GetAllNamesToInnerTextDict(xmlElementSection.ChildNodes);
                    chartData.ZoomRect = new ChartZoomRect
                    {
                        Left = double.Parse(zoomRectElementDictionary["Left"], System.Globalization.CultureInfo.InvariantCulture),
                        Top = double.Parse(zoomRectElementDictionary["Top"], System.Globalization.CultureInfo.InvariantCulture),
                        Right = double.Parse(zoomRectElementDictionary["Right"], System.Globalization.CultureInfo.InvariantCulture),
                        Bottom = double.Parse(zoomRectElementDictionary["Bottom"], System.Globalization.CultureInfo.InvariantCulture)
                    };
                }
            }
        }

        private void ReadChartGeneralData_Color(XmlElement xmlElement, ChartData chartData)
        {
            foreach (XmlElement xmlElementSection in xmlElement.ChildNodes)
            {
                if (xmlElementSection.Name == "FrameBackgroundColor")
                {
                    // The converted color passes through ChartData.GetDefaultBG_ColorIfDefault
                    // before it is stored; the grid color below goes through its own helper.
                    chartData.FrameBackgroundColor = ChartData.GetDefaultBG_ColorIfDefault(ColorConverter.ConvertFromString(xmlElementSection.InnerText));
                    continue;
                }
                if (xmlElementSection.Name == "GridLinesColor")
                {
                    chartData.GridLinesColor = ChartData.GetDefaultGridLineColorIfDefault(ColorConverter.ConvertFromString(xmlElementSection.InnerText));
                    continue;
                }
                if (xmlElementSection.Name == "IsXLogarithmic")
                {
                    bool isXLogarithmic;
                    // Text that does not parse leaves false, as in the other TryParse reads of
                    // these helpers.
                    bool.TryParse(xmlElementSection.InnerText, out isXLogarithmic);
                    chartData.IsXLogarithmic = isXLogarithmic;
                }
            }
        }

        /// <summary>
        /// Counts that do not parse become 0 and a flag that does not parse becomes false; no value
        /// is rejected.
        /// </summary>
        private void ReadChartGeneralData_GridLines(XmlElement xmlElement, ChartData chartData)
        {
            foreach (XmlElement xmlElementSection in xmlElement.ChildNodes)
            {
                if (xmlElementSection.Name == "GridLines_NumOfHorizontalLines")
                {
                    int horizVal;
                    int.TryParse(xmlElementSection.InnerText, out horizVal);
                    chartData.GridLinesHorizontal = horizVal;
                    continue;
                }
                if (xmlElementSection.Name == "GridLines_NumOfVerticalLines")
                {
                    int vertVal;
                    int.TryParse(xmlElementSection.InnerText, out vertVal);
                    chartData.GridLinesVertical = vertVal;
                    continue;
                }
                if (xmlElementSection.Name == "GridLines_IsVisible")
                {
                    bool isVisible;
                    bool.TryParse(xmlElementSection.InnerText, out isVisible);
                    chartData.GridLinesVisible = isVisible;
                }
            }
        }

        /// <summary>
        /// index is the chart's 1-based position and is passed to the ChartData constructor. Only
        /// the element names below are read, and each branch continues so a name is handled once.
        /// </summary>
        private ChartData ReadSingleChartData(XmlNode xmlNode, List<ChartLine> chartDataSourceList, int index)
        {
            ChartData chartData = new ChartData(index);
            foreach (XmlElement xmlElement in xmlNode.ChildNodes)
            {
                if (xmlElement.Name == "Name")
                {
                    chartData.ChartTitle = xmlElement.InnerText;
                    continue;
                }
                if (xmlElement.Name == "XAxis")
                {
                    //find the matching data source..
                    foreach (ChartLine chartLine in chartDataSourceList)
                    {
                        // The first source with a matching title wins; duplicate titles are not
                        // distinguished.
                        if (chartLine.Title == xmlElement.InnerText)
                        {
                            chartData.ChartXAxis = chartLine;
                            break;
                        }
                    }
                    if (chartData.ChartXAxis == null)
                    {
                        // Placeholder when the title matches no source. The final check in
                        // ReadFile covers chart lines only, so this placeholder is kept.
                        chartData.ChartXAxis = new ChartLine { Title = xmlElement.InnerText };
                    }
                    continue;
                }
                if (xmlElement.Name == "IsConnectedX")
                {
                    // Each of these flags becomes false when its text does not parse as a boolean.
                    bool isConnectedX;
                    bool.TryParse(xmlElement.InnerText, out isConnectedX);
                    chartData.IsConnectedX = isConnectedX;
                    continue;
                }
                if (xmlElement.Name == "IsShowMeasurements")
                {
                    bool isShowMeasurements;
                    bool.TryParse(xmlElement.InnerText, out isShowMeasurements);
                    chartData.IsShowMeasurements = isShowMeasurements;
                    continue;
                }
                if (xmlElement.Name == "IsEqualScale")
                {
                    bool isEqualScale;
                    bool.TryParse(xmlElement.InnerText, out isEqualScale);
                    chartData.IsEqualScale = isEqualScale;
                    continue;
                }
                if (xmlElement.Name == "IsApplyCompensations")
                {
                    bool isApply;
                    bool.TryParse(xmlElement.InnerText, out isApply);
                    chartData.IsApplyCompensations = isApply;
                    continue;
                }
                if (xmlElement.Name == "IsRolloverPhase")
                {
                    bool isRollover;
                    bool.TryParse(xmlElement.InnerText, out isRollover);
                    chartData.IsRolloverPhase = isRollover;
                    continue;
                }
                if (xmlElement.Name == "ChartLines")
                {
                    // Needs the source list so lines can be matched by title.
                    chartData.ChartLines = ReadChartLinesData(xmlElement, chartDataSourceList);
                    continue;
                }
                if (xmlElement.Name == "GeneralData")
                {
                    ReadChartGeneralData(xmlElement, chartData);
                    continue;
                }
                if (xmlElement.Name == "MarkerData")
                {
                    chartData.GraphMarkerData = ReadMarkerData(xmlElement);
                    continue;
                }
                if (xmlElement.Name == "RidersData")
                {
                    chartData.GraphRidersData = ReadRidersData(xmlElement);
                }
            }
            return chartData;
        }

        /// <summary>
        /// Charts are numbered from 1 in document order: Count is taken before each Add, so the
        /// first Chart node gets 1 and the second gets 2.
        /// </summary>
        private List<ChartData> ReadChartsData(XmlNodeList xmlNodeList, List<ChartLine> chartDataSourceList)
        {
            List<ChartData> charDataList = new List<ChartData>();
            foreach (XmlNode xmlNode in xmlNodeList)
            {
                charDataList.Add(ReadSingleChartData(xmlNode, chartDataSourceList, charDataList.Count+1));
            }
            return charDataList;
        }

        /// <summary>
        /// recSysID defaults to 1 and goes to both the header and the trigger manager. An empty
        /// node list returns a default header. Otherwise the first Header node's children are
        /// flattened into a name-to-text dictionary, and every required key below must exist and
        /// hold an integer, or the read fails.
        /// </summary>
        private DataRecHeader ReadRecHeader(XmlNodeList xmlNodeList, bool simpleTrigger, int recSysID = 1)
        {
            DataRecHeader recHeader = new DataRecHeader(recSysID);
            if (xmlNodeList.Count == 0)
            {
                return recHeader;
            }
            Dictionary<string, string> headerElementDictionary = XmlTextWriterExt.GetAllNamesToInnerTextDict(xmlNodeList[0].ChildNodes);
            int i = 1;
            // Parameters are numbered from 1 and read until the first missing number, so keys
            // RecordedParameters1, 2 and 4 give two parameters. Each needs a matching
            // UserUnitsForPara key; the RecordedParametersStr text is optional and defaults to
            // empty.
            while (headerElementDictionary.ContainsKey(string.Format("RecordedParameters{0}", i)))
            {
                string recordedParametersStr = string.Format("RecordedParametersStr{0}", i);
                recordedParametersStr = headerElementDictionary.ContainsKey(recordedParametersStr) ? headerElementDictionary[recordedParametersStr] : "";
                recHeader.Params.Add(new RecParamHeader(int.Parse(headerElementDictionary[string.Format("RecordedParameters{0}", i)]), recordedParametersStr, int.Parse(headerElementDictionary[string.Format("UserUnitsForPara{0}", i)])));
                i++;
            }
            recHeader.ActualLengthOfRecordedData = int.Parse(headerElementDictionary["ActualLengthOfRecordedData"]);
            recHeader.RequestedLengthOfRecordedData = int.Parse(headerElementDictionary["RequestedLengthOfRecordedData"]);
            recHeader.RecordingGap = int.Parse(headerElementDictionary["RecordingGep"]);

            //Read Triggers..
            TriggerParamsMgr triggerParamsMgr = new TriggerParamsMgr(recSysID);
            // Triggers are parsed from the same header children, and simpleTrigger selects the
            // layout.
            triggerParamsMgr.ReadFromXml(xmlNodeList[0].ChildNodes, simpleTrigger);
            // With no controller connection, the trigger list is padded with entries of sys ID 1
            // up to the count found in the file; an empty list and 3 triggers in the file give 3
            // new entries. When connected there is no padding, so the list must already hold at
            // least NumOfTriggers entries for the loop below.
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                //We don't have info on the number of trigger based on the controller. use the triggers in the read file
                while (recHeader.TriggersHeader.Count < triggerParamsMgr.NumOfTriggers)
                {
                    recHeader.TriggersHeader.Add(new DataRecHeaderTrigger(1)); //For sniffer, trigger sys ID is 1..
                }
            }
            for (int triggerIdx = 0; triggerIdx < triggerParamsMgr.NumOfTriggers; triggerIdx++)
            {
                recHeader.TriggersHeader[triggerIdx].SetTriggerHeader(triggerParamsMgr.TriggersParams[triggerIdx]);
            }
            // Optional key: files without TriggerPosition keep whatever value the header got when
            // it was constructed.
            if (headerElementDictionary.ContainsKey("TriggerPosition"))
            {
                recHeader.TriggerPosition = int.Parse(headerElementDictionary["TriggerPosition"]);
            }

            // The remaining keys are required, and any missing one throws KeyNotFoundException.
            recHeader.ControllerSampleRate = int.Parse(headerElementDictionary[SampleRate]);
            recHeader.IndexOfFirstElement = int.Parse(headerElementDictionary["IndexOfFirstElement"]);
            recHeader.IndexOfTriggerLocation = int.Parse(headerElementDictionary["IndexOfTriggerLocation"]);
            recHeader.IndexOfLastElement = int.Parse(headerElementDictionary["IndexOfLastElement"]);
            recHeader.SelectedGraphType = int.Parse(headerElementDictionary["SelectedGraphType"]);
            return recHeader;
        }

        /// <summary>
        /// MarkerType and the four Major/Minor values are required. The H_ values are read only
        /// when H_MajorX exists, and then all four must be present; otherwise they keep their
        /// default values. All numbers use the invariant culture.
        /// </summary>
        private ZGraphWrapper.MarkerData ReadMarkerData(XmlElement markerXmlElement)
        {
            Dictionary<string, string> markerElementDictionary = XmlTextWriterExt.GetAllNamesToInnerTextDict(markerXmlElement.ChildNodes);
            ZGraphWrapper.MarkerData markerData = new ZGraphWrapper.MarkerData
            {
                Type = (MarkersTypes) Enum.Parse(typeof (MarkersTypes), markerElementDictionary["MarkerType"]),
                MajorX = double.Parse(markerElementDictionary["MajorX"], System.Globalization.CultureInfo.InvariantCulture),
                MajorY = double.Parse(markerElementDictionary["MajorY"], System.Globalization.CultureInfo.InvariantCulture),
                MinorX = double.Parse(markerElementDictionary["MinorX"], System.Globalization.CultureInfo.InvariantCulture),
                MinorY = double.Parse(markerElementDictionary["MinorY"], System.Globalization.CultureInfo.InvariantCulture)
            };
            if (markerElementDictionary.ContainsKey("H_MajorX"))
            {
                markerData.H_MajorX = double.Parse(markerElementDictionary["H_MajorX"], System.Globalization.CultureInfo.InvariantCulture);
                markerData.H_MajorY = double.Parse(markerElementDictionary["H_MajorY"], System.Globalization.CultureInfo.InvariantCulture);
                markerData.H_MinorX = double.Parse(markerElementDictionary["H_MinorX"], System.Globalization.CultureInfo.InvariantCulture);
                markerData.H_MinorY = double.Parse(markerElementDictionary["H_MinorY"], System.Globalization.CultureInfo.InvariantCulture);
            }
            return markerData;
        }

        /// <summary>
        /// RidersType uses Enum.TryParse, so an unknown name leaves the enum's default instead of
        /// failing. Positions are appended in document order, and one that does not parse is added
        /// as 0.
        /// </summary>
        private ZGraphWrapper.RidersData ReadRidersData(XmlElement ridersXmlElement)
        {
            ZGraphWrapper.RidersData ridersData = new ZGraphWrapper.RidersData();
            //RidersData
            foreach (XmlElement ridersElement in ridersXmlElement.ChildNodes)
            {
                if (ridersElement.Name == "RidersType")
                {
                    RidersTypes ridersType;
                    Enum.TryParse(ridersElement.InnerText, out ridersType);
                    ridersData.RiderType = ridersType;
                    continue;
                }
                if (ridersElement.Name == "RidersPosition")
                {
                    foreach (XmlElement positionsElement in ridersElement.ChildNodes)
                    {
                        if (positionsElement.Name == "Position")
                        {
                            double val;
                            double.TryParse(positionsElement.InnerText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out val);
                            ridersData.RidersXPosition.Add(val);
                        }
                    }
                    continue;
                }
            }
            return ridersData;
        }

        /// <summary>
        /// A string field is empty when its element is missing, because GetVal returns an empty
        /// string. PostProcessAmount becomes 0 if missing or non-numeric. ChartOrder is parsed only
        /// when present and throws on an unknown name. Design data is created only when a
        /// PlantNotes element exists.
        /// </summary>
        private GraphAboutData ReadGraphAboutData(XmlHandler xml)
        {
            var ret = new GraphAboutData()
            {
                GraphComment = GetVal(xml, "GraphComment"),
                RecordingTime = GetVal(xml, "RecordingTime"),
                ControllerType = GetVal(xml, "ControllerType"),
#pragma warning disable 612
                ControllerFwVersion = GetVal(xml, "ControllerFwVersion"),
                RecordingApplicationVersion = GetVal(xml, "RecordingApplicationVersion"),
#pragma warning restore 612
                UserName = GetVal(xml, "UserName"),
                ClientName = GetVal(xml, "ClientName"),
                ProjectName = GetVal(xml, "ProjectName"),
                FrequencyResponseFileType = GetVal(xml, "FrequencyResponseFileType"),
                FrequencyResponseType = GetVal(xml, "FrequencyResponseType"),
                TransferFunctionType = GetVal(xml, "TransferFunctionType")
            };
            int.TryParse(GetVal(xml, "PostProcessAmount"), out var postProcessAmount);
            ret.PostProcessAmount = postProcessAmount;

            string chartOrder = GetVal(xml, "ChartOrder");
            if (!string.IsNullOrEmpty(chartOrder))
            {
                ret.Order = (ChartsOrder)Enum.Parse(typeof(ChartsOrder), chartOrder);
            }

            var plantNotesXmlList = xml.GetXmlNodeByName("Graph/PlantNotes");
            if (plantNotesXmlList != null && plantNotesXmlList.Count > 0)
            {
                ret.Design = new DesignData()
                {
                    PlantNotes = plantNotesXmlList[0].InnerText,
                    ControllerData = new Design.DesignControllerData(xml)
                };
                // The variable is reused for the ShowModel lookup; ShowModel is set only when the
                // element exists and parses as a boolean.
                plantNotesXmlList = xml.GetXmlNodeByName("Graph/ShowModel");
                bool showModel = false;
                if (plantNotesXmlList != null && plantNotesXmlList.Count > 0 &&
                    Boolean.TryParse(plantNotesXmlList[0].InnerText, out showModel))
                {
                    ret.Design.ShowModel = showModel;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the inner text of the first Graph/key element, or an empty string when there is
        /// none, so a missing element and an empty one look the same to callers.
        /// </summary>
        private string GetVal(XmlHandler xml, string key)
        {
            var valXmlList = xml.GetXmlNodeByName("Graph/" + key);
            if (valXmlList.Count > 0)
            {
                return valXmlList[0].InnerText;
            }

            return "";
        }

        #endregion // Read file

        #region Write File

        /// <summary>
        /// Writes one DataSource section per line at depth 1 under the root, using the element
        /// names ReadDataSources expects. Null entries and reference lines are skipped and so are
        /// not saved. BitsM must be non-null, since WriteBitsData is called on it for every line.
        /// </summary>
        private void WriteLines(XmlTextWriterExt textWriter, List<ChartLine> chartDataSourceList)
        {
            if (chartDataSourceList == null) return;

            foreach (var dataSource in chartDataSourceList)
            {
                if (dataSource == null || dataSource.IsReference)
                {
                    continue;
                }

                textWriter.StartSection("DataSource", 1);

                textWriter.WriteNode("Name", dataSource.Title, 2, false);
                textWriter.WriteNode("Color", dataSource.Color.ToString(), 2, false);
                textWriter.WriteNode("LineStyle", dataSource.LineStyle.ToString(), 2, false);
                textWriter.WriteNode("IsScatter", dataSource.IsScatter.ToString(), 2, false);
                // Only the title is saved; ReadFile resolves it back to the object.
                if (dataSource.XAxis != null)
                {
                    textWriter.WriteNode("XAxisDataSource", dataSource.XAxis.Title, 2, false);
                }

                textWriter.WriteNode("Gain", dataSource.Gain.ToString(System.Globalization.CultureInfo.InvariantCulture), 2, false);
                textWriter.WriteNode("Offset",
                    dataSource.Offset.ToString(System.Globalization.CultureInfo.InvariantCulture), 2, false);
                textWriter.WriteNode("Measurement1Idx", dataSource.Measurement1Idx.ToString(), 2, false);
                textWriter.WriteNode("Measurement2Idx", dataSource.Measurement2Idx.ToString(), 2, false);
                dataSource.BitsM.WriteBitsData(textWriter, 2);

                // Samples are written in the comma-separated DataFlat form with a trailing comma,
                // so [1.5, 2] becomes "1.5,2,". A null Data writes no data element, and
                // ReadDataSources then drops the source.
                if (dataSource.Data != null)
                {
                    //Write data points
                    var rms = new StringBuilder();
                    for (int i = 0; i < dataSource.Data.Count; i++) 
                    {
                        rms.Append(dataSource.Data[i].ToString(System.Globalization.CultureInfo.InvariantCulture))
                            .Append(',');
                    }
                    textWriter.WriteNode("DataFlat", rms.ToString(), 2, false);
                }
                textWriter.EndSection(1); //end this datasource tag - DataSource
            }
        }

        /// <summary>
        /// No section is written for a null or empty list. Reference lines are skipped, so a chart
        /// holding only references gets an empty ChartLines section.
        /// </summary>
        private void WriteChartLines(XmlTextWriterExt textWriter, ChartData chartData)
        {
            if ((chartData.ChartLines == null) || (chartData.ChartLines.Count == 0))
            {
                return;
            }
            textWriter.StartSection("ChartLines", 2);

            foreach (ChartLine chartLine in chartData.ChartLines)
            {
                if (chartLine.IsReference)
                {
                    continue;
                }
                textWriter.StartSection("Line", 3);
                // Lines are saved by name only; on reading they are rebuilt from the data source
                // of the same name, so that source must also be written.
                textWriter.WriteNode("LineName", chartLine.Title, 4, false);
                textWriter.WriteNode("LineColor", chartLine.Color.ToString(), 4, false);
                textWriter.WriteNode("LineSymbolStyle", chartLine.LineSymbolType.ToString(), 4, false);
                textWriter.WriteNode("IsVisibleOnGraph", chartLine.IsVisibleOnGraph.ToString(), 4, false);
                textWriter.EndSection(3); //end node for this line - Line
            }
            textWriter.EndSection(2); //end node for all lines - ChartLines
        }

        /// <summary>
        /// Mirrors ReadChartGeneralData: the Color and GridLines subsections, the zoom mode as its
        /// integer value, and the zoom rectangle only when it is set.
        /// </summary>
        private void WriteChartGeneralData(XmlTextWriterExt textWriter, ChartData chartData)
        {
            textWriter.StartSection("GeneralData", 2);

            //Colors
            textWriter.StartSection("Color", 3);
            textWriter.WriteNode("FrameBackgroundColor", chartData.FrameBackgroundColorSWM.ToString(), 4, false);
            textWriter.WriteNode("GridLinesColor", chartData.GridLinesColorSWM.ToString(), 4, false);
            textWriter.WriteNode("IsXLogarithmic", chartData.IsXLogarithmic.ToString(), 4, false);
            textWriter.EndSection(3); //end node for this line - Colors

            //GridLines
            textWriter.StartSection("GridLines", 3);
            textWriter.WriteNode("GridLines_NumOfHorizontalLines", chartData.GridLinesHorizontal.ToString(), 4, false);
            textWriter.WriteNode("GridLines_NumOfVerticalLines", chartData.GridLinesVertical.ToString(), 4, false);
            textWriter.WriteNode("GridLines_IsVisible", chartData.GridLinesVisible.ToString(), 4, false);
            textWriter.EndSection(3); //end node for this line - GridLines

            //ZoomMode
            textWriter.WriteNode("ZoomMode", ((int)chartData.ZoomType).ToString(), 3, false);
            if (chartData.ZoomRect != null)
            {
                textWriter.StartSection("ZoomRect", 3);
                textWriter.WriteNode("Left", chartData.ZoomRect.Left.ToString(System.Globalization.CultureInfo.InvariantCulture), 4, false);
                textWriter.WriteNode("Top", chartData.ZoomRect.Top.ToString(System.Globalization.CultureInfo.InvariantCulture), 4, false);
                textWriter.WriteNode("Right", chartData.ZoomRect.Right.ToString(System.Globalization.CultureInfo.InvariantCulture), 4, false);
                textWriter.WriteNode("Bottom", chartData.ZoomRect.Bottom.ToString(System.Globalization.CultureInfo.InvariantCulture), 4, false);
                textWriter.EndSection(3); //end node for this line - ZoomRect
            }

            textWriter.EndSection(2); //end node for general data - GeneralData
        }

        /// <summary>
        /// chartDataList must be non-null. Each chart needs a ChartXAxis, and only its title is
        /// written.
        /// </summary>
        public void WriteCharts(XmlTextWriterExt textWriter, List<ChartData> chartDataList)
        {
            //Write all charts data - if any
            if (chartDataList.Count == 0)
            {
                return; //No Charts in list
            }
            foreach (ChartData chartData in chartDataList)
            {
                //Start new chart tag
                textWriter.StartSection("Chart", 1);

                //Have some data..
                textWriter.WriteNode("Name", chartData.ChartTitle, 2, false);
                textWriter.WriteNode("XAxis", chartData.ChartXAxis.Title, 2, false); //The data source name!
                textWriter.WriteNode("IsConnectedX", chartData.IsConnectedX.ToString(), 2, false);
                textWriter.WriteNode("IsShowMeasurements", chartData.IsShowMeasurements.ToString(), 2, false);
                textWriter.WriteNode("IsEqualScale", chartData.IsEqualScale.ToString(), 2, false);
                textWriter.WriteNode("IsApplyCompensations", chartData.IsApplyCompensations.ToString(), 2, false);
                textWriter.WriteNode("IsRolloverPhase", chartData.IsRolloverPhase.ToString(), 2, false);

                // The sub-writers run in this order inside the Chart section; the marker and rider
                // sections are left out when their data is null.
                WriteChartLines(textWriter, chartData);
                WriteChartGeneralData(textWriter, chartData);
                WriteMarkerData(textWriter, chartData.GraphMarkerData);
                WriteRidersData(textWriter, chartData.GraphRidersData);

                //End chart tag
                textWriter.EndSection(1);
            }
        }

        /// <summary>
        /// Hands the whole header to DataRecHeader at depth 1 and passes the sample-rate key so it
        /// matches what ReadRecHeader and GetControllerSamplingRate read. A null header writes
        /// nothing, and reading such a file gives a default header.
        /// </summary>
        public void WriteHeader(XmlTextWriterExt textWriter, DataRecHeader dataRecHeader)
        {
            if (dataRecHeader == null)
            {
                return;
            }
            dataRecHeader.WriteToXml(textWriter, 1, SampleRate);
        }

        /// <summary>
        /// Writes every marker field, including the H_ group, so ReadMarkerData always finds the H_
        /// values in files saved here.
        /// </summary>
        private void WriteMarkerData(XmlTextWriterExt textWriter, ZGraphWrapper.MarkerData markerData)
        {
            if (markerData == null)
            {
                return;
            }
            textWriter.StartSection("MarkerData", 2);

            textWriter.WriteNode("MarkerType", markerData.Type.ToString(), 3, false);
            textWriter.WriteNode("MajorX", markerData.MajorX.ToString(System.Globalization.CultureInfo.InvariantCulture), 3, false);
            textWriter.WriteNode("MajorY", markerData.MajorY.ToString(System.Globalization.CultureInfo.InvariantCulture), 3, false);
            textWriter.WriteNode("MinorX", markerData.MinorX.ToString(System.Globalization.CultureInfo.InvariantCulture), 3, false);
            textWriter.WriteNode("MinorY", markerData.MinorY.ToString(System.Globalization.CultureInfo.InvariantCulture), 3, false);
            textWriter.WriteNode("H_MajorX", markerData.H_MajorX.ToString(System.Globalization.CultureInfo.InvariantCulture), 3, false);
            textWriter.WriteNode("H_MajorY", markerData.H_MajorY.ToString(System.Globalization.CultureInfo.InvariantCulture), 3, false);
            textWriter.WriteNode("H_MinorX", markerData.H_MinorX.ToString(System.Globalization.CultureInfo.InvariantCulture), 3, false);
            textWriter.WriteNode("H_MinorY", markerData.H_MinorY.ToString(System.Globalization.CultureInfo.InvariantCulture), 3, false);

            textWriter.EndSection(2); //end node for this line - MarkerData
        }

        private void WriteRidersData(XmlTextWriterExt textWriter, ZGraphWrapper.RidersData ridersData)
        {
            if (ridersData == null)
            {
                return;
            }
            textWriter.StartSection("RidersData", 2);
            textWriter.WriteNode("RidersType", ridersData.RiderType.ToString(), 3, false);
            // A null position list leaves out the RidersPosition section, and ReadRidersData then
            // adds no positions.
            if (ridersData.RidersXPosition != null)
            {
                textWriter.StartSection("RidersPosition", 3);
                foreach (double val in ridersData.RidersXPosition)
                {
                    textWriter.WriteNode("Position", val.ToString(System.Globalization.CultureInfo.InvariantCulture), 4, false);
                }
                textWriter.EndSection(3); //end node for this line - RidersPosition
            }
            textWriter.EndSection(2); //end node for this line - RidersData
        }

        /// <summary>
        /// Writes flat elements at depth 1, so ReadGraphAboutData and GetVal find them as
        /// Graph/name. FileVersion is always this class's FileVersion, not the version the data was
        /// read from.
        /// </summary>
        public void WriteAbout(XmlTextWriterExt textWriter, GraphAboutData about)
        {
            if (about == null)
            {
                return;
            }

            // Design elements come first. ShowModel is written as "True" or "False", which
            // Boolean.TryParse accepts on reading.
            if (about.Design != null)
            {
                textWriter.WriteNode("PlantNotes", about.Design.PlantNotes, 1, true);
                textWriter.WriteNode("ShowModel", about.Design.ShowModel.ToString(), 1, false);
                about.Design.ControllerData?.WriteToXml(textWriter);
            }

            textWriter.WriteNode("GraphComment", about.GraphComment, 1, true);
            textWriter.WriteNode("FileVersion", FileVersion.ToString(), 1, false);
            textWriter.WriteNode("UserName", about.UserName, 1, true);
            textWriter.WriteNode("ClientName", about.ClientName, 1, true);
            textWriter.WriteNode("ProjectName", about.ProjectName, 1, true);
            textWriter.WriteNode("ChartOrder", about.Order.ToString(), 1, false);
            textWriter.WriteNode("RecordingTime", about.RecordingTime, 1, false);
            textWriter.WriteNode("ControllerType", about.ControllerType, 1, false);
#pragma warning disable 612
            textWriter.WriteNode("ControllerFwVersion", about.ControllerFwVersion, 1, false);
            textWriter.WriteNode("RecordingApplicationVersion", about.RecordingApplicationVersion, 1, false);
#pragma warning restore 612
            textWriter.WriteNode("FrequencyResponseFileType", about.FrequencyResponseFileType, 1, false);
            textWriter.WriteNode("FrequencyResponseType", about.FrequencyResponseType, 1, false);
            textWriter.WriteNode("TransferFunctionType", about.TransferFunctionType, 1, false);
            // Written as an integer string, which int.TryParse reads back.
            textWriter.WriteNode("PostProcessAmount", about.PostProcessAmount.ToString(), 1, false);
        }
#endregion //Write File

        #endregion // Private Methods

        #region Export Data to XLS

        /// <summary>
        /// Looks up the graph by its parent key and refuses with a dialog when the key is missing
        /// or the recording holds more than 100000 points. The series are written to a temporary
        /// CSV file, converted to XLS, and the CSV is deleted in the finally block whether or not
        /// conversion succeeded.
        /// </summary>
        public static void WriteDataSourcesToExcelFile(string xlsFile,  string graphParent, string originalFileName)
        {
            if (!GraphsHandler.Instance.Contains(graphParent))
            {
                ModalDialogHandler.Instance.Show(GraphHandler, "Failed saving: Requested chart doesn't exist...");
                return;
            }

            GraphData graph = GraphsHandler.Instance[graphParent];
            // The limit tests the header's recorded length, not the series counts.
            if (graph.RecHeader.ActualLengthOfRecordedData > 100000)
            {
                ModalDialogHandler.Instance.Show(GraphHandler, string.Format("Failed saving: Up to {0} data points can be exported to Excel.\n(File has {1} data points)", 100000, graph.RecHeader.ActualLengthOfRecordedData));
                return;
            }

            // The temporary name appends to the full target name, so "run.xls" gives
            // "run.xls.csv".
            string csvFile = xlsFile + ".csv";
            try
            {
                // delete the target file if it exists
                if (File.Exists(xlsFile))
                {
                    // The old target is removed first, so a failed export leaves no file at that
                    // path rather than the previous one.
                    File.Delete(xlsFile);
                }

                using (var writer = new StreamWriter(csvFile))
                {
                    // Six preamble lines, the last one blank, come before the column titles.
                    writer.WriteLine("Created at: " + CommonStrings.ToDisplayDT(DateTime.Now));
                    writer.WriteLine("PCSuite version: " + AssemblyVersionContainer.Version);
                    writer.WriteLine("Original AFR file: " + (string.IsNullOrEmpty(originalFileName) ? "none" : originalFileName));
                    writer.WriteLine("File type: " + graph.About.FrequencyResponseFileType);
                    writer.WriteLine("Data type: " + graph.About.TransferFunctionType);
                    writer.WriteLine("");

                    List<ChartLine> dataSources = graph.Lines;
                    StringBuilder sb = new StringBuilder();

                    //Write DataSource Names
                    foreach (var dataSource in dataSources)
                    {
                        // Each title is followed by a comma, so the title row ends with an empty
                        // trailing cell, the same as the data rows.
                        sb.Append(dataSource.Title).Append(',');
                    }
                    writer.WriteLine(sb.ToString());

                    //Write data..
                    int maxNumOfDataPoints = 0;
                    foreach (var dataSource in dataSources)
                    {
                        // Every line must have non-null Data; the number of rows is the length of
                        // the longest series.
                        maxNumOfDataPoints = Math.Max(maxNumOfDataPoints, dataSource.Data.Count);
                    }
                    for (int i = 0; i < maxNumOfDataPoints; i++)
                    {
                        sb.Clear();
                        foreach (var dataSource in dataSources)
                        {
                            // Shorter series leave empty cells. With A holding 3 points and B
                            // holding 2, the third row is A's third value followed by ",,".
                            if (i < dataSource.Data.Count)
                            {
                                // Values use the invariant culture, like the XML file, so a
                                // comma decimal separator cannot split cells.
                                sb.Append(dataSource.Data[i].ToString(System.Globalization.CultureInfo.InvariantCulture));
                            }
                            sb.Append(',');
                        }
                        // WriteLine with the builder writes its current text.
                        writer.WriteLine(sb);
                    }
                }

                // convert the CSV file to MS Excel format
                var excel = new ExcelHandler();
                // ExcelHandler converts the CSV file into the XLS target.
                excel.ConvertCsvToXls(csvFile, xlsFile);
            }
            catch (Exception e)
            {
                // Any failure, conversion included, shows the full exception text; the finally
                // block still runs after this return.
                ModalDialogHandler.Instance.Show(GraphHandler, string.Format("Failed saving MS Office file\nRunning MS Office installation repair may fix this issue\n{0}", e));
                return;
            }
            finally
            {
                // delete the temporary csv file
                if (File.Exists(csvFile))
                {
                    // Deletion errors are ignored so the cleanup never replaces the outcome the
                    // user has already seen.
                    try
                    {
                        File.Delete(csvFile);
                    }
                    catch
                    {
                    }
                }
            }
        }

#endregion // Export Data to XLS
    }
}
