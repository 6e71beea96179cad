/*
 * Hosts help text in a content area and enables the help buttons only while non-empty text is
 * shown; null or empty content shows "Not available" and disables them.
 */
using System.Windows;
using System.Windows.Controls;

namespace PCSuiteControls
{
  /// <summary>Interaction logic for HelpFrame.xaml </summary>
  public partial class HelpFrame : UserControl
  {
    public HelpFrame()
    {
      InitializeComponent();
      SP_HelpButtons.IsEnabled = false;
    }
    public void SetContent(string content)
    {
      if (string.IsNullOrEmpty(content))
      {
        CC_Main.Content = "Not available";
        SP_HelpButtons.IsEnabled =false;
      }
      else
      {
        CC_Main.Content = content;
        SP_HelpButtons.IsEnabled = true;
      }
    }
  }
}
