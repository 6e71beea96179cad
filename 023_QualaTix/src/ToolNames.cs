/*
 * Defines the display name of every tool as a string constant, grouped by menu category, and
 * builds a case-insensitive lookup from each tool name to its category name. In each region the
 * first constant is the category heading and the rest are its tools. ParentCategories is built
 * once, when the class is first used, by passing each (category, tools) pair to Children, which
 * flattens them into one dictionary. Only names listed as tools become keys, so a category heading
 * such as "Configuration" has no entry of its own.
 */
using System;
using System.Collections.Generic;

namespace QualaTix
{
    public static class ToolNames
    {
        #region Config Tools
        /// <summary>
        /// Category heading for the thirteen tools in this region; ParentCategories maps each of
        /// them back to this value.
        /// </summary>
        public const string Config = "Configuration";
        public const string ConfigWizard = "Wizard";
        public const string ConfigCi = "Central-i Connections Management";
        public const string ConfigConfig = "Basic Configuration";
        public const string ConfigMotor = "Motor";
        public const string ConfigFeedbacks = "Feedbacks";
        public const string ConfigMove = "Motion Configuration";
        public const string ConfigProtPosVel = "Protections: Position and Velocity";
        public const string ConfigProtPwrCrnt = "Protections: Power and Current";
        /// <summary>
        /// "Discrete I/Os Configuration" is a separate key from IODiscrete ("Discrete I/Os"), so
        /// the two names resolve to different categories.
        /// </summary>
        public const string ConfigDIO = "Discrete I/Os Configuration";
        public const string ConfigAIO = "Analog I/Os Configuration";
        public const string ConfigVENC = "Virtual Encoder";
        public const string ConfigComm = "Communication";
        public const string ConfigMore = "Additional configurations";
        #endregion
        #region Tune Tools
        /// <summary>
        /// Heading for the tuning tools below, all listed under it in ParentCategories.
        /// </summary>
        public const string Tune = "Tuning";
        public const string TuneCurr = "Current Control";
        public const string TunePhas = "Auto-Phasing";
        public const string TunePIV = "PIV";
        public const string TuneIden = "Frequency response";
        public const string TuneDesign = "Frequency design";
        public const string TuneUPM = "Melletra Ultra Precision Mode";
        public const string TuneGantry = "Gantry";
        public const string TuneShape = "Trajectory Shaping";
        public const string TuneInertia = "Automatic Gain";
        public const string TuneForce = "Force Control";
        public const string TuneSpring = "Spring Compensation";
        public const string TuneStall = "Stepper Open Loop Stall Detection";
        public const string TuneAnomaly = "Anomaly Detection";
        #endregion
        #region Motion Tools
        /// <summary>
        /// Heading for the thirteen motion tools; MotionEcam ("ECAM") is a different key from
        /// ToolsEcam ("ECAM Editor").
        /// </summary>
        public const string Motion = "Motions";
        public const string MotionECAT = "EtherCAT Monitoring";
        public const string MotionMulti = "Multiple Motion";
        public const string MotionPTP = "Point to Point";
        public const string MotionJog = "Jogging";
        public const string MotionGear = "Gearing";
        public const string MotionEcam = "ECAM";
        public const string MotionFpos = "FIFO Position Tracking";
        public const string MotionJoy = "Joystick";
        public const string MotionPD = "Pulse/Direction";
        public const string MotionVector = "Vector Motion";
        public const string MotionFifo = "FIFO";
        public const string MotionCnc = "CNC";
        public const string MotionBuff = "Spline Buffer";
        #endregion
        #region IO Tools
        /// <summary>
        /// Category with only two tools, IODiscrete and IOAnalog.
        /// </summary>
        public const string IO = "I/Os";
        public const string IODiscrete = "Discrete I/Os";
        public const string IOAnalog = "Analog I/Os";
        #endregion
        #region Feedback Tools
        public const string Fdbk = "Feedback Functions";
        public const string FdbkLock = "Feedback Lock";
        public const string FdbkEvent = "Feedback Event";
        /// <summary>
        /// Listed under Fdbk like the other two tools in this region.
        /// </summary>
        public const string Fdbk1t = "1/T";
        #endregion
        #region Fdbk Error Function
        /// <summary>
        /// This constant has its own region, but ParentCategories lists it with the Fdbk tools, so
        /// looking up "Feedback Error Mapping" gives "Feedback Functions".
        /// </summary>
        public const string FdbkError = "Feedback Error Mapping";
        #endregion
        #region Program Tools
        /// <summary>
        /// Category whose only listed tool is ProgramIdePlus.
        /// </summary>
        public const string Program = "User Program";
        public const string ProgramIdePlus = "IDE+";
        #endregion
        #region Tools Tools
        public const string Tools = "Tools";
        public const string ToolsHoming = "Homing";
        public const string ToolsUser = "User Panels";
        public const string ToolsMachine = "Machine";
        /// <summary>
        /// Maps to "Tools", while MotionEcam maps to "Motions", because the two strings differ.
        /// </summary>
        public const string ToolsEcam = "ECAM Editor";
        public const string ToolsTest = "Tests Sequencer";
        public const string ToolsHealth = "Health";
        #endregion
        #region Manage Tools
        public const string Manage = "Manage";
        public const string ManageConn = "Connections";
        public const string ManageParams = "Parameters";
        public const string ManageShort = "Shortcuts";
        public const string ManagePref = "Preferences";
        public const string ManageFW = "Download Firmware";
        public const string ManageFPGA = "Download FPGA";
        #endregion
        #region Help Tools
        /// <summary>
        /// Heading for the four help tools; "Help" itself is not a key in ParentCategories.
        /// </summary>
        public const string Help = "Help";
        public const string HelpDoc = "Documentation";
        public const string HelpHow = "How to?";
        public const string HelpNews = "News And Updates";
        public const string HelpInfo = "Info";
        #endregion

        #region Other
        /// <summary>
        /// Used both as a category heading and as the parent of RenleBexConfig; the heading itself
        /// has no entry.
        /// </summary>
        public const string RenleBex = "RenleBex";
        public const string RenleBexConfig = "BRALAZA Panel Config";
        #endregion

        /// <summary>
        /// Each tool's menu category, as grouped above, e.g. "Motor" gives "Configuration".
        /// </summary>
        public static readonly Dictionary<string, string> ParentCategories = Children(
            (Config, new[] { ConfigWizard, ConfigCi, ConfigConfig, ConfigMotor, ConfigFeedbacks, ConfigMove, ConfigProtPosVel,
                ConfigProtPwrCrnt, ConfigDIO, ConfigAIO, ConfigVENC, ConfigComm, ConfigMore }),
            (Tune, new[] { TuneCurr, TunePhas, TunePIV, TuneIden, TuneDesign, TuneUPM, TuneGantry, TuneShape, TuneInertia,
                TuneForce, TuneSpring, TuneStall, TuneAnomaly }),
            (Motion, new[] { MotionECAT, MotionMulti, MotionPTP, MotionJog, MotionGear, MotionEcam, MotionFpos, MotionJoy,
                MotionPD, MotionVector, MotionFifo, MotionCnc, MotionBuff }),
            (IO, new[] { IODiscrete, IOAnalog }),
            (Fdbk, new[] { FdbkLock, FdbkEvent, Fdbk1t, FdbkError }),
            (Program, new[] { ProgramIdePlus }),
            (Tools, new[] { ToolsHoming, ToolsUser, ToolsMachine, ToolsEcam, ToolsTest, ToolsHealth }),
            (Manage, new[] { ManageConn, ManageParams, ManageShort, ManagePref, ManageFW, ManageFPGA }),
            (Help, new[] { HelpDoc, HelpHow, HelpNews, HelpInfo }),
            (RenleBex, new[] { RenleBexConfig }));

        /// <summary>
        /// Flattens (parent, children) pairs into a child-to-parent map, for example (Tune,
        /// [TunePIV, …]) gives "PIV" → "Tuning". Passing no pairs returns an empty dictionary.
        /// </summary>
        private static Dictionary<string, string> Children(params (string parent, string[] children)[] categories)
        {
            // OrdinalIgnoreCase lets a lookup for "motor" or "MOTOR" find "Configuration". It also
            // means two tool names that differ only in case would share one key.
            var dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Pairs are processed in argument order, which decides the result when a name is
            // listed twice.
            foreach (var (parent, children) in categories)
            {
                // Uses indexer assignment rather than Add, so a name listed under two categories
                // does not throw; the later pair overwrites the earlier one.
                foreach (var child in children)
                    dict[child] = parent;
            }
            return dict;
        }
    }
}
