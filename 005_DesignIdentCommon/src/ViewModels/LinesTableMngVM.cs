/*
 * Holds the table of measured lines for one chart parent and keeps the charts in step with each
 * row's check box. PopulateTable rebuilds the rows from the removed-lines manager. Each row
 * reports check changes back through LineChecked, which returns or removes the line in the graph
 * data. Outside of population, LineChecked then raises OnLinesSelectionChanged so the owner can
 * recompute.
 */
using Charter;
using DesignIdentCommon.Models;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace DesignIdentCommon.ViewModels
{
    public class LinesTableMngVM : INotifyPropertyChanged
    {
        public ObservableCollection<ManagementLineM> Lines { get; } = new ObservableCollection<ManagementLineM>();
        /// <summary>
        /// Invoked after a user check change, never for the IsShow assignments made inside
        /// PopulateTable.
        /// </summary>
        public Action OnLinesSelectionChanged { get; set; }


        private string _PlantNotes;
        public string PlantNotes
        {
            get => _PlantNotes;
            set
            {
                _PlantNotes = value;
                OnPropertyChanged("PlantNotes");
            }
        }


        private readonly string _GraphParent;
        private readonly RemovedLinesMgr _RemovedLines;
        /// <summary>
        /// True only while PopulateTable runs, so that LineChecked skips the selection-changed
        /// callback for rows being built.
        /// </summary>
        private bool _Populating;

        public LinesTableMngVM(string graphParent, RemovedLinesMgr removedLines)
        {
            _GraphParent = graphParent;
            _RemovedLines = removedLines;
        }
        public void PopulateTable()
        {
            // fill table, BUT don't fire events, since it will recalc models and composite graphs
            _Populating = true;
            Lines.Clear();
            // Rows whose identification number is 0 are skipped. In the initializer LineIdentifier
            // is assigned before IsShow, and that order matters: the IsShow setter calls
            // LineChecked with the current LineIdentifier. So each row also returns or removes its
            // own line on the charts while it is being built.
            foreach (DesignIdentGraphTableData data in _RemovedLines.CreateMgmntTableDataList(_GraphParent).Where(d => d.IdentificationNumber != 0))
            {
                Lines.Add(new ManagementLineM(LineChecked)
                {
                    LineIdentifier = data.IdentificationNumber,
                    IsShow = data.IsUsed,
                    MaxHarmonicsQuality = data.MaxHarmonicsQuality,
                    FreqForMaxHarmonicsQuality = data.MaxHarmonicsQualityFreq,
                    MaxNoiseQuality = data.MaxNoiseQuality,
                    FreqForMaxNoiseQuality = data.MaxNoiseQualityFreq,
                });
            }
            _Populating = false;
        }

        private void LineChecked(int lineId, bool isChecked)
        {
            // Graph data is looked up by parent name on every call rather than held in a field.
            GraphData graphData = GraphsHandler.Instance[_GraphParent];
            if (isChecked)
            {
                _RemovedLines.ReturnLineToChart(graphData, lineId);
            }
            else
            {
                _RemovedLines.RemoveLineFromCharts(graphData, lineId);
            }
            if (!_Populating)
                OnLinesSelectionChanged?.Invoke();
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion


    }

}
