/*
 * Base class for view models that raises PropertyChanged from setters, with a variant that also
 * makes WPF re-query command states.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace GeneralServices
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        // Sets field and raises PropertyChanged only when value actually changes.
        protected virtual void SetProperty<T>(ref T field, T value,
            [CallerMemberName] string propertyName = null)
        {
            // Uses static object.Equals, so reference types compare through their Equals override
            // and an equal value raises nothing.
            if (Equals(field, value)) return;
            field = value;
            OnPropertyChanged(propertyName);
        }

        // Same as SetProperty but also invalidates all bound commands, for properties
        // read by ICommand.CanExecute implementations.
        protected void SetPropertyRequery<T>(ref T field, T value,
            [CallerMemberName] string propertyName = null)
        {
            SetProperty(ref field, value, propertyName);
            // Runs even when the value was unchanged; RelayCommand.CanExecuteChanged handlers are
            // notified through RequerySuggested.
            CommandManager.InvalidateRequerySuggested();
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
