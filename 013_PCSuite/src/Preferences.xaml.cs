/*
 * Loads every preference from SettingsHandler into the page's controls in the constructor, then
 * writes each value back as the user changes it. Most controls save at once through click,
 * checked, selection or data-changed handlers. The chart colour, legend size, blink and
 * axis-display choices are only written when the page is left, where SettingsHandler.Save is also
 * called. The _IsInitializing flag is shared by the selection and radio handlers so the values
 * loaded during construction are not written back. Developer tuning values come from
 * DevOptionsHandler, and are read and written only when an XML flag makes them visible.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SyvaZo.Services;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using StatusesLib;
using ZedGraph;

namespace PCSuite
{
    public partial class Preferences : StyledUserControl, IMainTool
    {
        /// <summary>
        /// True only while the constructor runs; setting SelectedItem or IsChecked there raises the
        /// XAML-wired handlers, which check this flag and return instead of saving the values just
        /// loaded.
        /// </summary>
        private readonly bool _IsInitializing;

        /// <summary>
        /// Set by the owner of the page; invoked only after the MUI checkbox is clicked and its new
        /// value saved.
        /// </summary>
        public Action OnAdminDataChanged { get; set; }

        /// <summary>
        /// Items source for the five update-rate combo boxes, bound in XAML through DataContext, so
        /// each combo's items are these strings.
        /// </summary>
        public List<string> UpdateRates => StatusUpdateRate.UpdateRateStrings;

        /// <summary>
        /// Order matters: DataContext must be set before the update-rate combos receive a
        /// SelectedItem, because their items come from the UpdateRates binding. Handlers attached
        /// in code are added after the initial values are set, so loading them does not write
        /// settings.
        /// </summary>
        public Preferences()
        {
            _IsInitializing = true;

            InitializeComponent();

            // Without this the UpdateRates binding has no source, the combos stay empty and the
            // selected strings below match nothing.
            DataContext = this;

            // Runs early so the developer fields are filled before the rest of the page loads.
            DetermineDevOptions();

            // The stored rate is turned into its display string; a rate missing from the table
            // selects the 0.0 entry instead.
            CBOX_InfoLedUpdateRate.SelectedItem = FromUpdateRateToComboItem(SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail(SettingsParametersAppUi.Info_UpdateInfoLedsRate, 1.0));
            CBOX_StatusToolsUpdateRate.SelectedItem = FromUpdateRateToComboItem(SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail(SettingsParametersAppUi.UpdateRate_StatusTools, 0.5));
            CBOX_StatusesEmbeddedInTools.SelectedItem = FromUpdateRateToComboItem(SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail(SettingsParametersAppUi.UpdateRate_EmbeddedStatuses, 0.5));
            CBOX_UserWindowsStatuses.SelectedItem = FromUpdateRateToComboItem(SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail(SettingsParametersAppUi.UpdateRate_UserPanels, 0.5));
            CBOX_CentraliStatuses.SelectedItem = FromUpdateRateToComboItem(SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail(SettingsParametersAppUi.UpdateRate_Centrali, 1.0));
            // Called once here because the selection handlers that normally refresh the note
            // return early during initialization.
            SetRefreshRateNoteVisibility();

            TBOX_RecordedDataDefaultDirectory.Text = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(SettingsParametersAppUi.RecordingData_FileDirectory, "");

            TBOX_IdentDataDefaultDirectory.Text = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(SettingsParametersAppUi.IdentificationData_FileDirectory, "");

            // Maps the stored count to a fixed combo position, e.g. 1000 gives index 3; any value
            // not in the list, such as 300, selects the last entry, Unlimited.
            CBOX_MaxNumberOfRecordingFiles.SelectedIndex = FromRecordingDataNumberOfFilesToComboIndex(SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(SettingsParametersAppUi.RecordingData_NumberOfFiles, 1000));

            // The stored number is used directly as the combo position: 0 is the first colour
            // item.
            CBOX_ChartsBG_Color.SelectedIndex = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(SettingsParametersAppUi.ChartBackgroundColorIndex, 0);
            int legendFontSize = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(SettingsParametersAppUi.ChartLegendFontSize, 10);
            // Picks the item whose text equals the stored size; if none matches, e.g. a stored 13,
            // the XAML preselected item (10) is kept.
            CBOX_LegendFontSize.SelectedItem = CBOX_LegendFontSize.Items.OfType<ComboBoxItem>().FirstOrDefault(item => item.Content?.ToString() == legendFontSize.ToString()) ?? CBOX_LegendFontSize.SelectedItem;

            int notificationsModeRaw = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(SettingsParametersAppUi.NotificationsMode, 0);
            // Stored modes are 0 regular, 1 quiet, 2 very quiet; any other number shows the
            // regular choice but is not rewritten until the user picks one.
            switch (notificationsModeRaw)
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

            // Any marker value other than the three listed falls through to None.
            MarkersTypes markerType = SettingsHandler.Instance.GetEnumSettingsDataSetDefaultOnFail(SettingsParametersAppUi.DefaultMarkers, MarkersTypes.None);
            if (markerType == MarkersTypes.Vertical)
            {
                RB_MT_Vert.IsChecked = true;
            }
            else if (markerType == MarkersTypes.Horizontal)
            {
                RB_MT_Hori.IsChecked = true;
            }
            else if (markerType == MarkersTypes.VerticalAndHorizontal)
            {
                RB_MT_Both.IsChecked = true;
            }
            else
            {
                RB_MT_None.IsChecked = true;
            }

            // Checkboxes are set before their Click handlers are attached; Click is raised by user
            // input, so these assignments do not write settings anyway.
            CHECKB_DisableStatuses.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(SettingsParametersAppUi.NeverUpdateAnyStatuses, false);
            CHECKB_CloseAASC.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(SettingsParametersAppUi.IsCloseCommunicatorOnAppExit, true);
            CHECKB_PanicMode.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(SettingsParametersAppUi.PanicModeChecked, false);
            CHECKB_MsgsToNotifications.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(SettingsParametersAppUi.AddNonHiddenToNotifications, true);

            CHECKB_AutoSnapshot.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(SettingsParametersAppUi.AutoSnapshotOnNav, true);
            CHECKB_CAN.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(SettingsParametersAppUi.AutoconnectChannel_CAN, true);
            CHECKB_Ethernet.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(SettingsParametersAppUi.AutoconnectChannel_Ethernet, true);
            CHECKB_RS232.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(SettingsParametersAppUi.AutoconnectChannel_RS232, true);
            CHECKB_UseRecUploadNext.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(SettingsParametersAppUi.UseRecUploadNext, false);
            CHECKB_SaveAutoRecFiles.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(SettingsParametersAppUi.SaveAllAutoDataRecFiles, false);
            CHECKB_BlinkAutoconnect.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(SettingsParametersAppUi.BlinkAutoConnectButton, true);
            CHECKB_ShowAxisOnToolChange.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(SettingsParametersAppUi.ShowAxisOnToolChange, true);
            CHECKB_MUI.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(SettingsParametersAppUi.UseMUI_Factors, false);
            CHECKB_TerminalShowDetails.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(SettingsParametersAppUi.Terminal_ShowIntermediate, false);
            CHECKB_DesignAllowAllIdent.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(SettingsParametersAppUi.Design_AllowAllIdent, false);

            // Each handler stores the new state as the text of a bool; a null IsChecked is saved
            // as False.
            CHECKB_DisableStatuses.Click += (s, e) => SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.NeverUpdateAnyStatuses, (CHECKB_DisableStatuses.IsChecked == true).ToString());
            CHECKB_CloseAASC.Click += (s, e) => SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.IsCloseCommunicatorOnAppExit, (CHECKB_CloseAASC.IsChecked == true).ToString());
            CHECKB_PanicMode.Click += (s, e) => SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.PanicModeChecked, (CHECKB_PanicMode.IsChecked == true).ToString());
            CHECKB_MsgsToNotifications.Click += (s, e) => SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.AddNonHiddenToNotifications, (CHECKB_MsgsToNotifications.IsChecked == true).ToString());

            CHECKB_AutoSnapshot.Click += (s, e) => SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.AutoSnapshotOnNav, (CHECKB_AutoSnapshot.IsChecked == true).ToString());
            CHECKB_CAN.Click += (s, e) => SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.AutoconnectChannel_CAN, (CHECKB_CAN.IsChecked == true).ToString());
            CHECKB_Ethernet.Click += (s, e) => SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.AutoconnectChannel_Ethernet, (CHECKB_Ethernet.IsChecked == true).ToString());
            CHECKB_RS232.Click += (s, e) => SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.AutoconnectChannel_RS232, (CHECKB_RS232.IsChecked == true).ToString());
            CHECKB_UseRecUploadNext.Click += (s, e) => SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.UseRecUploadNext, (CHECKB_UseRecUploadNext.IsChecked == true).ToString());
            CHECKB_SaveAutoRecFiles.Click += (s, e) => SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.SaveAllAutoDataRecFiles, (CHECKB_SaveAutoRecFiles.IsChecked == true).ToString());
            // Besides saving, the MUI change notifies the owner through OnAdminDataChanged.
            CHECKB_MUI.Click += (s, e) =>
            {
                SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.UseMUI_Factors, (CHECKB_MUI.IsChecked == true).ToString());
                OnAdminDataChanged?.Invoke();
            };
            CHECKB_TerminalShowDetails.Click += (s, e) => SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.Terminal_ShowIntermediate, (CHECKB_TerminalShowDetails.IsChecked == true).ToString());
            CHECKB_DesignAllowAllIdent.Click += (s, e) => SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.Design_AllowAllIdent, (CHECKB_DesignAllowAllIdent.IsChecked == true).ToString());

            // Attached after the initial radio selection above, so loading the marker choice does
            // not rewrite it; only the newly checked button writes its value.
            RB_MT_None.Checked += (s, e) => SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.DefaultMarkers, MarkersTypes.None.ToString());
            RB_MT_Vert.Checked += (s, e) => SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.DefaultMarkers, MarkersTypes.Vertical.ToString());
            RB_MT_Hori.Checked += (s, e) => SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.DefaultMarkers, MarkersTypes.Horizontal.ToString());
            RB_MT_Both.Checked += (s, e) => SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.DefaultMarkers, MarkersTypes.VerticalAndHorizontal.ToString());

            // Tooltip values are the same numbers used below as fallbacks when no stored address
            // or port exists.
            SITB_DefaultCAN.ToolTip = $"{"Controller default is "}{64}";
            SITB_IP_1.ToolTip = $"{"Controller default is "}{172}";
            SITB_IP_2.ToolTip = $"{"Controller default is "}{1}";
            SITB_IP_3.ToolTip = $"{"Controller default is "}{1}";
            SITB_IP_4.ToolTip = $"{"Controller default is "}{101}";
            SITB_ET_Port.ToolTip = $"{"Controller default is "}{50000}";

            // ParamName must be set before the values are read and before DataChangedEvent is
            // attached, because the shared handler saves under the box's own ParamName.
            SITB_DefaultCAN.ParamName = SettingsParametersAppUi.AutoConnect_DefaultCANAddress;
            SITB_IP_1.ParamName = SettingsParametersAppUi.AutoConnect_DefaultIP_1;
            SITB_IP_2.ParamName = SettingsParametersAppUi.AutoConnect_DefaultIP_2;
            SITB_IP_3.ParamName = SettingsParametersAppUi.AutoConnect_DefaultIP_3;
            SITB_IP_4.ParamName = SettingsParametersAppUi.AutoConnect_DefaultIP_4;
            SITB_ET_Port.ParamName = SettingsParametersAppUi.AutoConnect_DefaultPort;

            SITB_DefaultCAN.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(SITB_DefaultCAN.ParamName, 64);
            SITB_IP_1.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(SITB_IP_1.ParamName, 172);
            SITB_IP_2.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(SITB_IP_2.ParamName, 1);
            SITB_IP_3.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(SITB_IP_3.ParamName, 1);
            SITB_IP_4.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(SITB_IP_4.ParamName, 101);
            SITB_ET_Port.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(SITB_ET_Port.ParamName, 50000);

            // One handler serves all six boxes; it tells them apart only through each box's
            // ParamName.
            SITB_DefaultCAN.DataChangedEvent += DataChangedEvent;
            SITB_IP_1.DataChangedEvent += DataChangedEvent;
            SITB_IP_2.DataChangedEvent += DataChangedEvent;
            SITB_IP_3.DataChangedEvent += DataChangedEvent;
            SITB_IP_4.DataChangedEvent += DataChangedEvent;
            SITB_ET_Port.DataChangedEvent += DataChangedEvent;

            SDTB_AutoRecWaitSec.ParamName = SettingsParametersAppUi.WaitTimeBetweenAutoRecordings;
            SDTB_AutoRecWaitSec.Value = SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail(SettingsParametersAppUi.WaitTimeBetweenAutoRecordings, 0.5);
            // Saves the wait time only while the text box holds a valid number; invalid input
            // keeps the last stored value.
            SDTB_AutoRecWaitSec.DataChangedEvent += (x) =>
            {
                if (SDTB_AutoRecWaitSec.IsValid)
                {
                    SettingsHandler.Instance.SetSettingsData(SDTB_AutoRecWaitSec.ParamName, SDTB_AutoRecWaitSec.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            };

            // Language items are added in code, not bound, so the combo holds the plain strings
            // from LocalizedToolDataProvider.
            foreach (var lang in LocalizedToolDataProvider.Languages)
            {
                this.CBOX_Language.Items.Add(lang);
            }
            this.CBOX_Language.SelectedItem = LocalizedToolDataProvider.GetAppLanguageFromReg();
            // Subscribed after the initial SelectedItem so showing the current language does not
            // trigger the restart prompt.
            this.CBOX_Language.SelectionChanged += this.CBOX_Language_SelectionChanged;

            // The checkbox content is empty in XAML and is filled here from localized text, with
            // the same count placed in both label and tooltip.
            CHECKB_SaveAutoRecFiles.Content = Local.Format(Local.Preferences_KeepAutoRecFiles, 1000);
            CHECKB_SaveAutoRecFiles.ToolTip = Local.Format(Local.KeepAutoRecFilesTooltip, 1000);

            _IsInitializing = false;
        }

        /// <summary>
        /// Flips the Never-update-statuses choice from outside the page and returns the new state.
        /// Setting IsChecked in code does not raise Click, so the value is saved here explicitly.
        /// </summary>
        public bool ToggleDisableStatuses()
        {
            // A null state counts as unchecked, so null becomes true.
            bool enable = CHECKB_DisableStatuses.IsChecked != true;
            CHECKB_DisableStatuses.IsChecked = enable;
            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.NeverUpdateAnyStatuses, enable.ToString());
            return enable;
        }

        /// <summary>
        /// Light note: this change is unique, because is not using a SmartCombobox
        /// </summary>
        private void CBOX_Language_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The language is stored before the dialog, so answering Later still applies it at the
            // next start.
            LocalizedToolDataProvider.SetAppLanguageToReg(CBOX_Language.SelectedItem as string);

            var dlgRes = ModalDialogHandler.Instance.Show(MenuIcons.S_ManagePref, Local.Language_RestartRequired,
                EDialogTheme.Error_ThreeButtons_3D, Local.Yes, Local.Later);

            // The result is a nullable bool; only an explicit true restarts, while false or null
            // leave the app running.
            if (dlgRes == true)
            {
                try
                {
                    // A hidden cmd runs ping with two echoes as a short delay and then starts this
                    // executable again, giving the current instance time to shut down first.
                    Process.Start(new ProcessStartInfo
                    {
                        Arguments = "/C ping 127.0.0.1 -n 2 && \"" + Process.GetCurrentProcess().MainModule.FileName + "\"",
                        WindowStyle = ProcessWindowStyle.Hidden,
                        CreateNoWindow = true,
                        FileName = "cmd.exe"
                    });
                    // Shutdown follows only if starting the helper process did not throw.
                    Application.Current.Shutdown();
                }
                catch (Exception ex)
                {
                    // On failure the exception text is shown and the app keeps running with the
                    // new language stored but not applied.
                    ModalDialogHandler.Instance.Show(MenuIcons.S_ManagePref, Local.Format(Local.Language_RestartFailed, ex.Message), EDialogTheme.Error_OneButton, "", "");
                }
            }
        }

        /// <summary>
        /// Shared save handler for the auto-connect boxes: the value is written under the box's
        /// ParamName only when the box reports valid input and is an integer box; anything else is
        /// ignored.
        /// </summary>
        private void DataChangedEvent(SmartTextBoxBase stb)
        {
            if (stb.IsValid)
            {
                if (stb is SmartIntTextBox sitb)
                {
                    SettingsHandler.Instance.SetSettingsData(sitb.ParamName, sitb.Value.ToString());
                }
            }
        }

        /// <summary>
        /// Part of the tool contract; the page has no controller connection of its own.
        /// </summary>
        public void Connect(string axis)
        {
            // Nothing to do here
        }

        public void Disconnect()
        {
            // Nothing to do here
        }

        /// <summary>
        /// Leaving the page is never blocked: it always returns true after writing the four values
        /// that have no live handler. Save is called after those writes so they are included.
        /// </summary>
        public bool IsCanExitPage()
        {
            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.BlinkAutoConnectButton, CHECKB_BlinkAutoconnect.IsChecked.ToString());
            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.ShowAxisOnToolChange, CHECKB_ShowAxisOnToolChange.IsChecked.ToString());
            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.ChartBackgroundColorIndex, CBOX_ChartsBG_Color.SelectedIndex.ToString());
            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.ChartLegendFontSize, ((ComboBoxItem)CBOX_LegendFontSize.SelectedItem).Content.ToString());

            SettingsHandler.Instance.Save();

            // The developer fields are written only when the XML flag made them visible, matching
            // the read in DetermineDevOptions.
            if (CHECKB_DevOpt.Visibility == Visibility.Visible)
            {
                WriteDevOptions();
            }

            return true;
        }

        /// <summary>
        /// Always false, so the page never reports unsaved changes on leaving.
        /// </summary>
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

        /// <summary>
        /// The page does not depend on an axis, so the axis selector is hidden.
        /// </summary>
        public bool DoShowAxisCombo()
        {
            return false;
        }

        public void AxisChanged(string axis)
        {
            // Nothing to do here
        }

        public void ViewChanged(string newView)
        {
            // Nothing to do here
        }

        #region Statuses and Notifications Logic

        /// <summary>
        /// Converts a rate to its display string; e.g. a stored 0.5 present in the table yields its
        /// string, while a rate not in the table yields the string for 0.0, so the table must hold
        /// a 0.0 entry.
        /// </summary>
        private string FromUpdateRateToComboItem(double updateRate)
        {
            if (!StatusUpdateRate.UpdateRateToStr.ContainsKey(updateRate))
            {
                return StatusUpdateRate.UpdateRateToStr[0.0];
            }

            return StatusUpdateRate.UpdateRateToStr[updateRate];
        }

        /// <summary>
        /// Inverse of FromComboIndexTorecordingDataNumberOfFiles for the five fixed counts; every
        /// other count maps to the last item.
        /// </summary>
        private int FromRecordingDataNumberOfFilesToComboIndex(int recordingDataNumberOfFiles)
        {
            switch (recordingDataNumberOfFiles)
            {
                case 100:
                    {
                        return 0;
                    }
                case 200:
                    {
                        return 1;
                    }
                case 500:
                    {
                        return 2;
                    }
                case 1000:
                    {
                        return 3;
                    }
                case 10000:
                    {
                        return 4;
                    }
                default:
                    {
                        return 5;
                    }
            }
        }

        private int FromWaitTimeBetweenAutoRecordingsToComboIndex(double waitTimeBetweenAutoRecordings)
        {
            if (waitTimeBetweenAutoRecordings == 0.0)
            {
                return 0;
            }
            if (waitTimeBetweenAutoRecordings == 0.1)
            {
                return 1;
            }
            if (waitTimeBetweenAutoRecordings == 0.25)
            {
                return 2;
            }
            if (waitTimeBetweenAutoRecordings == 0.5)
            {
                return 3;
            }
            if (waitTimeBetweenAutoRecordings == 1.0)
            {
                return 4;
            }
            if (waitTimeBetweenAutoRecordings == 2.0)
            {
                return 5;
            }
            if (waitTimeBetweenAutoRecordings == 5.0)
            {
                return 6;
            }
            if (waitTimeBetweenAutoRecordings == 10.0)
            {
                return 7;
            }
            return 0;
        }

        /// <summary>
        /// Reverse lookup by display text; the first key whose string matches is returned, and text
        /// not in the table gives 0.0.
        /// </summary>
        private double FromComboItemToUpdateRate(string comboItem)
        {
            List<KeyValuePair<double, string>> retList = StatusUpdateRate.UpdateRateToStr.Where((d) => d.Value == comboItem).ToList();
            if (retList.Count > 0)
            {
                return retList[0].Key;
            }
            return 0.0;
        }

        /// <summary>
        /// Position-based, so this table must follow the XAML item order 100, 200, 500, 1000,
        /// 10000, Unlimited; Unlimited and any other index give 100000000.
        /// </summary>
        private int FromComboIndexTorecordingDataNumberOfFiles()
        {
            switch (CBOX_MaxNumberOfRecordingFiles.SelectedIndex)
            {
                case 0:
                    {
                        return 100;
                    }
                case 1:
                    {
                        return 200;
                    }
                case 2:
                    {
                        return 500;
                    }
                case 3:
                    {
                        return 1000;
                    }
                case 4:
                    {
                        return 10000;
                    }
                default:
                    {
                        return 100000000;
                    }
            }
        }

        /// <summary>
        /// The text box is updated only when a non-empty folder comes back, so cancelling keeps the
        /// current path.
        /// </summary>
        private void BTN_BrowseGraphFile_Click(object sender, RoutedEventArgs e)
        {
            // The settings key for the recording folder is passed to the dialog helper; this
            // method itself only refreshes the displayed text.
            string path = BrowseDlgHelper.BrowseForFolder(SettingsParametersAppUi.RecordingData_FileDirectory, true);
            if (!string.IsNullOrEmpty(path))
            {
                TBOX_RecordedDataDefaultDirectory.Text = path;
            }
        }

        private void BTN_BrowseIdentFile_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as the recording folder, but with the identification-data settings key.
            string path = BrowseDlgHelper.BrowseForFolder(SettingsParametersAppUi.IdentificationData_FileDirectory, true);
            if (!string.IsNullOrEmpty(path))
            {
                TBOX_IdentDataDefaultDirectory.Text = path;
            }
        }

        /// <summary>
        /// The five update-rate handlers share one pattern: skip during initialization, turn the
        /// selected string back into a number, store it, then refresh the warning note.
        /// </summary>
        private void CBOX_InfoLedUpdateRate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IsInitializing)
            {
                return;
            }

            // No selection (index -1) is stored as 0.0 rather than looked up.
            double updateRate = CBOX_InfoLedUpdateRate.SelectedIndex < 0
                ? 0.0
                : FromComboItemToUpdateRate(CBOX_InfoLedUpdateRate.SelectedItem as string);

            // Invariant culture keeps the decimal point, e.g. 0.5 is stored as "0.5" and not "0,5"
            // under a comma-decimal culture.
            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.Info_UpdateInfoLedsRate, updateRate.ToString(System.Globalization.CultureInfo.InvariantCulture));

            SetRefreshRateNoteVisibility();
        }

        private void CBOX_StatusToolsUpdateRate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IsInitializing)
            {
                return;
            }

            double updateRate = CBOX_StatusToolsUpdateRate.SelectedIndex < 0
                ? 0.0
                : FromComboItemToUpdateRate(CBOX_StatusToolsUpdateRate.SelectedItem as string);

            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.UpdateRate_StatusTools, updateRate.ToString(System.Globalization.CultureInfo.InvariantCulture));

            SetRefreshRateNoteVisibility();
        }

        private void CBOX_StatusesEmbeddedInTools_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IsInitializing)
            {
                return;
            }

            double updateRate = CBOX_StatusesEmbeddedInTools.SelectedIndex < 0
                ? 0.0
                : FromComboItemToUpdateRate(CBOX_StatusesEmbeddedInTools.SelectedItem as string);

            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.UpdateRate_EmbeddedStatuses, updateRate.ToString(System.Globalization.CultureInfo.InvariantCulture));

            SetRefreshRateNoteVisibility();
        }

        private void CBOX_UserWindowsStatuses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IsInitializing)
            {
                return;
            }

            double updateRate = CBOX_UserWindowsStatuses.SelectedIndex < 0
                ? 0.0
                : FromComboItemToUpdateRate(CBOX_UserWindowsStatuses.SelectedItem as string);

            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.UpdateRate_UserPanels, updateRate.ToString(System.Globalization.CultureInfo.InvariantCulture));

            SetRefreshRateNoteVisibility();
        }

        private void CBOX_CentraliStatuses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IsInitializing)
            {
                return;
            }

            double updateRate = CBOX_CentraliStatuses.SelectedIndex < 0
                ? 0.0
                : FromComboItemToUpdateRate(CBOX_CentraliStatuses.SelectedItem as string);

            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.UpdateRate_Centrali, updateRate.ToString(System.Globalization.CultureInfo.InvariantCulture));

            SetRefreshRateNoteVisibility();
            // The central-unit note is shown only when the first rate entry is chosen; unlike the
            // shared note, it is not set during construction.
            TBLOCK_CiStat.Visibility = CBOX_CentraliStatuses.SelectedIndex == 0 ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Shows the shared refresh-rate note when any of the five combos has its second entry
        /// (index 1) selected, and hides it otherwise.
        /// </summary>
        private void SetRefreshRateNoteVisibility()
        {
            TBLOCK_RefreshRate.Visibility =
                CBOX_InfoLedUpdateRate.SelectedIndex == 1
                || CBOX_StatusToolsUpdateRate.SelectedIndex == 1
                || CBOX_StatusesEmbeddedInTools.SelectedIndex == 1
                || CBOX_UserWindowsStatuses.SelectedIndex == 1
                || CBOX_CentraliStatuses.SelectedIndex == 1
                ? Visibility.Visible
                : Visibility.Hidden;
        }

        /// <summary>
        /// Skips initialization so the loaded count is not rewritten; a user selection is written
        /// to both the recording and the identification file limits.
        /// </summary>
        private void CBOX_MaxNumberOfRecordingFiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IsInitializing)
            {
                return;
            }

            // Set index as max number of both recorded data and identification data files

            int index = CBOX_MaxNumberOfRecordingFiles.SelectedIndex < 0
                ? 100000000
                : FromComboIndexTorecordingDataNumberOfFiles();

            // Despite its name, index holds the file count, e.g. selecting the "500" item stores
            // 500.
            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.RecordingData_NumberOfFiles, index.ToString());
            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.Identification_NumberOfFiles, index.ToString());
        }

        #endregion

        #region Dev Opt

        /// <summary>
        /// The developer checkbox is made visible only when the XML file has exactly one
        /// AllowDesignDevMode node whose text equals bool.TrueString. Zero or several nodes leave
        /// the XAML default (Collapsed), and any exception forces Collapsed. The Developer Options
        /// group binds its visibility to this checkbox and enables its fields only while the box is
        /// ticked.
        /// </summary>
        private void DetermineDevOptions()
        {
            try
            {
                var controllerDataList = new XmlHandler("PCSuiteData\\ApplicationIniData.xml").GetXmlNodeByName("PCSuite/Application/AllowDesignDevMode");
                if (controllerDataList.Count == 1)
                {
                    CHECKB_DevOpt.Visibility = controllerDataList[0].InnerText == bool.TrueString ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            catch
            {
                CHECKB_DevOpt.Visibility = Visibility.Collapsed;
            }
            if (CHECKB_DevOpt.Visibility == Visibility.Visible)
            {
                ReadDevOptions();
            }
        }

        /// <summary>
        /// Copies the current values from DevOptionsHandler into the developer fields; called only
        /// when those fields are visible.
        /// </summary>
        private void ReadDevOptions()
        {
            SDTB_MaximalWC.Value = DevOptionsHandler.Instance.Design_MaximalBW;
            SITB_IncrementWC.Value = DevOptionsHandler.Instance.Design_IncrementWC;
            SDTB_MaximalCost.Value = DevOptionsHandler.Instance.Design_MaxCost;

            SITB_AutoLpf2Factor.Value = DevOptionsHandler.Instance.ALS_AutoLpf2Factor;
            SITB_Iteration.Value = DevOptionsHandler.Instance.ALS_Iterations;
            SITB_VC.Value = DevOptionsHandler.Instance.ALS_VC;
            SITB_Cycles.Value = DevOptionsHandler.Instance.ALS_Cycles;
            SDTB_InitVariance.Value = DevOptionsHandler.Instance.ALS_InitVariance;
            SITB_TotalIter.Value = DevOptionsHandler.Instance.ALS_TotalIterations;
        }

        /// <summary>
        /// Each value is copied back only if its box holds valid input, so an invalid entry leaves
        /// that option's previous value in DevOptionsHandler.
        /// </summary>
        private void WriteDevOptions()
        {
            if (SDTB_MaximalWC.IsValid)
            {
                DevOptionsHandler.Instance.Design_MaximalBW = SDTB_MaximalWC.Value;
            }
            if (SITB_IncrementWC.IsValid)
            {
                DevOptionsHandler.Instance.Design_IncrementWC = SITB_IncrementWC.Value;
            }
            if (SDTB_MaximalCost.IsValid)
            {
                DevOptionsHandler.Instance.Design_MaxCost = SDTB_MaximalCost.Value;
            }

            if (SITB_AutoLpf2Factor.IsValid)
            {
                DevOptionsHandler.Instance.ALS_AutoLpf2Factor = SITB_AutoLpf2Factor.Value;
            }
            if (SITB_Iteration.IsValid)
            {
                DevOptionsHandler.Instance.ALS_Iterations = SITB_Iteration.Value;
            }
            if (SITB_VC.IsValid)
            {
                DevOptionsHandler.Instance.ALS_VC = SITB_VC.Value;
            }
            if (SITB_Cycles.IsValid)
            {
                DevOptionsHandler.Instance.ALS_Cycles = SITB_Cycles.Value;
            }
            if (SDTB_InitVariance.IsValid)
            {
                DevOptionsHandler.Instance.ALS_InitVariance = SDTB_InitVariance.Value;
            }
            if (SITB_TotalIter.IsValid)
            {
                DevOptionsHandler.Instance.ALS_TotalIterations = SITB_TotalIter.Value;
            }
        }
        #endregion

        #region Radio Button Notification Sounds

        /// <summary>
        /// Wired to all three radio buttons in XAML; skipped during initialization so the loaded
        /// mode is not written back.
        /// </summary>
        private void RADIOB_Notification_OnChecked(object sender, RoutedEventArgs e)
        {
            if (_IsInitializing)
            {
                return;
            }

            // Encodes the checked button as 0 regular, 1 quiet, 2 very quiet, the same numbers the
            // constructor reads.
            int notiModeVals = RADIOB_UseRegularNoti.IsChecked == true
                ? 0
                : RADIOB_UseQuietNoti.IsChecked == true
                    ? 1
                    : 2;

            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.NotificationsMode, notiModeVals.ToString());
        }

        #endregion

        /// <summary>
        /// Sets eleven "show message" flags back to True so every message previously suppressed
        /// with Don't show again is displayed again.
        /// </summary>
        private void BTN_ClearDontShowHistory(object sender, RoutedEventArgs e)
        {
            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.MainWindow_ShowStartupWarningMessage, bool.TrueString);
            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.MainWindow_ShowESI_MismatchErrorMessage, bool.TrueString);
            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.MainWindow_ShowNoGoldenErrorMessage, bool.TrueString);
            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.MainWindow_ShowDynBrkErrorMessage, bool.TrueString);
            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.MainWindow_ShowAgainLowDiskSpace, bool.TrueString);
            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.MainWindow_ShowAgainFailDiskSpaceCheck, bool.TrueString);
            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.TuneCurrentShowExtAmpMessage, bool.TrueString);
            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.IDE_UPL_ShowStopDebugConfirmationMessage, bool.TrueString);
            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.TuneAnomalyDetectShowLearnEndedMessage, bool.TrueString);
            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.TuneDrawControlDownloadBinMessage, bool.TrueString);
            SettingsHandler.Instance.SetSettingsData(SettingsParametersAppUi.ParametersDownloadShowDownloadIP, bool.TrueString);
        }
    }
}
