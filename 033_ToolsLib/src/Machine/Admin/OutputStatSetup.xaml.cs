/*
 * Editor for a list of discrete-output status entries, each a label plus an axis and a bit of that
 * axis's output port. The control fills a bit combo with 0 to 31 and an axis combo with an
 * "Active" entry followed by one entry per axis, then binds a ListManagerModel to the list view.
 * The model calls back RequestItemToAdd to build a new entry from the inputs and
 * SelectedItemChanged to load a chosen entry back into them. GetData and SetData move the list in
 * and out, and OutputStatSetupData writes and reads it as an OutputStatuses XML section.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using SyvaZo;
using SyvaZo.Services;
using MotionLib;
using StatusesLib;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using PCSuiteControls.ListManager;

namespace ToolsLib.Machine.Admin
{
    /// <summary>
    /// Interaction logic for OutputStatSetup.xaml
    /// </summary>
    public partial class OutputStatSetup : UserControl
    {
        /// <summary>
        /// Shared by the list view binding and both callbacks.
        /// </summary>
        private readonly ListManagerModel _ListManager = new ListManagerModel(int.MaxValue);

        public OutputStatSetup()
        {
            InitializeComponent();
            // Each combo index equals its bit number, 0 to 31, which lets SelectedItemChanged set
            // SelectedIndex straight from data.Bit.
            for(int i = 0; i < 32; i++)
                CBOX_Bit.Items.Add(i.ToString());
            CBOX_Bit.SelectedIndex = 0;

            // Index 0 is the "Active" entry, so axis i sits at index i + 1; RequestItemToAdd and
            // SelectedItemChanged both apply that offset and use "?" to stand for index 0.
            CBOX_Axis.Items.Add("Active");
            for (int i = 0; i < CommAPIWrapper.Instance.MaxNumOfAxes; i++)
                CBOX_Axis.Items.Add(string.Format("{0}{1}", 
                    NumbersHelper.ToAxis(i),
                    OutputStatSetupData.Parameter));
            CBOX_Axis.SelectedIndex = 0;

            CTRL_ListView.DataContext       = _ListManager;
            _ListManager.RequestItemToAdd   += RequestItemToAdd;
            _ListManager.SelectedItemChanged+= SelectedItemChanged;
        }

        public List<OutputStatSetupData> GetData()
        {
            return _ListManager.GetCastedItemsList<OutputStatSetupData>();
        }

        public void SetData(List<OutputStatSetupData> data)
        {
            _ListManager.InitList(data);
        }

        /// <summary>
        /// Returns null after showing a dialog when the label is empty. Otherwise the axis is
        /// mapped from the combo: index 0 stores "?", and index 3 stores
        /// NumbersHelper.ToAxisStr(2).
        /// </summary>
        private object RequestItemToAdd()
        {
            if (!string.IsNullOrEmpty(TBOX_Label.Text))
                return new OutputStatSetupData
                {
                    Label = TBOX_Label.Text,
                    Axis = (CBOX_Axis.SelectedIndex == 0) ? "?" : NumbersHelper.ToAxisStr(CBOX_Axis.SelectedIndex - 1),
                    Bit = CBOX_Bit.SelectedIndex
                };

            ModalDialogHandler.Instance.Show(User.ToolNameL, "Invalid Discrete Output label", default(EDialogTheme), "", "");
            return null;
        }

        private void SelectedItemChanged(object item)
        {
            // A null item passes the cast and is caught by the check below, but an item of any
            // other type throws InvalidCastException.
            OutputStatSetupData data = (OutputStatSetupData)item;
            if (data == null)
                return;

            TBOX_Label.Text                 = data.Label;
            // Reverses the mapping in RequestItemToAdd: "?" goes back to index 0, and any other
            // axis text goes to its axis index plus one.
            CBOX_Axis.SelectedIndex         = (data.Axis == "?") ? 0 : NumbersHelper.ToAxisIdx(data.Axis) + 1;
            CBOX_Bit.SelectedIndex          = data.Bit;
        }

    }
    /// <summary>
    /// One configured discrete output entry; Parameter is the port name shown after the axis both
    /// in the axis combo entries and in ToString.
    /// </summary>
    public class OutputStatSetupData
    {
        #region XML
        public const string Parameter   = "DOutPort";
        private const string _OutputStatStr = "OutputStatuses";
        private const string _SectionStr    = "OutputStatus";
        private const string _LabelStr      = "Label";
        private const string _AxisStr       = "Axis";
        private const string _BitStr        = "Bit";

        public string Label
        {
            get;
            set;
        }
        public string Axis
        {
            get;
            set;
        }
        public int Bit
        {
            get;
            set;
        }

        public override string ToString()
        {
            // Example: Label "Door", Axis "X" and Bit 5 give "Door, XDOutPort[bit_5]".
            return string.Format("{0}, {1}{2}[bit_{3}]", this.Label, this.Axis, Parameter, this.Bit);
        }


        /// <summary>
        /// Writes an OutputStatuses section at level 1 with one OutputStatus child at level 2 per
        /// entry, holding Label, Bit and Axis; an empty list still calls StartSection and
        /// EndSection for the outer section.
        /// </summary>
        public static void WriteToXml(List<OutputStatSetupData> _OutputStatData, GeneralServices.XmlTextWriterExt writer)
        {
            writer.StartSection(_OutputStatStr, 1);
            foreach (OutputStatSetupData output in _OutputStatData)
            {
                writer.StartSection(_SectionStr, 2);

                writer.WriteNode(_LabelStr, output.Label, 3, false);
                writer.WriteNode(_BitStr, output.Bit.ToString(), 3, false);
                writer.WriteNode(_AxisStr, output.Axis, 3, false);
                
                writer.EndSection(2);
            }
            writer.EndSection(1);
        }

        /// <summary>
        /// Looks up root/OutputStatuses and reads every child of the first match. Fields are found
        /// by node name, so it does not matter that Bit is written before Axis. An entry missing
        /// Label, Axis or Bit throws KeyNotFoundException, and a non-numeric Bit throws from
        /// int.Parse.
        /// </summary>
        public static List<OutputStatSetupData> ReadFromXml(string root, XmlHandler reader)
        {
            List<OutputStatSetupData> list = new List<OutputStatSetupData>();
            System.Xml.XmlNodeList outputStatNode = reader.GetXmlNodeByName(root + "/" + _OutputStatStr);
            foreach (System.Xml.XmlNode outputNode in outputStatNode[0].ChildNodes)
            {
                Dictionary<string, string> nameToInnerText = GeneralServices.XmlTextWriterExt.GetAllNamesToInnerTextDict(outputNode.ChildNodes);

                OutputStatSetupData data = new OutputStatSetupData()
                {
                    Label = nameToInnerText[_LabelStr],
                    Axis = nameToInnerText[_AxisStr],
                    Bit = int.Parse(nameToInnerText[_BitStr])
                };

                list.Add(data);
            }
            return list;
        }
        #endregion XML
    }
}
