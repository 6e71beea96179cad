/*
 * Lays out the discrete-output boxes on a canvas and binds DOutLog, DOutPort and, when the
 * controller has bidirectional pins, BiDirConfig through a DataControlsSync. The BiDirConfig box
 * and its per-pin combos mirror each other. Editing a combo recomputes the word with SumCombos,
 * and a new word, typed or uploaded, sets the combos through SetCombosAcordingToNumber.
 * BiDirConfigChanged passes each typed word on to the owner, and uploads and downloads clear
 * IsDataChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Threading;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons.CustomControls;
using static ConfigurationLib.Digital.Config_IO_Common;

namespace ConfigurationLib.Digital
{
    /// <summary>
    /// The outputs half of the older digital I/O page, counterpart of DigitalInput: the output
    /// logic word, the port word and the bidirectional I/O directions (BiDirConfig, one combo per
    /// bidirectional pin).
    /// </summary>
    public class DigitalOutput : UserControl
    {
        public const string DOutStr = "Discrete Outputs";

        /// <summary>
        /// It is called with the new BiDirConfig value whenever the box raises DataChangedEvent.
        /// </summary>
        public Action<int> BiDirConfigChanged;
        public Action Refresh;

        public event SimpleEvent ConnectEnded, SetAxisEnded, UploadEndedEvent, DownloadEndedEvent, ErrorEvent;

        public bool IsDataChanged { get; set; }

        public readonly SmartIntTextBox SITB_DOutLog = new SmartIntTextBox { ToolTip = "DOutLog; Bit-wise logic of the discrete outputs" };
        public readonly SmartIntTextBox SITB_DOutPort = new SmartIntTextBox { ToolTip = "DOutPort; Bit-wise state of the discrete outputs" };
        /// <summary>
        /// This box gets no tooltip, and it is placed on the canvas only when the controller has
        /// bidirectional I/Os.
        /// </summary>
        public readonly SmartIntTextBox SITB_BiDirConfig = new SmartIntTextBox();

        private readonly Canvas _Canvas = new Canvas { Height = 365 };
        private readonly List<ComboBox> _BiDirCBoxes = new List<ComboBox>();
        private readonly DataControlsSync _DataControlsSync;
        private string _Axis;

        public DigitalOutput()
        {
            Content = _Canvas;
            _DataControlsSync = new DataControlsSync(DOutStr, () => { IsDataChanged = true; });
            _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
            _DataControlsSync.DownloadEndedEvent += (sender, args) =>
            {
                IsDataChanged = false;
                DownloadEndedEvent?.Invoke(this, args);
            };
            _DataControlsSync.ErrorEvent += (sender, args) => ErrorEvent?.Invoke(this, args);

            SITB_BiDirConfig.DataChangedEvent += box =>
            {
                IsDataChanged = true;
                // A typed word updates the combos with setNotModified false, and then the owner is
                // told the new value.
                SetBiDirCombosAcordingToNumber(box.Value, false);
                BiDirConfigChanged?.Invoke(box.Value);
            };
        }

        public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                SetAxisEnded?.Invoke(this, new SimpleEvent_EventArgs());
            }
        }

        public void Connect(string axis)
        {
            _Axis = axis;
            // When there are no bidirectional pins, there is no BiDirConfig box, no combos and no
            // BiDirConfig command.
            var numOfBiDir = NumOfBiDirIOs();

            _Canvas.Children.Clear();
            _BiDirCBoxes.Clear();
            // Rows step down by 35: Logic at 10, Port at 45, BiDir Config at 80. The combo rows
            // then start from 115 and move down a further 35 whenever IsNextRow says so.
            double top = 10;
            AddBox("Logic:", SITB_DOutLog, top);
            AddBox("Port:", SITB_DOutPort, top += 35);
            var commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("DOutLog", SITB_DOutLog),
                new MsgToControlArgs("DOutPort", SITB_DOutPort),
            };
            if (numOfBiDir > 0)
            {
                AddBox("BiDir Config:", SITB_BiDirConfig, top += 35);
                top += 35;
                for (var i = 0; i < numOfBiDir; i++)
                {
                    if (IsNextRow(i))
                        top += 35;
                    // Each combo sits at LeftStart plus one LeftStep per column, and wraps to a
                    // new row after ItemsInRow combos.
                    var combo = AddComboBoxToCanvas(_Canvas, 100, top, LeftStart + (i % ItemsInRow) * LeftStep, $"BiDirConfig bit {i}");
                    foreach (var item in BiDirItems)
                        combo.Items.Add(item);
                    combo.SelectionChanged += BiDir_SelectionChanged;
                    _BiDirCBoxes.Add(combo);
                }
                commands.Add(new MsgToControlArgs("BiDirConfig", SITB_BiDirConfig));
            }
            _DataControlsSync.InitCommands(commands);

            ConnectEnded?.Invoke(this, new SimpleEvent_EventArgs());
        }

        public void Disconnect()
        {
            _DataControlsSync.ClearControls();
            IsDataChanged = false;
        }

        public void RefreshAll()
        {
            _DataControlsSync.StartUploading(Axis);
        }

        public void ApplyAll()
        {
            _DataControlsSync.StartDownloading(Axis, false);
        }

        public void SetBiDirCombosAcordingToNumber(int number, bool setNotModified)
        {
            SetCombosAcordingToNumber(_BiDirCBoxes, number, setNotModified);
        }

        private void AddBox(string label, SmartIntTextBox box, double top)
        {
            AddLabelToCanvas(_Canvas, label, top);
            box.Width = 100;
            Canvas.SetTop(box, top);
            Canvas.SetLeft(box, LeftStart);
            // The boxes are fields that outlive each Connect; Children.Clear above detaches them,
            // and this check keeps a box from being added twice.
            if (box.Parent == null)
                _Canvas.Children.Add(box);
        }

        private void BiDir_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any combo change rewrites the whole BiDirConfig value from all combos and marks the
            // page changed.
            SITB_BiDirConfig.Value = SumCombos(_BiDirCBoxes);
            IsDataChanged = true;
        }

        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            // After an upload the combos follow the word that was read, with setNotModified true,
            // and then IsDataChanged is cleared.
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => SetBiDirCombosAcordingToNumber(SITB_BiDirConfig.Value, true)));
            IsDataChanged = false;
            UploadEndedEvent?.Invoke(this, e);
        }
    }
}
