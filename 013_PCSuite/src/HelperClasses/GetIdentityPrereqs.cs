/*
 * Reads the controller's identity on a worker thread and checks that its EtherCAT type matches
 * what the caller expects. Start ignores calls while a read is running, and OnDone gets an empty
 * string on success or the error text. After that, GetVersionStr formats the firmware or CM
 * version, marking boot-mode versions.
 */
using System;
using System.Threading.Tasks;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using QualaTix;

namespace PCSuite.HelperClasses
{
    internal class GetIdentityPrereqs
    {
        private bool _IsEC;
        public Action<string> OnDone { get; set; }
        public bool InBootMode { get; private set; }

        private readonly ControllerIdentityContainer _Identity = new ControllerIdentityContainer();

        private bool _InProgress;

        public void Start(bool isEC)
        {
            if (_InProgress) return;

            InBootMode = false;
            _IsEC = isEC;
            _InProgress = true;

            Task.Run(StartProcess);
        }

        /// <summary>
        /// CM versions exist only for EtherCAT controllers; for others this returns a mismatch
        /// text. In boot mode the boot firmware version is returned with a "(boot)" suffix.
        /// </summary>
        public string GetVersionStr(bool isCM)
        {
            if (isCM)
            {
                if (_IsEC)
                {
                    if (!InBootMode)
                        return _Identity.Versions.CMFirmwareVersionStr;
                    return $"{_Identity.Versions.CMBootFirmwareVersion} (boot)";
                }
                return "Mismatch!";
            }

            if (!InBootMode)
                return _Identity.Versions.FirmwareVersionStr;
            return $"{_Identity.Versions.BootFirmwareVersion} (boot)";
        }

        private void StartProcess()
        {
            string err = "";

            try
            {
                ConnectResult res = _Identity.ReadIdentity(CommAPIWrapper.Instance);
                if (res != ConnectResult.Success)
                    throw new Exception("Error reading controller Identity data: " + ConnectResultInterpreter.Interpret(res));

                // Boot mode is stored before the type check so GetVersionStr can use it even when
                // the type check fails.
                InBootMode = _Identity.InBootMode;

                // XOR is true only when the controller's EtherCAT flag differs from the expected
                // one.
                if (_Identity.IsEtherCAT ^ _IsEC)
                    throw new Exception(Local.Format(Local.ControllerTypeMismatch, _Identity.IsEtherCAT, _IsEC));
            }
            catch (Exception exc)
            {
                err = exc.Message;
            }

            // The in-progress flag is cleared before OnDone so the handler can call Start again.
            _InProgress = false;
            OnDone?.Invoke(err);
        }
    }
}
