/*
 * Models one watched block output: the scheme axis, block, output and variable it comes from, the
 * controller address of that variable, and a display string for its live value. Live values come
 * in through ValTextBox. DrawEntriesList hands that TextBox to its status handler as the target
 * control, and each text change is converted into ValueStr. Setting ValueStr raises
 * PropertyChanged, which refreshes the bound row. ChangeMode, Connect and Disconnect set the flags
 * that decide whether a reading is shown or replaced by "N/A". An entry persists as an Entry
 * element with one child per field, and the children may appear in any order.
 */
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Xml;
using DrawControl.Enums;
using MindFusion.Diagramming.Wpf;
using PCSuiteCommons;
using QualaTix;

namespace DrawControl.Watch.Models
{
    public class DrawEntryM : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the caller's name, so a call from the ValueStr setter raises
        /// PropertyChanged for "ValueStr".
        /// </summary>
        private void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public const string XmlEntryTag = "Entry";
        public const string XmlSchemeAxisTag = "SchemeAxis";
        public const string XmlBlockIDTag = "BlockID";
        public const string XmlBlockNameTag = "BlockName";
        public const string XmlVariableNameTag = "VariableName";
        public const string XmlOutputIdxTag = "OutputIdx";
        public const string XmlOutputNameTag = "OutputName";
        public const string XmlAddressTag = "Address";

        public string SchemeAxis { get; set; }
        public int BlockID { get; set; }
        public string BlockName { get; set; }
        public string VariableName { get; set; }
        public int OutputIdx { get; set; }
        public string OutputName { get; set; }

        /// <summary>
        /// Holds a decimal string. The hex constructor argument is converted into it, and
        /// UpdateEntriesAddress replaces it with the DBFileData lookup result.
        /// </summary>
        public string Address { get; set; }

        public string OutputNumAndName => $"{OutputIdx}({OutputName})";

        /// <summary>
        /// Variable string registered with the status handler: the address is appended after the
        /// fixed prefix, so Address "4096" gives "AnyVariable[3],4096".
        /// </summary>
        public string AnyVariable => $"AnyVariable[3],{Address}";

        private string _ValueStr = "N/A";

        public string ValueStr
        {
            get { return _ValueStr;}
            set
            {
                _ValueStr = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Changed only by ChangeMode, and it decides whether DrawEntriesList registers this entry
        /// for live updates.
        /// </summary>
        public bool InTune { get; private set; }
        public bool IsConnected { get; set; }
        /// <summary>
        /// The initializer runs in every constructor, so each entry owns a separate TextBox. Each
        /// constructor then subscribes ValTextBox_TextChanged to it. Like any WPF control, it must
        /// be created on the UI thread.
        /// </summary>
        public TextBox ValTextBox { get; set; } = new TextBox();

        public DrawEntryM(string schemeAxis, int blockID, string blockName, string variableName, int outputIdx, string outputName, string hexAddress)
        {
            SchemeAxis = schemeAxis;
            BlockID = blockID;
            BlockName = blockName;
            VariableName = variableName;
            OutputIdx = outputIdx;
            OutputName = outputName;
            ValTextBox.TextChanged += ValTextBox_TextChanged;
            // A null or empty hexAddress leaves Address null. Otherwise the first two characters
            // are skipped, so "0x1A" parses "1A" as 26 and stores "26". Text that does not parse
            // also leaves Address null, and a string shorter than two characters makes Substring
            // throw.
            if (string.IsNullOrEmpty(hexAddress)) return;
            if (int.TryParse(hexAddress.Substring(2),NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int res))
            {
                Address = res.ToString();
            }
        }

        private void ValTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // When the entry is neither in tune nor connected, any incoming text is ignored and
            // "N/A" is shown.
            if (!InTune && !IsConnected)
            {
                ValueStr = "N/A";
                return;
            }

            // SchemeAxis is mapped to an axis index to select that axis's status entry; a
            // WrongConfigForDCC scheme state hides the reading.
            if (IsConnected && DCStatuses.StatusLeds[SyvaZo.Services.SyvaZoAxisHelper.ToAxisIdx(SchemeAxis)].SchemeCurrentState == SchemeState.WrongConfigForDCC)
            {
                ValueStr = "N/A";
                return;
            }
            // If the text does not parse, ValueStr keeps its previous value rather than falling
            // back to "N/A".
            if (NumbersHelper.TryParseDisplayLong(ValTextBox.Text, out long res))
            {
                ValueStr = NumbersHelper.ToHumanDisplay(NumbersHelper.LongToDouble(res));
            }
        }

        public void ChangeMode(DCModes mode)
        {
            // Entering Tune leaves the shown value as it is until the next text change; leaving
            // Tune resets it at once.
            if (mode == DCModes.Tune)
            {
                InTune = true;
            }
            else
            {
                InTune = false;
                ValueStr = "N/A";
            }
        }

        /// <summary>
        /// InTune, IsConnected and ValueStr are not copied, and a new TextBox is created, so the
        /// copy starts out showing "N/A".
        /// </summary>
        public DrawEntryM(DrawEntryM other)
        {
            SchemeAxis = other.SchemeAxis;
            BlockID = other.BlockID;
            BlockName = other.BlockName;
            VariableName = other.VariableName;
            OutputIdx = other.OutputIdx;
            OutputName = other.OutputName;
            Address = other.Address;
            ValTextBox.TextChanged += ValTextBox_TextChanged;
        }

        /// <summary>
        /// Compares only VariableName; list searches do not use this overload.
        /// </summary>
        public bool Equals(DrawEntryM other)
        {
            return VariableName == other.VariableName;
        }

        public void Connect()
        {
            // Only the flag changes; the shown value updates on the next text change.
            IsConnected = true;
        }
        public void Disconnect()
        {
            IsConnected = false;
            ValueStr = "N/A";
        }

        /// <summary>
        /// The handler is subscribed after loading, so fields missing from the XML keep their
        /// defaults (null or 0).
        /// </summary>
        public DrawEntryM(XmlElement xmlElement)
        {
            LoadFromXml(xmlElement);
            ValTextBox.TextChanged += ValTextBox_TextChanged;
        }

        public void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            XmlElement entryNode = xmlElement.OwnerDocument.CreateElement(XmlEntryTag);
            context.WriteString(SchemeAxis, XmlSchemeAxisTag, entryNode);
            context.WriteInt(BlockID, XmlBlockIDTag, entryNode);
            context.WriteString(BlockName, XmlBlockNameTag, entryNode);
            context.WriteString(VariableName, XmlVariableNameTag, entryNode);
            context.WriteInt(OutputIdx, XmlOutputIdxTag, entryNode);
            context.WriteString(OutputName, XmlOutputNameTag, entryNode);
            // Address is written as the stored decimal string, so reloading keeps it without any
            // hex conversion.
            context.WriteString(Address, XmlAddressTag, entryNode);
            xmlElement.AppendChild(entryNode);
        }

        /// <summary>
        /// Unknown tags are ignored. BlockID and OutputIdx must parse as integers, or an
        /// XmlException stops the load.
        /// </summary>
        public void LoadFromXml(XmlElement xmlElement)
        {
            foreach (XmlNode node in xmlElement.ChildNodes)
            {
                if (node is XmlElement elem)
                {
                    switch (elem.Name)
                    {
                        case XmlSchemeAxisTag:
                            SchemeAxis = elem.InnerText;
                            break;
                        case XmlBlockIDTag:
                            if (!int.TryParse(elem.InnerText, out int blockId))
                            {
                                throw new XmlException(Local.Format(Local.LoadFromXml_ErrorParsingNode, XmlBlockIDTag));
                            }
                            BlockID = blockId;
                            break;
                        case XmlBlockNameTag:
                            BlockName = elem.InnerText;
                            break;
                        case XmlVariableNameTag:
                            VariableName = elem.InnerText;
                            break;
                        case XmlOutputIdxTag:
                            if (!int.TryParse(elem.InnerText, out int outIdx))
                            {
                                throw new XmlException(Local.Format(Local.LoadFromXml_ErrorParsingNode, XmlOutputIdxTag));
                            }
                            OutputIdx = outIdx;
                            break;
                        case XmlOutputNameTag:
                            OutputName = elem.InnerText;
                            break;
                        case XmlAddressTag:
                            Address = elem.InnerText;
                            break;
                    }
                }
            }
        }
    }
}
