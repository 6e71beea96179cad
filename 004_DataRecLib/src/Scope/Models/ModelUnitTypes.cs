/*
 * Holds per-signal scope settings and buffers samples for plotting. SignalConfigData carries
 * editable display settings seeded from a signal/vector pair and validates them; depending on
 * which property was set, it raises VisualPropertyChanged or a Description change. SignalConfigM
 * wraps it as one row of the list, and SignalsConfigM builds those rows, keeps one "show more"
 * panel open at a time and restores Y axes and markers from the last run. SignalMarkersManager
 * places two draggable level lines on a signal's Y axis and keeps their value labels beside them.
 * SignalModel splits incoming samples into past, scope and future chunks capped by CommonM's
 * counts, returns them scaled for the chart and tests trigger conditions on the newest samples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Steema.TeeChart.Styles;
using System.Windows.Input;
using GeneralServices;
using System.ComponentModel;
using Steema.TeeChart;
using Steema.TeeChart.Tools;
using System.Windows.Forms;
using System.Drawing;
using QualaTix;
using DataRecLib.Models;
using SyvaZo.Services;
using PCSuiteCommons;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using static DataRecLib.Scope.ModelsEnums;
using System.Xml.Linq;

namespace DataRecLib.Scope.Models
{
	/// <summary>
	/// Settings for one plotted signal. Setters take one of three paths: SetVisualProperty also
	/// invokes VisualPropertyChanged, SetDescriptionProperty also raises a Description change, and
	/// plain SetProperty notifies only its own name.
	/// </summary>
	internal class SignalConfigData : ViewModelBase
	{
		/// <summary>
		/// Invoked after any visual setting is set; SetSignals attaches the chart's handler here.
		/// </summary>
		public Action<SignalConfigData> VisualPropertyChanged { get; set; }
		private bool _ShowInScope = true;
		public bool ShowInScope
		{
			get => _ShowInScope;
			set
			{
				// Hiding the signal also hides its Y axis, so an axis is never left shown for a
				// signal that is not drawn.
				SetVisualProperty(ref _ShowInScope, value);
				if (!value)
					ShowYAxis = false;
			}
		}

		private bool _ShowYAxis;
		public bool ShowYAxis
		{
			get => _ShowYAxis;
			set
			{
				// Showing the axis forces the signal visible. The two setters cannot recurse:
				// ShowInScope writes ShowYAxis only when false, and this setter writes ShowInScope
				// only when true.
				SetVisualProperty(ref _ShowYAxis, value);
				if (value)
					ShowInScope = true;
			}
		}

		private System.Windows.Media.Color _Color;
		public System.Windows.Media.Color Color
		{
			get => _Color;
			set => SetVisualProperty(ref _Color, value);
		}

		private string _Signal;
		public string Signal
		{
			get => _Signal;
			set => SetDescriptionProperty(ref _Signal, value);
		}

		private double _Min;
		public double Min
		{
			get => _Min;
			set => SetDescriptionProperty(ref _Min, value);
		}

		private double _Max;
		public double Max
		{
			get => _Max;
			set => SetDescriptionProperty(ref _Max, value);
		}

		private double _Factor;
		public double Factor
		{
			get => _Factor;
			set => SetProperty(ref _Factor, value);
		}

		private double _RealFactor;
		public double RealFactor
		{
			get => _RealFactor;
			set => SetDescriptionProperty(ref _RealFactor, value);
		}

		private double _YAxisLength;
		public double YAxisLength
		{
			get => _YAxisLength;
			set => SetDescriptionProperty(ref _YAxisLength, value);
		}

		private int _Measurement1Idx;
		public int Measurement1Idx
		{
			get => _Measurement1Idx;
			set => SetProperty(ref _Measurement1Idx, value);
		}

		private int _Measurement2Idx;
		public int Measurement2Idx
		{
			get => _Measurement2Idx;
			set => SetProperty(ref _Measurement2Idx, value);
		}

		private PointerStyles _SymbolStyle;
		public PointerStyles SymbolStyle
		{
			get => _SymbolStyle;
			set => SetVisualProperty(ref _SymbolStyle, value);
		}

		private int _SelectedBit;
		public int SelectedBit
		{
			get => _SelectedBit;
			set => SetDescriptionProperty(ref _SelectedBit, value);
		}

		private int _BitOffset;
		public int BitOffset
		{
			get => _BitOffset;
			set => SetProperty(ref _BitOffset, value);
		}

		/// <summary>
		/// Recomputed on every read; the setters that feed it raise its change notification through
		/// SetDescriptionProperty.
		/// </summary>
		public string Description => GetDescription();
		/// <summary>
		/// A SelectedBit of zero means no single bit is chosen; this adds the bit suffix to
		/// Description and suppresses the factor there.
		/// </summary>
		public bool RecordingBit => SelectedBit != 0;

		private readonly string _Units;

		/// <summary>
		/// Copies settings from the pair. YAxisLength starts as the distance between Max and Min,
		/// e.g. -5 and 5 give 10. The measurement indices are written straight to their fields, so
		/// no notification is raised for them, and no VisualPropertyChanged handler is attached
		/// yet.
		/// </summary>
		public SignalConfigData(SignalVectorPair svPair)
		{
			Signal = svPair.Signal;
			Color = svPair.VectorM.Color;
			Min = svPair.SignalM.MinOrFactor;
			Max = svPair.SignalM.MaxOrOffset;
			Factor = svPair.SignalM.OscilFactor; 
			RealFactor = svPair.SignalM.OscilFactor;
			YAxisLength = Math.Abs(svPair.SignalM.MaxOrOffset - svPair.SignalM.MinOrFactor);
			_Measurement1Idx = svPair.VectorM.Measurement1Idx;
			_Measurement2Idx = svPair.VectorM.Measurement2Idx;
			SymbolStyle = svPair.VectorM.SelectedSymbolStyle;
			_Units = svPair.VectorM.Units;
			SelectedBit = svPair.VectorM.OsciSelectedBit;
			BitOffset = svPair.VectorM.OsciBitOffset;
		}

		/// <summary>
		/// Builds the legend text from the signal, the optional bit, the factor when it is not 1
		/// and no bit is chosen, then the amplitude per division as YAxisLength over ten divisions.
		/// For example, "Speed" with Factor 2, YAxisLength 50 and units "rpm" gives "Speed * 2.00;
		/// " then 5 as formatted by ToHumanDisplay_3, then " rpm/div".
		/// </summary>
		private string GetDescription()
		{
			string factorStr = Factor != 1 && !RecordingBit ? $" * {Factor:F2}" : "";
			string bitStr = RecordingBit ? $", bit {SelectedBit}" : "";
			string amplitudeStr = (YAxisLength / 10.0).ToHumanDisplay_3();

			return $"{Signal}{bitStr}{factorStr}; {amplitudeStr} {_Units}/div";
		}

		/// <summary>
		/// Throws a localized message on the first rule broken: Min and Max must not be NaN, Min
		/// must be strictly below Max (equal values fail), and Factor must be a nonzero number.
		/// </summary>
		public void Validate()
		{
			if (double.IsNaN(Min))
				throw new Exception(QualaTix.Local.InvalidMinValueError);

			if (double.IsNaN(Max))
				throw new Exception(QualaTix.Local.InvalidMaxValueError);

			if (Min >= Max)
				throw new Exception(QualaTix.Local.MinLessThanMaxError);

			if (double.IsNaN(Factor) || Factor == 0)
				throw new Exception(QualaTix.Local.InvalidFactorError);
		}

		/// <summary>
		/// Raises Description on every call, whether or not the value changed.
		/// </summary>
		private void SetDescriptionProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			SetProperty(ref field, value, propertyName);
			OnPropertyChanged(nameof(Description));
		}

		/// <summary>
		/// Invokes VisualPropertyChanged on every call, even when the value is unchanged.
		/// </summary>
		private void SetVisualProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			SetProperty(ref field, value, propertyName);
			VisualPropertyChanged?.Invoke(this);
		}
	}

	/// <summary>
	/// Row wrapper around SignalConfigData that adds the commands and UI toggles for one signal.
	/// </summary>
	internal class SignalConfigM : INotifyPropertyChanged
	{
		public SignalConfigData Data { get; }

		private bool _ShowHorizontalMarkers;

		public ICommand ApplyCommand { get; set; }
		public ICommand HorizontalMarkersToggles { get; set; }

		public bool ShowHorizontalMarkers
		{
			get => _ShowHorizontalMarkers;
			set
			{
				// Notifies on every set, even when the value is equal.
				_ShowHorizontalMarkers = value;
				OnPropertyChanged(nameof(ShowHorizontalMarkers));
			}
		}

		private bool _IsShowMore;

		public bool IsShowMore
		{
			get => _IsShowMore;
			set
			{
				// Only real changes propagate, so collapsing rows that are already closed fires
				// nothing.
				if (_IsShowMore != value)
				{
					_IsShowMore = value;
					// The event fires before the property notification, so the list handler runs
					// first.
					ShowMoreToggled?.Invoke(this, value);
					OnPropertyChanged(nameof(IsShowMore));
				}
			}
		}

		public event Action<SignalConfigM, bool> ShowMoreToggled;

		public SignalConfigM(SignalVectorPair svPair) => Data = new SignalConfigData(svPair);

		public event PropertyChangedEventHandler PropertyChanged;
		private void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}

	/// <summary>
	/// Owns two horizontal level lines and their value labels on one signal's Y axis. Labels are
	/// refreshed on drag, before each series draw and on a DPI change, so they follow the lines
	/// when the axis rescales.
	/// </summary>
	internal class SignalMarkersManager
	{
		private readonly TChart _TChart;
		private readonly ColorLine _HMarker1;
		private readonly ColorLine _HMarker2;
		private readonly Annotation _HMarker1Annotation;
		private readonly Annotation _HMarker2Annotation;
		public Annotation VMarkerAnnotation { get; }
		public SignalChartData ChartData { get; }

		public double HMarker1Pos => _HMarker1.Value;
		public double HMarker2Pos => _HMarker2.Value;
		/// <summary>
		/// Both lines are toggled together, so the first line's Active flag stands for both.
		/// </summary>
		public bool ShowingHMarkers => _HMarker1.Active;

		public SignalMarkersManager(TChart chart, Annotation vMarkerAnnotation, SignalChartData signalChartData)
		{
			_TChart = chart;
			VMarkerAnnotation = vMarkerAnnotation;
			ChartData = signalChartData;

			_HMarker1 = ChartElementsFactory.CreateMarker(chart, signalChartData.YAxis, 2, false);
			_HMarker2 = ChartElementsFactory.CreateMarker(chart, signalChartData.YAxis, 1, false);
			_HMarker1.DragLine += (s, e) => OnHMarkerDragged();
			_HMarker2.DragLine += (s, e) => OnHMarkerDragged();

			_HMarker1Annotation = ChartElementsFactory.CreateAnnotation(chart, signalChartData.FastLine.Color, false, false, StringAlignment.Near, true, true, System.Drawing.Color.White);
			_HMarker2Annotation = ChartElementsFactory.CreateAnnotation(chart, signalChartData.FastLine.Color, false, false, StringAlignment.Near, true, true, System.Drawing.Color.White);

			// Repositioning before every series draw keeps the labels aligned, because their pixel
			// Top depends on the current axis scale.
			_TChart.BeforeDrawSeries += OnBeforeDrawSeries;

			// Keeps the label font in step with the DPI scale.
			DPIManager.Instance.DpiScaleChanged += OnDpiScaleChanged;
		}

		/// <summary>
		/// Detaches both lines and both labels from the chart.
		/// </summary>
		public void RemoveToolsFromChart()
		{
			_TChart.Tools.Remove(_HMarker1);
			_TChart.Tools.Remove(_HMarker2);
			_TChart.Tools.Remove(_HMarker1Annotation);
			_TChart.Tools.Remove(_HMarker2Annotation);
			_TChart.BeforeDrawSeries -= OnBeforeDrawSeries;
			DPIManager.Instance.DpiScaleChanged -= OnDpiScaleChanged;
		}

		private void OnBeforeDrawSeries(object sender, Steema.TeeChart.Drawing.Graphics3D g) => OnHMarkerDragged();

		public void ToggleHorizontalMarkers(bool show)
		{
			_HMarker1.Active = show;
			_HMarker2.Active = show;
			_HMarker1Annotation.Active = show;
			_HMarker2Annotation.Active = show;

			_TChart.Refresh();

			// Text and position are updated only when the markers are shown; hidden labels keep
			// their old values.
			if (show)
				OnHMarkerDragged();
		}

		/// <summary>
		/// Places the lines at one third and two thirds of the axis span. For an axis from -6 to 6,
		/// the span is 12 and the lines land at -2 and 2.
		/// </summary>
		public void ResetHMarkersPos()
		{
			double min = ChartData.YAxis.Minimum;
			double max = ChartData.YAxis.Maximum;
			double dif = Math.Abs(min - max);

			_HMarker1.Value = min + dif * (1 / 3d);
			_HMarker2.Value = min + dif * (2 / 3d);

			OnHMarkerDragged();
		}

		public void SetHMarkersPos(double marker1Pos, double marker2Pos)
		{
			_HMarker1.Value = marker1Pos;
			_HMarker2.Value = marker2Pos;

			OnHMarkerDragged();
		}

		/// <summary>
		/// Labels show each value as formatted by ToHumanDisplay_4_NC, then move next to their
		/// lines.
		/// </summary>
		private void OnHMarkerDragged()
		{
			_HMarker1Annotation.Text = HMarker1Pos.ToHumanDisplay_4_NC();
			_HMarker2Annotation.Text = HMarker2Pos.ToHumanDisplay_4_NC();
			UpdateAnnotationPos();
		}

		/// <summary>
		/// Each label sits at the left edge of the plot area and is raised by its own height, so
		/// its bottom edge lies on its line; CalcYPosValue turns the value into a pixel row.
		/// </summary>
		public void UpdateAnnotationPos()
		{
			Axis yAxis = ChartData.YAxis;
			_HMarker1Annotation.Left = _TChart.Panel.Left + (int)_TChart.Panel.MarginLeft;
			_HMarker1Annotation.Top = yAxis.CalcYPosValue(HMarker1Pos) - _HMarker1Annotation.Height;

			_HMarker2Annotation.Left = _TChart.Panel.Left + (int)_TChart.Panel.MarginLeft;
			_HMarker2Annotation.Top = yAxis.CalcYPosValue(HMarker2Pos) - _HMarker2Annotation.Height;
		}

		private void OnDpiScaleChanged()
		{
			_HMarker1Annotation.Shape.Font.Size = DPIManager.Instance.ScaledFontSize;
			_HMarker2Annotation.Shape.Font.Size = DPIManager.Instance.ScaledFontSize;
			UpdateAnnotationPos();
		}
	}

	/// <summary>
	/// Sample buffers and scaling for one signal. Samples that are not future fill the scope
	/// window; the overflow from its start moves into the past chunk, which keeps only its newest
	/// DataPastCount points.
	/// </summary>
	internal class SignalModel
	{
		public string Signal { get; }
		public MessageData SignalInfo { get; }
		/// <summary>
		/// True only when the second constructor is used, which builds the model from a name alone.
		/// </summary>
		public bool TriggerOnly { get; }

		public double MinOrFactor { get; private set; }
		public double MaxOrOffset { get; private set; }
		public double OscilFactor { get; private set; }
		public int OscilSelectedBit { get; private set; }
		public int OscilBitOffset { get; private set; }

		public int PastPoints => DataPast.Count;
		public int ScopePoints => DataScope.Count;
		public int FuturePoints => DataFuture.Count;

		private SignalChunk DataPast { get; } = new SignalChunk();
		private SignalChunk DataScope { get; } = new SignalChunk();
		private SignalChunk DataFuture { get; } = new SignalChunk();

		private readonly CommonM _Common;

		public SignalModel(MessageData signalInfo, CommonM common, DataRecVectorM v)
		{
			SignalInfo = signalInfo;
			_Common = common;
			Signal = v.FullMessage;

			// MinOrFactor takes the vector's Offset and MaxOrOffset takes its Gain.
			MinOrFactor = v.Offset;
			MaxOrOffset = v.Gain;
			OscilFactor = v.OscilFactor;
			OscilSelectedBit = v.OsciSelectedBit;
			OscilBitOffset = v.OsciBitOffset;

			Reset();
		}

		public SignalModel(MessageData signalInfo, string signal, CommonM common)
		{
			SignalInfo = signalInfo;
			Signal = signal;
			_Common = common;
			TriggerOnly = true;
			// Trigger-only signals use a factor of 1 and leave the other scaling values at zero.
			OscilFactor = 1;

			Reset();
		}

		/// <summary>
		/// Copies edited settings back. SelectedBit is not copied, so OscilSelectedBit keeps its
		/// value from construction.
		/// </summary>
		public void Update(SignalConfigData configData)
		{
			MinOrFactor = configData.Min;
			MaxOrOffset = configData.Max;
			OscilFactor = configData.Factor;
			OscilBitOffset = configData.BitOffset;
		}

		public void Reset()
		{
			DataPast.Clear();
			DataScope.Clear();
			DataFuture.Clear();
		}

		/// <summary>
		/// Example with DataScopeCount 100 and DataPastCount 50: the 101st scope sample splits one
		/// point off the start into the past chunk, and once that chunk exceeds 50 points its
		/// oldest are dropped. Future samples are capped at DataFutureCount the same way.
		/// </summary>
		public void AddDataPoint(Tuple<int, double> raw, bool isFuture)
		{
			if (!isFuture)
			{
				DataScope.Add(raw);
				if (ScopePoints > _Common.DataScopeCount)
				{
					SignalChunk chunkPast = DataScope.SplitFromStart(ScopePoints - _Common.DataScopeCount);
					DataPast.Add(chunkPast);

					if (DataPast.Count > _Common.DataPastCount)
						DataPast.RemoveFromStart(DataPast.Count - _Common.DataPastCount);
				}
			}
			else // is future
			{
				DataFuture.Add(raw);
				if (DataFuture.Count > _Common.DataFutureCount)
					DataFuture.RemoveFromStart(DataFuture.Count - _Common.DataFutureCount);
			}
		}

		public double[] GetScaledDataFullRange(bool includePastAndFuture)
		{
			// Before the window is full, GetData is asked for extra points to cover the rest of
			// the range, e.g. DataScopeCount 100 with 40 samples gives 60.
			int nanCount = _Common.DataScopeCount - ScopePoints; // How many more points do we need to fill in the range
			double[] scaledScope = GetData(DataScope, nanCount);

			if (!includePastAndFuture)
				return scaledScope;

			// Past and future are included only when CommonM asks for them, and the result is laid
			// out in time order: past, scope, future.
			int pastCount = _Common.NeedRecPast ? PastPoints : 0;
			int futureCount = _Common.NeedRecFuture ? FuturePoints : 0;

			double[] scaledFullList = new double[pastCount + scaledScope.Length + futureCount];

			int indexInDest = 0;

			if (pastCount > 0)
			{
				var scaledPast = GetData(DataPast, 0);
				Array.Copy(scaledPast, 0, scaledFullList, indexInDest, scaledPast.Length);
				indexInDest += pastCount;
			}

			Array.Copy(scaledScope, 0, scaledFullList, indexInDest, scaledScope.Length);
			indexInDest += scaledScope.Length;

			if (futureCount > 0)
			{
				var scaledFuture = GetData(DataFuture, 0);
				Array.Copy(scaledFuture, 0, scaledFullList, indexInDest, scaledFuture.Length);
			}

			return scaledFullList;
		}

		/// <summary>
		/// Checks the trigger against the newest samples. Types that need no sample return first;
		/// level and range types use only the last scope sample; change and edge types also use the
		/// sample before it. Integer signals are masked with TrgrMask first, e.g. mask 0x0F on 0x3A
		/// gives 0x0A.
		/// </summary>
		public bool IsTriggered(TriggerM trigger)
		{
			TriggerTypes tt = (TriggerTypes)trigger.TrgrType;
			switch (tt)
			{
				case TriggerTypes.NoTriggerNeeded: return true;
				case TriggerTypes.ErrorCodeWasSent: return false;
			}

			var lastScopeDataPoint = DataScope[ScopePoints - 1];

			if (lastScopeDataPoint == null)
				return false;

			double previous;
			// The value named previous is taken from the newest sample.
			if (SignalInfo.IsFloatingPoint)
				previous = lastScopeDataPoint.Item2;
			else
				previous = trigger.TrgrMask & (long)lastScopeDataPoint.Item2;

			tt = (TriggerTypes)trigger.TrgrType;
			switch (tt)
			{
				case TriggerTypes.Over: return previous > trigger.TrgrValue;
				case TriggerTypes.Equal: return previous == trigger.TrgrValue;
				case TriggerTypes.NotEqual: return previous != trigger.TrgrValue;
				case TriggerTypes.Below: return previous < trigger.TrgrValue;
				// Range bounds are exclusive: a value equal to TrgrValue or TrgrValueMax counts as
				// outside.
				case TriggerTypes.InsideRange: return previous > trigger.TrgrValue && previous < trigger.TrgrValueMax;
				case TriggerTypes.OutsideRange: return previous <= trigger.TrgrValue || previous >= trigger.TrgrValueMax;
			}

			// The value named current is taken from the sample before the newest, so the checks
			// below compare the older sample (current) with the newer one (previous).
			var before = ScopePoints > 1 ? DataScope[ScopePoints - 2] : null;

			if (before == null)
				return false;

			double current;
			if (SignalInfo.IsFloatingPoint)
				current = before.Item2;
			else
				current = trigger.TrgrMask & (long)before.Item2;

			tt = (TriggerTypes)trigger.TrgrType;
			switch (tt)
			{
				case TriggerTypes.Changed: return current != previous;
				case TriggerTypes.EnterOutsideRange: return (current <= trigger.TrgrValue || current >= trigger.TrgrValueMax) && (previous > trigger.TrgrValue && previous < trigger.TrgrValueMax);
				case TriggerTypes.ExitInsideRange: return current > trigger.TrgrValue && current < trigger.TrgrValueMax && (previous <= trigger.TrgrValue || previous >= trigger.TrgrValueMax);
				// True when the older sample is at or below TrgrValue and the newest is above it,
				// e.g. threshold 5 with samples 4 then 6.
				case TriggerTypes.RaisingEdge: return current <= trigger.TrgrValue && previous > trigger.TrgrValue;
				case TriggerTypes.FallingEdge: return current >= trigger.TrgrValue && previous < trigger.TrgrValue;
				// Any type not handled by the three switches ends here and throws.
				default: throw new ArgumentOutOfRangeException($"Unresolved Trigger Type: {trigger.TrgrType}");
			}
		}

		/// <summary>
		/// MultiChart mode scales with the factor/offset pair; any other mode uses OscilFactor together
		/// with the selected bit and bit offset.
		/// </summary>
		private double[] GetData(SignalChunk chunk, int nanCount)
		{
			if (_Common.ScopeMode == ScopeModes.MultiChart)
				return chunk.GetScaledDataFactorOffset(MinOrFactor, MaxOrOffset, nanCount);

			// Targets Mode
			return chunk.GetScaledDataMinMax(OscilFactor, nanCount, OscilSelectedBit, OscilBitOffset);
		}
	}

	/// <summary>
	/// Signal rows for the config panel, plus what the previous run showed, so it can be restored
	/// when signals are set again.
	/// </summary>
	internal class SignalsConfigM : ViewModelBase
	{
		public ObservableCollection<SignalConfigM> SignalsM { get; set; } = new ObservableCollection<SignalConfigM>();
		private readonly ScopeContainer _ScopeContainer;

		private bool _ShowSignalConfig;
		public bool ShowSignalConfig
		{
			get => _ShowSignalConfig;
			set => SetProperty(ref _ShowSignalConfig, value);
		}

		public SignalConfigM SelectedSignal
		{
			get => _SelectedSignal;
			set => SetProperty(ref _SelectedSignal, value);
		}

		private SignalConfigM _SelectedSignal;

		private bool KeepHMarkersOn => _ScopeContainer.Common.KeepHMarkersOn;

		private readonly List<string> _LastRunShownYAxes = new List<string>();

		private readonly List<string> _LastRunShowenHMarkers = new List<string>();

		public SignalsConfigM(ScopeContainer scopeContainer) => _ScopeContainer = scopeContainer;

		/// <summary>
		/// Expects an entry for every row's signal; the dictionary indexer throws
		/// KeyNotFoundException for a missing one.
		/// </summary>
		internal void UpdateYAxesLength(Dictionary<string, double> signalsToScale)
		{ 
			foreach (SignalConfigM sm in SignalsM)
			{
				sm.Data.YAxisLength = signalsToScale[sm.Data.Signal];
			}
		}

		internal void UpdateYAxesRanges(Dictionary<string, Tuple<double, double>> signalToRange)
		{
			foreach (SignalConfigM sm in SignalsM)
			{
				(double min, double max) = signalToRange[sm.Data.Signal];
				sm.Data.Min = min;
				sm.Data.Max = max;
			}
		}

		/// <summary>
		/// Records which Y axes were visible and which rows had markers; the next SetSignals reads
		/// both back.
		/// </summary>
		internal void SaveLastRunState(Dictionary<string, Steema.TeeChart.Axis> signalToYAxis)
		{
			SaveLastRunShownYAxes(signalToYAxis);
			SaveLastRunShownHMarkers();
		}

		private void SaveLastRunShownHMarkers()
		{
			_LastRunShowenHMarkers.Clear();
			foreach (SignalConfigM sm in SignalsM)
			{
				if (sm.ShowHorizontalMarkers)
					_LastRunShowenHMarkers.Add(sm.Data.Signal);
			}
		}

		private void SaveLastRunShownYAxes(Dictionary<string, Steema.TeeChart.Axis> signalToYAxis)
		{
			_LastRunShownYAxes.Clear();
			foreach (var kvp in signalToYAxis)
			{
				string signal = kvp.Key;
				Steema.TeeChart.Axis yAxis = kvp.Value;

				if (yAxis.Visible)
					_LastRunShownYAxes.Add(signal);
			}
		}

		/// <summary>
		/// Rebuilds all rows from the visible signals and wires the shared commands and the chart's
		/// change handler. A single signal always gets its Y axis; with several, only those whose
		/// axis was visible in the last run get one. Markers return only when KeepHMarkersOn is set
		/// and the signal had them last run. The config panel is closed at the end.
		/// </summary>
		internal void SetSignals(RelayCommand onApplySignal, RelayCommand onHorizontalMarkersToggled, Action<SignalConfigData> onSignalChanged, DataCollectM dataCollect)
		{
			SignalsM.Clear();
			foreach (var svPair in dataCollect.VisibleSignals)
			{
				var sm = new SignalConfigM(svPair)
				{
					ApplyCommand = onApplySignal,
					HorizontalMarkersToggles = onHorizontalMarkersToggled
				};

				sm.ShowMoreToggled += OnSignalShowMoreToggled;
				sm.Data.VisualPropertyChanged += onSignalChanged;

				SignalsM.Add(sm);
			}

			if (SignalsM.Count == 1)
			{
				SignalConfigM sm = SignalsM.First();
				sm.Data.ShowYAxis = true;

				if (KeepHMarkersOn && _LastRunShowenHMarkers.Contains(sm.Data.Signal))
					sm.ShowHorizontalMarkers = true;
			}
			else
			{
				foreach (var svPair in dataCollect.VisibleSignals)
				{
					// Rows were built from the same list, so a match exists; with duplicate signal
					// names, the first row is used.
					SignalConfigM sm = SignalsM.Where(s => s.Data.Signal == svPair.Signal).First();
					if (_LastRunShownYAxes.Contains(svPair.Signal))
						sm.Data.ShowYAxis = true;

					if (KeepHMarkersOn && _LastRunShowenHMarkers.Contains(svPair.Signal) && _LastRunShowenHMarkers.Contains(svPair.Signal))
						sm.ShowHorizontalMarkers = true;
				}
			}

			ShowSignalConfig = false; // Close config window
		}

		/// <summary>
		/// Keeps at most one row expanded: opening a row selects it, shows the panel and collapses
		/// the others. Those collapses re-enter here with show false but leave the panel open,
		/// because the toggled row is still expanded. Closing the last open row hides the panel.
		/// </summary>
		private void OnSignalShowMoreToggled(SignalConfigM signalToggled, bool show)
		{
			if (show)
			{
				ShowSignalConfig = true;
				SelectedSignal = signalToggled;
				SignalsM.Where(s => s.IsShowMore && s != signalToggled).ToList().ForEach(s => s.IsShowMore = false);
			}
			else
			{
				if (!SignalsM.Any(s => s.IsShowMore))
					ShowSignalConfig = false;
			}
		}
	}
	
}
