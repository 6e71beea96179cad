/*
 * Runs the jerk settings dialog for one axis and supplies the value list for smoothing combos.
 * ShowModal first uploads the current values through a DataControlsSync and opens the dialog only
 * after the upload ends. On an applied close it asks the controller whether jerk can be
 * downloaded, then downloads. The smoothing list is either plain indices or times derived from the
 * controller's loop sample rate, so a combo's position maps directly to the value index.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using QualaTix;
using PCSuiteControls;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace MotionLib.Jerk
{
    public class JerkHandler
    {
        #region Const & Members

        /// <summary>
        /// Fallback upper index when the smoothing mnemonic has no data. GetSmoothItems always uses
        /// it.
        /// </summary>
        private const int MaxJerkVal = 9;
        private const string ToolStr = "Jerk Handler";

        #endregion

        #region Interface

        public static void ShowModal(string axis, bool isVector)
        {
            // The dialog is owned by the active window, or by the main window when none is active.
            var mainWnd = Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive);
            if (mainWnd == null)
            {
                mainWnd = Application.Current.MainWindow;
            }

            // A title containing "Floating" changes the dialog offset and sends the motion warning
            // to history instead of a popup.
            var flt         = mainWnd.Title.Contains("Floating");
            var jerkWnd     = new JerkSetupWnd(isVector)      { Owner = mainWnd,
                                                                Top     = mainWnd.Top + (flt ? 300 : 355),
                                                                Left    = mainWnd.Left + (flt ? 100 : 255) };
            var dcsJerk     = new DataControlsSync(ToolStr);

            var jerkModeChanged = false;
            // Recorded at Closing, which runs before Closed, from the checkbox's changed mark: any
            // background other than white counts as a JerkMode edit.
            jerkWnd.Closing                     += delegate { jerkModeChanged = (jerkWnd.CTRL_JerkSetup.CHECKB_JerkMode.Background != Brushes.White); };
            // Opened through the application dispatcher so ShowDialog runs on the UI thread, and
            // only after the controls have been filled.
            dcsJerk.UploadEndedEvent            += delegate { Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => jerkWnd.ShowDialog())); };
            jerkWnd.Closed                      += delegate
                                                  {
                                                      // Cancelled dialogs send nothing.
                                                      if (!jerkWnd.IsApply)
                                                          return;

                                                      var checkSOM = new MotionGeneralServices();
                                                      checkSOM.ServiceEndedEvent += (ss, ee) =>
                                                                                    {
                                                                                        // A "JerkNotOK" reply keeps JerkMode out of the
                                                                                        // download, but the other values are still sent. The
                                                                                        // warning appears only if the user had changed the
                                                                                        // mode.
                                                                                        var notOk = (ee.MsgReceived == "JerkNotOK");
                                                                                        if (notOk && jerkModeChanged)
                                                                                        {
                                                                                            var msg = Local.Format(Local.JerkHandler_MotorInMotion, axis, "JerkMode");
                                                                                            if (flt)
                                                                                            {
                                                                                                ModalDialogHandler.Instance.AddToHistory(ToolStr, msg);
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                ModalDialogHandler.Instance.Show(ToolStr, msg, EDialogTheme.OK);
                                                                                            }
                                                                                        }
                                                                                        jerkWnd.JerkMode.DontDownload = notOk;

                                                                                        dcsJerk.StartDownloading(axis, false);
                                                                                    };
                                                      checkSOM.IsCanDownloadJerk(axis);
                                                  };

            // Commands are registered before the upload starts, and this method returns right
            // away. Everything after that happens in the event handlers.
            dcsJerk.InitCommands(jerkWnd.GetCommands());
            dcsJerk.StartUploading(axis);
        }


        /// <summary>
        /// Gets if the server supports Jerk filter or the older SmoothFactor filter
        /// </summary>
        public static string GetSmoothMessage()
        {
            // Jerk takes precedence when both mnemonics exist. "Unknown" is passed to
            // GetDataFromMnemonic in GetJerkValuesList.
            return SyvaZo.CommAPIWrapper.MessagesContainer.Contains("Jerk") ? "Jerk" :
                         SyvaZo.CommAPIWrapper.MessagesContainer.Contains("SmoothFactor") ? "SmoothFactor" : "Unknown";
        }

        public static void InitSmoothCombo(ComboBox cbox, bool addUnknown = true)
        {
            cbox.Items.Clear();
            // Passing addUnknown false gives an empty string, which GetJerkValuesList treats as no
            // extra entry.
            foreach (var s in GetJerkValuesList(addUnknown ? DataControlsSync.UnknownStr : ""))
            {
                cbox.Items.Add(new ComboBoxItem { Content = s });
            }
        }


        public static List<int> GetSmoothItems()
        {
            var result = new List<int>();

            for (var i = 0; i <= MaxJerkVal; i++)
            {
                result.Add(i);
            }
            return result;
        }
        #endregion

        #region Helpers

        private static List<string> GetJerkValuesList(string unknownStr)
        {
            var msgData = SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(GetSmoothMessage());

            // MaxValue of the mnemonic bounds the time list.
            var maxVal = (msgData != null) ? (int)msgData.MaxValue : MaxJerkVal;

            List<string> result = null;

            // With no sample rate the list is the indices 0..9, and maxVal is not used.
            if (SyvaZo.CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate == 0)
            {
                result = GetSmoothItems().ConvertAll(i => i.ToString());
            }
            else
            {
                result = new List<string> {(0).ToString("F3")};
                // Entry i is 2^i loop periods times 1000. At a rate of 16000, loopDelay is
                // 0.0000625, so i=1 gives "0.125" and i=3 gives "0.500". Entry 0 is "0.000".
                var loopDelay = 1.0 / SyvaZo.CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
                for (var i = 1; i <= maxVal; i++)
                {
                    result.Add((Math.Pow(2, i)*loopDelay * 1000).ToString("F3"));
                }
            }


            if (!string.IsNullOrEmpty(unknownStr))
            {
                // The unknown entry goes last so it does not shift the value indices.
                result.Add(unknownStr);
            }
            return result;
        }
        #endregion
    }
}
