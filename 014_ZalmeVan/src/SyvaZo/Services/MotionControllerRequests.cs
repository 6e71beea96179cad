/*
 * The user program's event requests to the motion controller, by name.
 */
namespace SyvaZo.Services
{
    public enum MotionControllerRequests
    {
        configprogevent,
        enableprogevent,
        disableprogevent,
        enableprogeventglobal,
        disableprogeventglobal,
    }
}
