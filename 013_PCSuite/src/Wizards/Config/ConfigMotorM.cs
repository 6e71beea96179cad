/*
 * Holds one motor's description and converts it to and from XML. ReadFromXML walks the child
 * elements of a given node and fills the matching property, while WriteToXML emits a MotorData
 * element whose children use the same element names, so a written block can be read back into a
 * new instance. Text fields go out as CDATA and numbers as plain text, and doubles are formatted
 * and parsed in the invariant culture so a decimal point survives a change of locale. The two
 * private helpers differ only in how the value is escaped and share the same indentation.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Windows;
using System.Windows.Controls;

namespace PCSuite.Wizards.Config
{
    /// <summary>
    /// Plain data holder with no validation: setters accept any value, and a fresh instance holds
    /// null strings and zero numbers until ReadFromXML or a caller sets them.
    /// </summary>
    public class ConfigMotorM
    {
        /// <summary>
        /// Set to the lowest int value; ReadFromXML and WriteToXML do not consult it, so if a
        /// caller stores it in a property it is written and read back like any other number.
        /// </summary>
        public const int EmptyValue = Int32.MinValue;

        // XML file nodes
        public const string MotorDataXmlNode = "MotorData";
        /// <summary>
        /// Element names under MotorData; both ReadFromXML and WriteToXML use these constants, so
        /// renaming one changes the file format in both directions and files written with the old
        /// name would no longer match that case.
        /// </summary>
        private const string MotorTypeXML = "MotorType";
        private const string CompanyNameXML = "CompanyName";
        private const string PNXML = "PN";
        private const string RotaryBrushlessNumOfPolePairXML = "RotaryBrushlessNumOfPolePair";
        private const string RotaryStepperNumOfPolePairXML = "RotaryStepperNumOfPolePair";
        private const string StepperResolutionIdxXML = "StepperResolutionIdx";
        private const string PowerXML = "Power";
        private const string NominalVoltageXML = "NominalVoltage";
        private const string NominalSpeedXML = "NominalSpeed";
        private const string PeakCurrentXML = "PeakCurrent";
        private const string TorqueConstantXML = "TorqueConstant";
        private const string RotorInertiaXML = "RotorInertia";
        private const string ForceConstantXML = "ForceConstant";
        private const string MovingMassXML = "MovingMass";
        private const string MagnetsPitchXML = "MagnetsPitch";
        private const string MotorResistanceXML = "MotorResistance";
        private const string MotorInductanceXML = "MotorInductance";

        // Motor properties
        public string MotorType { get; set; }
        public string CompanyName { get; set; }
        public string PN { get; set; } // Motor part number
        public int RotaryBrushlessNumOfPolePair { get; set; }
        public int RotaryStepperNumOfPolePair { get; set; }
        public int StepperResolutionIdx { get; set; }
        public double Power { get; set; }
        public int NominalVoltage { get; set; }
        public double NominalSpeed { get; set; }
        public int PeakCurrent { get; set; }
        public double TorqueConstant { get; set; }
        public double RotorInertia { get; set; }
        public double ForceConstant { get; set; }
        public double MovingMass { get; set; }
        public double MagnetsPitch { get; set; }
        public double MotorResistance { get; set; }
        public double MotorInductance { get; set; }

        /// <summary>
        /// Matches each direct child of motorNode by element name. Unknown names are ignored, a
        /// missing element leaves its property unchanged, and if a name repeats, the last
        /// occurrence wins. motorNode must not be null.
        /// </summary>
        public void ReadFromXML(XmlNode motorNode)
        {
            int tmpInt;
            double tmpDouble;
            foreach (XmlNode cNode in motorNode.ChildNodes)
            {
                switch (cNode.Name)
                {
                    case MotorTypeXML:
                        MotorType = cNode.InnerText;
                        break;
                    case CompanyNameXML:
                        CompanyName = cNode.InnerText;
                        break;
                    case PNXML:
                        PN = cNode.InnerText;
                        break;
                    case RotaryBrushlessNumOfPolePairXML:
                        // A failed parse sets tmpInt to 0, so text like "abc" or an empty element
                        // stores 0 rather than keeping the old value; int parsing here uses the
                        // current culture's default integer rules.
                        Int32.TryParse(cNode.InnerText, out tmpInt);
                        RotaryBrushlessNumOfPolePair = tmpInt;
                        break;
                    case RotaryStepperNumOfPolePairXML:
                        Int32.TryParse(cNode.InnerText, out tmpInt);
                        RotaryStepperNumOfPolePair = tmpInt;
                        break;
                    case StepperResolutionIdxXML:
                        Int32.TryParse(cNode.InnerText, out tmpInt);
                        StepperResolutionIdx = tmpInt;
                        break;
                    case PowerXML:
                        // Float plus AllowThousands in the invariant culture accepts "1,500.25" as
                        // 1500.25 and "2.5E-3" as 0.0025; on failure tmpDouble is 0 and Power
                        // becomes 0, as in every double case below.
                        Double.TryParse(cNode.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tmpDouble);
                        Power = tmpDouble;
                        break;
                    case NominalVoltageXML:
                        Int32.TryParse(cNode.InnerText, out tmpInt);
                        NominalVoltage = tmpInt;
                        break;
                    case NominalSpeedXML:
                        Double.TryParse(cNode.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tmpDouble);
                        NominalSpeed = tmpDouble;
                        break;
                    case PeakCurrentXML:
                        Int32.TryParse(cNode.InnerText, out tmpInt);
                        PeakCurrent = tmpInt;
                        break;
                    case TorqueConstantXML:
                        Double.TryParse(cNode.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tmpDouble);
                        TorqueConstant = tmpDouble;
                        break;
                    case RotorInertiaXML:
                        Double.TryParse(cNode.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tmpDouble);
                        RotorInertia = tmpDouble;
                        break;
                    case ForceConstantXML:
                        Double.TryParse(cNode.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tmpDouble);
                        ForceConstant = tmpDouble;
                        break;
                    case MovingMassXML:
                        Double.TryParse(cNode.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tmpDouble);
                        MovingMass = tmpDouble;
                        break;
                    case MagnetsPitchXML:
                        Double.TryParse(cNode.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tmpDouble);
                        MagnetsPitch = tmpDouble;
                        break;
                    case MotorResistanceXML:
                        Double.TryParse(cNode.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tmpDouble);
                        MotorResistance = tmpDouble;
                        break;
                    case MotorInductanceXML:
                        Double.TryParse(cNode.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tmpDouble);
                        MotorInductance = tmpDouble;
                        break;
                }
            }
        }

        /// <summary>
        /// Writes one MotorData element at the writer's current position; the caller owns the
        /// writer and must already have a document or parent element open. The field order here is
        /// the order in the file, though ReadFromXML does not depend on it.
        /// </summary>
        public void WriteToXML(XmlTextWriter writer)
        {
            // Manual whitespace indents MotorData by one tab and each child by two, giving a
            // layout such as a newline, a tab, <MotorData>, then a newline, two tabs and <PN>.
            writer.WriteWhitespace("\r\n\t");
            writer.WriteStartElement(MotorDataXmlNode);

            WriteCDataElement(writer, MotorTypeXML, MotorType);
            WriteCDataElement(writer, CompanyNameXML, CompanyName);
            WriteCDataElement(writer, PNXML, PN);
            // Ints use ToString with the current culture, matching the culture-default
            // Int32.TryParse in ReadFromXML.
            WriteElement(writer, RotaryBrushlessNumOfPolePairXML, RotaryBrushlessNumOfPolePair.ToString());
            WriteElement(writer, RotaryStepperNumOfPolePairXML, RotaryStepperNumOfPolePair.ToString());
            WriteElement(writer, StepperResolutionIdxXML, StepperResolutionIdx.ToString());
            // Invariant formatting keeps '.' as the decimal separator, so 0.5 is written as "0.5"
            // even under a culture that uses a comma, and ReadFromXML parses it back with the same
            // culture.
            WriteElement(writer, PowerXML, Power.ToString(CultureInfo.InvariantCulture));
            WriteElement(writer, NominalVoltageXML, NominalVoltage.ToString());
            WriteElement(writer, NominalSpeedXML, NominalSpeed.ToString(CultureInfo.InvariantCulture));
            WriteElement(writer, PeakCurrentXML, PeakCurrent.ToString());
            WriteElement(writer, TorqueConstantXML, TorqueConstant.ToString(CultureInfo.InvariantCulture));
            WriteElement(writer, RotorInertiaXML, RotorInertia.ToString(CultureInfo.InvariantCulture));
            WriteElement(writer, ForceConstantXML, ForceConstant.ToString(CultureInfo.InvariantCulture));
            WriteElement(writer, MovingMassXML, MovingMass.ToString(CultureInfo.InvariantCulture));
            WriteElement(writer, MagnetsPitchXML, MagnetsPitch.ToString(CultureInfo.InvariantCulture));
            WriteElement(writer, MotorResistanceXML, MotorResistance.ToString(CultureInfo.InvariantCulture));
            WriteElement(writer, MotorInductanceXML, MotorInductance.ToString(CultureInfo.InvariantCulture));

            // Whitespace before the end tag puts </MotorData> on its own line, indented one tab.
            writer.WriteWhitespace("\r\n\t");
            writer.WriteEndElement();
        }

        /// <summary>
        /// WriteString escapes markup characters, so a value containing "&lt;" is written as
        /// "&amp;lt;"; this helper is used for the numeric fields.
        /// </summary>
        private void WriteElement(XmlTextWriter writer, string name, string data)
        {
            writer.WriteWhitespace("\r\n\t\t");
            writer.WriteStartElement(name);
            writer.WriteString(data);
            writer.WriteEndElement();
        }

        /// <summary>
        /// CDATA keeps the text fields unescaped inside the element, and ReadFromXML reads them
        /// back through InnerText unchanged.
        /// </summary>
        private void WriteCDataElement(XmlTextWriter writer, string name, string data)
        {
            writer.WriteWhitespace("\r\n\t\t");
            writer.WriteStartElement(name);
            writer.WriteCData(data);
            writer.WriteEndElement();
        }
    }
}
