/*
 * Names the two diagram modes, editing and tuning, and the two ways a disabled page block treats
 * an unconnected input.
 */
namespace DrawControl.Enums
{
    public enum DCModes
    {
        Edit,
        Tune,
    }

    public enum DisabledInputActions
    {
        /// <summary>
        /// Assume the port input's value is zero in the disabled page block algorithm.
        /// </summary>
        AssumeZeroValue,

        /// <summary>
        /// Raise a compilation error when the disabled functional block has an input port which isn't connected.
        /// </summary>
        CompilationError,
    }
}
