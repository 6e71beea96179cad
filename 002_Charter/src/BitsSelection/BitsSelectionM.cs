using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using System.Xml;
using GeneralServices;

namespace Charter.BitsSelection
{
    /// <summary>
    /// One marked bit of a recorded signal and the colour of its curve.
    /// </summary>
    public class BitM
    {
        public int BitIndex { get; set; }
        public Color BitColor { get; set; }

        public BitM() { }

        public BitM(int bitIndex, Color bitColor)
        {
            BitIndex = bitIndex;
            BitColor = bitColor;
        }

        /// <summary>
        /// The bit's state (0 or 1) at every sample, lifted by 2 * position so that the marked bits
        /// of one line stack in rows: position 0 uses 0 and 1, position 1 uses 2 and 3.
        /// </summary>
        public double[] GetMaskedData(List<double> data, int position)
        {
            return data.Select(d => (double)((((long)d >> BitIndex) & 1) + 2 * position)).ToArray();
        }
    }

    /// <summary>
    /// The bits of a signal that are charted one curve each instead of the signal's own value.
    /// </summary>
    public class BitsSelectionM
    {
        private const string IsUseS = "IsUse";
        private const string BitS = "Bit";
        private const string IndexS = "Index";
        private const string ColorS = "Color";

        public bool IsUse { get; set; }
        public List<BitM> MarkedBits { get; set; } = new List<BitM>();

        public BitsSelectionM() { }

        public BitsSelectionM(BitsSelectionM other)
        {
            if (other == null)
                return;
            IsUse = other.IsUse;
            MarkedBits = other.MarkedBits.Select(b => new BitM(b.BitIndex, b.BitColor)).ToList();
        }

        /// <summary>
        /// Reads the children of a BitsData node as WriteBitsData wrote them.
        /// </summary>
        public BitsSelectionM(XmlNodeList nodes)
        {
            foreach (XmlNode node in nodes)
            {
                if (node.Name == IsUseS)
                    IsUse = bool.Parse(node.InnerText);
                else if (node.Name == BitS)
                {
                    var bit = new BitM();
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        if (child.Name == IndexS)
                            bit.BitIndex = int.Parse(child.InnerText, CultureInfo.InvariantCulture);
                        else if (child.Name == ColorS)
                            bit.BitColor = (Color)ColorConverter.ConvertFromString(child.InnerText);
                    }
                    MarkedBits.Add(bit);
                }
            }
        }

        public void WriteBitsData(XmlTextWriterExt textWriter, int nTabs)
        {
            textWriter.StartSection("BitsData", nTabs);
            textWriter.WriteNode(IsUseS, IsUse.ToString(), nTabs + 1, false);
            foreach (var bit in MarkedBits)
            {
                textWriter.StartSection(BitS, nTabs + 1);
                textWriter.WriteNode(IndexS, bit.BitIndex.ToString(CultureInfo.InvariantCulture), nTabs + 2, false);
                textWriter.WriteNode(ColorS, bit.BitColor.ToString(), nTabs + 2, false);
                textWriter.EndSection(nTabs + 1);
            }
            textWriter.EndSection(nTabs);
        }
    }
}
