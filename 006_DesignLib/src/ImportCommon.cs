/*
 * Two WPF commands bound to a Design_Management instance: one imports its file without a model,
 * and the other starts a batch export.
 */
using System;
using System.Windows.Input;

namespace DesignLib
{
	internal class ImportCommand : ICommand
	{
		private readonly Design_Management _ManageModel;

		public ImportCommand(Design_Management manageModel) => _ManageModel = manageModel;

		/// <summary>
		/// Hooks into CommandManager.RequerySuggested, so WPF re-queries CanExecute on its own
		/// input events.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			add => CommandManager.RequerySuggested += value;
			remove => CommandManager.RequerySuggested -= value;
		}

		/// <summary>
		/// Stays disabled until FilePath is non-empty.
		/// </summary>
		public bool CanExecute(object parameter) => !string.IsNullOrEmpty(_ManageModel.FilePath);

		public void Execute(object parameter)
		{
			_ManageModel.ImportFromFileNoModel();
		}
	}

	internal class BatchCommand : ICommand
	{
		private readonly Design_Management _ManageModel;

		public BatchCommand(Design_Management manageModel) => _ManageModel = manageModel;

		public event EventHandler CanExecuteChanged
		{
			add => CommandManager.RequerySuggested += value;
			remove => CommandManager.RequerySuggested -= value;
		}

		public bool CanExecute(object parameter) => true;

		public void Execute(object parameter)
		{
			// Only the string "0" selects the one-table-per-file export; null or any other string
			// merges, and a non-string parameter throws InvalidCastException.
			if ((string)parameter == "0")
			{
				BatchConverter.Convert();
			}
			else
			{
				BatchConverter.ConvertAndMerge();
			}
		}
	}
}
