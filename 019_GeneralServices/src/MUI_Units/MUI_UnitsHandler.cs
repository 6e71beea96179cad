/*
 * Gives, through a lazily created singleton, the MUI unit data that applies to an axis and a
 * parameter mnemonic, read from a fixed setup file under the application data folder. GetParamData
 * first checks the UseMUI_Factors setting. It then maps the mnemonic to position, speed or
 * acceleration data and reads that axis from the file on every call, with no caching.
 */
using SyvaZo.Services;
using System.IO;

namespace GeneralServices.MUI_Units
{
    public sealed class MUI_UnitsHandler
    {
        #region Singleton
        public const string MachineStr = "Machine";

        /// <summary>
        /// Lazy's default mode builds the instance once, even if several threads ask for it at the
        /// same time.
        /// </summary>
        private static readonly System.Lazy<MUI_UnitsHandler> _Lazy = new System.Lazy<MUI_UnitsHandler>(() => { return new MUI_UnitsHandler(); });

        private MUI_UnitsHandler() { }

        public static MUI_UnitsHandler Instance => _Lazy.Value;
        #endregion

        public static string DefaultFile
        {
            get
            {
                // Built by plain concatenation; no path separator is added between the folder and
                // the file name.
                return SettingsHandler.Instance.AppDataDir + "DefaultMachineSetup.mui";
            }
        }

        public static string Tooltip
        {
            get
            {
                return "'Gain' and 'Units' values are used as defined at Tools/MUI window.\n" +
                        "The global behavior whether to use this data is set at Manage/PREF";
            }
        }

        public static string UI_Text
        {
            get
            {
                return "Using MUI data!";
            }
        }

        public MUI_ParamData GetParamData(string axis, string mnemonic)
        {
            // Returns null when MUI use is disabled; false is the default handed to the settings
            // lookup.
            if (!SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("UseMUI_Factors", false))
            {
                return null;
            }
            // Matching ignores case, so "PosRef" and "POSREF" both select position data; unknown
            // mnemonics return null and a null mnemonic throws here.
            switch (mnemonic.ToLower())
            {
                case "pos":
                case "indexpos":
                case "posref":
                    return GetAxisSetup(axis).Pos;
                case "vel":
                case "velref":
                case "dposref":
                    return GetAxisSetup(axis).Speed;
                case "accel":
                    return GetAxisSetup(axis).Accel;

                default: return null;
            }
        }

        /// <summary>
        /// Any failure while reading, such as a missing file or node or an unparsable value, ends
        /// in a default setup whose Pos, Speed and Accel are null, so GetParamData then returns
        /// null.
        /// </summary>
        private MUI_AxisSetup GetAxisSetup(string axis)
        {
            try
            {
                XmlHandler reader = new XmlHandler(DefaultFile);
                return File.Exists(DefaultFile) ? MUI_AxisSetup.ReadAxisFromXml(MachineStr, axis, reader) : new MUI_AxisSetup(axis, "");
            }
            catch
            {
                return new MUI_AxisSetup(axis, "");
            }
        }
    }
}
