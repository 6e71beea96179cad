/*
 * Builds a recording setup for one axis from an XML template named after the base tool. Trigger
 * and timing settings are read first, then up to six chart sections, each becoming a named list of
 * signal descriptions. Trigger-source and line names get the axis string as a prefix and are
 * resolved through the CAN description builder, using the current axis count and message
 * container. Any failure while reading or parsing shows a modal dialog and returns null, so
 * callers must check the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using SyvaZo;
using SyvaZo.Services;
using DataRecLib.Models;

namespace TuningLib
{
    public class PredefinedDataRecording
    {
        private readonly string _BaseToolName;
        private const string RecData = "TuningDisplay/RecordingData/";
        private readonly CanDescriptionBuilder _CanDescriptionBuilder = new CanDescriptionBuilder();

        public PredefinedDataRecording(string baseToolName)
        {
            _BaseToolName = baseToolName;
        }

        /// <summary>
        /// triggerSourceValue is the reference value that the template's TriggerValue, taken as a
        /// percentage, is applied to.
        /// </summary>
        public RecDataSetup GetPredefinedData(string axis, int triggerSourceValue)
        {
            // The path is relative, so it is resolved against the process's current working
            // directory.
            var fileName = "PCSuiteData\\Tuning_" + _BaseToolName + "_Display_Template.xml";
            try
            {
                // Throwing here sends a missing template through the same dialog path as parse
                // errors.
                if (!File.Exists(fileName))
                    throw new Exception("File doesn't exist!");

                var xmlHandler = new XmlHandler(fileName);

                // Gap is multiplied by 1000 and divided by the current loop sample rate. For
                // example, a template Gap of 2 at a rate of 20000 gives 0.1.
                var pod = new RecDataSetup
                {
                    Period = double.Parse(xmlHandler.ReadTextNode(RecData + "Period")),
                    Gap = double.Parse(xmlHandler.ReadTextNode(RecData + "Gap")) * 1000 / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate,
                    TriggerSource = _CanDescriptionBuilder.GetCanDescriptionFromParameter(axis + xmlHandler.ReadTextNode(RecData + "TriggerSource"), CommAPIWrapper.Instance.NumberOfAxes, CommAPIWrapper.MessagesContainer),
                    TriggerType = Charter.About.TriggerType.GetTriggerType(xmlHandler.ReadTextNode(RecData + "TriggerType"))
                };

                if (!int.TryParse(xmlHandler.ReadTextNode(RecData + "TriggerMask"), out var triggerMask))
                {
                    // -1 is stored whenever the mask text does not parse as an integer, for
                    // example when it is empty.
                    triggerMask = -1;
                }

                pod.TriggerMask = triggerMask;
                var triggerValue = int.Parse(xmlHandler.ReadTextNode(RecData + "TriggerValue"));
                // This uses integer arithmetic. A TriggerValue of 50 with triggerSourceValue 300
                // gives 50*300/100 = 150, and remainders are truncated.
                pod.TriggerValue = triggerValue * triggerSourceValue / 100; //for relative precent in TriggerSource

                pod.TriggerPosition = int.Parse(xmlHandler.ReadTextNode(RecData + "TriggerPosition"));
                // Sections Chart_1 to Chart_6 are looked up in order. Absent ones are skipped, so
                // a template may define fewer charts.
                for (int i = 0; i < 6; i++)
                {
                    var chartNode = xmlHandler.GetXmlNodeByName($"TuningDisplay/Chart_{i + 1}");
                    if (chartNode.Count == 0)
                        continue;

                    var chartName = "";
                    var chartLines = new List<RecDataSetup.Vector>();

                    // Only the first node matching the section path is read.
                    foreach (XmlNode nodeChild in chartNode.Item(0).ChildNodes)
                    {
                        if (nodeChild.Name == "Name")
                            chartName = nodeChild.InnerText;
                        else if (nodeChild.Name == "ChartLines")
                        {

                            chartLines.AddRange((
                            from XmlNode linesDataNode in nodeChild.ChildNodes.Cast<XmlNode>()
                            where linesDataNode.Name == "LineName"
                            select new RecDataSetup.Vector(_CanDescriptionBuilder.GetCanDescriptionFromParameter(axis + linesDataNode.InnerText, CommAPIWrapper.Instance.NumberOfAxes, CommAPIWrapper.MessagesContainer))));
                        }
                    }

                    // A chart that exists but lacks a name or any LineName entry aborts the whole
                    // setup rather than being skipped.
                    if (string.IsNullOrEmpty(chartName) || chartLines.Count == 0)
                        throw new Exception("bad rec data");

                    pod.ChartsData.Add(new RecDataSetup.Chart(chartName, chartLines));
                }

                return pod;

            }
            catch (Exception ex)
            {
                PCSuiteControls.ModalDialogHandler.Instance.Show(_BaseToolName, $"Failed reading predefined rec data from: {fileName}\n{ex.Message}\n\nPlease contact Cynevex for support.");
                return null;
            }
        }
    }
}
