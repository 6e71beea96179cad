/*
 * Holds the scope settings shared by the whole recorder: window duration, requested and actual
 * sampling gap, past and future recording, refresh period and marker flags. The three data-point
 * counts are derived from these on every read. Setting duration, gap or the past and future flags
 * raises change notices for those counts as well. Connect must run before GapMsec is assigned,
 * including through SetDefaults or LoadConfig, because the gap setter converts milliseconds
 * through the sampling rate that Connect reads. Validate checks the ranges before a run, and
 * LoadConfig and SaveConfig move the same values to and from XML nodes named by the tag constants.
 */
using System;
using System.Windows.Input;
using System.Xml;

using QualaTix;
using SyvaZo;
using StatusesLib;

using GeneralServices;
using static GeneralServices.MnemonicHelper;

namespace DataRecLib.Scope.Models
{
    internal class CommonM : ViewModelBase
    {
        private double _DurationSec;
        private int _GapMsec;
        private int _GapSamples;
        private double _GapMsecActual;
        private bool _RecPast;
        private bool _RecFuture;
        private bool _ApplyVisible;
        private ScopeRunModes _ScopeRunMode;
        /// <summary>
        /// The default of 10 is the value SetDefaults also sets, and Validate accepts only 5 to
        /// 100.
        /// </summary>
        private uint _RefreshRateMsec = 10;
        private string _TriggersSummary;
        private string _SignalsSummary;
        private double _SamplingRate;
        /// <summary>
        /// Starts true and is set true again on every Connect.
        /// </summary>
        private bool _CanChangeDurGap = true;
        private bool _AutoCollect;
        private bool _ScopeOn;

        // legal range of data display refresh period, in msec
        public const int MinRefreshRateMsec = 5;

        /// <summary>
        /// The controller collects in groups of 16 loop samples, so GapSamples is rounded down to a
        /// multiple of this and ScopeGap is expressed in these groups.
        /// </summary>
        private const int CountsPerGroup = 16;

        // possible range for the duration;
        private const double MinDuration = 0.02;       // 20 msec
        private const double MaxDuration = 30;         // 30 seconds

        // possible range for the gap; it has to be a multiple of 16 controller counts
        private const int MinGap = 1;                  // in msec
        private const int MaxGap = 1000;               // in msec

        /// <summary>
        /// The window must span at least three actual gaps; for example, a 20 msec actual gap needs
        /// a duration of at least 0.06 s.
        /// </summary>
        private const int MinGapDurFact = 3;

        // part of the 'duration' (before a trigger) that can be recorded in the past
        private const int PastDurFact = 5;              // recorded data is limited to 5x Duration
        private const int PastDurMaxSec = 10;           // ... or to 10 seconds (which ever is less)

        // part of the 'duration' that it's recorded after the last trigger occurs
        private const int FutureDurFact = 1;            // recorded data is limited to 1x Duration
        private const int FutureDurMaxSec = 3;          // ... or to 3 seconds (which ever is less)

        // tags for configuration data
        public const string CommonParametersS = "CommonParameters";
        /// <summary>
        /// These strings are both written by SaveConfig and matched by LoadConfig, so renaming one
        /// makes files saved with the old name skip that value on load.
        /// </summary>
        private const string DurationS = "DurationSec";
        private const string GapS = "GapMsec";
        private const string KeepPastDataS = "KeepPastData";
        private const string KeepFutureDataS = "KeepFutureData";
        private const string KeepVMarkersOnS = "KeepVMarkersOn";
        private const string KeepVMarkersLocationS = "KeepVMarkersLocation";
        private const string KeepHMarkersOnS = "KeepHMarkersOn";
        private const string KeepHMarkersLocationS = "KeepHMarkersLocation";

        public bool ApplyVisible
        {
            get => _ApplyVisible;
            set => SetProperty(ref _ApplyVisible, value);
        }

        // ScopeX is either a "Scope", 'Oscilloscope', or 'Data Logger'
        public ScopeModes ScopeMode => ScopeModes.Oscilloscope;

        public bool AutoCollect
        {
            get => _AutoCollect;
            set => SetProperty(ref _AutoCollect, value);
        }

        // Some parameters lose their meaning when scope is running in 'AutoCollect' mode
        public bool RunningAutoCollect => AutoCollect && ScopeRunMode == ScopeRunModes.CollectToTrigger;

        public ScopeRunModes ScopeRunMode
        {
            get => _ScopeRunMode;
            set => SetProperty(ref _ScopeRunMode, value);
        }

        public uint RefreshRateMsec
        {
            get => _RefreshRateMsec;
            set => SetProperty(ref _RefreshRateMsec, value);
        }

        public string TriggersSummary
        {
            get => _TriggersSummary;
            set => SetProperty(ref _TriggersSummary, value);
        }

        public string SignalsSummary
        {
            get => _SignalsSummary;
            set => SetProperty(ref _SignalsSummary, value);
        }

        public bool CanChangeDurGap
        {
            get => _CanChangeDurGap;
            set => SetProperty(ref _CanChangeDurGap, value);
        }

        public bool ScopeOn
        {
            get => _ScopeOn;
            set => SetProperty(ref _ScopeOn, value);
        }

        public double DurationSec
        {
            get => _DurationSec;
            // Duration feeds all three data-point counts, so this setter also raises their change
            // notices.
            set => SetPropertyAndRefresh(ref _DurationSec, value);
        }

        public bool RecPast
        {
            get => _RecPast;
            set => SetPropertyAndRefresh(ref _RecPast, value);
        }

        /// <summary>
        /// Past data is not kept while auto collect is running, even if RecPast is checked.
        /// </summary>
        public bool NeedRecPast => RecPast && !RunningAutoCollect;

        /// <summary>
        /// For example, a 1 s duration gives min(10, 5) = 5 s of past data, and a 3 s duration
        /// gives min(10, 15) = 10 s; the result is 0 when past data is not needed.
        /// </summary>
        public double RecPastDurSec => NeedRecPast ? Math.Min(PastDurMaxSec, DurationSec * PastDurFact) : 0;

        public bool RecFuture
        {
            get => _RecFuture;
            set => SetPropertyAndRefresh(ref _RecFuture, value);
        }

        public bool NeedRecFuture => RecFuture && !RunningAutoCollect;

        /// <summary>
        /// For example, a 1 s duration gives 1 s of future data, and a 5 s duration is capped at 3
        /// s.
        /// </summary>
        public double RecFutureDurSec => NeedRecFuture ? Math.Min(FutureDurMaxSec, DurationSec * FutureDurFact) : 0;

        public int GapSamples
        {
            get => _GapSamples;
            set => SetPropertyAndRefresh(ref _GapSamples, value);
        }

        /// <summary>
        /// The gap in 16-sample groups; when GapSamples is set through GapMsec it is a multiple of
        /// 16, so 32 samples give 2.
        /// </summary>
        public int ScopeGap => GapSamples / CountsPerGroup;

        public double GapMsecActual
        {
            get => _GapMsecActual;
            set => SetPropertyAndRefresh(ref _GapMsecActual, value);
        }

        // also includes the first data point
        public int DataPastCount => (int)Math.Floor(RecPastDurSec * 1000 / GapMsecActual) + 1;

        /// <summary>
        /// For example, a 1 s window at a 1 msec actual gap gives 1001 points.
        /// </summary>
        public int DataScopeCount => (int)Math.Floor(DurationSec * 1000 / GapMsecActual) + 1;

        public int DataFutureCount => (int)Math.Floor(RecFutureDurSec * 1000 / GapMsecActual) + 1;

        /// <summary>
        /// Stores the requested gap, then derives the controller gap in samples and the actual gap
        /// in msec from it.
        /// </summary>
        public int GapMsec
        {
            get => _GapMsec;
            set
            {
                SetProperty(ref _GapMsec, value, GapS);

                // Reading _SamplingRate here is why Connect has to run first.
                double loopPeriod = 1e3 / _SamplingRate;            // in msec
                // The result is rounded down to whole groups of 16 samples, but is at least one
                // group, so the actual gap exceeds the requested one only when the request is
                // shorter than one group. At 20000 Hz the loop period is 0.05 msec, and a
                // 1 msec request gives floor(1.25) = 1 group, that is 16 samples and 0.8 msec
                // actual.
                GapSamples = Math.Max(1, (int)Math.Floor(value / loopPeriod / CountsPerGroup)) * CountsPerGroup;
                GapMsecActual = GapSamples * loopPeriod;
            }
        }

        // for validation
        public int MaxNumOfSignals { get; private set; }

        public ICommand ApplyCommand { get; set; }

        public ICommand LoadConfigCommand { get; set; }
        public ICommand SaveAsConfigCommand { get; set; }

        public ICommand StartRollCommand { get; set; }
        public ICommand StartCollectCommand { get; set; }

        public ICommand ForceTrgCommand { get; set; }
        public ICommand ForceStopCommand { get; set; }

        //============================================================================================
        public bool KeepVMarkersOn   { get; set; }
        public bool KeepVMarkersLocation { get; set; }
       
        public bool KeepHMarkersOn   { get; set; }
        public bool KeepHMarkersLocation { get; set; }
        
        #region UI Tooltips
        /// <summary>
        /// The tooltips are built from the same constants that Validate checks, so the shown ranges
        /// match the enforced ones.
        /// </summary>
        public static string DurationStr =>
            $"Scope window duration, range is [{MinDuration}, {MaxDuration}] seconds";

        public static string GapRangeStr =>
            $"Scope desired data collection gap, range is [{MinGap}, {MaxGap}] msec";

        public static string ActualGapStr => "Scope actual data collection gap, in controller samples";

        public static string ActualGapMsecStr => "Scope actual data collection gap, in msec";

        public static string LoadConfigStr =>
            "Load the complete set of scope configuration data from a file";

        public static string SaveConfigStr =>
            "Save the complete set of scope configuration data to a file";

        public static string RollStr =>
            "Start data collection and display the data in roll mode.\n" +
            "New Data is pushed into to the graph from its right side, and old data is moved out at its left side.\n" +
            "Data collection stops as a result of Trigger or Stop button";

        public static string CollectStr =>
            "Start data collection without displaying it. The data is displayed only as a result of Trigger detection.";

        public static string AutoStr =>
            "When checked, a new data collection will start after the previously collected data is displayed.";

        public static string RecPastTT =>
            $"Remember 'past' data for up to {PastDurFact}x 'duration'\n" +
            $"(Limited to {PastDurMaxSec} seconds)\n" +
            $"Once logging is OFF, display can be panned to the right to view past data";

        public static string RecFutureTT =>
            $"Continue recording after 'stop' for {FutureDurFact}x 'duration'\n" +
            $"(Up to {FutureDurMaxSec} seconds)";
        #endregion

        public CommonM()
        {
        }

        /// <summary>
        /// Reads the controller limits that later steps depend on: the signal limit used by
        /// DataCollectM and the loop sampling rate used by the GapMsec setter.
        /// </summary>
        public void Connect()
        {
            MaxNumOfSignals = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ScopeParams").MaxArrayIndex;

            _SamplingRate = CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;

            CanChangeDurGap = true;
        }

        /// <summary>
        /// Throws on the first rule broken, in this order: mode, duration range, requested gap
        /// range, duration against the actual gap, and refresh period.
        /// </summary>
        public void Validate()
        {
            if (ScopeMode != ScopeModes.Oscilloscope)
                throw new NotImplementedException("Only 'Oscilloscope' mode is currently supported");

            if (DurationSec < MinDuration || DurationSec > MaxDuration)
                throw new Exception(Local.Format(Local.DurationValidation, MinDuration, MaxDuration));

            if (GapMsec < MinGap || GapMsec > MaxGap)
                throw new Exception(Local.Format(Local.GapValidation, MinGap, MaxGap));

            // This check uses the actual gap rather than the requested one, because the actual gap
            // is what the controller samples at.
            if (DurationSec < GapMsecActual * MinGapDurFact / 1e3) // msec -> sec
                throw new Exception(Local.Format(Local.DurationGapValidation, MinGapDurFact));

            if (RefreshRateMsec < MinRefreshRateMsec || RefreshRateMsec > 100)
                throw new Exception(Local.RefreshRateValidation);
        }

        /// <summary>
        /// DurationSec is set before GapMsec, and GapMsec converts through the sampling rate, so
        /// Connect must have run before this.
        /// </summary>
        public void SetDefaults()
        {
            DurationSec = 1;
            GapMsec = 1;  // sampled at the current sampling rate of the controller.
            RecPast = false;
            RecFuture = false;
            RefreshRateMsec = 10;
        }

        /// <summary>
        /// Applies nodes in document order and ignores names it does not know. Settings whose node
        /// is absent keep their current values.
        /// </summary>
        public void LoadConfig(XmlNodeList paramsNodeList)
        {
            foreach (XmlNode node in paramsNodeList)
            {
                switch (node.Name)
                {
                    case DurationS:
                        // TryParse leaves 0 when the text does not parse, so a missing or bad
                        // duration falls back to 1 s. A bad gap stays 0 and is caught later by
                        // Validate.
                        double duration; double.TryParse(node.InnerText, out duration);

                        if (duration == 0) duration = 1;       // in seconds

                        DurationSec = duration;
                        break;

                    case GapS:
                        int gap; int.TryParse(node.InnerText, out gap);
                        GapMsec = gap;
                        break;

                    case KeepPastDataS:
                        bool keepPast; bool.TryParse(node.InnerText, out keepPast);
                        RecPast = keepPast;
                        break;

                    case KeepFutureDataS:
                        bool keepFuture; bool.TryParse(node.InnerText, out keepFuture);
                        RecFuture = keepFuture;
                        break;

                    case KeepVMarkersOnS:
                        // A value that does not parse becomes false, because bool.TryParse yields
                        // false on failure.
                        bool.TryParse(node.InnerText, out bool keepMarkersVisible);
                        KeepVMarkersOn = keepMarkersVisible;
                        break;

                    case KeepVMarkersLocationS:
                        bool.TryParse(node.InnerText, out bool keepMarkersLoc);
                        KeepVMarkersLocation = keepMarkersLoc;
                        break;
                   
                    case KeepHMarkersOnS:
                        // This reuses keepMarkersVisible from the KeepVMarkersOn case; all switch
                        // sections share one scope, and TryParse assigns the variable before it is
                        // read.
                        bool.TryParse(node.InnerText, out keepMarkersVisible);
                        KeepHMarkersOn = keepMarkersVisible;
                        break;

                    case KeepHMarkersLocationS:
                        bool.TryParse(node.InnerText, out keepMarkersLoc);
                        KeepHMarkersLocation = keepMarkersLoc;
                        break;
                }
            }
        }

        /// <summary>
        /// Writes one section holding the settings that LoadConfig reads back. Child nodes are
        /// indented one tab deeper than the section.
        /// </summary>
        public void SaveConfig(GeneralServices.XmlTextWriterExt writer, int nTabs)
        {
            writer.StartSection(CommonParametersS, nTabs);

            // F6 keeps the duration to the microsecond, which is finer than the 0.02 s minimum.
            writer.WriteNode(DurationS, DurationSec.ToString("F6"), nTabs + 1);
            writer.WriteNode(GapS, GapMsec.ToString(), nTabs + 1);
            writer.WriteNode(KeepPastDataS, RecPast.ToString(), nTabs + 1);
            writer.WriteNode(KeepFutureDataS, RecFuture.ToString(), nTabs + 1);
            writer.WriteNode(KeepVMarkersOnS, KeepVMarkersOn.ToString(), nTabs + 1);
            writer.WriteNode(KeepVMarkersLocationS, KeepVMarkersLocation.ToString(), nTabs + 1);
            writer.WriteNode(KeepHMarkersOnS, KeepHMarkersOn.ToString(), nTabs + 1);
            writer.WriteNode(KeepHMarkersLocationS, KeepHMarkersLocation.ToString(), nTabs + 1);

            writer.EndSection(nTabs);
        }

        /// <summary>
        /// Sets the property, then always raises notices for the three derived counts, whether or
        /// not the value changed, so bindings to the counts refresh together with their inputs.
        /// </summary>
        protected virtual void SetPropertyAndRefresh<T>(
            ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            SetProperty(ref field, value, propertyName);

            OnPropertyChanged(nameof(DataPastCount));
            OnPropertyChanged(nameof(DataScopeCount));
            OnPropertyChanged(nameof(DataFutureCount));

        }
    }
}
