/*
 * Keeps a fixed number of parameter-selection slots, each stored at the same index in three
 * parallel lists: a model, a view model that wraps that model, and an enable flag. Connect,
 * Disconnect and the Axis setter pass the current axis and connection state on to every model. The
 * enable flags are saved to and loaded from settings as one comma-joined string per axis. The
 * whole set can be written to an XML file as one Parameter section per slot and read back by
 * position. File errors go to OnError instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using SyvaZo.Services;
using GeneralServices;
using PCSuiteControls.ParameterSelection;

namespace PCSuiteControls
{
    public class SnapshotConfigHandler : INotifyPropertyChanged
    {
        #region Fields

        private string _Axis;

        /// <summary>
        /// Sets the length of all three lists in the constructor; the lists never grow or shrink
        /// after that.
        /// </summary>
        private readonly int _NumOfParamSelection;
        /// <summary>
        /// These element names are shared by SaveConfig and LoadConfig; if one is renamed, files
        /// written under the old name no longer load into that field.
        /// </summary>
        private const string _IsEnableStr = "IsEnable";
        private const string _AxisStr = "Axis";
        private const string _MnemonicStr = "Mnemonic";
        private const string _IndexStr = "Index";
        private const string _ParamStr = "Parameter";
        #endregion

        #region Events

        /// <summary>
        /// Gets the message for a failed file save or load; if it is null, those failures are
        /// dropped without notice.
        /// </summary>
        public Action<string> OnError { get; set; }

        #endregion
        
        #region Properties

        // Axes
        public string Axis
        {
            get { return _Axis; }
            // The axis is also part of the settings key, so set it before calling
            // SaveIsParamSelectionEnable or LoadIsParamSelectionEnable; no PropertyChanged is
            // raised here.
            set
            {
                _Axis = value;
                foreach (var param in ParamsSelectionsM)
                {
                    param.CurrentAxis = value;
                }
            }
        }

        // Selection Parameters //
        public List<ParameterSelectionVM> ParamsSelectionsVM { get; } = new List<ParameterSelectionVM>();
        /// <summary>
        /// Index i in this list, in ParamsSelectionsVM and in IsParamsSelectionsEnable always
        /// describes the same slot.
        /// </summary>
        public List<ParameterSelectionM> ParamsSelectionsM { get; } = new List<ParameterSelectionM>();
        public List<bool> IsParamsSelectionsEnable { get; } = new List<bool>();

        #endregion
        
        #region Constructor

        public SnapshotConfigHandler(int numOfParamSelection)
        {
            _NumOfParamSelection = numOfParamSelection;
            for (int i = 0; i < _NumOfParamSelection; i++)
            {
                // Every slot starts disabled.
                IsParamsSelectionsEnable.Add(false);
                ParamsSelectionsM.Add(new ParameterSelectionM("Selection:", false));
                // The view model wraps the model just added at index i, so the model reached
                // through the view model is the same object as ParamsSelectionsM[i].
                ParamsSelectionsVM.Add(new ParameterSelectionVM(ParamsSelectionsM[i]));
            }

        }

        #endregion

        #region Function
        /// <summary>
        /// The models are connected first; setting Axis afterwards also pushes the axis to every
        /// model's CurrentAxis.
        /// </summary>
        public void Connect(string axis)
        {
            foreach (var param in ParamsSelectionsM)
            {
                param.Connect(axis);
            }

            // Set Axis
            Axis = axis;
        }

        public void Disconnect()
        {
            foreach (var param in ParamsSelectionsM)
            {
                param.Disconnect();
            }
        }

        public void SetSrcNotModified()
        {
            foreach (var param in ParamsSelectionsM)
            {
                param.SetNotModified();
            }
        }

        // Save & Load //
        public void SaveIsParamSelectionEnable(string paramsEnableSettingsStr)
        {
            // Flags are joined in slot order; for example true, false, true becomes "True, False,
            // True".
            StringBuilder tempStrs = new StringBuilder();

            for (int i = 0; i < IsParamsSelectionsEnable.Count; i++)
            {
                tempStrs.Append(IsParamsSelectionsEnable[i].ToString());
                if (i != IsParamsSelectionsEnable.Count - 1)
                {
                    tempStrs.Append(", ");
                }
            }

            // Each axis gets its own key, the prefix plus "_" plus Axis, so every axis keeps its
            // own flags.
            SettingsHandler.Instance.SetSettingsData(paramsEnableSettingsStr + "_" + Axis, tempStrs.ToString());
        }

        public void LoadIsParamSelectionEnable(string paramsEnableSettingsStr)
        {
            // A missing key returns "", and splitting "" gives one empty element; that case is
            // caught by the check below.
            var tempStrs = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(paramsEnableSettingsStr + "_" + Axis, "").Split(',');

            if (tempStrs.Length == 0 || tempStrs[0] == "")
            {
                return;
            }

            for (int i = 0; i < IsParamsSelectionsEnable.Count && i < tempStrs.Length; i++)
            {
                // Trim removes the space after each comma, and only the exact text "True" counts
                // as enabled. Entries are matched to slots by position.
                IsParamsSelectionsEnable[i] = tempStrs[i].Trim() == true.ToString();
            }

            OnPropertyChanged("IsParamsSelectionsEnable");
        }

        public void SaveConfig(string filter, string configStr)
        {
            // A null or empty path means the dialog was cancelled, so nothing is written.
            var file = BrowseDlgHelper.GetFileSave(filter, configStr);
            if(string.IsNullOrEmpty(file))
            {
                return;
            }

            XmlTextWriterExt writer = null;
            try
            {
                writer = new XmlTextWriterExt(file, configStr, null);
                // Writes one Parameter section per slot, in slot order, with its enable flag,
                // display axis, mnemonic and array index.
                for (int i = 0; i < ParamsSelectionsM.Count; i++)
                {
                    writer.StartSection(_ParamStr, 2);
                    writer.WriteNode(_IsEnableStr, IsParamsSelectionsEnable[i].ToString(), 3, false);

                    writer.WriteNode(_AxisStr, ParamsSelectionsVM[i].ParameterSelectionM.DisplayAxis, 3, false);
                    writer.WriteNode(_MnemonicStr, ParamsSelectionsVM[i].ParameterSelectionM.ParameterData.Mnemonic, 3, false);
                    writer.WriteNode(_IndexStr, ParamsSelectionsVM[i].ParameterSelectionM.ArrayIndex.ToString(), 3, false);
                    writer.EndSection(2);
                }
            }
            catch (Exception e)
            {
                OnError?.Invoke("Failed writing to file: " + file+ "\n" +e.Message);
            }
            finally
            {
                // Runs in finally, so the document is closed even when a write fails partway.
                writer?.EndDocument();
            }
        }

        public void LoadConfig(string filter, string browseLoadDir, string configStr)
        {
            var file = BrowseDlgHelper.GetFileOpen(filter, browseLoadDir);
            if (string.IsNullOrEmpty(file))
            {
                return;
            }

            // Counts Parameter nodes, so the n-th node in the file fills slot n; file order
            // decides which slot gets which selection.
            int index = 0;
            try
            {
                var xmlHandler = new XmlHandler(file);
                foreach (System.Xml.XmlNode node in xmlHandler.GetXmlNodeByName("/" + configStr + "/" + _ParamStr))
                {
                    string tempAxis = "";
                    string tempMnemonic = "";
                    // A missing child element leaves these defaults ("" and 0) in place for
                    // SetSelection.
                    int tempIndex = 0;
                    foreach (System.Xml.XmlElement element in node.ChildNodes)
                    {
                        switch (element.Name)
                        {
                            case _IsEnableStr: IsParamsSelectionsEnable[index] = element.InnerText == true.ToString(); break;
                            case _AxisStr: tempAxis = element.InnerText; break;
                            case _MnemonicStr: tempMnemonic = element.InnerText; break;
                            // Text that is not a number makes Convert.ToInt32 throw; the catch
                            // below reports it, and slots filled before that point keep their new
                            // values.
                            case _IndexStr: tempIndex = Convert.ToInt32(element.InnerText); break;
                        }
                    }

                    // Applied only after all child elements are read, so their order inside a
                    // section does not matter.
                    ParamsSelectionsVM[index].ParameterSelectionM.SetSelection(tempAxis, tempMnemonic, tempIndex);
                    index++;
                }

                // Raised once after every slot is filled, not once per slot.
                OnPropertyChanged("IsParamsSelectionsEnable");
                OnPropertyChanged("ParamsSelectionsVM");
            }
            catch (Exception e)
            {
                OnError?.Invoke("Failed reading from file: " + file + "\n" + e.Message);
            }
        }

        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        #endregion
    }
}
