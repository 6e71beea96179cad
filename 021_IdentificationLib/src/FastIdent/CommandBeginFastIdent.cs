/*
 * WPF command that starts noise-injection fast identification on its handler. It is enabled only
 * while no identification is running and the setup values are usable.
 */
using System;
using System.Windows.Input;

namespace IdentificationLib.FastIdent
{
    class CommandBeginFastIdent : ICommand
    {
        public event EventHandler CanExecuteChanged { add { CommandManager.RequerySuggested += value; } remove { CommandManager.RequerySuggested -= value; } }

        private readonly FastIdentHandler _FastIdentHandler;

        public CommandBeginFastIdent(FastIdentHandler fastIdentHandler)
        {
            _FastIdentHandler = fastIdentHandler;
        }
        public bool CanExecute(object parameter)
        {
            // Requires a positive output amplitude, velocity error and start frequency, with the
            // start frequency below MaxFreq; e.g. FreqRangeFrom 10 with MaxFreq 10 disables it.
            return (!_FastIdentHandler.IsIdentInProcess && _FastIdentHandler.Setup.MaxOutputAmp > 0 && _FastIdentHandler.Setup.MaxVelErr > 0 &&
                        _FastIdentHandler.Setup.FreqRangeFrom > 0 && _FastIdentHandler.Setup.FreqRangeFrom < _FastIdentHandler.Setup.MaxFreq);
        }
        public void Execute(object parameter)
        {
            _FastIdentHandler.BeginNoiseInjectIdent();
        }
    }
}
