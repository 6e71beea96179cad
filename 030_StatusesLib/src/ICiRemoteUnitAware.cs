/*
 * Contract for UIs that must react when the serial-port link to the CI controller connects or
 * disconnects, given the port and new state.
 */
namespace StatusesLib
{
    public interface ICiRemoteUnitAware
    {
        /// <summary>
        /// Will be called when ComPort connection to CI changes. Also when connecting.
        /// Should be implemented on UIs that need to adapt.
        /// </summary>
        /// <param name="isConnected"></param>
        /// <param name="port"></param>
        void OnRemoteUnitConnectionChanged(string port, bool isConnected);
    }
}
