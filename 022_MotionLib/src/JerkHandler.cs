/*
 * Process-wide singleton that owns a single jerk setup window and computes the values offered for
 * smoothing. ShowModal places that window relative to the main window and runs the optional
 * pre-show, apply and post-show callbacks around it; the window is hidden rather than destroyed
 * until ForceClose. The static helpers choose the smoothing mnemonic the controller supports and
 * build the combo entries, either plain indices or times derived from the loop sample rate.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using PCSuiteCommons;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;

namespace MotionLib
{
    public class JerkHandler
    {
        public static JerkHandler Instance { get { return _Lazy.Value; } }

        public Action PreShowDlg   { get; set; }
        public Action RequestApply { get; set; }
        public Action PostShowDlg  { get; set; }

        internal List<MsgToControlArgs> Commands { get { return _JerkWnd.Commands; } }
        internal MsgToControlArgs       JerkMode { get { return _JerkWnd.JerkMode; } }
        //----------
        const int MaxJerkVal = 9;
        // Built on the UI thread: the first use can come from a controller reply (IsDownloadSmooth).
        private readonly JerkSetupWnd _JerkWnd = Application.Current.Dispatcher.Invoke(() => new JerkSetupWnd());

        private JerkHandler() { }

        internal void ShowModal()
        {
            _JerkWnd.Top     = Application.Current.MainWindow.Top  + 355;
            _JerkWnd.Left    = Application.Current.MainWindow.Left + 255;
            _JerkWnd.Topmost = true;
            // Reset before each show so an earlier apply does not trigger RequestApply again; only
            // the window's apply button sets it back to true.
            _JerkWnd.IsApply = false;
            PreShowDlg?.Invoke();
            _JerkWnd.ShowDialog();
            if (_JerkWnd.IsApply) RequestApply?.Invoke();
            PostShowDlg?.Invoke();
        }
        internal void SetSmoothFG(bool isError)
        {
            if (isError) _JerkWnd.CHECKB_JerkMode.Background = Commons.CLR_RedDark;
            else Services.SetControlColorNotModified(_JerkWnd.CHECKB_JerkMode);
        }

        //----------

        public void ForceClose() { _JerkWnd.ForceClose(); }

        //----------

        public static string GetSmoothMessage()
        {
            // Jerk takes priority when the controller knows both mnemonics; the lookup uses
            // lower-case names against the lower-case hash.
            if (CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("Jerk".ToLower()))
                return "Jerk";
            if (CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("SmoothFactor".ToLower()))
                return "SmoothFactor";
            return "Unknown";
        }
        public static void InitSmoothCombo(ComboBox cbox, bool addUnknown = true)
        {
            cbox.Items.Clear();
            List<string> jerkList = GetJerkValuesList(addUnknown ? DataControlsSync.UnknownStr : "");
            foreach (string val in jerkList) cbox.Items.Add(new ComboBoxItem() { Content = val });
        }
        public static List<int> GetSmoothItems()
        {
            List<int> res = new List<int>();
            for (int i = 0; i <= MaxJerkVal; ++i) res.Add(i);
            return res;
        }
        //----------
        private static List<string> GetJerkValuesList(string unknownStr)
        {
            string cmdStr = GetSmoothMessage();
            MessageData md = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(cmdStr.ToUpper());
            // Without a message definition the range ends at MaxJerkVal; this limit is only used
            // when a sample rate is known.
            int maxValue = md == null ? MaxJerkVal : md.MaxValue;

            List<string> jerks = null;
            // With no sample rate the entries are the raw indices 0 to 9, whatever maximum the
            // controller reports.
            if (CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate == 0)
                jerks = GetSmoothItems().ConvertAll(i => i.ToString());
            else
            {
                jerks = new List<string>() { 0.ToString("F3") };
                double d = 1.0 / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
                // Entry i is 2^i loop periods in milliseconds: at 4000 Hz d is 0.00025 s, so i = 3
                // gives 8 * 0.00025 * 1000 = "2.000".
                for (int i = 1; i <= maxValue; ++i) jerks.Add((Math.Pow(2, i) * d * 1000).ToString("F3"));
            }

            if (!string.IsNullOrEmpty(unknownStr)) jerks.Add(unknownStr);

            return jerks;
        }
        //----------
        private static readonly Lazy<JerkHandler> _Lazy = new Lazy<JerkHandler>(() => new JerkHandler());
    }
}
