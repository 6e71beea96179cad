/*
 * The terminal's user shortcuts (a Ctrl key that sends a list of commands) and axes groups (a
 * letter from Q to Z that stands for several axes). Shortcuts live in an XML file, by default
 * Shortcuts.xml under AppDataDir; axes groups are kept in the settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using QualaTix;

namespace GeneralServices
{
    public class ShortcutItem
    {
        public string Name { get; }
        public string Commands { get; }
        /// <summary>
        /// The key's name, as the terminal compares it with the pressed key, e.g. "Q" or "F1".
        /// </summary>
        public string Key { get; }

        public ShortcutItem(string name, string commands, string key)
        {
            Name = name;
            Commands = commands;
            Key = key;
        }
    }

    public class AliasAxis
    {
        public const char FirstCustomAxis = 'Q';
        public const char LastCustomAxis = 'Z';

        public char CustomAxis { get; }
        /// <summary>
        /// The group as typed, e.g. "A,B,D" or "ABD".
        /// </summary>
        public string AxesGroup { get; }
        public List<char> Axes { get; }

        /// <summary>
        /// Throws ArgumentException with the message to show when the letter or the group is not
        /// valid.
        /// </summary>
        public AliasAxis(char customAxis, string axesGroup)
        {
            if (customAxis < FirstCustomAxis || customAxis > LastCustomAxis)
                throw new ArgumentException(Local.AliasAxis_UnsupportedAxis);

            var axes = new List<char>();
            foreach (char c in (axesGroup ?? "").ToUpper())
            {
                if (c == ',' || char.IsWhiteSpace(c))
                    continue;
                if (c < 'A' || c > 'Z')
                    throw new ArgumentException(Local.AliasAxis_InvalidAxisFormat);
                if (c >= FirstCustomAxis)
                    throw new ArgumentException(Local.AliasAxis_UnsupportedGroupAxis);
                if (axes.Contains(c))
                    throw new ArgumentException(Local.AliasAxis_AxisDefinedMoreThanOnce);
                axes.Add(c);
            }
            if (axes.Count == 0)
                throw new ArgumentException(Local.AliasAxis_AtLeastOneAxis);

            CustomAxis = customAxis;
            AxesGroup = axesGroup;
            Axes = axes;
        }
    }

    public sealed class ShortcutsListHandler
    {
        private const string RootStr = "Shortcuts";
        private const string ShortcutStr = "Shortcut";
        private const string NameStr = "Name";
        private const string CommandsStr = "Commands";
        private const string KeyStr = "Key";
        private const string AxesGroupsKey = "Terminal_AxesGroups";

        private static readonly Lazy<ShortcutsListHandler> _Lazy = new Lazy<ShortcutsListHandler>(() => new ShortcutsListHandler());
        public static ShortcutsListHandler Instance => _Lazy.Value;

        /// <summary>
        /// Ctrl keys that the terminal handles itself.
        /// </summary>
        public static IEnumerable<char> UsedShortcuts { get; } = new[] { 'C', 'V', 'E', 'L', 'S', '+', '-', '/' };

        public ObservableCollection<ShortcutItem> ShortcutItems { get; } = new ObservableCollection<ShortcutItem>();
        public ObservableCollection<AliasAxis> AxesGroups { get; } = new ObservableCollection<AliasAxis>();

        private static string DefaultFile => SettingsHandler.Instance.AppDataDir + "Shortcuts.xml";

        private ShortcutsListHandler()
        {
            try
            {
                Load();
            }
            catch (Exception)
            {
                ShortcutItems.Clear();
            }
            LoadAxesGroups();
        }

        /// <summary>
        /// An empty path loads the default file; a missing default file gives an empty list.
        /// </summary>
        public void Load(string path = "")
        {
            ShortcutItems.Clear();
            if (string.IsNullOrEmpty(path) && !System.IO.File.Exists(DefaultFile))
                return;
            foreach (var item in ReadFile(string.IsNullOrEmpty(path) ? DefaultFile : path))
                ShortcutItems.Add(item);
        }

        /// <summary>
        /// Adds the file's shortcuts whose keys are still free; true when some were skipped because
        /// their key is taken.
        /// </summary>
        public bool Append(string path)
        {
            bool hasDuplicates = false;
            foreach (var item in ReadFile(path))
            {
                if (ShortcutItems.Any(d => d.Key == item.Key))
                    hasDuplicates = true;
                else
                    ShortcutItems.Add(item);
            }
            return hasDuplicates;
        }

        /// <summary>
        /// An empty path saves to the default file.
        /// </summary>
        public void Save(string path = "")
        {
            var writer = new XmlTextWriterExt(string.IsNullOrEmpty(path) ? DefaultFile : path, RootStr);
            try
            {
                foreach (var item in ShortcutItems)
                {
                    writer.StartSection(ShortcutStr, 1);
                    writer.WriteNode(NameStr, item.Name, 2);
                    writer.WriteNode(CommandsStr, item.Commands, 2, true);
                    writer.WriteNode(KeyStr, item.Key, 2);
                    writer.EndSection(1);
                }
            }
            finally
            {
                writer.EndDocument();
            }
        }

        /// <summary>
        /// Stored as "Q=ABD;R=CE".
        /// </summary>
        public void SaveAxesGroups()
        {
            SettingsHandler.Instance.SetSettingsData(AxesGroupsKey,
                string.Join(";", AxesGroups.Select(d => d.CustomAxis + "=" + d.AxesGroup)));
        }

        private void LoadAxesGroups()
        {
            foreach (var entry in SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(AxesGroupsKey, "")
                         .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                try
                {
                    AxesGroups.Add(new AliasAxis(entry[0], entry.Substring(2)));
                }
                catch (Exception)
                {
                    // An entry edited by hand into an invalid group is left out.
                }
            }
        }

        private static List<ShortcutItem> ReadFile(string path)
        {
            var doc = new XmlDocument();
            doc.Load(path);
            var items = new List<ShortcutItem>();
            foreach (XmlNode node in doc.GetElementsByTagName(ShortcutStr))
            {
                var values = XmlTextWriterExt.GetAllNamesToInnerTextDict(node.ChildNodes);
                values.TryGetValue(NameStr, out var name);
                values.TryGetValue(CommandsStr, out var commands);
                values.TryGetValue(KeyStr, out var key);
                items.Add(new ShortcutItem(name ?? "", commands ?? "", key ?? ""));
            }
            return items;
        }
    }
}
