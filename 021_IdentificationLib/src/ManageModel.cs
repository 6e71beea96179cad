/*
 * The file the identification page works on and the actions of its open, save and save-as
 * commands, which the page sets.
 */
using System;
using System.Windows.Input;
using GeneralServices;

namespace IdentificationLib
{
    public class ManageModel : ViewModelBase
    {
        string _FilePath;

        public string FilePath
        {
            get => _FilePath;
            set => SetProperty(ref _FilePath, value);
        }
        public Action OnFileOpen { get; set; }
        public Action OnFileSave { get; set; }
        public Action OnFileSaveAs { get; set; }

        public ICommand OpenFileCommand { get; }
        public ICommand SaveFileCommand { get; }
        public ICommand SaveAsFileCommand { get; }

        public ManageModel()
        {
            OpenFileCommand = new OpenFileCommand(this);
            SaveFileCommand = new SaveFileCommand(this);
            SaveAsFileCommand = new SaveAsFileCommand(this);
        }
    }
}
