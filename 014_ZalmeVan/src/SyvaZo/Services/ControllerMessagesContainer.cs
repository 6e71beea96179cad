/*
 * The controller's parameter database: every mnemonic it knows with its MessageData, looked up by
 * name (as written or upper case) and by CAN code. It is loaded from the database file that ships
 * with the library (Data/SyvaZoParams.db, embedded) when a controller connects, or from a file of
 * the same form for offline use. It also holds the user-units groups that the controller keeps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SyvaZo.InternalServices;
using SyvaZo.Services.UserUnits;

namespace SyvaZo.Services
{
    public class ControllerMessagesContainer
    {
        internal const string DatabaseResource = "SyvaZo.Data.SyvaZoParams.db";
        /// <summary>Characters a user unit name can hold: UUName keeps four ASCII characters per value.</summary>
        private const int UUNameValuesPerAxis = 2;
        private const int CharsPerValue = 4;
        private const string UUFactor = "UUFactor";
        private const string UUName = "UUName";

        public Dictionary<string, MessageData> MnemonicToData { get; } = new Dictionary<string, MessageData>();
        public Dictionary<string, MessageData> MnemonicAsIsToData { get; } = new Dictionary<string, MessageData>();
        public Dictionary<int, MessageData> CanCodeToData { get; } = new Dictionary<int, MessageData>();
        public HashSet<string> AllMnemonicsHashLow { get; } = new HashSet<string>();
        public List<string> AllMnemonics { get; } = new List<string>();
        /// <summary>The parameters by their category, in database order.</summary>
        public List<MessagesCategory> CategoriesList { get; } = new List<MessagesCategory>();

        public bool UserUnitsSupported => Contains(UUFactor) && Contains(UUName);

        private readonly Dictionary<UUGroups, UserUnitGroup> _UserUnits = new Dictionary<UUGroups, UserUnitGroup>();
        /// <summary>The API whose controller this database describes; null for an offline database.</summary>
        private readonly CommAPI _Api;

        public ControllerMessagesContainer() { }

        internal ControllerMessagesContainer(CommAPI api) => _Api = api;

        /// <summary>
        /// Loads the database that ships with the library. Returns an error text, or "" on success.
        /// </summary>
        internal string InitContainer()
        {
            using Stream s = typeof(ControllerMessagesContainer).Assembly.GetManifestResourceStream(DatabaseResource);
            if (s == null)
                return $"Parameter database {DatabaseResource} is missing";
            using var reader = new StreamReader(s);
            return InitContainer(reader);
        }

        /// <summary>
        /// Loads a parameter database file. Returns an error text, or "" on success.
        /// </summary>
        public string InitContainerFromFile(string fileName)
        {
            try
            {
                using var reader = new StreamReader(fileName);
                return InitContainer(reader);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        private string InitContainer(TextReader reader)
        {
            Clear();
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (string.IsNullOrWhiteSpace(line) || line[0] == '#' || line[0] == '@' || line[0] == '$')
                        continue;
                    Add(MessageData.Parse(line));
                }
                return "";
            }
            catch (Exception ex)
            {
                Clear();
                return ex.Message;
            }
        }

        private void Add(MessageData d)
        {
            MnemonicToData.Add(d.Mnemonic.ToUpperInvariant(), d);
            MnemonicAsIsToData.Add(d.Mnemonic, d);
            if (!d.IsCommand || d.CANCode != 0)
                CanCodeToData[d.CANCode] = d;
            AllMnemonicsHashLow.Add(d.Mnemonic.ToLowerInvariant());
            AllMnemonics.Add(d.Mnemonic);
            if (d.Category.Length > 0)
            {
                var c = CategoriesList.FirstOrDefault(x => x.CategoryName == d.Category);
                if (c == null)
                    CategoriesList.Add(c = new MessagesCategory(d.Category));
                c.MessagesList.Add(d.Mnemonic);
            }
        }

        internal void Clear()
        {
            MnemonicToData.Clear();
            MnemonicAsIsToData.Clear();
            CanCodeToData.Clear();
            AllMnemonicsHashLow.Clear();
            AllMnemonics.Clear();
            CategoriesList.Clear();
            _UserUnits.Clear();
        }

        public bool Contains(string mnemonic) => mnemonic != null && AllMnemonicsHashLow.Contains(mnemonic.ToLowerInvariant());

        /// <summary>
        /// The data of a mnemonic written without axis and index, in any case; null when unknown.
        /// </summary>
        public MessageData GetDataFromMnemonic(string mnemonic) => mnemonic != null && MnemonicToData.TryGetValue(mnemonic.ToUpperInvariant(), out var d) ? d : null;

        /// <summary>
        /// The mnemonic that holds the profile jerk on this controller.
        /// </summary>
        public string GetJerkMessage() => Contains("Jerk") ? "Jerk" : "Smooth";

        #region User units
        public int MaxUserUnitNameLen(UUGroups group) => UUNameValuesPerAxis * CharsPerValue;

        /// <summary>
        /// The group with the units the controller holds for each motor axis, read on first use;
        /// null when the controller has no user units or no parameter belongs to the group.
        /// </summary>
        public UserUnitGroup TryGetUserUnitsGroup(UUGroups group)
        {
            if (!UserUnitsSupported)
                return null;
            if (_UserUnits.TryGetValue(group, out var g))
                return g;
            var mnemonics = AllMnemonics.Where(m => MnemonicAsIsToData[m].UserUnitsGroup == group).ToList();
            if (mnemonics.Count == 0)
                return null;
            g = new UserUnitGroup(group, mnemonics);
            CommAPI api = _Api;
            if (api != null && api.IsConnected)
            {
                for (int i = 0; i < api.IdentityContainer.NumOfMotorAxes; i++)
                {
                    char axis = i.ToAxis();
                    var factor = api.SendReceiveRaw($"{axis}{UUFactor}[{(int)group + 1}]");
                    if (factor.IsError || !int.TryParse(factor.MsgReceived, out int factorBits))
                        continue;
                    var name = new System.Text.StringBuilder();
                    for (int w = 0; w < UUNameValuesPerAxis; w++)
                    {
                        var part = api.SendReceiveRaw($"{axis}{UUName}[{(int)group * UUNameValuesPerAxis + w + 1}]");
                        if (!part.IsError && int.TryParse(part.MsgReceived, out int packed))
                            name.Append(UnpackChars(packed));
                    }
                    float f = factorBits.IntToFloat();
                    g.SetAxisUnits(axis, new UserUnitAxis(name.ToString(), f == 0 ? 1 : f));
                }
            }
            _UserUnits[group] = g;
            return g;
        }

        /// <summary>
        /// Writes the units name and factor of one axis of a group to the controller and keeps
        /// them for the conversion CommAPI applies.
        /// </summary>
        public UUErrors TrySetUnitsSync(CommAPI api, UUGroups group, char axis, string units, double factor)
        {
            units ??= "";
            if (units.Length > MaxUserUnitNameLen(group) || units.Any(c => c > 127))
                return UUErrors.InvalidName;
            if (factor <= 0 || double.IsNaN(factor) || double.IsInfinity(factor))
                return UUErrors.InvalidFactor;
            var g = TryGetUserUnitsGroup(group);
            if (g == null)
                return UUErrors.GroupNotSupported;
            if (units.Length > 0 && g.AxesUnits.Any(a => a.Key != axis && a.Value.Units == units && a.Value.Factor != factor))
                return UUErrors.DuplicateName;

            var r = api.SendReceiveRaw($"{axis}{UUFactor}[{(int)group + 1}]={((float)factor).FloatToInt()}");
            if (r.IsError)
                return UUErrors.CommsError;
            for (int w = 0; w < UUNameValuesPerAxis; w++)
            {
                string part = units.Length > w * CharsPerValue ? units.Substring(w * CharsPerValue, Math.Min(CharsPerValue, units.Length - w * CharsPerValue)) : "";
                r = api.SendReceiveRaw($"{axis}{UUName}[{(int)group * UUNameValuesPerAxis + w + 1}]={PackChars(part)}");
                if (r.IsError)
                    return UUErrors.CommsError;
            }
            g.SetAxisUnits(axis, new UserUnitAxis(units, factor));
            return UUErrors.None;
        }

        /// <summary>
        /// The units factor that applies to a value of this mnemonic on this axis, or null.
        /// </summary>
        internal double? GetUserUnitsFactor(char axis, string mnemonic)
        {
            var d = GetDataFromMnemonic(mnemonic);
            if (d?.UserUnitsGroup == null || !_UserUnits.TryGetValue(d.UserUnitsGroup.Value, out var g))
                return null;
            return g.AxisUnits(axis)?.Factor;
        }

        private static int PackChars(string s)
        {
            int v = 0;
            for (int i = 0; i < CharsPerValue; i++)
                v |= (i < s.Length ? (byte)s[i] : 0) << (8 * (CharsPerValue - 1 - i));
            return v;
        }

        private static string UnpackChars(int v)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < CharsPerValue; i++)
            {
                char c = (char)((v >> (8 * (CharsPerValue - 1 - i))) & 0xFF);
                if (c == 0) break;
                sb.Append(c);
            }
            return sb.ToString();
        }
        #endregion User units
    }

    public class MessagesCategory
    {
        public string CategoryName { get; }
        public List<string> MessagesList { get; } = new List<string>();

        public MessagesCategory(string name) => CategoryName = name;
    }
}
