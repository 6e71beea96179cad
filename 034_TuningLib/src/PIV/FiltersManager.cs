/*
 * Holds MaxNumOfFilters Filter controls and shows the first NumOfFilters of them; only the shown
 * filters take part in validation, upload, download and the index-based accessors. Upload is
 * chained: each filter's UploadEndedEvent starts the next one, and after the last one
 * IsDataChanged is cleared and UploadEndedEvent is raised. Download gathers the shown filters'
 * messages into one list for _Downloader. Any change in a child filter sets IsDataChanged and is
 * passed on through DataChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GeneralComms;
using GeneralServices;

namespace TuningLib.PIV
{
    /// <summary>
    /// multiple filters manager control
    /// </summary>
    public partial class FiltersManager
    {
        public const int MaxNumOfFilters = 5;
        public int NumOfFilters
        {
            get => _NumOfFilters;
            set
            {
                // Values above the maximum are reduced; for example, 7 becomes 5. Filters beyond
                // the count stay in the layout but are hidden.
                if (value > MaxNumOfFilters) value = MaxNumOfFilters;
                _NumOfFilters = value;
                for (var i = 0; i < _Filters.Count; ++i)
                    _Filters[i].Visibility = i < value ? Visibility.Visible : Visibility.Hidden;
            }
        }
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;
        public Action DataChangedEvent { get; set; }
        public Action RecalculateTransformEvent { get; set; }

        public bool IsPosition { get; }
        public bool IsDataChanged { get; set; }
        private readonly List<Filter> _Filters = new List<Filter>();
        private readonly DataControlsDL _Downloader = new DataControlsDL();
        private readonly Thickness _Margin = new Thickness(0, 5, 0, 0);
        private int _NumOfFilters;
        private string _Axis; // current filter only
        /// <summary>
        /// Index of the filter whose upload is running, advanced by
        /// FilterOnUploadEndedEventHandler.
        /// </summary>
        private int _CurrentUploadedFilter;

        public FiltersManager(bool isPosition) : this(isPosition ? FilterTypes.Pos : FilterTypes.Vel) { }

        public FiltersManager(FilterTypes type)
        {
            InitializeComponent();
            IsPosition = type == FilterTypes.Pos;

            for (var i = 0; i < MaxNumOfFilters; ++i)
            {
                var filter = new Filter(type, i) { Visibility = Visibility.Hidden };
                filter.DataChangedEvent += InvokeDataChangedEvent;
                filter.ApplyRequestedEvent += () => RecalculateTransformEvent?.Invoke();
                filter.ErrorEvent += (s, e) => ErrorEvent?.Invoke(s, e);
                filter.UploadEndedEvent += FilterOnUploadEndedEventHandler;
                // Every filter after the first gets a top gap.
                if (i > 0) filter.Margin = _Margin;
                SP_Filters.Children.Add(filter);
                _Filters.Add(filter);
            }

            // A finished download means the device matches the controls, so the changed state is
            // cleared.
            _Downloader.OnDone += _ =>
            {
                IsDataChanged = false; 
                DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
            };
        }

        /// <returns>Returns empty string if all filters are ok. Otherwise returns PVA type + error message</returns>
        public string AreFiltersValid()
        {
            var errorList = "";
            for (var i = 0; i < NumOfFilters; ++i)
            {
                var filterStatus = _Filters[i].IsFilterValid();
                if (!string.IsNullOrEmpty(filterStatus))
                    errorList += filterStatus + "\n";
            }
            // Example: "<category>:\nFilter #1: A\nFilter #3: B\n", where the category text comes
            // from FilterCommon.
            return string.IsNullOrEmpty(errorList) ? errorList : FilterCommon.CategoryStr(IsPosition) + ":\n" + errorList;
        }

        public List<double> GetFiltDefParams(int index, bool isScalePercents) => _Filters[index].GetFiltDefParams(isScalePercents);

        public void StartUploading(string axis) // uploads one filter after another
        {
            _Axis = axis;
            _CurrentUploadedFilter = 0;
            // With NumOfFilters at 0, no filter starts, so UploadEndedEvent is never raised.
            if (_CurrentUploadedFilter < NumOfFilters) // same as: _Filters[_CurrentUploadedFilter].StartUploading(_Axis);
                _Filters[_CurrentUploadedFilter].StartUploading(axis);
        }

        public void StartDownloading(string axis)
        {
            var list = new List<MsgToControlArgs>();
            // Each filter adds six messages (on flag, type and four parameters), so three filters
            // give 18.
            for (var i = 0; i < NumOfFilters; ++i) // call params to download
                list.AddRange(_Filters[i].GetParamsToDownload());
            _Downloader.StartDownloading(list, axis);
        }

        /// <summary>
        /// Indices at or beyond NumOfFilters return defaults instead of touching hidden filters.
        /// </summary>
        public bool GetIsFilterUsed(int index) => index < NumOfFilters && _Filters[index].IsUsed;

        public string GetFilterName(int index) => index >= NumOfFilters ? "" : _Filters[index].TypeName;

        public void SetFilterByFiltDef(int index, bool isEnabled, List<double> filtDefParams)
        {
            if (index >= NumOfFilters) return;
            _Filters[index].SetByFiltDef(isEnabled, filtDefParams);
        }

        public void Deserialize(int index, List<string> data)
        {
            if (index >= NumOfFilters) return;
            _Filters[index].Deserialize(data);
        }

        public double GetFiltFreqIfLPF2AndEnabled(int index)
        {
            return index >= NumOfFilters ? double.NaN : _Filters[index].GetFiltFreqIfLPF2AndEnabled();
        }

        public void ClearAllFilters()
        {
            // Hidden filters are cleared too, so they start empty when shown.
            for (var i = 0; i < MaxNumOfFilters; ++i) _Filters[i].ClearFilter();
        }

        public void ClearChangedStatus()
        {
            for (var i = 0; i < NumOfFilters; ++i) _Filters[i].ClearChangedStatus();
        }

        public List<string> Serialize(int index)
        {
            return index >= NumOfFilters ? new List<string>() : _Filters[index].Serialize();
        }

        public List<double> GetForCalculation(int index)
        {
            // Five zeros match the neutral result that Filter.GetForCalculation gives for an
            // unused slot.
            return index >= NumOfFilters ? new List<double> {0, 0, 0, 0, 0} : _Filters[index].GetForCalculation();
        }

        private void FilterOnUploadEndedEventHandler(object sender, SimpleEvent_EventArgs args) // upload continuation event handler
        {
            ++_CurrentUploadedFilter;
            // Each filter raises UploadEndedEvent only after its own two-stage upload has
            // finished, so filters are read one at a time.
            if (_CurrentUploadedFilter < NumOfFilters)
                _Filters[_CurrentUploadedFilter].StartUploading(_Axis);
            else
            {
                IsDataChanged = false;
                UploadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs("Filters upload ended"));
            }
        }

        private void InvokeDataChangedEvent()
        {
            // The flag stays set until a complete upload or download clears it.
            IsDataChanged = true;
            DataChangedEvent?.Invoke();
        }
    }
}
