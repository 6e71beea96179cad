/*
 * Describes one data recording, the requested and actual lengths, sampling gap, trigger setup,
 * controller sample rate, element indices and recorded parameters, and writes it as an XML
 * "Header" section. Each recorded parameter is a RecParamHeader and each trigger a
 * DataRecHeaderTrigger holding its ID and values. When writing, the trigger fields are loaded into
 * a temporary TriggerParamsMgr for RecSysID, which writes the trigger part of the section itself.
 * IsEqual compares two headers by parameters, triggers, lengths, gap, position and sample rate.
 */
using CharterLib;
using GeneralServices;
using System;
using System.Collections.Generic;

namespace Charter
{
    public class DataRecHeader
    {
        /// <summary>
        /// Creates one trigger header per available trigger, numbered from 1, and two logic entries
        /// set to 1; WriteToXml reads both logic entries, so the list needs at least two.
        /// </summary>
        public DataRecHeader(int recSysID = 1)
        {
            for (var i = 1; i <= TriggerParamsMgr.ActualNumOfTriggers; i++)
            {
                TriggersHeader.Add(new DataRecHeaderTrigger(i));
            }

            for (int i = 1; i <= 2; i++)
            {
                TriggersLogic.Add(1);
            }

            RecSysID = recSysID;
        }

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

        public List<DataRecHeaderTrigger> TriggersHeader { get; set; } = new List<DataRecHeaderTrigger>();

        public List<int> TriggersLogic { get; set; } = new List<int>();

        public int NumOfTriggers { get; set; } = 1;

        public int IndexOfFirstElement { get; set; }

        public int IndexOfTriggerLocation { get; set; }

        public int IndexOfLastElement { get; set; }

        public int SelectedGraphType { get; set; }

        /// <summary>
        /// Follows the Params list, so adding or removing parameters changes it directly.
        /// </summary>
        public int NumOfRecParams => Params.Count;

        /// <summary>
        /// Set only by the constructor and passed to every TriggerParamsMgr and TriggerParams built
        /// while writing.
        /// </summary>
        public int RecSysID { get; private set; }

        public List<RecParamHeader> Params { get; private set; } = new List<RecParamHeader>();

        /// <summary>
        /// A copy with its own Params list, so clearing one header's parameters leaves the other's.
        /// </summary>
        internal DataRecHeader Copy()
        {
            // MemberwiseClone leaves TriggersHeader and TriggersLogic shared with the original;
            // only Params gets a new list, and its elements cannot change after construction.
            var copy = (DataRecHeader)MemberwiseClone();
            copy.Params = new List<RecParamHeader>(Params);
            return copy;
        }


        /// <summary>
        /// Parameters are compared only by ComplexCAN, and both headers must have the same number
        /// of them; other must have at least as many triggers or indexing throws. TriggersMode and
        /// the index fields are not compared.
        /// </summary>
        public bool IsEqual(DataRecHeader other)
        {
            if (NumOfRecParams != other.NumOfRecParams)
                return false;

            for (var i = 0; i < NumOfRecParams; i++)
            {
                if (!Params[i].Equals(other.Params[i]))
                    return false;
            }

            if (NumOfTriggers != other.NumOfTriggers)
                return false;

            for (var i = 0; i < TriggersHeader.Count; i++)
            {
                if (!TriggersHeader[i].IsEqual(other.TriggersHeader[i]))
                    return false;
            }

            // TriggersLogic and SelectedGraphType are also left out of the comparison.
            return ActualLengthOfRecordedData == other.ActualLengthOfRecordedData &&
                   RequestedLengthOfRecordedData == other.RequestedLengthOfRecordedData &&
                   RecordingGap == other.RecordingGap && TriggerPosition == other.TriggerPosition &&
                   ControllerSampleRate == other.ControllerSampleRate;
        }

        /// <summary>
        /// Writes the nodes in a fixed order inside the "Header" section. Parameter nodes are
        /// numbered from 1, giving "RecordedParameters1", "RecordedParametersStr1" and
        /// "UserUnitsForPara1" for the first parameter, and the caller supplies the node name for
        /// the sample rate.
        /// </summary>
        public void WriteToXml(XmlTextWriterExt textWriter, int nTabs, string sampleRate)
        {
            textWriter.StartSection(HeaderS, nTabs);

            textWriter.WriteNode(ActualLengthOfRecordedDataS, ActualLengthOfRecordedData.ToString(), nTabs + 1, false);

            for (int i = 0; i < NumOfRecParams; i = i + 1)
            {
                textWriter.WriteNode(String.Format("{0}{1}", RecordedParametersS, i + 1), Params[i].ComplexCAN.ToString(), nTabs + 1, false);
                textWriter.WriteNode(String.Format("{0}{1}", RecordedParametersStrS, i + 1), Params[i].Mnemonic, nTabs + 1, false);
                textWriter.WriteNode(String.Format("{0}{1}", UserUnitsForParaS, i + 1), Params[i].UserUnits.ToString(), nTabs + 1, false);
            }

            textWriter.WriteNode(RequestedLengthOfRecordedDataS, RequestedLengthOfRecordedData.ToString(), nTabs + 1, false);

            textWriter.WriteNode(RecordingGapS, RecordingGap.ToString(), nTabs + 1, false);

            // The header stores trigger settings as plain values, so a manager is filled from them
            // and left to write the trigger XML in its own layout.
            TriggerParamsMgr trigParamsMgr = new TriggerParamsMgr(RecSysID);
            trigParamsMgr.TriggersMode = TriggersMode;
            trigParamsMgr.NumOfTriggers = NumOfTriggers;
            trigParamsMgr.TriggersPosition = TriggerPosition;

            trigParamsMgr.TriggersLogicalConnection[0] = TriggersLogic[0];
            trigParamsMgr.TriggersLogicalConnection[1] = TriggersLogic[1];

            for (var i = 0; i < TriggersHeader.Count; i++)
            {
                // Each trigger is rebuilt from its saved values and ID and placed at the same
                // position it has in TriggersHeader.
                var trigParams = new TriggerParams(TriggersHeader[i].TrigParamsVals, TriggersHeader[i].TriggerID, RecSysID);
                trigParamsMgr.TriggersParams[i] = trigParams;
            }

            trigParamsMgr.WriteToXml(textWriter, nTabs + 1);

            textWriter.WriteNode(sampleRate, ControllerSampleRate.ToString(), nTabs + 1, false);

            textWriter.WriteNode(IndexOfFirstElementS, IndexOfFirstElement.ToString(), nTabs + 1, false);

            textWriter.WriteNode(IndexOfTriggerLocationS, IndexOfTriggerLocation.ToString(), nTabs + 1, false);

            textWriter.WriteNode(IndexOfLastElementS, IndexOfLastElement.ToString(), nTabs + 1, false);

            textWriter.WriteNode(SelectedGraphTypeS, SelectedGraphType.ToString(), nTabs + 1, false);

            textWriter.EndSection(nTabs);
        }
    }

    /// <summary>
    /// Cannot change after construction, so copies of a header can safely share these objects.
    /// </summary>
    public class RecParamHeader
    {
        public int ComplexCAN { get; }

        public string Mnemonic { get; }

        public int UserUnits { get; }

        public RecParamHeader(int ccc, string mnemonic, int userUnits)
        {
            ComplexCAN = ccc;
            Mnemonic = mnemonic;
            UserUnits = userUnits;
        }

        /// <summary>
        /// Parameters match on ComplexCAN alone, so mnemonic and user units are ignored; this is an
        /// overload, not an override of object.Equals, so collections using default equality do not
        /// call it.
        /// </summary>
        public bool Equals(RecParamHeader other) => ComplexCAN == other.ComplexCAN;
    }

    public class DataRecHeaderTrigger
    {
        public int TriggerID { get; set; }

        public TriggerParamsValues TrigParamsVals { get; set; } = new TriggerParamsValues();

        public DataRecHeaderTrigger(int triggerID = 1)
        {
            TriggerID = triggerID;
        }

        #region Internal

        internal bool IsEqual(DataRecHeaderTrigger other)
        {
            return TriggerID == other.TriggerID && TrigParamsVals.IsEqual(other.TrigParamsVals);
        }

        /// <summary>
        /// Copies the ID and the five trigger values into this header's own TrigParamsVals object
        /// instead of keeping a reference to the live trigger parameters.
        /// </summary>
        internal void SetTriggerHeader(TriggerParams trigParams)
        {
            TriggerID = trigParams.TriggerID;
            TrigParamsVals.RecTrigSrc = trigParams.TrigValsContainer.RecTrigSrc;
            TrigParamsVals.RecTrigTyp = trigParams.TrigValsContainer.RecTrigTyp;
            TrigParamsVals.RecTrigVal = trigParams.TrigValsContainer.RecTrigVal;
            TrigParamsVals.RecTrigValMax = trigParams.TrigValsContainer.RecTrigValMax;
            TrigParamsVals.RecTrigMask = trigParams.TrigValsContainer.RecTrigMask;
        }

        #endregion
    }
}
