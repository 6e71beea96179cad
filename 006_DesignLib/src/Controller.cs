using System.Collections.Generic;
using System.Xml;
using AlgorithmsWrapper;

namespace DesignLib
{
    /// <summary>
    /// Represents outcome of a singe plant considering its cost by all defined performances
    /// </summary>
    public class Controller
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public Controller()
        {

        }

        /// <summary>
        /// Parameters of current controller for various performances
        /// </summary>
        public readonly List<PerformanceValues> Performances = new List<PerformanceValues>();

        /// <summary>
        /// Cost of current controller
        /// </summary>
        public double Cost { get; set; }

        /// <summary>
        /// Title of the plant out of which this controller was designed (Sim or Ident file name)
        /// </summary>
        public string SrcPlantTitle { get; set; }

        /// <summary>
        /// Position loop gain (KP)
        /// </summary>
        public int PosGain { get; set; }

        /// <summary>
        /// Velocity Ki (integral value used in PI control law)
        /// </summary>
        public int VelKi { get; set; }

        /// <summary>
        /// Velocity gain
        /// </summary>
        public int VelGain { get; set; }

        /// <summary>
        /// Acceleration FeedForward
        /// </summary>
        public int AccFFW { get; set; }

        /// <summary>
        /// If design method defines a controller that produces an unstable loop, this string will hold 
        /// the description of the instability
        /// </summary>
        public string UnstableDueToPlant { get; set; } = "";

        /// <summary>
        /// Write design report for current controller to given XML writer
        /// </summary>
        public void WriteReportToXML(XmlTextWriter writer, int idx)
        {
            //controller parameters
            writer.WriteWhitespace("\r\n\t");
            // xml element tag name cannot start with a digit, se this trick to build xml tag name.
            // Fo easier usability in Excel analysis, building a tag name with a PlantTitle (Sim file name) and an index
            writer.WriteStartElement($"Controller_by_plant{XmlConvert.EncodeLocalName(SrcPlantTitle)}_IDX_{idx + 1}");
            WriteElement(writer, "Stability", string.IsNullOrEmpty(UnstableDueToPlant) ? "stable" : "NOT STABLE due to Plant " + UnstableDueToPlant);
            WriteElement(writer, "PosGain", PosGain.ToString());
            WriteElement(writer, "VelKi", VelKi.ToString());
            WriteElement(writer, "VelGain", VelGain.ToString());
            WriteElement(writer, "AccFFW", AccFFW.ToString());

            // write all design results parameters
            for (int i = 0; i < Performances.Count; i++)
                PerformanceValues.WriteReportToXML(writer, Performances[i], i, idx);

            //cost value
            WriteElement(writer, "CALCULATED_QUALITY", Cost.ToString(float_format));
            writer.WriteWhitespace("\r\n\t");

            //end controller parameters
            writer.WriteEndElement();
        }
        private static void WriteElement(XmlTextWriter writer, string name, string value)
        {
            writer.WriteWhitespace("\r\n\t\t");
            writer.WriteStartElement(name);
            writer.WriteString(value);
            writer.WriteEndElement();
        }

        private const string float_format = ".0000";
    }
}
