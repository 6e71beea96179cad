/*
 * Keeps a chart's vectors and, at the same positions, one view per vector, and wires each view's
 * requests back into this chart. AddVector creates the view and hooks its remove, axis and
 * parameter events to RemoveVector and UpdateVector, which refuse any change that would give the
 * chart two vectors with the same resolved parameter and X-axis role. The selection is an index
 * kept in range, every change of it is reported through VectorSelectedEvent, and focusing a
 * vector's view selects it. WriteChartToXML stores the chart settings followed by its vectors in
 * one named section; ReadChartFromXML reads back the settings only.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using System.Xml;
using Charter;
using DataRecLib.Views;
using GeneralServices;

namespace DataRecLib.Models
{
    /// <summary>
    /// One chart of a recording setup: its vectors with a view each, title, colours, grid lines,
    /// whether it is recorded, and the vector selected in it. The vector views ask the chart to
    /// remove a vector, move it to another axis or parameter, or move the whole chart (or every
    /// chart, through SetAllChartsToAxis) to an axis.
    /// </summary>
    public class DataRecVectorsChartM : INotifyPropertyChanged
    {
        private const string TitleS = "Title";
        private const string UseDefaultTitleS = "UseDefaultTitle";
        private const string IsChartEnabledS = "IsChartEnabled";
        private const string IsShowMeasurementsS = "IsShowMeasurements";
        private const string IsEqualScaleS = "IsEqualScale";
        private const string BgColorS = "BgColor";
        private const string GridColorS = "GridColor";
        private const string TextColorS = "TextColor";
        private const string HGridLinesS = "NumOfHorizontalGridLines";
        private const string VGridLinesS = "NumOfVerticalGridLines";

        private string _Title = "";
        private bool _UseDefaultTitle;
        private bool _IsChartEnabled = true;
        /// <summary>
        /// -1 means no vector is selected; the setter keeps any other value inside Vectors.
        /// </summary>
        private int _SelectedVectorIdx = -1;
        private Color _ControlBrushColor = Colors.Transparent;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised on every set of SelectedVectorIdx, with null when nothing is selected.
        /// </summary>
        public event Action<DataRecVectorM> VectorSelectedEvent;
        /// <summary>
        /// Raised when a vector view asks to move every chart; the chart only passes the axis on,
        /// with "?" in place of null, and leaves the move to the subscriber.
        /// </summary>
        public event Action<string> SetAllChartsToAxis;

        public bool IsOscil { get; }
        private string _Axis;

        /// <summary>
        /// The current axis; vectors on the active axis ("?") are shown again for it.
        /// </summary>
        public string Axis
        {
            get => _Axis;
            // Does not change any vector's axis. It only refreshes the vectors so those on "?"
            // show the resolved axis again, and it raises no PropertyChanged for the chart itself.
            set { _Axis = value; Vectors.ForEach(v => v.Refresh()); }
        }
        public int ChartIndex { get; set; }
        /// <summary>
        /// Vectors and VectorsViews stay index-aligned: AddVector appends to both, RemoveVector
        /// removes the same index from both, and Clear empties both. Changing one list alone breaks
        /// removal.
        /// </summary>
        public List<DataRecVectorM> Vectors { get; } = new List<DataRecVectorM>();
        public ObservableCollection<DataRecVectorView> VectorsViews { get; } = new ObservableCollection<DataRecVectorView>();

        /// <summary>
        /// With UseDefaultTitle the title is made of the vectors' parameters, e.g. "PosRef, Pos".
        /// </summary>
        public string Title
        {
            // Vectors Pos (index 0) and Vel (index 2) give "Pos, Vel[2]". The axis is left out,
            // and with no vectors the stored title is shown even if UseDefaultTitle is set.
            get => _UseDefaultTitle && Vectors.Count > 0 ? string.Join(", ", Vectors.Select(v => v.Mnemonic + (v.Index > 0 ? $"[{v.Index}]" : ""))) : _Title;
            // Setting a title switches the generated title off.
            set { _Title = value; _UseDefaultTitle = false; OnPropertyChanged(nameof(Title)); OnPropertyChanged(nameof(UseDefaultTitle)); }
        }

        public bool UseDefaultTitle
        {
            get => _UseDefaultTitle;
            set { _UseDefaultTitle = value; OnPropertyChanged(nameof(UseDefaultTitle)); OnPropertyChanged(nameof(Title)); }
        }

        public bool IsChartEnabled
        {
            get => _IsChartEnabled;
            set { _IsChartEnabled = value; OnPropertyChanged(nameof(IsChartEnabled)); }
        }

        /// <summary>
        /// These plain properties raise no events; ReadChartFromXML announces all of them at once
        /// when it finishes.
        /// </summary>
        public bool IsShowMeasurements { get; set; }
        public bool IsEqualScale { get; set; }
        public Color BgColor { get; set; } = Colors.White;
        public Color GridColor { get; set; } = Colors.LightGray;
        public Color TextColor { get; set; } = Colors.Black;
        public int NumOfHorizontalGridLines { get; set; } = 5;
        public int NumOfVerticalGridLines { get; set; } = 5;

        /// <summary>
        /// The border brush that marks the focused chart.
        /// </summary>
        public Color ControlBrushColor
        {
            get => _ControlBrushColor;
            set { _ControlBrushColor = value; OnPropertyChanged(nameof(ControlBrushColor)); }
        }

        /// <summary>
        /// Setting it (even to the same index) reports the selected vector, or null for none.
        /// </summary>
        public int SelectedVectorIdx
        {
            get => _SelectedVectorIdx;
            set
            {
                // Out-of-range values fall back to -1; for example, 5 with three vectors selects
                // nothing.
                _SelectedVectorIdx = value >= 0 && value < Vectors.Count ? value : -1;
                OnPropertyChanged(nameof(SelectedVectorIdx));
                VectorSelectedEvent?.Invoke(_SelectedVectorIdx >= 0 ? Vectors[_SelectedVectorIdx] : null);
            }
        }

        public DataRecVectorsChartM() { }

        public DataRecVectorsChartM(bool isOscil)
        {
            IsOscil = isOscil;
        }

        /// <summary>
        /// Adds the vector with a view of its own, unless the chart already holds its parameter.
        /// With isCalculateScale a vector without a colour gets the next default line colour.
        /// </summary>
        public bool AddVector(DataRecVectorM vector, bool isCalculateScale)
        {
            // Compares the resolved FullMessage, so with CurrentAxis "A" a vector on "?" and one
            // on "A" with the same mnemonic and index count as duplicates. The same parameter may
            // still be present twice, once as X axis and once as a plotted line.
            if (Vectors.Any(v => v.FullMessage == vector.FullMessage && v.IsXAxis == vector.IsXAxis))
                return false;
            // Black and Transparent count as no colour here; for example, the third vector added
            // gets ChartLine.GetColor(2).
            if (isCalculateScale && (vector.Color == Colors.Black || vector.Color == Colors.Transparent))
                vector.Color = ChartLine.GetColor(Vectors.Count);
            Vectors.Add(vector);
            var view = IsOscil ? new OscilloscopeVectorView() : new DataRecVectorView();
            view.DataContext = vector;
            vector.View = view;
            // The handlers capture the vector, not its position, so they still act on the right
            // vector after others are removed.
            view.RemoveMeEvent = () => RemoveVector(vector);
            view.SetMeToAxisEvent = axis => SetVectorToAxis(vector, axis);
            view.UpdateMeParamEvent = (mnemonic, index) => UpdateVector(vector, vector.Axis, mnemonic, index);
            // A null axis becomes "?"; whether any vector could not be moved is discarded.
            view.SetChartToAxis = axis => SetAllVectorsToAxis(axis ?? "?", out _);
            view.SetAllChartsToAxis = axis => SetAllChartsToAxis?.Invoke(axis ?? "?");
            // IndexOf looks the position up at focus time, since earlier removals may have shifted
            // it.
            view.GotFocus += (s, e) => SelectedVectorIdx = Vectors.IndexOf(vector);
            VectorsViews.Add(view);
            // The generated title depends on the vectors, so it is announced after each add.
            OnPropertyChanged(nameof(Title));
            return true;
        }

        public void Clear()
        {
            Vectors.Clear();
            VectorsViews.Clear();
            SelectedVectorIdx = -1;
            OnPropertyChanged(nameof(Title));
        }

        /// <summary>
        /// Default colours, grid and an enabled chart.
        /// </summary>
        public void SetDefaults()
        {
            // Leaves the title and vectors alone. Only IsChartEnabled raises an event, so bound
            // views of the other settings need a refresh.
            IsChartEnabled = true;
            IsShowMeasurements = false;
            IsEqualScale = false;
            BgColor = Colors.White;
            GridColor = Colors.LightGray;
            TextColor = Colors.Black;
            NumOfHorizontalGridLines = 5;
            NumOfVerticalGridLines = 5;
        }

        public void RemoveSelectedVector()
        {
            if (SelectedVectorIdx >= 0)
                RemoveVector(Vectors[SelectedVectorIdx]);
        }

        public void UpdateSelectedVector(ParameterData parameterData)
        {
            // Does nothing when no vector is selected or the parameter carries no full data; a
            // change refused as a duplicate is dropped silently.
            if (SelectedVectorIdx >= 0 && parameterData.ParameterFullData != null)
                UpdateVector(Vectors[SelectedVectorIdx], parameterData.ParameterAxis, parameterData.ParameterFullData.Mnemonic, parameterData.ParameterIndex);
        }

        /// <summary>
        /// Moves every vector to the axis; a vector whose parameter the chart already holds on
        /// that axis stays, and cantBeChanged tells so.
        /// </summary>
        public void SetAllVectorsToAxis(string axis, out bool cantBeChanged)
        {
            // Each vector is checked against the others' current state. Moving APos and BPos to
            // "B" leaves APos in place, since BPos already exists, while BPos stays as it is, so
            // cantBeChanged ends true.
            cantBeChanged = false;
            foreach (var vector in Vectors.ToList())
                cantBeChanged |= !SetVectorToAxis(vector, axis);
        }

        public void RefreshMUI_Used()
        {
            // Refreshes each vector, then announces every chart property with a null name.
            Vectors.ForEach(v => v.Refresh());
            OnPropertyChanged(null);
        }

        private void RemoveVector(DataRecVectorM vector)
        {
            // A vector no longer in the chart is ignored. Otherwise its view is removed at the
            // same index, and the selection is cleared with a null VectorSelectedEvent.
            var idx = Vectors.IndexOf(vector);
            if (idx < 0)
                return;
            Vectors.RemoveAt(idx);
            VectorsViews.RemoveAt(idx);
            SelectedVectorIdx = -1;
            OnPropertyChanged(nameof(Title));
        }

        private bool SetVectorToAxis(DataRecVectorM vector, string axis) => UpdateVector(vector, axis, vector.Mnemonic, vector.Index);

        private bool UpdateVector(DataRecVectorM vector, string axis, string mnemonic, int index)
        {
            // A throwaway vector resolves the new parameter the same way, including "?" to
            // CurrentAxis.
            var fullMessage = new DataRecVectorM(axis, mnemonic, index).FullMessage;
            // The vector itself is excluded, so moving it to where it already is succeeds.
            if (Vectors.Any(v => v != vector && v.FullMessage == fullMessage && v.IsXAxis == vector.IsXAxis))
                return false;
            // Each setter raises its own change event and FullMessage's.
            vector.Axis = axis;
            vector.Mnemonic = mnemonic;
            vector.Index = index;
            OnPropertyChanged(nameof(Title));
            return true;
        }

        public void WriteChartToXML(XmlTextWriterExt writer, string sectionName, int nTabs = 1)
        {
            writer.StartSection(sectionName, nTabs);
            // _Title is stored rather than Title, so a generated title is never saved; the
            // UseDefaultTitle flag regenerates it on reading.
            writer.WriteNode(TitleS, _Title ?? "", nTabs + 1);
            writer.WriteNode(UseDefaultTitleS, UseDefaultTitle.ToString(), nTabs + 1);
            writer.WriteNode(IsChartEnabledS, IsChartEnabled.ToString(), nTabs + 1);
            writer.WriteNode(IsShowMeasurementsS, IsShowMeasurements.ToString(), nTabs + 1);
            writer.WriteNode(IsEqualScaleS, IsEqualScale.ToString(), nTabs + 1);
            writer.WriteNode(BgColorS, BgColor.ToString(), nTabs + 1);
            writer.WriteNode(GridColorS, GridColor.ToString(), nTabs + 1);
            writer.WriteNode(TextColorS, TextColor.ToString(), nTabs + 1);
            writer.WriteNode(HGridLinesS, NumOfHorizontalGridLines.ToString(CultureInfo.InvariantCulture), nTabs + 1);
            writer.WriteNode(VGridLinesS, NumOfVerticalGridLines.ToString(CultureInfo.InvariantCulture), nTabs + 1);
            foreach (var vector in Vectors)
                vector.WriteVectorToXML(writer, nTabs + 1);
            writer.EndSection(nTabs);
        }

        /// <summary>
        /// Reads the chart's own settings; its Vector nodes are read by the caller.
        /// </summary>
        public void ReadChartFromXML(XmlNodeList nodes)
        {
            // Node order does not matter: a Title node sets the field directly and leaves
            // UseDefaultTitle as read from its own node.
            foreach (XmlNode node in nodes)
            {
                var text = node.InnerText;
                switch (node.Name)
                {
                    case TitleS: _Title = text; break;
                    case UseDefaultTitleS: if (bool.TryParse(text, out var useDefault)) _UseDefaultTitle = useDefault; break;
                    case IsChartEnabledS: if (bool.TryParse(text, out var enabled)) IsChartEnabled = enabled; break;
                    case IsShowMeasurementsS: if (bool.TryParse(text, out var measure)) IsShowMeasurements = measure; break;
                    case IsEqualScaleS: if (bool.TryParse(text, out var equal)) IsEqualScale = equal; break;
                    case BgColorS: BgColor = ReadColor(text, BgColor); break;
                    case GridColorS: GridColor = ReadColor(text, GridColor); break;
                    case TextColorS: TextColor = ReadColor(text, TextColor); break;
                    case HGridLinesS: if (int.TryParse(text, out var h)) NumOfHorizontalGridLines = h; break;
                    case VGridLinesS: if (int.TryParse(text, out var v)) NumOfVerticalGridLines = v; break;
                }
            }
            // One notification with a null name covers the plain properties whose setters raise
            // none.
            OnPropertyChanged(null);
        }

        /// <summary>
        /// Returns the current value when the text is not a colour, so a bad entry keeps the
        /// setting.
        /// </summary>
        private static Color ReadColor(string text, Color fallback)
        {
            try
            {
                return (Color)ColorConverter.ConvertFromString(text);
            }
            catch (FormatException)
            {
                return fallback;
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
