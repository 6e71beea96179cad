/*
 * Holds the header of one data recording: the recorded signals, the requested and actual lengths,
 * the gap, the sample rate, the element indices and the trigger setup. It is serialized as a
 * Header section. Trigger values are kept per trigger in DataRecHeaderTrigger objects. WriteToXml
 * builds a TriggerParamsMgr from those objects and from the header's mode, count, position and
 * logic, so the trigger output follows that manager's format. IsEqual compares two headers on the
 * parameters, the triggers and the length, gap, position and rate fields.
 */
using System;
using System.Collections.Generic;
using SyvaZo;
using GeneralServices;

namespace Charter.DataRec
{
    public class DataRecHeader
    {
        /// <summary>
        /// These are the XML element names that WriteToXml writes; the per-parameter names get a
        /// suffix starting at 1.
        /// </summary>
        public const string HeaderS = "Header";
        public const string ActualLengthOfRecordedDataS = "ActualLengthOfRecordedData";
        public const string RecordedParametersS = "RecordedParameters";
        public const string RecordedParametersStrS = "RecordedParametersStr";
        public const string UserUnitsForParaS = "UserUnitsForPara";
        public const string RequestedLengthOfRecordedDataS = "RequestedLengthOfRecordedData";
        public const string RecordingGapS = "RecordingGep";
        public const string IndexOfFirstElementS = "IndexOfFirstElement";
        public const string IndexOfTriggerLocationS = "IndexOfTriggerLocation";
        public const string IndexOfLastElementS = "IndexOfLastElement";
        public const string SelectedGraphTypeS = "SelectedGraphType";

        public int ActualLengthOfRecordedData { get; set; }
        public int RequestedLengthOfRecordedData { get; set; }
        public int RecordingGap { get; set; }
        public int TriggersMode { get; set; }
        public int TriggerPosition { get; set; }
        public int ControllerSampleRate { get; set; }
        public int IndexOfFirstElement { get; set; }
        public int IndexOfTriggerLocation { get; set; }
        public int IndexOfLastElement { get; set; }
        public int SelectedGraphType { get; set; }
        /// <summary>
        /// The count is derived from Params, so adding a RecParamHeader changes both what is
        /// written and what is compared.
        /// </summary>
        public int NumOfRecParams { get => this.Params.Count; }
        public List<DataRecHeaderTrigger> TriggersHeader { get; set; } = new List<DataRecHeaderTrigger>();
        /// <summary>
        /// Holds two logical connection values. WriteToXml reads indexes 0 and 1, so the list must
        /// keep at least two entries.
        /// </summary>
        public List<int> TriggersLogic { get; set; } = new List<int>();
        public int NumOfTriggers { get; set; } = 1;
        public List<RecParamHeader> Params { get; } = new List<RecParamHeader>();

        public int RecSysID { get; private set; }

        /// <summary>
        /// Creates one trigger header per TriggerParamsMgr.ActualNumOfTriggers, with IDs starting
        /// at 1, and both logic connections default to Or. recSysID is kept for the
        /// TriggerParamsMgr and TriggerParams objects that WriteToXml builds.
        /// </summary>
        public DataRecHeader(int recSysID = 1)
        {
            for (int i = 1; i <= TriggerParamsMgr.ActualNumOfTriggers; i++) { this.TriggersHeader.Add(new DataRecHeaderTrigger(i)); }
            for (int i = 1; i <= 2; i++) TriggersLogic.Add((int)TriggerLogic.Or);

            this.RecSysID = recSysID;
        }


        /// <summary>
        /// Parameters are compared by ComplexCAN only, and both headers must have the same number of
        /// them; other must have at least as many trigger headers. TriggersMode, TriggersLogic, the
        /// element indices and SelectedGraphType are not compared. Headers that differ only in
        /// those fields count as equal.
        /// </summary>
        public bool IsEqual(DataRecHeader other)
        {
            if (this.NumOfRecParams != other.NumOfRecParams) { return false; }

            for (int i = 0; i < this.NumOfRecParams; i++)
            {
                if (!this.Params[i].Equals(other.Params[i]))
                {
                    return false;
                }
            }

            if (this.NumOfTriggers != other.NumOfTriggers) { return false; }

            for (int i = 0; i < this.TriggersHeader.Count; i++)
            {
                if (!this.TriggersHeader[i].IsEqual(other.TriggersHeader[i])) { return false; }
            }

            return (this.ActualLengthOfRecordedData == other.ActualLengthOfRecordedData &&
                    this.RequestedLengthOfRecordedData == other.RequestedLengthOfRecordedData &&
                    this.RecordingGap == other.RecordingGap &&
                    this.TriggerPosition == other.TriggerPosition &&
                    this.ControllerSampleRate == other.ControllerSampleRate);
        }

        public void WriteToXml(XmlTextWriterExt textWriter, int nTabs, string sampleRate)
        {
            textWriter.StartSection(HeaderS, nTabs);

            textWriter.WriteNode(ActualLengthOfRecordedDataS, this.ActualLengthOfRecordedData.ToString(), nTabs + 1, false);
            // Per-parameter elements are numbered from 1. With two parameters the output holds
            // RecordedParameters1, RecordedParametersStr1 and UserUnitsForPara1, then the same
            // three names ending in 2.
            for (int i = 0; i < this.NumOfRecParams; i++)
            {
                textWriter.WriteNode(RecordedParametersS + (i + 1), this.Params[i].ComplexCAN.ToString(), nTabs + 1, false);
                textWriter.WriteNode(RecordedParametersStrS + (i + 1), this.Params[i].Mnemonic, nTabs + 1, false);
                textWriter.WriteNode(UserUnitsForParaS + (i + 1), this.Params[i].UserUnits.ToString(), nTabs + 1, false);
            }
            textWriter.WriteNode(RequestedLengthOfRecordedDataS, this.RequestedLengthOfRecordedData.ToString(), nTabs + 1, false);
            textWriter.WriteNode(RecordingGapS, this.RecordingGap.ToString(), nTabs + 1, false);

            // The manager is built here only to write the trigger data in its format. Its
            // TriggersParams must have a slot for each trigger header.
            var trigParamsMgr = new TriggerParamsMgr(RecSysID)
            {
                TriggersMode = this.TriggersMode,
                NumOfTriggers = this.NumOfTriggers,
                TriggersPosition = this.TriggerPosition
            };
            trigParamsMgr.TriggersLogicalConnection[0] = this.TriggersLogic[0];
            trigParamsMgr.TriggersLogicalConnection[1] = this.TriggersLogic[1];

            for (int i = 0; i < this.TriggersHeader.Count; i++)
            {
                // Each trigger header becomes a TriggerParams that shares the header's
                // TrigParamsVals object and uses its ID and this header's RecSysID.
                TriggerParams trigParams = new TriggerParams(this.TriggersHeader[i].TrigParamsVals, this.TriggersHeader[i].TriggerID, RecSysID);
                trigParamsMgr.TriggersParams[i] = trigParams;
            }
            trigParamsMgr.WriteToXml(textWriter, nTabs + 1);

            // sampleRate is the element name, supplied by the caller, under which
            // ControllerSampleRate is written.
            textWriter.WriteNode(sampleRate, this.ControllerSampleRate.ToString(), nTabs + 1, false);
            textWriter.WriteNode(IndexOfFirstElementS, this.IndexOfFirstElement.ToString(), nTabs + 1, false);
            textWriter.WriteNode(IndexOfTriggerLocationS, this.IndexOfTriggerLocation.ToString(), nTabs + 1, false);
            textWriter.WriteNode(IndexOfLastElementS, this.IndexOfLastElement.ToString(), nTabs + 1, false);
            textWriter.WriteNode(SelectedGraphTypeS, this.SelectedGraphType.ToString(), nTabs + 1, false);

            textWriter.EndSection(nTabs);
        }
    }

    /// <summary>
    /// Stores one trigger's ID and values inside a recording header.
    /// </summary>
    public class DataRecHeaderTrigger
    {
        public int TriggerID { get; set; }
        public TriggerParamsValues TrigParamsVals { get; set; } = new TriggerParamsValues();

        public DataRecHeaderTrigger(int triggerID = 1)
        {
            this.TriggerID = triggerID;
        }

        /// <summary>
        /// Two triggers are equal when their IDs match and their value containers report equal.
        /// </summary>
        internal bool IsEqual(DataRecHeaderTrigger other)
        {
            return (this.TriggerID == other.TriggerID && this.TrigParamsVals.IsEqual(other.TrigParamsVals));
        }

        /// <summary>
        /// The five values are copied one by one into this header's own container instead of taking
        /// trigParams' container.
        /// </summary>
        internal void SetTriggerHeader(TriggerParams trigParams)
        {
            this.TriggerID = trigParams.TriggerID;

            this.TrigParamsVals.RecTrigSrc = trigParams.TrigValsContainer.RecTrigSrc;
            this.TrigParamsVals.RecTrigTyp = trigParams.TrigValsContainer.RecTrigTyp;
            this.TrigParamsVals.RecTrigVal = trigParams.TrigValsContainer.RecTrigVal;
            this.TrigParamsVals.RecTrigValMax = trigParams.TrigValsContainer.RecTrigValMax;
            this.TrigParamsVals.RecTrigMask = trigParams.TrigValsContainer.RecTrigMask;
        }
    }
}
