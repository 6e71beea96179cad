/*
 * The snapshots taken on one axis of one tool page, in the order they were taken, and the one the
 * user has selected. A new snapshot becomes the selected one.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace PCSuite.SnapshotsManager
{
    public class AxisSnapshots : INotifyPropertyChanged
    {
        private SnapshotInfo _SelectedSnap;

        public ObservableCollection<SnapshotInfo> Snapshots { get; } = new ObservableCollection<SnapshotInfo>();

        public SnapshotInfo SelectedSnap
        {
            get => _SelectedSnap;
            set { _SelectedSnap = value; OnPropertyChanged(nameof(SelectedSnap)); }
        }

        public void Add(SnapshotInfo si)
        {
            Snapshots.Add(si);
            SelectedSnap = si;
        }

        /// <summary>
        /// The selection moves to the snapshot that takes the removed one's place, or to the new
        /// last one.
        /// </summary>
        public void Delete(SnapshotInfo si)
        {
            int index = Snapshots.IndexOf(si);
            if (index < 0)
            {
                return;
            }
            Snapshots.RemoveAt(index);
            SelectedSnap = Snapshots.Count == 0 ? null : Snapshots[System.Math.Min(index, Snapshots.Count - 1)];
        }

        public void Clear()
        {
            Snapshots.Clear();
            SelectedSnap = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
