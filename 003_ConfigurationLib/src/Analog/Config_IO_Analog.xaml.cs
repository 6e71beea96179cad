/*
 * Wraps an analog output panel and an analog input panel as one configuration control, running
 * each operation on the output panel first and then on the input panel. Connect, Axis, RefreshAll
 * and ApplyAll start only the output panel. Its completion events pass the same step on to the
 * input panel through Dispatcher.Invoke, and the input panel's completion raises this control's
 * own event. The axis name in _Axis is what both panels receive. Errors from either panel are
 * forwarded as this control's ErrorEvent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GeneralServices;

namespace ConfigurationLib.Analog
{
    /// <summary>
    /// Interaction logic for Config_IO_Analog.xaml
    /// </summary>
    public partial class Config_IO_Analog : UserControl, IConfiguration
    {
        /// <summary>
        /// Axis name set by Connect or the Axis setter; the input panel reads it only after the
        /// output panel reports its step finished.
        /// </summary>
        string _Axis;

        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;
        public Config_IO_Analog()
        {
            InitializeComponent();

            // Output connect finishing starts input connect; Dispatcher.Invoke runs it
            // synchronously on this control's dispatcher thread.
            CONF_AnalogOutput.ConnectEnded += (object sender, SimpleEvent_EventArgs args) =>
            {
                Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(
                    delegate ()
                    {
                        CONF_AnalogInput.Connect(Axis);
                    }
                    )
                );

            };
            // After both are connected a full refresh runs, so Connect(axis) goes output connect,
            // input connect, output refresh, input refresh, then UploadEndedEvent.
            CONF_AnalogInput.ConnectEnded += (object sender, SimpleEvent_EventArgs args) =>
            {
                RefreshAll();
            };

            CONF_AnalogOutput.SetAxisEnded += (object sender, SimpleEvent_EventArgs args) =>
            {
                Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(
                    delegate ()
                    {
                        CONF_AnalogInput.Axis = Axis;
                    }
                    )
                );

            };
            // Same for an axis change: both panels take the new axis, then both reload.
            CONF_AnalogInput.SetAxisEnded += (object sender, SimpleEvent_EventArgs args) =>
            {
                RefreshAll();
            };
            CONF_AnalogOutput.UploadEndedEvent += (object sender, SimpleEvent_EventArgs args) =>
            {
                Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(
                    delegate ()
                    {
                        CONF_AnalogInput.RefreshAll();
                    }
                    )
                );
            };
            // Only the input panel's completion raises the outer event, because it is the last
            // step of each chain.
            CONF_AnalogInput.UploadEndedEvent += (object sender, SimpleEvent_EventArgs args) =>
            {
                UploadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
            };

            CONF_AnalogOutput.DownloadEndedEvent += (object sender, SimpleEvent_EventArgs args) =>
            {
                Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(
                    delegate ()
                    {
                        CONF_AnalogInput.ApplyAll();
                    }
                    )
                );
            };
            CONF_AnalogInput.DownloadEndedEvent += (object sender, SimpleEvent_EventArgs args) =>
            {
                DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
            };
            // The panel's sender and arguments are not passed on; listeners get this control and
            // new empty arguments.
            CONF_AnalogOutput.ErrorEvent += (object sender, SimpleEvent_EventArgs args) =>
            {
                ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs());
            };
            CONF_AnalogInput.ErrorEvent += (object sender, SimpleEvent_EventArgs args) =>
            {
                ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs());
            };
        }
        public void Connect(string axis)
        {
            _Axis = axis;
            CONF_AnalogOutput.Connect(axis);
        }
        public void Disconnect()
        {
            CONF_AnalogOutput.Disconnect();
            CONF_AnalogInput.Disconnect();
        }
        /// <summary>
        /// True when either panel reports changed data.
        /// </summary>
        public bool IsDataChanged()
        {
            return CONF_AnalogOutput.IsDataChanged || CONF_AnalogInput.IsDataChanged;
        }
        /// <summary>
        /// Returns once the output refresh has started; the input refresh follows from its
        /// UploadEndedEvent, so callers should wait for this control's UploadEndedEvent.
        /// </summary>
        public void RefreshAll()
        {
            CONF_AnalogOutput.RefreshAll();
        }
        /// <summary>
        /// Likewise, the input apply follows from the output DownloadEndedEvent, and completion is
        /// signalled by this control's DownloadEndedEvent.
        /// </summary>
        public void ApplyAll()
        {
            CONF_AnalogOutput.ApplyAll();
        }

        public void AppendSnapshotParams(GeneralComms.SnapshotParams p)
        {
            // Input parameters are appended before output parameters, the reverse of the other
            // chains.
            CONF_AnalogInput.AppendSnapshotParams(p);
            CONF_AnalogOutput.AppendSnapshotParams(p);
        }

        public string Axis
        {
            get
            {
                return _Axis;
            }
            set
            {
                // Setting Axis starts the same output-then-input chain as Connect, ending in a
                // full refresh.
                _Axis = value;
                CONF_AnalogOutput.Axis = _Axis;
            }
        }
    }
}
