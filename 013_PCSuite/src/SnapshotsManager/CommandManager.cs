/*
 * Seven WPF commands, each holding the same SnapshotViewModel and turning a button press into a
 * step through its axis snapshot list or a call on the view model. None raises CanExecuteChanged
 * itself; each forwards handlers to CommandManager.RequerySuggested, so WPF re-runs CanExecute
 * whenever it requeries, such as after input or focus changes. Prev and Next move SelectedSnap
 * through ToolSnaps.AxisSnaps.Snapshots, Delete removes it, and Save, SaveAs, Show and Load
 * delegate to view model methods. Each CanExecute requires SnapshotSupported; those that talk to
 * the controller also require Connected, and those acting on a selection require SelectedSnap.
 */
using System;
using System.Linq;
using System.Windows.Input;

namespace PCSuite.SnapshotsManager
{
    class CommandPrev : ICommand
    {
        /// <summary>
        /// Kept for the command's lifetime; CanExecute and Execute read its current state on every
        /// call rather than caching anything.
        /// </summary>
        private readonly SnapshotViewModel _SnapshotVM;
        public CommandPrev(SnapshotViewModel snapshotVM)
        {
            _SnapshotVM = snapshotVM;
        }

        /// <summary>
        /// Handlers attach to the static RequerySuggested event, so enablement follows WPF's global
        /// requery and not change notifications from the view model.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// False on the first snapshot, which keeps index - 1 in Execute from going below zero.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return _SnapshotVM.SnapshotSupported && _SnapshotVM.ToolSnaps.AxisSnaps.SelectedSnap != null && _SnapshotVM.ToolSnaps.AxisSnaps.SelectedSnap != _SnapshotVM.ToolSnaps.AxisSnaps.Snapshots.First();
        }

        public void Execute(object parameter)
        {
            // Relies on CanExecute having held: with Snapshots [A, B, C] and B selected, index is
            // 1 and A becomes selected.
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
            // False on the last snapshot, so index + 1 in Execute stays within the list.
            return _SnapshotVM.SnapshotSupported && _SnapshotVM.ToolSnaps.AxisSnaps.SelectedSnap != null && _SnapshotVM.ToolSnaps.AxisSnaps.SelectedSnap != _SnapshotVM.ToolSnaps.AxisSnaps.Snapshots.Last();
        }

        public void Execute(object parameter)
        {
            // With Snapshots [A, B, C] and B selected, index is 1 and C becomes selected.
            int index = _SnapshotVM.ToolSnaps.AxisSnaps.Snapshots.IndexOf(_SnapshotVM.ToolSnaps.AxisSnaps.SelectedSnap);
            _SnapshotVM.ToolSnaps.AxisSnaps.SelectedSnap = _SnapshotVM.ToolSnaps.AxisSnaps.Snapshots[index + 1];
        }
    }

    class CommandSave : ICommand
    {
        private readonly SnapshotViewModel _SnapshotVM;
        public CommandSave(SnapshotViewModel snapshotVM)
        {
            _SnapshotVM = snapshotVM;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Taking a snapshot reads the controller, so it needs a connection and a page that supports
        /// snapshots.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return _SnapshotVM.SnapshotSupported && _SnapshotVM.Connected;
        }

        public void Execute(object parameter)
        {
            _SnapshotVM.SaveSnapshot();
        }
    }

    class CommandSaveAs : ICommand
    {
        private readonly SnapshotViewModel _SnapshotVM;
        public CommandSaveAs(SnapshotViewModel snapshotVM)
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
            // Same condition as CommandSave, since both read a new snapshot from the controller.
            return _SnapshotVM.SnapshotSupported && _SnapshotVM.Connected;
        }

        public void Execute(object parameter)
        {
            _SnapshotVM.SaveSnapshotAs();
        }
    }

    class CommandShow : ICommand
    {
        private readonly SnapshotViewModel _SnapshotVM;
        public CommandShow(SnapshotViewModel snapshotVM)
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
            // Opening the manager needs only support, so it stays enabled while disconnected.
            return _SnapshotVM.SnapshotSupported;
        }

        public void Execute(object parameter)
        {
            _SnapshotVM.ShowManager();
        }
    }

    class CommandLoad : ICommand
    {
        private readonly SnapshotViewModel _SnapshotVM;
        public CommandLoad(SnapshotViewModel snapshotVM)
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
            // Needs a connection as well as a selected snapshot to write.
            return _SnapshotVM.SnapshotSupported && _SnapshotVM.Connected && _SnapshotVM.ToolSnaps.AxisSnaps.SelectedSnap != null;
        }

        public void Execute(object parameter)
        {
            _SnapshotVM.WriteSnapshot();
        }
    }

    class CommandDelete : ICommand
    {
        private readonly SnapshotViewModel _SnapshotVM;
        public CommandDelete(SnapshotViewModel snapshotVM)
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
            // Unlike Load, Connected is not required, so snapshots can be removed while
            // disconnected.
            return _SnapshotVM.SnapshotSupported && _SnapshotVM.ToolSnaps.AxisSnaps.SelectedSnap != null;
        }

        public void Execute(object parameter)
        {
            // What becomes selected after the removal is left to AxisSnaps.Delete.
            _SnapshotVM.ToolSnaps.AxisSnaps.Delete(_SnapshotVM.ToolSnaps.AxisSnaps.SelectedSnap);
        }
    }
}
