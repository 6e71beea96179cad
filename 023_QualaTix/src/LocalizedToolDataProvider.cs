/*
 * Maps between two display languages and their locales, stores the chosen locale in a per-user
 * registry value, and builds the table of localized menu tool data. SetLocaleFromReg reads the
 * stored locale and falls back to "en-US" when it is missing or unknown. It then sets the
 * MenuIcons culture and the icon folder and rebuilds the table. GetToolData only works after that
 * call, because the table stays null until then. SetAppLanguageToReg writes a new choice without
 * rebuilding the table, so the change takes effect at the next SetLocaleFromReg. Registry failures
 * are swallowed and end in the default locale.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;


namespace QualaTix
{
    public static class LocalizedToolDataProvider
    {
        /// <summary>
        /// Languages and _Locales are parallel lists: each index of one pairs with the same index
        /// of the other, and index 0 is the default in both.
        /// </summary>
        public static List<string> Languages { get; } = new List<string>() { "English", "Chinese" };

        private static readonly List<string> _Locales = new List<string>() { "en-US", "zh-CN" };
        /// <summary>
        /// These maps are built from list positions, so their initializers must stay below the two
        /// lists. Static fields initialize in text order and would otherwise see null lists.
        /// </summary>
        private static readonly Dictionary<string, string> _LocaleToLang = new Dictionary<string, string>() 
        { { _Locales[0], Languages[0] }, { _Locales[1], Languages[1] } };

        private static readonly Dictionary<string, string> _LangToLocale = new Dictionary<string, string>()
        { { Languages[0], _Locales[0] }, { Languages[1], _Locales[1] } };

        /// <summary>
        /// Null until SetLocaleFromReg runs InitIconsDB; each later call replaces it with a new
        /// table.
        /// </summary>
        private static Dictionary<string, LocalizedToolData> _ToolNameToIconData;

        public static string SetLocaleFromReg()
        {
            string locale = GetAppLocaleFromReg();
            if (!_Locales.Contains(locale))
            {
                locale = DefaultLocale;
            }
            MenuIcons.Culture = new CultureInfo(locale);

            // IconsFolder and the culture must be set before InitIconsDB, because every
            // LocalizedToolData built there reads IconsFolder and the table reads its strings from
            // MenuIcons. Example: a stored "zh-CN" sets IconsFolder to "Chinese/".
            LocalizedToolData.IconsFolder = _LocaleToLang[locale] + "/";
            InitIconsDB();

            // Returns the locale actually applied, not the raw registry value.
            return locale;
        }

        /// <summary>
        /// Looks a tool up by its exact English key, case-sensitive under the default dictionary
        /// comparer, and returns null for unknown names. Calling it before SetLocaleFromReg throws
        /// NullReferenceException.
        /// </summary>
        public static LocalizedToolData GetToolData(string name)
        {
            if (!_ToolNameToIconData.ContainsKey(name))
            {
                return null;
            }
            return _ToolNameToIconData[name];
        }

        /// <summary>
        /// Also used by LocalizedToolData as the fallback icon folder name when a localized icon is
        /// missing.
        /// </summary>
        public static string DefaultLang { get { return Languages[0]; } }
        private static string DefaultLocale { get { return _Locales[0]; } }

        /// <summary>
        /// The key sits under HKEY_CURRENT_USER, and its language value holds a locale string such
        /// as "zh-CN", not a language name.
        /// </summary>
        private const string _LangSubKey = "Software\\PCSuite";
        private const string _LangKey = "language";


        /// <summary>
        /// The dictionary lookup cannot miss, because GetAppLocaleFromReg returns only a locale in
        /// _Locales. For example, no stored value gives "en-US" and so "English".
        /// </summary>
        public static string GetAppLanguageFromReg()
        {
            string locale = GetAppLocaleFromReg();
            return _LocaleToLang[locale];
        }

        /// <summary>
        /// Takes a display language name such as "Chinese" and stores its locale, "zh-CN". The
        /// applied culture and icons change only at the next SetLocaleFromReg.
        /// </summary>
        public static void SetAppLanguageToReg(string language)
        {
            try
            {
                // CreateSubKey opens the key, or creates it when absent, and it runs before the
                // language lookup. An unknown language name therefore still leaves the key
                // created, then throws KeyNotFoundException, which the empty catch swallows, so no
                // value is written.
                using (RegistryKey key_cu = Registry.CurrentUser.CreateSubKey(_LangSubKey))
                {
                    key_cu.SetValue(_LangKey, _LangToLocale[language]);
                }
            }
            catch { }
        }

        private static void InitIconsDB()
        {
            // Keys are the fixed English tool names that GetToolData looks up. The collection
            // initializer calls Add, so a repeated key would throw ArgumentException and abort the
            // rebuild. Each entry's constructor also checks its icon against the embedded
            // resources, choosing the localized or the default folder.
            _ToolNameToIconData = new Dictionary<string, LocalizedToolData>
            {
                //Configuration
                { "Configuration", new LocalizedToolData(MenuIcons.M_Config, MenuIcons.M_ConfigTT, "m_config") },
                { "Wizard", new LocalizedToolData(MenuIcons.S_Config_Wizard, MenuIcons.S_Config_WizardTT, "wizard") },
                { "Central-i Connections Management", new LocalizedToolData(MenuIcons.S_Config_Ci, MenuIcons.S_Config_CiTT, "centrali") },
                { "Basic Configuration", new LocalizedToolData(MenuIcons.S_Config_Config, MenuIcons.S_Config_ConfigTT, "config") },
                { "Motor", new LocalizedToolData(MenuIcons.S_Config_Motor, MenuIcons.S_Config_MotorTT, "motor") },
                { "Feedbacks", new LocalizedToolData(MenuIcons.S_Config_Feedbacks, MenuIcons.S_Config_FeedbacksTT, "feedback") },          
                { "User Units", new LocalizedToolData(MenuIcons.S_Config_UserUnits, MenuIcons.S_Config_UserUnits, "uunits") },
                { "Motion Configuration", new LocalizedToolData(MenuIcons.S_Config_Move, MenuIcons.S_Config_MoveTT, "move") },
                { "Protections: Position and Velocity", new LocalizedToolData(MenuIcons.S_Config_ProtPosVel, MenuIcons.S_Config_ProtPosVelTT, "protPosVel") },
                { "Protections: Power and Current", new LocalizedToolData(MenuIcons.S_Config_ProtPwrCrnt, MenuIcons.S_Config_ProtPwrCrntTT, "protPwrCrnt") },
                { "Discrete I/Os Configuration", new LocalizedToolData(MenuIcons.S_Config_DIO, MenuIcons.S_Config_DIOTT, "configDIO") },
                { "Analog I/Os Configuration", new LocalizedToolData(MenuIcons.S_Config_AIO, MenuIcons.S_Config_AIOTT, "configAIO") },
                { "Virtual Encoder", new LocalizedToolData(MenuIcons.S_Config_VENC, MenuIcons.S_Config_VENCTT, "venc") },
                { "Communication", new LocalizedToolData(MenuIcons.S_Config_Comm, MenuIcons.S_Config_CommTT, "comm") },
                { "Additional configurations", new LocalizedToolData(MenuIcons.S_Config_More, MenuIcons.S_Config_MoreTT, "more") },
                
                //Tuning
                { "Tuning", new LocalizedToolData(MenuIcons.M_Tune, MenuIcons.M_TuneTT, "m_tune") },
                { "Current Control", new LocalizedToolData(MenuIcons.S_TuneCurr, MenuIcons.S_TuneCurrTT, "curr") },
                { "Auto-Phasing", new LocalizedToolData(MenuIcons.S_TunePhas, MenuIcons.S_TunePhasTT, "phas") },
                { "PIV", new LocalizedToolData(MenuIcons.S_TunePIV, MenuIcons.S_TunePIVTT, "piv") },
                { "Frequency response", new LocalizedToolData(MenuIcons.S_TuneIden, MenuIcons.S_TuneIdenTT, "iden") },
                { "Frequency design", new LocalizedToolData(MenuIcons.S_TuneDesign, MenuIcons.S_TuneDesignTT, "design") },
                { "Melletra Ultra Precision Mode", new LocalizedToolData(MenuIcons.S_TuneUPM, MenuIcons.S_TuneUPMTT, "upm") },
                { "Stepper Open Loop Stall Detection", new LocalizedToolData(MenuIcons.S_TuneStall, MenuIcons.S_TuneStallTT, "stall") },
                { "Gantry", new LocalizedToolData(MenuIcons.S_TuneGantry, MenuIcons.S_TuneGantryTT, "gantry") },
                { "Trajectory Shaping", new LocalizedToolData(MenuIcons.S_TuneShape, MenuIcons.S_TuneShapeTT, "shape") },
                { "Automatic Gain", new LocalizedToolData(MenuIcons.S_TuneInertia, MenuIcons.S_TuneInertiaTT, "inertia") },
                { "Force Control", new LocalizedToolData(MenuIcons.S_TuneForce, MenuIcons.S_TuneForceTT, "force") },
                { "Spring Compensation", new LocalizedToolData(MenuIcons.S_TuneSpring, MenuIcons.S_TuneSpringTT, "spring") },
                { "Anomaly Detection", new LocalizedToolData(MenuIcons.S_TuneAnomaly, MenuIcons.S_TuneAnomalyTT, "anomaly") },  
                { "Draw Control", new LocalizedToolData(MenuIcons.S_TuneDraw, MenuIcons.S_TuneDraw, "draw") },
                
                //Motions
                { "Motions", new LocalizedToolData(MenuIcons.M_Motion, MenuIcons.M_MotionTT, "m_motion") },
                { "EtherCAT Monitoring", new LocalizedToolData(MenuIcons.S_Motion_ECAT, MenuIcons.S_Motion_ECATTT, "ecat") },
                { "Multiple Motion", new LocalizedToolData(MenuIcons.S_MotionMulti, MenuIcons.S_MotionMultiTT, "multi") },
                { "Point to Point", new LocalizedToolData(MenuIcons.S_MotionPTP, MenuIcons.S_MotionPTPTT, "ptp") },
                { "Jogging", new LocalizedToolData(MenuIcons.S_MotionJog, MenuIcons.S_MotionJogTT, "jog") },
                { "Gearing", new LocalizedToolData(MenuIcons.S_MotionGear, MenuIcons.S_MotionGearTT, "gear") },
                { "ECAM", new LocalizedToolData(MenuIcons.S_MotionEcam, MenuIcons.S_MotionEcamTT, "ecam") },
                { "FIFO Position Tracking", new LocalizedToolData(MenuIcons.S_MotionFpos, MenuIcons.S_MotionFposTT, "fpos") },
                { "Joystick", new LocalizedToolData(MenuIcons.S_MotionJoy, MenuIcons.S_MotionJoyTT, "joystick") },
                { "Pulse/Direction", new LocalizedToolData(MenuIcons.S_MotionPD, MenuIcons.S_MotionPDTT, "pulseDir") },
                { "Vector Motion", new LocalizedToolData(MenuIcons.S_MotionVector, MenuIcons.S_MotionVectorTT, "vector") },
                { "FIFO", new LocalizedToolData(MenuIcons.S_MotionFifo, MenuIcons.S_MotionFifoTT, "fifo") },
                { "CNC", new LocalizedToolData(MenuIcons.S_MotionCnc, MenuIcons.S_MotionCncTT, "cnc") },
                { "Spline Buffer", new LocalizedToolData(MenuIcons.S_MotionBuff, MenuIcons.S_MotionBuffTT, "buff") },
                
                //I/Os
                { "I/Os", new LocalizedToolData(MenuIcons.M_IO, MenuIcons.M_IOTT, "m_io") },
                { "Discrete I/Os", new LocalizedToolData(MenuIcons.S_IODiscrete, MenuIcons.S_IODiscreteTT, "ioDIO") },
                { "Analog I/Os", new LocalizedToolData(MenuIcons.S_IOAnalog, MenuIcons.S_IOAnalogTT, "ioAIO") },
                
                //Feedback Functions
                { "Feedback Functions", new LocalizedToolData(MenuIcons.M_Fdbk, MenuIcons.M_FdbkTT, "m_feedback") },
                { "Feedback Lock", new LocalizedToolData(MenuIcons.S_FdbkLock, MenuIcons.S_FdbkLockTT, "lock") },
                { "Feedback Event", new LocalizedToolData(MenuIcons.S_FdbkEvent, MenuIcons.S_FdbkEventTT, "event") },
                { "1/T", new LocalizedToolData(MenuIcons.S_Fdbk1t, MenuIcons.S_Fdbk1tTT, "1t") },
                { "Feedback Error Mapping", new LocalizedToolData(MenuIcons.S_FdbkError, MenuIcons.S_FdbkErrorTT, "error") },
                
                //User Program
                { "User Program", new LocalizedToolData(MenuIcons.M_Program, MenuIcons.M_ProgramTT, "m_program") },
                { "IDE+", new LocalizedToolData(MenuIcons.S_ProgramIdePlus, MenuIcons.S_ProgramIdePlusTT, "idePlus") },
                
                //Tools
                { "Tools", new LocalizedToolData(MenuIcons.M_Tools, MenuIcons.M_ToolsTT, "m_tools") },
                { "Homing", new LocalizedToolData(MenuIcons.S_ToolsHoming, MenuIcons.S_ToolsHomingTT, "homing") },
                { "User Panels", new LocalizedToolData(MenuIcons.S_ToolsUser, MenuIcons.S_ToolsUserTT, "user") },
                { "Machine", new LocalizedToolData(MenuIcons.S_ToolsMachine, MenuIcons.S_ToolsMachineTT, "machine") },
                { "ECAM Editor", new LocalizedToolData(MenuIcons.S_ToolsEcam, MenuIcons.S_ToolsEcamTT, "draw") },
                { "Tests Sequencer", new LocalizedToolData(MenuIcons.S_ToolsTest, MenuIcons.S_ToolsTestTT, "test") },
                { "Health", new LocalizedToolData(MenuIcons.S_ToolsHealth, MenuIcons.S_ToolsHealthTT, "health") },
                
                //Manage
                { "Manage", new LocalizedToolData(MenuIcons.M_Manage, MenuIcons.M_ManageTT, "m_manage") },
                { "Connections", new LocalizedToolData(MenuIcons.S_ManageConn, MenuIcons.S_ManageConnTT, "conn") },
                { "Parameters", new LocalizedToolData(MenuIcons.S_ManageParams, MenuIcons.S_ManageParamsTT, "params") },
                { "Shortcuts", new LocalizedToolData(MenuIcons.S_ManageShort, MenuIcons.S_ManageShortTT, "shortcuts") },
                { "Preferences", new LocalizedToolData(MenuIcons.S_ManagePref, MenuIcons.S_ManagePrefTT, "pref") },
                { "Download Firmware", new LocalizedToolData(MenuIcons.S_ManageFW, MenuIcons.S_ManageFWTT, "fw") },
                { "Download FPGA", new LocalizedToolData(MenuIcons.S_ManageFPGA, MenuIcons.S_ManageFPGATT, "fpga") },
                
                //Help
                { "Help", new LocalizedToolData(MenuIcons.M_Help, MenuIcons.M_HelpTT, "m_help") },
                { "Documentation", new LocalizedToolData(MenuIcons.S_HelpDoc, MenuIcons.S_HelpDocTT, "docs")},
                { "How to?", new LocalizedToolData(MenuIcons.S_HelpHow, MenuIcons.S_HelpHowTT, "how") },
                { "News And Updates", new LocalizedToolData(MenuIcons.S_HelpNews, MenuIcons.S_HelpNewsTT, "news") },
                { "Info", new LocalizedToolData(MenuIcons.S_HelpInfo, MenuIcons.S_HelpInfoTT, "info") },


                { "RenleBex", new LocalizedToolData("RenleBex", "RenleBex menu", "m_renleBex") },
                { "BRALAZA Panel Config", new LocalizedToolData("BRALAZA Panel Config","RenleBex Config tool", "bralaza") }

            };
        }

        /// <summary>
        /// Reads the stored locale and returns DefaultLocale whenever the key or value is missing,
        /// the value is not a string, or it is not one of _Locales.
        /// </summary>
        private static string GetAppLocaleFromReg()
        {
            // Starts empty so that a failed or absent read falls through to the default below.
            string locale = "";
            try
            {
                using (RegistryKey key_cu = Registry.CurrentUser.OpenSubKey(_LangSubKey))
                {
                    if (key_cu != null)
                    {
                        // A missing value gives null. A non-string value makes the cast throw
                        // InvalidCastException, which is caught with locale still empty. Both
                        // cases end in DefaultLocale.
                        locale = (string)key_cu.GetValue(_LangKey);
                    }
                }
            }
            catch { }

            // Example: a stored "zh-CN" is returned as is, while "fr-FR", "ZH-CN" or null all give
            // "en-US", since List.Contains compares strings exactly.
            if (!_Locales.Contains(locale))
            {
                return DefaultLocale;
            }
            return locale;
        }
    }
}
