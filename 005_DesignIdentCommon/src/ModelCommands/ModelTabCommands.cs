/*
 * The commands the model tab binds: each one runs its ModelTabVM action. Those that start a
 * calculation or a controller transfer are enabled only while the view is enabled, so they never
 * run together; the others are always enabled. WPF's CommandManager re-queries them on input.
 */
using System;
using System.Windows.Input;
using DesignIdentCommon.ViewModels;

namespace DesignIdentCommon.ModelCommands
{
    /// <summary>
    /// The subclasses below each pass needsView and name the ModelTabVM method that Execute calls.
    /// </summary>
    internal abstract class ModelTabCommand : ICommand
    {
        protected readonly ModelTabVM _ModelVM;
        /// <summary>
        /// When false, CanExecute returns true and ViewEnabled is never read.
        /// </summary>
        readonly bool _NeedsView;

        protected ModelTabCommand(ModelTabVM modelVM, bool needsView)
        {
            _ModelVM = modelVM;
            _NeedsView = needsView;
        }

        /// <summary>
        /// Handlers go to the static CommandManager.RequerySuggested and no list is kept here, so a
        /// change of ViewEnabled shows on bound controls only at WPF's next requery.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// With needsView true and ViewEnabled false this gives false; with needsView false the ||
        /// stops at the first operand.
        /// </summary>
        public bool CanExecute(object parameter) => !_NeedsView || _ModelVM.ViewEnabled;

        /// <summary>
        /// CanExecute is not checked again here, so a direct call to Execute runs the action even
        /// while the view is disabled.
        /// </summary>
        public abstract void Execute(object parameter);
    }

    internal class ViewLoadedCommand : ModelTabCommand
    {
        /// <summary>
        /// Passes false, so the load action is not blocked by a disabled view.
        /// </summary>
        public ViewLoadedCommand(ModelTabVM modelVM) : base(modelVM, false) { }
        public override void Execute(object parameter) => _ModelVM.ViewLoaded();
    }

    internal class OptimizeModelCommand : ModelTabCommand
    {
        public OptimizeModelCommand(ModelTabVM modelVM) : base(modelVM, true) { }
        public override void Execute(object parameter) => _ModelVM.OptimizeModel();
    }

    internal class RefreshCommand : ModelTabCommand
    {
        public RefreshCommand(ModelTabVM modelVM) : base(modelVM, true) { }
        public override void Execute(object parameter) => _ModelVM.RefreshModel();
    }

    internal class PhysicalPropCommand : ModelTabCommand
    {
        public PhysicalPropCommand(ModelTabVM modelVM) : base(modelVM, false) { }
        public override void Execute(object parameter) => _ModelVM.ShowPhysicalProperties();
    }

    internal class DlToControllerCommand : ModelTabCommand
    {
        public DlToControllerCommand(ModelTabVM modelVM) : base(modelVM, true) { }
        public override void Execute(object parameter) => _ModelVM.DownloadToController();
    }

    internal class ULFormControllerCommand : ModelTabCommand
    {
        public ULFormControllerCommand(ModelTabVM modelVM) : base(modelVM, true) { }
        public override void Execute(object parameter) => _ModelVM.UploadFromController();
    }

    /// <summary>
    /// Passes false, so the chart opens even while the view is disabled.
    /// </summary>
    internal class BodeVsUsageCommand : ModelTabCommand
    {
        public BodeVsUsageCommand(ModelTabVM modelVM) : base(modelVM, false) { }
        public override void Execute(object parameter) => _ModelVM.ShowBodeVsUsageChart();
    }

    internal class SuggestCommand : ModelTabCommand
    {
        /// <summary>
        /// Passes true, so suggesting is disabled together with optimizing, refreshing and the
        /// controller transfers.
        /// </summary>
        public SuggestCommand(ModelTabVM modelVM) : base(modelVM, true) { }
        public override void Execute(object parameter) => _ModelVM.SuggestModel();
    }
}
