/*
 * Holds an LED value condition, made of a comparison type and two numeric operands stored in a
 * ValueConfigM model, and raises change notifications for binding. ValueConditionItems lists the
 * six comparisons a view offers. An instance comes from defaults, from a copy of another instance,
 * or from a ValueConfig XML element. SaveToXml writes that element and LoadFromXml reads it back,
 * failing on the first value it cannot parse.
 */
using DrawControl.Models;
using QualaTix;
using System.Xml;
using MindFusion.Diagramming.Wpf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ToolsLib.UserPanels;
using Xceed.Wpf.Toolkit;
using static ToolsLib.UserPanels.EntryData;


namespace DrawControl.ViewModels
{
    public class ValueConfigVM : INotifyPropertyChanged
    {
        public const string XmlValueConfigTag = "ValueConfig";

        private const string XmlValueConditionTag = "ValueCondition";
        private const string XmlValueConditionOneTag = "ValueConditionOne";
        private const string XmlValueConditionTwoTag = "ValueConditionTwo";

        /// <summary>
        /// Limited to the six comparisons listed in the static constructor, in display order from
        /// Equal to LessEqual.
        /// </summary>
        public static List<ConditionType> ValueConditionItems { get; }

        #region Properties
        public ConditionType ValueCondition
        {
            get => _ValueConfigM.ValueCondition;
            set
            {
                _ValueConfigM.ValueCondition = value;
                // Raised with the tag name, which equals the property name, so bindings refresh.
                OnPropertyChanged(XmlValueConditionTag);
            }
        }
        public double ValueConditionOne
        {
            get => _ValueConfigM.ValueConditionOne;
            set
            {
                _ValueConfigM.ValueConditionOne = value;
                OnPropertyChanged(XmlValueConditionOneTag);
            }
        }
        /// <summary>
        /// The second operand is kept and saved together with the first, whatever comparison is
        /// selected.
        /// </summary>
        public double ValueConditionTwo
        {
            get => _ValueConfigM.ValueConditionTwo;
            set
            {
                _ValueConfigM.ValueConditionTwo = value;
                OnPropertyChanged(XmlValueConditionTwoTag);
            }
        }
        #endregion Properties
        #region Fields
        private ValueConfigM _ValueConfigM = new ValueConfigM();
        #endregion Fields

        static ValueConfigVM()
        {
            ValueConditionItems = new List<ConditionType>
            {
                ConditionType.Equal, ConditionType.NotEqual,
                ConditionType.Greater, ConditionType.GreaterEqual,
                ConditionType.Less, ConditionType.LessEqual
            };
        }


        public ValueConfigVM()
        {
        }

        public ValueConfigVM(ValueConfigVM other)
        {
            // Copies through the setters, raising PropertyChanged for each of the three values.
            CopyFrom(other);
        }

        public void CopyFrom(ValueConfigVM from)
        {
            ValueCondition = from.ValueCondition;
            ValueConditionOne = from.ValueConditionOne;
            ValueConditionTwo = from.ValueConditionTwo;
        }

        public ValueConfigVM(XmlElement element)
        {
            LoadFromXml(element);
        }


        #region XML serialization
        public void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            var valueConfigEl = xmlElement.OwnerDocument.CreateElement(XmlValueConfigTag);

            // The condition goes through WriteEnum and the operands through WriteDouble;
            // LoadFromXml reads them back with Enum.TryParse and double.TryParse.
            context.WriteEnum(ValueCondition, XmlValueConditionTag, valueConfigEl);
            context.WriteDouble(ValueConditionOne, XmlValueConditionOneTag, valueConfigEl);
            context.WriteDouble(ValueConditionTwo, XmlValueConditionTwoTag, valueConfigEl);

            xmlElement.AppendChild(valueConfigEl);
        }


        public void LoadFromXml(XmlElement xmlElement)
        {
            // Non-element nodes and unknown tags are skipped, and a missing tag keeps the current
            // value. The first text that fails to parse throws a localized XmlException naming its
            // tag, and values read before it stay applied.
            foreach(var node in xmlElement.ChildNodes)
            {
                if(node is XmlElement childEl)
                {
                    switch(childEl.Name)
                    {
                        case XmlValueConditionTag:
                            // Parsing ignores case, so "greater" and "GREATER" both load as
                            // Greater. Numeric text also parses, so "99" succeeds and gives an
                            // enum value outside the six listed items.
                            if(!Enum.TryParse(childEl.InnerText, true, 
                                out ConditionType condition))
                            {
                                throw new XmlException(Local.Format(
                                    Local.LoadFromXml_ErrorParsingNode,
                                    XmlValueConditionTag));
                            }

                            this.ValueCondition = condition;
                            break;
                        case XmlValueConditionOneTag:
                            // Parsed with the current culture, so "1,5" reads as 1.5 under a
                            // comma-decimal culture but as 15 under a culture that treats the
                            // comma as a thousands separator.
                            if(!double.TryParse(
                                childEl.InnerText, out double conditionOne))
                            {
                                throw new XmlException(Local.Format(
                                    Local.LoadFromXml_ErrorParsingNode,
                                    XmlValueConditionOneTag));
                            }

                            this.ValueConditionOne = conditionOne;
                            break;
                        case XmlValueConditionTwoTag:
                            // The same culture rule applies to the second operand, and a failure
                            // here leaves the condition and first operand already set.
                            if(!double.TryParse(
                                childEl.InnerText, out double conditionTwo))
                            {
                                throw new XmlException(Local.Format(
                                    Local.LoadFromXml_ErrorParsingNode,
                                    XmlValueConditionTwoTag));
                            }

                            this.ValueConditionTwo = conditionTwo;
                            break;
                    }
                }
            }
        }
        #endregion XML serialization


        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler? PropertyChanged;

        private void OnPropertyChanged(string? propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion INotifyPropertyChanged
    }
}
