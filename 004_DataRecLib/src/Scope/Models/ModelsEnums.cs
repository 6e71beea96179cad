namespace DataRecLib.Scope
{
    public static class ModelsEnums
    {
        /// <summary>
        /// The scope's names for the trigger types, numbered as the controller's RecTrigTyp codes
        /// (see Charter.About.TriggerType); ErrorCodeWasSent is code 7, the manually forced trigger.
        /// </summary>
        public enum TriggerTypes
        {
            NoTriggerNeeded = 0,
            Over = 1,
            Equal = 2,
            NotEqual = 3,
            Below = 4,
            RaisingEdge = 5,
            FallingEdge = 6,
            ErrorCodeWasSent = 7,
            Changed = 8,
            InsideRange = 9,
            OutsideRange = 10,
            EnterOutsideRange = 11,
            ExitInsideRange = 12
        }
    }
}
