/*
 * Strongly typed access to Resources.resx (the tooltips of the UPM pages).
 */
using System.Globalization;
using System.Resources;

namespace TuningLib.Resources
{
    /// <summary>
    /// Each tooltip key is read from the resource store on every property access, so a change to
    /// Culture takes effect on the next read without restarting.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Starts null and is filled on the first read of ResourceManager, then reused for every
        /// later lookup.
        /// </summary>
        private static ResourceManager _ResourceManager;

        /// <summary>
        /// The base name must match the manifest name of the embedded resources; if it does not,
        /// GetString finds no entry and returns null for every key.
        /// </summary>
        public static ResourceManager ResourceManager =>
            _ResourceManager ?? (_ResourceManager = new ResourceManager("TuningLib.Resources.Resources", typeof(Resources).Assembly));

        /// <summary>
        /// Left null, ResourceManager.GetString uses the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// The properties pass nameof of themselves, so renaming a property also renames the key it
        /// looks up.
        /// </summary>
        private static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string TT_UPM_ConstSpeed_Speed => Get(nameof(TT_UPM_ConstSpeed_Speed));
        public static string TT_UPM_ConstSpeed_Accel => Get(nameof(TT_UPM_ConstSpeed_Accel));
        public static string TT_UPM_ConstSpeed_Start => Get(nameof(TT_UPM_ConstSpeed_Start));
        public static string TT_UPM_ConstSpeed_End => Get(nameof(TT_UPM_ConstSpeed_End));
        public static string TT_UPM_ConstSpeed_BTN_RunProfiler => Get(nameof(TT_UPM_ConstSpeed_BTN_RunProfiler));
        public static string TT_UPM_ConstSpeed_BTN_StopProfiler => Get(nameof(TT_UPM_ConstSpeed_BTN_StopProfiler));
        public static string TT_UPM_ConstSpeed_BTN_Compare => Get(nameof(TT_UPM_ConstSpeed_BTN_Compare));
        public static string TT_UPM_ConstSpeed_CBOX_UPMVelOn => Get(nameof(TT_UPM_ConstSpeed_CBOX_UPMVelOn));
        public static string TT_UPM_ConstSpeed_BTN_MotorOn => Get(nameof(TT_UPM_ConstSpeed_BTN_MotorOn));
        public static string TT_UPM_ConstSpeed_BTN_MotorOff => Get(nameof(TT_UPM_ConstSpeed_BTN_MotorOff));
    }
}
