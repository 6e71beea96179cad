/*
 * Holds the model-use settings that a WPF view binds to: the model range frequency, the
 * availability and support flags, and command objects that outside code assigns. Setters raise
 * PropertyChanged so bindings refresh, and only ModelRangeFreq also sets IsDataChanged.
 * WriteDataToXML writes the frequency as one child element inside an element the caller has
 * opened. ReadDataFromXML reads it back from the first node of a list and shows a dialog rather
 * than throwing when the data is missing or bad.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;

namespace DesignIdentCommon.ViewModels
{
    public class ModelUseVM : INotifyPropertyChanged
    {
        bool _IsModelAvailable;
        public bool IsModelAvailable { get { return _IsModelAvailable; } set { _IsModelAvailable = value; OnPropertyChanged("IsModelAvailable"); } }

        private double _ModelRangeFreq;
        public double ModelRangeFreq { 
            get { return _ModelRangeFreq; }
            // Every assignment marks the data as changed, including the default set during
            // loading, while the other properties leave IsDataChanged alone.
            set { IsDataChanged = true; _ModelRangeFreq = value; OnPropertyChanged("ModelRangeFreq"); }
        }

        /// <summary>
        /// Starts true, so the plant model counts as supported until something sets it false.
        /// </summary>
        private bool _PlantModelSupported = true;
        public bool PlantModelSupported { get { return _PlantModelSupported; } set { _PlantModelSupported = value; OnPropertyChanged("PlantModelSupported"); } }
        public bool IsDataChanged { get; set; }

        bool _UPM_RptSupported = true;
        /// <summary>
        /// False when the connected controller knows neither UPM report message.
        /// </summary>
        public bool UPM_RptSupported { get { return _UPM_RptSupported; } set { _UPM_RptSupported = value; OnPropertyChanged("UPM_RptSupported"); } }
        public Models.ModelRangeM ModelRange { get; } = new Models.ModelRangeM();

        /// <summary>
        /// Label, tooltip and range of the model range field, from the controller's UPM report
        /// message while connected.
        /// </summary>
        public void UpdateUPMRptTexts()
        {
            SyvaZo.Services.MessageData data = (UPM_RptSupported && SyvaZo.CommAPIWrapper.Instance.IsConnected)
                ? SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(ModelTabVM.UPMRptStr) : null;
            ModelRange.UpdateTexts(data);
        }
        public StatsVM Stats { get; }

        public ModelUseVM( StatsVM statsVM)
        {
            Stats = statsVM;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Commands
        public System.Windows.Input.ICommand DlToControllerCommand { get; set; }
        public System.Windows.Input.ICommand ULFormControllerCommand { get; set; }
        public System.Windows.Input.ICommand SaveDesignCommand { get; set; }
        public System.Windows.Input.ICommand SaveAsDesignCommand { get; set; }
        #endregion


        #region Files Load / Save
        const string ModelUseStr = "Model Use";

        /// <summary>
        /// The trailing whitespace puts the caller's closing tag on its own line, indented two
        /// tabs.
        /// </summary>
        internal void WriteDataToXML(XmlWriter textWriter)
        {
            //// Generate XML
            WriteElement(textWriter, "ModelRangeFreq", ModelRangeFreq.ToString("F4", CultureInfo.InvariantCulture));
            textWriter.WriteWhitespace("\r\n" + "\t\t");
        }

        private static void WriteElement(XmlWriter textWriter, string name, string value)
        {
            textWriter.WriteWhitespace("\r\n" + "\t\t\t");
            textWriter.WriteStartElement(name);
            textWriter.WriteString(value);
            textWriter.WriteEndElement();
        }

        internal void ReadDataFromXML(XmlNodeList modelUseNode)
        {
            // Set before the try, so an empty or null list keeps 100; a failed parse keeps 100 or
            // an earlier parsed value.
            ModelRangeFreq = 100;
            try
            {
                if (modelUseNode == null || modelUseNode.Count == 0)
                {
                    PCSuiteControls.ModalDialogHandler.Instance.Show(ModelUseStr, "Loaded Design file was created without Model Use parameters.\nDefaults loaded.\n(It's recommended to save the file again)");
                    return;
                }

                // Only the first node in the list is read, unknown children are skipped, and a
                // repeated ModelRangeFreq element overwrites the earlier one.
                foreach (XmlNode node in modelUseNode[0].ChildNodes)
                {
                    if (node.Name == "ModelRangeFreq")
                    {
                        ModelRangeFreq = double.TryParse(node.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out double freq) ? freq : double.Parse(node.InnerText); continue;
                    }
                }
            }
            catch (Exception e)
            {
                // The error is shown rather than rethrown, so the method returns normally.
                PCSuiteControls.ModalDialogHandler.Instance.Show(ModelUseStr, "Failed reading Model Use XML data: " + e.Message, PCSuiteControls.EDialogTheme.Red);
            }
        }

        #endregion
    }
}
