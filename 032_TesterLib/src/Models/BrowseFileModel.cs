/*
 * Tracks whether a parameters file is used and which one, lets the user pick a .par file through a
 * dialog, and loads that file's parameters into a list on demand. Changing the file drops any
 * loaded parameters, so ReadParametersIfNeed must run again before Parameters is read. The choice
 * is saved as two XML nodes and summarised as a report row.
 */
using GeneralServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace TesterLib.Models
{
    public class BrowseFileModel : INotifyPropertyChanged
    {
        public bool DataChanged { get; set; }

        private bool _ParamsFileUsed;
        public bool ParamsFileUsed
        {
            get => _ParamsFileUsed;
            set
            {
                // Any assignment, even of the same value, marks the model as edited.
                DataChanged = true;
                _ParamsFileUsed = value;
                OnPropertyChanged(nameof(ParamsFileUsed));
            }
        }

        private string _ParamsFile;
        public string ParamsFile
        {
            get => _ParamsFile;
            set
            {
                DataChanged = true;
                _ParamsFile = value;
                // Clearing here keeps parameters from a previous file from outliving the file
                // choice.
                Parameters.Clear();
                OnPropertyChanged(nameof(ParamsFile));
            }
        }

        /// <summary>
        /// Label and value pair; with ParamsFileUsed false it yields ["Parameters file:", "NA"]
        /// whatever ParamsFile holds.
        /// </summary>
        public List<object> ReportString =>
            new List<object> { "Parameters file:", ParamsFileUsed ? ParamsFile : "NA" };

        public ICommand BrowseCommand { get; }

        public List<string> Parameters { get; } = new List<string>();

        private readonly ParametersFileReader _PFR = new ParametersFileReader();

        public BrowseFileModel()
        {
            BrowseCommand = new CommandBrowse(this);
        }

        public void Browse()
        {
            string fileName = BrowseDlgHelper.GetFileOpen("Parameters file|*.par", "Tester_BrowseParamsFile_StartDirectory");
            // An empty or null result leaves the current file and DataChanged untouched.
            if (!string.IsNullOrEmpty(fileName))
            {
                ParamsFile = fileName;
            }
        }

        public void ReadParametersIfNeed()
        {
            // Cleared first, so when no file is used the list always ends up empty.
            Parameters.Clear();
            if (!ParamsFileUsed)
            {
                return;
            }

            try
            {
                Parameters.AddRange(_PFR.ReadAllParameters(ParamsFile, "A", true, null));
            }
            catch (Exception ex)
            {
                // Any read failure surfaces as ArgumentException carrying only the original
                // message text.
                throw new ArgumentException("Failed reading Parameters File: " + ex.Message);
            }
        }

        public void WriteToXML(XmlTextWriterExt writer, int nTabs)
        {
            writer.WriteNode(nameof(ParamsFileUsed), ParamsFileUsed.ToString(), nTabs, false);
            writer.WriteNode(nameof(ParamsFile), ParamsFile, nTabs, false);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
