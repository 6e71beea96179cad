/*
 * Holds an LED status setting. It has a chosen type (no LED, a bit condition or a value
 * condition), a BitConfigVM and a ValueConfigVM for those conditions, and active and non-active
 * LED colors, all kept in an ExtensiveStatusesM model. Types lists the choices a view offers and
 * leaves out the bit condition unless the instance was built with that option. An instance starts
 * from defaults, from a copy of another instance, or from an ExtensiveStatuses XML element written
 * by SaveToXml, which nests the bit and value config elements inside it.
 */
using DrawControl.Models;
using PCSuiteCommons;
using System.Xml;
using MindFusion.Diagramming.Wpf;
using QualaTix;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;
using ToolsLib.UserPanels;

namespace DrawControl.ViewModels
{
    public class ExtensiveStatusesVM : INotifyPropertyChanged
    {
        /// <summary>
        /// These strings are both the display items in Types and the values saved as SelectedType,
        /// so renaming one leaves saved files with a type that no longer matches any option.
        /// </summary>
        public const string NoLedOption = "No LED";
        public const string BitConditionOption = "Bit Condition";
        public const string ValueConditionOption = "Value Condition";

        #region XmlTags
        public const string XmlExtensiveStatusesTag = "ExtensiveStatuses";
        private const string XmlSelectedTypeTag = "SelectedType";
        private const string XmlLedActiveColorTag = "LedActiveColor";
        private const string XmlLedNonActiveColor = "LedNonActiveColor";
        #endregion XmlTags


        #region Fields
        private ExtensiveStatusesM _ExtensiveStatusesM = new ExtensiveStatusesM();
        private ObservableCollection<string> _Types = new ObservableCollection<string>();
        #endregion Fields
        #region Properties
        public ObservableCollection<String> Types
        {
            get => _Types;
            private set 
            {
                _Types = value;
                OnPropertyChanged("Types");
            }
        }
        /// <summary>
        /// Changing this after construction does not rebuild Types, because only the constructors
        /// call UpdateTypes.
        /// </summary>
        public bool IncludeBitConditionOption
        {
            get => _IncludeBitConditionOption;
            set
            {
                _IncludeBitConditionOption = value;
                OnPropertyChanged("IncludeBitConditionOption");
            }
        }
        private bool _IncludeBitConditionOption;

        public string SelectedType
        {
            get => _ExtensiveStatusesM.SelectedType;
            set
            {
                _ExtensiveStatusesM.SelectedType = value;
                OnPropertyChanged(XmlSelectedTypeTag);
            }
        }

        public BitConfigVM BitConfigVM
        {
            get => _ExtensiveStatusesM.BitConfigVM;
            set
            {
                _ExtensiveStatusesM.BitConfigVM = value;
                OnPropertyChanged("BitConfigVM");
            }
        }
        public ValueConfigVM ValueConfigVM
        {
            get => _ExtensiveStatusesM.ValueConfigVM;
            set
            {
                _ExtensiveStatusesM.ValueConfigVM = value;
                OnPropertyChanged("ValueConfigVM");
            }
        }


        /// <summary>
        /// Led color when assigned to active.
        /// </summary>
        public Color LedActiveColor
        {
            get => _ExtensiveStatusesM.LedActiveColor;
            set
            {
                _ExtensiveStatusesM.LedActiveColor = value;
                OnPropertyChanged(XmlLedActiveColorTag);
            }
        }
        public Color LedNonActiveColor
        {
            get => _ExtensiveStatusesM.LedNonActiveColor;
            set
            {
                _ExtensiveStatusesM.LedNonActiveColor = value;
                OnPropertyChanged(XmlLedNonActiveColor);
            }
        }
        #endregion Properties


        public ExtensiveStatusesVM(bool includeBitCondition)
        {


            // Must be set before UpdateTypes runs, so that the bit option is listed or left out.
            IncludeBitConditionOption = includeBitCondition;
            BitConfigVM = new BitConfigVM();
            ValueConfigVM = new ValueConfigVM();

            LedActiveColor = EntryData.DefaultActiveLedColor;
            LedNonActiveColor = EntryData.DefaultNonActiveLedColor;
            UpdateTypes();
            // Selected only after Types is filled, so NoLedOption is already among the items.
            SelectedType = NoLedOption;
        }

        public ExtensiveStatusesVM(ExtensiveStatusesVM other)
        {
            IncludeBitConditionOption = other.IncludeBitConditionOption;
            // The child configs are copied through their copy constructors, so later edits to this
            // instance leave the other instance's bit and value settings unchanged.
            BitConfigVM = new BitConfigVM(other.BitConfigVM);
            ValueConfigVM = new ValueConfigVM(other.ValueConfigVM);
            LedActiveColor = other.LedActiveColor;
            LedNonActiveColor = other.LedNonActiveColor;
            UpdateTypes();
            SelectedType = other.SelectedType;
        }

        private void UpdateTypes()
        {
            // Clearing and refilling keeps the same collection object, so a bound list sees the
            // new items; with the bit option off, Types becomes No LED, Value Condition.
            Types.Clear();
            Types.Add(NoLedOption);
            if(IncludeBitConditionOption)
            {
                Types.Add(BitConditionOption);
            }
            Types.Add(ValueConditionOption);
            OnPropertyChanged("Types");
        }

        public void CopyFrom(ExtensiveStatusesVM from)
        {
            SelectedType = from.SelectedType;
            // Only the values the selected type uses are copied. For NoLedOption nothing more is
            // copied and the colors stay as they were; otherwise the matching config and both
            // colors are copied, and the other config is left untouched.
            if(from.SelectedType == NoLedOption)
            {
                return;
            }

            if(from.SelectedType == BitConditionOption)
            {
                // Copies into the existing BitConfigVM, so anything already bound to it keeps
                // receiving notifications.
                BitConfigVM.CopyFrom(from.BitConfigVM);
            }
            else if(from.SelectedType == ValueConditionOption)
            {
                ValueConfigVM.CopyFrom(from.ValueConfigVM);
            }

            LedActiveColor = from.LedActiveColor;
            LedNonActiveColor = from.LedNonActiveColor;
        }

        public ExtensiveStatusesVM(XmlElement element, bool includeBitCondition = false)
        {
            // A null element gives defaults with colors from the commons, not the EntryData colors
            // used by the boolean constructor. As there, IncludeBitConditionOption is set before
            // UpdateTypes, so Types lists the bit option only when it is included.
            IncludeBitConditionOption = includeBitCondition;
            UpdateTypes();
            if(element == null)
            {
                LoadDefaults();
                return;
            }

            // Values missing from the element keep whatever the new ExtensiveStatusesM model
            // starts with.
            LoadFromXml(element);
        }


        #region XML Serialization
        public void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            var extensiveStatusesEl = xmlElement.OwnerDocument.CreateElement(XmlExtensiveStatusesTag);
            
            context.WriteString(SelectedType, XmlSelectedTypeTag, extensiveStatusesEl);
            // Both child configs are saved whatever type is selected, so switching type later
            // keeps the unused settings.
            BitConfigVM.SaveToXml(extensiveStatusesEl, context);
            ValueConfigVM.SaveToXml(extensiveStatusesEl, context);
            // Color.ToString gives a "#AARRGGBB" string, which ColorConverter parses back on load.
            context.WriteString(LedActiveColor.ToString(), XmlLedActiveColorTag, extensiveStatusesEl);
            context.WriteString(LedNonActiveColor.ToString(), XmlLedNonActiveColor, extensiveStatusesEl);

            xmlElement.AppendChild(extensiveStatusesEl);
        }
        private void LoadDefaults()
        {
            SelectedType = NoLedOption;
            BitConfigVM = new BitConfigVM();
            ValueConfigVM = new ValueConfigVM();
            LedActiveColor = PCSuiteCommons.Commons.CLR_RedDark.Color;
            LedNonActiveColor = PCSuiteCommons.Commons.CLR_DarkGray.Color;
        }
        private void LoadFromXml(XmlElement xmlElement)
        {
            foreach(var node in xmlElement.ChildNodes)
            {
                if(node is XmlElement childEl)
                {
                    switch(childEl.Name)
                    {
                        case XmlSelectedTypeTag:
                            // Taken as written, with no check that the text is one of the three
                            // option strings.
                            SelectedType = childEl.InnerText;
                            break;
                        case BitConfigVM.XmlBitConfigTag:
                            // Replaces the current config objects, so anything bound to the old
                            // ones stops seeing changes.
                            BitConfigVM = new BitConfigVM(childEl);
                            break;
                        case ValueConfigVM.XmlValueConfigTag:
                            ValueConfigVM = new ValueConfigVM(childEl);
                            break;
                        case XmlLedActiveColorTag:
                            // A malformed color string throws from ColorConverter and ends the
                            // load, with the earlier fields already set.
                            LedActiveColor = (Color)ColorConverter.ConvertFromString(childEl.InnerText);
                            break;
                        case XmlLedNonActiveColor:
                            LedNonActiveColor = (Color)ColorConverter.ConvertFromString(childEl.InnerText);
                            break;
                    }
                }
            }
        }
        #endregion XML Serialization


        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler? PropertyChanged;

        private void OnPropertyChanged(string? propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion INotifyPropertyChanged
    }
}
