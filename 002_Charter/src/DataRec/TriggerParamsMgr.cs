/*
 * Models the recording triggers of one recording system: up to three trigger slots joined either
 * by AND/OR logic or in sequence, plus a trigger position. ReadFromXml and WriteToXml move them
 * through an XML section. GetUploadParams builds the ordered list of parameter names to query from
 * the device. InitializeFromUpload then reads the answers back in that same order.
 * TriggerParamsValues holds one trigger's type, source, value, mask and upper value, and appends
 * them to device commands.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using QualaTix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace Charter.DataRec
{
    /// <summary>
    /// How two neighbouring triggers combine; the number is what the controller takes.
    /// </summary>
    public enum TriggerLogic { Or, And }

    /// <summary>
    /// Shows a controller value: as a floating-point number where the controller supports one,
    /// otherwise as a whole number.
    /// </summary>
    public static class NumberFormatter
    {
        public static string ValToString(double val, bool isDouble) =>
            isDouble ? val.ToString(System.Globalization.CultureInfo.InvariantCulture) : Math.Round(val).ToString("F0", System.Globalization.CultureInfo.InvariantCulture);
    }

    public class TriggerParamsMgr
    {
        public const int LogicalMode = 1;
        public const int SerialMode = 2;

        public const int LogicalConnectionAnd = 1;
        public const int LogicalConnectionOr = 2;

        public int NumOfTriggers { get; set; } = 1;

        /// <summary>
        /// Two entries: the link between T1 and T2, then between T2 and T3. Each holds
        /// LogicalConnectionAnd or LogicalConnectionOr, and both start as AND.
        /// </summary>
        public List<int> TriggersLogicalConnection { get; } = new List<int>() { 1, 1 };

        /// <summary>
        /// Defaults to 0, which is neither LogicalMode nor SerialMode; InitializeFromUpload raises
        /// any uploaded value below LogicalMode to LogicalMode.
        /// </summary>
        public int TriggersMode { get; set; }

        public int TriggersPosition { get; set; }

        public List<TriggerParams> TriggersParams { get; } = new List<TriggerParams>();

        public const int MaxNumOfTriggers = 3;

        /// <summary>
        /// Always fills all MaxNumOfTriggers slots, numbered from 1, whatever NumOfTriggers says,
        /// so slots can be indexed before any XML or upload is read.
        /// </summary>
        public TriggerParamsMgr(int recSysID = 1)
        {
            for (int i = 1; i <= MaxNumOfTriggers; i++)
            {
                TriggersParams.Add(new TriggerParams(recSysID, i));
            }
        }

        public const string TrgrsS = "AdvancedTriggers";
        public const string LogicalConnectionS = "Logic_";
        public const string TrgrsModeS = "TriggerMode";
        public const string TrgrPositionS = "TriggerPosition";

        public void ReadFromXml(XmlNodeList xmlNodeList, bool simpleTrigger)
        {
            // A simple trigger is stored as flat nodes, so only slot 0 is read and NumOfTriggers
            // is forced to 1.
            if (simpleTrigger)
            {
                NumOfTriggers = 1;
                TriggersParams[0].ReadFromXml(xmlNodeList);

                foreach (XmlNode node in xmlNodeList)
                {
                    if (node.Name == TrgrPositionS)
                    {
                        // TryParse leaves pos at 0 on bad text, so an unreadable position becomes
                        // 0.
                        int.TryParse(node.InnerText, out int pos);
                        TriggersPosition = pos;
                    }
                }
            }
            else
            {
                foreach (XmlNode node in xmlNodeList)
                {
                    if (node.Name == TrgrsS)
                    {
                        // Logic_ children fill TriggersLogicalConnection in document order, and
                        // links beyond the second are ignored. Trigger_ children fill the slots in
                        // document order, and their count becomes NumOfTriggers.
                        int connection = 0;
                        int trg = 0;
                        foreach (XmlNode child in node.ChildNodes)
                        {
                            if (child.Name == TrgrsModeS)
                            {
                                int.TryParse(child.InnerText, out int mode);
                                TriggersMode = mode;
                            }
                            else if (child.Name.Contains(LogicalConnectionS))
                            {
                                int.TryParse(child.InnerText, out int mode);
                                if (connection < TriggersLogicalConnection.Count)
                                {
                                    TriggersLogicalConnection[connection++] = mode;
                                }
                            }
                            else if (child.Name.Contains("Trigger_"))
                            {
                                TriggersParams[trg++].ReadFromXml(child.ChildNodes);
                            }
                            else if (child.Name == TrgrPositionS)
                            {
                                int.TryParse(child.InnerText, out int pos);
                                TriggersPosition = pos;
                            }
                        }

                        NumOfTriggers = trg;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the mode, both logic links (even with one trigger), the first NumOfTriggers
        /// slots, then the position, all inside an AdvancedTriggers section one tab deeper.
        /// ReadFromXml(advanced) reads this layout back.
        /// </summary>
        public void WriteToXml(XmlTextWriterExt writer, int nTabs)
        {
            writer.StartSection(TrgrsS, nTabs);
            writer.WriteNode(TrgrsModeS, TriggersMode.ToString(), nTabs + 1, false);
            for (int i = 1; i <= TriggersLogicalConnection.Count; i++)
            {
                writer.WriteNode($"{LogicalConnectionS}{i}", TriggersLogicalConnection[i - 1].ToString(), nTabs + 1, false);
            }
            for (int i = 0; i < NumOfTriggers; i++)
            {
                TriggersParams[i].WriteToXml(writer, nTabs + 1);
            }

            writer.WriteNode(TrgrPositionS, TriggersPosition.ToString(), nTabs + 1, false);

            writer.EndSection(nTabs);
        }

        /// <summary>
        /// results must follow the order from GetUploadParams. With N =
        /// TriggerParams.NumOfProperties and advanced recording, the triggers take entries 0 to
        /// 3N-1, the position is at 3N, the mode at 3N+1 and the links at 3N+2 and 3N+3, and 3N+4
        /// is returned. Without advanced recording, the position is at N and N+1 is returned. The
        /// return value lets the caller go on reading later results. NumOfTriggers is not changed
        /// here.
        /// </summary>
        public int InitializeFromUpload(List<SyvaZoEventArgs> results, int recSysID)
        {
            TriggersParams.Clear();

            for (int i = 1; i <= ActualNumOfTriggers; i++)
            {
                // Each trigger gets the list from the start of its own block onward, not just its
                // N entries.
                List<SyvaZoEventArgs> trgParams = results.Skip(TriggerParams.NumOfProperties * (i - 1)).ToList();
                TriggersParams.Add(new TriggerParams(trgParams, recSysID, i));
            }

            int nextIndex = TriggerParams.NumOfProperties * ActualNumOfTriggers;

            int.TryParse(results[nextIndex++].MsgReceived, out int pos);
            TriggersPosition = pos;

            if (!RecParamsResolver.NoAdvancedRec)
            {
                int.TryParse(results[nextIndex++].MsgReceived, out int mode);
                // Math.Max turns 0 or a failed parse into LogicalMode.
                TriggersMode = Math.Max(LogicalMode, mode);

                int.TryParse(results[nextIndex++].MsgReceived, out int logic);
                TriggersLogicalConnection[0] = logic;

                int.TryParse(results[nextIndex++].MsgReceived, out int logic2);
                TriggersLogicalConnection[1] = logic2;
            }

            return nextIndex;
        }

        /// <summary>
        /// Without advanced recording, the device exposes only one trigger, so only one is
        /// uploaded.
        /// </summary>
        public static int ActualNumOfTriggers => (RecParamsResolver.NoAdvancedRec) ? 1 : MaxNumOfTriggers;

        public static List<string> GetUploadParams(string axis, RecParamsResolver resolver)
        {
            List<string> paramsList = new List<string>();
            for (int i = 1; i <= ActualNumOfTriggers; i++)
            {
                paramsList.AddRange(TriggerParams.GetUploadParams(axis, i, resolver.RecSysID));
            }
            paramsList.Add(axis + resolver.RecTrigPos);
            if (!RecParamsResolver.NoAdvancedRec)
            {
                // Each recording system owns two consecutive 1-based logic entries: system 1 uses
                // [1] and [2], system 2 uses [3] and [4].
                int recTrigsLogicIndex = (resolver.RecSysID - 1) * 2;
                paramsList.Add($"{axis}{"RecTrigsMode"}[{resolver.RecSysID}]");
                paramsList.Add($"{axis}{"RecTrigsLogic"}[{recTrigsLogicIndex + 1}]");
                paramsList.Add($"{axis}{"RecTrigsLogic"}[{recTrigsLogicIndex + 2}]");
            }

            return paramsList;
        }

        /// <summary>
        /// Examples: (3, LogicalMode, AND, OR) gives "(T1 AND T2) OR T3", (2, LogicalMode, OR, any)
        /// gives "T1 OR T2", any non-logical mode with 3 gives "T1 → T2 → T3", and 1 gives "T1".
        /// Any logic value other than LogicalConnectionAnd prints OR.
        /// </summary>
        public static string CreateTriggersShortDescription(int numOfTriggers, int mode, int t1t2Logic, int t2t3Logic)
        {
            StringBuilder description = new StringBuilder();
            // The bracket opens only when a third trigger follows, and it closes before T3.
            if (numOfTriggers > 2 && mode == LogicalMode)
            {
                description.Append("(");
            }

            description.Append("T1");
            if (numOfTriggers == 1)
            {
                return description.ToString();
            }

            if (mode == LogicalMode)
            {
                description.Append((t1t2Logic == LogicalConnectionAnd) ? " AND " : " OR ").Append("T2");
            }
            else
            {
                description.Append(" → T2");
            }

            if (numOfTriggers > 2)
            {
                if (mode == LogicalMode)
                {
                    description.Append(")").Append((t2t3Logic == LogicalConnectionAnd) ? " AND " : " OR ").Append("T3");
                }
                else
                {
                    description.Append(" → T3");
                }
            }
            return description.ToString();
        }
    }


    public class TriggerParamsValues
    {
        public int RecTrigTyp { get; set; }

        public string RecTrigSrc { get; set; } = "";

        /// <summary>
        /// Converts the source parameter name to its CAN code for sending. An empty source, "0", or
        /// any exception from the lookup gives 0.
        /// </summary>
        public int RecTrigSrcCCC
        {
            get
            {
                if (string.IsNullOrEmpty(RecTrigSrc) || RecTrigSrc == "0")
                {
                    return 0;
                }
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

        public double RecTrigVal { get; set; }

        public double RecTrigValMax { get; set; }

        public long RecTrigMask { get; set; }

        public string RecTrigValStr => NumberFormatter.ValToString(RecTrigVal, true);

        public string RecTrigValMaxStr => NumberFormatter.ValToString(RecTrigValMax, true);

        public TriggerParamsValues(int typ, string src, double val, long mask = -1, double valMax = 0)
        {
            RecTrigTyp = typ;
            RecTrigSrc = src;
            RecTrigVal = val;
            RecTrigMask = mask;
            RecTrigValMax = valMax;
        }

        /// <summary>
        /// The source is axis plus parameter. A fractional value is rounded only when the parameter
        /// is known and not floating point, so 2.6 becomes 3 for an integer parameter. An unknown
        /// mnemonic gives null, which is not false, so the value is kept.
        /// </summary>
        public TriggerParamsValues(int typ, string axis, string parameter, double val) 
            : this(typ, axis + parameter, val) 
        {
            if (Math.Floor(val) != val)
            {
                if (CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(parameter)?.IsFloatingPoint == false)
                {
                    RecTrigVal = Math.Round(val);
                }
            }
        }

        /// <summary>
        /// Turns a CAN code back into a parameter name, the reverse of RecTrigSrcCCC.
        /// </summary>
        public TriggerParamsValues(int typ, int src, double val, long mask = -1, double valMax = 0)
            : this(typ, CanDescriptionBuilder.GetParameterFromCanDescription(src, CommAPIWrapper.MessagesContainer), val, mask, valMax)
        { }

        public TriggerParamsValues(int typ, string src) : this(typ, src, 0, -1, 0) { }

        internal TriggerParamsValues() { }

        /// <summary>
        /// Compares the doubles with exact equality, so values that differ by rounding count as
        /// different.
        /// </summary>
        internal bool IsEqual(TriggerParamsValues other)
        {
            return RecTrigTyp == other.RecTrigTyp
                && RecTrigSrc == other.RecTrigSrc
                && RecTrigVal == other.RecTrigVal
                && RecTrigValMax == other.RecTrigValMax
                && RecTrigMask == other.RecTrigMask;
        }
        /// <summary>
        /// Adds "=value" to the existing command strings in a fixed order: type, source code,
        /// value, mask, then the upper value. cmds needs at least four entries, or five when
        /// RecTrigValMaxSupported is true.
        /// </summary>
        internal void AppendValues(List<string> cmds)
        {
            bool showAsDouble = RecParamsResolver.RecTrigValMaxSupported;
            int index = 0;
            cmds[index++] += $"={RecTrigTyp}";
            cmds[index++] += $"={RecTrigSrcCCC}";
            // When the upper value is not supported, the value is sent as an integer by
            // truncation, so 2.7 becomes 2 and -2.7 becomes -2.
            cmds[index++] += $"={(showAsDouble ? RecTrigVal : (int)RecTrigVal)}";
            cmds[index++] += $"={RecTrigMask}";
            if (RecParamsResolver.RecTrigValMaxSupported)
            {
                cmds[index++] += $"={(showAsDouble ? RecTrigValMax : (int)RecTrigValMax)}";
            }
        }
    }
}
