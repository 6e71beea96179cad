/*
 * Manages a fixed list of six DesignControlSet objects, records which one is active and which are
 * shown, and loads or saves them under Graph/DesignControlParams. The last slot is reserved for
 * the previous design: the constructor sets it to the name "Previous" with empty lists, and
 * ReadFromXML does the same whenever the loaded data names it otherwise. WriteToXML writes the
 * active index and the visibility flags, then only the non-empty sets as Design_<index>.
 * ReadFromXML reads those elements back and asks each of the six slots to read its own
 * Design_<index> node.
 */
using GeneralServices;
using SyvaZo.Services;
using QualaTix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Charter.Design
{
    public class DesignControlSets
    {
        #region Consts

        public const string DesignEmptyDesign = "empty design";
        public const char Delimiter = ';';
        public const string DelimStr = ";";
        public const int NumberOfSets = 6;

        private const string DesignPrefix = "Design_";
        private const string PrevDesign = "Previous";

        private const string ActiveDesignXML = "ActiveDesign";
        private const string DesignsToDisplayXML = "DesignsToDisplay";

        #endregion

        /// <summary>
        /// This is an index into ControlSets, so ActiveSetData works only while it stays within 0
        /// to NumberOfSets-1.
        /// </summary>
        public int ActiveSet { get; set; }
        public List<bool> IsSetVisible { get; set; }
        public List<DesignControlSet> ControlSets { get; set; }
        public DesignControlSet ActiveSetData => this.ControlSets[this.ActiveSet];
        /// <summary>
        /// This is always slot 5, the one InitPrevSet names "Previous".
        /// </summary>
        public DesignControlSet PreviousSetData => this.ControlSets[NumberOfSets-1];
        public bool LoadedDataChanged { get; set; }
        public string RelatedAlsSettings { get; set; }
        public string RelatedAlsNewSettings { get; set; }

        public DesignControlSets()
        {
            this.IsSetVisible = new List<bool>();
            for (int i = 0; i < NumberOfSets; i++) this.IsSetVisible.Add(false);

            this.ControlSets = new List<DesignControlSet>();
            for (int i = 0; i < NumberOfSets; i++) this.ControlSets.Add(new DesignControlSet());

            InitPrevSet();
        }

        public void ApplyScaling(bool toHigh)
        {
            foreach (var set in ControlSets) set.ApplyScaling(toHigh);
        }

        /// <summary>
        /// If the DesignControlParams node is missing, the method returns before touching any
        /// field, so the current sets stay as they were.
        /// </summary>
        internal void ReadFromXML(XmlHandler xml)
        {
            XmlNodeList nodeList = xml.GetXmlNodeByName("Graph/DesignControlParams");
            if ((nodeList == null) || (nodeList.Count == 0))
            {
                return;
            }

            this.LoadedDataChanged = false;
            foreach (XmlNode node in nodeList[0].ChildNodes)
            {
                string name = node.Name;
                switch (name)
                {
                    case ActiveDesignXML:
                        // An unparsable value leaves val at 0, which makes set 0 active.
                        int.TryParse(node.InnerText, out int val);
                        this.ActiveSet = val;
                        break;

                    case DesignsToDisplayXML:
                        // Visibility is stored as text such as
                        // "True;False;False;True;False;False", the form that WriteToXML produces
                        // with string.Join. A flag is true only for the exact text "True".
                        string[] chk = node.InnerText.Split(';');
                        for (int i = 0; i < NumberOfSets; i++)
                        {
                            this.IsSetVisible[i] = chk[i] == bool.TrueString;
                        }
                        break;
                }
            }

            // Every slot gets the result of its own Design_<j> lookup, including the slots
            // WriteToXML skipped because they were empty.
            for (int j = 0; j < NumberOfSets; j++)
            {
                nodeList = xml.GetXmlNodeByName("Graph/DesignControlParams/Design_" + j.ToString());
                this.ControlSets[j].ReadFromXML(nodeList);
            }

            // This guards the reserved last slot: if the loaded data named it otherwise, its name
            // is reset and its loaded lists are cleared.
            if (this.ControlSets[NumberOfSets-1].Name != PrevDesign)
            {
                InitPrevSet();
            }
        }

        internal void WriteToXML(XmlTextWriterExt textWriter)
        {
            textWriter.StartSection("DesignControlParams", 1);
            textWriter.WriteNode(ActiveDesignXML, this.ActiveSet.ToString(), 2, false);
            textWriter.WriteNode(DesignsToDisplayXML, string.Join<bool>(";", this.IsSetVisible.ToArray()), 2, false);
            for (int i = 0; i < NumberOfSets; i++)
            {
                if (!this.ControlSets[i].IsEmpty)
                {
                    textWriter.StartSection(DesignPrefix + i.ToString(), 2);
                    this.ControlSets[i].WriteToXML(textWriter);
                    textWriter.EndSection(2);
                }
            }
            textWriter.EndSection(1);
        }

        private void InitPrevSet()
        {
            DesignControlSet s = this.ControlSets[NumberOfSets - 1];
            s.Name = PrevDesign;
            s.Description = Local.PreviousDesignParameters;
            s.ClearLists();
        }
    }
}
