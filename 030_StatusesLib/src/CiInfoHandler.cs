/*
 * A single lazily created instance wraps one CiInfoLed, keeps its own connected flag and relays
 * the LED's remote-unit events to its subscribers. IsPortConnected answers false until Connect
 * runs, then asks the LED on the LED's dispatcher thread.
 */
using System;
using System.Windows.Threading;

namespace StatusesLib
{
    public class CiInfoHandler
    {
        public const string DisconnectedStr = "Remote Central-i unit disconnected. Data is invalid.";

        private static CiInfoHandler _Instance;

        /// <summary>
        /// Set before the LED connects and cleared only after it disconnects, so while false the
        /// dispatcher is never called.
        /// </summary>
        private bool _IsConnected;

        public event Action<string, bool> RemoteUnitConnectionStateChanged;

        #region Public methods

        public static CiInfoHandler Instance => _Instance ?? (_Instance = new CiInfoHandler());

        public CiInfoLed InfoLed { get; } = new CiInfoLed();

        public string Port
        {
            set
            {
                InfoLed.Port = value;
            }
        }

        public void Connect(string port)
        {
            _IsConnected = true;
            InfoLed.Connect(port);
        }

        public bool IsPortConnected(char port)
        {
            if (!_IsConnected)
                return false;

            bool isPortConnected = false;
            // Invoke is synchronous, so the captured local holds the LED's answer by the time it
            // is returned.
            InfoLed.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => isPortConnected = InfoLed.IsPortConnected(port)));
            return isPortConnected;
        }

        /// <summary>
        /// The listener is told of every remote unit connection change until it is unregistered.
        /// </summary>
        public void RegisterRemoteUnitListener(ICiRemoteUnitAware listener)
        {
            RemoteUnitConnectionStateChanged += listener.OnRemoteUnitConnectionChanged;
        }

        public void UnregisterRemoteUnitListener(ICiRemoteUnitAware listener)
        {
            RemoteUnitConnectionStateChanged -= listener.OnRemoteUnitConnectionChanged;
        }

        public void Disconnect()
        {
            InfoLed.Disconnect();
            _IsConnected = false;
        }

        #endregion

        #region Private methods

        private CiInfoHandler()
        {
            // Subscribed once in the private constructor; with no subscribers the event is
            // dropped.
            InfoLed.RemoteUnitConnectionStateChanged += (port, isConnected) => RemoteUnitConnectionStateChanged?.Invoke(port, isConnected);
        }

        #endregion
    }
}
