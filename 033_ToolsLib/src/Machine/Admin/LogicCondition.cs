/*
 * Represents one masked comparison rule: a named parameter's value is ANDed with Mask and compared
 * to TargetValue using one of four operators. IsValid checks the three text inputs from an editor
 * before a condition is built. GetEnumByInt and LogicCboxIndex translate between an operator and a
 * combo box position. WriteToXml and ReadFromXml store the four fields as child nodes of a
 * Condition section. IsConditionMet evaluates the rule, and its string overload parses a raw text
 * reading first.
 */
using SyvaZo.Services;
using System;
using System.Collections.Generic;
using System.Xml;

namespace ToolsLib.Machine.Admin
{
    public class LogicCondition
    {
        #region STATICS
        /// <summary>
        /// Returns an empty string when all three inputs are non-empty, otherwise the message for
        /// the first empty one in the order parameter, mask, target, so an empty result means
        /// valid.
        /// </summary>
        static public string IsValid(string parameter, string mask, string target)
        {
            if (string.IsNullOrEmpty(parameter))
                return "Invalid condition parameter";

            if (string.IsNullOrEmpty(mask))
                return "Invalid condition mask";

            if (string.IsNullOrEmpty(target))
                return "Invalid condition target value";

            return string.Empty;
        }
        #endregion //STATICS

        #region STATUS_REPORT_FILE
        public const string ConditionStr    = "Condition";
        const string _ParameterStr          = "Parameter";
        const string _MaskStr               = "Mask";
        const string _LogicStr              = "Logic";
        const string _TargetStr             = "TargetValue";

        public string Parameter
        {
            get; 
            set;
        }
        /// <summary>
        /// Defaults to all 32 bits set, so a condition whose mask is never assigned compares the
        /// value unchanged in IsConditionMet.
        /// </summary>
        public uint Mask 
        {
            get; 
            set;
        } = 0xFFFFFFFF;

        public Logic CondLogic
        {
            get; 
            set;
        }
        public int TargetValue
        {
            get; 
            set;
        }

        public string Description
        {
            get
            {
                // Example: Parameter "X", Mask 0xFF, NotEquals and TargetValue 3 give "(X &
                // 0x000000FF) != 3".
                return string.Format("({0} & 0x{1:X8}) {2} {3}", Parameter, Mask, LogicStr, TargetValue);
            }
        }

        /// <summary>
        /// LargerThan and any value outside the four declared members both fall to the default
        /// "&gt;".
        /// </summary>
        string LogicStr
        {
            get
            {
                switch (CondLogic)
                {
                    case Logic.Equals:          return "==";
                    case Logic.NotEquals:       return "!=";
                    case Logic.SmallerThan:     return "<";
                    default:                    return ">";
                }
            }
        }
        /// <summary>
        /// Uses the same positions as GetEnumByInt, so converting an index 0 to 3 to the enum and
        /// back returns the same index; SmallerThan and anything undeclared land on 3.
        /// </summary>
        public  int LogicCboxIndex
        {
            get
            {
                switch (CondLogic)
                {
                    case Logic.Equals:          return 0;
                    case Logic.NotEquals:       return 1;
                    case Logic.LargerThan:      return 2;
                }
                return 3;
            }
        }

        public enum Logic
        {
            Equals,
            NotEquals,
            LargerThan,
            SmallerThan,
        }

        /// <summary>
        /// Parses the text as an unsigned 32-bit number; a negative, non-numeric, empty or null
        /// string fails the parse and yields false instead of throwing.
        /// </summary>
        public bool IsConditionMet(string msg)
        {
            uint val;
            return uint.TryParse(msg, out val) && IsConditionMet(val);
        }

        /// <summary>
        /// The masked value is uint and TargetValue is int, so C# promotes both to long before
        /// comparing; a negative target therefore never equals a masked value, and every masked
        /// value is larger than it. Example: val 0x1234 with Mask 0xFF gives 0x34 = 52, and
        /// LargerThan 50 is true.
        /// </summary>
        public bool IsConditionMet(uint val)
        {
            val &= this.Mask;
            switch (CondLogic)
            {
                case Logic.Equals:      return val == TargetValue;
                case Logic.NotEquals:   return val != TargetValue;
                case Logic.SmallerThan: return val <  TargetValue;
                case Logic.LargerThan:  return val >  TargetValue;
            }
            // Reached only for an enum value outside the four declared members.
            return false;
        }

        /// <summary>
        /// Any index other than 0, 1 or 2, including -1 for a combo with no selection, maps to
        /// SmallerThan.
        /// </summary>
        public static Logic GetEnumByInt(int idx)
        {
            switch (idx)
            {
                case 2:     return Logic.LargerThan;
                case 1:     return Logic.NotEquals;
                case 0:     return Logic.Equals; 
                default:    return Logic.SmallerThan;
            }
        }
        #region SAVE/LOAD

        public void WriteToXml(GeneralServices.XmlTextWriterExt writer)
        {
            // Mask and TargetValue are written as decimal text and CondLogic by enum name, which
            // are the forms ReadFromXml parses back.
            writer.StartSection(ConditionStr, 3);
            writer.WriteNode(_ParameterStr, this.Parameter, 4, false);
            writer.WriteNode(_MaskStr, this.Mask.ToString(), 4, false);
            writer.WriteNode(_LogicStr, this.CondLogic.ToString(), 4, false);
            writer.WriteNode(_TargetStr, this.TargetValue.ToString(), 4, false);
            writer.EndSection(3);
        }


        /// <summary>
        /// Expects xmlNode to be a Condition element with all four named children. A missing child
        /// throws KeyNotFoundException, and text that does not parse throws from uint.Parse,
        /// int.Parse or Enum.Parse.
        /// </summary>
        public static LogicCondition ReadFromXml(XmlNode xmlNode, XmlHandler reader)
        {
            Dictionary<string, string> nameToInnerText = GeneralServices.XmlTextWriterExt.GetAllNamesToInnerTextDict(xmlNode.ChildNodes);

            LogicCondition condition = new LogicCondition()
            {
                Parameter = nameToInnerText[_ParameterStr],
                Mask = uint.Parse(nameToInnerText[_MaskStr]),
                CondLogic = (Logic)Enum.Parse(typeof(Logic), nameToInnerText[_LogicStr]),
                TargetValue = int.Parse(nameToInnerText[_TargetStr])
            };

            return condition;
        }
        #endregion //SAVE/LOAD
        #endregion //STATUS_REPORT_FILE
    }
}
