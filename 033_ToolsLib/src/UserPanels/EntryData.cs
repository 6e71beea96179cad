/*
 * Holds the settings of one cell of a user panel and saves and loads them as XML. Every settable
 * property goes through Set, which stores the value and raises PropertyChanged with the property's
 * name, so bound setup controls follow each change. Clear puts the fields back to their defaults
 * and runs from the constructor and from ReadDataFromXML. CopyFrom copies one cell into another.
 * WriteDataToXML and ReadDataFromXML map each property to an XML node named after it. Axis and
 * CustomAxis are linked: setting Axis also resets CustomAxis.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Xml;
using Charter.LiveChart;
using GeneralServices;

namespace ToolsLib.UserPanels
{
    /// <summary>
    /// One cell of a user panel: what it shows or sets (a status, a parameter, a slider, a bit, a
    /// LED on a bit or value condition, an action command or a graph), on which axis, and how.
    /// </summary>
    public class EntryData : INotifyPropertyChanged
    {
        /// <summary>
        /// ReadDataFromXML parses the stored member name with Enum.Parse, so renaming a member
        /// makes saved files that use the old name throw on load.
        /// </summary>
        public enum EntryType
        {
            Status,
            Parameter,
            ParameterSlider,
            ParameterBit,
            LedBitCondition,
            LedValueCondition,
            ActionCommand,
            GraphicStatus,
        }

        /// <summary>
        /// One set of comparisons for every caller; the names that mean the same test share a value.
        /// </summary>
        public enum ConditionType
        {
            /// <summary>
            /// Enum.Parse accepts any of the shared names, and ToString of a shared value writes
            /// one of them, which reads back to the same value, so the aliases never change what a
            /// saved file means.
            /// </summary>
            Equal = 0, Equals = Equal,
            NotEqual = 1, NotEquals = NotEqual,
            GreaterThan = 2, BiggerThan = GreaterThan, Greater = GreaterThan,
            SmallerThan = 3, Less = SmallerThan,
            Within = 4, InRange = Within,
            Outside = 5, OutOfRange = Outside,
            GreaterEqual = 6,
            LessEqual = 7,
        }

        public static Color DefaultActiveLedColor => Colors.LimeGreen;
        public static Color DefaultNonActiveLedColor => Colors.Gray;

        /// <summary>
        /// The section name of one cell; PanelData finds the cells by this same literal name, so
        /// the two must change together.
        /// </summary>
        private const string _SectionStr = "Entry";

        public EntryData(int entryIdx)
        {
            // Clear sets every saved field, so a new cell starts exactly as a cleared one would.
            EntryIdx = entryIdx;
            Clear();
        }

        /// <summary>The cell's place in its panel (row-major).</summary>
        public int EntryIdx { get; }

        private EntryType _EntryDataType;
        private string _Label, _Param, _Axis, _Units, _ActionCommand;
        private int _Index, _SelectedBit, _LedActiveOn;
        private bool _IsEnabled, _IsSelected, _IsUserAxis, _IsActiveAxis, _HexFormat, _UseLargeStatusFont;
        private double _Gain, _Offset, _ValueConditionOne, _ValueConditionTwo;
        private ConditionType _ValueCondition;
        private Color _LedActiveColor, _LedNonActiveColor;

        public EntryType EntryDataType { get => _EntryDataType; set => Set(ref _EntryDataType, value); }
        public string Label { get => _Label; set => Set(ref _Label, value); }
        public string Param { get => _Param; set => Set(ref _Param, value); }
        public int Index { get => _Index; set => Set(ref _Index, value); }

        /// <summary>The axis chosen for the entry; it is also the axis used until the panel sets another.</summary>
        public string Axis
        {
            get => _Axis;
            set
            {
                // Setting Axis overwrites CustomAxis, so an axis chosen at run time is lost
                // whenever Axis is set, including by Clear and ReadDataFromXML.
                Set(ref _Axis, value);
                CustomAxis = value;
            }
        }

        /// <summary>The axis the entry talks to now: its own, the active axis or the panel's user axis.</summary>
        public string CustomAxis { get; set; }

        /// <summary>
        /// These flags are saved to XML, while CustomAxis is not and is rebuilt from Axis on load.
        /// </summary>
        public bool IsUserAxis { get => _IsUserAxis; set => Set(ref _IsUserAxis, value); }
        public bool IsActiveAxis { get => _IsActiveAxis; set => Set(ref _IsActiveAxis, value); }
        public bool IsEnabled { get => _IsEnabled; set => Set(ref _IsEnabled, value); }
        /// <summary>
        /// IsSelected is never saved, cleared or copied, so it stays with this cell object alone.
        /// </summary>
        public bool IsSelected { get => _IsSelected; set => Set(ref _IsSelected, value); }
        public double Gain { get => _Gain; set => Set(ref _Gain, value); }
        public double Offset { get => _Offset; set => Set(ref _Offset, value); }
        public string Units { get => _Units; set => Set(ref _Units, value); }
        public bool HexFormat { get => _HexFormat; set => Set(ref _HexFormat, value); }
        public bool UseLargeStatusFont { get => _UseLargeStatusFont; set => Set(ref _UseLargeStatusFont, value); }
        public int SelectedBit { get => _SelectedBit; set => Set(ref _SelectedBit, value); }

        /// <summary>The bit value (0 or 1) that lights the LED.</summary>
        public int LedActiveOn { get => _LedActiveOn; set => Set(ref _LedActiveOn, value); }
        public Color LedActiveColor { get => _LedActiveColor; set => Set(ref _LedActiveColor, value); }
        public Color LedNonActiveColor { get => _LedNonActiveColor; set => Set(ref _LedNonActiveColor, value); }
        public ConditionType ValueCondition { get => _ValueCondition; set => Set(ref _ValueCondition, value); }

        /// <summary>The condition's first operand; a slider's minimum.</summary>
        public double ValueConditionOne { get => _ValueConditionOne; set => Set(ref _ValueConditionOne, value); }

        /// <summary>The condition's second operand (ranges); a slider's maximum.</summary>
        public double ValueConditionTwo { get => _ValueConditionTwo; set => Set(ref _ValueConditionTwo, value); }

        /// <summary>Commands separated by ';', each starting with its axis, '?' (active), '!' (user) or '#' (delay ms).</summary>
        public string ActionCommand { get => _ActionCommand; set => Set(ref _ActionCommand, value); }

        /// <summary>
        /// Clear, CopyFrom and ReadDataFromXML replace it as a whole; as an auto-property it raises
        /// no PropertyChanged when replaced.
        /// </summary>
        public GraphicStatusSetupM GSSetupM { get; private set; } = new GraphicStatusSetupM();

        public void Clear()
        {
            // Each assignment goes through its property, so clearing raises PropertyChanged once
            // per property, and Axis = "A" also resets CustomAxis to "A".
            EntryDataType = EntryType.Status;
            Label = "";
            Param = "";
            Index = 0;
            Axis = "A";
            IsUserAxis = false;
            IsActiveAxis = false;
            IsEnabled = false;
            Gain = 1;
            Offset = 0;
            Units = "";
            HexFormat = false;
            UseLargeStatusFont = true;
            SelectedBit = 0;
            LedActiveOn = 1;
            LedActiveColor = DefaultActiveLedColor;
            LedNonActiveColor = DefaultNonActiveLedColor;
            ValueCondition = ConditionType.Equal;
            ValueConditionOne = 0;
            ValueConditionTwo = 0;
            ActionCommand = "";
            GSSetupM = new GraphicStatusSetupM();
        }

        /// <summary>Copies everything but the cell's place and selection.</summary>
        public void CopyFrom(EntryData from)
        {
            EntryDataType = from.EntryDataType;
            Label = from.Label;
            Param = from.Param;
            Index = from.Index;
            Axis = from.Axis;
            // Must follow the Axis line: setting Axis resets CustomAxis, so in the other order the
            // target would get the source's Axis instead of the axis the source uses now.
            CustomAxis = from.CustomAxis;
            IsUserAxis = from.IsUserAxis;
            IsActiveAxis = from.IsActiveAxis;
            IsEnabled = from.IsEnabled;
            Gain = from.Gain;
            Offset = from.Offset;
            Units = from.Units;
            HexFormat = from.HexFormat;
            UseLargeStatusFont = from.UseLargeStatusFont;
            SelectedBit = from.SelectedBit;
            LedActiveOn = from.LedActiveOn;
            LedActiveColor = from.LedActiveColor;
            LedNonActiveColor = from.LedNonActiveColor;
            ValueCondition = from.ValueCondition;
            ValueConditionOne = from.ValueConditionOne;
            ValueConditionTwo = from.ValueConditionTwo;
            ActionCommand = from.ActionCommand;
            // The graph setup is copied through its serialized form, so the two cells don't share
            // one object and a later edit to one leaves the other alone.
            GSSetupM = new GraphicStatusSetupM(from.GSSetupM.Serialize());
        }

        #region XML

        public void WriteDataToXML(XmlTextWriterExt writer, int tabs)
        {
            // Writes a section named Entry at depth tabs, holding one node per property at depth
            // tabs + 1, with the graph setup as its serialized string.
            writer.StartSection(_SectionStr, tabs);
            foreach (var pair in GetValues())
            {
                writer.WriteNode(pair.Key, pair.Value, tabs + 1, false);
            }
            writer.EndSection(tabs);
        }

        private Dictionary<string, string> GetValues()
        {
            // Numbers use the invariant culture, e.g. 0.5 never as 0,5, to match the invariant
            // parsing on load. Booleans come out as True or False for bool.Parse, and colors as
            // Color.ToString gives them, e.g. #FF32CD32 for LimeGreen, which ColorConverter reads
            // back.
            var ic = CultureInfo.InvariantCulture;
            // Keys are the property names from nameof, the same constants ReadDataFromXML switches
            // on, so renaming a property changes the file format and older files lose that value
            // on load.
            return new Dictionary<string, string>
            {
                { nameof(EntryDataType), EntryDataType.ToString() },
                { nameof(Label), Label },
                { nameof(Param), Param },
                { nameof(Index), Index.ToString(ic) },
                { nameof(Axis), Axis },
                { nameof(IsUserAxis), IsUserAxis.ToString() },
                { nameof(IsActiveAxis), IsActiveAxis.ToString() },
                { nameof(IsEnabled), IsEnabled.ToString() },
                { nameof(Gain), Gain.ToString(ic) },
                { nameof(Offset), Offset.ToString(ic) },
                { nameof(Units), Units },
                { nameof(HexFormat), HexFormat.ToString() },
                { nameof(UseLargeStatusFont), UseLargeStatusFont.ToString() },
                { nameof(SelectedBit), SelectedBit.ToString(ic) },
                { nameof(LedActiveOn), LedActiveOn.ToString(ic) },
                { nameof(LedActiveColor), LedActiveColor.ToString(ic) },
                { nameof(LedNonActiveColor), LedNonActiveColor.ToString(ic) },
                { nameof(ValueCondition), ValueCondition.ToString() },
                { nameof(ValueConditionOne), ValueConditionOne.ToString(ic) },
                { nameof(ValueConditionTwo), ValueConditionTwo.ToString(ic) },
                { nameof(ActionCommand), ActionCommand },
                { nameof(GSSetupM), GSSetupM.Serialize() },
            };
        }

        /// <summary>Reads what WriteDataToXML wrote; a missing node keeps its cleared value.</summary>
        public void ReadDataFromXML(XmlNode entryNode)
        {
            // Clearing first makes the result independent of what the cell held before.
            Clear();
            var ic = CultureInfo.InvariantCulture;
            // Nodes are matched by name, so their order does not matter, and a name with no case
            // is skipped. A value that does not parse throws, leaving the fields read so far set
            // and the rest cleared.
            foreach (XmlNode node in entryNode.ChildNodes)
            {
                var s = node.InnerText;
                switch (node.Name)
                {
                    case nameof(EntryDataType): EntryDataType = (EntryType)System.Enum.Parse(typeof(EntryType), s); break;
                    case nameof(Label): Label = s; break;
                    case nameof(Param): Param = s; break;
                    case nameof(Index): Index = int.Parse(s, ic); break;
                    case nameof(Axis): Axis = s; break;
                    case nameof(IsUserAxis): IsUserAxis = bool.Parse(s); break;
                    case nameof(IsActiveAxis): IsActiveAxis = bool.Parse(s); break;
                    case nameof(IsEnabled): IsEnabled = bool.Parse(s); break;
                    case nameof(Gain): Gain = double.Parse(s, ic); break;
                    case nameof(Offset): Offset = double.Parse(s, ic); break;
                    case nameof(Units): Units = s; break;
                    case nameof(HexFormat): HexFormat = bool.Parse(s); break;
                    case nameof(UseLargeStatusFont): UseLargeStatusFont = bool.Parse(s); break;
                    case nameof(SelectedBit): SelectedBit = int.Parse(s, ic); break;
                    case nameof(LedActiveOn): LedActiveOn = int.Parse(s, ic); break;
                    // ConvertFromString returns an object, cast here; it reads the #AARRGGBB text
                    // that GetValues writes as well as named colors.
                    case nameof(LedActiveColor): LedActiveColor = (Color)ColorConverter.ConvertFromString(s); break;
                    case nameof(LedNonActiveColor): LedNonActiveColor = (Color)ColorConverter.ConvertFromString(s); break;
                    case nameof(ValueCondition): ValueCondition = (ConditionType)System.Enum.Parse(typeof(ConditionType), s); break;
                    case nameof(ValueConditionOne): ValueConditionOne = double.Parse(s, ic); break;
                    case nameof(ValueConditionTwo): ValueConditionTwo = double.Parse(s, ic); break;
                    case nameof(ActionCommand): ActionCommand = s; break;
                    // A new graph setup is built from the stored string; without this node the one
                    // made by Clear stays.
                    case nameof(GSSetupM): GSSetupM = new GraphicStatusSetupM(s); break;
                }
            }
        }

        #endregion XML

        /// <summary>
        /// Lists show the label, or the parameter name when the label is empty or null.
        /// </summary>
        public override string ToString() => string.IsNullOrEmpty(Label) ? Param : Label;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and notifies on every call, even when the value is unchanged;
        /// CallerMemberName fills name with the calling property, e.g. Gain.
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
