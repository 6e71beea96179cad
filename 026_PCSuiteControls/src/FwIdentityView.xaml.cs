/*
 * Shows a firmware identity record. Fill copies its readme, product, current, axis, variant and
 * feature values into the text blocks and rebuilds the device-info list. When the data is not
 * valid, Fill hands off to SetNA, which hides the detail panels and shows the status text instead.
 * The readme box itself is shown or hidden only by the checkbox.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Globalization;
using SyvaZo.Extensions;

namespace PCSuiteControls
{
  /// <summary> Interaction logic for FwIdentityView.xaml </summary>
  public partial class FwIdentityView : UserControl
  {
    public FwIdentityView()
    {
      InitializeComponent();
      // Both panels start collapsed so nothing shows before Fill is called.
      SP_HexData.Visibility = Visibility.Collapsed;
      TBOX_Readme.Visibility = Visibility.Collapsed;
      CHECKB_ShowReadme.Checked += delegate { TBOX_Readme.Visibility = Visibility.Visible; };
      CHECKB_ShowReadme.Unchecked += delegate { TBOX_Readme.Visibility = Visibility.Collapsed; };
    }

    public void Fill(SyvaZoFwInfo fir)
    {
      // SetNA collapses this panel again, so with invalid data the readme stays hidden even when
      // readme text exists.
      SP_VerInfo.Visibility = fir.ReadmeText == null ? Visibility.Collapsed : Visibility.Visible;
      TBOX_Readme.Text = fir.ReadmeText ?? "";

      if (!fir.DataValid)
      {
        SetNA();
        return;
      }
      TBLOCK_HexDataStatus.Visibility = Visibility.Collapsed;
      SP_HexData.Visibility = Visibility.Visible;

      TBLOCK_ProductType.Text  = fir.ProductTypeStr;
      TBLOCK_HexFwVer.Text  = fir.FwVersion;
      // N0 with the invariant culture groups digits, e.g. 12500 shows as 12,500 in any locale.
      TBLOCK_MaxContCl.Text  = fir.MaxContCl.ToString("N0", CultureInfo.InvariantCulture);
      TBLOCK_MaxPeakCl.Text  = fir.MaxPeakCl.ToString("N0", CultureInfo.InvariantCulture);
      TBLOCK_NumOfAxes.Text  = fir.NumOfAxes.ToString();

      switch (fir.FullScaleMa)
      {
        case -1: // this is for N/A firmware
          TBLOCK_CurrFullScale.Text = "NA";
          TBLOCK_FullScaleUnits.Visibility = Visibility.Collapsed;
          break;

        case 1: // this is for dynamic current range firmware
          TBLOCK_CurrFullScale.Text = "Dynamic";
          TBLOCK_FullScaleUnits.Visibility = Visibility.Collapsed;
          break;

        default:
          TBLOCK_CurrFullScale.Text = fir.FullScaleMa.ToString("N0", CultureInfo.InvariantCulture);
          TBLOCK_FullScaleUnits.Visibility = Visibility.Visible;
          break;
      }

      // Zero or negative values read Unknown; e.g. 3 shows as 3.
      TBLOCK_Variant.Text = fir.Variant <= 0 ? "Unknown" : fir.Variant.ToString();
      
      string specfeat = fir.GetSpecialFeaturesStr(',');
      TBLOCK_SpecialFeatures.Text = string.IsNullOrEmpty(specfeat) ? "None" : specfeat;

      // Clearing first stops repeated Fill calls from piling up lines from earlier records. Each
      // line is red when it contains the marker and blue otherwise, and an empty list shows a
      // single NA line.
      SP_DevInfo.Children.Clear();
      if (fir.FwIdentityText.Count > 0)
        foreach (string ss in fir.FwIdentityText) // might contain "!!" which means it's invalid
          SP_DevInfo.Children.Add(new TextBlock
                                  {
                                    Text = ss,
                                    Foreground = ss.Contains("!!") ? Brushes.DarkRed : Brushes.RoyalBlue
                                  });
      else
        SP_DevInfo.Children.Add(new TextBlock { Text="NA", Foreground = Brushes.RoyalBlue});
    }

    /// <summary>
    /// Values already in the text blocks are left in place, only hidden.
    /// </summary>
    public void SetNA()
    {
      SP_VerInfo.Visibility = Visibility.Collapsed;
      SP_HexData.Visibility = Visibility.Collapsed;
      TBLOCK_HexDataStatus.Visibility = Visibility.Visible;
    }
  }
}
