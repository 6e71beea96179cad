/*
 * WPF dialog that derives physical parameters (Jm, Jl, K, D1, D2 per flexible link, and Kf) from
 * an identified plant gain, a low-pass frequency and anti-resonance/resonance pairs, together with
 * the motor type, encoder resolution and Kt the user enters. Each input change runs Calculate,
 * which rebuilds the bound PhysRes list and writes the inputs back into the PhysicalPropsM passed
 * in. Method 0 models the one selected pair; method 1 solves a triangular system over all pairs.
 * _Loading suppresses Calculate until every control is set, then one calculation runs and
 * DataChanged is reset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DesignIdentCommon.Models;
using PCSuiteCommons.CustomControls;
using MathNet.Numerics.LinearAlgebra;

namespace DesignIdentCommon
{
    /// <summary>
    /// Interaction logic for PhysicalPropertiesWnd.xaml
    /// </summary>
    public partial class PhysicalPropertiesWnd: Window
    {
        /// <summary>
        /// These three are set only by the constructor and feed every calculation.
        /// </summary>
        readonly double _Gain = 0;
        readonly double _LpFreqRad = 0;
        readonly PhysicalPropsM _PPD = null;

        readonly bool _Loading;
        const string InvalidData = "Invalid input data...";
        internal PhysicalPropertiesWnd(PhysicalPropsM ppd, double gain, double lpFreq, List<AntiResResPairM> pairs)
        {
            _Loading = true;
            _PPD = ppd;
            _Gain = gain;
            // Hz to rad/s; e.g. 10 Hz gives about 62.83.
            _LpFreqRad = lpFreq * 2 * Math.PI;
            AResResPairs = pairs;
            InitializeComponent();

            // The window position is restored on load and saved on close under the same settings
            // key.
            Loaded += (s, e) =>
            {
                GeneralServices.WindowPositionHelper.RestoreWindowPosition(this, "Model_PhysicalPropertiesWindowLocation", null);
            };
            Closing += (s, e) =>
            {
                GeneralServices.WindowPositionHelper.SaveWindowPosition(this, "Model_PhysicalPropertiesWindowLocation");
            };

            this.DataContext = this;
            TBLOCK_MultLinkNote.Visibility = Visibility.Collapsed;
            TBLOCK_MultLinkPPNote.Visibility = Visibility.Collapsed;

            // The multi-link controls appear only with more than one pair.
            bool isMulti = pairs.Count > 1;
            BTN_MultLink.Visibility = isMulti ? Visibility.Visible : Visibility.Collapsed;
            SP_MultLink.Visibility = isMulti ? Visibility.Visible : Visibility.Collapsed;
            LBL_FlexLink.Content = isMulti ? "Select dominant flexible link:" : "Flexible link:";

            CBOX_AnaMethod.SelectionChanged += CBOX_AnaMethod_SelectionChanged;
            // A single pair forces method 0; otherwise the stored choice is used, defaulting to 0.
            // The handler is attached first so setting the index runs its visibility updates,
            // while its Calculate returns early because _Loading is still true.
            CBOX_AnaMethod.SelectedIndex = isMulti ? 
                GeneralServices.SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("PhysicalProperties_Method", 0) : 0;

            CBOX_Motor.SelectionChanged += CBOX_Motor_SelectionChanged;
            CBOX_Motor.SelectedIndex = ppd.MotorType;

            SITB_EncRes.Value = ppd.EncRes;
            SDTB_Kt.Value = ppd.Kt;
            CBOX_KtUnits.SelectedIndex = ppd.KtUnitsIdx;
            CBOX_KtUnits.SelectionChanged += (s, e) =>
            {
                Calculate();
            };

            SITB_EncRes.DataChangedEvent += (stb) =>
            {
                Calculate();
            };
            SDTB_Kt.DataChangedEvent += (stb) =>
            {
                Calculate();
            };
            // The first real calculation runs here; DataChanged is then reset so that only user
            // edits mark the data as changed.
            _Loading = false;
            Calculate();
            DataChanged = false;
        }

        private void CBOX_Motor_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Unit labels switch between linear (N, m) and rotary (Nm, rev, rad) forms.
            CBI_Arms.Content = IsLinear ? "[N/Arms]" : "[Nm/Arms]";
            CBI_A.Content = IsLinear ?  "[N/A]" : "[Nm/A]";
            LBL_EncResUnits.Content = IsLinear ? "[counts/m]" : "[counts/rev.]";
            LBL_KfUnits.Content = IsLinear ? "[N/(m/sec)]" : "[Nm/(rad/sec)]";
            Calculate();
        }

        private void CBOX_AnaMethod_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            GeneralServices.SettingsHandler.Instance.SetSettingsData("PhysicalProperties_Method", CBOX_AnaMethod.SelectedIndex.ToString());
            SP_FlexLinkSetup.Visibility = (CBOX_AnaMethod.SelectedIndex == 0) ?
                Visibility.Visible : Visibility.Collapsed;
            BTN_MultLink.Visibility = (CBOX_AnaMethod.SelectedIndex == 0) ?
                Visibility.Collapsed : Visibility.Visible;
            BTN_MultLink.ForceHideInfo();
            Calculate(); 
        }

        private void SelectedPair_Checked(object sender, RoutedEventArgs e)
        {
            Calculate();
        }

        private void BTN_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region Calculate & Result's Results
        /// <summary>
        /// Rebuilds PhysRes from scratch. A zero encoder resolution or Kt shows the invalid marker
        /// and returns before anything is written back to _PPD.
        /// </summary>
        void Calculate()
        {
            if (_Loading)
                return;
            DataChanged = true;
            PhysRes.Clear();
            if (SITB_EncRes.Value == 0 || SDTB_Kt.Value == 0)
            {
                TBOX_Kf.Text = InvalidData;
                PhysRes.Add(new PhysicalPropsResultsM(IsLinear, InvalidData));
                return;
            }

            // M has ones where j < N-i, e.g. for N=3 the rows are [1,1,1], [1,1,0], [1,0,0], so
            // row i sums the first N-i unknowns. V[0] is the total KtEncGain/_Gain and each later
            // V[i] scales the one before by (wAres/wRes)² of pair i-1. Solving gives x0 = V[2], x1
            // = V[1]-V[2], x2 = V[0]-V[1].
            if (CBOX_AnaMethod.SelectedIndex == 1)
            {
                int ResNumber = AResResPairs.Count + 1;
                Matrix<double> M = Matrix<double>.Build.Dense(ResNumber, ResNumber, 0);
                for (int i = 0; i < ResNumber; i++)
                    for (int j = 0; j < ResNumber; j++)
                        M[i, j] = j < ResNumber - i ? 1 : 0;
                Vector<double> V = Vector<double>.Build.DenseOfArray(new double[ResNumber]);
                V[0] = GetKtEncGain() / _Gain;
                for (int i = 1; i < ResNumber; i++)
                {
                    var pair = AResResPairs[i - 1];
                    V[i] = V[i - 1] * (Math.Pow((pair.ARes.Frequency * Math.PI * 2), 2) /
                                       Math.Pow((pair.Res.Frequency * Math.PI * 2), 2));
                }

                var solveRes = M.Solve(V);
                TBOX_Kf.Text = EngineeringFormat.Sci(GetKf(), 3);
                // For pair i, Jl is element N-1-i and Jm is the sum of all elements before it.
                // Inserting at the front leaves PhysRes in ascending link order, 1 to N-1.
                for (int i = 0; i < solveRes.Count - 1; i++)
                {
                    double Jl = solveRes[solveRes.Count - i - 1];
                    double Jm = 0;
                    for (int j = 0; j < solveRes.Count - i - 1; j++)
                        Jm += solveRes[j];

                    double K = GetK(AResResPairs[i], Jl);
                    double D1 = GetD1(AResResPairs[i], Jl, Jm);
                    double D2 = GetD2(AResResPairs[i], Jl);

                    PhysRes.Insert(0, new PhysicalPropsResultsM(solveRes.Count - 1 - i, IsLinear, Jm, Jl, K, D1, D2));
                }
            }
            else if (CBOX_AnaMethod.SelectedIndex == 0)
            {
                // method A-B-E
                var selectedPair = AResResPairs.FirstOrDefault(d => d.IsSelected);

                double w_Res = (selectedPair.Res.Frequency * Math.PI * 2);
                double w_Ares = (selectedPair.ARes.Frequency * Math.PI * 2);
                double wRes2 = Math.Pow(w_Res, 2);
                double wAres2 = Math.Pow(w_Ares, 2);

                double ktEncGain = GetKtEncGain();
                double num = wRes2 * _Gain; // w2*gain is the constant gain of the whole plant in open loop
                // m + k equals ktEncGain/_Gain, the same total as V[0] in method 1; e.g. with
                // wAres = wRes/2, m takes a quarter and k three quarters. k goes into the helpers
                // as Jl and m as Jm.
                double m = wAres2 * ktEncGain / num;
                double k = ktEncGain * (wRes2 - wAres2) / num;
                double K = GetK(selectedPair, k);
                double D1 = GetD1(selectedPair, k, m);
                double D2 = GetD2(selectedPair, k);
                double Kf = GetKf();
                TBOX_Kf.Text = EngineeringFormat.Sci(Kf, 3);
                PhysRes.Add(new PhysicalPropsResultsM(0, IsLinear, m, k, K, D1, D2));
                // The selected pair's position is stored so it is kept with the other inputs.
                _PPD.SelectedPair = AResResPairs.IndexOf(selectedPair);
            }
            // Reached after either method, so _PPD always holds the current controls once inputs
            // are valid.
            _PPD.MotorType = CBOX_Motor.SelectedIndex;
            _PPD.EncRes = SITB_EncRes.Value;
            _PPD.Kt = SDTB_Kt.Value;
            _PPD.KtUnitsIdx = CBOX_KtUnits.SelectedIndex;
        }

        double GetKtEncGain()
        {
            // Kt is entered in thousandths; units index 0 also divides by √2. E.g. 1000 at index 0
            // gives about 0.7071.
            double ktCur = SDTB_Kt.Value / 1000;
            if (CBOX_KtUnits.SelectedIndex == 0)
                ktCur /= Math.Sqrt(2);

            // Rotary resolution in counts per revolution becomes counts per radian, e.g. 10000
            // gives about 1591.5; linear counts/m are used as they are.
            double encRes = IsLinear ? SITB_EncRes.Value : SITB_EncRes.Value / (System.Math.PI * 2);
            return ktCur * encRes;
        }

        /// <summary>
        /// K = wAres² · Jl, with the anti-resonance frequency in rad/s.
        /// </summary>
        private static double GetK(AntiResResPairM p, double jl)
        {
            double w_Ares = (p.ARes.Frequency * Math.PI * 2);
            return Math.Pow(w_Ares, 2) * jl;
        }

        /// <summary>
        /// D1 = 2 · resonance damping · wRes · Jm·Jl/(Jm+Jl).
        /// </summary>
        private static double GetD1(AntiResResPairM p, double jl, double jm)
        {
            double w_Res = (p.Res.Frequency * Math.PI * 2);
            double jres = (jm * jl) / (jm + jl); // jres = Jl * (Jm / (Jl + Jm))
            return (2 * p.Res.Damping * w_Res * jres);
        }

        /// <summary>
        /// D2 = 2 · anti-resonance damping · wAres · Jl.
        /// </summary>
        private static double GetD2(AntiResResPairM p, double jl)
        {
            double w_Ares = (p.ARes.Frequency * Math.PI * 2);
            return (2 * p.ARes.Damping * w_Ares * jl);
        }

        /// <summary>
        /// Kf = low-pass rad/s · KtEncGain / plant gain, computed the same way for both methods.
        /// </summary>
        double GetKf()
        {
            double ktCur = GetKtEncGain();
            return _LpFreqRad * ktCur / _Gain;
        }
        #endregion

        #region Properties' Result
        /// <summary>
        /// Bound through DataContext; each Calculate clears and refills it.
        /// </summary>
        public ObservableCollection<PhysicalPropsResultsM> PhysRes { get; } = new ObservableCollection<PhysicalPropsResultsM>();
        /// <summary>
        /// True once Calculate has run after construction, so callers can tell the user changed
        /// something.
        /// </summary>
        internal bool DataChanged { get; set; }
        public List<AntiResResPairM> AResResPairs { get; }
        /// <summary>
        /// Motor index 0 is the linear motor; any other index is treated as rotary.
        /// </summary>
        bool IsLinear => CBOX_Motor.SelectedIndex == 0;
        #endregion
    }
}
