using System.Xml;

namespace FeedbackLib
{
    /// <summary>
    /// The older error-mapping page's encoder block. It is the same control as ErrorMapping.Encoder;
    /// the older XML file handler hands it a plain XmlTextWriter, so it writes the same four nodes
    /// through that writer.
    /// </summary>
    public class ErrorMapping_EncoderData : ErrorMapping.Encoder
    {
        public void WriteEncoderData(XmlTextWriter writer)
        {
            WriteNode(writer, "Encoder", CBOX_Encoder.Text);
            WriteNode(writer, "StartPosition", SITB_StartPosition.Text);
            WriteNode(writer, "TableLength", SITB_TableLength.Text);
            WriteNode(writer, "PositionGap", SITB_PositionGap.Text);
        }

        private static void WriteNode(XmlTextWriter writer, string name, string value)
        {
            writer.WriteWhitespace("\r\n\t\t");
            writer.WriteElementString(name, value);
        }
    }
}
