/*
 * A help page with two tabs that swap one content area between a news web page and the text of a
 * local readme file. The constructor builds the browser once, starts loading it, adds both tab
 * buttons and clicks the tab saved in settings. Each click then saves the chosen tab's caption and
 * places either the shared browser or a freshly built readme block in the content area. The main
 * tool members hold no state and return fixed answers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GeneralServices;
using System.IO;
using GeneralServices.Interfaces;

namespace PCSuite
{
	/// <summary>
	/// Interaction logic for Help_News.xaml
	/// </summary>
	public partial class Help_News : UserControl, IMainTool
	{
		private const string WebStr = "PCSuite News";
		private const string ReadmeStr = "PCSuite Release Notes";

		#region members

		private const string LastTabStr = "Help_News_Tab";

		/// <summary>
		/// The browser is kept in a field so that switching back to the news tab reuses the page
		/// already loaded; its bottom margin leaves 70 units below it free.
		/// </summary>
		private readonly WebBrowser _WebBrowser = new WebBrowser{Margin = new Thickness(0, 0, 0, 70)};

		#endregion

		public Help_News()
		{
			this.InitializeComponent();

			CC_Info.Content = this._WebBrowser;
			this._WebBrowser.Navigate("http://www.cynevex.example/PC%20Suite%20News?Clean=1");
			TAB_Info.AddButton(WebStr);
			TAB_Info.AddButton(ReadmeStr);
			// Opens on the tab saved by TAB_Info_Clicked, the news by default.
			TAB_Info.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(LastTabStr, WebStr));
		}

		#region readmeHandling

		public void ShowReadme()
		{
		}

		/// <summary>
		/// The tab caption arrives in e.Message and is stored under LastTabStr before anything
		/// else, so the next page opens on this tab.
		/// </summary>
		private void TAB_Info_Clicked(object sender, SimpleEvent_EventArgs e)
		{
			SettingsHandler.Instance.SetSettingsData(LastTabStr, e.Message);
			// Any caption other than the readme one shows the browser.
			if (e.Message == ReadmeStr)
			{
				// The readme is read from disk on each click, so edits to the file show up without
				// a restart.
				var readmeContent = new TextBlock{TextWrapping = TextWrapping.Wrap};
				try
				{
					readmeContent.Text = File.ReadAllText("readme.txt");
				}
				catch (Exception ex)
				{
					// A read failure puts the exception message into the text block rather than
					// throwing, so the tab still shows something.
					readmeContent.Text = "Failed reading 'readme.txt':\n" + ex.Message + "\n\nThe file is located at the PCSuite installation folder.\nPlease check the file for corruption, try reinstalling PCSuite, or contact Cynevex for support.";
				}

				this.CC_Info.Content = readmeContent;
			}
			else
			{
				this.CC_Info.Content = this._WebBrowser;
			}
		}

		#endregion

		#region IMainTool Members

		public void Connect(string axis)
		{
		}

		public void Disconnect()
		{
		}

		public bool IsCanExitPage()
		{
			return true;
		}

		public bool IsDataChanged()
		{
			return false;
		}


		public bool IsAllowedConnected()
		{
			return true;
		}

		public bool DoShowCommunicationCombo()
		{
			return true;
		}

		public bool DoShowGeneralButtons()
		{
			return true;
		}

		public bool DoShowAxisCombo()
		{
			return true;
		}

		public void AxisChanged(string axis)
		{
		}

		public void ViewChanged(string newView)
		{
		}
		#endregion
	} //Help_News class

} //PCSuite namespace
