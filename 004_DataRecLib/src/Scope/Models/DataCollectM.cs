/*
 * Runs one scope collection for a fixed set of signals and triggers. The constructor gathers the
 * distinct signals, both the recorded ones and any extra trigger signals, and checks them against
 * the controller limit. GetScopeParams then gives the controller slot assignments. Each uploaded
 * packet goes to UpdateDataAndTriggers, which adds it point by point to every signal and advances
 * trigger detection (single, logical, serial or forced) until the window and any future data are
 * complete. GetScaledDataFullRange builds the time axis for plotting, and Reset starts a new run.
 * All shared state is guarded by lock(this), because UpdateSignal changes signals from a
 * background task while data arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SyvaZo;
using SyvaZo.Services;

using DataRecLib.Models;

using static System.Math;

using StatusesLib;
using GeneralServices;
using QualaTix;
using System.Threading.Tasks;

namespace DataRecLib.Scope.Models
{
    internal class DataCollectM
    {
        // the data sample before the first one to actually trigger
        private const int NonTriggeredValue = -1;

        /// <summary>
        /// -1 means no forced trigger; otherwise it holds the index of the point at which the
        /// trigger was forced.
        /// </summary>
        long _ForceTriggerIdx = -1;

        // signal updates run one after another, in the order they were requested
        readonly object _UpdateLock = new object();
        Task _UpdateTask = Task.CompletedTask;

        readonly CommonM _Common;

        // AllSignals includes signals that are stored but NOT displayed
        readonly List<SignalModel> _AllSignals;
        readonly TriggersM _TriggerM;
        readonly List<TriggerM> _TriggerMs;
        readonly List<TriggerSignalPair> _TriggerSignals;

        // don't add any point before triggered
        public int BeforeTriggerCount { get; }

        public long TotalPoints { get; private set; }

        /// <summary>
        /// Stays true until more than BeforeTriggerCount points have arrived, so triggers are not
        /// checked before the pre-trigger part of the window can be filled.
        /// </summary>
        public bool Buffering => TotalPoints <= BeforeTriggerCount;

        /// <summary>
        /// A first trigger of type 0 means no trigger; in that case, as with type 7, no trigger
        /// signals are added.
        /// </summary>
        bool NoTrigger => _TriggerMs[0].TrgrType == 0;

        // 7 means "forced". It's the type we use for auto collect, so if we get one of these
        // keep the traces visible (which would not normally happen)
        bool ManuallyForced => _TriggerMs[0].TrgrType == 7;

        /// <summary>
        /// True when forced, or when every trigger pair has latched. Logical and serial modes force
        /// all pairs together, so that TrueForAll holds for them as well.
        /// </summary>
        public bool Triggered => TriggerForced || (HasRealTriggers && _TriggerSignals.TrueForAll(t => t.Triggered));
        public bool TriggerForced => _ForceTriggerIdx >= 0;

        /// <summary>
        /// Returns -1 until triggered, matching NonTriggeredValue.
        /// </summary>
        public long TriggerIndex => Triggered ? TriggerIdxAbs : NonTriggeredValue;

        /// <summary>
        /// These point counts are read from the first signal in _AllSignals.
        /// </summary>
        public int PastPoints => _AllSignals[0].PastPoints;
        public int ScopePoints => _AllSignals[0].ScopePoints;
        public int FuturePoints => _AllSignals[0].FuturePoints;

        // indicates whether we're polling trigger signals at all
        bool HasRealTriggers => _TriggerSignals != null;
        /// <summary>
        /// A forced index takes precedence over the first trigger pair's own index.
        /// </summary>
        long TriggerIdxAbs => TriggerForced ? _ForceTriggerIdx : _TriggerSignals[0].TriggerIdxAbs;
        /// <summary>
        /// Points received after the trigger point; for example, with 10 points so far and the
        /// trigger at index 4, points 5 through 9 give 5.
        /// </summary>
        int CountAfterTrigger => (int)(TotalPoints - TriggerIdxAbs - 1);
        public List<SignalVectorPair> VisibleSignals { get; } = new List<SignalVectorPair>();

        public DataCollectM(CommonM common, TriggersM triggerM, List<DataRecVectorM> recParams)
        {

            // Validating first makes a bad trigger setup throw before any signal is built.
            triggerM.Validate();

            _Common = common;
            _TriggerM = triggerM;
            // Only the configured number of triggers is used, in order, so index 0, 1 and 2
            // correspond to the first, second and third conditions.
            _TriggerMs = triggerM.Triggers.Triggers.GetRange(0, triggerM.Triggers.NumOfTriggers);


            // position of trigger within the scope, as a ratio
            BeforeTriggerCount = Max(0, (int)Ceiling(triggerM.Triggers.TrgrsPosition / 100.0 * common.DataScopeCount) - 1);

            // Forced (type 7) and none (type 0) need no trigger signal, so none is watched or
            // recorded for them.
            bool addTriggers = !NoTrigger && !ManuallyForced;

            // if a ceratin signal appears multiple times, it should only be recorded once
            HashSet<string> allSignalsList = new HashSet<string>();

            if (addTriggers)
            {
                foreach (TriggerM trigger in _TriggerMs)
                {
                    string fullTrigger = trigger.GetTriggerFullParam();

                    if (!allSignalsList.Contains(fullTrigger))
                        allSignalsList.Add(fullTrigger);
                }
            }

            // add all signals
            foreach (var v in recParams)
            {
                string fullVector = v.FullMessage;

                if (!allSignalsList.Contains(fullVector))
                    allSignalsList.Add(fullVector);
            }

            // Thrown before any SignalModel is created, so a run over the limit builds nothing.
            if (allSignalsList.Count > common.MaxNumOfSignals)
                throw new Exception(Local.Format(Local.MaxNumOfSignalsError, common.MaxNumOfSignals));

            _AllSignals = new List<SignalModel>();

            // add the signals to to-be-visualized and to-be-stored in time list
            foreach (DataRecVectorM v in recParams)
            {
                // Every requested vector gets its own SignalModel and appears in VisibleSignals,
                // in the order of recParams.
                SignalModel s = new SignalModel(
                    CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(v.Mnemonic),
                    common, v);

                _AllSignals.Add(s);
                VisibleSignals.Add(new SignalVectorPair(s, v));
            }

            // search (and if not found - add) triggers to the signals that are to be stored
            if (addTriggers)
            {
                 _TriggerSignals = new List<TriggerSignalPair>();

                foreach (TriggerM trigger in _TriggerMs)
                {
                    string fullTrigger = trigger.GetTriggerFullParam();
                    // A trigger on a signal that is already recorded reuses that SignalModel, so
                    // its data is stored once.
                    SignalModel triggerS = _AllSignals.Find(s => s.Signal == fullTrigger);

                    // trigger is NOT one of elements of recParams; check it separately
                    if (triggerS == null)
                    {
                        // A trigger-only signal goes into _AllSignals for storage and checking,
                        // but not into VisibleSignals, so it is not plotted.
                        triggerS = new SignalModel(
                            CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(MnemonicHelper.Mnemonic(fullTrigger)),
                            fullTrigger, common);

                        _AllSignals.Add(triggerS);
                    }

                    // Pairs follow the order of _TriggerMs, which UpdateTriggeredState relies on
                    // for the first, second and third conditions.
                    _TriggerSignals.Add(new TriggerSignalPair(trigger, triggerS));
                }
            }
        }

        #region Data Collection
        /// <summary>
        /// Returns at once while the change runs on a background task. Single needs exactly one
        /// visible signal with the given name.
        /// </summary>
        public void UpdateSignal(SignalConfigData configData)
        {
            // do this in the background, since it can potentially take a while
            lock (_UpdateLock)
            _UpdateTask = _UpdateTask.ContinueWith(_ =>
            {
                SignalVectorPair target =
                    VisibleSignals.Single(s => s.Signal == configData.Signal);

                // prevent us from trying to change an object (e.g. plot) while the system
                // is in ::Process(), which runs at 1 kHz, simultaneous with this
                lock (this)
                {
                    // update SignalModel and DataRecVectorM with new parameters
                    target.SignalM.Update(configData);

                    target.VectorM.Color = configData.Color;
                    // Offset and Gain receive the configured Min and Max; GetSignalRange returns
                    // them as that range.
                    target.VectorM.Offset = configData.Min;
                    target.VectorM.Gain = configData.Max;
                    target.VectorM.OscilFactor = configData.Factor;
                    target.VectorM.Measurement1Idx = configData.Measurement1Idx;
                    target.VectorM.Measurement2Idx = configData.Measurement2Idx;
                    target.VectorM.OsciBitOffset = configData.BitOffset;
                }

            }, TaskScheduler.Default);
        }

        /// <summary>
        /// Returns the (Min, Max) pair stored in the vector's Offset and Gain, read under the lock
        /// so it cannot see a half-applied UpdateSignal.
        /// </summary>
        public (double, double) GetSignalRange(string signal)
        {
            lock (this)
            {
                SignalVectorPair target =
                    VisibleSignals.Single(s => s.Signal == signal);

                return (target.VectorM.Offset, target.VectorM.Gain);
            }
        }

        /// <summary>
        /// Builds one assignment per controller slot, in _AllSignals order, so trigger-only signals
        /// take the slots after the visible ones. For example, with 3 signals and 8 slots, slots 1
        /// to 3 carry parameter codes and slots 4 to 8 are set to 0.
        /// </summary>
        public List<string> GetScopeParams()
        {
            List<string> paramList = new List<string>();

            // pad with zeros until properly sized
            // NumOfSignals == StatusM.NumOfSignals
            for (int i = 0; i < StatusM.NumOfSignals; i++)
            {
                int paramAndIndex = i < _AllSignals.Count ? CommAPIWrapper.GetCanDescriptionFromParameter(_AllSignals[i].Signal) : 0;

                // matlab indexing is 1-based
                string paramToSend = $"A{"ScopeParams"}[{i + 1}]={paramAndIndex}";

                paramList.Add(paramToSend);
            }

            return paramList;
        }

        public bool PositionReached()
        {
            lock (this)
            {
                return PositionReachedUnlocked();
            }
        }

        /// <summary>
        /// The window is full once enough points follow the trigger to fill the part after it. For
        /// example, 1001 window points with 500 before the trigger need 501 points after it.
        /// </summary>
        private bool PositionReachedUnlocked()
        {
            return Triggered && CountAfterTrigger >= _Common.DataScopeCount - BeforeTriggerCount;
        }

        public bool RunComplete()
        {
            lock (this)
            {
                return RunCompleteUnlocked();
            }
        }

        /// <summary>
        /// With future recording on, the run also waits until DataFutureCount future points are
        /// held.
        /// </summary>
        private bool RunCompleteUnlocked()
        {
            return PositionReachedUnlocked() &&
                (!_Common.NeedRecFuture || FuturePoints == _Common.DataFutureCount);
        }

        // The big kahuna: read data, update triggers and such.
        public bool UpdateDataAndTriggers(SyvaZoEventArgs e, CommAPI api)
        {
            lock (this)
            {
                ScopeUploadData data = new ScopeUploadData(_AllSignals, e, api);

                for (int iPoint = 0; iPoint < data.PointsPerPacket; iPoint++)
                {
                    // we are 'after trigger', since if BeforePoints == 0, we store the
                    // first point after we see the trigger condition
                    bool bPositionReached = PositionReachedUnlocked();

                    // record latest data point with proper trigger time
                    // once position is reached, don't accept new points.
                    for (int i = 0; i < data.NumOfSignals; i++)
                        _AllSignals[i].AddDataPoint(data.Data[i][iPoint], bPositionReached);

                    TotalPoints++;

                    if (NoTrigger && !TriggerForced && !Buffering && _Common.ScopeMode != ScopeModes.Oscilloscope)
                        ForceTriggerUnlocked(TotalPoints);

                    // don't care about trigger state/timing while gathering the 'pre' history trace
                    if (HasRealTriggers && !Buffering && !Triggered)
                        UpdateTriggeredState(TotalPoints);

                    // changed state - stop collecting
                    if (RunCompleteUnlocked())
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Builds the time axis in seconds, with 0 at zeroIdx, together with the visible window
        /// limits. Past and future points are included only when asked for and enabled.
        /// </summary>
        public DataCollectResult GetScaledDataFullRange(bool includePastAndFuture)
        {
            lock (this)
            {
                int pastPoints = (includePastAndFuture && _Common.NeedRecPast) ? PastPoints : 0;
                int futurePoints = (includePastAndFuture && _Common.NeedRecFuture) ? FuturePoints : 0;
                int totalPoints = pastPoints + _Common.DataScopeCount + futurePoints;

                // calculate xScope_Min and xScope_Max as a range around the 'Trigger' event...
                double dDataPointDistance = (double)_Common.GapSamples / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;

                // the index which represents time 0
                // The times that are displayed on the xScope are relative to the 'Trigger Position'
                // field, which is independent of the real trigger (i.e. the end of the GH current pulse...)
                // so we need to calculate the correct 0-indexed 'Trigger' of the plot (yScope), and make
                // the x-axis 0 dynamic, to be relative to this yScope trigger index and the actual data
                // acquried. The (TriggerTime - Offset) time is where the 'real' trigger is.
                int zeroIdx;

                // we want to see the scope slide before triggering, so that it appears to update before gathering
                // normally, we would just have xScope_Min = 0, xScope_Max = DurationSec
                double xScope_Min;

                // Trigger received, start scope at correct position
                if (Triggered)
                {
                    if (PositionReachedUnlocked())
                    {
                        // Final view: the window is placed by the trigger position. For example, a
                        // 1 s window at 50% spans -0.5 s to 0.5 s.
                        zeroIdx = pastPoints + BeforeTriggerCount;
                        xScope_Min = -_Common.DurationSec * _TriggerM.Triggers.TrgrsPosition / 100;
                    }
                    // after-trigger gathering
                    else
                    {
                        // While points after the trigger are still arriving, 0 is placed so that
                        // the newest points sit at the right edge. For example, with 1001 window
                        // points, 100 points after the trigger and no past data, zeroIdx is 901
                        // and the window runs from -0.901 s to 0.099 s at a 1 msec spacing.
                        zeroIdx = pastPoints + _Common.DataScopeCount - CountAfterTrigger;
                        xScope_Min = -(zeroIdx - pastPoints) * dDataPointDistance;
                    }
                }
                // we just started scope, slide plot
                else
                {
                    // Before a trigger, the last window point is time 0, so the plot slides with
                    // [-Duration, 0] shown.
                    zeroIdx = pastPoints + _Common.DataScopeCount - 1;
                    xScope_Min = -_Common.DurationSec;
                }

                // position of 0, relative to data + future data, if scope recording has been stop
                double[] x = new double[totalPoints];

                for (int i = 0; i < totalPoints; ++i)
                    x[i] = (i - zeroIdx) * dDataPointDistance;

                double xScope_Max = xScope_Min + _Common.DurationSec;

                return new DataCollectResult(VisibleSignals, x, includePastAndFuture, xScope_Min, xScope_Max);
            }
        }

        #endregion

        #region Triggers
        /// <summary>
        /// Does nothing once triggered; otherwise it marks the last point received as the trigger.
        /// </summary>
        public void ForceTrigger()
        {
            lock (this)
            {
                if (!Triggered)
                    ForceTriggerUnlocked(TotalPoints);
            }
        }

        /// <summary>
        /// Clears the point count, the forced index and every trigger pair's state, so the next
        /// packet starts a new run.
        /// </summary>
        public void Reset()
        {
            lock (this)
            {
                TotalPoints = 0;
                _ForceTriggerIdx = -1;

                if (HasRealTriggers)
                    _TriggerSignals.ForEach(a => a.Reset());
            }
        }

        /// <summary>
        /// Marks the newest point; for example, 250 points received give index 249. The pairs are
        /// forced too, so Triggered and the trigger index agree with the forced point.
        /// </summary>
        private void ForceTriggerUnlocked(long totalPoints)
        {
            _ForceTriggerIdx = totalPoints - 1;

            // also force real triggers to conform, since data display depends on them
            if (HasRealTriggers)
                _TriggerSignals.ForEach(a => a.ForceTrigger(totalPoints));
        }

        /// <summary>
        /// Chooses how to combine the conditions by how many there are and by the mode. Any
        /// combined trigger forces all pairs at the current point.
        /// </summary>
        private void UpdateTriggeredState(long totalPoints)
        {
            TriggerSignalPair firstTrig = _TriggerSignals[0];

            // one trigger condition - independently set trigger state for both
            if (_TriggerSignals.Count == 1)
            {
                // One condition latches on its own when its check succeeds.
                firstTrig.CheckAndSetTrigger(totalPoints);
                return;
            }

            // For 2 or 3 trigger conditions
            TriggerSignalPair secondTrig = _TriggerSignals[1];
            TriggerSignalPair thirdTrig = _TriggerSignals.Count > 2 ? _TriggerSignals[2] : null;
            AdvancedTriggersM t = _TriggerM.Triggers;

            // Logical connection means we "confirm" the current state
            if (t.IsLogicalMode)
            {
                // Logical mode tests each condition at the current point only, without using
                // earlier latched results.
                bool best1 = firstTrig.IsTriggeredNow();
                bool best2 = secondTrig.IsTriggeredNow();

                // only two conditions...
                if (thirdTrig == null)
                {
                    // | (XOR) is 'or' OR ...
                    if (t.T1T2LogicalConnection == TriggersM.ConnectionOr && (best1 || best2) ||
                       // & (AND) is 'and'
                       t.T1T2LogicalConnection == TriggersM.ConnectionAnd && best1 && best2)
                    {
                        firstTrig.ForceTrigger(totalPoints);
                        secondTrig.ForceTrigger(totalPoints);
                    }
                }
                // three conditions. Pretty ugly user interface, hopefully this logic works,
                // but no-one uses this feature anyway :)
                else
                {
                    // Three conditions combine left to right as (T1 op T2) op T3. For example, AND
                    // then OR fires when T1 and T2 both hold, or when T3 holds.
                    bool best3 = thirdTrig.IsTriggeredNow();

                    // |, & is 'or', 'and'
                    if (t.T1T2LogicalConnection == TriggersM.ConnectionOr &&
                        t.T2T3LogicalConnection == TriggersM.ConnectionOr && (best1 || best2 || best3) ||
                        t.T1T2LogicalConnection == TriggersM.ConnectionAnd &&
                        t.T2T3LogicalConnection == TriggersM.ConnectionOr && (best1 && best2 || best3) ||
                        t.T1T2LogicalConnection == TriggersM.ConnectionOr &&
                        t.T2T3LogicalConnection == TriggersM.ConnectionAnd && ((best1 || best2) && best3) ||
                        t.T1T2LogicalConnection == TriggersM.ConnectionAnd &&
                        t.T2T3LogicalConnection == TriggersM.ConnectionAnd && (best1 && best2 && best3))
                    {
                        firstTrig.ForceTrigger(totalPoints);
                        secondTrig.ForceTrigger(totalPoints);
                        thirdTrig.ForceTrigger(totalPoints);
                    }
                }
            }
            // Serial mode means each trigger, in succession, must be met. So unless the last one
            // has tripped, the trigger itself has not happened
            else if (t.IsSerialMode)
            {
                // The second condition is checked only after the first has latched, and the third
                // only after the second.
                firstTrig.CheckAndSetTrigger(totalPoints);

                if (firstTrig.Triggered)
                {
                    secondTrig.CheckAndSetTrigger(totalPoints);

                    if (secondTrig.Triggered)
                    {
                        // Forcing the earlier pairs at the later trip point moves the reported
                        // trigger index, taken from the first pair, to the point where the last
                        // condition was met.
                        firstTrig.ForceTrigger(totalPoints);

                        if (thirdTrig != null)
                        {
                            thirdTrig.CheckAndSetTrigger(totalPoints);

                            if (thirdTrig.Triggered)
                            {
                                firstTrig.ForceTrigger(totalPoints);
                                secondTrig.ForceTrigger(totalPoints);
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }

    // what we actually use in the graph plot
    internal class DataCollectResult
    {
        public double[] DataX { get; }
        public List<double[]> DataY { get; }
        public double ScopeX_Min { get; }
        public double ScopeX_Max { get; }

        public DataCollectResult(List<SignalVectorPair> VisibleSignals,
            double[] x, bool includePastAndFuture,
            double scopeX_Min, double scopeX_Max)
        {
            DataX = x;
            ScopeX_Min = scopeX_Min;
            ScopeX_Max = scopeX_Max;

            // One scaled array per visible signal, in VisibleSignals order, paired with the shared
            // DataX axis.
            DataY = VisibleSignals
                .Select(s => s.SignalM.GetScaledDataFullRange(includePastAndFuture))
                .ToList();
        }
    }
}
