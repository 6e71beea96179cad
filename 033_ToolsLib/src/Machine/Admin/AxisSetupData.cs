/*
 * Holds per-axis settings (alias, maximum velocity percentage, position and speed units, scale
 * factors and decimal places) and saves or loads a whole list of them as XML. WriteToXml writes
 * one section per axis, named by a letter taken from its list position. ReadFromXml finds those
 * sections under a given root path by the same letters, so the axis count passed to it should
 * match what was written. Both methods use invariant culture for numbers, and both store decimal
 * places as an "F<n>" format string.
 */
using SyvaZo.Services;
using PCSuiteCommons;
using GeneralServices;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ToolsLib.Machine.Admin
{
    public class AxisSetupData
    {
        private const string _AxesSetupStr = "AxesSetup";

        private const string _AxisStr = "Axis";
        private const string _AliasStr = "Alias";
        private const string _MaxVelPercentStr = "MaxVelPercent";
        private const string _PosUnitsStr = "PosUnits";
        private const string _PosFactorStr = "PosFactor";
        private const string _PosFormatStr = "PosFormat";
        private const string _SpeedUnitsStr = "SpeedUnits";
        private const string _SpeedFactorStr = "SpeedFactor";
        private const string _SpeedFormatStr = "SpeedFormat";

        public string Alias { get; set; }
        public int MaxVelPercent { get; set; }
        public string PosUnits { get; set; }
        public double PosFactor { get; set; }
        public int PosDecPlaces { get; set; }
        public string SpeedUnits { get; set; }
        public double SpeedFactor { get; set; }
        public int SpeedDecPlaces { get; set; }

        public string PosDecPlacesStr
        {
            // Builds a standard numeric format string: PosDecPlaces 3 gives "F3", which is the
            // value written as PosFormat.
            get { return string.Format("F{0}", PosDecPlaces); }
        }

        public string SpeedDecPlacesStr
        {
            get { return string.Format("F{0}", SpeedDecPlaces); }
        }

        public static AxisSetupData GetDefaultDataObject(string axis)
        {
            // Scale factors of 1.0 leave values as raw counts; an axis "X" gets the alias "X
            // Axis".
            return new AxisSetupData { Alias = axis + " Axis", MaxVelPercent = 80, PosUnits = "counts", PosFactor = 1.0, PosDecPlaces = 3, SpeedUnits = "counts/s", SpeedFactor = 1.0, SpeedDecPlaces = 3 };
        }

        public static void WriteToXml(List<AxisSetupData> axesSetup, XmlTextWriterExt writer)
        {
            writer.StartSection(_AxesSetupStr, 1);

            for (int i = 0; i < axesSetup.Count; i++)
            {
                // Index 0 gives "Axis_A" and index 2 gives "Axis_C"; ReadFromXml rebuilds these
                // same names.
                writer.StartSection(string.Format("{0}_{1}", _AxisStr, (char)('A' + i)), 2);

                AxisSetupData data = axesSetup[i];

                writer.WriteNode(_AliasStr, data.Alias, 3, false);
                writer.WriteNode(_MaxVelPercentStr, data.MaxVelPercent.ToString(), 3, false);
                writer.WriteNode(_PosUnitsStr, data.PosUnits, 3, false);
                // Invariant culture keeps the decimal separator a period whatever the system
                // locale, matching the parse in ReadFromXml.
                writer.WriteNode(_PosFactorStr, data.PosFactor.ToString(CultureInfo.InvariantCulture), 3, false);
                writer.WriteNode(_PosFormatStr, data.PosDecPlacesStr, 3, false);
                writer.WriteNode(_SpeedUnitsStr, data.SpeedUnits, 3, false);
                writer.WriteNode(_SpeedFactorStr, data.SpeedFactor.ToString(CultureInfo.InvariantCulture), 3, false);
                writer.WriteNode(_SpeedFormatStr, data.SpeedDecPlacesStr, 3, false);

                writer.EndSection(2);
            }

            writer.EndSection(1);
        }

        public static List<AxisSetupData> ReadFromXml(string root, int numOfAxes, XmlHandler reader)
        {
            List<AxisSetupData> axesSetup = new List<AxisSetupData>();

            for (char axis = 'A'; axis < 'A' + numOfAxes; axis++)
            {
                // With root "Machine" and axis 'B' the path is "Machine/AxesSetup/Axis_B"; only
                // the first match is used.
                var node = reader.GetXmlNodeByName(string.Format("{0}/{1}/{2}_{3}", root, _AxesSetupStr, _AxisStr, axis))[0];

                // Maps each child element's name to its text; ToDictionary throws if two children
                // share a name, and a missing name throws at lookup below.
                var d = node.ChildNodes.Cast<System.Xml.XmlNode>().ToDictionary(c => c.Name, c => c.InnerText);

                // Substring(1) drops the leading "F", so "F3" reads back as 3 decimal places.
                axesSetup.Add(new AxisSetupData
                {
                    Alias = d[_AliasStr],
                    MaxVelPercent = int.Parse(d[_MaxVelPercentStr]),
                    PosUnits = d[_PosUnitsStr],
                    PosFactor = double.Parse(d[_PosFactorStr], CultureInfo.InvariantCulture),
                    PosDecPlaces = int.Parse(d[_PosFormatStr].Substring(1)),
                    SpeedUnits = d[_SpeedUnitsStr],
                    SpeedFactor = double.Parse(d[_SpeedFactorStr], CultureInfo.InvariantCulture),
                    SpeedDecPlaces = int.Parse(d[_SpeedFormatStr].Substring(1))
                });
            }

            return axesSetup;
        }
    }
}
