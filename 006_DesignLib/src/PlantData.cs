/*
 * Describes one plant's frequency range, gain and average slope, together with its frequency, gain
 * and phase chart lines. It writes the numeric fields as one XML element per plant. Only the four
 * numbers become child elements: the title goes into the element name, and the chart lines and
 * AutoGainErr are not written.
 */
using System.Xml;
using Charter;


namespace DesignLib
{
    public class PlantData
    {
        public string PlantTitle { get; set; }
        public double FreqStart { get; set; }
        public double FreqEnd { get; set; }
        public double PlantGain { get; set; }
        public double AverageSlope { get; set; }

        public string AutoGainErr { get; set; }

        public ChartLine Frequency { get; set; }
        public ChartLine Gain      { get; set; }
        public ChartLine Phase     { get; set; }

        private const string FMT = ".0000";

        public void WriteReportToXML(XmlTextWriter writer, int idx)
        {
            writer.WriteWhitespace("\r\n\t");
            // EncodeLocalName escapes characters that are not allowed in XML names, so a space in
            // the title becomes "_x0020_". idx is written 1-based.
            writer.WriteStartElement(XmlConvert.EncodeLocalName($"Plant_{PlantTitle}_IDX_{idx + 1}"));
            WriteElement(writer, "StartFrequency", $"{FreqStart.ToString(FMT)}");
            WriteElement(writer, "EndFrequency", $"{FreqEnd.ToString(FMT)}");
            WriteElement(writer, "PlantGain", $"{PlantGain.ToString(FMT)}");
            WriteElement(writer, "AverageSlope", $"{AverageSlope.ToString(FMT)}");
            writer.WriteWhitespace("\r\n\t");
            writer.WriteEndElement();
        }

        private static void WriteElement(XmlTextWriter writer, string name, string value)
        {
            writer.WriteWhitespace("\r\n\t\t");
            writer.WriteStartElement(name);
            writer.WriteString(value);
            writer.WriteEndElement();
        }
    }
}
