/*
 * Builds standard chart setups for one axis from a main category, up to three additional
 * categories and a time choice. Categories are the string constants of ChartCategories, and each
 * maps to fixed controller mnemonics and to a trigger signal and level. Vectors go either into
 * four separate charts or into one shared chart. Connect fills the axis list, which oscilloscope
 * mode needs because CanExecute requires a selected axis there. The selections are saved to and
 * loaded from an XML section whose element names are the property names.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Xml;
using MultiLang = QualaTix.Local;

namespace DataRecLib.Models
{
    public static class ChartCategories
    {
        public const string Positions = "Positions";
        public const string Velocities = "Velocities";
        public const string Forces = "Forces";
        public const string Currents = "Currents";
        public const string Voltages = "Voltages";
        public const string PositionError = "Pos. Error";
        public const string FaultStatus = "Fault Status";
        public const string MotionStatus = "Motion Status";
        public const string Analog = "Analog";
        public const string Digital = "Digital";

        /// <summary>
        /// Finds the controller category that lists the mnemonic, ignoring any array index and
        /// letter case: "AScopeStatus[2]" is looked up as "AScopeStatus". The first matching
        /// category wins; an empty input, no loaded categories or no match gives null.
        /// </summary>
        public static string GetCategoryForMnemonic(string mnemonic)
        {
            if (string.IsNullOrEmpty(mnemonic))
                return null;

            var baseMnemonic = mnemonic.Contains("[") ? mnemonic.Substring(0, mnemonic.IndexOf('[')) : mnemonic;
            var categoriesList = CommAPIWrapper.MessagesContainer?.CategoriesList;
            if (categoriesList == null || categoriesList.Count == 0)
                return null;

            foreach (var category in categoriesList)
            {
                if (category.MessagesList.Any(m =>
                    m.Equals(baseMnemonic, StringComparison.OrdinalIgnoreCase)))
                    return category.CategoryName;
            }

            return null;
        }

        /// <summary>
        /// Maps the constant names and their singular or spaced aliases, case-insensitively, to
        /// localized chart titles; "velocity", for example, gives ChartM_Velocities. Any other
        /// text, such as Analog, comes back unchanged, and an empty input gives null.
        /// </summary>
        public static string GetLocalizedCategoryName(string category)
        {
            if (string.IsNullOrEmpty(category))
                return null;

            if (category.Equals(Positions, StringComparison.OrdinalIgnoreCase) ||
                category.Equals("Position", StringComparison.OrdinalIgnoreCase))
                return QualaTix.Local.ChartM_Positions;
            if (category.Equals(Velocities, StringComparison.OrdinalIgnoreCase) ||
                category.Equals("Velocity", StringComparison.OrdinalIgnoreCase))
                return QualaTix.Local.ChartM_Velocities;
            if (category.Equals(Forces, StringComparison.OrdinalIgnoreCase) ||
                category.Equals("Force", StringComparison.OrdinalIgnoreCase))
                return QualaTix.Local.ChartM_Forces;
            if (category.Equals(Currents, StringComparison.OrdinalIgnoreCase) ||
                category.Equals("Current", StringComparison.OrdinalIgnoreCase))
                return QualaTix.Local.ChartM_Currents;
            if (category.Equals(Voltages, StringComparison.OrdinalIgnoreCase) ||
                category.Equals("Voltage", StringComparison.OrdinalIgnoreCase))
                return QualaTix.Local.ChartM_Voltages;
            if (category.Equals(PositionError, StringComparison.OrdinalIgnoreCase) ||
                category.Equals("Position Error", StringComparison.OrdinalIgnoreCase) ||
                category.Equals("PosError", StringComparison.OrdinalIgnoreCase))
                return QualaTix.Local.ChartM_PositionError;

            return category;
        }
    }

    public class SuggestVectorsModel : ViewModelBase
    {
        #region Consts

        /// <summary>
        /// Selection value meaning an additional chart is not used.
        /// </summary>
        internal const string None = nameof(None);

        #endregion

        #region Static lists

        /// <summary>
        /// Positions is offered only as a main choice, and fault and motion status only as
        /// additional choices, matching the cases handled in SetVectorsToCharts and
        /// SetAdditionalChart.
        /// </summary>
        internal static List<string> MainItems { get; } = new List<string>()
        {
            ChartCategories.Positions,
            ChartCategories.Velocities,
            ChartCategories.Forces,
            ChartCategories.Currents,
            ChartCategories.Voltages,
            ChartCategories.PositionError
        };
        internal static List<string> MoreItems { get; } = new List<string>()
        {
            ChartCategories.Velocities,
            ChartCategories.Forces,
            ChartCategories.Currents,
            ChartCategories.Voltages,
            ChartCategories.PositionError,
            ChartCategories.FaultStatus,
            ChartCategories.MotionStatus
        };

        #endregion

        #region Main items

        private string _MainSelectedItem;
        public string MainSelectedItem
        {
            get => _MainSelectedItem;
            set => SetProperty(ref _MainSelectedItem, value);
        }
        private string _MoreSelectedItem_1;
        public string MoreSelectedItem_1
        {
            get => _MoreSelectedItem_1;
            set => SetProperty(ref _MoreSelectedItem_1, value);
        }
        private string _MoreSelectedItem_2;

        public string MoreSelectedItem_2
        {
            get => _MoreSelectedItem_2;
            set => SetProperty(ref _MoreSelectedItem_2, value);
        }

        private string _MoreSelectedItem_3;

        public string MoreSelectedItem_3
        {
            get => _MoreSelectedItem_3;
            set => SetProperty(ref _MoreSelectedItem_3, value);
        }

        /// <summary>
        /// -1 means no time chosen, which keeps CanExecute false.
        /// </summary>
        private int _TimeSelectedIdx = -1;
        public int TimeSelectedIdx
        {
            get => _TimeSelectedIdx;
            set => SetProperty(ref _TimeSelectedIdx, value);
        }

        #region SelectedAsix

        private string _SelectedAxis;
        public string SelectedAxis
        {
            get => _SelectedAxis;
            set => SetProperty(ref _SelectedAxis, value);
        }
        /// <summary>
        /// Filled by Connect; the setter raises no change, so Connect notifies by hand.
        /// </summary>
        public List<string> Axes { get; private set; }

        #endregion //SelectedAsix    

        public ICommand ApplyCommand { get; set; }

        #endregion

        #region Checks

        internal bool IsPositions => MainSelectedItem == ChartCategories.Positions;
        internal bool IsPosErr => MainSelectedItem == ChartCategories.PositionError;

        #endregion

        #region Time

        /// <summary>
        /// Indexes 0 to 3 give 0.1, 0.5, 1 and 2 seconds; any other index, including the unselected
        /// -1, gives 5.
        /// </summary>
        internal double DurationSec 
        { 
            get
            {
                return TimeSelectedIdx == 0 ? 0.1
                     : TimeSelectedIdx == 1 ? 0.5
                     : TimeSelectedIdx == 2 ? 1
                     : TimeSelectedIdx == 3 ? 2
                     : 5;
            }
        }

        #endregion

        /// <summary>
        /// The second and third additional items may stay null; an axis is required only in
        /// oscilloscope mode.
        /// </summary>
        public bool CanExecute => MainSelectedItem != null
                               && MoreSelectedItem_1 != null
                               && TimeSelectedIdx >= 0
                               && (!Oscilloscope || SelectedAxis != null);

        #region MinMax resolution

        public const string SuggestVectorsS = "SuggestVectors";
        private double _MinMaxResolveProgress;
        public double MinMaxResolveProgress
        {
            get => _MinMaxResolveProgress;
            set => SetProperty(ref _MinMaxResolveProgress, value);
        }

        private bool _MinMaxResolveInProgress;
        public bool MinMaxResolveInProgress
        {
            get => _MinMaxResolveInProgress;
            set => SetProperty(ref _MinMaxResolveInProgress, value);
        }

        #endregion

        /// <summary>
        /// These names are also the XML element names, so renaming a property changes the saved
        /// format and files written earlier would no longer match.
        /// </summary>
        private const string MainSelectedItemS = nameof(MainSelectedItem);
        private const string MoreSelectedItem_1S = nameof(MoreSelectedItem_1);
        private const string MoreSelectedItem_2S = nameof(MoreSelectedItem_2);
        private const string MoreSelectedItem_3S = nameof(MoreSelectedItem_3);
        private const string TimeSelectedIdxS = nameof(TimeSelectedIdx);
        private const string SelectedAxisS = nameof(SelectedAxis);

        /// <summary>
        /// Decides whether an axis is required and is passed into every chart and vector this model
        /// creates.
        /// </summary>
        public bool Oscilloscope
        {
            get => _Oscilloscope;
            set => SetProperty(ref _Oscilloscope, value);
        }
        private bool _Oscilloscope;

        public SuggestVectorsModel(bool oscilloscope)
        {
            Oscilloscope = oscilloscope;
        }

        /// <summary>
        /// Refuses any selection that includes Forces when the controller has no ForceRef message,
        /// telling the user in a modal dialog.
        /// </summary>
        public bool ForceSupported()
        {
            if (!CommAPIWrapper.MessagesContainer.Contains("ForceRef")
                && (MainSelectedItem == ChartCategories.Forces
                    || MoreSelectedItem_1 == ChartCategories.Forces
                    || MoreSelectedItem_2 == ChartCategories.Forces
                    || MoreSelectedItem_3 == ChartCategories.Forces))
            {
                ModalDialogHandler.Instance.Show(GeneralDataM.DataRecStr, MultiLang.Format(MultiLang.ConfigView_ForceControlModeNotSupported, "Force"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Axis names come from the zero-based axis count through ToAxisStr; the given axis is
        /// selected without checking that it is in the list.
        /// </summary>
        public void Connect(string axis)
        {
            Axes = new List<string>();
            for (int a = 0; a < CommAPIWrapper.IdentityContainer.NumberOfAxes; a++)
                Axes.Add(SyvaZoAxisHelper.ToAxisStr(a));

            SelectedAxis = axis;
            OnPropertyChanged(nameof(Axes));
            OnPropertyChanged(SelectedAxisS);
        }

        /// <summary>
        /// Positions keep the caller's level, velocities use 1000, forces, currents and voltages
        /// 100, and position error triggers on MotionStat at 0. A null item or an additional-only
        /// item such as FaultStatus throws ArgumentOutOfRangeException.
        /// </summary>
        public void GetParamAndTriggerVal(double currentTV, out string p, out double tv)    //signal 0
        {
            switch (MainSelectedItem)
            {
                case ChartCategories.Positions:
                    p = "PosRef";
                    tv = currentTV;
                    return;
                case ChartCategories.Velocities:
                    p = "dPosRef";
                    tv = 1000;
                    return;
                case ChartCategories.Forces:
                    p = "ForceRef";
                    tv = 100;
                    return;
                case ChartCategories.Currents:
                    p = "CurrRef";
                    tv = 100;
                    return;
                case ChartCategories.Voltages:
                    p = "Va";
                    tv = 100;
                    return;
                case ChartCategories.PositionError:
                    p = "MotionStat";
                    tv = 0;
                    return;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The same chart is passed four times, so the main and additional vectors all collect in
        /// it and its vector list is returned.
        /// </summary>
        public List<DataRecVectorM> GetSelectedVectors()
        {
            var chartM = new DataRecVectorsChartM(Oscilloscope);
            SetVectorsToCharts(SelectedAxis, new List<DataRecVectorsChartM> { chartM, chartM, chartM, chartM });
            return chartM.Vectors;
        }

        /// <summary>
        /// Index 0 takes the main selection and 1 to 3 the additional ones, so the list needs at
        /// least four entries. An unknown main item adds no vectors, but the chart still gets the
        /// default title.
        /// </summary>
        public void SetVectorsToCharts(string axis, List<DataRecVectorsChartM> dataRecChartMs)
        {
            switch (MainSelectedItem)
            {
                case ChartCategories.Positions:
                    SetPosVectors(axis, dataRecChartMs[0]);
                    break;
                case ChartCategories.Velocities:
                    SetVelVectors(axis, dataRecChartMs[0]);
                    break;
                case ChartCategories.Forces:
                    SetForceVectors(axis, dataRecChartMs[0]);
                    break;
                case ChartCategories.Currents:
                    SetCurrVectors(axis, dataRecChartMs[0]);
                    break;
                case ChartCategories.Voltages:
                    SetVoltVectors(axis, dataRecChartMs[0]);
                    break;
                case ChartCategories.PositionError:
                    SetPosErrVector(axis, dataRecChartMs[0]);
                    break;
            }
            dataRecChartMs[0].UseDefaultTitle = true;

            SetAdditionalChart(axis, dataRecChartMs[1], MoreSelectedItem_1);
            SetAdditionalChart(axis, dataRecChartMs[2], MoreSelectedItem_2);
            SetAdditionalChart(axis, dataRecChartMs[3], MoreSelectedItem_3);
        }

        /// <summary>
        /// None disables the chart; a null or unknown item adds nothing but still gets the default
        /// title, since the final check skips only None.
        /// </summary>
        private void SetAdditionalChart(string axis, DataRecVectorsChartM chart, string additionalItem)
        {
            switch (additionalItem)
            {
                case None:
                    chart.IsChartEnabled = false;
                    break;
                case ChartCategories.Velocities:
                    SetVelVectors(axis, chart);
                    break;
                case ChartCategories.Forces:
                    SetForceVectors(axis, chart);
                    break;
                case ChartCategories.Currents:
                    SetCurrVectors(axis, chart);
                    break;
                case ChartCategories.Voltages:
                    SetVoltVectors(axis, chart);
                    break;
                case ChartCategories.PositionError:
                    SetPosErrVector(axis, chart);
                    break;
                case ChartCategories.FaultStatus:
                    chart.UseDefaultTitle = true;
                    // Status charts hold a single vector: ConFlt for faults, MotionStat for
                    // motion.
                    AddVector(chart, axis, "ConFlt");
                    break;
                case ChartCategories.MotionStatus:
                    chart.UseDefaultTitle = true;
                    AddVector(chart, axis, "MotionStat");
                    break;
            }

            if (additionalItem != None)
                chart.UseDefaultTitle = true;
        }

        /// <summary>
        /// Each setter adds a reference vector and its measured value, such as PosRef with Pos;
        /// position error adds PosErr alone.
        /// </summary>
        private void SetPosVectors(string axis, DataRecVectorsChartM chartM)
        {
            chartM.UseDefaultTitle = true;
            AddVector(chartM, axis, "PosRef");
            AddVector(chartM, axis, "Pos");
        }

        private void SetVelVectors(string axis, DataRecVectorsChartM chartM)
        {
            chartM.UseDefaultTitle = true;
            AddVector(chartM, axis, "dPosRef");
            // Vel is added at array index 3, while all other vectors use index 0.
            AddVector(chartM, axis, "Vel", 3);
        }

        private void SetForceVectors(string axis, DataRecVectorsChartM chartM)
        {
            chartM.UseDefaultTitle = true;
            AddVector(chartM, axis, "ForceRef");   
            AddVector(chartM, axis, "Force");
        }

        private void SetCurrVectors(string axis, DataRecVectorsChartM chartM)
        {
            chartM.UseDefaultTitle = true;
            AddVector(chartM, axis, "CurrRef");
            AddVector(chartM, axis, "MotorCurr"); 
        }

        private void SetVoltVectors(string axis, DataRecVectorsChartM chartM)
        {
            chartM.UseDefaultTitle = true;
            AddVector(chartM, axis, "Va");
            AddVector(chartM, axis, "Vb");
        }

        private void SetPosErrVector(string axis, DataRecVectorsChartM chartM)
        {
            chartM.UseDefaultTitle = true;
            AddVector(chartM, axis, "PosErr");
        }

        /// <summary>
        /// Every vector carries this model's oscilloscope flag.
        /// </summary>
        private void AddVector(DataRecVectorsChartM chartM, string axis, string param, int idx = 0) =>
            chartM.AddVector(new DataRecVectorM(axis, param, idx, Oscilloscope), true);

        /// <summary>
        /// Writes one SuggestVectors section with each selection one tab deeper; TimeSelectedIdx is
        /// stored as text.
        /// </summary>
        internal void SaveToXml(XmlTextWriterExt writer, int nTabs)
        {
            writer.StartSection(SuggestVectorsS, nTabs);

            writer.WriteNode(MainSelectedItemS, MainSelectedItem, nTabs + 1);
            writer.WriteNode(MoreSelectedItem_1S, MoreSelectedItem_1, nTabs + 1);
            writer.WriteNode(MoreSelectedItem_2S, MoreSelectedItem_2, nTabs + 1);
            writer.WriteNode(MoreSelectedItem_3S, MoreSelectedItem_3, nTabs + 1);
            writer.WriteNode(TimeSelectedIdxS, TimeSelectedIdx.ToString(), nTabs + 1);
            writer.WriteNode(SelectedAxisS, SelectedAxis, nTabs + 1);

            writer.EndSection(nTabs);
        }

        /// <summary>
        /// Child elements are matched by name: unknown ones are skipped and missing ones leave
        /// current values. A time index that is not an integer keeps the old one, and no loaded
        /// text is checked against the item or axis lists.
        /// </summary>
        internal void LoadFromXml(XmlNode node)
        {
            foreach (XmlNode n in node.ChildNodes)
                switch (n.Name)
                {
                    case MainSelectedItemS:
                        MainSelectedItem = n.InnerText;
                        break;
                    case MoreSelectedItem_1S:
                        MoreSelectedItem_1 = n.InnerText;
                        break;
                    case MoreSelectedItem_2S:
                        MoreSelectedItem_2 = n.InnerText;
                        break;
                    case MoreSelectedItem_3S:
                        MoreSelectedItem_3 = n.InnerText;
                        break;
                    case TimeSelectedIdxS:
                        if (int.TryParse(n.InnerText, out int x))
                            TimeSelectedIdx = x;
                        break;
                    case SelectedAxisS:
                        SelectedAxis = n.InnerText;
                        break;
                }
        }
    }
}
