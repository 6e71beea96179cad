/*
 * Binds one controller command to one WPF control and converts its value in both directions. The
 * constructor picks a ControlType from the control's class, and every later method switches on it.
 * Uploading turns a controller reply into text, a selected index or a check state. Downloading
 * reads the control back into an integer, and GetMessage builds the "axis + command = value"
 * string from it. Optional settings such as the scaling factor, the combo-box index offsets and
 * the Dont flags change those conversions. Methods that go through the control's Dispatcher can be
 * called from any thread; the others touch the control directly.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;

namespace GeneralComms
{
    /// ##############################################################################
    public class MsgToControlArgs
    {
        /// ##############################################################################
        public enum ControlType { TBOX, STB, CBOX, CHECKB }
        /// ##############################################################################
        public class ScalingFactor
        {
            /// ##############################################################################
            public double Factor { get; }
            public string Format { get; }
            /// ##############################################################################
            public ScalingFactor(double factor, string format)
            {
                Factor = factor;
                Format = format;
            }
            /// ##############################################################################
            public double ApplyUploadFactor(int valueFromController) => valueFromController / Factor;
            /// <summary>
            /// Math.Round rounds halves to even by default, so with Factor 1 an entry of 2.5
            /// becomes 2 and 3.5 becomes 4.
            /// </summary>
            public int ApplyDownloadFactor(double valueToController) => (int)Math.Round(valueToController * Factor);
            /// ##############################################################################
        }
        /// ##############################################################################
        public class UserStatusInstructions
        {
            /// ##############################################################################
            public double Gain { get; }
            public double Offset { get; }
            /// ##############################################################################
            public string Format { get; }
            /// ##############################################################################
            public UserStatusInstructions(double gain, double offset, string format)
            {
                Gain = gain;
                Offset = offset;
                Format = format;
            }
        }
        /// ##############################################################################
        public ControlType Type { get; }
        public string Axis { get; private set; }//Could be null if Axis variable
        public string Message { get; private set; }
        public System.Windows.Controls.Control UiControl { get; }
        /// ##############################################################################
        //Optional values required for start ups, so they wont be null all the time
        public ScalingFactor Factor { get; set; }//(Factor, Format string)
        public bool DontUpload { get; set; }
        public bool DontDownload { get; set; }
        public bool IgnoreError { get; set; }
        public bool DontTouchTooltip { get; set; }
        public bool SkipTooltipRange { get; set; }//No range in the tooltip
        public bool SkipStatusHandling { get; set; }//Status shown as a plain uploaded value
        public bool IgnoreDataChanged { get; set; }
        public bool IsStatus { get; set; }
        public bool WatchStatus { get; set; }//Requested by user
        public bool IgnoreDiscCi { get; set; }//Related to watch status to ignore disconnected CI
        /// <summary>
        /// ComboBoxDefaultIndex and ComboBoxUnknownIndex are handed to
        /// Services.SetCboxDefaultIfUnknown before a combo box value is downloaded.
        /// </summary>
        public int ComboBoxDefaultIndex { get; set; } = 0;
        /// <summary>
        /// -1 means the last item stands for an unknown value; any other value names that item
        /// directly.
        /// </summary>
        public int ComboBoxUnknownIndex { get; set; } = -1;
        /// <summary>
        /// Added to the selected index on download and subtracted from the controller value on
        /// upload, so the items need not start at controller value 0.
        /// </summary>
        public int ComboBoxStartIndex { get; set; } = 0;
        internal bool Unsupported { get; set; }
        public UserStatusInstructions UserStatInst { get; set; }
        /// <summary>
        /// When set, this value is downloaded as it is, without reading the control or applying a
        /// factor.
        /// </summary>
        public int? HackValToDownload { get; set; }  
        /// ##############################################################################
        public MsgToControlArgs(string message, System.Windows.Controls.Control uiControl, string axis = null)
        {
            Axis = axis;
            Message = message;
            UiControl = uiControl;
            // The first matching check decides the type. Any other control class makes the
            // constructor throw, so only these four kinds can be bound.
            if (uiControl is SmartTextBox)
            {
                Type = ControlType.STB;
            }
            else if (uiControl is TextBox)
            {
                Type = ControlType.TBOX;
            }
            else if (uiControl is ComboBox)
            {
                Type = ControlType.CBOX;
            }
            else if (uiControl is CheckBox)
            {
                Type = ControlType.CHECKB;
            }
            else
            {
                throw new Exception("Not supported UI data control!!!");
            }
        }
        /// ##############################################################################
        public void SetMessage(string message) => Message = message;
        public void SetAxis(string axis) => Axis = axis;
        /// ##############################################################################
        public string GetMessage(string defaultAxis, bool isUploading)
        {
            // A null Axis falls back to the caller's default axis; a set Axis overrides it.
            string axis = Axis == null ? defaultAxis : Axis;
            if (!isUploading)
            {
                // Example: axis "A", command "Speed" and a download value of 100 give
                // "ASpeed=100"; the upload form is just "ASpeed".
                return axis + Message + "=" + GetDownloadValue();
            }

            return axis + Message;
        }
        /// ##############################################################################
        public void HandleUploadedMessage(string message)
        {
            // DontUpload leaves the control untouched, including its colour.
            if (DontUpload) return;
            // A reply that is not an integer becomes 0.
            int.TryParse(message, out int val);

            // Invoke runs the update synchronously on the control's UI thread, so the control
            // holds the new value when this method returns.
            UiControl.Dispatcher.Invoke(DispatcherPriority.Normal,
                (Action)(() =>
                {
                    switch (Type)
                    {
                        // With no factor the integer is shown plainly. A factor of exactly 1 keeps
                        // the integer but applies the format string, and any other factor shows
                        // the scaled double in that format.
                        case ControlType.TBOX:
                            ((TextBox)UiControl).Text = Factor == null ? val.ToString() : Factor.Factor == 1 ? val.ToString(Factor.Format) : ApplyUploadFactor(val).ToString(Factor.Format);
                            break;

                        case ControlType.STB:
                            ((SmartTextBox)UiControl).SetDoubleValue(ApplyUploadFactor(val));
                            break;

                        case ControlType.CBOX:
                            var cbox = (ComboBox)UiControl;
                            // Example: with ComboBoxStartIndex 1, a controller value of 3 selects
                            // item 2.
                            val -= ComboBoxStartIndex;
                            if (val < 0 || val >= cbox.Items.Count)
                            {
                                SetUnknown(cbox);
                            }
                            else
                            {
                                //It could happen that value is in range but Item is not enabled, so dont set it
                                if (cbox.Items[val] is ComboBoxItem cboxItem && !cboxItem.IsEnabled)
                                {
                                    SetUnknown(cbox);
                                }
                                else
                                {
                                    cbox.SelectedIndex = val;
                                }
                            }
                            break;

                        // Any nonzero value checks the box.
                        case ControlType.CHECKB:
                            ((CheckBox)UiControl).IsChecked = val == 0 ? false : true;
                            break;
                    }
                }));

            // Status controls keep their look; all others are reset to the not-modified colour
            // after the value is written.
            if (!IsStatus)
            {
                SetControlColorNotModified();
            }
        }
        /// ##############################################################################
        public void SetControlColorNotModified()
        {
            Services.SetControlColorNotModified(UiControl);
        }
        /// ##############################################################################
        public void ClearControl()
        {
            // Runs without the dispatcher, so this method and SetControlUnsupported must be called
            // on the control's UI thread, because WPF controls reject access from other threads.
            if (DontUpload) return;
            switch (Type)
            {
                case ControlType.TBOX: ((TextBox)UiControl).Text = ""; break;
                case ControlType.STB: ((SmartTextBox)UiControl).ClearSTB(); break;
                case ControlType.CBOX: ((ComboBox)UiControl).SelectedIndex = -1; break;
                case ControlType.CHECKB: ((CheckBox)UiControl).IsChecked = false; break;
            }
        }
        /// ##############################################################################
        public void SetControlUnsupported()
        {
            switch (Type)
            {
                case ControlType.TBOX:
                    var tbox = (TextBox)UiControl;
                    // A status that the user is not watching shows "***"; otherwise the text says
                    // the command is not supported.
                    tbox.Text = IsStatus && !WatchStatus ? "***" : "Not supported";
                    tbox.Foreground = Commons.CLR_RedDark;
                    break;
                case ControlType.STB: ((SmartTextBox)UiControl).Text = IsStatus && !WatchStatus ? "***" : "Not supported"; break;
                case ControlType.CBOX: ((ComboBox)UiControl).SelectedIndex = -1; break;
                case ControlType.CHECKB: ((CheckBox)UiControl).IsChecked = false; break;
            }

            // Watched status controls stay enabled so they can keep showing values.
            if (!WatchStatus)
            {
                UiControl.IsEnabled = false;
            }
        }
        /// ##############################################################################
        public string GetInvalidDataString(bool isSetInvalidColor)
        {
            // Controls excluded from download never count as invalid.
            if (DontDownload) return "";
            // The result is either empty or "Message; ", so callers can concatenate the results of
            // many controls into one list. Check boxes never report invalid data.
            string invalidControl = "";
            UiControl.Dispatcher.Invoke(DispatcherPriority.Normal,
                (Action)(() =>
                {
                    switch (Type)
                    {
                        case ControlType.TBOX:
                            var tbox = (TextBox)UiControl;
                            if (!double.TryParse(tbox.Text, out _))
                            {
                                invalidControl += Message + "; ";
                                if (isSetInvalidColor)
                                {
                                    // Only plain text boxes are recoloured; the other types just
                                    // report.
                                    tbox.Foreground = Commons.CLR_RedDark;
                                }
                            }
                            break;
                        case ControlType.STB:
                            if (!((SmartTextBox)UiControl).IsValid)
                            {
                                invalidControl += Message + "; ";
                            }
                            break;
                        case ControlType.CBOX:
                            if (((ComboBox)UiControl).SelectedIndex == -1)
                            {
                                invalidControl += Message + "; ";
                            }
                            break;
                    }
                }));

            return invalidControl;
        }
        /// ##############################################################################
        public int GetDownloadValue()
        {
            // The override skips the dispatcher call entirely.
            if (HackValToDownload.HasValue)
            {
                return HackValToDownload.Value;
            }
            int val = 0;
            UiControl.Dispatcher.Invoke(DispatcherPriority.Normal,
                (Action)(() =>
                {
                    switch (Type)
                    {
                        case ControlType.TBOX:
                            // Text that does not parse becomes 0 before scaling.
                            double.TryParse(((TextBox)UiControl).Text, out double valTbox);
                            val = ApplyDownloadFactor(valTbox);
                            break;
                        case ControlType.STB:
                            val = ApplyDownloadFactor(((SmartTextBox)UiControl).GetDoubleValue());
                            break;
                        case ControlType.CBOX:
                            var cbox = (ComboBox)UiControl;
                            // The selected index is read only after
                            // Services.SetCboxDefaultIfUnknown has run with the unknown and
                            // default indices. Example: start index 1 and selected item 2 send 3,
                            // the reverse of the upload mapping.
                            Services.SetCboxDefaultIfUnknown(cbox, ComboBoxUnknownIndex, ComboBoxDefaultIndex);
                            val = ComboBoxStartIndex + cbox.SelectedIndex;
                            break;
                        case ControlType.CHECKB:
                            val = (((CheckBox)UiControl).IsChecked == true ? 1 : 0);
                            break;
                    }
                }));

            return val;
        }
        /// ##############################################################################
        private void SetUnknown(ComboBox cbox)
        {
            // Example: a combo box with 5 items and the default unknown index of -1 selects item
            // 4, the last one.
            cbox.SelectedIndex = ComboBoxUnknownIndex == -1 ? cbox.Items.Count - 1 : ComboBoxUnknownIndex;
        }
        /// ##############################################################################
        private double ApplyUploadFactor(int valueFromController)
        {
            // With no factor the value passes through unchanged as a double.
            return Factor == null ? valueFromController : Factor.ApplyUploadFactor(valueFromController);
        }
        /// ##############################################################################
        private int ApplyDownloadFactor(double valueToController)
        {
            // With no factor the value is still rounded, because the result must be an int.
            return Factor?.ApplyDownloadFactor(valueToController) ?? 
                (int)Math.Round(valueToController);
        }
        /// ##############################################################################
    }
}
