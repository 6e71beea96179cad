/*
 * Holds one discrete status (a label, on and off colors, a LogicCondition) and serializes lists of
 * them under a BitStatuses section. The editor class keeps the items in a list manager, builds
 * each new item from the text boxes, color pickers and logic combo, and copies the selected item's
 * fields back into those inputs. AdminView fills the editor through SetData after reading a file
 * and saves what GetData returns.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SyvaZo.Services;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls;
using PCSuiteControls.ListManager;
using StatusesLib;

namespace ToolsLib.Machine.Admin
{
  public class BitStatSetupData
  {
    private const string _BitStatStr = "BitStatuses";
    private const string _SectionStr = "BitStatus";
    private const string _LabelStr = "Label";
    private const string _OnColorStr = "OnColor";
    private const string _OffColorStr = "OffColor";

    public string Label { get; set; }

    public System.Windows.Media.SolidColorBrush OnColor { get; set; }

    public System.Windows.Media.SolidColorBrush OffColor { get; set; }

    public LogicCondition Condition { get; set; }

    public override string ToString()
    {
      // ReadFromXml rejects entries without a Condition, so items read from a file always have one
      // here.
      return Label + ", " + Condition.Description;
    }

    public static void WriteToXml(List<BitStatSetupData> bitStatData, XmlTextWriterExt writer)
    {
      // Nesting is BitStatuses at depth 1, one BitStatus per item at depth 2 and its fields at
      // depth 3; the condition writes its own nodes.
      writer.StartSection(_BitStatStr, 1);
      foreach (BitStatSetupData data in bitStatData)
      {
        writer.StartSection(_SectionStr, 2);
        writer.WriteNode(_LabelStr, data.Label, 3, false);
        writer.WriteNode(_OnColorStr, data.OnColor.ToString(), 3, false);
        writer.WriteNode(_OffColorStr, data.OffColor.ToString(), 3, false);
        data.Condition.WriteToXml(writer);
        writer.EndSection(2);
      }
      writer.EndSection(1);
    }

    public static List<BitStatSetupData> ReadFromXml(string root, XmlHandler reader)
    {
      List<BitStatSetupData> bitStatData = new List<BitStatSetupData>();

      // Only the first matching node is read, and every child of it becomes one entry, whatever
      // its name.
      foreach (System.Xml.XmlNode valueStat in reader.GetXmlNodeByName(root + "/" + _BitStatStr)[0].ChildNodes)
      {
        BitStatSetupData data = new BitStatSetupData();

        foreach (System.Xml.XmlNode dataNode in valueStat.ChildNodes)
        {
          // Unknown child names are ignored; a missing color node leaves that brush null, and a
          // missing label leaves Label null.
          switch (dataNode.Name)
          {
            case _LabelStr:
              data.Label = dataNode.InnerText;
              break;

            case _OnColorStr:
              data.OnColor = TryReadBrush(dataNode.InnerText, Commons.CLR_GreenDark);
              break;

            case _OffColorStr:
              data.OffColor = TryReadBrush(dataNode.InnerText, (System.Windows.Media.SolidColorBrush)GeneralLed.InitialLedColor);
              break;

            case "Condition":
              data.Condition = LogicCondition.ReadFromXml(dataNode, reader);
              break;
          }
        }

        // The condition is the only field checked, so an entry lacking one aborts the whole read.
        if (data.Condition == null)
        {
          throw new System.ArgumentException("Invalid data in MUI setup file");
        }

        bitStatData.Add(data);
      }
      return bitStatData;
    }

    private static System.Windows.Media.SolidColorBrush TryReadBrush(string colorStr, System.Windows.Media.SolidColorBrush defaultVal)
    {
      // A string the converter cannot parse throws, so the default is used only when the converter
      // returns null. The "#AARRGGBB" text that brush ToString writes parses back to the same
      // color.
      object col = System.Windows.Media.ColorConverter.ConvertFromString(colorStr);
      return col != null ? new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)col) : defaultVal;
    }
  }

  /// <summary>
  /// Interaction logic for BitStatSetup.xaml
  /// </summary>
  public partial class BitStatSetup
  {
    private readonly ListManagerModel _ListManager = new ListManagerModel(int.MaxValue);

    public BitStatSetup()
    {
      InitializeComponent();

      CTRL_ListView.DataContext = _ListManager;
      _ListManager.RequestItemToAdd += RequestItemToAdd;
      _ListManager.SelectedItemChanged += SelectedItemChanged;

      // These starting colors match the fallbacks TryReadBrush uses when reading.
      CLR_On.SelectedColor = Commons.CLR_GreenDark.Color;
      CLR_Off.SelectedColor = ((System.Windows.Media.SolidColorBrush)GeneralLed.InitialLedColor).Color;
    }

    public List<BitStatSetupData> GetData()
    {
      return _ListManager.GetCastedItemsList<BitStatSetupData>();
    }

    public void SetData(List<BitStatSetupData> data)
    {
      _ListManager.InitList(data);
    }

    private object RequestItemToAdd()
    {
      // The label is checked first, and the condition fields are validated only when the label is
      // non-empty; either way, the result is an error message or empty.
      string error = string.IsNullOrEmpty(TBOX_Label.Text) ? "Invalid Discrete Status label" : LogicCondition.IsValid(TBOX_Parameter.Text, HexTB_Mask.Text, SITB_Target.Text);

      if (!string.IsNullOrEmpty(error))
      {
        ModalDialogHandler.Instance.Show(User.ToolNameL, error);
        // Returning null signals that no item was built from the invalid input.
        return null;
      }

      LogicCondition condition = new LogicCondition
      {
        Parameter = TBOX_Parameter.Text,
        Mask = HexTB_Mask.Value,
        CondLogic = LogicCondition.GetEnumByInt(CBOX_Logic.SelectedIndex),
        TargetValue = SITB_Target.Value
      };

      return new BitStatSetupData
      {
        Label = TBOX_Label.Text,
        OnColor = new System.Windows.Media.SolidColorBrush(CLR_On.SelectedColor),
        OffColor = new System.Windows.Media.SolidColorBrush(CLR_Off.SelectedColor),
        Condition = condition
      };
    }

    private void SelectedItemChanged(object item)
    {
      BitStatSetupData data = (BitStatSetupData)item;

      // A cleared selection leaves the inputs holding their last values.
      if (data == null)
      {
        return;
      }

      TBOX_Label.Text = data.Label;
      // A brush left null by ReadFromXml would make these lines throw.
      CLR_On.SelectedColor = data.OnColor.Color;
      CLR_Off.SelectedColor = data.OffColor.Color;

      TBOX_Parameter.Text = data.Condition.Parameter;
      HexTB_Mask.Value = data.Condition.Mask;
      CBOX_Logic.SelectedIndex = data.Condition.LogicCboxIndex;
      SITB_Target.Value = data.Condition.TargetValue;
    }
  }
}
