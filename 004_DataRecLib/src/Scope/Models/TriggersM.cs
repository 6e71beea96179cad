/*
 * Wraps the advanced trigger setup for the scope, adding defaults, validation, and XML save and
 * load together with the suggested signal selections. The pair types link a signal to its chart
 * vector or to a trigger. A trigger pair keeps the absolute sample index at which its trigger
 * first fired until Reset.
 */
using DataRecLib.Models;
using GeneralServices;
using System;
using System.Xml;

namespace DataRecLib.Scope.Models
{
    internal class SignalVectorPair
    {
        public SignalModel SignalM { get; }
        public DataRecVectorM VectorM { get; }

        public string Signal => SignalM.Signal;

        public SignalVectorPair(SignalModel signal, DataRecVectorM vector)
        {
            SignalM = signal;
            VectorM = vector;
        }
    }

    internal class TriggerSignalPair
    {
        public TriggerM Trigger { get; }
        public SignalModel Signal { get; }
        public long TriggerIdxAbs { get; private set; } = -1;
        /// <summary>
        /// A negative index, as set at construction and by Reset, means not triggered.
        /// </summary>
        public bool Triggered => TriggerIdxAbs >= 0;
        
        public TriggerSignalPair(TriggerM trigger, SignalModel signal)
        {
            Trigger = trigger;
            Signal = signal;
        }

        /// <summary>
        /// Only the first detected crossing is recorded; later calls leave TriggerIdxAbs unchanged
        /// until Reset.
        /// </summary>
        public void CheckAndSetTrigger(long totalPoints)
        {
            if (!Triggered && IsTriggeredNow())
                ForceTrigger(totalPoints);
        }

        public bool IsTriggeredNow() => Signal.IsTriggered(Trigger);

        public void ForceTrigger(long totalPoints)
        {
            TriggerIdxAbs = totalPoints - 1;
        }

        public void Reset()
        {
            TriggerIdxAbs = -1;
            // Also resets the signal, so its trigger detection starts fresh.
            Signal.Reset();
        }
    }

    internal class TriggersM
    {
        /// <summary>
        /// The logical connection values of two triggers.
        /// </summary>
        public const int ConnectionOr = 0;
        public const int ConnectionAnd = 1;

        public CommonM Common { get; }
        public StatusM Status { get; }
        public AdvancedTriggersM Triggers { get; } = new AdvancedTriggersM();
        public SuggestVectorsModel SuggestVectorsM { get; }
        
        public TriggersM(CommonM commonM, StatusM status, SuggestVectorsModel suggestVectorsM)
        {
            Common = commonM;
            Status = status;
            SuggestVectorsM = suggestVectorsM;

            // Keeps Common.TriggersSummary in step with every description change for the life of
            // this object.
            Triggers.OnDescriptionChanged += () => Common.TriggersSummary = Triggers.CreateTriggersDescriptionScope();
        }

        public void Connect(string axis)
        {
            SuggestVectorsM.Connect(axis);
            Triggers.Connect(axis);
        }

        public void SetDefaults() 
        {
            Triggers.SetToOneNoneTrigger();
            Triggers.TrgrsPosition = 20;
        }
        
        /// <summary>
        /// Checks run in order and the first failure throws with its localized message; a position
        /// of exactly 100 passes.
        /// </summary>
        public void Validate()
        {
            if (Triggers.NumOfTriggers < 1)
                throw new Exception(QualaTix.Local.AtLeastOneTriggerError);

            if (Triggers.TrgrsPosition > 100)
                throw new Exception(QualaTix.Local.TriggerPositionExceedError);

            var err = Triggers.IsConfigValid();
            if (!string.IsNullOrEmpty(err))
                throw new Exception(err);

            if (!Triggers.AreParamsSelectionsValid())
                throw new Exception(QualaTix.Local.AdvancedTriggersM_InvalidTriggerIndex);
        }

        public void Disconnect()
        { }

        public void SaveConfig(XmlTextWriterExt writer, int nTabs)
        {
            Triggers.SaveToXml(writer, nTabs);
            SuggestVectorsM.SaveToXml(writer, nTabs);
        }

        public void LoadConfig(XmlNodeList triggerstNodes, bool simpleTrigger, XmlNode suggestNode)
        {
            Triggers.LoadFromXml(triggerstNodes, simpleTrigger);

            // Without a suggest node the current suggest selections are kept.
            if (null != suggestNode)
                SuggestVectorsM.LoadFromXml(suggestNode);
        }
    }
}
