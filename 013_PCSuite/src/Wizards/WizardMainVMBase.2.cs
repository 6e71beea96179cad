/*
 * Keeps a wizard's pages with their completion flags and tracks which page is shown. The
 * constructor subscribes to a static completeness event that marks data as changed and updates the
 * flag for the reported page, which IsWizardComplete then reads. NavigateToPage blanks the help
 * frame before switching pages.
 */
using PcSuiteCommons.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace PCSuite.Wizards
{
	public class WizardMainVMBase : INotifyPropertyChanged
	{
		public string WizardName { get; protected set; }
		public string WizardNameXML { get; protected set; }
		public string WizardFileExt { get; protected set; }
		public int NumOfPages { get { return PagesList.Count; } }
		public int CurrentPageIdx { get; protected set; }
		public bool IsDataChanged { get; set; }
		public virtual string ProductType { get { return ""; } }

		private UserControl _CurrentPage;
		public UserControl CurrentPage
		{
			get { return _CurrentPage; }
			protected set { _CurrentPage = value; OnPropertyChanged("CurrentPage"); }
		}
		public List<WizardPage> PagesList { get; protected set; }
		private readonly PCSuiteControls.HelpFrame _HelpFrame;

		public class WizardPage
		{
			public string PageName;
			public bool IsComplete;
			public int PageNumber;
			public UserControl UiControl;
		}

		protected WizardMainVMBase(PCSuiteControls.HelpFrame helpFrame)
		{
			this._HelpFrame = helpFrame;
			// pageIdx is used directly as a list position, so it must fall within PagesList;
			// IsDataChanged is set even while PagesList is still null.
			var weakThis = new WeakReference<WizardMainVMBase>(this);
			Action<int, bool> handler = null;
			handler = (pageIdx, isComplete) =>
			{
				WizardMainVMBase self;
				if (!weakThis.TryGetTarget(out self))
				{
					WizardPageHelper.PageCompletenessChangedEvent -= handler;
					return;
				}
				self.IsDataChanged = true;
				if (self.PagesList != null)
				{
					self.PagesList[pageIdx].IsComplete = isComplete;
				}
			};
			WizardPageHelper.PageCompletenessChangedEvent += handler;
		}
		public bool IsWizardComplete()
		{
			// An empty list counts as complete.
			return PagesList.All(d => d.IsComplete == true);
		}

		public void NavigateToPage(int pageIdx)
		{
			// Out-of-range indices are ignored; with 3 pages, index 3 leaves the page and help
			// text unchanged.
			if (pageIdx < 0 || pageIdx >= this.NumOfPages) return;
			this._HelpFrame.SetContent("");
			this.CurrentPageIdx = pageIdx;
			// The setter raises PropertyChanged("CurrentPage") so the view swaps controls.
			this.CurrentPage = this.PagesList[pageIdx].UiControl;
		}

		public void ClearCurrentPage()
		{
			var page = this._CurrentPage as IWizardPage;
			if (page != null)
			{
				page.ClearControls();
			}
		}

		public void ClearAllPages()
		{
			foreach (var wizPage in this.PagesList)
			{
				// Controls not implementing IWizardPage are skipped.
				IWizardPage uc = wizPage.UiControl as IWizardPage;
				if (uc != null)
				{
					uc.ClearControls();
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			// The local copy keeps the null check and the call on the same delegate.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
