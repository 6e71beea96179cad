/*
 * Hosts a FiltersManager as a snapshot page for one axis, building both the manager and the
 * FilterType descriptor from the same FilterTypes value. Connect must run before RefreshAll or
 * ApplyAll, which pass the stored Axis to the manager. Connect also sets the filter count, and
 * Disconnect sets it to zero and clears the changed flag. The Bode buttons open a
 * frequency-response chart for the clicked filter's index.
 */
using System.Collections.Generic;
using System.Windows.Controls;

using GeneralComms;
using GeneralServices;
using Charter;

namespace TuningLib.PIV
{
  /// <summary>
  /// Interaction logic for Filters.xaml
  /// </summary>
  public partial class Filters : GeneralComms.ISnapshotPage
  {
    private readonly FiltersManager _FiltersManager;
    private readonly FilterType _FilterType;

    public event SimpleEvent UploadEndedEvent;
    public event SimpleEvent DownloadEndedEvent;
    public event SimpleEvent ErrorEvent;

    public string Axis { get; set; }
    public bool IsDataChanged => _FiltersManager.IsDataChanged;
    /// <summary>
    /// The assigned value is not read: any assignment collapses the note.
    /// </summary>
    public bool HideFilterNote { set { TBLOCK_FiltersNote.Visibility = System.Windows.Visibility.Collapsed; } }

    private readonly List<Button> _BodeButtons = new List<Button>();

    public Filters(FilterTypes type)
    {
      InitializeComponent();

      _FilterType = new FilterType(type);
      _FiltersManager = new FiltersManager(type);

      _FiltersManager.ErrorEvent += (s, e) => ErrorEvent?.Invoke(s, e);
      // Upload and download completions are re-raised with this page as sender, while errors keep
      // the manager's sender.
      _FiltersManager.UploadEndedEvent += (s, e) => UploadEndedEvent?.Invoke(this, e);
      _FiltersManager.DownloadEndedEvent += (s, e) => DownloadEndedEvent?.Invoke(this, e);

      CC_Filters.Content = _FiltersManager;

      // Creates one Bode button per possible filter, up to MaxNumOfFilters, each calling
      // ShowFilterChart with its index.
      FilterCommon.InitBodeButtons(_FilterType.MaxNumOfFilters, 50.0, _BodeButtons, SP_Bode, ShowFilterChart);
    }

    public void CleanUI()
    {
      BorderThickness = new System.Windows.Thickness(0.0);
      SP_Main.Margin = new System.Windows.Thickness(0.0);
    }

    public void Connect(string axis)
    {
      Axis = axis;

      var numOfFilters = _FilterType.VerifyNumOfFiltersOnConnect();
      _FiltersManager.NumOfFilters = numOfFilters;

      // Updates the Bode buttons to match the filter count verified on connect.
      FilterCommon.UpdateBodeButtons(_BodeButtons, numOfFilters);
    }

    public void Disconnect()
    {
      _FiltersManager.NumOfFilters = 0;
      _FiltersManager.IsDataChanged = false;
    }

    public void RefreshAll() => _FiltersManager.StartUploading(Axis);

    public void ApplyAll() => _FiltersManager.StartDownloading(Axis);

    public void AppendSnapshotParams(SnapshotParams p)
    {
      p.AppendParams(_FilterType.GetFilterParams());
    }

    private void ShowFilterChart(int filterIdx)
    {
      var dParams = _FiltersManager.GetFiltDefParams(filterIdx, true);
      var data = dParams;

      // The title uses a 1-based number, so index 0 gives "Filter #1".
      var title = $"{_FilterType.Name} Filter #{filterIdx+1}";
      ModalFilterChart.ShowFilterChartNoScale(title, data);
    }
  }
}
