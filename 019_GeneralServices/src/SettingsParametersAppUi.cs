namespace GeneralServices
{
    /// <summary>
    /// Settings keys of the application preferences; each key is its own name.
    /// </summary>
    public static class SettingsParametersAppUi
    {
        public const string AddNonHiddenToNotifications = nameof(AddNonHiddenToNotifications);
        public const string AutoConnect_DefaultCANAddress = nameof(AutoConnect_DefaultCANAddress);
        public const string AutoConnect_DefaultIP_1 = nameof(AutoConnect_DefaultIP_1);
        public const string AutoConnect_DefaultIP_2 = nameof(AutoConnect_DefaultIP_2);
        public const string AutoConnect_DefaultIP_3 = nameof(AutoConnect_DefaultIP_3);
        public const string AutoConnect_DefaultIP_4 = nameof(AutoConnect_DefaultIP_4);
        public const string AutoConnect_DefaultPort = nameof(AutoConnect_DefaultPort);
        public const string AutoSnapshotOnNav = nameof(AutoSnapshotOnNav);
        public const string AutoconnectChannel_CAN = nameof(AutoconnectChannel_CAN);
        public const string AutoconnectChannel_Ethernet = nameof(AutoconnectChannel_Ethernet);
        public const string AutoconnectChannel_RS232 = nameof(AutoconnectChannel_RS232);
        public const string BlinkAutoConnectButton = nameof(BlinkAutoConnectButton);
        public const string ChartBackgroundColorIndex = nameof(ChartBackgroundColorIndex);
        public const string ChartLegendFontSize = nameof(ChartLegendFontSize);
        public const string DefaultMarkers = nameof(DefaultMarkers);
        public const string Design_AllowAllIdent = nameof(Design_AllowAllIdent);
        public const string IDE_UPL_ShowStopDebugConfirmationMessage = nameof(IDE_UPL_ShowStopDebugConfirmationMessage);
        public const string IdentificationData_FileDirectory = nameof(IdentificationData_FileDirectory);
        public const string Identification_NumberOfFiles = nameof(Identification_NumberOfFiles);
        public const string Info_UpdateInfoLedsRate = nameof(Info_UpdateInfoLedsRate);
        public const string IsCloseCommunicatorOnAppExit = nameof(IsCloseCommunicatorOnAppExit);
        public const string MainWindow_ShowAgainFailDiskSpaceCheck = nameof(MainWindow_ShowAgainFailDiskSpaceCheck);
        public const string MainWindow_ShowAgainLowDiskSpace = nameof(MainWindow_ShowAgainLowDiskSpace);
        public const string MainWindow_ShowDynBrkErrorMessage = nameof(MainWindow_ShowDynBrkErrorMessage);
        public const string MainWindow_ShowESI_MismatchErrorMessage = nameof(MainWindow_ShowESI_MismatchErrorMessage);
        public const string MainWindow_ShowNoGoldenErrorMessage = nameof(MainWindow_ShowNoGoldenErrorMessage);
        public const string MainWindow_ShowStartupWarningMessage = nameof(MainWindow_ShowStartupWarningMessage);
        public const string NeverUpdateAnyStatuses = nameof(NeverUpdateAnyStatuses);
        public const string NotificationsMode = nameof(NotificationsMode);
        public const string PanicModeChecked = nameof(PanicModeChecked);
        public const string ParametersDownloadShowDownloadIP = nameof(ParametersDownloadShowDownloadIP);
        public const string RecordingData_FileDirectory = nameof(RecordingData_FileDirectory);
        public const string RecordingData_NumberOfFiles = nameof(RecordingData_NumberOfFiles);
        public const string SaveAllAutoDataRecFiles = nameof(SaveAllAutoDataRecFiles);
        public const string ShowAxisOnToolChange = nameof(ShowAxisOnToolChange);
        public const string Terminal_ShowIntermediate = nameof(Terminal_ShowIntermediate);
        public const string TuneAnomalyDetectShowLearnEndedMessage = nameof(TuneAnomalyDetectShowLearnEndedMessage);
        public const string TuneCurrentShowExtAmpMessage = nameof(TuneCurrentShowExtAmpMessage);
        public const string TuneDrawControlDownloadBinMessage = nameof(TuneDrawControlDownloadBinMessage);
        public const string UpdateRate_Centrali = nameof(UpdateRate_Centrali);
        public const string UpdateRate_EmbeddedStatuses = nameof(UpdateRate_EmbeddedStatuses);
        public const string UpdateRate_StatusTools = nameof(UpdateRate_StatusTools);
        public const string UpdateRate_UserPanels = nameof(UpdateRate_UserPanels);
        public const string UseMUI_Factors = nameof(UseMUI_Factors);
        public const string UseRecUploadNext = nameof(UseRecUploadNext);
        public const string WaitTimeBetweenAutoRecordings = nameof(WaitTimeBetweenAutoRecordings);
    }
}
