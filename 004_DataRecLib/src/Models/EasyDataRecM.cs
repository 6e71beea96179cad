/*
 * The setup behind EasyDataRecView: what a motion page records around its own Begin (which
 * signals, for which axes, how long, an optional 2D chart) and whether the page sets up and starts
 * the recorder by itself. One chart is made per checked item, holding that item for every recorded
 * axis; the 2D chart plots a position of one axis against the same position of another. The
 * XML section and its element names are the ones 022's G-code converter writes for a CNC file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GeneralServices;
using SyvaZo.Services;

namespace DataRecLib.Models
{
    public class EasyDataRecM
    {
        public class Item
        {
            /// <summary>
            /// The XML/settings name is Name + "Checked".
            /// </summary>
            public string Name { get; }
            /// <summary>
            /// {0} is replaced by the CNC group letter.
            /// </summary>
            public string Mnemonic { get; }
            /// <summary>
            /// Recorded for each recorded axis; otherwise once, on the page's axis.
            /// </summary>
            public bool IsPerAxis { get; }
            public string Label { get; set; }
            public bool IsChecked { get; set; }

            public Item(string name, string mnemonic, bool isPerAxis = true)
            {
                Name = name;
                Mnemonic = mnemonic;
                IsPerAxis = isPerAxis;
            }
        }

        public class AxisCheck
        {
            public char Letter { get; }
            public bool IsMember { get; set; }
            public bool IsChecked { get; set; }
            public AxisCheck(char letter) { Letter = letter; }
        }

        public const string SectionXml = "EasyDataRecView";
        /// <summary>
        /// With IsAutoRecTime the setup gives no period and the recorder keeps its own 1 s
        /// (GeneralDataM.SetRecordingData).
        /// </summary>
        public const double DefaultRecTimeSec = 1;
        public const int MaxAxes = 8;

        public bool IsAutoStartRec { get; set; } = true;
        public bool IsAutoSetupRec { get; set; } = true;
        public bool IsAutoRecTime { get; set; } = true;
        public double AutoRecTimeSec { get; set; }
        public bool IsForAllMembers { get; set; } = true;
        public bool IsDisplay2D { get; set; }
        public bool HasDisplay2D { get; }
        public string Display2D_Left { get; set; }
        public string Display2D_Right { get; set; }
        public bool Display2D_PosRef { get; set; } = true;
        public bool Display2D_Pos { get; set; }
        public string Group { get; set; } = "A";

        public List<Item> Items { get; }
        public List<AxisCheck> Axes { get; } = Enumerable.Range(0, MaxAxes).Select(i => new AxisCheck((char)('A' + i))).ToList();
        public IEnumerable<string> AxesLetters => Axes.Where(a => a.IsMember).Select(a => a.Letter.ToString());

        public EasyDataRecM(bool hasDisplay2D, params Item[] typeItems)
        {
            HasDisplay2D = hasDisplay2D;
            IsDisplay2D = hasDisplay2D;
            Items = new List<Item>
            {
                new Item("PosRef", "PosRef") { IsChecked = true },
                new Item("DPosRef", "dPosRef"),
                new Item("CurrRef", "CurrRef"),
                new Item("Pos", "Pos"),
                new Item("Vel", "Vel"),
                new Item("MotorCurr", "MotorCurr"),
            };
            Items.AddRange(typeItems);
        }

        public double RecTimeSec => IsAutoRecTime ? DefaultRecTimeSec : AutoRecTimeSec;

        public int FivePercentOfRecTimeMs => (int)(RecTimeSec * 1000 * 0.05);

        public void SetMemberAxes(List<bool> isMember)
        {
            for (int i = 0; i < MaxAxes; i++)
                Axes[i].IsMember = isMember != null && i < isMember.Count && isMember[i];
        }

        /// <summary>
        /// The member axes, or with IsForAllMembers off the checked ones among them.
        /// </summary>
        public List<char> RecordedAxes() =>
            Axes.Where(a => a.IsMember && (IsForAllMembers || a.IsChecked)).Select(a => a.Letter).ToList();

        /// <summary>
        /// The 2D axes as chosen, else the first two recorded axes; null when there are not two.
        /// </summary>
        public Tuple<char, char> Display2DAxes()
        {
            if (!HasDisplay2D || !IsDisplay2D) return null;
            var axes = RecordedAxes();
            char left = string.IsNullOrEmpty(Display2D_Left) ? (axes.Count > 0 ? axes[0] : ' ') : Display2D_Left[0];
            char right = string.IsNullOrEmpty(Display2D_Right) ? (axes.Count > 1 ? axes[1] : ' ') : Display2D_Right[0];
            return left == ' ' || right == ' ' ? null : Tuple.Create(left, right);
        }

        /// <summary>
        /// "" when the page may go on; with IsAutoSetupRec off the recorder's own setup is used and
        /// nothing is checked here.
        /// </summary>
        public string IsDefinedDataRecValid(int maxCharts)
        {
            if (!IsAutoSetupRec) return "";
            if (!IsAutoRecTime && !(AutoRecTimeSec > 0))
                return "The recording time must be greater than 0.";
            var checkedItems = Items.Where(i => i.IsChecked).ToList();
            if (checkedItems.Any(i => i.IsPerAxis) && RecordedAxes().Count == 0)
                return "No axis is selected for recording.";
            var axes2D = Display2DAxes();
            if (axes2D != null && axes2D.Item1 == axes2D.Item2)
                return "The 2D display needs two different axes.";
            int charts = checkedItems.Count + (axes2D != null ? 1 : 0);
            if (charts == 0)
                return "Nothing is selected for recording.";
            if (charts > maxCharts)
                return $"Up to {maxCharts} charts can be recorded, {charts} are defined.";
            return "";
        }

        public class ChartParams
        {
            public string Name;
            public List<string> Params;
            /// <summary>
            /// The parameter on the x axis (the 2D chart), else null.
            /// </summary>
            public string XParam;
        }

        /// <summary>
        /// The parameter names of each chart: per item its mnemonic for each recorded axis (or once
        /// on axis), then the 2D chart.
        /// </summary>
        public List<ChartParams> GetChartsParams(string axis)
        {
            var charts = new List<ChartParams>();
            var axes = RecordedAxes();
            foreach (var item in Items.Where(i => i.IsChecked))
            {
                string mnemonic = string.Format(item.Mnemonic, Group);
                var names = item.IsPerAxis ? axes.Select(a => a + mnemonic).ToList() : new List<string> { axis + mnemonic };
                charts.Add(new ChartParams { Name = item.Label ?? item.Name, Params = names });
            }
            var axes2D = Display2DAxes();
            if (axes2D != null)
            {
                string pos = Display2D_Pos ? "Pos" : "PosRef";
                charts.Add(new ChartParams { Name = $"{axes2D.Item2}{pos} vs. {axes2D.Item1}{pos}",
                    Params = new List<string> { axes2D.Item2 + pos }, XParam = axes2D.Item1 + pos });
            }
            return charts;
        }

        private IEnumerable<KeyValuePair<string, string>> Values()
        {
            yield return Pair(nameof(IsAutoStartRec), IsAutoStartRec);
            yield return Pair(nameof(IsAutoSetupRec), IsAutoSetupRec);
            yield return Pair(nameof(IsAutoRecTime), IsAutoRecTime);
            yield return Pair(nameof(AutoRecTimeSec), AutoRecTimeSec);
            foreach (var item in Items)
                yield return Pair(item.Name + "Checked", item.IsChecked);
            yield return Pair(nameof(IsForAllMembers), IsForAllMembers);
            foreach (var a in Axes)
                yield return Pair("CHECKB_" + a.Letter, a.IsChecked);
            yield return Pair(nameof(IsDisplay2D), IsDisplay2D);
            yield return Pair("CBOX_2D_Left", Display2D_Left);
            yield return Pair("CBOX_2D_Right", Display2D_Right);
            yield return Pair(nameof(Display2D_PosRef), Display2D_PosRef);
            yield return Pair(nameof(Display2D_Pos), Display2D_Pos);
        }

        private static KeyValuePair<string, string> Pair(string name, object value) =>
            new KeyValuePair<string, string>(name, Convert.ToString(value, CultureInfo.InvariantCulture));

        /// <summary>
        /// A missing or unreadable value keeps the current one.
        /// </summary>
        private void SetValue(string name, string text)
        {
            if (text == null) return;
            bool isBool = bool.TryParse(text, out bool b);
            switch (name)
            {
                case nameof(IsAutoStartRec): if (isBool) IsAutoStartRec = b; return;
                case nameof(IsAutoSetupRec): if (isBool) IsAutoSetupRec = b; return;
                case nameof(IsAutoRecTime): if (isBool) IsAutoRecTime = b; return;
                case nameof(AutoRecTimeSec):
                    if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) AutoRecTimeSec = d;
                    return;
                case nameof(IsForAllMembers): if (isBool) IsForAllMembers = b; return;
                case nameof(IsDisplay2D): if (isBool) IsDisplay2D = b && HasDisplay2D; return;
                case "CBOX_2D_Left": Display2D_Left = text; return;
                case "CBOX_2D_Right": Display2D_Right = text; return;
                case nameof(Display2D_PosRef): if (isBool) Display2D_PosRef = b; return;
                case nameof(Display2D_Pos): if (isBool) Display2D_Pos = b; return;
            }
            if (!isBool) return;
            var item = Items.FirstOrDefault(i => i.Name + "Checked" == name);
            if (item != null) item.IsChecked = b;
            var axis = Axes.FirstOrDefault(a => "CHECKB_" + a.Letter == name);
            if (axis != null) axis.IsChecked = b;
        }

        public void WriteToXml(XmlTextWriterExt writer)
        {
            writer.StartSection(SectionXml, 1);
            foreach (var v in Values())
                writer.WriteNode(v.Key, v.Value, 2, false);
            writer.EndSection(1);
        }

        public void ReadFromXml(string root, XmlHandler reader)
        {
            foreach (var v in Values().ToList())
                SetValue(v.Key, reader.ReadTextNode($"{root}/{SectionXml}/{v.Key}"));
        }

        public void SaveToSettings(string prefix)
        {
            foreach (var v in Values())
                SettingsHandler.Instance.SetSettingsData(prefix + v.Key, v.Value ?? "");
        }

        public void ReadFromSettings(string prefix)
        {
            foreach (var v in Values().ToList())
                SetValue(v.Key, SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(prefix + v.Key, v.Value ?? ""));
        }
    }
}
