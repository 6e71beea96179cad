using System;
using System.Linq;
using System.Windows.Input;

namespace PCSuite.SnapshotsManager
{
    class CommandPrev : ICommand
    {
        private readonly SnapshotViewModel _SnapshotVM;
        public CommandPrev(SnapshotViewModel snapshotVM)
        {
            _SnapshotVM = snapshotVM;
        }

        /// <summary>
        /// Ties re-evaluation to WPF's RequerySuggested, so the buttons refresh on input and focus
        /// changes rather than on selection changes.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Next to the null check, this keeps the selection off the first snapshot, so Execute's
        /// index - 1 never drops below zero.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return _SnapshotVM.SnapshotSupported && _SnapshotVM.ToolSnaps.AxisSnaps.SelectedSnap != null && _SnapshotVM.ToolSnaps.AxisSnaps.SelectedSnap != _SnapshotVM.ToolSnaps.AxisSnaps.Snapshots.First();
        }

        public void Execute(object parameter)
        {
            int index = _SnapshotVM.ToolSnaps.AxisSnaps.Snapshots.IndexOf(_SnapshotVM.ToolSnaps.AxisSnaps.SelectedSnap);
            _SnapshotVM.ToolSnaps.AxisSnaps.SelectedSnap = _SnapshotVM.ToolSnaps.AxisSnaps.Snapshots[index - 1];
        }
    }

    class CommandNext : ICommand
    {
        private readonly SnapshotViewModel _SnapshotVM;
        public CommandNext(SnapshotViewModel snapshotVM)
        {
            _SnapshotVM = snapshotVM;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // Keeps the selection off the last snapshot, so Execute's index + 1 stays within the
            // list.
            return _SnapshotVM.SnapshotSupported && _SnapshotVM.ToolSnaps.AxisSnaps.SelectedSnap != null && _SnapshotVM.ToolSnaps.AxisSnaps.SelectedSnap != _SnapshotVM.ToolSnaps.AxisSnaps.Snapshots.Last();
        }

        public void Execute(object parameter)
        {
            int index = _SnapshotVM.ToolSnaps.AxisSnaps.Snapshots.IndexOf(_SnapshotVM.ToolSnaps.AxisSnaps.SelectedSnap);
            _SnapshotVM.ToolSnaps.AxisSnaps.SelectedSnap = _SnapshotVM.ToolSnaps.AxisSnaps.Snapshots[index + 1];
        }
    }
}
