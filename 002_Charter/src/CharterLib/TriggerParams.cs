/*
 * Models recording triggers and turns them into controller commands and XML settings.
 * TriggerParamsValues holds one trigger's type, source, value, maximum and mask. TriggerParams
 * pairs those values with a trigger number and a recording system number, and builds the mnemonics
 * to upload or download them. TriggerParamsMgr keeps three trigger slots plus their mode, logic
 * connections and position. TriggerParamsMgr.GetUploadParams and InitializeFromUpload depend on
 * the same reply order, so they must change together. Whether RecTrigValMax, trigger indexing and
 * the mode and logic registers take part depends on the RecParamsResolver capability checks at
 * call time.
 */
using SyvaZo;
using static SyvaZo.CommAPIWrapper;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace CharterLib
{
    /// <summary>
    /// RecTrigTyp codes, as Charter.About.TriggerType names them.
    /// </summary>
    public enum TriggerType
    {
        /// <summary>
        /// Values run from 0 for None to 12 for OutOfRange in declaration order, so inserting a
        /// name shifts every later code.
        /// </summary>
        None, GreaterThan, ValueIs, NotEqualTo, SmallerThan, RisingEdge, FallingEdge, ManuallyForced, UponChange,
        InsideRange, OutsideRange, IntoRange, OutOfRange
    }

    /// <summary>
    /// What a trigger does; its value is the trigger's number in its recording system.
    /// </summary>
    public enum TriggerAction { StartRec = 1 }

    // container for trigger parameters registers: type, source, value and mask
    public class TriggerParamsValues
    {
        #region Members
        public int RecTrigTyp { get; set; }
        public string RecTrigSrc { get; set; } = "";
        public int RecTrigVal { get; set; }
        public int RecTrigValMax { get; set; }
        public int RecTrigMask { get; set; }

        private static readonly CanDescriptionBuilder _Cdb = new CanDescriptionBuilder();
        #endregion

        #region Properties
        /// <summary>
        /// Converts the textual source back to a number through CommAPIWrapper. An empty source,
        /// "0", or any exception from the conversion yields 0.
        /// </summary>
        public int RecTrigSrcCCC
        {
            get
            {
                if (string.IsNullOrEmpty(RecTrigSrc) || RecTrigSrc == "0")
                    return 0;
                try
                {
                    return CommAPIWrapper.GetCanDescriptionFromParameter(RecTrigSrc);
                }
                catch
                {
                    return 0;
                }
            }
        }
        #endregion

        #region C'tor
        public TriggerParamsValues() { }
        /// <summary>
        /// The numeric-source overload turns the number into a parameter name with the shared
        /// CanDescriptionBuilder and MessagesContainer. RecTrigSrc therefore holds text whichever
        /// overload is used.
        /// </summary>
        public TriggerParamsValues(int typ, int src, int val, int mask, int valMax = 0)
        {
            RecTrigTyp = typ;
            RecTrigSrc = _Cdb.GetParameterFromCanDescription(src, CommAPIWrapper.MessagesContainer);
            RecTrigVal = val;
            RecTrigValMax = valMax;
            RecTrigMask = mask;
        }
        public TriggerParamsValues(int typ, string src, int val, int mask, int valMax = 0)
        {
            RecTrigTyp = typ;
            RecTrigSrc = src;
            RecTrigVal = val;
            RecTrigValMax = valMax;
            RecTrigMask = mask;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Compares the fields one by one, with the source compared as a string. other must not be
        /// null.
        /// </summary>
        public bool IsEqual(TriggerParamsValues other)
        {
            return RecTrigTyp == other.RecTrigTyp && RecTrigSrc == other.RecTrigSrc && RecTrigVal == other.RecTrigVal && RecTrigValMax == other.RecTrigValMax && RecTrigMask == other.RecTrigMask;
        }
        #endregion
    }

    // container for one trigger parameters, also trigger send/receive commands
    public class TriggerParams
    {
        #region Members
        public const int MaxTrigValOffset = 100;

        // serialization tags
        public const string TrgrS = "Trigger_";
        public const string TrgrSrcS = "TrgrSrc";
        public const string TrgrMaskS = "TrgrMask";
        public const string TrgrTypeS = "TrgrType";
        public const string TrgrValueS = "TrgrValue";
        public const string TrgrValueMaxS = "TrgrValueMax";

        public TriggerParamsValues TrigValsContainer { get; set; } = new TriggerParamsValues(); // our current RecTrigTyp/src/val/mask
        public int TriggerID { get; private set; } // trigger number
        public int RecSysID { get; private set; } // recorder system number
        #endregion

        #region C'tor
        public TriggerParams(int recSysID = 1, int triggerID = 1)
        {
            RecSysID = recSysID;
            TriggerID = triggerID;
        }
        /// <summary>
        /// Reads four or five replies from the start of results, in the order
        /// TriggerParams.GetUploadParams queries them. Each reply must parse as an integer or
        /// int.Parse throws, and items after these are ignored.
        /// </summary>
        public TriggerParams(List<SyvaZoEventArgs> results, int recSysID, int trigID)
        {
            int resultIdx = 0;
            int rt = int.Parse(results[resultIdx++].MsgReceived); //recTrigTyp
            int rs = int.Parse(results[resultIdx++].MsgReceived); //recTrigSrc
            int rv = int.Parse(results[resultIdx++].MsgReceived); //recTrigVal
            int rm = int.Parse(results[resultIdx++].MsgReceived); //recTrigMask
            // The maximum is read only when the controller knows RecTrigValMax; otherwise it is 0
            // and no reply is consumed for it.
            int rmax = RecParamsResolver.RecTrigValMaxSupported ? int.Parse(results[resultIdx++].MsgReceived) : 0; //recTrigValMax
            TrigValsContainer = new TriggerParamsValues(rt, rs, rv, rm, rmax);
            TriggerID = trigID;
            RecSysID = recSysID;
        }
        /// <summary>
        /// TriggerParamsValues is a class, so the container is shared by reference and later
        /// changes to it show through here.
        /// </summary>
        public TriggerParams(TriggerParamsValues trigValsContainer, int trigID = 1, int recSysID = 1)
        {
            TrigValsContainer = trigValsContainer;
            TriggerID = trigID;
            RecSysID = recSysID;
        }
        /// <summary>
        /// A trigger for the given action whose value and maximum are given in units that
        /// valueFactor turns into controller units.
        /// </summary>
        public TriggerParams(TriggerParamsValues trigValsContainer, int triggerAction, double valueFactor)
            : this(trigValsContainer, triggerAction)
        {
            // This scales the caller's own container, since the delegated constructor stored that
            // same instance. Value 250 with factor 0.5 becomes 125, and 3 with 0.5 becomes 2 under
            // Math.Round's default rounding to even. triggerAction serves as the trigger number,
            // so StartRec gives trigger 1.
            trigValsContainer.RecTrigVal = (int)System.Math.Round(trigValsContainer.RecTrigVal * valueFactor);
            trigValsContainer.RecTrigValMax = (int)System.Math.Round(trigValsContainer.RecTrigValMax * valueFactor);
        }
        /// <summary>
        /// Trigger 1 of recording system 1, with the gate-control and edge modes kept with it.
        /// </summary>
        public TriggerParams(TriggerParamsValues trigValsContainer, int GC_Mode, int EdgeMode, int recSysID = 1)
            : this(trigValsContainer, 1, recSysID)
        {
            // Only this constructor sets GC_Mode and EdgeMode; the others leave both at 0.
            this.GC_Mode = GC_Mode;
            this.EdgeMode = EdgeMode;
        }
        public int GC_Mode { get; }
        public int EdgeMode { get; }
        #endregion

        /// <summary>
        /// Registers per trigger. InitializeFromUpload uses this as the stride between triggers in
        /// the reply list.
        /// </summary>
        public static int NumOfProperties => RecParamsResolver.RecTrigValMaxSupported ? 5 : 4;

        /// <summary>
        /// Appends "=value" to each name from GetUploadParams, relying on its order: type, source,
        /// value, mask, optional maximum. The source is sent as RecTrigSrcCCC, so a source that
        /// cannot be converted goes out as 0. With axis "X", advanced mode and type 1, the first
        /// command is XRecTrigTyp[1]=1.
        /// </summary>
        public static List<string> GetDownloadCommandsNoRecTrigPos(string axis, TriggerParamsValues tpv, int trigID = 1, int recSysID = 1)
        {
            var snd = new TriggerParams(tpv, trigID, recSysID);
            List<string> returnVal = GetUploadParams(axis, trigID, recSysID);
            int i = 0;
            returnVal[i++] += $"={snd.TrigValsContainer.RecTrigTyp}";
            returnVal[i++] += $"={snd.TrigValsContainer.RecTrigSrcCCC}";
            returnVal[i++] += $"={snd.TrigValsContainer.RecTrigVal}";
            returnVal[i++] += $"={snd.TrigValsContainer.RecTrigMask}";
            if (RecParamsResolver.RecTrigValMaxSupported)
                returnVal[i++] += $"={snd.TrigValsContainer.RecTrigValMax}";
            return returnVal;
        }
        /// <summary>
        /// Always writes trigger 1 of the given system, followed by the trigger position command.
        /// </summary>
        public static List<string> GetSingleTrigDownloadCommands(string axis, TriggerParamsValues trigValsContainer, int trigPos, int recSysID = 1)
        {
            var returnVal = GetDownloadCommandsNoRecTrigPos(axis, trigValsContainer, 1, recSysID);
            var recSysQryID = RecParamsResolver.NoAdvancedRec ? "" : $"[{recSysID}]";
            // The position command carries the bracketed system number only in advanced mode.
            returnVal.Add($"{axis}{"RecTrigPos"}{recSysQryID}={trigPos}");
            return returnVal;
        }
        /// <summary>
        /// In advanced mode triggers are numbered across systems in blocks of three: system 2,
        /// trigger 3 gives 3*(2-1)+3 = 6, so the names end in [6]. Without advanced recording no
        /// index is added.
        /// </summary>
        public static List<string> GetUploadParams(string axis, int triggerID = 1, int recSysID = 1)
        {
            string qry = "";
            if (!RecParamsResolver.NoAdvancedRec)
            {
                int trigBaseIdx = 3 * (recSysID - 1);
                qry = $"[{trigBaseIdx + triggerID}]";
            }
            var returnVal = new List<string>
            {
                axis + "RecTrigTyp" + qry,
                axis + "RecTrigSrc" + qry,
                axis + "RecTrigVal" + qry,
                axis + "RecTrigMask" + qry
            };
            if (RecParamsResolver.RecTrigValMaxSupported)
                returnVal.Add(axis + "RecTrigValMax" + qry);
            return returnVal;
        }

        #region Serialization
        internal void WriteToXml(XmlTextWriterExt writer, int nTabs)
        {
            // The maximum is written whatever the controller supports. The section is named
            // Trigger_ plus the trigger number, e.g. Trigger_2.
            writer.StartSection(TrgrS + TriggerID.ToString(), nTabs);
            writer.WriteNode(TrgrTypeS, TrigValsContainer.RecTrigTyp.ToString(), nTabs + 1);
            writer.WriteNode(TrgrSrcS, TrigValsContainer.RecTrigSrc.ToString(), nTabs + 1);
            writer.WriteNode(TrgrMaskS, TrigValsContainer.RecTrigMask.ToString(), nTabs + 1);
            writer.WriteNode(TrgrValueS, TrigValsContainer.RecTrigVal.ToString(), nTabs + 1);
            writer.WriteNode(TrgrValueMaxS, TrigValsContainer.RecTrigValMax.ToString(), nTabs + 1);
            writer.EndSection(nTabs);
        }
        /// <summary>
        /// A field without a node keeps its current value. A node whose text does not parse sets
        /// the field to 0, because TryParse outputs 0 on failure.
        /// </summary>
        internal void ReadFromXml(XmlNodeList xmlNodeList)
        {
            string src_axis = "";
            string src_mnemonic = "";
            string src_index = "";
            string src_stringVal = "";

            foreach (XmlNode xmlNode in xmlNodeList)
            {
                if (xmlNode.Name == TrgrSrcS)
                    src_stringVal = xmlNode.InnerText;
                else if (xmlNode.Name == "TrgrSource_Axis")
                    src_axis = xmlNode.InnerText;
                else if (xmlNode.Name == "TrgrSource_Mnemonic")
                    src_mnemonic = xmlNode.InnerText;
                else if (xmlNode.Name == "TrgrSource_Index")
                    src_index = xmlNode.InnerText;
                else if (xmlNode.Name == TrgrTypeS)
                {
                    int.TryParse(xmlNode.InnerText, out int tmpVal);
                    TrigValsContainer.RecTrigTyp = tmpVal;
                }
                else if (xmlNode.Name == TrgrMaskS)
                {
                    int.TryParse(xmlNode.InnerText, out int tmpVal);
                    TrigValsContainer.RecTrigMask = tmpVal;
                }
                else if (xmlNode.Name == TrgrValueS)
                {
                    int.TryParse(xmlNode.InnerText, out int tmpVal);
                    TrigValsContainer.RecTrigVal = tmpVal;
                }
                else if (xmlNode.Name == TrgrValueMaxS)
                {
                    int.TryParse(xmlNode.InnerText, out int tmpVal);
                    TrigValsContainer.RecTrigValMax = tmpVal;
                }
            }
            // Without a TrgrSrc node, the source is rebuilt from the separate axis, mnemonic and
            // index nodes. A missing axis or mnemonic gives APosRef. An index that is missing,
            // non-numeric or below 1 is dropped. Axis X, mnemonic Pos and index 2 give XPos[2].
            if (string.IsNullOrEmpty(src_stringVal))
            {
                if (string.IsNullOrEmpty(src_axis) || string.IsNullOrEmpty(src_mnemonic))
                    src_stringVal = "APosRef";
                else if (!int.TryParse(src_index, out int tmpIndex) || tmpIndex < 1)
                    src_stringVal = src_axis + src_mnemonic;
                else
                    src_stringVal = src_axis + src_mnemonic + "[" + src_index + "]";
            }
            TrigValsContainer.RecTrigSrc = src_stringVal;
        }
        #endregion
    }


    // handles the Rec Triggers Configuration: triggers, mode, logic and position
    public class TriggerParamsMgr
    {
        #region Consts
        public const int MaxNumOfTriggers = 3;

        // mode
        public const int LogicalMode = 1;
        public const int SerialMode = 2;

        //operators
        public const int LogicalConnectionAnd = 1;
        public const int LogicalConnectionOr = 2;
        #endregion

        #region Members
        public List<TriggerParams> TriggersParams { get; } = new List<TriggerParams>(); // our current RecTrigTyp/src/val/mask
        public int NumOfTriggers { get; set; } = 1;
        public int TriggersMode { get; set; } = 0; // 1=Logical, 2=Serial
        /// <summary>
        /// Two entries, for the link between triggers 1 and 2 and the link between triggers 2 and
        /// 3. Both start as 1.
        /// </summary>
        public List<int> TriggersLogicalConnection { get; } = new List<int>() { 1, 1 }; // 1=& 2=||
        public int TriggersPosition { get; set; } = 0;

        // serialization tags
        public const string TrgrsS = "AdvancedTriggers";
        public const string LogicalConnectionS = "Logic_";
        public const string TrgrsModeS = "TriggerMode";
        public const string TrgrPositionS = "TriggerPosition";
        #endregion

        #region C'tor
        /// <summary>
        /// Starts with MaxNumOfTriggers slots numbered 1 to 3, which ReadFromXml fills by position.
        /// </summary>
        public TriggerParamsMgr(int recSysID = 1)
        {
            for (int i = 1; i <= MaxNumOfTriggers; i++)
            {
                TriggersParams.Add(new TriggerParams(recSysID, i));
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// One trigger without advanced recording, three with it.
        /// </summary>
        public static int ActualNumOfTriggers => RecParamsResolver.NoAdvancedRec ? 1 : MaxNumOfTriggers;
        #endregion

        #region Serilization
        /// <summary>
        /// With simpleTrigger, the nodes are read flat into trigger 1 and NumOfTriggers becomes 1.
        /// Otherwise only the children of AdvancedTriggers sections are read.
        /// </summary>
        public void ReadFromXml(XmlNodeList xmlNodeList, bool simpleTrigger)
        {
            if (simpleTrigger)
            {
                NumOfTriggers = 1;
                TriggersParams[0].ReadFromXml(xmlNodeList);
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    if (xmlNode.Name == TrgrPositionS)
                    {
                        int.TryParse(xmlNode.InnerText, out int tmpVal);
                        TriggersPosition = tmpVal;
                    }
                }
            }
            else
            {
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    if (xmlNode.Name == TrgrsS)
                    {
                        int j = 0;
                        int k = 0;
                        foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
                        {
                            if (xmlNode2.Name == TrgrsModeS)
                            {
                                int.TryParse(xmlNode2.InnerText, out int tmpVal);
                                TriggersMode = tmpVal;
                                continue;
                            }

                            // Name.Contains matches Logic_1, Logic_2 and so on. Entries beyond the
                            // two slots are parsed and then dropped.
                            if (xmlNode2.Name.Contains(LogicalConnectionS))
                            {
                                int.TryParse(xmlNode2.InnerText, out int tmpVal);
                                if (j < TriggersLogicalConnection.Count)
                                    TriggersLogicalConnection[j++] = tmpVal;
                                continue;
                            }

                            // Trigger sections fill slots in document order, not by the number in
                            // their name, so at most three Trigger_ sections are expected.
                            if (xmlNode2.Name.Contains(TriggerParams.TrgrS))
                            {
                                TriggersParams[k++].ReadFromXml(xmlNode2.ChildNodes);
                                continue;
                            }

                            if (xmlNode2.Name == TrgrPositionS)
                            {
                                int.TryParse(xmlNode2.InnerText, out int tmpVal);
                                TriggersPosition = tmpVal;
                            }
                        }
                        // NumOfTriggers becomes the count of Trigger_ sections read, and
                        // WriteToXml later uses it to decide how many triggers to write.
                        NumOfTriggers = k;
                    }
                }
            }
        }
        /// <summary>
        /// Writes the mode, every logic entry, the first NumOfTriggers triggers and the position.
        /// These are the node names ReadFromXml looks for inside AdvancedTriggers.
        /// </summary>
        public void WriteToXml(XmlTextWriterExt writer, int nTabs)
        {
            writer.StartSection(TrgrsS, nTabs);

            writer.WriteNode(TrgrsModeS, TriggersMode.ToString(), nTabs + 1);
            for (int i = 1; i <= TriggersLogicalConnection.Count; i++)
            {
                writer.WriteNode($"{LogicalConnectionS}{i}", TriggersLogicalConnection[i - 1].ToString(), nTabs + 1);
            }

            for (int i = 0; i < NumOfTriggers; i++)
            {
                TriggersParams[i].WriteToXml(writer, nTabs + 1);
            }

            writer.WriteNode(TrgrPositionS, TriggersPosition.ToString(), nTabs + 1);

            writer.EndSection(nTabs);
        }
        #endregion

        /// <summary>
        /// Reads the replies to TriggerParamsMgr.GetUploadParams in the same order and returns the
        /// index just past the last reply consumed, so a caller can go on reading from there. With
        /// RecTrigValMax and advanced recording, 3 triggers × 5 = 15 replies come first. Then the
        /// position is at 15, the mode at 16 and the logic entries at 17 and 18, and 19 is
        /// returned. Without advanced recording, one trigger and the position give 5 or 6.
        /// </summary>
        public int InitializeFromUpload(List<SyvaZoEventArgs> results, int recSysID)
        {
            TriggersParams.Clear();
            for (var i = 1; i <= ActualNumOfTriggers; i++)
            {
                // Each trigger gets the list from its own offset on, because the TriggerParams
                // constructor reads from index 0.
                var remainingResults = results.Skip(TriggerParams.NumOfProperties * (i - 1)).ToList();
                TriggersParams.Add(new TriggerParams(remainingResults, recSysID, i));
            }

            int nextResultIdx = TriggerParams.NumOfProperties * ActualNumOfTriggers;
            int.TryParse(results[nextResultIdx++].MsgReceived, out int tmpVal);
            TriggersPosition = tmpVal;
            if (!RecParamsResolver.NoAdvancedRec)
            {
                int.TryParse(results[nextResultIdx++].MsgReceived, out tmpVal);
                // A mode reply that is 0, negative or unparsable is raised to 1, the logical mode.
                TriggersMode = System.Math.Max(1, tmpVal);

                int.TryParse(results[nextResultIdx++].MsgReceived, out tmpVal);
                TriggersLogicalConnection[0] = tmpVal;

                int.TryParse(results[nextResultIdx++].MsgReceived, out tmpVal);
                TriggersLogicalConnection[1] = tmpVal;
            }

            return nextResultIdx;
        }

        /// <summary>
        /// Queries each trigger, then the position, then in advanced mode the mode and two logic
        /// registers, in the order InitializeFromUpload reads the replies.
        /// </summary>
        public static List<string> GetUploadParams(string axis, RecParamsResolver resolver)
        {
            List<string> query = new List<string>();
            for (int i = 1; i <= ActualNumOfTriggers; i++)
            {
                query.AddRange(TriggerParams.GetUploadParams(axis, i, resolver.RecSysID));
            }
            // The resolver's RecTrigPos already carries the system suffix in advanced mode.
            query.Add(axis + resolver.RecTrigPos);

            if (!RecParamsResolver.NoAdvancedRec)
            {
                // Logic registers are numbered two per system: system 2 uses RecTrigsLogic[3] and
                // [4].
                var trigBaseIdx = (resolver.RecSysID - 1) * 2;
                query.Add($"{axis}{"RecTrigsMode"}[{resolver.RecSysID}]");
                query.Add($"{axis}{"RecTrigsLogic"}[{trigBaseIdx + 1}]");
                query.Add($"{axis}{"RecTrigsLogic"}[{trigBaseIdx + 2}]");
            }

            return query;
        }
        /// <summary>
        /// Mode 1 joins triggers with AND or OR and brackets the first two when there are three.
        /// Any other mode chains them with arrows. 3 triggers, mode 1, logic 1 and 2 give (T1 AND
        /// T2) OR T3, and 2 triggers in mode 2 give T1 → T2. A count of 0 or 1 gives just T1.
        /// </summary>
        public static string CreateTriggersShortDescription(int numOfTriggers, int mode, int t1t2Logic, int t2t3Logic)
        {
            var builder = new System.Text.StringBuilder();
            if (numOfTriggers > 2 && mode == 1)
                builder.Append("(");
            builder.Append("T1");
            if (numOfTriggers == 1)
                return builder.ToString();
            if (mode == 1)
                builder.Append(t1t2Logic == 1 ? " AND " : " OR ").Append("T2");
            else
                builder.Append(" → T2");
            if (numOfTriggers > 2)
            {
                if (mode == 1)
                    builder.Append(")").Append(t2t3Logic == 1 ? " AND " : " OR ").Append("T3");
                else
                    builder.Append(" → T3");
            }
            return builder.ToString();
        }
    }
}
