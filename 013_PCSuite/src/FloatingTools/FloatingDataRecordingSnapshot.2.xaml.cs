/*
 * Hosts a graphic viewer for data recording snapshots in a floating window tied to one controller
 * axis. Connect shows either the viewer or a disabled notice, depending on what the controller
 * supports. Closing the window normally only disconnects and hides it. ForceClose saves the window
 * position and the stay-on-top choice, then lets the window really close.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using SyvaZo.Services;
using CharterLib;
using DataRecLib;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteControls;

namespace PCSuite.FloatingTools
{
  /// <summary>
  /// Interaction logic for FloatingDataRecordingSnapshot.xaml
  /// </summary>
  public partial class FloatingDataRecordingSnapshot : Window, IFloatingWindow
  {
    public const string WindowStr = "FloatingDRSnapshot";
    private string _Axis;
    private readonly GraphicViewerControl _GraphicViewer;
    private readonly ToolDisabledNotice _ToolDisabled = new ToolDisabledNotice
    {
      DisableBorder = true,
      VerticalAlignment = VerticalAlignment.Top,
      HorizontalAlignment = HorizontalAlignment.Left
    };

    public FloatingDataRecordingSnapshot()
    {
      InitializeComponent();

      _GraphicViewer = new GraphicViewerControl(2)
      {
        GraphParent = "StandaloneGV_Snapshot",
        FatherPageNameForDefaultDataRecSettingsFile = "StandaloneGV_Snapshot"
      };

      CC_Main.Content = _GraphicViewer;
      // Restores the stay-on-top state from settings, with false passed as the fallback value.
      CHECKB_StayOnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingDRSnapshot_IsOnTop", false);

      Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowStr, null);
      // Runs on every activation, not only the first, so the viewer is refreshed whenever the
      // window regains focus.
      Activated += (s, e) => { _GraphicViewer.SetNBUploadUsedVis(); };
    }

    #region IFloatingWindow Members
    public string WindowTitle { get { return WindowStr; } }
    public bool NotForSingleAxis
    {
      get { return false; }
    }

    public string Axis
    {
      get { return _Axis; }
      // Forwards each new axis to the viewer, even when the value is unchanged.
      set { _Axis = value; _GraphicViewer.AxisChanged(value); }
    }

    public object Display
    {
      get { return CC_Main.Content; }
      set { CC_Main.Content = value; }
    }

    public bool IsConnected { get; set; }

    public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
    {
      // Repeated calls while connected keep the current title and display.
      if (IsConnected) return;

      Title = "Floating Window - Data Recorder Snapshot and Viewer" + connectionName;

      if (RecParamsResolver.NoAdvancedRec)
      {
        Display = _ToolDisabled;
        _ToolDisabled.DisabledText = "Connected controller doesn't support Data Recording Snapshot.\nPlease acquire updated FW.";
        return;
      }
      // A RecUpload message with MaxArrayIndex 1 counts as unsupported; if the lookup yields no
      // MessageData, the pattern fails and connecting goes on.
      if (CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("RecUpload") is MessageData md && md.MaxArrayIndex == 1)
      {
        Display = _ToolDisabled;
        _ToolDisabled.DisabledText = "Connected controller doesn't support Data Recording Snapshot.";
        return;
      }

      Display = _GraphicViewer;
      _GraphicViewer.Connect(axis);
      // Only this path sets the flag, so after either notice return, closing does not call
      // Disconnect.
      IsConnected = true;
    }

    public void RefreshMUI()
    {
      _GraphicViewer.RefreshMUI();
    }

    public void Disconnect()
    {
      _GraphicViewer.Disconnect();
      IsConnected = false;
    }
    /// <summary>
    /// Only ForceClose sets this, which separates a real close from a user close that merely hides
    /// the window.
    /// </summary>
    private bool _RealClose;

    public void ForceClose()
    {
      WindowPositionHelper.SaveWindowPosition(this, WindowStr);
      SettingsHandler.Instance.SetSettingsData("FloatingDRSnapshot_IsOnTop",
        (CHECKB_StayOnTop.IsChecked == true).ToString());
      // Must be set before Close so the Closing handler lets the close go through.
      _RealClose = true;
      Close();
    }
    #endregion

    private void FloatingDataRecordingSnapshot_OnClosing(object sender, CancelEventArgs e)
    {
      if (IsConnected)
        Disconnect();

      if (_RealClose) return;
      // Cancelling keeps this instance alive for reuse, already disconnected.
      e.Cancel = true;
      Hide();
    }
  }
}
