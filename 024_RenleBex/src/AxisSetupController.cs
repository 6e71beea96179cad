/*
 * Two cooperating pieces back an axis setup screen. AxisSetupSync sends one axis's query or apply
 * command list through its own BulkSender and reports back through callbacks. A successful query
 * run fills AxisSetupData, and an apply run builds its commands from whatever AxisSetupData holds
 * at that moment. ValidationHandler gathers the screen's editable controls from the visual tree
 * once, when it is constructed. It then marks each edit in blue with a DataChanged flag, checks
 * validity, clears values, and saves or loads the values to XML, keyed by control name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using StatusesLib;

namespace RenleBex
{
    /// <summary>
    /// Synchronization class to upload a complete AxisSetup class using BulkComms
    /// </summary>
    public class AxisSetupSync
    {
        /// <summary>
        /// Replaced by a fresh AxisSetup when a query run fails, so Download after a failed Upload
        /// sends commands built from a default object.
        /// </summary>
        internal AxisSetup AxisSetupData { get; private set; } = new AxisSetup();

        public Action OnDoneUpload { get; set; }
        public Action OnDoneDownload { get; set; }
        public Action<String> OnError { get; set; }

        /// <summary>
        /// Each direction has its own sender, so every completion is routed to the handler for that
        /// direction; errors reach callers only through the state string and OnError.
        /// </summary>
        private readonly BulkSender _Upload = new BulkSender(true) { SuppressErrorMessage = true };
        private readonly BulkSender _Download = new BulkSender(true) { SuppressErrorMessage = true };

        public AxisSetupSync()
        {
            // Subscribed once here, so reusing one AxisSetupSync for several axes keeps a single
            // handler per sender.
            _Upload.OnDone += DoneUpload;
            _Download.OnDone += DoneDownload;
        }

        /// <summary>
        /// Upload Axis Configuration
        /// </summary>
        /// <param name="axis"></param>
        public void Upload(char axis)
        {
            // Query commands come from the static AxisSetup, so they do not depend on
            // AxisSetupData; the answers are parsed in DoneUpload.
            List<String> cmds = AxisSetup.GetQueryCommands(axis);
            _Upload.Send(cmds);
        }

        /// <summary>
        /// Download Axis Configuration
        /// </summary>
        /// <param name="axis"></param>
        public void Download(char axis)
        {
            // Commands are built from AxisSetupData, so they reflect the last successful Upload or
            // default values.
            List<string> cmds = AxisSetupData.GetApplyCommands(axis);
            cmds.Add("AGenData[19]=666"); // special Rx6 flow, to make Rx6 re-program all the agen parameters
            _Download.Send(cmds);
        }

        private void DoneUpload(List<SyvaZoEventArgs> results, string state)
        {
            // A null or empty state means success; any other text is the error description passed
            // to OnError.
            if (String.IsNullOrEmpty(state))
            {
                AxisSetupData.Populate(results);
                OnDoneUpload?.Invoke();
                return;
            }

            // Results from a failed run are discarded rather than partly applied, so AxisSetupData
            // never mixes old and new values.
            AxisSetupData = new AxisSetup();
            OnError?.Invoke(state);
        }

        private void DoneDownload(List<SyvaZoEventArgs> results, string state)
        {
            if (!String.IsNullOrEmpty(state))
            {
                OnError?.Invoke(state);
                return;
            }

            // Reached only when the state is empty; the results list is not inspected on download.
            OnDoneDownload?.Invoke();            
        }
    }

    /// <summary>
    /// Class that handles controller UI for Axis Setup (see AxisSetupView.xaml). Validation, min/max, highlithing,
    /// XML Save/Load etc.
    /// </summary>
    internal class ValidationHandler
    {
        /// <summary>
        /// The four lists are fixed at construction, so controls added to the container later are
        /// not tracked.
        /// </summary>
        private readonly List<ComboBox> _CBoxes;
        private readonly List<CheckBox> _CheckBoxes;
        private readonly List<SmartTextBox> _STBs;
        private readonly List<TextBox> _Tboxes;
        private readonly List<Control> _AllControls;
        private const string XmlRoot = "RenleBex_PanelAxisConfig";

        /// <summary>
        /// Indicates whether the data in the UI was changed or not.
        /// </summary>
        public Boolean DataChanged { get; set; }

        public ValidationHandler(UIElement container)
        {
            // The axis selector is left out, so switching axes is neither validated, saved nor
            // treated as a data change.
            _CBoxes = FindVisualChildren<ComboBox>(container).Where(d => d.Name != "CBOX_Axis").ToList();
            _CheckBoxes = FindVisualChildren<CheckBox>(container).ToList();
            _STBs = FindVisualChildren<SmartTextBox>(container).ToList();
            // SmartTextBox derives from TextBox and is tracked separately, so it is excluded here;
            // read-only boxes hold no user data.
            _Tboxes = FindVisualChildren<TextBox>(container).Where(d => !(d is SmartTextBox) && !d.IsReadOnly).ToList();
            // _AllControls runs combo boxes, then text boxes, smart text boxes and check boxes,
            // and serves name lookups in LoadFromXML.
            _AllControls = new List<Control>(_CBoxes);
            _AllControls.AddRange(_Tboxes);
            _AllControls.AddRange(_STBs);
            _AllControls.AddRange(_CheckBoxes);

            // Attach handlers
            foreach (var cb in _CBoxes)
                cb.SelectionChanged += CB_Changed;

            foreach (var tb in _Tboxes)
                tb.TextChanged += TB_Changed;

            foreach (var stb in _STBs)
            {
                // Smart text boxes only raise the flag; their colouring is left to the control
                // itself.
                stb.TextChanged += (s, e) => { DataChanged = true; };
                // Every smart double box shows four decimals except the one named
                // SDTB_AuxAbsEncFact, which keeps its own setting.
                if (stb is SmartDoubleTextBox sdt && sdt.Name != "SDTB_AuxAbsEncFact")
                    sdt.DecPlaces = 4;
            }

            // Click fires only on user interaction, so check boxes set in code (CleanAllControls,
            // LoadFromXML) are not marked as changed.
            foreach (var chkb in _CheckBoxes)
                chkb.Click += CheckB_Changed;
        }

        /// <summary>
        /// Check if all controls are valid (contain valid data) and if so, returns TRUE
        /// </summary>
        /// <returns></returns>
        public bool AreControlsValid()
        {
            // Validate and Higlight Error
            var isBadCB = _CBoxes.Where(d => d.SelectedIndex == -1 || d.SelectedIndex == d.Items.Count - 1);
            // A combo box with no selection or with its last item selected counts as invalid but
            // is not highlighted; only bad smart text boxes turn red.
            var isBadSTB = _STBs.Where(d => !d.IsValid);
            // The LINQ queries are deferred and run again by Count below, so validity is checked
            // against the current control state.
            foreach (var stb in isBadSTB)
                stb.BorderBrush = System.Windows.Media.Brushes.Red;

            // Check if valid
            return isBadCB.Count() + isBadSTB.Count() == 0;
        }

        /// <summary>
        /// Clears ChangeDetected indication
        /// </summary>
        public void ClearDataChanged()
        {
            // Resets the colours that the change handlers set, then the flag, so the screen and
            // DataChanged agree.
            foreach (var control in _AllControls)
                GeneralComms.Services.SetControlColorNotModified(control);
            DataChanged = false;
        }

        /// <summary>
        /// Cleans all data in the controls
        /// </summary>
        public void CleanAllControls()
        {
            // Clean CBoxes
            foreach (var cb in _CBoxes)
                cb.SelectedIndex = -1;

            // Clean TextBoxses
            foreach (var tb in _Tboxes)
                tb.Text = "";

            // Clean SmartTextBoxses
            foreach (var stb in _STBs)
                stb.ClearSTB();

            // Uncheck all 
            foreach (var chkb in _CheckBoxes)
                chkb.IsChecked = false;

            // Clear all modifications colors        
            ClearDataChanged();
        }

        /// <summary>
        /// Load PanelConfig data from XML file
        /// </summary>
        /// <param name="fileName"></param>
        public void LoadFromXML(string fileName)
        {
            try
            {
                var xmlHandler = new XmlHandler(fileName);
                var xmlNodes = xmlHandler.GetXmlNodeByName(XmlRoot);
                // Exactly one root node is required; zero or several are reported as a format
                // error.
                if (xmlNodes.Count != 1)
                    throw new Exception("Invalid XML file format");

                foreach (XmlNode node in xmlNodes[0])
                {
                    // Nodes are matched to controls by element name; unknown names give null and
                    // are skipped, and controls with no node keep their value.
                    var control = _AllControls.FirstOrDefault(d => d.Name == node.Name);
                    // SmartTextBox must be tested before TextBox because it is also a TextBox and
                    // would otherwise receive raw text.
                    if (control is SmartTextBox stb)
                        stb.SetDoubleValue(double.Parse(node.InnerText));
                    else if (control is TextBox tb)
                        tb.Text = node.InnerText;
                    else if (control is ComboBox cb)
                        cb.SelectedIndex = int.Parse(node.InnerText);
                    else if (control is CheckBox chk)
                        chk.IsChecked = bool.Parse(node.InnerText);
                }
            }
            catch (Exception ex)
            {
                // A parse error stops the loop, so controls set before the bad node keep their new
                // values while the rest stay unchanged.
                ModalDialogHandler.Instance.Show("BRALAZA Panel Config", "Failed Loading: " + ex.Message);
            }
        }

        /// <summary>
        /// Save PanelConfig data to XML file. Note, it has to be exactly the same as the remote controller
        /// does (PConfigXMLClass), because we use the Axis config XML file to transfer data between the nodes.
        /// </summary>
        /// <param name="fileName"></param>
        public void SaveToXML(string fileName)
        {
            try
            {
                var xmlWriter = new XmlTextWriterExt(fileName, XmlRoot, null);
                // Combo boxes are stored as indexes, not text, so a file only matches lists with
                // the same item order.
                foreach (ComboBox cb in _CBoxes)
                    xmlWriter.WriteNode(cb.Name, cb.SelectedIndex.ToString());
                foreach (CheckBox chk in _CheckBoxes)
                    xmlWriter.WriteNode(chk.Name, chk.IsChecked.ToString());
                foreach (SmartTextBox stb in _STBs)
                    xmlWriter.WriteNode(stb.Name, stb.GetDoubleValue().ToString());
                foreach (TextBox tb in _Tboxes)
                    xmlWriter.WriteNode(tb.Name, tb.Text);

                xmlWriter.EndDocument();
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show("BRALAZA Panel Config", "Failed Saving: " + ex.Message);
            }

        }

        #region Utilis

        /// <summary>
        /// Combo boxes and text boxes show edits by a blue foreground, check boxes by a blue
        /// background.
        /// </summary>
        void CB_Changed(object sender, SelectionChangedEventArgs e)
        {
            var cb = sender as ComboBox;
            cb.Foreground = PCSuiteCommons.Commons.CLR_Blue;
            DataChanged = true;
        }

        void TB_Changed(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            tb.Foreground = PCSuiteCommons.Commons.CLR_Blue;
            DataChanged = true;
        }

        void CheckB_Changed(object sender, RoutedEventArgs e)
        {
            var chk = sender as CheckBox;
            chk.Background = PCSuiteCommons.Commons.CLR_Blue;
            DataChanged = true;
        }

        /// <summary>
        /// Depth-first walk: each matching child is yielded before its own descendants, and matches
        /// nested inside other matches are also returned.
        /// </summary>
        private IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                // If YES, is Group Box, get Content instead.                    
                if (depObj is GroupBox gp)
                    depObj = gp.Content as DependencyObject;

                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child is T t_child)
                        yield return t_child;

                    foreach (var childOfChild in FindVisualChildren<T>(child))
                        yield return childOfChild;
                }
            }
        }

        #endregion Utilis

    }

}
