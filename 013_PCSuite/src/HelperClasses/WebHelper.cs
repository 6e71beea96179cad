/*
 * Runs two network checks off the UI thread and applies their results back on the UI thread. One
 * fetches the application-notes manifest and then sets up the notes button for the current tool.
 * The other checks for a newer version and offers to open its download link. Both go through
 * RunBackgroundThenUI, which must be called on the UI thread so the continuation is scheduled
 * there.
 */
using System;
using System.Threading.Tasks;
using GeneralServices;
using GeneralServices.ApplicationNotes;
using QualaTix;
using PCSuiteControls;
using PCSuiteControls.Menus;

namespace PCSuite.HelperClasses
{
    internal static class WebHelper
    {
        public static void InitializeApplicationNotes(ApplicationNotesButton button, string currentToolName)
        {
            RunBackgroundThenUI(
                () => ApplicationNotesService.Instance.FetchManifestAsync(false),
                success =>
                {
                    if (success)
                    {
                        button.Initialize();
                        button.SetCurrentWindow(currentToolName);
                    }
                },
                "Application Notes");
        }

        public static void CheckForUpdates(string headerText)
        {
            RunBackgroundThenUI(
                () => UpdateChecker.CheckAsync(typeof(WebHelper).Assembly.GetName().Version.ToString(3), VersionProvider.CompanyStr),
                update =>
                {
                    // A null result means there is no newer version; otherwise the dialog appears,
                    // and the link opens only when the user answers Yes.
                    if (update is null) return;

                    bool download = ModalDialogHandler.Instance.Show(
                        headerText,
                        Local.Format(Local.NewVersionAvailable, update.NewVersion),
                        EDialogTheme.Info, Local.Yes, Local.No);

                    if (download)
                        UpdateChecker.OpenDownloadUrl(update.DownloadUrl);
                },
                "Update Check");
        }

        /// <summary>
        /// Fire and forget: the task is discarded, and a faulted task is ignored without a message.
        /// </summary>
        private static void RunBackgroundThenUI<T>(
            Func<Task<T>>  work,
            Action<T>      onSuccess,
            string         tag)
        {
            _ = Task.Run(work)
                    .ContinueWith(t =>
                {
                    if (t.IsFaulted) return;

                    onSuccess(t.Result);
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
