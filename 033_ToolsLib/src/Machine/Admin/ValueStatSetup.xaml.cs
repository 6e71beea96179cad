/*
 * Editor for a list of value-status entries, each a label, a parameter name, optional units, a
 * scale factor and a count of decimal places. Its ListManagerModel drives the list view and calls
 * back RequestItemToAdd, which validates the inputs and builds an entry, and SelectedItemChanged,
 * which copies a chosen entry back into the inputs. GetData and SetData exchange the list with the
 * caller. ValueStatSetupData saves and loads the list under a ValueStatuses XML section, storing
 * decimal places as a numeric format string such as "F2".
 */
using System.Collections.Generic;
using System.Windows.Controls;

using SyvaZo;
using SyvaZo.Services;
using StatusesLib;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using PCSuiteControls.ListManager;

namespace ToolsLib.Machine.Admin
{
    /// <summary>
    /// Interaction logic for ValueStatSetup.xaml
    /// </summary>
    public partial class ValueStatSetup : UserControl
    {
        /// <summary>
        /// Shared by the list view binding and both callbacks.
        /// </summary>
        private readonly ListManagerModel _ListManager = new ListManagerModel(int.MaxValue);

        public ValueStatSetup()
        {
            InitializeComponent();

            CTRL_ListView.DataContext       = _ListManager;
            _ListManager.RequestItemToAdd   += RequestItemToAdd;
            _ListManager.SelectedItemChanged+= SelectedItemChanged;
        }

        public List<ValueStatSetupData> GetData()
        {
            return _ListManager.GetCastedItemsList<ValueStatSetupData>();
        }

        public void SetData(List<ValueStatSetupData> data)
        {
            _ListManager.InitList(data);
        }

        /// <summary>
        /// Checks run in the order label, parameter, factor, and only the first failure is shown
        /// before null is returned. Units may be left empty. Only a factor of exactly 0.0 is
        /// refused; any other value, negative included, is accepted.
        /// </summary>
        private object RequestItemToAdd()
        {
            string errorMessage = string.Empty;
            if (string.IsNullOrEmpty(TBOX_Label.Text))
                errorMessage = "Invalid Value Status label";
            else if (string.IsNullOrEmpty(TBOX_Parameter.Text))
                errorMessage = "Invalid Value Status parameter";
            else if (SDTB_Factor.Value == 0.0)
                errorMessage = "Invalid Value Status factor";

            if (!string.IsNullOrEmpty(errorMessage))
            {
                ModalDialogHandler.Instance.Show(User.ToolNameL, errorMessage, default(EDialogTheme), "", "");
                return null;
            }

            // The decimal-digits combo index itself becomes the number of decimal places, and
            // SelectedItemChanged writes it back the same way.
            return new ValueStatSetupData
            {
                Label = TBOX_Label.Text,
                Parameter = TBOX_Parameter.Text,
                Units = TBOX_Units.Text,
                Factor = SDTB_Factor.Value,
                DecPlaces = CBOX_DecDig.SelectedIndex,
            };
        }

        private void SelectedItemChanged(object item)
        {
            // A null item passes the cast and is caught by the check below, but an item of any
            // other type throws InvalidCastException.
            ValueStatSetupData data = (ValueStatSetupData)item;
            if (data == null)
                return;

            TBOX_Label.Text         = data.Label;
            TBOX_Parameter.Text     = data.Parameter;
            TBOX_Units.Text         = data.Units;
            SDTB_Factor.Value       = data.Factor;
            CBOX_DecDig.SelectedIndex= data.DecPlaces;
        }
    }
    /// <summary>
    /// One value-status entry; nothing in this class checks its fields, so the only checks are the
    /// ones in RequestItemToAdd.
    /// </summary>
    public class ValueStatSetupData
    {
        #region XML
        private const string _ValueStatStr = "ValueStatuses";
        private const string _SectionStr = "ValueStatus";
        private const string _LabelStr = "Label";
        private const string _ParameterStr = "Parameter";
        private const string _UnitsStr = "Units";
        private const string _FactorStr = "Factor";
        private const string _FormatStr = "Format";

        public string Label
        {
            get;
            set;
        }
        public string Parameter
        {
            get;
            set;
        }
        public string Units
        {
            get;
            set;
        }
        public double Factor
        {
            get;
            set;
        }
        public int DecPlaces
        {
            get;
            set;
        }

        /// <summary>
        /// A standard fixed-point format string: DecPlaces 3 gives "F3". ToString uses it to format
        /// Factor, and WriteToXml stores it instead of the plain number.
        /// </summary>
        public string DecPlacesStr
        {
            get
            {
                return string.Format("F{0}", DecPlaces);
            }
        }

        public override string ToString()
        {
            // Units appear in parentheses only when set, and the factor only when it is not
            // exactly 1, formatted in the current culture. Example: Label "Speed", Parameter
            // "Vel", Units "mm/s", Factor 0.5 and DecPlaces 2 give "Speed, Vel (mm/s) ( * 0.50)".
            return this.Label + ", " + this.Parameter + (string.IsNullOrEmpty(this.Units) ? "" : " (" + this.Units + ")")
                + ((this.Factor == 1) ? "" : " ( * " + this.Factor.ToString(DecPlacesStr) + ")");
        }

        public static void WriteToXml(List<ValueStatSetupData> valueStatData, GeneralServices.XmlTextWriterExt writer)
        {
            writer.StartSection(_ValueStatStr, 1);
            foreach (ValueStatSetupData valueStat in valueStatData)
            {
                writer.StartSection(_SectionStr, 2);

                writer.WriteNode(_LabelStr, valueStat.Label, 3, false);
                writer.WriteNode(_ParameterStr, valueStat.Parameter, 3, false);
                writer.WriteNode(_UnitsStr, valueStat.Units, 3, false);
                // Factor is written in the invariant culture so its decimal point reads back the
                // same on any locale; ReadFromXml parses it the same way.
                writer.WriteNode(_FactorStr, valueStat.Factor.ToString(System.Globalization.CultureInfo.InvariantCulture), 3, false);
                // Decimal places are stored as the format string, for example "F2", and not as the
                // bare number.
                writer.WriteNode(_FormatStr, valueStat.DecPlacesStr, 3, false);

                writer.EndSection(2);
            }
            writer.EndSection(1);
        }

        /// <summary>
        /// Looks up root/ValueStatuses and reads every child of the first match. Format is read
        /// back by dropping its first character, so "F2" gives 2. An empty Format text, or one with
        /// nothing numeric after the first character, throws. A missing field throws
        /// KeyNotFoundException.
        /// </summary>
        public static List<ValueStatSetupData> ReadFromXml(string root, XmlHandler reader)
        {
            List<ValueStatSetupData> list = new List<ValueStatSetupData>();
            System.Xml.XmlNodeList valueStatNode = reader.GetXmlNodeByName(root + "/" + _ValueStatStr);
            foreach (System.Xml.XmlNode valueNode in valueStatNode[0].ChildNodes)
            {
                Dictionary<string, string> nameToInnerText = GeneralServices.XmlTextWriterExt.GetAllNamesToInnerTextDict(valueNode.ChildNodes);

                ValueStatSetupData data = new ValueStatSetupData()
                {
                    Label = nameToInnerText[_LabelStr],
                    Parameter = nameToInnerText[_ParameterStr],
                    Units = nameToInnerText[_UnitsStr],
                    Factor = double.Parse(nameToInnerText[_FactorStr], System.Globalization.CultureInfo.InvariantCulture),
                    DecPlaces = int.Parse(nameToInnerText[_FormatStr].Substring(1))
                };

                list.Add(data);
            }
            return list;
        }
        #endregion XML
    }
}
