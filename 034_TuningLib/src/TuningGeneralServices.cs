/*
 * Small controller services shared by the tuning pages: auto-gain on/off and copying the
 * auto-gain results into the controller's gains.
 */
using GeneralComms;
using GeneralServices;

namespace TuningLib
{
    public class TuningGeneralServices
    {
        public event SimpleEvent ErrorEvent;

        private readonly APISendWrapper _Send = new APISendWrapper(true);

        public TuningGeneralServices()
        {
            _Send.ErrorEvent += (s, e) => ErrorEvent?.Invoke(s, e);
        }

        public void GainOn(string axis, int value) => _Send.SendMessage(axis, "AutoGOn=" + value);

        public void SetAutoGCopy(string axis) => _Send.SendMessage(axis, "AutoGCopy=1");
    }
}
