/*
 * Holds a start and an end position for an axis, which can be typed in or read from the controller
 * with the two buttons, and stores them per caller key. A button sends a PosRef request for Axis
 * and remembers which box is waiting, and the reply handler parses the value and writes it on the
 * UI thread. Getters marshal to the dispatcher so worker threads can read them, while setters
 * write the boxes directly and then raise DataChanged.
 */
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using MotionLib.Jerk;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo;


namespace TuningLib.UPMode
{
    /// <summary>
    /// Interaction logic for ToFrom.xaml
    /// </summary>
    public partial class ToFrom
    {
        public System.Action DataChanged { get; set; }

        public string Axis { get; set; }
        public Int64 PosFrom
        {
            get
            {
                long val = 0;
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    val = SFTB_PosFrom.LongValue;
                }));
                return val;
            }
            set { SFTB_PosFrom.SetDoubleValue(value); DataChanged?.Invoke(); }
        }
        public Int64 PosTo
        {
            get
            {
                long val = 0;
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    val = SFTB_PosTo.LongValue;
                }));
                return val;
            }
            set { SFTB_PosTo.SetDoubleValue(value); DataChanged?.Invoke(); }
        }

        private readonly APISendWrapper _GetPosRef = new APISendWrapper(true);
        /// <summary>
        /// 1 sends the reply to PosFrom and 2 to PosTo. A second click before the reply arrives
        /// redirects it to the box clicked last.
        /// </summary>
        private int _Target;

        public bool IsValid(bool allowZeroRange)
        {
            // Equal from and to values are rejected unless allowZeroRange is set.
            return SFTB_PosFrom.IsValid && SFTB_PosTo.IsValid && (allowZeroRange || SFTB_PosFrom.Value != SFTB_PosTo.Value);
        }

        public ToFrom()
        {
            InitializeComponent();
            BTN_SetPosFrom.Click += (s, e) => GetPosRef(1);
            BTN_SetPosTo.Click += (s, e) => GetPosRef(2);

            _GetPosRef.ServiceEndedEvent += GotPosRef;
        }

        public void Load(string who)
        {
            // Defaults of 0 and 1000 apply when the stored value is missing or unreadable. Keys
            // are built from the caller, as in "UPM_" + who + "PosFrom".
            PosFrom = SettingsHandler.Instance.GetLongSettingsDataSetDefaultOnFail("UPM_" + who + "PosFrom", 0);
            PosTo = SettingsHandler.Instance.GetLongSettingsDataSetDefaultOnFail("UPM_" + who + "PosTo", 1000);
        }

        public void SaveAndClear(string who)
        {
            SettingsHandler.Instance.SetSettingsData("UPM_" + who + "PosFrom", PosFrom.ToString());
            SettingsHandler.Instance.SetSettingsData("UPM_" + who + "PosTo", PosTo.ToString());

            SFTB_PosFrom.Clear();
            SFTB_PosTo.Clear();
        }

        private void GetPosRef(int target)
        {
            _Target = target;
            _GetPosRef.SendMessage(Axis, "PosRef");
        }

        private void GotPosRef(object sender, SyvaZo.Services.SyvaZoEventArgs e)
        {
            // A reply that cannot be parsed is ignored and leaves both positions unchanged.
            if (!NumbersHelper.TryParseDisplayLong(e.MsgReceived, out Int64 val))
            {
                return;
            }

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (_Target == 1) { PosFrom = val; }
                else if (_Target == 2) { PosTo = val; }
            }));
        }
    }
}
