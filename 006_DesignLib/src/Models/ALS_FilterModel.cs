/*
 * Holds one filter's optimisation options: whether to optimise it and, for notch filters only,
 * whether to keep its frequency. Any name containing "notch" in any letter case reads back as
 * "Notch", which makes the keep-frequency option visible and readable; for other names that option
 * always reads false. Changes to either option invoke DataChangedEvent, and both options are
 * stored together as "optimise;keep" text in one XML element.
 */
using System.ComponentModel;
using System.Windows;
using System.Xml;
using SyvaZo.Services;

namespace DesignLib.Models
{
    public class ALS_FilterModel : INotifyPropertyChanged
    {
        #region Parameters

        private bool _IsVisible;
        private bool _IsOptimize;
        private string _Name;

        public string Label { get; set; }

        public bool IsVisible
        {
            get => _IsVisible;
            set
            {
                _IsVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        public bool IsOptimize
        {
            get => _IsOptimize;
            set
            {
                _IsOptimize = value;
                DataChangedEvent?.Invoke();
                OnPropertyChanged("IsOptimize");
            }
        }

        public string Name
        {
            // Null passes through unchanged. For example, "Notch 2" or "LowNOTCH" both read back
            // as "Notch", so callers never see the stored notch name.
            get => _Name == null || !_Name.ToLower().Contains("notch") ? _Name : "Notch";
            set
            {
                _Name = value;
                // NotchVisibility is derived from Name, so it is notified as well.
                OnPropertyChanged(nameof(Name));
                OnPropertyChanged(nameof(NotchVisibility));
            }
        }

        public Visibility NotchVisibility =>
            Name == "Notch" ? Visibility.Visible : Visibility.Hidden;


        private bool _IsNotchKeepFreq;

        public bool IsNotchKeepFreq
        {
            // The stored value is kept even when the filter is not a notch, but it reads as false
            // in that case.
            get =>
                NotchVisibility == Visibility.Visible ? _IsNotchKeepFreq : false;
            set
            {
                _IsNotchKeepFreq = value;
                DataChangedEvent?.Invoke();
                OnPropertyChanged(nameof(IsNotchKeepFreq));
            }
        }

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events

        #endregion Parameters

        #region XML

        public void SaveToXML(XmlTextWriter writer, string nodeName)
        {
            writer.WriteWhitespace("\r\n\t\t");
            writer.WriteStartElement(nodeName);
            // An optimised notch that keeps its frequency writes "True;True"; a filter that is not
            // a notch always writes False in the second part.
            writer.WriteString(string.Format("{0}{1}{2}", IsOptimize, ";", NotchVisibility == Visibility.Visible && IsNotchKeepFreq));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Leaves the current values untouched unless exactly one node matches and its text splits
        /// into exactly two parts. bool.TryParse yields false on unparsable text, so a bad part
        /// becomes false. Both setters invoke DataChangedEvent, so loading counts as a change.
        /// </summary>
        public void LoadFromXML(XmlHandler xml, string nodeName)
        {
            var xmlNode = xml.GetXmlNodeByName(nodeName);

            if (xmlNode == null || xmlNode.Count != 1)
                return;

            var values = xmlNode[0].InnerText.Split(';');

            if (values.Length != 2)
                return;

            bool isValue;

            bool.TryParse(values[0], out isValue);
            IsOptimize = isValue;

            bool.TryParse(values[1], out isValue);
            IsNotchKeepFreq = isValue;
        }

        #endregion XML

        #region Utility Fields

        /// <summary>
        /// Set by the owner; invoked by the IsOptimize and IsNotchKeepFreq setters, including
        /// during LoadFromXML.
        /// </summary>
        public System.Action DataChangedEvent;

        #endregion Utility Fields

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
