/*
 * Binds the save, load and load-defaults buttons to one of three setup owners; each constructor
 * wires all three commands to that owner's events or methods. Event-based commands use
 * null-conditional invocation, so an unsubscribed event makes the button do nothing. The command
 * parameter is always ignored.
 */
using SyvaZo;
using GeneralServices;
using IdentificationLib.FastIdent;
using System.Windows.Input;

namespace IdentificationLib.BasicIdent
{
    public class SetupButtonsData
    {
        public ICommand SaveSetupCommand { get; }
        public ICommand LoadSetupCommand { get; }
        public ICommand LoadDefaultsCommand { get; }
        public SetupButtonsData(FastIdentSetupM fism)
        {
            SaveSetupCommand = new RelayCommand((_) => { fism.OnSaveSetup?.Invoke(); });
            LoadSetupCommand = new RelayCommand((_) => { fism.OnLoadSetup?.Invoke(); });
            LoadDefaultsCommand = new RelayCommand((_) => { fism.LoadDefaultValues(); });
        }
        public SetupButtonsData(Ident_Setup ism)
        {
            SaveSetupCommand = new RelayCommand((_) => { ism.SaveSetupDataEvent?.Invoke(); });
            LoadSetupCommand = new RelayCommand((_) => { ism.LoadSetupDataEvent?.Invoke(); });
            LoadDefaultsCommand = new RelayCommand((_) => { ism.LoadDefaultSetupDataEvent?.Invoke(); });
        }
        public SetupButtonsData(IdentRunViewModel irvm)
        {
            SaveSetupCommand = new RelayCommand((_) => { irvm.SaveParams(); });
            LoadSetupCommand = new RelayCommand((_) => { irvm.LoadParams(); });
            LoadDefaultsCommand = new RelayCommand((_) => { irvm.LoadDefaults(true); });
        }
    }
}
