/*
 * WPF command objects for the sequence's run controls. Each one wraps a RunSequence, enables
 * itself according to RunSequence.State, and forwards Execute to the matching method. All five
 * share the base class's state reference and its requery hook.
 */
using System;
using System.Windows.Input;
using static TesterLib.RunSequence;

namespace TesterLib.Commands
{
    /// <summary>
    /// The run buttons of the tests sequencer: each calls the RunSequence method of its name and is
    /// enabled in the states where that step makes sense.
    /// </summary>
    public abstract class RunSequenceCommandBase : ICommand
    {
        protected readonly RunSequence RS;

        protected RunSequenceCommandBase(RunSequence rs)
        {
            RS = rs;
        }

        /// <summary>
        /// The commands raise no event of their own; their enablement is recomputed whenever WPF's
        /// CommandManager raises RequerySuggested.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public abstract bool CanExecute(object parameter);
        public abstract void Execute(object parameter);

        /// <summary>
        /// True for every state but Ready and Paused, so the transitional requested states count as
        /// running.
        /// </summary>
        protected bool IsRunning => RS.State != TestState.Ready && RS.State != TestState.Paused;
    }

    public class CommandStart : RunSequenceCommandBase
    {
        public CommandStart(RunSequence rs) : base(rs) { }
        public override bool CanExecute(object parameter) => RS.State == TestState.Ready;
        public override void Execute(object parameter) => RS.Start();
    }

    public class CommandPause : RunSequenceCommandBase
    {
        public CommandPause(RunSequence rs) : base(rs) { }
        /// <summary>
        /// Pause is offered only while running and while no pause, stop or abort request is already
        /// pending.
        /// </summary>
        public override bool CanExecute(object parameter) => IsRunning && RS.State != TestState.PauseRequested
            && RS.State != TestState.StopRequested && RS.State != TestState.AbortRequested;
        public override void Execute(object parameter) => RS.Pause();
    }

    public class CommandResume : RunSequenceCommandBase
    {
        public CommandResume(RunSequence rs) : base(rs) { }
        public override bool CanExecute(object parameter) => RS.State == TestState.Paused;
        public override void Execute(object parameter) => RS.Resume();
    }

    public class CommandStop : RunSequenceCommandBase
    {
        public CommandStop(RunSequence rs) : base(rs) { }
        /// <summary>
        /// Unlike Pause, Stop is also offered while Paused or PauseRequested.
        /// </summary>
        public override bool CanExecute(object parameter) => RS.State != TestState.Ready
            && RS.State != TestState.StopRequested && RS.State != TestState.AbortRequested;
        public override void Execute(object parameter) => RS.Stop();
    }

    public class CommandAbort : RunSequenceCommandBase
    {
        public CommandAbort(RunSequence rs) : base(rs) { }
        /// <summary>
        /// Abort stays enabled while a stop is pending, so a pending stop can still be turned into
        /// an abort.
        /// </summary>
        public override bool CanExecute(object parameter) => RS.State != TestState.Ready && RS.State != TestState.AbortRequested;
        public override void Execute(object parameter) => RS.Abort();
    }
}
