/*
 * Edits a machine setup made of a title, twelve axis panels and four list editors (actions,
 * discrete statuses, discrete outputs, value statuses), with one editor at a time shown in a
 * content host picked by tab buttons. On construction it loads the default units file, first
 * creating it from axis defaults when the file is absent. Load applies a chosen file and on
 * success rewrites the default file from it; on failure it reloads the default file. Close
 * validates every axis, writes the default file and then invokes OnClose. The last chosen tab is
 * stored in settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SyvaZo.Services;
using GeneralServices;
using GeneralServices.MUI_Units;
using PCSuiteControls;
using CharterLib;

namespace ToolsLib.Machine.Admin
{
  /// <summary>
  /// Interaction logic for AdminView.xaml
  /// </summary>
  public partial class AdminView
  {
    public Action OnClose { get; set; }
    public string MachineTitle { get { return TBOX_Title.Text; } }

    /// <summary>
    /// Its order fixes which axis panel receives which entry read from the file, matched by index.
    /// </summary>
    private readonly List<AxisSetup> _AxesSetup;

    private const string ActionsStr = "Actions";
    private readonly ActionSetup _Actions = new ActionSetup();

    private const string DiscreteStatStr = "Discrete statuses";
    private readonly BitStatSetup _BitStatuses = new BitStatSetup();

    private const string OutputsStr = "Discrete Outputs";
    private readonly OutputStatSetup _Outputs = new OutputStatSetup();

    private const string ValStatStr = "Value statuses";
    private readonly ValueStatSetup _ValueStatuses = new ValueStatSetup();

    private const string _TitleStr = "MachineTitle";

    /// <summary>
    /// ReadFromFile catches its own exceptions, so this flag is the only way a caller learns that
    /// the read failed.
    /// </summary>
    private bool _ReadFailed;

    public AdminView()
    {
      InitializeComponent();

      // Both the count (twelve) and the order matter: ReadFromXml is asked for this many axes, and
      // entry i goes to panel i.
      _AxesSetup = new List<AxisSetup>() { Axis_A,  Axis_B , Axis_C, Axis_D, Axis_E, Axis_F, Axis_G, Axis_H, Axis_I, Axis_J, Axis_K, Axis_L };

      TAB_Setup.AddButton(ActionsStr);
      TAB_Setup.AddButton(DiscreteStatStr);
      TAB_Setup.AddButton(OutputsStr);
      TAB_Setup.AddButton(ValStatStr);
      TAB_Setup.ButtonClickedEvent += TAB_Setup_OnClicked;
      // Reopens the tab stored under Machine_AdminTab, falling back to Actions when no value is
      // stored.
      TAB_Setup.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("Machine_AdminTab", ActionsStr));

      if (!System.IO.File.Exists(MUI_UnitsHandler.DefaultFile))
      {
        // useDefaults true makes each axis panel supply default data instead of its current UI
        // contents.
        WriteToFile(MUI_UnitsHandler.DefaultFile, true);
      }
      ReadFromFile(MUI_UnitsHandler.DefaultFile);
    }

    private void TAB_Setup_OnClicked(object sender, SimpleEvent_EventArgs e)
    {
      switch (e.Message)
      {
        case ActionsStr:
          CC_Setup.Content = _Actions;
          break;

        case DiscreteStatStr:
          CC_Setup.Content = _BitStatuses;
          break;

        case OutputsStr:
          CC_Setup.Content = _Outputs;
          break;

        case ValStatStr:
          CC_Setup.Content = _ValueStatuses;
          break;
      }
      // The message is stored even if it matched no case; an unmatched message leaves the shown
      // content unchanged.
      SettingsHandler.Instance.SetSettingsData("Machine_AdminTab", e.Message);
    }

    public List<MUI_AxisSetup> GetAxesData()
    {
      // Passing false takes the values as entered in the UI, not the defaults.
      return _AxesSetup.Select(axisSetup => axisSetup.GetSetupDataFromUI(false)).ToList();
    }

    public List<BitStatSetupData> GetBitStatData()
    {
      return _BitStatuses.GetData();
    }

    public List<OutputStatSetupData> GetOutputStatData()
    {
      return _Outputs.GetData();
    }

    public List<ValueStatSetupData> GetValueStatData()
    {
      return _ValueStatuses.GetData();
    }

    public List<ActionSetupData> GetActionsData()
    {
      return _Actions.GetData();
    }

    public void SaveDefaultFile()
    {
      WriteToFile(MUI_UnitsHandler.DefaultFile);
    }

    private void ReadFromFile(string fileName)
    {
      // Reset so the flag reflects only this call.
      _ReadFailed = false;
      try
      {
        XmlHandler reader = new XmlHandler(fileName);

        string title = reader.ReadTextNode("Machine/" + _TitleStr);
        // A missing title node leaves the current text in place.
        if (title != null)
        {
          TBOX_Title.Text = title;
        }

        List<MUI_AxisSetup> axesData = MUI_AxisSetup.ReadFromXml("Machine", _AxesSetup.Count, reader);

        // This assumes at least Count entries were returned; fewer cause an index exception, which
        // the catch below turns into a read failure.
        for (int i = 0; i < _AxesSetup.Count; i++)
        {
          _AxesSetup[i].SetSetupData(axesData[i]);
        }

        // Sections are applied one by one, so a failure partway leaves the earlier ones already in
        // the UI.
        List<BitStatSetupData> bitStatData = BitStatSetupData.ReadFromXml("Machine", reader);
        _BitStatuses.SetData(bitStatData);

        List<OutputStatSetupData> outputStatData = OutputStatSetupData.ReadFromXml("Machine", reader);
        _Outputs.SetData(outputStatData);

        List<ValueStatSetupData> valueStatData = ValueStatSetupData.ReadFromXml("Machine", reader);
        _ValueStatuses.SetData(valueStatData);

        List<ActionSetupData> actionsData = ActionSetupData.ReadFromXml("Machine", reader);
        _Actions.SetData(actionsData);
      }
      catch (Exception e)
      {
        _ReadFailed = true;
        ModalDialogHandler.Instance.Show(User.ToolNameL, "Failed reading from file: " + e.Message);
      }
    }

    private void WriteToFile(string fileName, bool useDefaults = false)
    {
      // Declared outside the try so the finally block can finish the document; it stays null if
      // the constructor throws.
      XmlTextWriterExt writer = null;
      try
      {
        writer = new XmlTextWriterExt(fileName, "Machine");

        // Written in the order title, axes, bit statuses, outputs, value statuses, actions;
        // reading finds each section by its path under Machine.
        writer.WriteNode(_TitleStr, TBOX_Title.Text, 1, false);
        MUI_AxisSetup.WriteToXml(_AxesSetup.Select(d => d.GetSetupDataFromUI(useDefaults)).ToList(), writer);

        BitStatSetupData.WriteToXml(_BitStatuses.GetData(), writer);
        OutputStatSetupData.WriteToXml(_Outputs.GetData(), writer);
        ValueStatSetupData.WriteToXml(_ValueStatuses.GetData(), writer);
        ActionSetupData.WriteToXml(_Actions.GetData(), writer);
      }
      catch (Exception e)
      {
        ModalDialogHandler.Instance.Show(User.ToolNameL, "Failed writing to file: " + e.Message);
      }
      finally
      {
        // Runs after errors too, so a partly written document is still ended.
        writer?.EndDocument();
      }
    }

    private void BTN_Close_OnClick(object sender, RoutedEventArgs e)
    {
      // The first invalid axis cancels the close: a dialog is shown, nothing is written and
      // OnClose is not called.
      foreach (AxisSetup axis in _AxesSetup)
      {
        string error = axis.IsValid();
        if (!string.IsNullOrEmpty(error))
        {
          ModalDialogHandler.Instance.Show(User.ToolNameL, "Invalid axis '" + axis.Axis + "' setup: " + error);
          return;
        }
      }

      WriteToFile(MUI_UnitsHandler.DefaultFile);

      OnClose?.Invoke();
    }

    private void BTN_Load_OnClick(object sender, RoutedEventArgs e)
    {
      string fileName = BrowseDlgHelper.GetFileOpen("Machine setup|*.mui", "MachineSetup_LoadStartDir");
      // An empty name means the dialog was cancelled.
      if (String.IsNullOrEmpty(fileName))
      {
        return;
      }

      ReadFromFile(fileName);
      if (_ReadFailed)
      {
        // Restores the UI from the default file, discarding whatever the failed read had already
        // applied.
        ReadFromFile(MUI_UnitsHandler.DefaultFile);
        return;
      }
      // A successful load becomes the new default file.
      WriteToFile(MUI_UnitsHandler.DefaultFile);
    }

    private void BTN_SaveAs_OnClick(object sender, RoutedEventArgs e)
    {
      string fileName = BrowseDlgHelper.GetFileSave("Machine setup|*.mui", "MachineSetup_SaveAsStartDir");

      if (String.IsNullOrEmpty(fileName))
      {
        return;
      }

      // Only the chosen file is written; the default file is left unchanged.
      WriteToFile(fileName);
    }
  }
}
