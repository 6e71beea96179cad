/*
 * Groups the common, status, trigger and chart sub-models and owns their settings files. Connect
 * connects each sub-model, then loads the default config file, writing it from defaults first if
 * it does not exist. Disconnect saves the current state back to that file before disconnecting.
 * The Load and Save As commands are set on Common in the constructor. A file is XML under a
 * ScopeParameters root. Loading reads the Charts, CommonParameters, AdvancedTriggers and
 * SuggestVectors sections, and saving writes the chart, common and trigger sections at depth 1.
 * Failures show a warning dialog instead of throwing.
 */
using SyvaZo.Services;
using GeneralServices;
using PCSuiteControls;
using System;
using System.IO;

namespace DataRecLib.Scope.Models
{
    internal class ScopeContainer
    {
        private const string SettingsFileExt = ".ass";
        private const string SettingsFileFilter = "Settings file|*.ass";
        private const string ScopeParametersS = "ScopeParameters"; // S for string-length saving

        public Action ConfigFileLoaded { get; set; }

        public CommonM Common { get; }
        public StatusM Status { get; }
        public TriggersM Triggers { get; }
        public ChartsM Charts { get; }

        /// <summary>
        /// The directory string is joined directly to the file name, with no separator added.
        /// </summary>
        private string DefaultConfigFilePath => SettingsHandler.Instance.AppDataDir + "DefaultScopeConfig" + SettingsFileExt;

        public ScopeContainer(CommonM common, StatusM status, TriggersM triggers, ChartsM charts)
        {
            Common = common;
            Status = status;
            Triggers = triggers;
            Charts = charts;

            common.LoadConfigCommand = new RelayCommand(_ => LoadConfig());
            common.SaveAsConfigCommand = new RelayCommand(_ => SaveConfigAs());
        }

        public void Connect(string axis)
        {
            Common.Connect();
            Status.Connect();
            Triggers.Connect(axis);
            Charts.Connect(axis);

            try
            {
                // On first use the defaults are written and then read back, so a single load path
                // serves both cases.
                if (!File.Exists(DefaultConfigFilePath))
                {
                    SetDefaults();
                    SaveConfig(DefaultConfigFilePath); // save defaults
                }
                LoadConfig(DefaultConfigFilePath);
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show("Scope",
                    "Failed reading file " + DefaultConfigFilePath + " :  " + ex.Message,
                    EDialogTheme.Warning);
            }
        }

        public void Disconnect()
        {
            // The save comes first, while the sub-models still hold their state. Common is not
            // disconnected here.
            SaveConfig(DefaultConfigFilePath);
            Status.Disconnect();
            Triggers.Disconnect();
            Charts.Disconnect();
        }

        /// <summary>
        /// Common is validated before the chart signals are validated and gathered into the new
        /// DataCollectM.
        /// </summary>
        public DataCollectM ValidateAndCreateDataCollectM()
        {
            Common.Validate();
            return new DataCollectM(Common, Triggers, Charts.ValidateAndGetSignals());
        }

        public void SetDefaults()
        {
            Common.SetDefaults();
            Triggers.SetDefaults();
        }

        private void LoadConfig()
        {
            // An empty path means the dialog was cancelled, and nothing is loaded.
            string filePath = BrowseDlgHelper.GetFileOpen(SettingsFileFilter, "Scope_BrowseSettingsFile_StartDirectory");
            if (!String.IsNullOrEmpty(filePath))
                LoadConfig(filePath);
        }

        private void SaveConfigAs()
        {
            string filePath = BrowseDlgHelper.GetFileSave(SettingsFileFilter, "Scope_BrowseSaveAsXml_StartDirectory");
            if (!String.IsNullOrEmpty(filePath))
                SaveConfig(filePath);
        }

        private void LoadConfig(string filePath)
        {
            try
            {
                XmlHandler xml = new XmlHandler(filePath);

                // The charts are cleared before anything else is read. A failure later in the file
                // leaves them empty, while Common and Triggers keep their earlier values.
                Charts.ClearCharts();
                var chartsNode = xml.GetXmlNodeByName($"{ScopeParametersS}/Charts");
                // A missing Charts section throws here when [0] is indexed. The catch below turns
                // that into a warning dialog.
                var chartsInfo = chartsNode[0].ChildNodes;
                Charts.LoadConfig(chartsInfo);

                var commonNodeChilds = xml.GetXmlNodeByName($"{ScopeParametersS}/CommonParameters")[0].ChildNodes;
                Common.LoadConfig(commonNodeChilds);

                var advTriggerNode = xml.GetXmlNodeByName($"{ScopeParametersS}/AdvancedTriggers");
                var advTriggerInfo = xml.GetXmlNodeByName($"{ScopeParametersS}/SuggestVectors");
                // The flag is true when AdvancedTriggers is absent or empty. SuggestVectors must
                // exist, because its first node is always read.
                Triggers.LoadConfig(advTriggerNode, advTriggerNode == null || advTriggerNode.Count == 0, advTriggerInfo[0]);

                // Raised only after all sections have loaded without an exception.
                ConfigFileLoaded?.Invoke();
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show("Scope",
                    "Failed reading file " + filePath + " :  " + ex.Message,
                    EDialogTheme.Warning);
            }
        }

        private void SaveConfig(string filePath)
        {
            try
            {
                // Sections are written in the order Charts, Common, Triggers, each at depth 1
                // under the root. EndDocument closes the file.
                XmlTextWriterExt writer = new XmlTextWriterExt(filePath, ScopeParametersS);
                try
                {
                    Charts.SaveConfig(writer, 1);
                    Common.SaveConfig(writer, 1);
                    Triggers.SaveConfig(writer, 1);
                }
                finally
                {
                    writer.EndDocument();
                }
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show("Scope",
                    "Failed saving to file " + filePath + " :  " + ex.Message,
                    EDialogTheme.Warning);
            }
        }
    }
}
