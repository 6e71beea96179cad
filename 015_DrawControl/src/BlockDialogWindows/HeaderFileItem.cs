/*
 * Model for one selectable header file entry, raising PropertyChanged so bound views follow its
 * check state.
 */
namespace DrawControl.BlockDialogWindows
{
    /// <summary>
    /// represents the #include "" lines the user can add to the code editor before compiling
    /// </summary>
    public class HeaderFileItem : System.ComponentModel.INotifyPropertyChanged
    {
        public string Name { get; set; }
        private bool _IsSelected;
        public bool IsSelected 
        {
            get { return _IsSelected; }
            set
            {
                // PropertyChanged fires on every set, even when the value is unchanged; Name
                // raises nothing, so later renames don't reach bindings.
                _IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
    }
}
