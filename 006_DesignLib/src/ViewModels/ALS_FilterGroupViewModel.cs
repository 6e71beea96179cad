/*
 * Holds a labelled group of four filter models and passes each model's change notification on to
 * whoever is subscribed to the group's DataChangedEvent. SetFilterByControlParams copies
 * visibility and name for filter indexes 0 to 3 from a FiltersManager.
 */
using DesignLib.Models;
using System;
using System.Collections.Generic;
using TuningLib.PIV;
using PCSuiteCommons;

namespace DesignLib.ViewModels
{
  public class ALS_FilterGroupViewModel
  {
    public Action DataChangedEvent;
    public string Label { get; private set; }
    public List<ALS_FilterModel> FiltersList { get; private set; }

    public ALS_FilterGroupViewModel(string label)
    {
      Label = label;
      // Each model gets the DataChanged method rather than the current DataChangedEvent value, so
      // handlers attached to the group after construction are still reached.
      FiltersList = new List<ALS_FilterModel>() { 
        new ALS_FilterModel() { Label = "1", DataChangedEvent = DataChanged },
        new ALS_FilterModel() { Label = "2", DataChangedEvent = DataChanged }, 
        new ALS_FilterModel() { Label = "3", DataChangedEvent = DataChanged },
        new ALS_FilterModel() { Label = "4", DataChangedEvent = DataChanged } };
    }
    
    public void SetFilterByControlParams(FiltersManager filtersManager)
    {
      // The bound is fixed at 4 to match the four models created in the constructor.
      for (int i = 0; i < 4; i++)
      {
        FiltersList[i].IsVisible = filtersManager.GetIsFilterUsed(i);
        FiltersList[i].Name = filtersManager.GetFilterName(i);
      }
    }
    
    void DataChanged()
    {
      if (DataChangedEvent != null)
        DataChangedEvent();
    }
  }
}
