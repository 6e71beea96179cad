/*
 * Builds seven labelled text boxes, each starting at "0", and keeps them by name, so each name
 * serves as the XML element name when writing and as the lookup key when reading back.
 * WriteEasyFillingData emits one element per box. ReadEasyFillingData takes the node whose
 * children carry those names.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Xml;
using GeneralServices;

namespace FeedbackLib
{
    /// <summary>
    /// The older error-mapping page's "easy fill" block: the value to fill and the encoder ranges
    /// it covers, kept in the page's XML file under EasyTableFilling.
    /// </summary>
    public class ErrorMapping_EasyTableFilling : UserControl
    {
        private readonly Dictionary<string, TextBox> _Fields = new Dictionary<string, TextBox>();

        public ErrorMapping_EasyTableFilling()
        {
            var panel = new StackPanel();
            foreach (var name in new[] { "ValueToFill", "FirstEncoderStart", "FirstEncoderEnd", "SecondEncoderStart", "SecondEncoderEnd", "ThirdEncoderStart", "ThirdEncoderEnd" })
            {
                var tb = new TextBox { Text = "0" };
                _Fields[name] = tb;
                panel.Children.Add(new Label { Content = name });
                panel.Children.Add(tb);
            }
            Content = panel;
        }

        public void WriteEasyFillingData(XmlTextWriter writer)
        {
            foreach (var field in _Fields)
            {
                // Newline plus two tabs puts each value on its own line, one level under the
                // enclosing element.
                writer.WriteWhitespace("\r\n\t\t");
                writer.WriteElementString(field.Key, field.Value.Text);
            }
        }

        public void ReadEasyFillingData(XmlNode node)
        {
            var dict = XmlTextWriterExt.GetAllNamesToInnerTextDict(node.ChildNodes);
            // Only names present in the node are applied; a box whose element is missing keeps its
            // current text.
            foreach (var field in _Fields)
                if (dict.TryGetValue(field.Key, out var text))
                    field.Value.Text = text;
        }
    }
}
