/*
 * Holds shared tuning helpers for signal injection: telling additive inject types from direct
 * ones, refilling the inject-type combo box, and building the ordered command lists that select
 * the injection point, set the inject type and turn the motor on.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using SyvaZo;

namespace GeneralComms
{
    public class TuningCommons
    {
        public enum InjectPoints
        {
            Current,
            Velocity,
            Position,
            Force,
        }

        public enum InjectTypes
        {
            None,
            SinusDirect,
            SinusAdditive,
            SquareWaveDirect,
            SquareWaveAdditive,
            SinglePulseDONT_USE,
            PRBSDirect,
            PRBSAdditive,
            ChirpDirect,
            ChirpAdditive
        }

        /// <summary>
        /// The integer value of SquareWaveDirect, which is 3.
        /// </summary>
        public const int SquareWaveInjectType = (int) InjectTypes.SquareWaveDirect;

        public static bool InjectTypeAdditive(InjectTypes it)
        {
            switch (it)
            {
                case InjectTypes.SinusAdditive:
                case InjectTypes.SquareWaveAdditive:
                case InjectTypes.PRBSAdditive:
                case InjectTypes.ChirpAdditive:
                    return true;
            }
            return false;
        }

        public static void InitInjectTypeCombo(ComboBox cbox)
        {
            // The index is saved and then restored because clearing and refilling the items would
            // lose it. The box is then marked unmodified, since the restore is not a user edit.
            var backupIndex = cbox.SelectedIndex;
            cbox.Items.Clear();
            Services.PopulateComboBoxFromDB("InjectType", false, cbox);
            cbox.SelectedIndex = backupIndex;
            Services.SetControlColorNotModified(cbox);
        }

        public static List<string> GetStartInjectCommands(string axis, InjectPoints injectPoint,
            InjectTypes injectType)
        {
            var res = new List<string>
            {
                $"{axis}InjectPoint={(int) injectPoint}"
            };
            // The injection point is always the first command, ahead of motor-on and the inject
            // type.
            res.AddRange(GetStartInjectCommands(axis, injectType));
            return res;
        }

        public static string MotorOnCmd(string axis)
        {
            // Uses ForceMotorOn with its fixed value when the messages container has that
            // mnemonic; otherwise it uses MotorOn=1.
            return CommAPIWrapper.MessagesContainer.Contains("ForceMotorOn")
                ? axis + "ForceMotorOn=555851"
                : axis + "MotorOn=1";
        }

        public static List<string> GetStartInjectCommands(string axis, InjectTypes injectType)
        {
            var res = new List<string>();

            var motorOn = MotorOnCmd(axis); 

            // The motor goes on first unless the firmware feature InjectTypeBeforeMotorOn is set
            // and the type is direct. Example: with the feature set, SinusDirect gives
            // "XInjectType=1" and then the motor-on command, while SinusAdditive still turns the
            // motor on first.
            if (!CommAPIWrapper.Features_01.InjectTypeBeforeMotorOn || InjectTypeAdditive(injectType))
            {
                res.Add(motorOn);
                res.Add($"{axis}InjectType={(int) injectType}");
            }
            else
            {
                res.Add($"{axis}InjectType={(int) injectType}");
                res.Add(motorOn);            
            }

            return res;
        }
    }
}
