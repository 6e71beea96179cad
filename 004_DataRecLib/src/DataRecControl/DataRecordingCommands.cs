using System;
using System.Windows.Input;

namespace DataRecLib.DataRecControl
{
    /// <summary>
    /// A button of the recording panel: one action of the GraphicViewerControl, offered while
    /// connected and, as the action needs, while a recording is or is not in progress.
    /// </summary>
    public abstract class DataRecordingCommand : ICommand
    {
        protected readonly GraphicViewerControl Gvc;
        private readonly bool? _WhileInProgress;

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// whileInProgress: true only during a recording, false only outside one, null either way.
        /// </summary>
        protected DataRecordingCommand(GraphicViewerControl gvc, bool? whileInProgress)
        {
            Gvc = gvc;
            _WhileInProgress = whileInProgress;
        }

        public bool CanExecute(object parameter) => Gvc.IsConnected && (_WhileInProgress == null || _WhileInProgress == Gvc.IsInProgress);

        public abstract void Execute(object parameter);
    }

    /// <summary>
    /// Records, uploads the recording and shows it.
    /// </summary>
    public class CommandStartAndShowGraph : DataRecordingCommand
    {
        public CommandStartAndShowGraph(GraphicViewerControl gvc) : base(gvc, false) { }
        public override void Execute(object parameter) => Gvc.StartRecording(true);
    }

    /// <summary>
    /// Records without uploading.
    /// </summary>
    public class CommandStart : DataRecordingCommand
    {
        public CommandStart(GraphicViewerControl gvc) : base(gvc, false) { }
        public override void Execute(object parameter) => Gvc.StartRecording(false);
    }

    /// <summary>
    /// Uploads the controller's last recording.
    /// </summary>
    public class CommandUpload : DataRecordingCommand
    {
        public CommandUpload(GraphicViewerControl gvc) : base(gvc, false) { }
        public override void Execute(object parameter) => Gvc.TryUploadOnly();
    }

    public class CommandForceTrigger : DataRecordingCommand
    {
        public CommandForceTrigger(GraphicViewerControl gvc) : base(gvc, true) { }
        public override void Execute(object parameter) => Gvc.ForceTrigger();
    }

    public class CommandStop : DataRecordingCommand
    {
        public CommandStop(GraphicViewerControl gvc) : base(gvc, true) { }
        public override void Execute(object parameter) => Gvc.StopRecording();
    }
}
