/*
 * Ranks how a scheme chain uses DCC and DC functions. NoDCC, DCCExistEmptyFunc, DCCExistWithFunc
 * and UsingDCC run from -1 to 2 as DCC moves from absent to in use.
 */
namespace DrawControl.Enums
{
    /// <summary>
    /// Values 3 to 5 cover a wrong DCC configuration, using neither function, and errors; the
    /// explicit numbers keep the stored integers fixed.
    /// </summary>
    public enum SchemeState
    {
        /// <summary>
        /// Occurs when the scheme(chain) only contains NormalBlocks.
        /// </summary>
        NoDCC = -1,

        /// <summary>
        /// Occurs when the scheme(chain) contains DCC, but all of the functions are empty.
        /// </summary>
        DCCExistEmptyFunc = 0,

        /// <summary>
        /// Occurs when the scheme(chain) contains DCC, and at least one function is valid to run.
        /// </summary>
        DCCExistWithFunc = 1,

        /// <summary>
        /// Occurs when the scheme(chain) is using a valid DCC function.
        /// </summary>
        UsingDCC = 2,

        /// <summary>
        /// Probably one of the Idle units(Alloc, Config, System, Watchdog), isn't using DCC, and therefore can use all available functions including DC mode.
        /// </summary>
        WrongConfigForDCC = 3,

        /// <summary>
        /// Occurs when the scheme(chain) isn't using DCC or DC functions at all, might be empty or with normal blocks only.
        /// </summary>
        UsingNone = 4,

        /// <summary>
        /// Used to point at error situations( like having only 1 alloc unit group ).
        /// </summary>
        Error = 5,
    }
}
