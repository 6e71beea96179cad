/*
 * JerkSetupModel carries the jerk mode and the acceleration and deceleration jerk limits, both
 * limits defaulting to 1000000000. It can be rebuilt from a string dictionary, compared, written
 * as XML nodes, or turned into controller assignments. JerkSetup is the control that shows a model
 * and reads one back. Mnemonic names come from static helpers that switch on a vector flag, and
 * NeedFactor decides whether limits are divided by JerkFactor before sending.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MotionLib.Jerk
{
    public class JerkSetupModel
    {
        public bool JerkMode { get; set; }
        public long JerkInAcc { get; set; } = 1000000000;
        public long JerkInDec { get; set; } = 1000000000;

        public JerkSetupModel() { }

        /// <summary>
        /// Without a JerkMode key, all three values keep their defaults. With it, JerkInAcc and
        /// JerkInDec must be present and parseable, or an exception is thrown. bool.Parse accepts
        /// the "True"/"False" text that WriteToXML writes.
        /// </summary>
        public JerkSetupModel(Dictionary<string,string> dict)
        {
            if (!dict.ContainsKey("JerkMode"))
                return;

            JerkMode   = bool.Parse(dict["JerkMode"]);
            JerkInAcc  = long.Parse(dict["JerkInAcc"]);
            JerkInDec  = long.Parse(dict["JerkInDec"]);

        }

        public bool IsEqual(JerkSetupModel other)
        {
            return JerkMode == other.JerkMode &&
                   JerkInAcc == other.JerkInAcc && 
                   JerkInDec == other.JerkInDec;
        }

        /// <summary>
        /// Always writes the single-axis names, which are the keys the dictionary constructor reads
        /// back.
        /// </summary>
        public void WriteToXML(XmlTextWriterExt writer, int nTabs)
        {
            writer.WriteNode(JerkSetup.JerkMode(false), JerkMode.ToString(), nTabs, false);
            writer.WriteNode(JerkSetup.JerkInAcc(false), JerkInAcc.ToString(), nTabs, false);
            writer.WriteNode(JerkSetup.JerkInDec(false), JerkInDec.ToString(), nTabs, false);
        }


        /// <summary>
        /// Get all of the commands need to be executed,
        /// scaling the the values back again according to the scale before (if needed)
        /// </summary>
        public List<string> GetApplyCommands(char axis)
        {
            // Only the single-axis names are used here, so the vector flag is always false.
            var needFactor = JerkSetup.NeedFactor(false);

            // For axis 'X' with the mode on and JerkInAcc 1000000000 on an integer controller,
            // this gives "XJerkMode=1" and "XJerkInAcc=1000000". Without the factor the value is
            // sent unchanged.
            return new List<string>
                   {
                       $"{axis}{JerkSetup.JerkMode(false)}={(JerkMode? (long)1: 0)}",
                       $"{axis}{JerkSetup.JerkInAcc(false)}={(needFactor ? (int)Math.Round((double)JerkInAcc / JerkSetup.JerkFactor) : JerkInAcc)}",
                       $"{axis}{JerkSetup.JerkInDec(false)}={(needFactor ? (int)Math.Round((double)JerkInDec / JerkSetup.JerkFactor) : JerkInDec)}",
                   };
        }
    }


    public partial class JerkSetup : StyledUserControl
    {
        #region Const & Ctor
        // const
        internal const double  JerkFactor = 1000;

        public static bool JerkSupported
        {
            get { return CommAPIWrapper.MessagesContainer.Contains(JerkMode(false)); }
        }
        internal static string JerkMode(bool isVec)
        {
            return isVec ? "VecJerkMode" : "JerkMode";
        }
        internal static string JerkInAcc(bool isVec)
        {
            return isVec ? "VecJerkInAcc" : "JerkInAcc";
        }
        internal static string JerkInDec(bool isVec)
        {
            return isVec ? "VecJerkInDec" : "JerkInDec";
        }

        /// <summary>
        /// Using factor only in the single axis case.
        /// Vector will be needed when implemented
        /// </summary>
        internal static bool NeedFactor(bool isVec)
        {
            // Vector never scales. A missing mnemonic also yields false through the null check.
            return !isVec && (CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(JerkInAcc(false))?.IsInt == true);
        }

        // ctor

        public JerkSetup()
        {
            InitializeComponent();
        }
        #endregion

        #region Interface

        /// <summary>
        /// The assigned value is ignored; any assignment turns off the modified mark on both limit
        /// boxes.
        /// </summary>
        public bool DontSetModFG
        {
            set
            {
                SFTB_JerkInAcc.IsSetModifiedFG = false;
                SFTB_JerkInDec.IsSetModifiedFG = false;
            }
        }

        public void SetTooltips(bool isVector)
        {
            var accTT = JerkInAcc(isVector);
            var accMsg = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(accTT);

            // Both tooltips show the parameter type of the acceleration mnemonic.
            var accStr = Local.Format(Local.JerkHandler_Tooltip_Acc, accTT, accMsg.ParamTypeStr);
            var decStr = Local.Format(Local.JerkHandler_Tooltip_Dec, JerkInDec(isVector), accMsg.ParamTypeStr);

            // When scaling applies, both tooltips add a line naming the factor.
            if (NeedFactor(isVector))
            {
                var factorStr = Local.Format(Local.JerkHandler_Tooltip_ScaleFactor, NumbersHelper.ToHumanDisplay(JerkFactor));
                accStr += '\n' + factorStr;
                decStr += '\n' + factorStr;
            }

            SFTB_JerkInAcc.ToolTip = accStr;
            SFTB_JerkInDec.ToolTip = decStr;
        }

        /// <summary>
        /// For setting the fields from snapshot
        /// </summary>
        public void SetSetup(JerkSetupModel model)
        {
            // A null model shows the defaults: mode off and both limits 1000000000.
            if (model == null)
            {
                model = new JerkSetupModel();
            }

            CHECKB_JerkMode.IsChecked = model.JerkMode;
            SFTB_JerkInAcc.SetDoubleValue(model.JerkInAcc);
            SFTB_JerkInDec.SetDoubleValue(model.JerkInDec);
        }

        /// <summary>
        /// The model could be written to a file or to db and be later restored
        /// </summary>
        public JerkSetupModel GetSetup()
        {
            // An indeterminate checkbox reads as false.
            return new JerkSetupModel()
                   {
                       JerkMode  = CHECKB_JerkMode.IsChecked == true,
                       JerkInAcc = SFTB_JerkInAcc.LongValue,
                       JerkInDec = SFTB_JerkInDec.LongValue
                   };
        }


        #endregion
    }
}
