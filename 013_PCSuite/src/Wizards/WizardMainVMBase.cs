/*
 * Holds a wizard's page list and current page; a derived class fills PagesList and the name, XML
 * name and file-extension properties. Navigating swaps CurrentPage to the chosen page's control
 * and empties the help frame. Completeness arrives through the static
 * WizardPageHelper.PageCompletenessChangedEvent, whose handler marks one page complete or not and
 * flags the data as changed. The constructor subscribes to that event and Dispose removes the
 * handler, so every instance must be disposed. Connect, SetAxis and Disconnect only record or
 * clear the axis name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GeneralServices;
using System.Windows.Controls;
using SyvaZo;
using SyvaZo.Services;
using PCSuite;
using PCSuite.Wizards;
using PCSuite.Wizards.Config;
using PCSuiteCommons;
using PCSuiteControls;


namespace PCSuite.Wizards
{
    public class WizardMainVMBase : ViewModelBase, IDisposable
    {
        #region private fields

        private readonly HelpFrame _HelpFrame;

        #endregion // private fields

        #region public properties

        /// <summary>
        /// Set to true by every completeness event, including the one sent after a page is cleared;
        /// nothing in this class sets it back to false.
        /// </summary>
        public bool IsDataChanged { get; set; }

        public string WizardName { get; protected set; }

        public string WizardNameXML { get; protected set; }

        public string WizardFileExt { get; protected set; }

        // Current wizard page index
        public int CurrentPageIdx { get; protected set; }

        // Wizard associated axis name
        public string Axis { get; protected set; }

        /// <summary>
        /// Reads PagesList directly, so the derived class must build the list before this is used.
        /// </summary>
        public int NumOfPages
        {
            get
            {
                return (PagesList.Count);
            }
        }

        public virtual String ProductType
        {
            get
            {
                return "";
            }
        }

        private UserControl _CurrentPage = null;

        public UserControl CurrentPage
        {
            get
            {
                return (_CurrentPage);
            }
            protected set
            {
                SetProperty(ref _CurrentPage, value, "CurrentPage");
            }
        }

        public List<WizardPage> PagesList { get; protected set; }

        #endregion // public properties

        #region CTOR

        protected WizardMainVMBase(HelpFrame helpFrame)
        {
            _HelpFrame = helpFrame;
            // Subscribe to page completeness changed event
            WizardPageHelper.PageCompletenessChangedEvent += PageCompletenessChanged;
        }

        #endregion // CTOR

        #region public methods

        // Called when associated window is opened
        public virtual void Connect(string axis)
        {
            SetAxis(axis);
        }

        // Sets associated axis name
        public virtual void SetAxis(string axis)
        {
            Axis = axis;
        }

        // Called when associated window is closed
        public virtual void Disconnect()
        {
            SetAxis(null);
        }

        /// <summary>
        /// Removes the handler from the static delegate; until then the delegate keeps this
        /// instance reachable and it keeps receiving every page's events.
        /// </summary>
        public void Dispose()
        {
            Disconnect();
            // Unsubscribe from page completeness changed event
            WizardPageHelper.PageCompletenessChangedEvent -= PageCompletenessChanged;
        }

        // Return true if wizard is complete
        public bool IsWizardComplete()
        {
            // All returns true for an empty list, so a wizard with no pages counts as complete.
            return PagesList.All(d => d.IsComplete);
        }

        public void NavigateToPage(int pageIdx)
        {
            // An out-of-range index is ignored and the current page stays as it was.
            if (pageIdx < 0 || pageIdx >= NumOfPages)
            {
                return;
            }

            // The help text is emptied on every page change, before the new page is shown.
            _HelpFrame.SetContent("");
            CurrentPageIdx = pageIdx;
            CurrentPage = PagesList[pageIdx].UiControl;
        }

        public void ClearCurrentPage()
        {
            var wizardPage = _CurrentPage as IWizardPage;
            if (wizardPage != null)
                wizardPage.ClearControls();
        }

        public void ClearAllPages()
        {
            foreach (var wizardPage in PagesList.Select(pageVm => pageVm.UiControl as IWizardPage).Where(wizardPage => wizardPage != null))
            {
                wizardPage.ClearControls();
            }
        }
        #endregion // public methods

        #region private methods

        private void PageCompletenessChanged(int pageIdx, bool isComplete)
        {
            IsDataChanged = true;
            // Every wizard alive receives every page's event, so an index past this list (another
            // wizard's page) is skipped; the null check lets events arrive before a derived class
            // has built the list.
            if (PagesList != null && pageIdx < PagesList.Count) PagesList[pageIdx].IsComplete = isComplete;
        }

        #endregion // private methods

        #region Helper classes
        public class WizardPage
        {
            public string PageName { get; set; }
            public bool IsComplete { get; set; }
            public int PageNumber { get; set; }
            public UserControl UiControl { get; set; }
        }

        #endregion // Helper classes
    }
}
