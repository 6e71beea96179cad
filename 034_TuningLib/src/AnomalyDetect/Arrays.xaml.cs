/*
 * Hosts the caller's motion-case selector and restores the three bound widths from settings, with
 * defaults of 3 std. deviations, zero margin and zero time tolerance. The Preview and Download
 * buttons only call delegates that the owner sets. GetBounds reads the current values on demand,
 * and Disconnect writes them back so that the next session starts from them.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using GeneralServices;
using PCSuiteCommons.CustomControls;

namespace TuningLib.AnomalyDetect
{
    /// <summary>
    /// The detection bounds setup: how wide the bounds around the learned cycles are, and which
    /// motion case (the learn panel's AnomDtctCnfg[11] selector) Download writes them to.
    /// </summary>
    public partial class Arrays : UserControl
    {
        public Action OnPreview { get; set; }
        public Action OnDownload { get; set; }

        public Arrays(ComboBox anomDtctCnfg11)
        {
            InitializeComponent();

            // The selector is the caller's own ComboBox instance, so a choice made here is the
            // same selection the learn panel sees.
            CC_AnomDtctCnfg_11.Content = anomDtctCnfg11;
            SDTB_StdFactor.Value = SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("AnomDtct_StdFactor", 3);
            SDTB_Margin.Value = SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("AnomDtct_Margin", 0);
            SITB_TimeTolerance.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("AnomDtct_TimeTolerance", 0);

            // The delegates are read at click time, so the owner may assign them after
            // construction; while one is null its button does nothing.
            BTN_Preview.Click += (_, _) => OnPreview?.Invoke();
            BTN_Download.Click += (_, _) => OnDownload?.Invoke();
        }

        public BoundsSetup GetBounds()
        {
            var setup = new BoundsSetup
            {
                StdFactor = SDTB_StdFactor.Value,
                Margin = SDTB_Margin.Value,
                TimeTolerance = SITB_TimeTolerance.Value
            };
            // Only the first negative value is reported, checked in this order: for StdFactor -1
            // and Margin -2, Error names only the std. deviations. The values are returned either
            // way, so callers must check Error.
            if (setup.StdFactor < 0) { setup.Error = "Std. deviations must not be negative"; }
            else if (setup.Margin < 0) { setup.Error = "Margin must not be negative"; }
            else if (setup.TimeTolerance < 0) { setup.Error = "Time tolerance must not be negative"; }
            return setup;
        }

        public void Disconnect()
        {
            // The invariant culture writes a point as the decimal separator whatever the UI
            // locale, e.g. 2.5 and not 2,5.
            SettingsHandler.Instance.SetSettingsData("AnomDtct_StdFactor", SDTB_StdFactor.Value.ToString(CultureInfo.InvariantCulture));
            SettingsHandler.Instance.SetSettingsData("AnomDtct_Margin", SDTB_Margin.Value.ToString(CultureInfo.InvariantCulture));
            SettingsHandler.Instance.SetSettingsData("AnomDtct_TimeTolerance", SITB_TimeTolerance.Value.ToString());
        }
    }
}
