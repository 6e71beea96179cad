namespace DrawControl.Enums
{
    /// <summary>
    /// ZSLHost: Ignore,ForceEnableAll,ForceDisableAll
    /// </summary>
    public enum PageEnableStates
    {

        /// <summary>
        /// If result == IZSLHostOptions.ZSLENABLE_IGNORE, it means that page enable is set IGNORE for all HostIDs in the block.
        /// </summary>
        Ignore,

        /// <summary>
        /// If result == IZSLHostOptions.ZSLENABLE_FORCEENABLEALL, it means that page enable is set FORCEENABLEALL for at least one page.
        /// </summary>
        ForceEnableAll,

        /// <summary>
        /// If result == IZSLHostOptions.ZSLENABLE_FORCEDISABLEALL, it means that page enable is set FORCEDISABLEALL for at least one page.
        /// </summary>
        ForceDisableAll,
    }
}
