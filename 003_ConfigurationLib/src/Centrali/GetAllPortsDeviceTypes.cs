/*
 * Reads the device type of each axis in turn, sending one request at a time and driving the next
 * request from each reply. StartWork resets the list and the port counter, then sends the first
 * request. Each reply adds its parsed value to DeviceTypes and sends the next request. After the
 * last axis the continuation runs. An error reply sets DeviceTypes to null and runs the
 * continuation early.
 */
namespace ConfigurationLib.Centrali
{
    using System;
    using System.Collections.Generic;

    using static SyvaZo.CommAPIWrapper;
    using GeneralComms;
    using GeneralServices;
    using PCSuiteCommons;
    using CharterLib;

    using SyvaZo.Services;

    class GetAllPortsDeviceTypes
    {
        private readonly APISendWrapper GetDeviceType = new APISendWrapper(false);

        public List<int> DeviceTypes { get; private set; }

        public GetAllPortsDeviceTypes()
        {
            GetDeviceType.ServiceEndedEvent += new EventHandler<SyvaZoEventArgs>(GotDeviceType);
        }

        Action _ContinueWith;
        int _CurrPort;
        public void StartWork(Action continueWith)
        {
            _ContinueWith = continueWith;
            DeviceTypes = new List<int>();
            _CurrPort = 0;

            SendNextCommand();
        }

        private void SendNextCommand()
        {
            // Stops once every axis has answered; with NumberOfAxes at 0 the continuation runs at
            // once with an empty list.
            if (_CurrPort == IdentityContainer.NumberOfAxes)
            {
                _ContinueWith?.Invoke();
                return;
            }

            // Maps the port index to an axis letter, e.g. 0 gives "A" and 2 gives "C".
            string axis = ((char)('A' + _CurrPort)).ToString();
            GetDeviceType.SendMessage(axis, "CiDeviceType");
        }

        private void GotDeviceType(object sender, SyvaZoEventArgs args)
        {
            if (args.IsError)
            {
                DeviceTypes = null;
                _ContinueWith?.Invoke();
                return;
            }

            // An unparsable reply is still added, as 0, and the loop goes on.
            int.TryParse(args.MsgReceived, out int deviceType);
            DeviceTypes.Add(deviceType);

            _CurrPort++;

            SendNextCommand();
        }
    }
}
