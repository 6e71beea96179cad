/*
 * The controller gains an automatic PIV tuning run may change. Each parameter pairs a controller
 * mnemonic with the text box that the window's upload fills, the value the search starts from and
 * the value it found. Only the used parameters take part: a ParamsRun holds one value per used
 * parameter, in the order of UsedParameters.
 */
using GeneralServices;
using PCSuiteCommons.CustomControls;
using QualaTix;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TuningLib.PIV.AutoPIV
{
    public class OptimizationParam : ViewModelBase
    {
        /// <summary>The controller mnemonic, written after the axis, e.g. "PosGain[1]".</summary>
        public string Param { get; }
        public string Title { get; }

        private bool _IsUsed;
        public bool IsUsed
        {
            get => _IsUsed;
            set => SetProperty(ref _IsUsed, value);
        }

        private double _Value;
        /// <summary>The value a search starts from, and the candidate being measured during one.</summary>
        public double Value
        {
            get => _Value;
            set => SetProperty(ref _Value, value);
        }

        private double _Calculated = double.NaN;
        /// <summary>The value of the chosen run; NaN while there is none.</summary>
        public double Calculated
        {
            get => _Calculated;
            set => SetProperty(ref _Calculated, value);
        }

        private SmartIntTextBox _SITB_Actual;
        /// <summary>The controller's actual value, filled by the window's upload.</summary>
        public SmartIntTextBox SITB_Actual => _SITB_Actual ?? (_SITB_Actual = new SmartIntTextBox());

        public OptimizationParam(string param, string title, bool isUsed)
        {
            Param = param;
            Title = title;
            IsUsed = isUsed;
        }

        public void UpdateFromActual() => Value = SITB_Actual.Value;
    }

    public class OptimizationParams
    {
        public List<OptimizationParam> Parameters { get; } = new List<OptimizationParam>
        {
            new OptimizationParam("PosGain[1]", Local.OptimizationParam_PositionGain, true),
            new OptimizationParam("VelGain[1]", Local.OptimizationParam_VelocityGain, true),
            new OptimizationParam("VelKi[1]", Local.OptimizationParam_VelocityIntegral, true),
            new OptimizationParam("VelFFW[1]", Local.OptimizationParam_VelFeedForward, false),
            new OptimizationParam("AccFFW[1]", Local.OptimizationParam_AccelFeedForward, false),
        };

        public List<OptimizationParam> UsedParameters => Parameters.Where(p => p.IsUsed).ToList();

        /// <summary>The search starts from these values, so each used one must be above zero.</summary>
        public void TryValidate()
        {
            var used = UsedParameters;
            if (used.Count == 0) throw new ArgumentException(Local.OptimizationParams_ParametersSelectedForOptimization);
            var bad = used.FirstOrDefault(p => p.Value <= 0);
            if (bad != null) throw new ArgumentException(bad.Title + ": " + Local.Error_OptimizationParamMustBeGreaterThanZero);
        }

        /// <summary>The values of the used parameters, in the order a ParamsRun holds them.</summary>
        public List<double> GetUsedValues() => UsedParameters.Select(p => p.Value).ToList();

        public void SetParams(ParamsRun run)
        {
            var used = UsedParameters;
            for (int i = 0; i < used.Count; i++) used[i].Value = run.Values[i];
        }

        public void SetCalculated(ParamsRun run)
        {
            var used = UsedParameters;
            for (int i = 0; i < used.Count; i++) used[i].Calculated = run.Values[i];
        }

        public void ClearCalculated() => Parameters.ForEach(p => p.Calculated = double.NaN);

        /// <summary>
        /// The controller takes integers, so each value is rounded: on axis "X" a PosGain of 120.6
        /// gives "XPosGain[1]=121".
        /// </summary>
        public List<string> ToDownloadParams(string axis, ParamsRun run)
        {
            var used = UsedParameters;
            return used.Select((p, i) => $"{axis}{p.Param}={Math.Round(run.Values[i]).ToString(CultureInfo.InvariantCulture)}").ToList();
        }

        /// <summary>Only the choice of parameters is kept; the values come from the controller.</summary>
        public void Save(string key, char s1, char s2) => AutoPivSettings.Save(key, s1, s2, Parameters.Select(p => (p.Param, (object)p.IsUsed)));

        public void Load(string key, char s1, char s2)
        {
            var values = AutoPivSettings.Load(key, s1, s2);
            Parameters.ForEach(p => p.IsUsed = values.GetBool(p.Param, p.IsUsed));
        }
    }

    /// <summary>
    /// Each AutoPIV model keeps its settings as one string under its own key: "name:value" items
    /// joined by ',' (the window passes both separators).
    /// </summary>
    internal static class AutoPivSettings
    {
        public static void Save(string key, char s1, char s2, IEnumerable<(string name, object value)> values)
        {
            var items = values.Select(v => v.name + s2 + Convert.ToString(v.value, CultureInfo.InvariantCulture));
            SettingsHandler.Instance.SetSettingsData(key, string.Join(s1.ToString(), items));
        }

        public static Dictionary<string, string> Load(string key, char s1, char s2)
        {
            var res = new Dictionary<string, string>();
            foreach (var item in SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(key, "").Split(s1))
            {
                // Split at the first separator only, so a value such as a file path keeps its own.
                var kv = item.Split(new[] { s2 }, 2);
                if (kv.Length == 2) res[kv[0]] = kv[1];
            }
            return res;
        }

        public static double GetDouble(this Dictionary<string, string> values, string name, double defaultValue) =>
            values.TryGetValue(name, out var s) && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : defaultValue;

        public static bool GetBool(this Dictionary<string, string> values, string name, bool defaultValue) =>
            values.TryGetValue(name, out var s) && bool.TryParse(s, out var b) ? b : defaultValue;

        public static string GetString(this Dictionary<string, string> values, string name, string defaultValue) =>
            values.TryGetValue(name, out var s) ? s : defaultValue;
    }
}
