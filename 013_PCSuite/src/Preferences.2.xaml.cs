/*
 * Backs a preferences page whose controls load saved settings in the constructor and write each
 * change back through SettingsHandler. Checkboxes, radio buttons and the numeric smart text boxes
 * get their handlers wired in the constructor, mostly after their initial values are set, so
 * loading does not write values back. Combo box handlers use the _IsInitializing flag instead. A
 * few chart and display values, plus the developer options, are written only when IsCanExitPage
 * runs, which also calls Save. Update-rate combos convert between numeric rates and display
 * strings through StatusUpdateRate.UpdateRateToStr, and the recording-file combo maps fixed counts
 * to fixed indexes in both directions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using StatusesLib;
using ZedGraph;

namespace PCSuite
{
    public partial class Preferences : UserControl, IMainTool
    {
        /// <summary>
        /// True only while the constructor runs; the SelectionChanged and notification Checked
        /// handlers return early while it is set, so selections assigned during loading are not
        /// written back as user changes.
        /// </summary>
        private readonly bool _IsInitializing;

        /// <summary>
        /// Raised only after the MUI checkbox is clicked and its setting is stored, so a subscriber
        /// can react to the changed factors.
        /// </summary>
        public Action OnAdminDataChanged { get; set; }

        /// <summary>
        /// Exposed for XAML binding, which works because the constructor makes this control its own
        /// DataContext.
        /// </summary>
        public List<string> UpdateRates { get { return StatusUpdateRate.UpdateRateStrings; } }

        public Preferences()
        {
            // Set before InitializeComponent so that any handler attached in XAML that fires while
            // the controls are built or filled below sees the flag and does nothing.
            _IsInitializing = true;
            InitializeComponent();
            this.DataContext = this;

            DetermineDevOptions();

            // Each stored rate is read as a double with its own default and turned into the
            // combo's display string; a rate with no entry in the table falls back to the entry
            // for key 0.
            CBOX_InfoLedUpdateRate.SelectedItem = FromUpdateRateToComboItem(SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("Info_UpdateInfoLedsRate", 1));
            CBOX_StatusToolsUpdateRate.SelectedItem = FromUpdateRateToComboItem(SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("UpdateRate_StatusTools", 0.5));
            CBOX_StatusesEmbeddedInTools.SelectedItem = FromUpdateRateToComboItem(SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("UpdateRate_EmbeddedStatuses", 0.5));
            CBOX_UserWindowsStatuses.SelectedItem = FromUpdateRateToComboItem(SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("UpdateRate_UserPanels", 0.5));
            CBOX_CentraliStatuses.SelectedItem = FromUpdateRateToComboItem(SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("UpdateRate_Centrali", 1));
            SetRefreshRateNoteVisibility();

            // An empty stored directory leaves the text box empty; the browse button below can
            // fill it later.
            TBOX_RecordedDataDefaultDirectory.Text = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("RecordingData_FileDirectory", "");
            // The stored count is mapped to a fixed combo index, so a count such as 300 that is
            // not in the list selects index 5.
            CBOX_MaxNumberOfRecordingFiles.SelectedIndex = FromRecordingDataNumberOfFilesToComboIndex(SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("RecordingData_NumberOfFiles", 1000));

            // The stored colour index is used directly as the combo index and is written back the
            // same way in IsCanExitPage.
            CBOX_ChartsBG_Color.SelectedIndex = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("ChartBackgroundColorIndex", 0);
            string legendFontSize = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("ChartLegendFontSize", 10).ToString();
            // Picks the legend item whose text equals the stored size, e.g. 10 matches an item
            // showing "10"; if none matches, nothing is selected and IsCanExitPage then skips
            // saving the font size.
            CBOX_LegendFontSize.SelectedItem = CBOX_LegendFontSize.Items.OfType<ComboBoxItem>().FirstOrDefault(item => item.Content?.ToString() == legendFontSize);

            // The stored mode is 0, 1 or 2, matching the mapping in RADIOB_Notification_OnChecked;
            // any other value selects the regular mode.
            switch (SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("NotificationsMode", 0))
            {
                case 1:
                    RADIOB_UseQuietNoti.IsChecked = true;
                    break;
                case 2:
                    RADIOB_UseVeryQuietNoti.IsChecked = true;
                    break;
                default:
                    RADIOB_UseRegularNoti.IsChecked = true;
                    break;
            }

            // Any stored marker type other than Vertical, Horizontal or Both, including the
            // default None, checks the None button.
            MarkersTypes markerType = SettingsHandler.Instance.GetEnumSettingsDataSetDefaultOnFail("DefaultMarkers", MarkersTypes.None);
            if (markerType == MarkersTypes.Vertical)
            { RB_MT_Vert.IsChecked = true; }
            else if (markerType == MarkersTypes.Horizontal)
            { RB_MT_Hori.IsChecked = true; }
            else if (markerType == MarkersTypes.Both)
            { RB_MT_Both.IsChecked = true; }
            else
            { RB_MT_None.IsChecked = true; }

            // These values are loaded before the Click handlers below are attached, and setting
            // IsChecked from code does not raise Click, so loading writes nothing back.
            CHECKB_DisableStatuses.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("NeverUpdateAnyStatuses", false);
            CHECKB_CloseAASC.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("IsCloseCommunicatorOnAppExit", true);
            CHECKB_PanicMode.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("PanicModeChecked", false);
            CHECKB_MsgsToNotifications.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("AddNonHiddenToNotifications", true);
            CHECKB_AutoSnapshot.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("AutoSnapshotOnNav", true);
            CHECKB_CAN.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("AutoconnectChannel_CAN", true);
            CHECKB_Ethernet.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("AutoconnectChannel_Ethernet", true);
            CHECKB_RS232.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("AutoconnectChannel_RS232", true);
            CHECKB_UseRecUploadNext.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("UseRecUploadNext", false);
            CHECKB_SaveAutoRecFiles.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("SaveAllAutoDataRecFiles", false);
            CHECKB_BlinkAutoconnect.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("BlinkAutoConnectButton", true);
            CHECKB_ShowAxisOnToolChange.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("ShowAxisOnToolChange", true);
            CHECKB_MUI.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("UseMUI_Factors", false);

            // Each Click handler stores its setting right away as "True" or "False"; comparing
            // IsChecked with true turns an indeterminate state into False.
            CHECKB_DisableStatuses.Click += (s, e) =>
            {
                SettingsHandler.Instance.SetSettingsData("NeverUpdateAnyStatuses", (CHECKB_DisableStatuses.IsChecked == true).ToString());
            };

            CHECKB_CloseAASC.Click += (s, e) =>
            {
                SettingsHandler.Instance.SetSettingsData("IsCloseCommunicatorOnAppExit", (CHECKB_CloseAASC.IsChecked == true).ToString());
            };

            CHECKB_PanicMode.Click += (s, e) =>
            {
                SettingsHandler.Instance.SetSettingsData("PanicModeChecked", (CHECKB_PanicMode.IsChecked == true).ToString());
            };

            CHECKB_MsgsToNotifications.Click += (s, e) =>
            {
                SettingsHandler.Instance.SetSettingsData("AddNonHiddenToNotifications", (CHECKB_MsgsToNotifications.IsChecked == true).ToString());
            };

            CHECKB_AutoSnapshot.Click += (s, e) =>
            {
                SettingsHandler.Instance.SetSettingsData("AutoSnapshotOnNav", (CHECKB_AutoSnapshot.IsChecked == true).ToString());
            };

            CHECKB_CAN.Click += (s, e) =>
            {
                SettingsHandler.Instance.SetSettingsData("AutoconnectChannel_CAN", (CHECKB_CAN.IsChecked == true).ToString());
            };

            CHECKB_Ethernet.Click += (s, e) =>
            {
                SettingsHandler.Instance.SetSettingsData("AutoconnectChannel_Ethernet", (CHECKB_Ethernet.IsChecked == true).ToString());
            };

            CHECKB_RS232.Click += (s, e) =>
            {
                SettingsHandler.Instance.SetSettingsData("AutoconnectChannel_RS232", (CHECKB_RS232.IsChecked == true).ToString());
            };

            CHECKB_UseRecUploadNext.Click += (s, e) =>
            {
                SettingsHandler.Instance.SetSettingsData("UseRecUploadNext", (CHECKB_UseRecUploadNext.IsChecked == true).ToString());
            };

            CHECKB_SaveAutoRecFiles.Click += (s, e) =>
            {
                SettingsHandler.Instance.SetSettingsData("SaveAllAutoDataRecFiles", (CHECKB_SaveAutoRecFiles.IsChecked == true).ToString());
            };

            // This option goes to DevOptionsHandler rather than SettingsHandler; its checkbox is
            // filled by ReadDevOptions.
            CHECKB_DetailedAM.Click += (s, e) =>
            {
                DevOptionsHandler.Instance.DetailedAM = (CHECKB_DetailedAM.IsChecked == true);
            };

            // Besides storing the setting, this notifies the OnAdminDataChanged subscriber.
            CHECKB_MUI.Click += (s, e) =>
            {
                SettingsHandler.Instance.SetSettingsData("UseMUI_Factors", (CHECKB_MUI.IsChecked == true).ToString());
                OnAdminDataChanged?.Invoke();
            };

            // Marker radio handlers are attached after the initial IsChecked above, so loading
            // does not store the marker type again; each store uses the enum name, which
            // GetEnumSettingsDataSetDefaultOnFail reads back.
            RB_MT_None.Checked += (s, e) =>
            {
                SettingsHandler.Instance.SetSettingsData("DefaultMarkers", MarkersTypes.None.ToString());
            };

            RB_MT_Vert.Checked += (s, e) =>
            {
                SettingsHandler.Instance.SetSettingsData("DefaultMarkers", MarkersTypes.Vertical.ToString());
            };

            RB_MT_Hori.Checked += (s, e) =>
            {
                SettingsHandler.Instance.SetSettingsData("DefaultMarkers", MarkersTypes.Horizontal.ToString());
            };

            RB_MT_Both.Checked += (s, e) =>
            {
                SettingsHandler.Instance.SetSettingsData("DefaultMarkers", MarkersTypes.Both.ToString());
            };

            // ParamName is the settings key; the shared DataChangedEvent handler uses it to know
            // where to write, and the handler is attached after Value is loaded so the initial
            // value is not written back through it.
            SITB_DefaultCAN.ToolTip = "Controller default is 64";
            ((SmartTextBox)SITB_DefaultCAN).ParamName = "AutoConnect_DefaultCANAddress";
            ((SmartIntTextBox)SITB_DefaultCAN).Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(((SmartTextBox)SITB_DefaultCAN).ParamName, 64);
            ((SmartIntTextBox)SITB_DefaultCAN).DataChangedEvent += DataChangedEvent;

            // The four IP boxes each hold one part of the address and are stored under separate
            // keys, with defaults that match these tooltips.
            SITB_IP_1.ToolTip = "Controller default is 172";
            SITB_IP_2.ToolTip = "Controller default is 1";
            SITB_IP_3.ToolTip = "Controller default is 1";
            SITB_IP_4.ToolTip = "Controller default is 101";

            // The IP parts, the port and MinMsgDelayMsec below follow the same key, load and
            // subscribe order as the CAN address box.
            SITB_ET_Port.ToolTip = "Controller default is 50000";
            ((SmartTextBox)SITB_IP_1).ParamName = "AutoConnect_DefaultIP_1";
            ((SmartTextBox)SITB_IP_2).ParamName = "AutoConnect_DefaultIP_2";
            ((SmartTextBox)SITB_IP_3).ParamName = "AutoConnect_DefaultIP_3";
            ((SmartTextBox)SITB_IP_4).ParamName = "AutoConnect_DefaultIP_4";
            ((SmartTextBox)SITB_ET_Port).ParamName = "AutoConnect_DefaultPort";
            ((SmartIntTextBox)SITB_IP_1).Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(((SmartTextBox)SITB_IP_1).ParamName, 172);
            ((SmartIntTextBox)SITB_IP_2).Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(((SmartTextBox)SITB_IP_2).ParamName, 1);
            ((SmartIntTextBox)SITB_IP_3).Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(((SmartTextBox)SITB_IP_3).ParamName, 1);
            ((SmartIntTextBox)SITB_IP_4).Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(((SmartTextBox)SITB_IP_4).ParamName, 101);
            ((SmartIntTextBox)SITB_ET_Port).Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(((SmartTextBox)SITB_ET_Port).ParamName, 50000);
            ((SmartIntTextBox)SITB_IP_1).DataChangedEvent += DataChangedEvent;
            ((SmartIntTextBox)SITB_IP_2).DataChangedEvent += DataChangedEvent;
            ((SmartIntTextBox)SITB_IP_3).DataChangedEvent += DataChangedEvent;
            ((SmartIntTextBox)SITB_IP_4).DataChangedEvent += DataChangedEvent;
            ((SmartIntTextBox)SITB_ET_Port).DataChangedEvent += DataChangedEvent;

            ((SmartTextBox)SITB_MinMsgDelayMsec).ParamName = "MinMsgDelayMsec";
            ((SmartIntTextBox)SITB_MinMsgDelayMsec).Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(((SmartTextBox)SITB_MinMsgDelayMsec).ParamName, 100);
            ((SmartIntTextBox)SITB_MinMsgDelayMsec).DataChangedEvent += DataChangedEvent;

            ((SmartTextBox)SDTB_AutoRecWaitSec).ParamName = "WaitTimeBetweenAutoRecordings";
            ((SmartDoubleTextBox)SDTB_AutoRecWaitSec).Value = SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("WaitTimeBetweenAutoRecordings", 0.5);
            ((SmartDoubleTextBox)SDTB_AutoRecWaitSec).DataChangedEvent += (sdtb) =>
            {
                // Only a valid entry is stored, and it is written with the invariant culture so
                // the decimal separator does not depend on the user's locale when the double is
                // read back.
                if (((SmartTextBox)SDTB_AutoRecWaitSec).IsValid)
                {
                    SettingsHandler.Instance.SetSettingsData(((SmartTextBox)SDTB_AutoRecWaitSec).ParamName, ((SmartDoubleTextBox)SDTB_AutoRecWaitSec).Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            };

            // Languages

            foreach (string language in LocalizedToolDataProvider.Languages)
                CBOX_Language.Items.Add(language);

            // The selection handler is attached after the current language is set, so loading does
            // not trigger the restart prompt.
            CBOX_Language.SelectedItem = LocalizedToolDataProvider.GetAppLanguageFromReg();
            CBOX_Language.SelectionChanged += CBOX_Language_SelectionChanged;

            // Text and tooltip are set in code here, replacing whatever the XAML gave this
            // checkbox.
            CHECKB_SaveAutoRecFiles.Content = "Keep Auto-rec. files (up to 1000)";
            CHECKB_SaveAutoRecFiles.ToolTip = "If checked:\tSaves and keeps up to 1000, in a circular buffer" +
                                            "\nIf unchecked:\talways overwrites the last saved auto-rec file";

            // From here on, selection and notification changes are treated as user edits and
            // stored.
            _IsInitializing = false;
        }

        /// <summary>
        /// Flips the disable-statuses checkbox from code and returns the new state; because setting
        /// IsChecked does not raise Click, this method writes the setting itself.
        /// </summary>
        public bool ToggleDisableStatuses()
        {
            // An unchecked or indeterminate box becomes disabled (true); only a checked box
            // becomes false.
            bool isDisabled = CHECKB_DisableStatuses.IsChecked != true;
            CHECKB_DisableStatuses.IsChecked = isDisabled;
            SettingsHandler.Instance.SetSettingsData("NeverUpdateAnyStatuses", isDisabled.ToString());
            return isDisabled;
        }

        private void CBOX_Language_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The new language is stored first, so it is already saved even if the user chooses
            // "Later".
            LocalizedToolDataProvider.SetAppLanguageToReg(CBOX_Language.SelectedItem as string);

            // Show returns true for the "Yes" button; any other answer leaves the running app as
            // it is.
            if (!ModalDialogHandler.Instance.Show(MenuIcons.S_ManagePref, "Language changed.\nIt's required to restart PCSuite\nRestart automatically?",
                EDialogTheme.WarningClose, "Yes", "Later"))
                return;

            try
            {
                // A hidden cmd instance sends two local pings and then starts this executable
                // again, so the relaunch waits until after the Shutdown below has begun.
                Process.Start(new ProcessStartInfo
                {
                    Arguments = "/C ping 127.0.0.1 -n 2 && \"" + Process.GetCurrentProcess().MainModule.FileName + "\"",
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = true,
                    FileName = "cmd.exe"
                });

                // Shutdown runs only after the helper process has started; if Process.Start
                // throws, the app keeps running and the error is shown instead.
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(MenuIcons.S_ManagePref, "Failed app restart: " + ex.Message, EDialogTheme.Error, "", "");
            }
        }

        /// <summary>
        /// Shared handler for every SmartIntTextBox on the page: it writes the value under the
        /// box's ParamName, so each box must have its ParamName set before it is subscribed.
        /// </summary>
        private void DataChangedEvent(SmartIntTextBox sitb)
        {
            // Invalid entries are not stored, so the last valid value stays in the settings.
            if (((SmartTextBox)sitb).IsValid)
            {
                SettingsHandler.Instance.SetSettingsData(((SmartTextBox)sitb).ParamName, sitb.Value.ToString());
            }
        }

        /// <summary>
        /// Runs on connection; for a User1 connection it forces UseRecUploadNext on and locks its
        /// checkbox, and for any other connection it leaves the page unchanged.
        /// </summary>
        public void Connect(string axis)
        {
            if (!SyvaZo.CommAPIWrapper.Instance.CurrentConnectionData.IsUser1)
                return;

            CHECKB_UseRecUploadNext.IsChecked = true;
            CHECKB_UseRecUploadNext.IsEnabled = false;
            // Stored directly because setting IsChecked from code does not raise the checkbox's
            // Click handler.
            SettingsHandler.Instance.SetSettingsData("UseRecUploadNext", bool.TrueString);
        }

        public void Disconnect()
        {
        }

        /// <summary>
        /// Called when leaving the page: it stores the values that are not saved on change,
        /// persists the settings and never blocks leaving.
        /// </summary>
        public bool IsCanExitPage()
        {
            // These two checkboxes and the two chart combos below have no change handlers, so
            // their values are stored only here.
            SettingsHandler.Instance.SetSettingsData("BlinkAutoConnectButton", CHECKB_BlinkAutoconnect.IsChecked.ToString());
            SettingsHandler.Instance.SetSettingsData("ShowAxisOnToolChange", CHECKB_ShowAxisOnToolChange.IsChecked.ToString());
            SettingsHandler.Instance.SetSettingsData("ChartBackgroundColorIndex", CBOX_ChartsBG_Color.SelectedIndex.ToString());
            // A null selection, possible when no legend item matched the stored size, skips this
            // key and keeps the stored value.
            var legendFontSizeItem = CBOX_LegendFontSize.SelectedItem as ComboBoxItem;
            if (legendFontSizeItem != null)
                SettingsHandler.Instance.SetSettingsData("ChartLegendFontSize", legendFontSizeItem.Content.ToString());
            // Save runs after the page-level values above are set, so they are included in what is
            // persisted.
            SettingsHandler.Instance.Save();

            // Uses the same visibility test as DetermineDevOptions, so developer options are
            // written back only when they were read in.
            if (CHECKB_DevOpt.Visibility == Visibility.Visible)
                WriteDevOptions();

            return true;
        }

        /// <summary>
        /// Always reports no pending changes, because edits are stored as they happen or in
        /// IsCanExitPage.
        /// </summary>
        public bool IsDataChanged()
        {
            return false;
        }

        /// <summary>
        /// These IMainTool answers are constant: the page allows a connection and shows the
        /// communication combo, general buttons and axis combo.
        /// </summary>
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
            // Nothing to do
        }

        public void ViewChanged(string newView)
        {
            // Nothing to do
        }

        /// <summary>
        /// Returns the display string for a stored rate; a rate with no entry in the table, e.g.
        /// one edited by hand, uses the string for key 0.
        /// </summary>
        private string FromUpdateRateToComboItem(double updateRate)
        {
            if (!StatusUpdateRate.UpdateRateToStr.ContainsKey(updateRate))
            {
                return StatusUpdateRate.UpdateRateToStr[0];
            }
            return StatusUpdateRate.UpdateRateToStr[updateRate];
        }

        /// <summary>
        /// Inverse of FromComboIndexTorecordingDataNumberOfFiles for the five listed counts, e.g.
        /// 500 gives index 2; every other count gives index 5.
        /// </summary>
        private int FromRecordingDataNumberOfFilesToComboIndex(int recordingDataNumberOfFiles)
        {
            switch (recordingDataNumberOfFiles)
            {
                case 100:
                    return 0;
                case 200:
                    return 1;
                case 500:
                    return 2;
                case 1000:
                    return 3;
                case 10000:
                    return 4;
                default:
                    return 5;
            }
        }

        /// <summary>
        /// Finds the rate whose display string equals the combo item, taking the first match if
        /// several share a string, and returns 0 when none matches or the item is null.
        /// </summary>
        private double FromComboItemToUpdateRate(string comboItem)
        {
            var item = StatusUpdateRate.UpdateRateToStr.Where(d => d.Value == comboItem).ToList();
            if (item.Any())
            {
                return item[0].Key;
            }
            return 0;
        }

        /// <summary>
        /// Maps the selected index to a file count, e.g. index 3 gives 1000; index 5 or any other
        /// index gives 100000000.
        /// </summary>
        private int FromComboIndexTorecordingDataNumberOfFiles()
        {
            switch (CBOX_MaxNumberOfRecordingFiles.SelectedIndex)
            {
                case 0:
                    return 100;
                case 1:
                    return 200;
                case 2:
                    return 500;
                case 3:
                    return 1000;
                case 4:
                    return 10000;
                case 5:
                default:
                    return 100000000;
            }
        }

        /// <summary>
        /// BrowseForFolder is given the settings key; the text box changes only when a non-empty
        /// folder comes back.
        /// </summary>
        private void BTN_BrowseGraphFile_Click(object sender, RoutedEventArgs e)
        {
            string dir = BrowseDlgHelper.BrowseForFolder("RecordingData_FileDirectory");

            if (!string.IsNullOrEmpty(dir))
                TBOX_RecordedDataDefaultDirectory.Text = dir;
        }

        /// <summary>
        /// Each update-rate handler stores the rate for the new selection in invariant culture and
        /// refreshes the shared note; no selection stores 0.
        /// </summary>
        private void CBOX_InfoLedUpdateRate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the selections that the constructor assigns while loading.
            if (_IsInitializing)
            {
                return;
            }
            var newUpdateRate = CBOX_InfoLedUpdateRate.SelectedIndex < 0 ? 0 : FromComboItemToUpdateRate(CBOX_InfoLedUpdateRate.SelectedItem as string);
            SettingsHandler.Instance.SetSettingsData("Info_UpdateInfoLedsRate", newUpdateRate.ToString(System.Globalization.CultureInfo.InvariantCulture));
            SetRefreshRateNoteVisibility();
        }

        /// <summary>
        /// Same pattern as the info LED handler, for the status tools rate key.
        /// </summary>
        private void CBOX_StatusToolsUpdateRate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IsInitializing)
            {
                return;
            }
            var newUpdateRate = CBOX_StatusToolsUpdateRate.SelectedIndex < 0 ? 0 : FromComboItemToUpdateRate(CBOX_StatusToolsUpdateRate.SelectedItem as string);
            SettingsHandler.Instance.SetSettingsData("UpdateRate_StatusTools", newUpdateRate.ToString(System.Globalization.CultureInfo.InvariantCulture));
            SetRefreshRateNoteVisibility();
        }

        /// <summary>
        /// Same pattern, for the embedded statuses rate key.
        /// </summary>
        private void CBOX_StatusesEmbeddedInTools_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IsInitializing)
            {
                return;
            }
            var newUpdateRate = CBOX_StatusesEmbeddedInTools.SelectedIndex < 0 ? 0 : FromComboItemToUpdateRate(CBOX_StatusesEmbeddedInTools.SelectedItem as string);
            SettingsHandler.Instance.SetSettingsData("UpdateRate_EmbeddedStatuses", newUpdateRate.ToString(System.Globalization.CultureInfo.InvariantCulture));
            SetRefreshRateNoteVisibility();
        }

        /// <summary>
        /// Same pattern, for the user panels rate key.
        /// </summary>
        private void CBOX_UserWindowsStatuses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IsInitializing)
            {
                return;
            }
            var newUpdateRate = CBOX_UserWindowsStatuses.SelectedIndex < 0 ? 0 : FromComboItemToUpdateRate(CBOX_UserWindowsStatuses.SelectedItem as string);
            SettingsHandler.Instance.SetSettingsData("UpdateRate_UserPanels", newUpdateRate.ToString(System.Globalization.CultureInfo.InvariantCulture));
            SetRefreshRateNoteVisibility();
        }

        /// <summary>
        /// Same pattern, for the Centrali rate key, and it also toggles a note of its own.
        /// </summary>
        private void CBOX_CentraliStatuses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IsInitializing)
            {
                return;
            }
            var newUpdateRate = CBOX_CentraliStatuses.SelectedIndex < 0 ? 0 : FromComboItemToUpdateRate(CBOX_CentraliStatuses.SelectedItem as string);
            SettingsHandler.Instance.SetSettingsData("UpdateRate_Centrali", newUpdateRate.ToString(System.Globalization.CultureInfo.InvariantCulture));
            SetRefreshRateNoteVisibility();

            // This note is shown only while index 0 is selected; it is set only here, not by the
            // constructor.
            TBLOCK_CiStat.Visibility = CBOX_CentraliStatuses.SelectedIndex == 0 ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// The shared note is visible when any of the five rate combos has index 1 selected, and
        /// hidden otherwise.
        /// </summary>
        private void SetRefreshRateNoteVisibility()
        {
            TBLOCK_RefreshRate.Visibility =
                 CBOX_InfoLedUpdateRate.SelectedIndex == 1 ||
                 CBOX_StatusToolsUpdateRate.SelectedIndex == 1 ||
                 CBOX_StatusesEmbeddedInTools.SelectedIndex == 1 ||
                 CBOX_UserWindowsStatuses.SelectedIndex == 1 ||
                 CBOX_CentraliStatuses.SelectedIndex == 1
                 ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// With no selection the largest count, 100000000, is stored.
        /// </summary>
        private void CBOX_MaxNumberOfRecordingFiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IsInitializing)
            {
                return;
            }
            var newNumberOfFiles = CBOX_MaxNumberOfRecordingFiles.SelectedIndex < 0 ? 100000000 : FromComboIndexTorecordingDataNumberOfFiles();
            SettingsHandler.Instance.SetSettingsData("RecordingData_NumberOfFiles", newNumberOfFiles.ToString());
            // The same count is stored under a second key, so both keys stay equal after any
            // change made here.
            SettingsHandler.Instance.SetSettingsData("Identification_NumberOfFiles", newNumberOfFiles.ToString());
        }

        /// <summary>
        /// Decides whether the developer options show and, if so, loads them; it runs in the
        /// constructor before the settings are loaded.
        /// </summary>
        private void DetermineDevOptions()
        {
            // For User1 builds the User1 canvas is shown and the method returns, so the developer
            // checkbox keeps its XAML visibility and nothing is read.
            CANVAS_User1.Visibility = AssemblyVersionContainer.IsUser1 ? Visibility.Visible : Visibility.Collapsed;
            if (AssemblyVersionContainer.IsUser1) return;

            try
            {
                // Reads the AllowDesignDevMode node from the application data file; only the exact
                // text "True" makes the checkbox visible.
                var nodeList = new XmlHandler(@"PCSuiteData\ApplicationIniData.xml").GetXmlNodeByName(@"PCSuite/Application/AllowDesignDevMode");
                // If the node is missing or appears more than once, visibility is left as it was;
                // if reading throws, the catch hides the checkbox.
                if (nodeList.Count == 1)
                    CHECKB_DevOpt.Visibility = nodeList[0].InnerText == bool.TrueString ? Visibility.Visible : Visibility.Collapsed;
            }
            catch { CHECKB_DevOpt.Visibility = Visibility.Hidden; }

            // Developer values are loaded only when the checkbox is visible, which matches the
            // write test in IsCanExitPage.
            if (CHECKB_DevOpt.Visibility == Visibility.Visible)
                ReadDevOptions();
        }

        /// <summary>
        /// Copies each developer value from DevOptionsHandler into its smart text box as text,
        /// using "G" for the doubles, so the boxes parse and validate it.
        /// </summary>
        private void ReadDevOptions()
        {
            SDTB_MaximalWC.Text = DevOptionsHandler.Instance.Design_MaximalBW.ToString("G");
            SITB_IncrementWC.Text = DevOptionsHandler.Instance.Design_IncrementWC.ToString();
            SDTB_MaximalCost.Text = DevOptionsHandler.Instance.Design_MaxCost.ToString("G");
            SITB_AutoLpf2Factor.Text = DevOptionsHandler.Instance.ALS_AutoLpf2Factor.ToString();
            SITB_Iteration.Text = DevOptionsHandler.Instance.ALS_Iterations.ToString();
            SITB_VC.Text = DevOptionsHandler.Instance.ALS_VC.ToString();
            SITB_Cycles.Text = DevOptionsHandler.Instance.ALS_Cycles.ToString();
            SDTB_InitVariance.Text = DevOptionsHandler.Instance.ALS_InitVariance.ToString("G");
            SITB_TotalIter.Text = DevOptionsHandler.Instance.ALS_TotalIterations.ToString();

            CHECKB_DetailedAM.IsChecked = DevOptionsHandler.Instance.DetailedAM;
        }

        /// <summary>
        /// Writes back each field on its own; a field whose entry is invalid leaves its
        /// DevOptionsHandler value unchanged.
        /// </summary>
        private void WriteDevOptions()
        {
            if (SDTB_MaximalWC.IsValid) DevOptionsHandler.Instance.Design_MaximalBW = SDTB_MaximalWC.Value;
            if (SITB_IncrementWC.IsValid) DevOptionsHandler.Instance.Design_IncrementWC = SITB_IncrementWC.Value;
            if (SDTB_MaximalCost.IsValid) DevOptionsHandler.Instance.Design_MaxCost = SDTB_MaximalCost.Value;
            if (SITB_AutoLpf2Factor.IsValid) DevOptionsHandler.Instance.ALS_AutoLpf2Factor = SITB_AutoLpf2Factor.Value;
            if (SITB_Iteration.IsValid) DevOptionsHandler.Instance.ALS_Iterations = SITB_Iteration.Value;
            if (SITB_VC.IsValid) DevOptionsHandler.Instance.ALS_VC = SITB_VC.Value;
            if (SITB_Cycles.IsValid) DevOptionsHandler.Instance.ALS_Cycles = SITB_Cycles.Value;
            if (SDTB_InitVariance.IsValid) DevOptionsHandler.Instance.ALS_InitVariance = SDTB_InitVariance.Value;
            if (SITB_TotalIter.IsValid) DevOptionsHandler.Instance.ALS_TotalIterations = SITB_TotalIter.Value;
        }

        /// <summary>
        /// Stores the notification mode as 0 for regular, 1 for quiet and 2 otherwise, the same
        /// numbers the constructor switch reads.
        /// </summary>
        private void RADIOB_Notification_OnChecked(object sender, RoutedEventArgs e)
        {
            if (_IsInitializing)
            {
                return;
            }

            int val = RADIOB_UseRegularNoti.IsChecked == true ? 0 :
                      RADIOB_UseQuietNoti.IsChecked == true ? 1 : 2;
            SettingsHandler.Instance.SetSettingsData("NotificationsMode", val.ToString());
        }

        /// <summary>
        /// Sets all seven listed show-message flags back to True, so the related messages are shown
        /// again.
        /// </summary>
        private void BTN_ClearDontShowHistory(object sender, RoutedEventArgs e)
        {
            SettingsHandler.Instance.SetSettingsData("MainWindow_ShowStartupWarningMessage", bool.TrueString);
            SettingsHandler.Instance.SetSettingsData("MainWindow_ShowNoGoldenErrorMessage", bool.TrueString);
            SettingsHandler.Instance.SetSettingsData("MainWindow_ShowDynBrkErrorMessage", bool.TrueString);
            SettingsHandler.Instance.SetSettingsData("MainWindow_ShowAgainLowDiskSpace", bool.TrueString);
            SettingsHandler.Instance.SetSettingsData("TuneCurrentShowExtAmpMessage", bool.TrueString);
            SettingsHandler.Instance.SetSettingsData("IDE_UPL_ShowStopDebugConfirmationMessage", bool.TrueString);
            SettingsHandler.Instance.SetSettingsData("TuneAnomalyDetectShowLearnEndedMessage", bool.TrueString);
        }
    }
}
