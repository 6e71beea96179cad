/*
 * Walks a WPF page's visual tree to find its combo boxes, text boxes and check boxes, and uses
 * them to judge completeness, save and restore the page as XML, write a text report and clear the
 * inputs. Searches come in two forms: one visits every descendant, the other skips any subtree
 * whose element is not Visible. Saving, reporting and completeness use the visible form, while
 * loading and clearing use the full one, so hidden controls are restored and cleared too.
 * Completeness goes out through the static PageCompletenessChangedEvent delegate, which
 * CleanAllControls holds back with an instance flag until clearing ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using PCSuite.Wizards.Config;

namespace PCSuite.Wizards
{
    /// <summary>
    /// Helper class for working with UserControls that implement <see cref="IPage"/> interface.
    /// </summary>
    internal class WizardPageHelper
    {
        #region Constants

        public const string CdataStr = "CDATA";

        #endregion Constants

        #region Fields

        /// <summary>
        /// Occurs when page completeness has changed.
        /// </summary>
        internal static Action<int, bool> PageCompletenessChangedEvent;

        /// <summary>
        /// True only while CleanAllControls runs, so CheckPageCompleteness raises no event during
        /// the bulk reset.
        /// </summary>
        private bool _CleaningPage;

        #endregion Fields

        #region Internal Methods

        /// <summary>
        /// Gets an enumerator of children.
        /// </summary>
        /// <typeparam name="T"><see cref="UIElement"/>.</typeparam>
        /// <param name="depObj">Dependency element.</param>
        /// <returns>children enumerator.</returns>
        internal IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            // Lazy depth-first search: each child is yielded before its own descendants,
            // visibility is not checked, and a null root yields nothing.
            if (depObj != null)
            {
                for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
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
        /// Checks if page is complete.
        /// </summary>
        /// <param name="container">content of page.</param>
        /// <returns>value indicating if there are any controls without valid input.</returns>
        internal bool IsPageComplete(UIElement container)
        {
            // Only visible combo and text boxes count; check boxes are not checked.
            var controls = new List<UIElement>();
            controls.AddRange(FindVisibleVisualChildren<ComboBox>(container));
            controls.AddRange(FindVisibleVisualChildren<TextBox>(container));

            // A page with no visible inputs is reported incomplete.
            if (controls.Count == 0)
            {
                return false;
            }

            foreach (var control in controls)
            {
                // Any unselected combo box or empty text box fails the page; whitespace-only text
                // counts as filled.
                if ((control is ComboBox) && (control as ComboBox).SelectedIndex == -1)
                {
                    return false;
                }

                if ((control is TextBox) && (control as TextBox).Text.Length == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks page completeness.
        /// </summary>
        /// <param name="container">content of page.</param>
        /// <param name="pageIndex">page index.</param>
        internal void CheckPageCompleteness(UIElement container, int pageIndex)
        {
            // With no subscriber or a clean in progress, completeness is not computed.
            if ((PageCompletenessChangedEvent == null) || (_CleaningPage))
            {
                return;
            }

            bool complete = IsPageComplete(container);
            PageCompletenessChangedEvent.Invoke(pageIndex, complete);
        }

        /// <summary>
        /// Writes page in xml format.
        /// </summary>
        /// <param name="writer">writer.</param>
        /// <param name="container">content of page.</param>
        /// <param name="nodeName">name of node.</param>
        internal void WritePageToXml(XmlTextWriter writer, UIElement container, string nodeName)
        {
            // Whitespace is written by hand to indent the page element one tab and its children
            // two.
            writer.WriteWhitespace("\r\n\t");
            writer.WriteStartElement(nodeName);

            // Controls come grouped as combo boxes, then text boxes, then check boxes, so elements
            // follow that order, each named by the control's Name.
            IEnumerable<Control> controls = FindAllVisibleCBsCHECKBsAndTBs(container);

            foreach (var control in controls)
            {
                string text;
                if (control is TextBox)
                {
                    text = ((TextBox)control).Text;
                }
                else if (control is ComboBox)
                {
                    // Combo boxes are saved by index, so an unselected box saves -1; a null check
                    // box state saves as an empty string.
                    text = ((ComboBox)control).SelectedIndex.ToString();
                }
                else if (control is CheckBox)
                {
                    text = ((CheckBox)control).IsChecked.ToString();
                }
                else
                {
                    continue;
                }

                writer.WriteWhitespace("\r\n\t\t");
                writer.WriteStartElement(control.Name);
                // A Tag equal to "CDATA" makes the text a CDATA section instead of escaped text.
                if ((control.Tag is string) && ((string)control.Tag == CdataStr))
                {
                    writer.WriteCData(text);
                }
                else
                {
                    writer.WriteString(text);
                }

                writer.WriteEndElement();
            }

            writer.WriteWhitespace("\r\n\t");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads page from xml format.
        /// </summary>
        /// <param name="pageRoot">page node.</param>
        /// <param name="container">content of page.</param>
        internal void ReadPageFromXml(XmlNode pageRoot, UIElement container)
        {
            // All controls, hidden or not, are matched to child elements by Name; unmatched
            // elements are skipped and the first match wins when names repeat.
            var cbstbs = FindAllCBsCHECKBsAndTBs(container);
            foreach (XmlNode node in pageRoot.ChildNodes)
            {
                Control control = cbstbs.FirstOrDefault(d => d.Name == node.Name);

                if (control is TextBox)
                {
                    ((TextBox)control).Text = node.InnerText;
                }
                else if (control is ComboBox)
                {
                    int index;
                    // Non-numeric text selects nothing, matching the -1 that an unselected box
                    // saves.
                    if (!int.TryParse(node.InnerText, out index))
                    {
                        index = -1;
                    }

                    ((ComboBox)control).SelectedIndex = index;
                }
                else if (control is CheckBox)
                {
                    ((CheckBox)control).IsChecked = node.InnerText == bool.TrueString;
                }
            }
        }

        /// <summary>
        /// Writes report for a specific page.
        /// </summary>
        /// <param name="writer">text writer.</param>
        /// <param name="container">page container.</param>
        /// <param name="pageName">page name.</param>
        internal void WriteReport(TextWriter writer, UIElement container, string pageName)
        {
            writer.WriteLine("// {0}:", pageName);
            writer.WriteLine("//");

            // Combo boxes are reported by displayed Text rather than the index saved in XML.
            List<Control> controls = FindAllVisibleCBsCHECKBsAndTBs(container);

            if (controls.Count == 0)
            {
                // An empty page gets one "Section empty." line instead of the control list.
                writer.WriteLine("//\tSection empty.");
                writer.WriteLine("//");
                return;
            }

            foreach (var control in controls)
            {
                if (control is TextBox)
                {
                    writer.WriteLine("//\t{0}: {1}", control.Name, ((TextBox)control).Text);
                }
                else if (control is ComboBox)
                {
                    writer.WriteLine("//\t{0}: {1}", control.Name, ((ComboBox)control).Text);
                }
                else if (control is CheckBox)
                {
                    writer.WriteLine("//\t{0}: {1}", control.Name, ((CheckBox)control).IsChecked);
                }
            }

            writer.WriteLine("//");
            writer.WriteLine("//");
        }

        /// <summary>
        /// Cleans all controls on page.
        /// </summary>
        /// <param name="container">container of page.</param>
        /// <param name="pageIndex">page index.</param>
        internal void CleanAllControls(UIElement container, int pageIndex)
        {
            // Clears hidden controls too; the flag blocks completeness events until the end, then
            // one check reports the final state.
            _CleaningPage = true;

            foreach (ComboBox box in FindVisualChildren<ComboBox>(container))
            {
                box.SelectedIndex = -1;
            }

            foreach (TextBox box in FindVisualChildren<TextBox>(container))
            {
                box.Text = "";
            }

            foreach (CheckBox box in FindVisualChildren<CheckBox>(container))
            {
                box.IsChecked = false;
            }

            _CleaningPage = false;
            CheckPageCompleteness(container, pageIndex);
        }

        #endregion Internal Methods

        #region Private Methods

        private IEnumerable<T> FindVisibleVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                // A hidden element ends the search for its whole subtree, so a collapsed panel
                // hides every control inside it.
                if ((depObj is UIElement) && ((UIElement)depObj).Visibility != Visibility.Visible)
                {
                    yield break;
                }

                for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);

                    if ((child is UIElement) && ((UIElement)child).Visibility != Visibility.Visible)
                    {
                        continue;
                    }

                    if (child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisibleVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Full search used by ReadPageFromXml so values reach controls that are currently hidden.
        /// </summary>
        private List<Control> FindAllCBsCHECKBsAndTBs(UIElement container)
        {
            var controls = new List<Control>();

            controls.AddRange(FindVisualChildren<ComboBox>(container));
            controls.AddRange(FindVisualChildren<TextBox>(container));
            controls.AddRange(FindVisualChildren<CheckBox>(container));

            return controls;
        }

        private List<Control> FindAllVisibleCBsCHECKBsAndTBs(UIElement container)
        {
            var controls = new List<Control>();

            controls.AddRange(FindVisibleVisualChildren<ComboBox>(container));
            controls.AddRange(FindVisibleVisualChildren<TextBox>(container));
            controls.AddRange(FindVisibleVisualChildren<CheckBox>(container));

            return controls;
        }

        #endregion Private Methods
    }
}
