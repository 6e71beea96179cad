/*
 * Holds the axis labels of the connected controller and the selected index for a combo box.
 * Connect builds one label per axis, each an axis letter plus a postfix, then selects a default
 * axis. SetAxis selects an axis by letter. A nonnegative selection invokes
 * AxisSelectionChangedEvent.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SyvaZo;
using GeneralServices;
using PCSuiteCommons;

namespace PCSuite.HelperClasses
{
	public class AxisComboBoxM : INotifyPropertyChanged
	{
		private int _SelectedAxisIndex;

		public Action AxisSelectionChangedEvent { get; set; }
		/// <summary>
		/// Returns the first character of the selected label, or "" when the index is outside the
		/// list, as after Disconnect.
		/// </summary>
		public string AxisLetter => _SelectedAxisIndex >= 0 && _SelectedAxisIndex < AxisLettersList.Count ? AxisLettersList[_SelectedAxisIndex].Substring(0, 1) : "";
		public ObservableCollection<string> AxisLettersList { get; } = new ObservableCollection<string>();

		private string _AxisPostfix = " axis";

		public AxisComboBoxM() { }

		public int SelectedAxisIndex
		{
			get => _SelectedAxisIndex;
			set
			{
				// Indices at or above Count are ignored with no notification; negative ones such
				// as -1 are stored and notified but do not invoke the callback.
				if (value >= AxisLettersList.Count)
					return;

				_SelectedAxisIndex = value;
				OnPropertyChanged("SelectedAxisIndex");

				if (_SelectedAxisIndex < 0)
					return;

				AxisSelectionChangedEvent?.Invoke();
			}
		}

		public void Connect(string defaultAxis)
		{
			_AxisPostfix = AxisHelper.AxisPostfix;
			AxisLettersList.Clear();
			for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
				AxisLettersList.Add($"{NumbersHelper.ToAxis(i)}{_AxisPostfix}");

			// Labels carry the postfix, so the lookup adds it; an unknown default falls back to
			// the first axis.
			int defAxisIndex = AxisLettersList.IndexOf(defaultAxis + _AxisPostfix);

			if (defAxisIndex == -1 || defAxisIndex >= AxisLettersList.Count)
				defAxisIndex = 0;

			// With zero axes, index 0 equals Count and the setter ignores it.
			SelectedAxisIndex = defAxisIndex;
		}

		public void Disconnect()
		{
			// The selected index is left as is; AxisLetter then yields "" because the list is
			// empty.
			AxisLettersList.Clear();
		}

		public void SetAxis(string axis)
		{
			int index = AxisLettersList.IndexOf(axis + _AxisPostfix);
			if (index >= 0)
				SelectedAxisIndex = index;
		}

		public event PropertyChangedEventHandler PropertyChanged;
		private void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
