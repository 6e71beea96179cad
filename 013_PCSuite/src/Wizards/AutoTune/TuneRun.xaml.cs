/*
 * Code-behind for the Process page of the auto-tune wizard. Its wizard-page members store nothing,
 * restore nothing and write no report, so this page adds no content to saved wizard files or
 * reports.
 */
using SyvaZo.Services;
using PCSuiteCommons;
using PCSuiteControls;
using System.IO;
using System.Windows.Controls;
using System.Xml;

namespace PCSuite.Wizards.AutoTune
{
    /// <summary>
    /// Interaction logic for TuneRun.xaml
    /// </summary>
    public partial class TuneRun : StyledUserControl, IWizardPage
    {
        public TuneRun()
        {
            InitializeComponent();
        }

        #region IWizardPage Members

        public int PageIndex { get; set; }
        public HelpFrame HelpFrame { get; set; }
        /// <summary>
        /// Returns the class name, TuneRun.
        /// </summary>
        public string PageXmlNode => GetType().Name;


        public void ClearControls()
        {
        }

        public void ReadFromXML(XmlHandler reader, string xmlRoot)
        {
        }

        public void WriteReport(StreamWriter writer)
        {
        }

        public void WriteToXML(XmlTextWriter writer)
        {
        }

        #endregion
    }
}
