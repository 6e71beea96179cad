/*
 * What the parameter database says about one mnemonic: its CAN code, value type and range, array
 * size and the flags the tools read (read-only, axis related, save to flash, allowed with the motor
 * on or in motion). Parse reads one tab-separated database line:
 *   Mnemonic  CanCode  Type(int|long|float|double|cmd)  Flags  ArraySize  Min  Max  Default  [Category]
 * Flags are letters: A axis related, R read-only, S saved to flash, O allowed with the motor on,
 * I allowed in motion, D dynamic pointer, W command taking parameters, and a digit 0-3 for the
 * user-units group the value belongs to. '-' means no flags.
 */
using System;
using System.Globalization;
using SyvaZo.InternalServices;
using SyvaZo.Services.ParamInfo;
using SyvaZo.Services.UserUnits;

namespace SyvaZo.Services
{
    public class MessageData
    {
        public string Mnemonic { get; private set; }
        public int CANCode { get; private set; }
        public string ParamType { get; private set; }
        public string ParamTypeStr => ParamType;
        /// <summary>The group the tools list the parameter under; "" when none.</summary>
        public string Category { get; private set; } = "";
        public int MaxArrayIndex { get; private set; }
        public bool IsArray => MaxArrayIndex > 0;
        public bool IsCommand => ParamType == "cmd";
        public bool IsInt => ParamType == "int";
        public bool IsLong => ParamType == "long";
        public bool IsFloat => ParamType == "float";
        public bool IsDouble => ParamType == "double";
        public bool IsFloatingPoint => IsFloat || IsDouble;
        public bool ReadOnly { get; private set; }
        public bool IsAxisRelated { get; private set; }
        public bool IsSaveToFlash { get; private set; }
        public bool OKMotorOn { get; private set; }
        public bool OKInMotion { get; private set; }
        public bool IsDynamicPtr { get; private set; }
        public bool ParamWithFunc { get; private set; }
        /// <summary>The user-units group whose units this value is shown in, or null.</summary>
        public UUGroups? UserUnitsGroup { get; private set; }
        private double _Min, _Max, _Default;
        /// <summary>The range and default as int, clamped; MinValueLong/MaxValueLong and the Str forms keep wider values.</summary>
        public int MinValue => ToInt(_Min);
        public int MaxValue => ToInt(_Max);
        public int DefaultValue => ToInt(_Default);
        public int DefaultValueInt => DefaultValue;
        public int MinValueInt => MinValue;
        public int MaxValueInt => MaxValue;
        public long MinValueLong => (long)Math.Max(long.MinValue, _Min);
        public long MaxValueLong => (long)Math.Min(long.MaxValue, _Max);
        public string MinValueStr => ValueToStr(_Min);
        public string MaxValueStr => ValueToStr(_Max);
        /// <summary>The value and bit descriptions of this parameter, or null when it has none.</summary>
        public ParameterInfo ExtendedInfo => ParametersInfoDB.Instance.TryGetParamInfo(Mnemonic);

        private static int ToInt(double v) => (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, v));

        private string ValueToStr(double v) => IsFloatingPoint ? v.ToString(CultureInfo.InvariantCulture) : ((long)v).ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// The CAN description (code, axis and array index packed in one int) of this parameter
        /// on the given axis; an index of 0 means no index.
        /// </summary>
        public int GetCanMessage(char axis, int arrayIndex = 0) => CommCommons.BuildCCC((byte)SyvaZoAxisHelper.ToAxisIdx(axis), CANCode, arrayIndex > 0 ? (ushort?)arrayIndex : null);

        public int GetCanMessage(string axis, int arrayIndex = 0) => GetCanMessage(string.IsNullOrEmpty(axis) ? 'A' : axis[0], arrayIndex);

        internal static MessageData Parse(string line)
        {
            string[] f = line.Split('\t');
            if (f.Length < 8)
                throw new FormatException($"Invalid parameter line: {line}");
            var d = new MessageData
            {
                Mnemonic = f[0].Trim(),
                CANCode = int.Parse(f[1], CultureInfo.InvariantCulture),
                ParamType = f[2].Trim().ToLowerInvariant(),
                MaxArrayIndex = int.Parse(f[4], CultureInfo.InvariantCulture),
                _Min = double.Parse(f[5], CultureInfo.InvariantCulture),
                _Max = double.Parse(f[6], CultureInfo.InvariantCulture),
                _Default = double.Parse(f[7], CultureInfo.InvariantCulture),
                Category = f.Length > 8 ? f[8].Trim() : "",
            };
            if (d.ParamType != "cmd" && d.ParamType != "int" && d.ParamType != "long" && d.ParamType != "float" && d.ParamType != "double")
                throw new FormatException($"Invalid parameter type: {line}");
            foreach (char c in f[3].Trim())
            {
                switch (c)
                {
                    case 'A': d.IsAxisRelated = true; break;
                    case 'R': d.ReadOnly = true; break;
                    case 'S': d.IsSaveToFlash = true; break;
                    case 'O': d.OKMotorOn = true; break;
                    case 'I': d.OKInMotion = true; break;
                    case 'D': d.IsDynamicPtr = true; break;
                    case 'W': d.ParamWithFunc = true; break;
                    case '-': break;
                    default:
                        if (c >= '0' && c <= '3') d.UserUnitsGroup = (UUGroups)(c - '0');
                        else throw new FormatException($"Invalid parameter flag '{c}': {line}");
                        break;
                }
            }
            return d;
        }

        public override string ToString() => Mnemonic + (IsArray ? $"[1..{MaxArrayIndex}]" : "");
    }
}
