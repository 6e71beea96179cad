/*
 * Loads a motor catalogue from the JSON and PNG files in PCSuiteData\MotorsDB and turns a chosen
 * motor and encoder into device command strings and datasheet lines. Each JSON record is a flat
 * string dictionary that MotorDB_Entry splits into identity fields, encoder keys and numeric
 * parameters. Callers narrow down by type, then family, then name, then encoder, and finally call
 * GetParameters or GetDatasheet on the entry. Bad records are collected and reported together once
 * all files are read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GeneralComms;
using Newtonsoft.Json;
using PCSuiteCommons;
using PCSuiteControls;
using DataRecLib;
using SyvaZo;

namespace ConfigurationLib
{
    internal class MotorDB_Param
    {
        internal string Name { get; }
        internal double Value { get; }

        internal MotorDB_Param(KeyValuePair<string, string> entry)
        {
            Name = entry.Key;
            // Parsing uses the invariant culture and allows thousands separators, so "1,250.5"
            // gives 1250.5. A failure names both the key and the raw value.
            if (!double.TryParse(entry.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double value))
                throw new Exception("Invalid DB parameter: " + entry.Key + ": " + entry.Value);
            Value = value;
        }

        internal string ToDatasheetStr()
        {
            // The name is padded to 22 columns and the value to 12 with three decimals: Peak
            // Torque 2.5 becomes "Peak Torque", then "2.500", then "[Nm]".
            return $"{Name,-22}{Value,-12:F3}{GetUnits()}";
        }

        private string GetUnits()
        {
            switch (Name)
            {
                case "Peak Torque":
                case "Continuous Torque":
                    return "[Nm]";
                case "Peak Power":
                case "Continuous Power":
                    return "[W]";
                case "Peak Current":
                case "Continuous Current":
                    return "[Arms]";
                case "Peak Force":
                case "Continuous Force":
                    return "[N]";
                case "Torque Constant":
                    return "[Nm/Arms]";
                case "Force Constant":
                    return "[N/Arms]";
                case "Back EMF Constant":
                    return "[V/(rad/s)]";
                case "Terminal Resistance":
                    return "[Ohm]";
                case "Inductance":
                case "Phase Inductance":
                    return "[mH]";
                case "Motor Constant":
                    return "[Nm/Sqrt(W)]";
                case "Rotor InertiaB":
                    return $"[Kg*m{(char)178}]";
                case "Coil LengthA":
                case "Coil LengthB":
                case "Magnetic pitch":
                    return "[mm]";
                case "Coil WeightA":
                case "Coil WeightB":
                    return "[kg]";
                case "Thermal Resistance":
                    return "[Celsius/W]";
            }
            // Names not listed get no units.
            return "";
        }
    } // MotorDB_Param

    internal class MotorDB_Encoder
    {
        internal const string Encoder = "Encoder_";
        private const string SinCos = "SINCOS";
        internal string   Name     { get; }
        internal double   ResDbl   { get; }
        internal int      ResInt   { get; }
        internal string   Units    { get; }
        internal bool     EncoderNA{ get; }
        internal bool     IsSinCos { get; }
        internal bool     IsCounts { get; }

        internal MotorDB_Encoder() // Add the N/A Encoder
        {
            Name = "N/A"; EncoderNA = true;
        }

        internal MotorDB_Encoder(KeyValuePair<string, string> entry)
        {
            // The prefix and everything up to the first '_' are dropped, so "Encoder_1_ABC" gives
            // "ABC"; with no further '_', the whole remainder is kept.
            var name = entry.Key.Remove(0, Encoder.Length);
            var nDx = name.IndexOf('_');
            Name = name.Remove(0, nDx + 1).Trim();
            IsSinCos = Name.Contains(SinCos);
            // SinCos encoders return here, leaving Units null and both resolutions at 0.
            if (IsSinCos)
                return;

            nDx = entry.Value.IndexOf('[');
            if (nDx < 0)
                throw new Exception("Missing Encoder Resolution Units: " + entry.Value);
            // The value is split at '[': "1,000 [Counts/Rev]" yields units "[Counts/Rev]" and the
            // number 1000.
            Units = entry.Value.Remove(0, nDx);
            IsCounts = Units.Contains("Counts");
            var tryResDbl = double.TryParse(entry.Value.Substring(0, nDx), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double dblVal);
            if (!tryResDbl)
                throw new Exception("Invalid Encoder Resolution: " + entry.Value);
            ResDbl = dblVal;
            ResInt = (int)dblVal;
            // Resolutions given in counts must be whole numbers, because only ResInt is sent.
            if (IsCounts && ResDbl != ResInt)
                throw new Exception($"Encoder Resolution is in {Units}, but the value is not an integer: {ResDbl}");
        }

        internal string ToDatasheetStr()
        {
            var resValue = IsCounts ? ResInt.ToDisplayIntStr() : $"{ResDbl:F2}";
            // SinCos shows NA instead of a resolution; counts use integer display, and other units
            // use two decimals.
            return $"{"Encoder Resolution",-22}{(IsSinCos ? "NA" : $"{resValue,-12}{Units}")}";
        }
    } // MotorDB_Encoder

    internal class MotorDB_Entry
    {
        private const string Rotary = "Rotary";
        private const string Linear = "Linear";
        private const string VoiceCoil = "VoiceCoil";
        internal string MotorType   { get; }
        internal string MotorFamily { get; }
        internal string MotorName   { get; }
        internal List<MotorDB_Encoder> Encoders { get; } = new List<MotorDB_Encoder>();

        private readonly List<MotorDB_Param> _Params = new List<MotorDB_Param>();

        internal MotorDB_Entry(Dictionary<string, string> entry)
        {
            string motorType = null;
            foreach (var pair in entry)
            {
                // Both spellings of the motor type key are accepted.
                if (pair.Key == "Motor Type" || pair.Key == "MoMotor Type") // typo in DB
                    motorType = pair.Value;
                else if (pair.Key == "Motor Family")
                    MotorFamily = pair.Value.Replace("-Series", "").Replace("-series", "");
                else if (pair.Key == "Motor Name")
                    MotorName = pair.Value;
                else if (pair.Key.StartsWith(MotorDB_Encoder.Encoder))
                    Encoders.Add(new MotorDB_Encoder(pair));
                else
                    _Params.Add(new MotorDB_Param(pair));
            }
            // The N/A encoder always comes last, so every entry has at least one encoder to choose
            // from.
            Encoders.Add(new MotorDB_Encoder()); // Add the N/A Encoder

            if (motorType == null || MotorFamily == null || MotorName == null)
                throw new Exception("Missing DB parameters: Type: " + motorType + ", Family: " + MotorFamily + ", Name: " + MotorName);

            switch (motorType)
            {
                case "R":
                    MotorType = Rotary; break;
                case "L":
                    // Linear motors whose name contains AVA or AVM are classed as voice coils.
                    MotorType = MotorName.Contains("AVA") || MotorName.Contains("AVM") 
                                    ? VoiceCoil
                                    : Linear;
                    break;
                default:
                    throw new Exception("Unsupported Motor Type: " + motorType);
            }
        }

        internal List<string> GetParameters(MotorDB_Encoder selectedEncoder, List<ParamAboutData> data,
            out string warnAfterApply)
        {
            warnAfterApply = "";

            // Missing current keys throw here instead of being skipped. A scale of 1414 turns 2.5
            // into 3535.
            var peakCL = GetScaledParam("Peak Current", 1414);
            var contCL = GetScaledParam("Continuous Current", 1414);
            var peakClLimit = data.Find(pr => pr.MsgData?.Mnemonic == CiMsgs.PeakCL);
            // A limit applies only when the data list has a matching mnemonic. The value is then
            // capped, and a line naming the cap and the database value is added to the warning.
            if (peakClLimit != null && peakCL > peakClLimit.Max)
            {
                warnAfterApply += $"\n{CiMsgs.PeakCL} = {peakClLimit.Max} (in DB: {peakCL})";
                peakCL = peakClLimit.Max;
            }
            var contClLimit = data.Find(pr => pr.MsgData?.Mnemonic == CiMsgs.ContCL);
            if (contClLimit != null && contCL > contClLimit.Max)
            {
                warnAfterApply += $"\n{CiMsgs.ContCL} = {contClLimit.Max} (in DB: {contCL})";
                contCL = contClLimit.Max;
            }

            var isLinear = MotorType == Linear;
            var cmds = new List<string>
            {
                $"{CiCmds.MotorType}={(MotorType == Rotary ? 4 : (isLinear ? 3 : 2))}",
                $"{CiCmds.PeakCL}={peakCL}",
                $"{CiCmds.ContCL}={contCL}"
            };

            // Linear motors are always sent one pole pair; other types send it only if the
            // database has one.
            if (isLinear)
                cmds.Add($"{CiCmds.PolePrs}=1");
            else if (TryGetScaledParam("Number of Pole Pairs", 1, out int pp))
                cmds.Add($"{CiCmds.PolePrs}={pp}");

            // Inductance is scaled by 1000, so 1.25 becomes 1250; "Phase Inductance" is the
            // fallback key.
            if (TryGetScaledParam("Inductance", 1000, out int lm))
                cmds.Add($"{CiCmds.Lm}={lm}");
            else if (TryGetScaledParam("Phase Inductance", 1000, out lm))
                cmds.Add($"{CiCmds.Lm}={lm}");

            if (TryGetScaledParam("Terminal Resistance", 1000, out int rm))
                cmds.Add($"{CiCmds.Rm}={rm}");

            // Without an encoder only the motor commands are returned.
            if (selectedEncoder.EncoderNA)
                return cmds;

            if (selectedEncoder.IsSinCos)
            {
                cmds.Add($"{CiCmds.EncType}={(int)EncType.SINCOS}");
                return cmds;
            }

            cmds.Add($"{CiCmds.EncType}={(int)EncType.HallRslvr}");
            cmds.Add($"{CiCmds.EncSubType}={(int)EncSubType.NONE}");
            // Counts are sent as they are. Otherwise the magnetic pitch is scaled by 1000 over the
            // resolution, so a pitch of 30 with resolution 1 gives 30000. No resolution is sent
            // when the pitch is missing.
            if (selectedEncoder.IsCounts)
                cmds.Add($"{CiCmds.EncRes}={selectedEncoder.ResInt}");
            else if (TryGetScaledParam("Magnetic pitch", 1000.0 / selectedEncoder.ResDbl, out int magPitch))
                cmds.Add($"{CiCmds.EncRes}={magPitch}");

            return cmds;
        }

        internal List<string> GetDatasheet(MotorDB_Encoder selectedEncoder)
        {
            var texts = new List<string>();
            // Parameters keep database order, and the encoder line comes last unless it is N/A.
            foreach (var param in _Params)
                texts.Add(param.ToDatasheetStr());

            if (!selectedEncoder.EncoderNA)
                texts.Add(selectedEncoder.ToDatasheetStr());

            return texts;
        }

        private bool TryGetScaledParam(string key, double factor, out int param)
        {
            try
            {
                // Any failure, most often a missing key, yields false and 0.
                param = GetScaledParam(key, factor);
                return true;
            }
            catch
            {
                param = 0;
                return false;
            }
        }

        private int GetParam(string key)
        {
            return GetScaledParam(key, 1);
        }

        private int GetScaledParam(string key, double factor)
        {
            // The first parameter with an exactly matching name wins.
            var param = _Params.Find(d => d.Name == key);
            if (param == null)
                throw new Exception("DB key '" + key + "' not found");
            // Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
            return (int)Math.Round(param.Value * factor);
        }
    } // MotorDB_Entry

    internal class MotorDB
    {
        /// <summary>
        /// Current-limit mnemonics that GetParameters caps against per-device limits.
        /// </summary>
        public static List<string> RemoteSpecificParams { get; } = new List<string> { CiMsgs.PeakCL, CiMsgs.ContCL };

        /// <summary>
        /// Distinct motor types in the order first seen.
        /// </summary>
        internal List<string> MotorTypes { get; } = new List<string>();
        private readonly List<MotorDB_Entry> _Entries = new List<MotorDB_Entry>();
        private readonly Dictionary<string, ImageSource> _FamilyToImage = new Dictionary<string, ImageSource>();
        private const string NA = "NA";

        internal MotorDB()
        {
            var errs = "";
            var pwd = Directory.GetCurrentDirectory();
            var files = Directory.GetFiles("PCSuiteData\\MotorsDB");
            foreach (var file in files)
            {
                var name = file.ToLower();
                if (name.EndsWith(".json"))
                {
                    using (var reader = System.IO.File.OpenRead(file))
                    {
                        // Deserialization errors are not caught and stop the load at once; only
                        // per-entry errors are collected.
                        var entries = DeserializeFromStream<List<Dictionary<string, string>>>(reader);
                        foreach (var entry in entries)
                        {
                            try
                            {
                                var motorEntry = new MotorDB_Entry(entry);
                                _Entries.Add(motorEntry);
                                if (!MotorTypes.Contains(motorEntry.MotorType))
                                    MotorTypes.Add(motorEntry.MotorType);
                            }
                            catch (Exception e)
                            {
                                // One bad entry is reported without stopping the other entries.
                                errs += e.Message + "\n";
                            }
                        }
                    }
                }
                else if (name.EndsWith(".png"))
                {
                    // Images are keyed by file name without extension, which GetFamilyImage
                    // matches against family names.
                    _FamilyToImage.Add(Path.GetFileNameWithoutExtension(file), new BitmapImage(new Uri(pwd + '\\' + file)));
                }
            }

            if (!string.IsNullOrEmpty(errs))
                throw new Exception("Corrupt DB entries:\n" + errs);
            // The NA image is required because it is the fallback for any unknown family.
            if (!_FamilyToImage.ContainsKey(NA))
                throw new Exception("Missing DB 'NA' Image file");
        }

        internal List<string> GetMotorFamilies(string motorType)
        {
            var families = new List<string>();
            foreach (var entry in _Entries)
            {
                // Families are kept distinct, in first-seen order.
                if (entry.MotorType == motorType && !families.Contains(entry.MotorFamily))
                    families.Add(entry.MotorFamily);
            }
            return families;
        }

        internal List<string> GetMotorNames(string motorFamily)
        {
            // Duplicate names are kept, one for each matching entry.
            return _Entries.Where(d => d.MotorFamily == motorFamily)
                .Select(d => d.MotorName)
                .ToList();
        }

        internal List<MotorDB_Encoder> GetEncoders(string motorName)
        {
            // Null when no entry has the name.
            return _Entries.Find(d => d.MotorName == motorName)?.Encoders;
        }

        internal MotorDB_Entry GetEntry(string motorName)
        {
            return _Entries.Find(d => d.MotorName == motorName);
        }

        internal ImageSource GetFamilyImage(string family)
        {
            return family == null || !_FamilyToImage.ContainsKey(family) ? _FamilyToImage[NA] : _FamilyToImage[family];
        }

        private static T DeserializeFromStream<T>(Stream stream)
        {
            var serializer = new JsonSerializer();

            using (var sr = new StreamReader(stream)) 
            using (var jsonTextReader = new JsonTextReader(sr))
            {
                // Reads JSON straight from the stream instead of loading the whole text first.
                return serializer.Deserialize<T>(jsonTextReader);
            }
        }
    } // MotorDB
}
