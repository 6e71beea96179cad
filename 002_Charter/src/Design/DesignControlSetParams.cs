/*
 * Holds six parallel lists of controller gain values for one design set, each tied to an XML
 * element name that the constructor picks from the controller type. ReadFromXML fills the lists
 * from the children of the first node in the given list, splitting each element's text on
 * semicolons, then pads the shorter lists with "0" so all six have the same length. WriteToXML
 * passes the same names and lists to DesignControlSet.WriteParamsElement. ApplyScaling rewrites
 * the numeric entries in place when CommAPIWrapper reports HighPrecGainScale_Supported or
 * HighPrecGainScaleOFR_Supported. ClearLists and CopyFromOther let a caller reset a whole set or
 * append one to another.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Charter.Design
{
    public class DesignControlSetParams
    {
        /// <summary>
        /// Entries are kept as strings, and index i across the six lists forms one row of values;
        /// ReadFromXML keeps the rows aligned by padding.
        /// </summary>
        public List<string> PosGainList { get; } = new List<string>();
        public List<string> PosKiList { get; } = new List<string>();
        public List<string> AccFFWList { get; } = new List<string>();
        public List<string> VelFFWList { get; } = new List<string>();
        public List<string> VelGainList { get; } = new List<string>();
        public List<string> VelKiList { get; } = new List<string>();

        /// <summary>
        /// This is the XML element name for the PosGainList values. The six names are fixed at
        /// construction and decide which elements ReadFromXML accepts.
        /// </summary>
        public string PosGain { get; }
        public string PosKi { get; }
        public string AccFFW { get; }
        public string VelFFW { get; }
        public string VelGain { get; }
        public string VelKi { get; }

        /// <summary>
        /// Gantry and PIV get their own names, and every other type falls through to the Force
        /// names. The same lists then hold a different mapping, so VelGainList is read from
        /// "ForceKd" and VelKiList from "ForceFFWP".
        /// </summary>
        public DesignControlSetParams(CtrlParamsTypes type)
        {
            PosGain = type == CtrlParamsTypes.Gantry ? "GantryPosGain" :
                        type == CtrlParamsTypes.PIV ? "PosGain" :
                        "ForceGain";

            PosKi = type == CtrlParamsTypes.Gantry ? "GantryPosKi" :
                    type == CtrlParamsTypes.PIV ? "PosKi" :
                    "ForceKi";

            AccFFW = type == CtrlParamsTypes.Gantry ? "GantryAccFFW" :
                    type == CtrlParamsTypes.PIV ? "AccFFW" :
                    "ForceFFW";

            VelFFW = type == CtrlParamsTypes.Gantry ? "GantryVelFFW" :
                    type == CtrlParamsTypes.PIV ? "VelFFW" :
                    "ForceVelFFW";

            VelGain = type == CtrlParamsTypes.Gantry ? "GantryVelGain" :
                    type == CtrlParamsTypes.PIV ? "VelGain" :
                    "ForceKd";

            VelKi = type == CtrlParamsTypes.Gantry ? "GantryVelKi" :
                    type == CtrlParamsTypes.PIV ? "VelKi" :
                    "ForceFFWP";
        }

        /// <summary>
        /// When toHigh is true each value is multiplied by the factor, otherwise it is divided by
        /// it. The first feature takes priority: when it is set, the second is not checked and
        /// VelKiList is left unchanged. With neither feature set, nothing changes. For example, a
        /// PosGainList entry of "12" becomes "12000" when toHigh is true.
        /// </summary>
        internal void ApplyScaling(bool toHigh)
        {
            if (CommAPIWrapper.Features_01.HighPrecGainScale_Supported)
            {
                FactorEach(PosGainList, toHigh ? 1000.0 : 0.001);
                FactorEach(VelGainList, toHigh ? 1000.0 : 0.001);
                FactorEach(AccFFWList,  toHigh ? 1000000.0 : 0.000001);
                FactorEach(VelFFWList,  toHigh ? 1000000.0 : 0.000001);
            }
            else if (CommAPIWrapper.Features_02.HighPrecGainScaleOFR_Supported)
            {
                FactorEach(PosGainList, toHigh ? 1000.0 : 0.001);
                FactorEach(VelKiList,   toHigh ? 1000.0 : 0.001);
            }
        }

        /// <summary>
        /// Entries that don't parse as a double, such as an empty string, stay as they are. Parsed
        /// values are scaled, rounded with Math.Round's default round-half-to-even and stored as
        /// integer text. For example, "1500" times 0.001 gives "2", and "2500" times 0.001 also
        /// gives "2".
        /// </summary>
        private void FactorEach(List<string> p, double f)
        {
            for (int i = 0; i < p.Count; i++)
            {
                if (double.TryParse(p[i], out double val))
                {
                    p[i] = ((int)Math.Round(val * f)).ToString();
                }
            }
        }

        /// <summary>
        /// Values are appended without clearing first. To make a copy of other, call ClearLists
        /// beforehand, or the lists will hold both sets of values.
        /// </summary>
        internal void CopyFromOther(DesignControlSetParams other)
        {
            this.PosGainList.AddRange(other.PosGainList);
            this.PosKiList.AddRange(other.PosKiList);
            this.AccFFWList.AddRange(other.AccFFWList);
            this.VelFFWList.AddRange(other.VelFFWList);
            this.VelGainList.AddRange(other.VelGainList);
            this.VelKiList.AddRange(other.VelKiList);
        }

        internal void ClearLists()
        {
            this.PosGainList.Clear();
            this.PosKiList.Clear();
            this.AccFFWList.Clear();
            this.VelFFWList.Clear();
            this.VelGainList.Clear();
            this.VelKiList.Clear();
        }

        /// <summary>
        /// The lists are cleared first, so a reload does not add to earlier values. Only nodes
        /// whose names match the constructor's six names are read, and all others are ignored.
        /// Splitting an empty element on ';' yields one empty entry.
        /// </summary>
        internal void ReadFromXML(XmlNodeList xmlNodeList)
        {
            ClearLists();
            foreach (XmlNode node in xmlNodeList[0].ChildNodes)
            {
                if (node.Name == PosGain)
                {
                    PosGainList.AddRange(node.InnerText.Split(';'));
                }
                else if (node.Name == PosKi)
                {
                    PosKiList.AddRange(node.InnerText.Split(';'));
                }
                else if (node.Name == AccFFW)
                {
                    AccFFWList.AddRange(node.InnerText.Split(';'));
                }
                else if (node.Name == VelFFW)
                {
                    VelFFWList.AddRange(node.InnerText.Split(';'));
                }
                else if (node.Name == VelGain)
                {
                    VelGainList.AddRange(node.InnerText.Split(';'));
                }
                else if (node.Name == VelKi)
                {
                    VelKiList.AddRange(node.InnerText.Split(';'));
                }
            }

            // Padding example: PosGain "1;2;3" and VelKi "4" give maxCnt 3, so VelKiList becomes
            // "4","0","0". A list with no element at all becomes three "0" entries.
            int maxCnt = new List<int>() { PosGainList.Count, PosKiList.Count, AccFFWList.Count, VelFFWList.Count, VelGainList.Count, VelKiList.Count }.Max();
            PosGainList.AddRange(Enumerable.Repeat("0", maxCnt - PosGainList.Count));
            PosKiList.AddRange(Enumerable.Repeat("0", maxCnt - PosKiList.Count));
            AccFFWList.AddRange(Enumerable.Repeat("0", maxCnt - AccFFWList.Count));
            VelFFWList.AddRange(Enumerable.Repeat("0", maxCnt - VelFFWList.Count));
            VelGainList.AddRange(Enumerable.Repeat("0", maxCnt - VelGainList.Count));
            VelKiList.AddRange(Enumerable.Repeat("0", maxCnt - VelKiList.Count));
        }

        /// <summary>
        /// The six elements are written in field order. ReadFromXML matches elements by name, so
        /// reading does not depend on this order.
        /// </summary>
        internal void WriteToXML(XmlTextWriter textWriter)
        {
            DesignControlSet.WriteParamsElement(textWriter, this.PosGain, this.PosGainList);
            DesignControlSet.WriteParamsElement(textWriter, this.PosKi, this.PosKiList);
            DesignControlSet.WriteParamsElement(textWriter, this.AccFFW, this.AccFFWList);
            DesignControlSet.WriteParamsElement(textWriter, this.VelFFW, this.VelFFWList);
            DesignControlSet.WriteParamsElement(textWriter, this.VelGain, this.VelGainList);
            DesignControlSet.WriteParamsElement(textWriter, this.VelKi, this.VelKiList);
        }
    }
}
