/*
 * Holds one trigger's values, builds the controller commands that read or set them, and parses the
 * controller's replies. It also saves or loads the trigger as a Trigger_<ID> XML section.
 * GetUploadParams defines the command names and their order, the reply constructor parses results
 * in that same order, and the download helpers start from the same names. Whether names carry an
 * index, and whether RecTrigValMax is included, both come from RecParamsResolver, so these methods
 * must all see the same controller state.
 */
using System;
using System.Collections.Generic;
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;

namespace Charter.DataRec
{
    public class TriggerParams
    {
        public const int MaxTrigValOffset = 100;
        public const string TrgrS = "Trigger_";
        public const string TrgrSrcS = "TrgrSrc";
        public const string TrgrMaskS = "TrgrMask";
        public const string TrgrTypeS = "TrgrType";
        public const string TrgrValueS = "TrgrValue";
        public const string TrgrValueMaxS = "TrgrValueMax";
        public const string IsActiveAxisS = "IsActiveAxis";


        /// <summary>
        /// This matches the number of names GetUploadParams returns and the number of replies the
        /// results constructor reads.
        /// </summary>
        public static int NumOfProperties => RecParamsResolver.RecTrigValMaxSupported ? 5 : 4;

        public int TriggerID { get; }
        public int RecSysID { get; }
        public bool IsActiveAxis { get; set; }
        public TriggerParamsValues TrigValsContainer { get; set; } = new TriggerParamsValues();

        public TriggerParams(int recSysID = 1, int triggerID = 1)
        {
            this.RecSysID = recSysID;
            this.TriggerID = triggerID;
        }


        /// <summary>
        /// results must be the replies to GetUploadParams, in order: type, source, value, mask,
        /// then the maximum only when it is supported. Values are read with Parse, so a non-numeric
        /// or missing reply throws. Without RecTrigValMax support the maximum is 0.
        /// </summary>
        public TriggerParams(List<SyvaZoEventArgs> results, int recSysID, int trigID)
        {
            int at = 0;
            int recTrigTyp = int.Parse(results[at++].MsgReceived);
            int recTrigSrc = int.Parse(results[at++].MsgReceived);
            double recTrigVal = double.Parse(results[at++].MsgReceived);
            long recTrigMask = long.Parse(results[at++].MsgReceived);
            double recTrigValMax = RecParamsResolver.RecTrigValMaxSupported ? double.Parse(results[at++].MsgReceived) : 0;

            TrigValsContainer = new TriggerParamsValues(recTrigTyp, recTrigSrc, recTrigVal, recTrigMask, recTrigValMax);

            this.TriggerID = trigID;
            this.RecSysID = recSysID;
        }

        public TriggerParams(TriggerParamsValues trigValsContainer, int trigID = 1, int recSysID = 1)
        {
            this.TrigValsContainer = trigValsContainer;
            this.TriggerID = trigID;
            this.RecSysID = recSysID;
        }

        /// <summary>
        /// Starts from the upload names for this trigger and hands that list to AppendValues on the
        /// values container built from tpv.
        /// </summary>
        public static List<string> GetDownloadCommandsNoRecTrigPos(string axis, TriggerParamsValues tpv, int trigID = 1, int recSysID = 1)
        {
            TriggerParams trig = new TriggerParams(tpv, trigID, recSysID);
            List<string> retChars = GetUploadParams(axis, trigID, recSysID);
            trig.TrigValsContainer.AppendValues(retChars);
            return retChars;
        }

        /// <summary>
        /// This always uses trigger 1. The position command is indexed by the recording system ID,
        /// not by the combined index. For example, with advanced recording and recSysID 2 it adds
        /// axis + "RecTrigPos[2]=" + trigPos.
        /// </summary>
        public static List<string> GetSingleTrigDownloadCommands(string axis, TriggerParamsValues trigValsContainer, int trigPos, int recSysID = 1)
        {
            List<string> retValues = GetDownloadCommandsNoRecTrigPos(axis, trigValsContainer, 1, recSysID);

            string secondSysIDStr = RecParamsResolver.NoAdvancedRec ? "" : $"[{recSysID}]";
            retValues.Add($"{axis}RecTrigPos{secondSysIDStr}={trigPos}");
            return retValues;

        }

        /// <summary>
        /// Each recording system owns three consecutive indices. recSysID 1 with trigger 1 gives
        /// [1], and recSysID 2 with trigger 3 gives (2-1)*3+3 = [6]. On V1 or V2 headers the names
        /// carry no index.
        /// </summary>
        public static List<string> GetUploadParams(string axis, int triggerID, int recSysID)
        {
            string param = "";
            if (!RecParamsResolver.NoAdvancedRec)
            {
                int index = ((recSysID - 1) * 3) + triggerID;
                param = $"[{index}]";
            }

            List<string> retVal = new List<string>()
            {
                $"{axis}RecTrigTyp{param}",
                $"{axis}RecTrigSrc{param}",
                $"{axis}RecTrigVal{param}",
                $"{axis}RecTrigMask{param}",
            };

            if (RecParamsResolver.RecTrigValMaxSupported)
            {
                retVal.Add($"{axis}RecTrigValMax{param}");
            }

            return retVal;
        }

        /// <summary>
        /// TrgrValueMax is written even when the controller lacks RecTrigValMax, and ReadFromXml
        /// reads it back either way.
        /// </summary>
        internal void WriteToXml(XmlTextWriterExt writer, int nTabs)
        {
            writer.StartSection(TrgrS + this.TriggerID.ToString(), nTabs);
            writer.WriteNode(TrgrTypeS, this.TrigValsContainer.RecTrigTyp.ToString(), nTabs + 1, false);
            writer.WriteNode(TrgrSrcS, this.TrigValsContainer.RecTrigSrc.ToString(), nTabs + 1, false);
            writer.WriteNode(TrgrMaskS, this.TrigValsContainer.RecTrigMask.ToString(), nTabs + 1, false);
            writer.WriteNode(TrgrValueS, this.TrigValsContainer.RecTrigValStr, nTabs + 1, false);
            writer.WriteNode(TrgrValueMaxS, this.TrigValsContainer.RecTrigValMaxStr, nTabs + 1, false);
            writer.WriteNode(IsActiveAxisS, this.IsActiveAxis.ToString(), nTabs + 1, false);

            writer.EndSection(nTabs);
        }

        /// <summary>
        /// Reads the children of one Trigger_ section. Unknown names are skipped, and a value that
        /// fails to parse leaves 0 or false in place.
        /// </summary>
        internal void ReadFromXml(System.Xml.XmlNodeList xmlNodeList)
        {
            string axis = "";
            string mnemonic = "";
            string index = "";
            string trgrSrc = "";
            bool isActiveAxisDefined = false;

            foreach (System.Xml.XmlNode node in xmlNodeList)
            {
                if (node.Name == TrgrSrcS)
                {
                    trgrSrc = node.InnerText;
                    continue;
                }
                else if (node.Name == "TrgrSource_Axis")
                {
                    axis = node.InnerText;
                    continue;
                }
                else if (node.Name == "TrgrSource_Mnemonic")
                {
                    mnemonic = node.InnerText;
                    continue;
                }
                else if (node.Name == "TrgrSource_Index")
                {
                    index = node.InnerText;
                    continue;
                }
                else if (node.Name == TrgrTypeS)
                {
                    int.TryParse(node.InnerText, out int val);
                    this.TrigValsContainer.RecTrigTyp = val;
                    continue;
                }
                else if (node.Name == TrgrMaskS)
                {
                    long.TryParse(node.InnerText, out long val);
                    this.TrigValsContainer.RecTrigMask = val;
                    continue;
                }
                else if (node.Name == TrgrValueS)
                {
                    double.TryParse(node.InnerText, out double val);
                    this.TrigValsContainer.RecTrigVal = val;
                    continue;
                }
                else if (node.Name == TrgrValueMaxS)
                {
                    double.TryParse(node.InnerText, out double val);
                    this.TrigValsContainer.RecTrigValMax = val;
                    continue;
                }
                else if (node.Name == IsActiveAxisS)
                {
                    bool.TryParse(node.InnerText, out bool val);
                    this.IsActiveAxis = val;
                    isActiveAxisDefined = true;
                }
            }

            // Rebuilding example: axis "X", mnemonic "M" and index "2" give "XM[2]". An index that
            // is missing, unparsable or below 1 gives "XM". A missing axis or mnemonic falls back
            // to "APosRef".
            if (String.IsNullOrEmpty(trgrSrc))
            {
                if (String.IsNullOrEmpty(axis) || String.IsNullOrEmpty(mnemonic))
                {
                    trgrSrc = "APosRef";
                }
                else
                {
                    if (!int.TryParse(index, out int res) || (res < 1))
                    {
                        trgrSrc = axis + mnemonic;
                    }
                    else
                    {
                        trgrSrc = axis + mnemonic + "[" + index + "]";
                    }
                }
            }

            this.TrigValsContainer.RecTrigSrc = trgrSrc;

            // Every branch above leaves trgrSrc non-empty, so its first character always exists.
            // When the file has no IsActiveAxis element, a source starting with 'A' marks the axis
            // active; an explicit element always takes precedence.
            if (!isActiveAxisDefined && (trgrSrc[0] == 'A'))
            {
                this.IsActiveAxis = true;
            }
        }
    }
}
