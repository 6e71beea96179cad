/*
 * Classifies a scheme's DCC state relative to idle using explicit values: -1 for none, 0 to 2 for
 * valid states, and 666 for Error.
 */
namespace DrawControl.Enums
{
    public enum SchemeActiveIdleState
    {
        /// <summary>
        /// No DCC function exist for this scheme in either on idle or not on idle.
        /// </summary>
        NoValidDCC = -1,

        /// <summary>
        /// DCC exist on idle.
        /// </summary>
        DCCExistOnIdle = 0,

        /// <summary>
        /// DCC exist but not on idle.
        /// </summary>
        DCCExistNotIdle = 1,

        /// <summary>
        /// On idle is forced on(allocation or configuration).
        /// </summary>
        ForcedOnIdle = 2,

        /// <summary>
        /// Function is null or configuration mixed, treat this as error.
        /// </summary>
        Error = 666,
    }
}
