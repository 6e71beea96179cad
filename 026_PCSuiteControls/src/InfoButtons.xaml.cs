/*
 * Provides a show/hide button pair that swaps two optional elements. Showing the info makes InfoUI
 * visible and collapses ToCollapse, and hiding does the reverse. Only one of the two buttons is
 * visible at a time.
 */
using System.Windows;
using System.Windows.Controls;

namespace PCSuiteControls
{
  /// <summary>Interaction logic for InfoButtons.xaml</summary>
  public partial class InfoButtons : UserControl
  {
    public UIElement InfoUI
    {
      get;
      set;
    }
    public UIElement ToCollapse
    {
      get;
      set;
    }
    public InfoButtons()
    {
      InitializeComponent();
      BTN_Hide.Visibility = Visibility.Collapsed;
    }

    /// <summary>If currently displaying the panel with info, then hide it </summary>
    public void ForceHideInfo()
    {
      // The hide handler does not read its arguments, so nulls are passed. If the info is already
      // hidden, this just reapplies the same state, which also makes ToCollapse visible.
      BTN_Hide_OnClick(null,null);
    }
    private void BTN_Show_OnClick(object sender, RoutedEventArgs e)
    {
      BTN_Show.Visibility = Visibility.Collapsed;
      BTN_Hide.Visibility = Visibility.Visible;
      if (ToCollapse != null)
        ToCollapse.Visibility = Visibility.Collapsed;
      if (InfoUI != null)
        InfoUI.Visibility = Visibility.Visible;
    }

    private void BTN_Hide_OnClick(object sender, RoutedEventArgs e)
    {
      BTN_Hide.Visibility = Visibility.Collapsed;
      BTN_Show.Visibility = Visibility.Visible;
      if (InfoUI != null)
        InfoUI.Visibility = Visibility.Collapsed;
      if (ToCollapse != null)
        ToCollapse.Visibility = Visibility.Visible;
    }
  }
}
