/*
 * The four panels of the Parameters tool. Each is a button with a status line; pressing it runs
 * one exchange with the controller through a BulkSender, raising StartParametersHandlingEvent
 * before it and EndParametersHandlingEvent when it ends (on the sender's thread).
 *   Upload:   reads the axis configuration and saves it to a parameters file.
 *   Download: loads a parameters file into the axis (the file's axis letter becomes Axis).
 *   Copy:     reads the axis configuration and writes it to another axis.
 *   Reset:    writes the parameter database's default value of each configuration parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;

namespace ParametersLib
{
    public abstract class ParametersHandlingControl : UserControl
    {
        protected const string FileFilter = "Parameters files (*.par)|*.par";
        protected readonly BulkSender Sender = new BulkSender(false);
        protected readonly StackPanel Panel = new StackPanel();
        private readonly TextBlock _Status = new TextBlock() { TextWrapping = TextWrapping.Wrap };

        public string Axis { get; set; }
        public bool IsInProgress { get; private set; }
        public event Action StartParametersHandlingEvent;
        public event Action EndParametersHandlingEvent;

        protected ParametersHandlingControl(string caption)
        {
            var button = new Button() { Content = caption, Margin = new Thickness(2) };
            button.Click += (s, e) => Start();
            Panel.Children.Add(button);
            Panel.Children.Add(_Status);
            Content = new GroupBox() { Header = caption, Content = Panel };
            Sender.OnDone = (results, error) =>
            {
                string msg = string.IsNullOrEmpty(error) ? Done(results) : error;
                if (msg == null)
                {
                    return;
                }
                IsInProgress = false;
                Dispatcher.Invoke(() => _Status.Text = msg);
                EndParametersHandlingEvent?.Invoke();
            };
        }

        public virtual void Connect(string axis)
        {
            Axis = axis;
        }

        public virtual void Disconnect()
        {
            Sender.Stop();
            IsInProgress = false;
        }

        /// <summary>
        /// The commands to send, or null to do nothing (for example a canceled file dialog).
        /// </summary>
        protected abstract List<string> GetCommands();

        /// <summary>
        /// Runs when the exchange succeeded; returns the status to show, or null when it sent a
        /// further exchange.
        /// </summary>
        protected virtual string Done(List<SyvaZoEventArgs> results) => $"{results.Count} parameters";

        protected List<string> AxisConfigurationParameters(string axis) =>
            ParametersHandler.GetConfigurationParameters(CommAPIWrapper.MessagesContainer).Select(d => axis + d).ToList();

        private void Start()
        {
            if (IsInProgress || !CommAPIWrapper.Instance.IsConnected)
            {
                return;
            }
            List<string> commands = GetCommands();
            if (commands == null)
            {
                return;
            }
            IsInProgress = true;
            _Status.Text = "...";
            StartParametersHandlingEvent?.Invoke();
            Sender.Send(commands);
        }
    }

    public class ParametersUpload : ParametersHandlingControl
    {
        private string _FileName;

        public ParametersUpload() : base("Upload") { }

        protected override List<string> GetCommands()
        {
            _FileName = BrowseDlgHelper.GetFileSave(FileFilter, "ParametersUpload");
            return _FileName == null ? null : AxisConfigurationParameters(Axis);
        }

        protected override string Done(List<SyvaZoEventArgs> results)
        {
            string err = ParametersHandler.WriteFile(_FileName, results);
            return string.IsNullOrEmpty(err) ? _FileName : err;
        }
    }

    public class ParametersDownload : ParametersHandlingControl
    {
        public ParametersDownload() : base("Download") { }

        protected override List<string> GetCommands()
        {
            string fileName = BrowseDlgHelper.GetFileOpen(FileFilter, "ParametersDownload");
            return fileName == null ? null : new ParametersFileReader().ReadAllParameters(fileName, Axis, true);
        }
    }

    public class ParametersCopy : ParametersHandlingControl
    {
        private readonly ComboBox _ToAxis = new ComboBox() { Margin = new Thickness(2) };
        private bool _Writing;

        public ParametersCopy() : base("Copy")
        {
            Panel.Children.Insert(0, _ToAxis);
        }

        public override void Connect(string axis)
        {
            base.Connect(axis);
            _ToAxis.ItemsSource = Enumerable.Range(0, CommAPIWrapper.IdentityContainer.NumberOfAxes)
                .Select(i => i.ToAxisStr()).ToList();
            _ToAxis.SelectedIndex = 0;
        }

        protected override List<string> GetCommands()
        {
            if (_ToAxis.SelectedItem == null || (string)_ToAxis.SelectedItem == Axis)
            {
                return null;
            }
            _Writing = false;
            return AxisConfigurationParameters(Axis);
        }

        /// <summary>
        /// The read is followed by the write to the chosen axis, which ends the copy.
        /// </summary>
        protected override string Done(List<SyvaZoEventArgs> results)
        {
            if (_Writing)
            {
                return base.Done(results);
            }
            _Writing = true;
            string toAxis = Dispatcher.Invoke(() => (string)_ToAxis.SelectedItem);
            Sender.Send(ParametersHandler.ToAssignments(results, toAxis));
            return null;
        }
    }

    public class ParametersReset : ParametersHandlingControl
    {
        public ParametersReset() : base("Reset") { }

        protected override List<string> GetCommands()
        {
            ControllerMessagesContainer messages = CommAPIWrapper.MessagesContainer;
            return ParametersHandler.GetConfigurationParameters(messages)
                .Select(d => $"{Axis}{d}={messages.GetDataFromMnemonic(d.Split('[')[0]).DefaultValue}").ToList();
        }
    }
}
