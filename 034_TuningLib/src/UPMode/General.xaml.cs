/*
 * A WPF control that acts as its own data context and holds a reference plant model. Connect
 * restores the saved AFR file and plant index from one comma-separated settings entry. Disconnect
 * writes them back and clears the loaded plants.
 */
using DataRecLib;
using GeneralServices;
using QualaTix;
using System.Windows.Controls;
using TesterLib.Models;

namespace TuningLib.UPMode
{
  public partial class General : UserControl
  {
    public const string GraphParent = "UPM_Plant";
    private const string SetupParamsStr = "UPM_GeneralParams";

    public static string ToolNameL => MenuIcons.S_TuneUPM;
    public bool EnableLogFile { get; set; }
    public RefPlantModel RefPlant { get; } = new RefPlantModel(ToolNameL, GraphParent);
    public General()
    {
      this.DataContext = this;
      InitializeComponent();
    }
    public void Connect()
    {
      // The entry is stored as "file,index" by Disconnect. If there is no comma or the index is
      // not a number, the code throws, and the catch leaves the plant unloaded.
      string[] vals = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(SetupParamsStr, "").Split(',');
      try
      {
        RefPlant.ReadAndSetAfrFile(vals[0], int.Parse(vals[1]), -1);
      }
      catch { }
    }
    public void Disconnect()
    {
      // Saving only when a file is set keeps an earlier saved entry intact.
      if (!string.IsNullOrEmpty(RefPlant.AFRFile))
        SettingsHandler.Instance.SetSettingsData(SetupParamsStr, $"{RefPlant.AFRFile},{RefPlant.PlantIdx}");
      RefPlant.Plants = null;
    }
  }
}
