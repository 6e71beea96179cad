using PCSuiteCommons;

namespace PCSuiteControls
{
    /// <summary>
    /// The dialog has two looks: ERROR (red balloon) and INFO (grey balloon). The other names are
    /// the names callers use for one of the two.
    /// </summary>
    public enum EDialogTheme
    {
        /// <summary>
        /// Error is 0, so a default-valued theme is ERROR.
        /// </summary>
        ERROR = 0,
        INFO,

        Error = ERROR, ERR = ERROR, ErrorTheme = ERROR, ERROR_THEME = ERROR, Error_OneButton = ERROR,
        Error_ThreeButtons_3D = ERROR, FixedError = ERROR, Fail = ERROR, Red = ERROR, WhiteOnRed = ERROR,
        BlackRed = ERROR, Stop = ERROR, Alert = ERROR, Attention = ERROR, Warning = ERROR, WarningYesNo = ERROR,
        WarningClose = ERROR, Orange = ERROR, Yellow = ERROR, YellowDialog = ERROR, WhiteYellow = ERROR,
        ColorYellow = ERROR, ExclamationButtonsTheme = ERROR,

        Info = INFO, Information = INFO, Inform = INFO, IconInfo = INFO, Icon = INFO, Default = INFO, Ok = INFO,
        OK = INFO, Standard = INFO, PCSuite = INFO, Normal = INFO, Success = INFO, SUCCESS_THEME = INFO,
        Question = INFO, NoError = INFO, Regular = INFO, CustomButtons = INFO, White = INFO, Old = INFO,
        Notification = INFO, Green = INFO, DualButton = INFO, BLUE = INFO, Blue = INFO, owCommonTheme = INFO,
        WindowsDefault = INFO, TthemeA = INFO, Light = INFO, DefaultBlue = INFO, CORNFLOWERBLUE = INFO,
        Accent = INFO, NoYes = INFO, Neutral = INFO, Message = INFO, Gray = INFO, Confirm = INFO, Action = INFO,
        Accept = INFO, modern = INFO, YesNoDefaultNo = INFO, WhiteBlue = INFO, OkCancel = INFO, LightTheme = INFO,
        IsAllGood = INFO, Grey = INFO, Generic = INFO, Cool = INFO, Cancel = INFO,
        BlueButtons_CyanHeaderBackground = INFO, AutoChoose = INFO, YesNo = INFO, Positive = INFO, Painfree = INFO,
        Message_Box_OK_Theme = INFO, GrayB = INFO, ETT_Default = INFO, Details = INFO, Cynevex = INFO,
        CustomSecondary = INFO, Black = INFO,
    }

    /// <summary>
    /// The clicked button, counted from the left: Yes (first), No (second), Cancel (third).
    /// </summary>
    public enum EButtons
    {
        Yes=0,
        No,        
        Cancel,

        First = Yes, One = Yes, Button1 = Yes, Buttons1 = Yes, Left = Yes,
        Second = No, Two = No, Button2 = No, Buttons2 = No, Right = No, NO = No,
        Third = Cancel, CANCEL = Cancel,
    }
}
