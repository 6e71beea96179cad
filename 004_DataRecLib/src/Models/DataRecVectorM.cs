/*
 * Holds one recorded signal's settings and turns its axis, mnemonic and index into the parameter
 * name the controller knows, resolving the placeholder axis through a static current axis shared
 * by every vector. Axis, Mnemonic, Index, Color, IsEnabled and IsXAxis raise PropertyChanged for
 * bound views; the other settings are plain properties, and Refresh re-announces everything at
 * once. WriteVectorToXML and ReadVectorFromXML store the settings as one Vector section of named
 * child nodes, matched by name when read, with numbers in the invariant culture.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Media;
using System.Xml;
using Charter.BitsSelection;
using DataRecLib.Views;
using GeneralServices;
using Steema.TeeChart.Styles;

namespace DataRecLib.Models
{
    /// <summary>
    /// One recorded signal: the parameter (axis, mnemonic, array index; axis "?" is the active
    /// axis), how it is drawn (colour, gain and offset, scatter, measurements, bits) and, in the
    /// oscilloscope, its scaling factor and selected bit. Its view is set by the chart that holds it.
    /// </summary>
    public class DataRecVectorM : INotifyPropertyChanged
    {
        /// <summary>
        /// These node names are shared by the writer and the reader; VectorS is public, so code
        /// outside the class can use the same section name.
        /// </summary>
        public const string VectorS = "Vector";
        private const string AxisS = "Axis";
        private const string MnemonicS = "Mnemonic";
        private const string IndexS = "Index";
        private const string ColorS = "Color";
        private const string GainS = "Gain";
        private const string OffsetS = "Offset";
        private const string UnitsS = "Units";
        private const string IsScatterS = "IsScatter";
        private const string IsXAxisS = "IsXAxis";
        private const string IsEnabledS = "IsEnabled";
        private const string Measure1S = "Measurement1Idx";
        private const string Measure2S = "Measurement2Idx";
        private const string SymbolS = "Symbol";
        private const string FactorS = "OscilFactor";
        private const string SelectedBitS = "OsciSelectedBit";
        private const string BitOffsetS = "OsciBitOffset";

        /// <summary>
        /// These are the backing fields of the properties that raise change events; the
        /// constructors and ReadVectorFromXML write them directly, so those paths raise no events.
        /// </summary>
        private string _Axis = "";
        private string _Mnemonic = "";
        private int _Index;
        private Color _Color = Colors.Black;
        private bool _IsEnabled = true;
        private bool _IsXAxis;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The active axis, which a vector on axis "?" records.
        /// </summary>
        public static string CurrentAxis { get; set; } = "A";

        /// <summary>
        /// An axis of "?" stands for the static CurrentAxis. Changing CurrentAxis raises no event,
        /// so views of "?" vectors show the new axis only after Refresh, which the chart's Axis
        /// setter calls.
        /// </summary>
        public string Axis
        {
            get => _Axis;
            // Each of the three parts feeds FullMessage, so every setter announces FullMessage as
            // well.
            set { _Axis = value; OnPropertyChanged(nameof(Axis)); OnPropertyChanged(nameof(FullMessage)); }
        }

        public string Mnemonic
        {
            get => _Mnemonic;
            set { _Mnemonic = value; OnPropertyChanged(nameof(Mnemonic)); OnPropertyChanged(nameof(FullMessage)); }
        }

        /// <summary>
        /// With CurrentAxis "B", axis "?", mnemonic "Pos" and Index 0, FullMessage is "BPos"; an
        /// index of 0 or below adds no brackets.
        /// </summary>
        public int Index
        {
            get => _Index;
            set { _Index = value; OnPropertyChanged(nameof(Index)); OnPropertyChanged(nameof(FullMessage)); }
        }

        /// <summary>
        /// The parameter as the controller names it, e.g. "AVel[3]".
        /// </summary>
        public string FullMessage => (Axis == "?" ? CurrentAxis : Axis) + Mnemonic + (Index > 0 ? $"[{Index}]" : "");

        public Color Color
        {
            get => _Color;
            set { _Color = value; OnPropertyChanged(nameof(Color)); }
        }

        public bool IsEnabled
        {
            get => _IsEnabled;
            set { _IsEnabled = value; OnPropertyChanged(nameof(IsEnabled)); }
        }

        public bool IsXAxis
        {
            get => _IsXAxis;
            set { _IsXAxis = value; OnPropertyChanged(nameof(IsXAxis)); }
        }

        /// <summary>
        /// These settings raise no PropertyChanged; bound views see new values only after Refresh.
        /// </summary>
        public double Gain { get; set; } = 1;
        public double Offset { get; set; }
        public string Units { get; set; } = "";
        public bool IsScatter { get; set; }
        public int Measurement1Idx { get; set; }
        public int Measurement2Idx { get; set; }
        public BitsSelectionM BitsSelectM { get; set; } = new BitsSelectionM();
        /// <summary>
        /// Only the four-argument constructor sets it, and it is neither written to nor read from
        /// XML, so a vector read from a file keeps the value it was built with.
        /// </summary>
        public bool IsOscil { get; }
        public PointerStyles SelectedSymbolStyle { get; set; } = PointerStyles.Nothing;
        public double OscilFactor { get; set; } = 1;
        /// <summary>
        /// The bit shown in the oscilloscope, counted from 1; 0 shows the whole value.
        /// </summary>
        public int OsciSelectedBit { get; set; }
        public int OsciBitOffset { get; set; }
        /// <summary>
        /// True exactly when OsciSelectedBit picks a single bit (1 or more) rather than the whole
        /// value.
        /// </summary>
        public bool OscilRecordingBit => OsciSelectedBit > 0;
        /// <summary>
        /// The chart draws (value + Offset) * Gain when either is set.
        /// </summary>
        public bool IsCompensationDefined => Offset != 0 || Gain != 1;

        internal DataRecVectorView View { get; set; }

        public DataRecVectorM() { }

        /// <summary>
        /// Writes the fields directly, so building a vector raises no events; the colour stays
        /// Black, which a chart's AddVector may replace with a line colour.
        /// </summary>
        public DataRecVectorM(string axis, string mnemonic, int index)
        {
            _Axis = axis;
            _Mnemonic = mnemonic;
            _Index = index;
        }

        public DataRecVectorM(string axis, string mnemonic, int index, bool isOscil) : this(axis, mnemonic, index)
        {
            IsOscil = isOscil;
        }

        /// <summary>
        /// Does nothing while no view has been set.
        /// </summary>
        public void CreateAxisContextMenu() => View?.CreateAxisContextMenu();

        /// <summary>
        /// Tells the view to show the current values again.
        /// </summary>
        public void Refresh() => OnPropertyChanged(null);

        /// <summary>
        /// Numbers are written in the invariant culture, so "0.5" reads back the same under any
        /// locale. Colours are written in the Color's text form, which ColorConverter in the reader
        /// parses back, and a null Units becomes an empty node.
        /// </summary>
        public void WriteVectorToXML(XmlTextWriterExt writer, int nTabs)
        {
            var c = CultureInfo.InvariantCulture;
            writer.StartSection(VectorS, nTabs);
            writer.WriteNode(AxisS, Axis, nTabs + 1);
            writer.WriteNode(MnemonicS, Mnemonic, nTabs + 1);
            writer.WriteNode(IndexS, Index.ToString(c), nTabs + 1);
            writer.WriteNode(ColorS, Color.ToString(), nTabs + 1);
            writer.WriteNode(GainS, Gain.ToString(c), nTabs + 1);
            writer.WriteNode(OffsetS, Offset.ToString(c), nTabs + 1);
            writer.WriteNode(UnitsS, Units ?? "", nTabs + 1);
            writer.WriteNode(IsScatterS, IsScatter.ToString(), nTabs + 1);
            writer.WriteNode(IsXAxisS, IsXAxis.ToString(), nTabs + 1);
            writer.WriteNode(IsEnabledS, IsEnabled.ToString(), nTabs + 1);
            writer.WriteNode(Measure1S, Measurement1Idx.ToString(c), nTabs + 1);
            writer.WriteNode(Measure2S, Measurement2Idx.ToString(c), nTabs + 1);
            writer.WriteNode(SymbolS, SelectedSymbolStyle.ToString(), nTabs + 1);
            writer.WriteNode(FactorS, OscilFactor.ToString(c), nTabs + 1);
            writer.WriteNode(SelectedBitS, OsciSelectedBit.ToString(c), nTabs + 1);
            writer.WriteNode(BitOffsetS, OsciBitOffset.ToString(c), nTabs + 1);
            // The bit selection writes its own nodes inside the Vector section.
            BitsSelectM.WriteBitsData(writer, nTabs + 1);
            writer.EndSection(nTabs);
        }

        /// <summary>
        /// Reads what WriteVectorToXML wrote; missing or unreadable entries keep their values.
        /// </summary>
        public void ReadVectorFromXML(XmlNode vectorNode)
        {
            // Unknown node names are skipped. The fields behind evented properties are set without
            // raising PropertyChanged, so bound views need a Refresh after reading.
            var c = CultureInfo.InvariantCulture;
            foreach (XmlNode node in vectorNode.ChildNodes)
            {
                var text = node.InnerText;
                switch (node.Name)
                {
                    case AxisS: _Axis = text; break;
                    case MnemonicS: _Mnemonic = text; break;
                    case IndexS: if (int.TryParse(text, NumberStyles.Integer, c, out var index)) _Index = index; break;
                    // Only a FormatException from the colour text is caught; the colour then stays
                    // as it was.
                    case ColorS: try { _Color = (Color)ColorConverter.ConvertFromString(text); } catch (FormatException) { } break;
                    case GainS: if (double.TryParse(text, NumberStyles.Float, c, out var gain)) Gain = gain; break;
                    case OffsetS: if (double.TryParse(text, NumberStyles.Float, c, out var offset)) Offset = offset; break;
                    case UnitsS: Units = text; break;
                    case IsScatterS: if (bool.TryParse(text, out var scatter)) IsScatter = scatter; break;
                    case IsXAxisS: if (bool.TryParse(text, out var xAxis)) _IsXAxis = xAxis; break;
                    case IsEnabledS: if (bool.TryParse(text, out var enabled)) _IsEnabled = enabled; break;
                    case Measure1S: if (int.TryParse(text, NumberStyles.Integer, c, out var m1)) Measurement1Idx = m1; break;
                    case Measure2S: if (int.TryParse(text, NumberStyles.Integer, c, out var m2)) Measurement2Idx = m2; break;
                    // Enum.TryParse is case-sensitive here, so the name must match what ToString
                    // wrote.
                    case SymbolS: if (Enum.TryParse(text, out PointerStyles style)) SelectedSymbolStyle = style; break;
                    case FactorS: if (double.TryParse(text, NumberStyles.Float, c, out var factor)) OscilFactor = factor; break;
                    case SelectedBitS: if (int.TryParse(text, NumberStyles.Integer, c, out var bit)) OsciSelectedBit = bit; break;
                    case BitOffsetS: if (int.TryParse(text, NumberStyles.Integer, c, out var bitOffset)) OsciBitOffset = bitOffset; break;
                    // Replaces the whole bit selection with one built from the node's children
                    // rather than updating the current one.
                    case "BitsData": BitsSelectM = new BitsSelectionM(node.ChildNodes); break;
                }
            }
        }

        /// <summary>
        /// A null name, as Refresh passes, tells WPF bindings that every property may have changed.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
