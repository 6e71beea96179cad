/*
 * Starts the application and, if startup fails, shuts it down hard. A splash screen stays up while
 * the registry locale is applied to the communication and parameter services. The main window is
 * then built, shown and asked to finish loading. Any exception in that sequence closes the splash,
 * shows a localized failure message, optionally closes the communication server and kills the
 * process. A class-level handler sends key presses from every window to the main window.
 */
using PCSuite.HelperClasses;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : GeneralServices.PCSuiteApplication
    {
        private MainWindow _PCSuite;

        /// <summary>
        /// base.OnStartup raises the Startup event, so Application_Startup has already run when the
        /// key handler is registered.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            EventManager.RegisterClassHandler(typeof(Window), Keyboard.PreviewKeyDownEvent,
                new KeyEventHandler(OnPreviewKeyDown));
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Null-conditional because _PCSuite stays null if construction of the main window
            // failed.
            _PCSuite?.MainWindow_PreviewKeyDown(sender, e);
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            MainWindowHelper.InitVersionContainer();
            // Decides how a failure is reported: once the main window is visible, the in-app modal
            // dialog is used; before that, a system message box.
            bool mainWindowShown = false;
            HelperClasses.SplashScreen splashScreen = new HelperClasses.SplashScreen();
            splashScreen.Show();

            try
            {
                // The locale is pushed to both services before MainWindow is constructed.
                string locale = QualaTix.LocalizedToolDataProvider.SetLocaleFromReg();
                SyvaZo.Services.LocaleProvider.Instance.Locale = locale;
                SyvaZo.Services.ParamInfo.ParametersInfoDB.Instance.Locale = locale;
                _PCSuite = new MainWindow();
                _PCSuite.Show();
                splashScreen.Close();
                mainWindowShown = true;
                _PCSuite.FinishLoading();
            }
            catch (Exception ex)
            {
                splashScreen.Close();
                string msg = QualaTix.Local.Format(QualaTix.Local.FailedInitialization, ex.Message);

                // Socket client failures get an extra explanation appended to the generic failure
                // text.
                if (ex.Message.Contains("SocketClient"))
                {
                    msg += QualaTix.Local.Format(QualaTix.Local.SocketClientError,
                        PCSuite.MainWindow.PcSuiteStr);
                }

                if (mainWindowShown)
                {
                    PCSuiteControls.ModalDialogHandler.Instance
                        .Force(PCSuite.MainWindow.PcSuiteStr, msg, PCSuiteControls.EDialogTheme.Neutral);
                }
                else
                {
                    GeneralServices.AssemblyVersionContainer.ShowSystemMessage(msg,
                        PCSuite.MainWindow.PcSuiteStr + " Initialization");
                }

                // The setting defaults to true when it cannot be read, so the server is closed in
                // that case.
                if (GeneralServices.SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(
                        "IsCloseCommunicatorOnAppExit", true))
                {
                    SyvaZo.CommAPIWrapper.Instance.CloseSyvaZoServer(false);
                }

                // Kill ends the process at once, without WPF's normal shutdown.
                Process.GetCurrentProcess().Kill();
            }
        }
    }
}
