using System.IO;
using System.Xml;
using SyvaZo.Services;
using PCSuiteControls;

namespace PCSuite.Wizards
{
    /// <summary>
    /// Common interface for all wizard pages
    /// </summary>
    internal interface IWizardPage
    {
        /// <summary>
        /// Gives the page's position in the wizard sequence.
        /// </summary>
        int PageIndex { set; get; }
        HelpFrame HelpFrame { get; set; } 
        /// <summary>
        /// Names the page's root node in the project XML, as used by ReadFromXML and WriteToXML.
        /// </summary>
        string PageXmlNode { get; }

        /// <summary>
        /// This function clears all the controls in the wizard page (Textboxes, ComboBoxes, CheckBoxes etc.)
        /// </summary>
        void ClearControls();
        /// <summary>
        /// This function writes the XML set using the output parameter as a set of nodes for letter X, as in "WizardPageXParameters".
        /// e.g. <Node>xyz value</Node>
        /// </summary>
        /// <param name="writer">the XML writer</param>
        void WriteToXML(XmlTextWriter writer);
        /// <summary>
        /// This function reads the XML file according to the supplied reader format (which moves in a "Project"-rooted structure) and provided names.
        /// The "Parameters" node should has already been processed. There is a XML-reading specified root that belongs to this page (such as "DDCConfigParameters").
        /// </summary>
        /// <param name="reader">The XmlHandler reader</param>
        /// <param name="xmlRoot">The name of the XML page root</param>
        void ReadFromXML(XmlHandler reader, string xmlRoot);
        /// <summary>
        /// This function creates a report of the current completed steps between beginning
        /// and end of configuration procedure
        /// </summary>
        /// <param name="writer">the report writer</param>
        void WriteReport(StreamWriter writer);
    }
}
