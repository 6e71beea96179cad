namespace ToolsLib.Homing
{
    /// <summary>
    /// The homing step types by their number in the controller's HomingDef table (HomingStep.StepTypes order).
    /// </summary>
    public enum HomingType
    {
        EndHoming = 0,
        JogIntoLimit = 1,
        CheckOutOfLimits = 2,
        RelativePTP = 3,
        SearchForIndex = 4,
        MoveToLastIndexPos = 5,
        SetPosition = 6,
        WaitTime = 7,
        MotorOnOff = 8,
        HardStopByMotorStuck = 9,
        HardStopByHighError = 10,
        JogToHomeSwitchChange = 11,
        AbsolutePTP = 12,
        SetSoftwareLimits = 13,
        ConfigurePositionLock = 14,
        JogToLock = 15,
        MoveToLockPosition = 16,
        SetMotionMode = 17,
        SetErrorMappingType = 18,
    }
}
