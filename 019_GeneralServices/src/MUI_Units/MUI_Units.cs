/*
 * Holds per-axis display settings and moves them to and from an XML settings file. Each axis has
 * an alias plus units, scale factor, decimal places and maximum percent for position, speed and
 * acceleration. WriteToXml emits an AxesSetup section with one Axis_<letter> child per list entry.
 * ReadFromXml and ReadAxisFromXml read the same layout back, and AxisHelper maps axis index 0, 1,
 * 2 to letters A, B, C. MUI_ParamData clamps values in its setters, so values read from a file or
 * set in code stay inside their ranges.
 */
using SyvaZo.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace GeneralServices.MUI_Units
{
    /// <summary>
    /// A setup built only by the constructor has null Pos, Speed and Accel; ReadAxisFromXml or the
    /// caller must fill them.
    /// </summary>
    public class MUI_AxisSetup
    {
        private const string AxesSetupStr = "AxesSetup";
        private const string AxisStr = "Axis";
        private const string AliasStr = "Alias";
        private const string MaxVelPercentStr = "MaxVelPercent";
        private const string MaxAccPercentStr = "MaxAccPercent";

        private const string PosUnitsStr = "PosUnits";
        private const string PosFactorStr = "PosFactor";
        private const string PosFormatStr = "PosFormat";

        private const string SpeedUnitsStr = "SpeedUnits";
        private const string SpeedFactorStr = "SpeedFactor";
        private const string SpeedFormatStr = "SpeedFormat";

        private const string AccelUnitsStr = "AccelUnits";
        private const string AccelFactorStr = "AccelFactor";
        private const string AccelFormatStr = "AccelFormat";

        public string Alias { get; set; }
        public MUI_ParamData Pos { get; set; }
        public MUI_ParamData Speed { get; set; }
        public MUI_ParamData Accel { get; set; }

        public MUI_AxisSetup(string axis, string alias)
        {
            // A null or empty alias falls back to the axis text, so axis "B" gets the alias "B
            // Axis".
            Alias = string.IsNullOrEmpty(alias) ? axis + " Axis" : alias;
        }

        /// <summary>
        /// Every entry must have Pos, Speed and Accel set, because each one is dereferenced. No
        /// MaxPercent node is written for position; reading forces that value to 100.
        /// </summary>
        public static void WriteToXml(List<MUI_AxisSetup> axesSetup, XmlTextWriterExt writer)
        {
            writer.StartSection(AxesSetupStr, 1);
            for (int i = 0; i < axesSetup.Count; i++)
            {
                // The section name comes from the list index, so entry 0 is written as Axis_A and
                // entry 2 as Axis_C; list order therefore decides which axis each setup belongs
                // to.
                writer.StartSection($"{AxisStr}_{AxisHelper.ToAxis(i)}", 2);
                MUI_AxisSetup setup = axesSetup[i];
                writer.WriteNode(AliasStr, setup.Alias, 3, false);

                writer.WriteNode(PosUnitsStr, setup.Pos.Units, 3, false);
                // Factors are written in the invariant culture, so 2.5 is stored with a dot and
                // parses back the same under any machine locale.
                writer.WriteNode(PosFactorStr, setup.Pos.Factor.ToString(CultureInfo.InvariantCulture), 3, false);
                // Decimal places are stored as a format string such as F3, which ReadAxisFromXml
                // turns back into 3 by dropping the first character.
                writer.WriteNode(PosFormatStr, setup.Pos.DecPlacesStr, 3, false);

                writer.WriteNode(SpeedUnitsStr, setup.Speed.Units, 3, false);
                writer.WriteNode(MaxVelPercentStr, setup.Speed.MaxPercent.ToString(), 3, false);
                writer.WriteNode(SpeedFactorStr, setup.Speed.Factor.ToString(CultureInfo.InvariantCulture), 3, false);
                writer.WriteNode(SpeedFormatStr, setup.Speed.DecPlacesStr, 3, false);

                writer.WriteNode(AccelUnitsStr, setup.Accel.Units, 3, false);
                writer.WriteNode(MaxAccPercentStr, setup.Accel.MaxPercent.ToString(), 3, false);
                writer.WriteNode(AccelFactorStr, setup.Accel.Factor.ToString(CultureInfo.InvariantCulture), 3, false);
                writer.WriteNode(AccelFormatStr, setup.Accel.DecPlacesStr, 3, false);

                writer.EndSection(2);
            }
            writer.EndSection(1);
        }

        /// <summary>
        /// Reads numOfAxes consecutive axes starting at A; 3 reads A, B and C, and zero or a
        /// negative count returns an empty list.
        /// </summary>
        public static List<MUI_AxisSetup> ReadFromXml(string root, int numOfAxes, XmlHandler reader)
        {
            List<MUI_AxisSetup> axesSetup = new List<MUI_AxisSetup>();
            for (char c = 'A'; c < ('A' + numOfAxes); c++)
            {
                axesSetup.Add(ReadAxisFromXml(root, c.ToString(), reader));
            }
            return axesSetup;
        }

        public static MUI_AxisSetup ReadAxisFromXml(string root, string axis, XmlHandler reader)
        {
            // Root "Machine" and axis "B" look up Machine/AxesSetup/Axis_B; only the first
            // matching node is used.
            XmlNodeList nodes = reader.GetXmlNodeByName(root + "/AxesSetup/Axis_" + axis);
            if (nodes == null || nodes.Count == 0)
            {
                // No section for this axis: the returned setup keeps null Pos, Speed and Accel.
                return new MUI_AxisSetup(axis, "");
            }
            Dictionary<string, string> nodesDict = XmlTextWriterExt.GetAllNamesToInnerTextDict(nodes[0].ChildNodes);
            // The dictionary lookups below throw KeyNotFoundException when a required node is
            // absent. Only the acceleration group is checked for presence first.
            MUI_AxisSetup setup = new MUI_AxisSetup(axis.ToString(), nodesDict[AliasStr])
            {
                Pos = new MUI_ParamData(nodesDict[PosUnitsStr], MUI_ParamData.PosUnitsDef)
                {
                    Factor = double.Parse(nodesDict[PosFactorStr], CultureInfo.InvariantCulture),
                    DecPlaces = int.Parse(nodesDict[PosFormatStr].Substring(1)),
                    MaxPercent = 100
                },
                Speed = new MUI_ParamData(nodesDict[SpeedUnitsStr], MUI_ParamData.SpeedUnitsDef)
                {
                    Factor = double.Parse(nodesDict[SpeedFactorStr], CultureInfo.InvariantCulture),
                    DecPlaces = int.Parse(nodesDict[SpeedFormatStr].Substring(1)),
                    MaxPercent = int.Parse(nodesDict[MaxVelPercentStr])
                }
            };
            // The MaxAccPercent node alone decides whether acceleration is read. When it is
            // present, AccelUnits, AccelFactor and AccelFormat must exist too; without it, default
            // acceleration data is used.
            if (nodesDict.ContainsKey(MaxAccPercentStr))
            {
                setup.Accel = new MUI_ParamData(nodesDict[AccelUnitsStr], MUI_ParamData.AccelUnitsDef)
                {
                    Factor = double.Parse(nodesDict[AccelFactorStr], CultureInfo.InvariantCulture),
                    DecPlaces = int.Parse(nodesDict[AccelFormatStr].Substring(1)),
                    MaxPercent = int.Parse(nodesDict[MaxAccPercentStr])
                };
            }
            else
            {
                setup.Accel = new MUI_ParamData(MUI_ParamData.AccelUnitsDef, MUI_ParamData.AccelUnitsDef);
            }
            return setup;
        }
    }

    public class MUI_ParamData
    {
        /// <summary>
        /// Bounds applied by the MaxPercent setter: 30 becomes 50 and 120 becomes 100.
        /// </summary>
        public const int MinRange = 50;
        public const int MaxRange = 100;

        public const string PosUnitsDef = "counts";
        public const string SpeedUnitsDef = PosUnitsDef + "/s";
        /// <summary>
        /// This is a property rather than a const, so the text is rebuilt on each read; it extends
        /// the position-units text with "/s" and one more character.
        /// </summary>
        public static string AccelUnitsDef => $"{PosUnitsDef}/s" + '\xB2';

        /// <summary>
        /// Only an exact 0 is replaced by 1.0; negative factors are kept as given.
        /// </summary>
        public double Factor { get { return _Factor; } set { _Factor = value == 0 ? 1.0 : value; } }
        public int MaxPercent { get { return _MaxPercent; } set { _MaxPercent = Math.Min(Math.Max(MinRange, value), MaxRange); } }
        /// <summary>
        /// Clamped to 0..9, so DecPlacesStr is always a single-digit format from F0 to F9, which
        /// the reader's Substring(1) parses back.
        /// </summary>
        public int DecPlaces { get { return _DecPlaces; } set { _DecPlaces = Math.Min(Math.Max(0, value), 9); } }
        public string Units { get; set; } //user preferred units, e.g., "deg"
        public string DecPlacesStr => $"F{DecPlaces}";

        private int _MaxPercent;
        private double _Factor;
        private int _DecPlaces;

        public MUI_ParamData(string units, string defaultUnits) // defaultUnits=units can be used for Accel
        {
            // Every assignment here goes through the clamping setters, giving defaults of 80
            // percent, factor 1 and three decimals.
            MaxPercent = 80;
            Units = string.IsNullOrEmpty(units) ? defaultUnits : units;
            Factor = 1.0; // avoid division by 0 later
            DecPlaces = 3;
        }
    }

    internal static class AxisHelper
    {
        /// <summary>
        /// Extension on int: 0 gives 'A' and 3 gives 'D'; there is no range check on the index.
        /// </summary>
        public static char ToAxis(this int axisIdx) => (char)('A' + axisIdx);
        public static string ToAxisStr(this int index) => ToAxis(index).ToString();
    }
}
