/*
 * Reads one axis's StatReg register with a single query and sets each LED from its own bit or bit
 * pair, then fires OnDone. A failed query also fires OnDone and leaves the LEDs untouched.
 */
using System;
using System.Collections.Generic;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;

namespace StatusesLib
{
    internal class StatRegLedsHandler
    {
        public Action OnDone { get; set; }
        public string Axis { get; set; }

        private readonly APISendWrapper _GetStatReg = new APISendWrapper(true);
        private List<GeneralLed> _StatRegLeds;

        public StatRegLedsHandler()
        {
            _GetStatReg.ServiceEndedEvent += GotStatReg;
            _GetStatReg.ErrorEvent += (s, e) => OnDone?.Invoke();
        }

        public void Start(List<GeneralLed> statRegLeds)
        {
            if (statRegLeds == null)
            {
                OnDone?.Invoke();
                return;
            }

            _StatRegLeds = statRegLeds;
            _GetStatReg.SendMessage(Axis, "StatReg");
        }

        private void GotStatReg(object sender, SyvaZoEventArgs e)
        {
            // A non-integer reply leaves val at 0, so every LED then gets 0.
            int.TryParse(e.MsgReceived, out int val);

            // On a CI master whose remote for this port, identified by the first character of
            // Axis, is not connected, every LED is marked as not connected instead of being
            // decoded.
            bool isMasterWithoutRemote = CommAPIWrapper.IdentityContainer.IsCiMaster && !CiInfoHandler.Instance.IsPortConnected(Axis[0]);
            foreach (var statReg in _StatRegLeds)
            {
                if (isMasterWithoutRemote)
                {
                    statReg.HandleNotConnectedRemote();
                }
                else
                {
                    // Four-state LEDs take two bits and the others take one. With val 12 and Bit
                    // 2, valToCheck is 3, which gives 3 for WhiteYellowOrangeRed and 1 otherwise.
                    var valToCheck = val >> statReg.Bit;
                    var valToSend = (statReg.LedType == GeneralLed.Type.WhiteYellowOrangeRed) ? (valToCheck & 3) : (valToCheck & 1);
                    statReg.Handle(valToSend);
                    if (CommAPIWrapper.IdentityContainer.IsCiMaster)
                    {
                        statReg.RestoreTooltip();
                    }
                }
            }

            OnDone?.Invoke();
        }
    }
}
