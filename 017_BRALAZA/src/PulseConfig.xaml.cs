/*
 * Edits one pulse signal, named by the Pulse letter, and turns its settings into device commands.
 * The letter maps to a 1-based index that appears in every command name and tooltip. The enable
 * box decides whether the force-active button can be used. Uploads pair each command name with the
 * control holding its value, and CheckIfValid rejects a delay and width that overrun the cycle.
 */
using GeneralComms;
using QualaTix;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace BRALAZA
{
    public partial class PulseConfig : StyledUserControl, INotifyPropertyChanged
    {
        #region Public Properties

        /// <summary>
        /// IsChecked is read through Value, so the box must be checked or unchecked, never
        /// indeterminate.
        /// </summary>
        public bool Enable => CBOX_Enable.IsChecked.Value;
        public int Polarity => CBOX_Polarity.SelectedIndex;
        public int Delay => SITB_Delay.Value;
        public int PulseWidth => SITB_PulseWidth.Value;

        public char Pulse
        {
            get => _Pulse;
            set
            {
                _Pulse = value;
                OnPropertyChanged("Pulse");
            }
        }

        public bool IsCyclicSignals
        {
            get => _IsCyclicSignals;
            set
            {
                _IsCyclicSignals = value;
                OnPropertyChanged("IsCyclicSignals");
            }
        }

        #endregion

        #region Events

        public Action<char> OnActiveBtnDown { get; set; }
        public Action<char> OnActiveBtnUp { get; set; }
        public Action OnDataChanged { get; set; }

        #endregion

        #region Properties and Fields

        public bool IsActiveBtnDown { get; set; }

        /// <summary>
        /// 'A' gives 1 and 'C' gives 3, so pulse C produces names such as PSDelay[3].
        /// </summary>
        private int _Index => Pulse - 'A' + 1;

        private char _Pulse;
        private bool _IsCyclicSignals;

        #endregion

        #region Constructor

        public PulseConfig()
        {
            InitializeComponent();
            // Lets bindings resolve against this control; PropertyChanged refreshes them when
            // Pulse or IsCyclicSignals change.
            DataContext = this;

            // Set on Loaded rather than here, so the tooltip uses the Pulse letter assigned after
            // construction.
            Loaded += (s, e) => BTN_Active.ToolTip = Local.Format(Local.ActiveButtonToolTip, "PSForceActive", _Index);

            // Both Checked and Unchecked are handled, so the button is enabled exactly when the
            // box is checked.
            CBOX_Enable.Checked += (s, e) => BTN_Active.IsEnabled = Enable;
            CBOX_Enable.Unchecked += (s, e) => BTN_Active.IsEnabled = Enable;

            CBOX_Enable.ToolTip = Local.EnableToolTip;
            CBOX_Polarity.ToolTip = Local.PolarityToolTip;
            SITB_Delay.ToolTip = Local.DelayToolTip;
            SITB_PulseWidth.ToolTip = Local.PulseWidthToolTip;
        }

        #endregion

        #region Upload/Download Methods

        public List<MsgToControlArgs> GetCommandsForUpload()
        {
            List<MsgToControlArgs> commandsForUpload = new List<MsgToControlArgs>()
            {
                new MsgToControlArgs($"PSEnable[{_Index}]", CBOX_Enable, null),
                new MsgToControlArgs($"PSPolarity[{_Index}]", CBOX_Polarity, null),
                new MsgToControlArgs($"PSDelay[{_Index}]", SITB_Delay, null),
                new MsgToControlArgs($"PSWidth[{_Index}]", SITB_PulseWidth, null),
            };

            return commandsForUpload;
        }

        /// <summary>
        /// Exception thrown to be catched by calling method
        /// </summary>
        public void CheckIfValid(int cycleLength)
        {
            // The signal must end within the cycle: delay 30 and width 40 fit a cycle of 70
            // exactly, while width 41 throws.
            if (Delay + PulseWidth > cycleLength)
            {
                throw new Exception(Local.Format(Local.InvalidSignalConfiguration, Pulse));
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Preview events are used because Button handles the bubbling mouse-down itself.
        /// IsActiveBtnDown and the two callbacks report press and release separately, each with the
        /// pulse letter.
        /// </summary>
        private void BTN_Active_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            IsActiveBtnDown = true;
            OnActiveBtnDown?.Invoke(Pulse);
        }

        private void BTN_Active_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            IsActiveBtnDown = false;
            OnActiveBtnUp?.Invoke(Pulse);
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
