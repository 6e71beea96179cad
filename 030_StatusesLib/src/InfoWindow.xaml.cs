/*
 * Shows four prepared information documents in rich text boxes. Buttons open web pages through the
 * system's default handler, and another closes the window.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PCSuiteControls;

namespace StatusesLib
{
    public partial class InfoWindow : Window
    {
        public InfoWindow()
        {
            InitializeComponent();

            BTN_NavToCynevex.Click += delegate
            {
                Navigate("https://www.vendor.example");
            };
            BTN_NavToInfo.Click += delegate
            {
                Navigate("https://www.vendor.example/about");
            };
            BTN_NavToNews.Click += delegate
            {
                Navigate("https://www.vendor.example/sw-news");
            };
        }

        /// <summary>
        /// The caller supplies all four documents, and each box simply displays the FlowDocument it
        /// is given.
        /// </summary>
        public void SetInfo(FlowDocument info, FlowDocument connInfo, FlowDocument userProgInfo, FlowDocument fwInfo)
        {
            RTBOX_Info.Document = info;
            RTBOX_ConnInfo.Document = connInfo;
            RTBOX_UserPfogInfo.Document = userProgInfo;
            RTBOX_FwInfo.Document = fwInfo;
        }

        private void Navigate(string url)
        {
            try
            {
                // UseShellExecute lets the shell open the address with its registered handler. A
                // failure is shown in a dialog instead of being thrown.
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show("PCSuite", $"Failed starting process: {e.Message}", EDialogTheme.Normal, "", "");
            }
        }

        private void BTN_Dismiss_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
