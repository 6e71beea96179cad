/*
 * Finds the combo boxes, text boxes and check boxes in a wizard page's visual tree and uses them
 * to judge completeness, save the page as XML, restore it from XML, write a text report and clear
 * it. Completeness goes out through the static PageCompletenessChangedEvent as a page index and a
 * flag, which every subscribed wizard view model receives. Saving and reporting look only at
 * visible controls, while loading and clearing also reach hidden ones. A control's Name is its XML
 * element name, so saved files and control names must stay in step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using GeneralServices;
using QualaTix;
using PCSuiteCommons.CustomControls;

namespace PCSuite.Wizards
{
    class WizardPageHelper
    {
        /// <summary>
        /// A control whose Tag equals this string has its value written as a CDATA section instead
        /// of escaped text.
        /// </summary>
        public const string CdataStr = "CDATA"; 

        /// <summary>
        /// Static, so one delegate is shared by all helpers and all wizard view models; each
        /// subscriber maps the index to its own page list.
        /// </summary>
        internal static Action<int, bool> PageCompletenessChangedEvent = null;

        /// <summary>
        /// Per-helper flag set by CleanAllControls so that completeness checks made while controls
        /// are being reset return at once.
        /// </summary>
        private bool _CleaningPage = false;

        #region helper methods

        #region Searching for all controls in container

        /// <summary>
        /// Walks the visual tree depth-first, yielding each match before its own descendants; the
        /// walk is lazy, so the tree is read while the caller enumerates. Only elements present in
        /// the visual tree are reached.
        /// </summary>
        internal IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            // Searches all children (visible or invisible) in container
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }
        /// <summary>
        /// Skips any element whose Visibility is Hidden or Collapsed together with its whole
        /// subtree, and yields nothing when the starting element itself is not visible.
        /// </summary>
        private IEnumerable<T> FindVisibleVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            // Searches only visible children (i.e: children with Visibility=Visible and not hidden children in Tabs) in container
            if (depObj != null)
            {
                if (depObj is UIElement && ((UIElement)depObj).Visibility != Visibility.Visible)
                    yield break;

                for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    var child = VisualTreeHelper.GetChild(depObj, i);
                    if (child is UIElement && ((UIElement)child).Visibility != Visibility.Visible)
                        continue;
                    if (child is T)
                    {
                        yield return (T)child;
                    }
                    foreach (var childOfChild in FindVisibleVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Results are grouped by type, all combo boxes first, then text boxes, then check boxes,
        /// so callers see that order rather than the on-screen order.
        /// </summary>
        private List<Control> FindAllCBsCHECKBsAndTBs(UIElement container)
        {
            // Searches all children (visible or invisible) in container
            List<Control> controls = new List<Control>();
            controls.AddRange(FindVisualChildren<ComboBox>(container));
            controls.AddRange(FindVisualChildren<TextBox>(container));
            controls.AddRange(FindVisualChildren<CheckBox>(container));
            return controls;
        }

        private List<Control> FindAllVisibleCBsCHECKBsAndTBs(UIElement container)
        {
            // Searches only visible children in container
            List<Control> controls = new List<Control>();
            controls.AddRange(FindVisibleVisualChildren<ComboBox>(container));
            controls.AddRange(FindVisibleVisualChildren<TextBox>(container));
            controls.AddRange(FindVisibleVisualChildren<CheckBox>(container));
            return controls;
        }

        #endregion // Finding all controls in container

        // Checks controls in container and returns true if all are complete
        internal bool IsPageComplete(UIElement container)
        {
            // Check boxes are not collected, so they never affect completeness; a page with one
            // combo box at index 2 and one text box holding "5" is complete whatever its check
            // boxes show.
            List<UIElement> allControls = new List<UIElement>();
            allControls.AddRange(FindVisibleVisualChildren<ComboBox>(container));  // Finds only visible controls
            allControls.AddRange(FindVisibleVisualChildren<TextBox>(container));
            // A page with no visible combo box or text box counts as incomplete.
            if (allControls.Count == 0)
                return false;

            // Check if there's at least one combobox where selection index == -1 (nothing selected) or one textbox with empty text
            foreach (UIElement ctrl in allControls)
            {
                // One unselected combo box or one empty text box is enough to make the page
                // incomplete; whitespace-only text still counts as filled.
                if (ctrl as ComboBox != null && (ctrl as ComboBox).SelectedIndex == -1)
                    return false;
                else if (ctrl as TextBox != null && (ctrl as TextBox).Text.Length == 0)
                    return false;
            }

            return true;
        }

        internal void CheckPageCompleteness(UIElement container, int pageIndex)
        {
            // If event not subscribed or we're inside the CleanAllControls then don't check
            if (PageCompletenessChangedEvent == null || _CleaningPage)
                return;

            bool isComplete = IsPageComplete(container); 
            // The event is raised even when the state has not changed, so every call marks the
            // subscribers' data as changed.
            PageCompletenessChangedEvent(pageIndex, isComplete);
        }

        internal void WritePageToXml(XmlTextWriter writer, UIElement container, string nodeName)
        {
            // The format of the output string is something like:
            /*
	            <Page1>
		            <CBOX_InputSource>1</CBOX_InputSource>
		            <RBUTT_IndexUse>True</RBUTT_IndexUse>
		            <RBUTT_AIM>False</RBUTT_AIM>
	            </Page1>
            */
            // Note: field names are very important to this method. Make sure to name the controls
            // of the form "<FieldName>_<TagName>", for example "TBOX_NumOfTimes".

            writer.WriteWhitespace("\r\n\t");
            writer.WriteStartElement(nodeName);

            // Only visible controls are written, so values on hidden panels are not saved and
            // cannot be restored on load.
            List<Control> controlsList = FindAllVisibleCBsCHECKBsAndTBs(container);
            foreach (Control ctrl in controlsList)
            {
                // Write element name <>
                // Note: We can use standard naming in Xaml but the XML writer doesn't allow starting names with numbers
                string eltStrVal;
                if (ctrl is TextBox)
                {
                    eltStrVal = ((TextBox)ctrl).Text;
                }
                else if (ctrl is ComboBox)
                {
                    // A combo box is saved by its selected index, not its text, so reordering the
                    // items changes what a saved file selects; no selection is saved as -1.
                    eltStrVal = ((ComboBox)ctrl).SelectedIndex.ToString();
                }
                else if (ctrl is CheckBox)
                {
                    // IsChecked is a nullable bool, so an indeterminate check box is written as an
                    // empty string, which loads back as unchecked.
                    eltStrVal = ((CheckBox)ctrl).IsChecked.ToString();
                }
                else
                {
                    continue;
                }

                writer.WriteWhitespace("\r\n\t\t");
                // The control's Name becomes the element name, so every saved control needs a Name
                // that is a valid XML name, such as TBOX_NumOfTimes and not one starting with a
                // digit.
                writer.WriteStartElement(ctrl.Name);

                if (ctrl.Tag is string && (string)ctrl.Tag == CdataStr)
                {
                    writer.WriteCData(eltStrVal);
                }
                else
                {
                    writer.WriteString(eltStrVal);
                }

                writer.WriteEndElement();
            }

            writer.WriteWhitespace("\r\n\t");
            writer.WriteEndElement();
        }

        internal void ReadPageFromXml(XmlNode pageRoot, UIElement container)
        {
            // The pageRoot of the input XML string is something like:
            /*
	            <GeneralPage>
		            <CBOX_InputSource>1</CBOX_InputSource>
		            <RBUTT_IndexUse>True</RBUTT_IndexUse>
		            <RBUTT_AIM>False</RBUTT_AIM>
	            </GeneralPage>
            */
            // Note: field names are very important to this method. Make sure to name the controls
            // of the form "<FieldName>_<TagName>", for example "TBOX_NumOfTimes".

            List<Control> controlsList = FindAllCBsCHECKBsAndTBs(container);

            foreach (XmlNode node in pageRoot.ChildNodes)
            {
                // Controls are matched by Name among all controls, hidden ones included. An
                // element that matches no control leaves ctrl null and falls through every branch.
                // With duplicate names, the first control found wins, in combo, text, check order.
                Control ctrl = controlsList.FirstOrDefault(d => d.Name == node.Name);
                if (ctrl is TextBox)
                {
                    ((TextBox)ctrl).Text = node.InnerText;
                }
                else if (ctrl is ComboBox)
                {
                    int selInx;
                    // Text that is not an integer sets index -1, which clears the selection.
                    if (!Int32.TryParse(node.InnerText, out selInx)) selInx = -1;
                    ((ComboBox)ctrl).SelectedIndex = selInx;
                }
                else if (ctrl is CheckBox)
                {
                    ((CheckBox)ctrl).IsChecked = node.InnerText == Boolean.TrueString;
                }
            }
        }

        internal void WriteReport(TextWriter writer, UIElement container, String pageName)
        {
            writer.WriteLine("// {0}:", pageName);
            writer.WriteLine("//");
            // Reports only visible controls, and shows combo boxes by their displayed Text rather
            // than the index that WritePageToXml stores.
            List<Control> controlsList = FindAllVisibleCBsCHECKBsAndTBs(container);
            if (controlsList.Count == 0)
            {
                writer.WriteLine("//\tSection empty.");
                writer.WriteLine("//");
                return;
            }
            foreach (Control ctrl in controlsList)
            {
                if (ctrl is TextBox)
                {
                    // A text box TBOX_NumOfTimes holding 3 gives the line "//<tab>TBOX_NumOfTimes:
                    // 3".
                    writer.WriteLine("//\t{0}: {1}", ctrl.Name, ((TextBox)ctrl).Text);
                }
                else if (ctrl is ComboBox)
                {
                    writer.WriteLine("//\t{0}: {1}", ctrl.Name, ((ComboBox)ctrl).Text);
                }
                else if (ctrl is CheckBox)
                {
                    writer.WriteLine("//\t{0}: {1}", ctrl.Name, ((CheckBox)ctrl).IsChecked);
                }
            }

            writer.WriteLine("//");
            writer.WriteLine("//");
        }


        /// <summary>
        /// Clears every control, hidden ones included, then sends one completeness event; that
        /// event reports the page incomplete, since every visible combo box and text box is now
        /// empty.
        /// </summary>
        internal void CleanAllControls(UIElement container, int pageIndex)
        {
            // Tell CheckPageCompleteness to ignore TextChanged events while the controls are being cleared
            // (this function may be called more than once, so it must be idempotent).

            _CleaningPage = true;
            foreach (var combo in FindVisualChildren<ComboBox>(container))
                combo.SelectedIndex = -1;

            foreach (var box in FindVisualChildren<TextBox>(container))
                box.Text = "";

            foreach (var check in FindVisualChildren<CheckBox>(container))
                check.IsChecked = false;

            _CleaningPage = false;
            // Send one event to notify that the state was changed
            CheckPageCompleteness(container, pageIndex);
        }

        #endregion // Helper methods
    }
}
