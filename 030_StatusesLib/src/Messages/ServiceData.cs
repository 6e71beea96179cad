/*
 * Keeps extra controller values that status displays need to make sense of other readings, and
 * makes sure those values are asked for along with them. InsertServiceMessagesIfNeed scans an
 * outgoing command list. For each command that is a key in _ServiceMessages, it puts any missing
 * dependent messages at the front. Replies come back through SetServiceDataIfNeed, which sends
 * each value by its upper-case mnemonic to the matching property setter, and Clear resets every
 * property in the setter table to 0. Both tables use the same upper-case names, so a dependent
 * name added to _ServiceMessages also needs a setter in _SetterDictionary, or its reply is
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GeneralComms;

namespace StatusesLib.Messages
{
    public class ServiceData
    {
        public double PeakCL { get; private set; }
        public double AmpType { get; private set; }
        public double CurrRef { get; private set; }
        public double MinVBus { get; private set; }
        public double MaxVBus { get; private set; }
        public double EncRes { get; private set; }
        public double PolePrs { get; private set; }
        public double AutoGMinLen { get; private set; }
        public double MaxPwrTemp { get; private set; }
        /// <summary>
        /// Kept as a double, but TemperatureStatuses casts it to int and tests it as a bit mask.
        /// </summary>
        public double HwProtectBits { get; private set; }
        public double MaxMotorTemp { get; private set; }
        public double MotorTempUsed { get; private set; }
        public double CiDeviceType { get; private set; }
        public double AutoGStatus_41 { get; private set; }
        public double MotionStat { get; private set; }
        public double GantryOn { get; private set; }
        /// <summary>
        /// These two have public setters and no entry in _SetterDictionary, so neither
        /// SetServiceDataIfNeed nor Clear changes them.
        /// </summary>
        public int AutoGModeType { get; set; }
        public MotionReasonTexts.MotionEndedType MotionEndedType { get; set; }

        /// <summary>
        /// Maps an upper-case mnemonic to a setter for one property. It is built in the constructor
        /// because the lambdas assign instance properties, and each int value is widened to double
        /// on assignment.
        /// </summary>
        private readonly Dictionary<string, Action<int>> _SetterDictionary;

        /// <summary>
        /// Each key is a status message, and its value lists the messages it depends on. Both sides
        /// are compared with upper-cased command names, so every string must be upper case;
        /// "CiDeviceType".ToUpper() gives "CIDEVICETYPE". Indexed keys such as "AUTOGSTATUS[3]"
        /// match only a command with exactly that text.
        /// </summary>
        private readonly Dictionary<string, List<string>> _ServiceMessages = new Dictionary<string, List<string>>
        {
            {"MOTORTEMP", new List<string> {"MAXMOTORTEMP", "CiDeviceType".ToUpper(), "MOTORTEMPUSED"}},
            {"PWRTEMP", new List<string> {"MAXPWRTEMP", "CiDeviceType".ToUpper(), "HWProtectBits".ToUpper()}},
            {"BOARDTEMP", new List<string> {"CiDeviceType".ToUpper()}},
            {"MOTORCURR", new List<string> {"PEAKCL", "AmpType".ToUpper(), "CURRREF"}},
            {"VBUS", new List<string> {"MINVBUS", "MAXVBUS"}},
            {"AutoGOn".ToUpper(), new List<string> {"AUTOGSTATUS[41]"}},
            {"COMTANG", new List<string> {"POLEPRS", "ENCRES"}},
            {"MotionReason".ToUpper(), new List<string> {"MotionStat".ToUpper()}},
            {"GANTRYFDBK", new List<string> {"GantryOn".ToUpper()}},
            {"AUTOGSTATUS[1]", new List<string> {"AUTOGSTATUS[41]"}},
            {"AUTOGSTATUS[3]", new List<string> {"AUTOGSTATUS[41]", "AUTOGMINLEN"}},
            {"AUTOGSTATUS[4]", new List<string> {"AUTOGSTATUS[41]", "AUTOGMINLEN"}},
            {"AUTOGSTATUS[5]", new List<string> {"AUTOGSTATUS[41]", "AUTOGMINLEN"}},
            {"AUTOGSTATUS[6]", new List<string> {"AUTOGSTATUS[41]", "AUTOGMINLEN"}},
            {"AUTOGSTATUS[7]", new List<string> {"AUTOGSTATUS[41]"}},
            {"AUTOGSTATUS[15]", new List<string> {"AUTOGSTATUS[41]"}},
            {"AUTOGSTATUS[16]", new List<string> {"AUTOGSTATUS[41]"}},
            {"AUTOGSTATUS[23]", new List<string> {"AUTOGSTATUS[41]"}},
            {"AUTOGSTATUS[24]", new List<string> {"AUTOGSTATUS[41]"}},
            {"AUTOGSTATUS[25]", new List<string> {"AUTOGSTATUS[41]"}},
            {"AUTOGSTATUS[26]", new List<string> {"AUTOGSTATUS[41]"}},
            {"AUTOGSTATUS[27]", new List<string> {"AUTOGSTATUS[41]"}},
            {"AUTOGSTATUS[35]", new List<string> {"AUTOGSTATUS[41]"}},
            {"AUTOGSTATUS[36]", new List<string> {"AUTOGSTATUS[41]"}},
            {"AUTOGSTATUS[37]", new List<string> {"AUTOGSTATUS[41]"}},
            {"AUTOGSTATUS[38]", new List<string> {"AUTOGSTATUS[41]"}},
            {"AUTOGSTATUS[45]", new List<string> {"AUTOGSTATUS[41]"}}
        };

        public ServiceData()
        {
            _SetterDictionary = new Dictionary<string, Action<int>>
            {
                {
                    "PEAKCL", val =>
                    {
                        PeakCL = val;
                    }
                },
                {
                    "AmpType".ToUpper(),
                    val => { AmpType = val; }
                },
                {
                    "CURRREF",
                    val => { CurrRef = val; }
                },
                {
                    "MINVBUS",
                    val => { MinVBus = val; }
                },
                {
                    "MAXVBUS",
                    val => { MaxVBus = val; }
                },
                {
                    "ENCRES",
                    val => { EncRes = val; }
                },
                {
                    "POLEPRS",
                    val => { PolePrs = val; }
                },
                {
                    "AUTOGMINLEN",
                    val => { AutoGMinLen = val; }
                },
                {
                    "AUTOGSTATUS[41]",
                    val => { AutoGStatus_41 = val; }
                },
                {
                    "MotionStat".ToUpper(),
                    val => { MotionStat = val; }
                },
                {
                    "GantryOn".ToUpper(),
                    val => { GantryOn = val; }
                },
                {
                    "MAXPWRTEMP",
                    val => { MaxPwrTemp = val; }
                },
                {
                    "HWProtectBits".ToUpper(),
                    val => { HwProtectBits = val; }
                },
                {
                    "MAXMOTORTEMP",
                    val => { MaxMotorTemp = val; }
                },
                {
                    "MOTORTEMPUSED",
                    val => { MotorTempUsed = val; }
                },
                {
                    "CiDeviceType".ToUpper(),
                    val => { CiDeviceType = val; }
                }
            };
        }

        /// <summary>
        /// The name must equal a key exactly, such as "PEAKCL". Any other name, including a
        /// mixed-case one, is ignored without error.
        /// </summary>
        public void SetServiceDataIfNeed(string msgNoAxisUp, int val)
        {
            if (_SetterDictionary.ContainsKey(msgNoAxisUp))
            {
                _SetterDictionary[msgNoAxisUp].Invoke(val);
            }
        }

        public void InsertServiceMessagesIfNeed(List<MsgToControlArgs> commands)
        {
            // This is an upper-cased snapshot of the command names. It is extended with each
            // insertion so a dependent shared by several keys is added only once; for example,
            // "CIDEVICETYPE" is needed by MOTORTEMP, PWRTEMP and BOARDTEMP but is inserted once.
            var cmdMustHaves = commands.Select(d => d.Message.ToUpper()).ToList();
            foreach (var serviceMessage in _ServiceMessages)
            {
                if (cmdMustHaves.Contains(serviceMessage.Key))
                {
                    foreach (var mustHaveMsg in serviceMessage.Value)
                    {
                        if (!cmdMustHaves.Contains(mustHaveMsg))
                        {
                            // Each missing dependent goes in at index 0, which pushes earlier
                            // insertions down. For a lone MOTORCURR the list becomes CURRREF,
                            // AMPTYPE, PEAKCL, MOTORCURR. The target is a new TextBox that nothing
                            // else holds, so this must run on a thread that can create WPF
                            // controls.
                            commands.Insert(0, new MsgToControlArgs(mustHaveMsg,
                                new System.Windows.Controls.TextBox()));
                            cmdMustHaves.Add(mustHaveMsg);
                        }
                    }
                }
            }
        }

        public void Clear()
        {
            // Sets all sixteen table properties to 0. After this, MaxPwrTemp and MaxMotorTemp are
            // 0 until new values arrive, and SetClr then divides by zero.
            foreach (var action in _SetterDictionary)
                action.Value?.Invoke(0);
        }
    }
}
