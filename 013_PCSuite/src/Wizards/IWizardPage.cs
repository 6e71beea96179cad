/*
 * Defines what a wizard page must provide: an index and a help frame, clearing its controls,
 * saving and loading its state as XML under its node name, and writing a text report.
 */
using System.IO;
using System.Xml;
using SyvaZo.Services;
using PCSuiteControls;

namespace PCSuite.Wizards
{
    internal interface IWizardPage
    {
        int PageIndex { get; set; }
        HelpFrame HelpFrame { get; set; }
        string PageXmlNode { get; }
        void ClearControls();
        void WriteToXML(XmlTextWriter writer);
        void ReadFromXML(XmlHandler reader, string xmlRoot);
        void WriteReport(StreamWriter writer);
    }
}
