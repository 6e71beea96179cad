/*
 * A WPF setup panel for identification that moves values between its text boxes and combo boxes
 * and the GeneralSetupData and ProtectionsData objects. The three button clicks are only forwarded
 * as events, so saving and loading happen in whatever handlers the owner assigns. Label and
 * tooltip texts come from the static methods of GetIdentPrereqs, chosen by loop mode.
 * SetParamsForSimpleIdent fills every field with fixed or derived values and can be called from
 * another thread.
 */
using System;

namespace IdentificationLib
{
    public partial class Ident_Setup : System.Windows.Controls.UserControl
    {
        public Action SaveSetupDataEvent { get; set; }
        public Action LoadSetupDataEvent { get; set; }
        public Action LoadDefaultSetupDataEvent { get; set; }

        public Ident_Setup()
        {
            InitializeComponent();
            // Each lambda reads the handler property at click time, so handlers assigned after
            // construction still run, and a null handler makes the click do nothing.
            BTN_SaveAll.Click += (s, e) => SaveSetupDataEvent?.Invoke();
            BTN_LoadAll.Click += (s, e) => LoadSetupDataEvent?.Invoke();
            BTN_LoadDefaults.Click += (s, e) => LoadDefaultSetupDataEvent?.Invoke();
        }

        public void SetLabelsTexts(bool ols, bool runClosedLoop)
        {
            LBL_Safety.Content = GetIdentPrereqs.GetSafetyText(ols, runClosedLoop);
            LBL_MaxMotion.Content = GetIdentPrereqs.GetMaxPosErrText(runClosedLoop);
            // isScaled is always false here, so this tooltip never carries the scaled suffix.
            TBOX_MaximalPositionError.ToolTip = GetIdentPrereqs.GetMaxPosErrTT(runClosedLoop, false);
            LBL_MaxSpeed.Content = GetIdentPrereqs.GetMaxVelErrText(runClosedLoop);
            TBOX_MaximalVelocityError.ToolTip = GetIdentPrereqs.GetMaxVelErrTT(runClosedLoop);
        }


        /// <summary>
        /// Any exception from a conversion makes the whole result null, so callers must test for
        /// null; no partly filled object is returned. Combo selections are copied as indexes, which
        /// is -1 when nothing is selected.
        /// </summary>
        public GeneralSetupData GetSetupData()
        {
            GeneralSetupData outData = new GeneralSetupData();
            try
            {
                outData.BiasToAddToExcitation = GeneralComms.Services.GetIntNumber(TBOX_BiasToAddToExcitation.Text, "Bias to add to excitation", true);
                outData.NumberOfPeriodsToAnalyze = GeneralComms.Services.GetIntNumber(TBOX_NumberOfPeriodsToAnalyze.Text, "Number of periods to analyze", true);
                outData.NumberOfPoitsPerPeriod = GeneralComms.Services.GetIntNumber(TBOX_NumberOfPoitsPerPeriods.Text, "Number of points per period", true);
                outData.EstimationType = CBOX_EstimationType.SelectedIndex;
                outData.OpenLoopExtractingType = CBOX_OpenLoopExtractingType.SelectedIndex;
                outData.MaximalExcitationAmplitude = GeneralComms.Services.GetIntNumber(TBOX_MaximalExcitationAmplitude.Text, "Maximal excitation amplitude", true);
                outData.MinimalExcitationAmplitude = GeneralComms.Services.GetIntNumber(TBOX_MinimalExcitationAmplitude.Text, "Minimal excitation amplitude", true);
            }
            catch (Exception)
            {
                return null;
            }
            return outData;
        }

        /// <summary>
        /// Follows the same rule as GetSetupData: any failed conversion gives null instead of a
        /// partial object.
        /// </summary>
        public ProtectionsData GetProtectionsData()
        {
            ProtectionsData outData = new ProtectionsData();
            try
            {
                outData.MinimalOutputAmplitude = GeneralComms.Services.GetDoubleNumber(TBOX_MinimalOutputAmplitude.Text, "Minimal output amplitude", true);
                outData.MaximalOutputAmplitude = GeneralComms.Services.GetDoubleNumber(TBOX_MaximalOutputAmplitude.Text, "Maximal output amplitude", true);
                outData.MaximalPositionError = GeneralComms.Services.GetDoubleNumber(this.TBOX_MaximalPositionError.Text, "Maximal position error", true);
                outData.MaximalVelocityError = GeneralComms.Services.GetDoubleNumber(TBOX_MaximalVelocityError.Text, "Maximal velocity error", true);
            }
            catch (Exception)
            {
                return null;
            }
            return outData;
        }

        public void SetSetupData(GeneralSetupData gsd)
        {
            TBOX_BiasToAddToExcitation.Text = gsd.BiasToAddToExcitation.ToString();
            TBOX_NumberOfPeriodsToAnalyze.Text = gsd.NumberOfPeriodsToAnalyze.ToString();
            TBOX_NumberOfPoitsPerPeriods.Text = gsd.NumberOfPoitsPerPeriod.ToString();
            CBOX_EstimationType.SelectedIndex = gsd.EstimationType;
            CBOX_OpenLoopExtractingType.SelectedIndex = gsd.OpenLoopExtractingType;
            TBOX_MaximalExcitationAmplitude.Text = gsd.MaximalExcitationAmplitude.ToString();
            TBOX_MinimalExcitationAmplitude.Text = gsd.MinimalExcitationAmplitude.ToString();
        }

        /// <summary>
        /// Doubles are written with the invariant culture, so 0.25 always appears as "0.25",
        /// whatever decimal separator the user's culture has.
        /// </summary>
        public void SetProtectionsData(ProtectionsData pd)
        {
            TBOX_MinimalOutputAmplitude.Text = pd.MinimalOutputAmplitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
            TBOX_MaximalOutputAmplitude.Text = pd.MaximalOutputAmplitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
            TBOX_MaximalPositionError.Text = pd.MaximalPositionError.ToString(System.Globalization.CultureInfo.InvariantCulture);
            TBOX_MaximalVelocityError.Text = pd.MaximalVelocityError.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public void SetParamsForSimpleIdent(int minExcitAmp, int maxExcitAmp, int maxVelErr, int maxOutAmp)
        {

            // Dispatcher.Invoke runs the body on the control's UI thread and blocks the caller
            // until it finishes, so this method may be called from a worker thread.
            base.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                // Fixed values for a simple run: no bias, 10 periods of 25 points, and the first
                // entry selected in both combo boxes.
                TBOX_BiasToAddToExcitation.Text = "0";
                TBOX_NumberOfPeriodsToAnalyze.Text = "10";
                TBOX_NumberOfPoitsPerPeriods.Text = "25";
                CBOX_EstimationType.SelectedIndex = 0;
                CBOX_OpenLoopExtractingType.SelectedIndex = 0;
                TBOX_MinimalExcitationAmplitude.Text = minExcitAmp.ToString();
                TBOX_MaximalExcitationAmplitude.Text = maxExcitAmp.ToString();
                TBOX_MinimalOutputAmplitude.Text = "0.01";
                TBOX_MaximalOutputAmplitude.Text = maxOutAmp.ToString();
                // The position error limit is not passed in; IdentSetup derives it from maxOutAmp.
                TBOX_MaximalPositionError.Text = IdentSetup.MaxPosErrByMaxOutAmp(maxOutAmp).ToString();
                TBOX_MaximalVelocityError.Text = maxVelErr.ToString();
            }));
        }
    }
}
