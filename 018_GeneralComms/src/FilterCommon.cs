/*
 * Holds the filter-type catalogues and builds the WPF controls that present them: a type combo box
 * and a row of Bode buttons. FiltersDefs maps each filter type number to its name, tooltip and
 * ordered parameter list with units. FiltersDefsDraw reuses types 0 to 8, replaces type 9 and adds
 * type 10. InitTypeCombo fills a ComboBox from either catalogue and appends a disabled Unknown
 * item. InitBodeButtons creates buttons that report their own index through a callback, and
 * UpdateBodeButtons enables only as many buttons as there are filters in use.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GeneralComms
{
    public class FilterCommon
    {
        /// <summary>
        /// Left margin applied to every button except the first, so buttons in a horizontal
        /// StackPanel get 5 units of space between them and none before the first.
        /// </summary>
        private static readonly Thickness _Margin = new Thickness(5, 0, 0, 0);
        /// <summary>
        /// Unit suffixes attached to each filter parameter; the User coefficients in
        /// FiltersDefsDraw use an empty unit instead.
        /// </summary>
        public const string Hz = "[Hz]";
        public const string Deg = "[deg]";
        public const string Db = "[db]";
        public const string Prcnt = "[%]";
        public const string PrcntStr = "percents";

        /// <summary>
        /// Keyed by filter type number, with Index equal to the key. Each Params list gives the
        /// order in which a filter's values are named and shown: for example, type 8 takes
        /// frequency, depth and width in that order.
        /// </summary>
        public static Dictionary<int, FilterDef> FiltersDefs = new Dictionary<int, FilterDef>
        {
            {0, new FilterDef {Index = 0, Name = "NONE", Tooltip = "No filter", Params = new List<FilterParam>()}},
            {1, new FilterDef {Index = 1, Name = "LPF1", Tooltip = "1st order low pass", Params = new List<FilterParam> {new FilterParam("Pole", Hz)}}},
            {2, new FilterDef {Index = 2, Name = "LPF2", Tooltip = "2nd order low pass", Params = new List<FilterParam> {new FilterParam("Pole", Hz), new FilterParam("Damping", Prcnt)}}},
            {3, new FilterDef {Index = 3, Name = "LPF3", Tooltip = "2nd order low pass with zero", Params = new List<FilterParam> {new FilterParam("Pole", Hz), new FilterParam("Damping", Prcnt), new FilterParam("Zero", Hz)}}},
            {4, new FilterDef {Index = 4, Name = "LDLG1", Tooltip = "1st order Lead/Lag", Params = new List<FilterParam> {new FilterParam("Zero", Hz), new FilterParam("Pole", Hz)}}},
            {5, new FilterDef {Index = 5, Name = "LDLG2", Tooltip = "2nd order Lead/Lag", Params = new List<FilterParam> {new FilterParam("Zero1", Hz), new FilterParam("Zero2", Hz), new FilterParam("Pole1", Hz), new FilterParam("Pole2", Hz)}}},
            {6, new FilterDef {Index = 6, Name = "LDLG1FP", Tooltip = "1st order Lead/Lag type 2", Params = new List<FilterParam> {new FilterParam("Pole", Hz), new FilterParam("Phase", Deg)}}},
            {7, new FilterDef {Index = 7, Name = "LDLG2FP", Tooltip = "2nd order Lead/Lag type 2", Params = new List<FilterParam> {new FilterParam("Pole1", Hz), new FilterParam("Phase1", Deg), new FilterParam("Pole2", Hz), new FilterParam("Phase2", Deg)}}},
            {8, new FilterDef {Index = 8, Name = "Notch (or Anti)", Tooltip = "Notch filter (Use negative value at 'Depth' for Anti-Notch filter)", Params = new List<FilterParam> {new FilterParam("Freq.", Hz), new FilterParam("Depth", Db), new FilterParam("Width", Hz)}}},
            {9, new FilterDef {Index = 9, Name = "CLDLG", Tooltip = "Complex Lead/Lag", Params = new List<FilterParam> {new FilterParam("Zero", Hz), new FilterParam("Damping", Prcnt), new FilterParam("Pole", Hz), new FilterParam("Damping", Prcnt)}}}
        };

        /// <summary>
        /// The Draw bi-quad block's catalogue: the same kinds, type 9 with its pole before its zero
        /// as BiQuadHelper reads them, and type 10 whose five coefficients are entered as they are.
        /// </summary>
        public static Dictionary<int, FilterDef> FiltersDefsDraw = FiltersDefs.Where(d => d.Key < 9).Concat(new Dictionary<int, FilterDef>
        {
            {9, new FilterDef {Index = 9, Name = "CLDLG", Tooltip = "Complex Lead/Lag", Params = new List<FilterParam> {new FilterParam("Pole", Hz), new FilterParam("Damping", Prcnt), new FilterParam("Zero", Hz), new FilterParam("Damping", Prcnt)}}},
            {10, new FilterDef {Index = 10, Name = "User", Tooltip = "User defined coefficients", Params = new List<FilterParam> {new FilterParam("b0", ""), new FilterParam("b1", ""), new FilterParam("b2", ""), new FilterParam("a1", ""), new FilterParam("a2", "")}}}
        }).ToDictionary(d => d.Key, d => d.Value);

        /// <summary>
        /// Maps the position/velocity flag to its display text: true gives "Position" and false
        /// gives "Velocity".
        /// </summary>
        public static string CategoryStr(bool isPos)
        {
            return isPos ? "Position" : "Velocity";
        }

        /// <summary>
        /// isDraw picks FiltersDefsDraw, which has the extra User type, instead of FiltersDefs.
        /// </summary>
        public static void InitTypeCombo(ComboBox cbox, bool isDraw = false)
        {
            // Item i is labelled with its position i, not with FilterDef.Index. SelectedIndex
            // therefore stands for the filter type only while the entries come out in key order.
            var filters = (isDraw ? FiltersDefsDraw : FiltersDefs).Select(d => d.Value).ToList();
            for (int i = 0; i < filters.Count; ++i)
                cbox.Items.Add(new ComboBoxItem {Content = $"{i} - {filters[i].Name}", ToolTip = filters[i].Tooltip});
            // A trailing disabled "Unknown" item lets a value with no matching filter be shown
            // without the user being able to pick it; with 10 filters it sits at index 10 (11 for Draw).
            cbox.Items.Add(new ComboBoxItem {Content = DataControlsSync.UnknownStr, IsEnabled = false});
            // Starts on the first entry, "0 - NONE", rather than on no selection.
            cbox.SelectedIndex = 0;
        }

        /// <summary>
        /// Buttons are added both to the caller's list, which UpdateBodeButtons later walks, and to
        /// the panel that displays them, in the same order.
        /// </summary>
        public static void InitBodeButtons(int nButtons,
                                            double width,
                                            List<Button> buttons,
                                            StackPanel spButtons,
                                            System.Action<int> onClick)
        {
            for (int i = 0; i < nButtons; ++i)
            {
                // Every button starts disabled; only UpdateBodeButtons turns them on.
                Button b = new Button { Content = $"Bode {i + 1}", Width = width, IsEnabled = false };
                if (i > 0)
                    b.Margin = _Margin;
                // The for-loop variable is shared across iterations, so a lambda capturing i would
                // see its final value nButtons. Copying it gives each button's handler its own
                // index, so the third button calls onClick(2).
                int tmp = i;
                b.Click += (s, e) => { onClick(tmp); };
                buttons.Add(b);
                spButtons.Children.Add(b);
            }
        }

        /// <summary>
        /// Enables the first numOfFilters buttons, those of the filters in use.
        /// </summary>
        public static void UpdateBodeButtons(List<Button> buttons, int numOfFilters)
        {
            // With 4 buttons and numOfFilters 2, buttons 0 and 1 are enabled and 2 and 3 are
            // disabled. A count of 0 disables all of them.
            for (int i = 0; i < buttons.Count; ++i)
                buttons[i].IsEnabled = i < numOfFilters;
        }
    }
}
