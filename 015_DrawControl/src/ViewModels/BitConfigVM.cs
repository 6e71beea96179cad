/*
 * Exposes a selected bit and an LED active level, both stored in a BitConfigM model, and raises
 * change notifications for binding. An instance is created empty, copied from another instance, or
 * read from an XML element. SaveToXml writes a BitConfig child element, and LoadFromXml reads that
 * element back. Change notifications use the XML tag constants, whose values equal the property
 * names, so both bindings and persistence depend on these strings.
 */
using DrawControl.Models;
using QualaTix;
using System.Xml;
using MindFusion.Diagramming.Wpf;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DrawControl.ViewModels
{
    public class BitConfigVM : INotifyPropertyChanged
    {
        public const string XmlBitConfigTag = "BitConfig";
        private const string XmlSelectedBitTag = "SelectedBit";
        private const string XmlLedActiveOnTag = "LedActiveOn";

        /// <summary>
        /// Holds the bit indices 0 through 31 for selection lists; the static constructor fills it
        /// once, before any instance is used.
        /// </summary>
        public static List<int> BitItems { get; }


        public int SelectedBit
        {
            get => _BitConfigM.SelectedBit;
            set
            {
                _BitConfigM.SelectedBit = value;
                // Raised with the tag name, which must stay equal to the property name for
                // bindings to refresh.
                OnPropertyChanged(XmlSelectedBitTag);
            }
        }
        public int LedActiveOn
        {
            get => _BitConfigM.LedActiveOn;
            set
            {
                _BitConfigM.LedActiveOn = value;
                OnPropertyChanged(XmlLedActiveOnTag);
            }
        }

        #region Fields
        private BitConfigM _BitConfigM = new BitConfigM();
        #endregion Fields

        static BitConfigVM()
        {
            BitItems = new List<int>();
            for(int i = 0; i < 32; i++)
            {
                BitItems.Add(i);
            }
        }


        public BitConfigVM()
        {
        }

        public BitConfigVM(BitConfigVM other)
        {
            // Goes through the property setters, so each copied value also raises PropertyChanged.
            CopyFrom(other);
        }

        public void CopyFrom(BitConfigVM from)
        {
            SelectedBit = from.SelectedBit;
            LedActiveOn = from.LedActiveOn;
        }

        public BitConfigVM(XmlElement element)
        {
            LoadFromXml(element);
        }

        #region XML serialization
        public void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            // The argument is the parent element; LoadFromXml must instead be given the created
            // BitConfig element itself.
            var bitConfigEl = xmlElement.OwnerDocument.CreateElement(XmlBitConfigTag);

            context.WriteInt(SelectedBit, XmlSelectedBitTag, bitConfigEl);
            context.WriteInt(LedActiveOn, XmlLedActiveOnTag, bitConfigEl);

            xmlElement.AppendChild(bitConfigEl);
        }

        public void LoadFromXml(XmlElement xmlElement)
        {
            // Non-element nodes and unknown tags are skipped. A missing tag leaves the current
            // value, and a repeated tag lets the last one win.
            foreach(var node in xmlElement.ChildNodes)
            {
                if(node is XmlElement childEl)
                {
                    switch(childEl.Name)
                    {
                        case XmlSelectedBitTag:
                            // Non-integer text such as "abc" throws a localized XmlException
                            // naming the tag; any value parsed before it has already been applied.
                            if(!Int32.TryParse(
                                childEl.InnerText, out int selectedBit))
                            {
                                throw new XmlException(Local.Format(
                                    Local.LoadFromXml_ErrorParsingNode,
                                    XmlSelectedBitTag));
                            }

                            this.SelectedBit = selectedBit;
                            break;
                        case XmlLedActiveOnTag:
                            if(!Int32.TryParse(
                                childEl.InnerText, out int ledActiveOn))
                            {
                                throw new XmlException(Local.Format(
                                    Local.LoadFromXml_ErrorParsingNode,
                                    XmlLedActiveOnTag));
                            }

                            this.LedActiveOn = ledActiveOn;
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
