/*
 * Shows modal message dialogs over the main window and copies shown text messages into the
 * notification history. Every public entry point goes through HandleModalMessage, which runs the
 * dialog on the application dispatcher, disables the main window while it is open and returns the
 * clicked button. A per-thread copy of the checkbox state carries it out of that call. Show
 * and ShowWithCheckboxIfNeed can skip the dialog entirely, based on stored settings.
 */
#pragma warning disable CA1416
using GeneralServices;
using System;

using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;

namespace PCSuiteControls;

public class ModalDialogHandler
{
    private static ModalDialogHandler _Instance;

    /// <summary>
    /// Created on first access; the private constructor makes this the only way to get an instance.
    /// </summary>
    public static ModalDialogHandler Instance => _Instance ?? (_Instance = new ModalDialogHandler());

    /// <summary>
    /// Reset to true before each dialog and set from the checkbox when it closes.
    /// </summary>
    private bool _ShowAgain;

    /// <summary>
    /// Checkbox state of the last dialog shown for the calling thread; read by
    /// ShowWithCheckboxIfNeed right after HandleModalMessage returns.
    /// </summary>
    [ThreadStatic]
    private static bool _CallerShowAgain;

    private ModalDialogHandler()
    {

    }

    public void AddToHistory(string header, string message, EDialogTheme eTheme = EDialogTheme.ERROR)
    {
        AddToHistoryInternal(header, message, eTheme, false, true);
    }

    public void Force(string header, string body, EDialogTheme dialogTheme = EDialogTheme.ERROR)
    {
        HandleModalMessage(header, body, dialogTheme);
    }

    public bool Show(string header, string body, EDialogTheme eTheme = EDialogTheme.ERROR, string btnYES = "", string btnNO = "")
    {
        // A plain notification with no Yes button goes only to history when NotificationsMode is
        // nonzero (a missing setting reads as 0, which shows the dialog), and it counts as
        // accepted.
        if (String.IsNullOrEmpty(btnYES) && SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("NotificationsMode", 0) != 0)
        {
            AddToHistoryInternal(header, body, eTheme, false, false);
            return true;
        }
        return HandleModalMessage(header, body, eTheme, btnYES, btnNO) == EButtons.Yes;
    }

    public EButtons ShowYesNoCancel(string header, string body, EDialogTheme eTheme = EDialogTheme.ERROR, string btnYes = "Yes", string btnNo = "No",
        string btnCancel = "Cancel")
    {
        return HandleModalMessage(header, body, eTheme, btnYes, btnNo, btnCancel);
    }

    public bool ShowWithCheckboxIfNeed(string header, object body, EDialogTheme eTheme, string settingsKey, string btnYes = "", string btnNo = "")
    {
        string key = $"{settingsKey}_Result";
        // If the user earlier chose not to see this again, the stored answer under
        // settingsKey_Result is returned; for key "Update" that is "Update_Result", and a missing
        // value reads as true.
        if (!SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(settingsKey, true))
            return SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(key,true);

        bool result = HandleModalMessage(header, body, eTheme, btnYes, btnNo, "", true) == EButtons.Yes;
        // Saves whether to ask next time and the answer given, so a later call with the same key
        // can skip the dialog.
        SettingsHandler.Instance.SetSettingsData(settingsKey, _CallerShowAgain.ToString());
        SettingsHandler.Instance.SetSettingsData(key, result.ToString());
        return result;
    }

    public void ShowFlowDoc(string header, FlowDocument body, EDialogTheme eTheme = EDialogTheme.INFO)
    {
        HandleModalMessage(header, body, eTheme);
    }

    private void AddToHistoryInternal(string header, string message, EDialogTheme eTheme, bool markRead, bool forceBlink)
    {
        string code = "";
        // For "ERR 42\nDisk full" the code becomes "42" (the first run of digits) and the message
        // becomes "Disk full"; with no newline after index 0 the whole message is kept.
        if (message.StartsWith("ERR"))
        {
           code = System.Text.RegularExpressions.Regex.Match(message, @"\d+").Value;
           var indexOfNewLine = message.IndexOf('\n');
           if (indexOfNewLine > 0)
           {
               message = message.Substring(indexOfNewLine +1);
           }
        }

        // Only INFO maps to Success; every other theme is logged as Error.
        var messageData = new HistoryWindow.HistoryWindowMessageData(DateTime.Now, header, eTheme == EDialogTheme.INFO
            ? HistoryWindow.MessageType.Success
            : HistoryWindow.MessageType.Error, code, message);
        HistoryWindow.HistoryWindowHandler.Instance.AddMessage(messageData, markRead, forceBlink);
    }

    private EButtons HandleModalMessage(string header, object body, EDialogTheme eTheme, string btnYes = "", string btnNo = "", string btnCancel = "",
        bool isShowCheckBox = false)
    {
        _ShowAgain = true; 
        bool showAgain = true;

        EButtons btn = EButtons.Yes;
        try
        {
            // Invoke blocks until the dialog closes, so btn and showAgain are set before the code
            // below reads them.
            System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                //send this on the main window dispatcher
                Application.Current.MainWindow.IsEnabled = false;
                try
                {
                    MessageDialog dlg = new()
                    {
                        Owner = Application.Current.MainWindow,
                        Topmost = true,
                        Opacity = 0
                    };
                    // Brings the dialog back in front whenever it loses focus.
                    dlg.Deactivated += (sender, args) =>
                    {
                        dlg.Topmost = true;
                        dlg.Activate();
                    };
                    dlg.ShowModalDialog(header, body, eTheme, btnYes, btnNo, btnCancel, isShowCheckBox);
                    // Only an explicit unchecked state means show again; a null state counts as don't
                    // show again.
                    showAgain = dlg.CHECKB_DontShowAgain.IsChecked == false;
                    _ShowAgain = showAgain;
                    btn = dlg.ClickedButton;
                }
                finally
                {
                    Application.Current.MainWindow.IsEnabled = true;
                }
            }));
        }
        catch (Exception e)
        {
            // On failure btn stays Yes, so callers see the message as accepted.
            MessageBox.Show("Failed to show error message: " + e.Message);
        }
        _CallerShowAgain = showAgain;

        // Only string bodies are logged; these entries are marked read and do not blink.
        var message = body as string;
        if (message != null)
        {
            if (SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("AddNonHiddenToNotifications", true) == true)
            {
                AddToHistoryInternal(header, message, eTheme, true, false);
            }
        }

        return btn;
    }
}
