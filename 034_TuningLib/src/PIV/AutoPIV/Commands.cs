/*
 * The commands of the automatic PIV tuning window. Each one reads the window's StateModel to
 * decide whether it can run, and WPF re-queries them whenever StateModel asks it to.
 */
using QualaTix;
using System;
using System.Windows.Input;

namespace TuningLib.PIV.AutoPIV
{
    /// <summary>
    /// StateM is read through the window on every query, so CanExecute always reflects the window's
    /// current state. CanExecuteChanged is forwarded to CommandManager.RequerySuggested, so WPF
    /// re-evaluates these commands on its own requery passes.
    /// </summary>
    internal abstract class AutoTuneCommand : ICommand
    {
        protected readonly AutoTuneWindow Wnd;
        protected StateModel StateM => Wnd.StateM;

        protected AutoTuneCommand(AutoTuneWindow wnd)
        {
            Wnd = wnd;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public abstract bool CanExecute(object parameter);
        public abstract void Execute(object parameter);
    }

    internal class CommandReadFromController : AutoTuneCommand
    {
        public CommandReadFromController(AutoTuneWindow wnd) : base(wnd) { }
        /// <summary>
        /// Reading and starting share one condition: the UI is enabled and no optimization is
        /// running.
        /// </summary>
        public override bool CanExecute(object parameter) => StateM.UiEnabled && !StateM.InOptimization;
        public override void Execute(object parameter) => Wnd.RefreshAll();
    }

    internal class CommandStartOptimization : AutoTuneCommand
    {
        public CommandStartOptimization(AutoTuneWindow wnd) : base(wnd) { }
        public override bool CanExecute(object parameter) => StateM.UiEnabled && !StateM.InOptimization;
        public override void Execute(object parameter) => Wnd.StartOptimization();
    }

    internal class CommandCancelOptimization : AutoTuneCommand
    {
        public CommandCancelOptimization(AutoTuneWindow wnd) : base(wnd) { }
        /// <summary>
        /// Cancel is offered only while a run is in progress and has not already been canceled, so
        /// a second click cannot send a second cancel.
        /// </summary>
        public override bool CanExecute(object parameter) => StateM.InOptimization && !StateM.Canceled;

        /// <summary>A cancel ends the run in error; its report is written on the way back to setup.</summary>
        public override void Execute(object parameter)
        {
            // The flag is set before CancelOrHalt runs, so both the cancel and halt checks already
            // fail during that call.
            StateM.Canceled = true;
            Wnd.CancelOrHalt(Local.Error_OptimizationCanceled);
        }
    }

    internal class CommandHaltOptimization : AutoTuneCommand
    {
        public CommandHaltOptimization(AutoTuneWindow wnd) : base(wnd) { }
        /// <summary>
        /// Halt also needs StateM.CanHalt, and it stays disabled once either a halt or a cancel has
        /// been issued.
        /// </summary>
        public override bool CanExecute(object parameter) => StateM.InOptimization && StateM.CanHalt && !StateM.Halted && !StateM.Canceled;

        /// <summary>A halt stops with no error, so the results so far are judged.</summary>
        public override void Execute(object parameter)
        {
            StateM.Halted = true;
            // Passing null instead of an error message is what separates a halt from a cancel in
            // CancelOrHalt.
            Wnd.CancelOrHalt(null);
        }
    }

    internal class CommandSingleStep : AutoTuneCommand
    {
        public CommandSingleStep(AutoTuneWindow wnd) : base(wnd) { }
        /// <summary>
        /// Single stepping depends only on InSingleStep. It does not check UiEnabled or
        /// InOptimization.
        /// </summary>
        public override bool CanExecute(object parameter) => StateM.InSingleStep;
        public override void Execute(object parameter) => Wnd.SingleStep();
    }

    internal class CommandApplyParams : AutoTuneCommand
    {
        public CommandApplyParams(AutoTuneWindow wnd) : base(wnd) { }
        /// <summary>
        /// Applying needs results that StateM marks as appliable, and it is blocked while an
        /// optimization runs.
        /// </summary>
        public override bool CanExecute(object parameter) => StateM.CanApply && !StateM.InOptimization;
        public override void Execute(object parameter) => Wnd.ApplyParams();
    }

    internal class CommandCloseRunView : AutoTuneCommand
    {
        public CommandCloseRunView(AutoTuneWindow wnd) : base(wnd) { }
        public override bool CanExecute(object parameter) => StateM.RunView && !StateM.InOptimization;
        /// <summary>
        /// Returning to setup this way reports that the controller parameters were not modified.
        /// </summary>
        public override void Execute(object parameter) => Wnd.GoToSetupView(false, Local.AutoTuneWindow_OptimizationCompleteControlParamsNotModified);
    }

    internal class CommandCloseWindow : AutoTuneCommand
    {
        public CommandCloseWindow(AutoTuneWindow wnd) : base(wnd) { }
        /// <summary>
        /// Closing stays available even while an optimization is running.
        /// </summary>
        public override bool CanExecute(object parameter) => true;
        public override void Execute(object parameter) => Wnd.Close();
    }
}
