using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using GeneralComms;
using static SyvaZo.CommAPIWrapper;
using PCSuiteControls;
using SyvaZo.Services;
using GeneralServices;
using QualaTix;

namespace ConfigurationLib
{
    /// <summary>
    /// Control for Motor parameters
    /// </summary>
    public partial class Config_Motor : UserControl, IConfiguration, ISnapshotPage
    {        
        /// <summary>
        /// Occurs when End Upload button was pressed
        /// </summary>
        public event SimpleEvent UploadEndedEvent;

        /// <summary>
        /// Occurs when End Download button was pressed
        /// </summary>
        public event SimpleEvent DownloadEndedEvent;

        /// <summary>
        /// Occurs when error was detected
        /// </summary>
        public event SimpleEvent ErrorEvent;
                
        /// <summary>
        /// Description for Modal-Dialog logging
        /// </summary>
        private string ToolStr
        {
            get { return "Motor"; }
        }

        # region Database Wizard data
        private MotorDB _MotorDB;
        private bool _IsCanExitTool = true;
        private bool _TryInitDB = true;
        /// <summary>
        /// The controller sender stops at the first failed parameter, and its errors are reported
        /// in one summary dialog.
        /// </summary>
        private readonly BulkSender _SendParamsCtrlr = new BulkSender(true) { SuppressErrorMessage = true }; //Don't localize!
        /// <summary>
        /// The Master sender can skip out-of-range values through IsContinueOnMasterError and keeps
        /// going with the rest of the list.
        /// </summary>
        private readonly BulkSender _SendParamsMaster = new BulkSender(false) { SuppressErrorMessage = true }; //Don't localize!
        private readonly GetParamAboutData _GetDesc = new GetParamAboutData();
        /// <summary>
        /// Holds "name=value" strings without an axis prefix. It is null until a motor and encoder
        /// pair has been calculated.
        /// </summary>
        private List<string> _WizardParams;
        /// <summary>
        /// Built up while sending, so it must be reset for each new selection, or warnings from the
        /// last apply would be shown again.
        /// </summary>
        private string _WarnAfterApply;
        private const string note = //Don't localize!
            "\nPlease note, that Auto-phasing and/or Tuning may be required.";
        private const string warnCtrlr = //Don't localize!
            "The following parameters were set according to controller limitations";
        private const string warnMaster = //Don't localize!
            "The following parameters are out of supported range and must be set manually";
        #endregion Database Wizard data

        private readonly List<MsgToControlArgs> _Commands;
        private readonly DataControlsSync _DataControlsSync;
        // Bad Pole Prs handle
        private readonly MsgToControlArgs _PolePrs;
        // Stepper handles
        private readonly MsgToControlArgs _StepInMotCurr;
        private readonly MsgToControlArgs _StepInPosCurr;
        private readonly MsgToControlArgs _StepBits;

        public Config_Motor()
        {
            InitializeComponent();

            // Any user edit marks the page dirty, and only an upload, a download, or a disconnect
            // clears it.
            _DataControlsSync = new DataControlsSync(Name: ToolStr, DataChangedAction: () => { _IsCanExitTool = false; });
            _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
            _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
            _DataControlsSync.ErrorEvent += ErrorEventHandler;

            _PolePrs = new MsgToControlArgs("PolePrs", SITB_PolePrs); //Don't localize!
            _StepInMotCurr = new MsgToControlArgs("StepInMotCurr", SITB_StepInMotCurr); //Don't localize!
            _StepInPosCurr = new MsgToControlArgs("StepInPosCurr", SITB_StepInPosCurr); //Don't localize!
            _StepBits = new MsgToControlArgs("StepBits", SITB_StepBits); //Don't localize!

            _Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("MotorType", CBOX_MotorType) //Don't localize!
                {
                    // Index 5 is the default Permanent Magnet Rotary. Index 0 is shown when the
                    // controller returns an unknown type.
                    ComboBoxDefaultIndex = 5, //Permanent Magnet Rotary
                    ComboBoxUnknownIndex = 0,
                },
                _PolePrs,
                _StepInMotCurr,
                _StepInPosCurr,
                _StepBits,
            };

            CBOX_MotorTypeWiz.SelectionChanged += OnMotorTypeWizChanged;
            CBOX_MotorFamily.SelectionChanged += OnMotorFamilyChanged;
            CBOX_MotorName.SelectionChanged += OnMotorNameChanged;
            CBOX_EncoderModel.SelectionChanged += OnEncoderModelChanged;
            BTN_ApplyWizard.Click += ApplyWizardParams;
            // The button stays off until GotParamsData builds a parameter list, so
            // ApplyWizardParams never sees a null list.
            BTN_ApplyWizard.IsEnabled = false;
            // Bad Pole Prs cue
            TBLOCK_BadPolePrs.Visibility = Visibility.Collapsed;
            // Controller VS Master response handling
            _SendParamsCtrlr.OnDone += SentWizardParams;
            _SendParamsMaster.OnDone += SentWizardParams;
            _SendParamsMaster.IsContinueOnError += IsContinueOnMasterError;
            // Motors API handling
            _GetDesc.OnDone += GotParamsData;
        }

        /// <summary>
        /// Sample data from controller and show on screen when Entire Axis is connected
        /// </summary>
        /// <param name="axis">The controller axis is connected</param>
        public void Connect(string axis)
        {
            // Loading the database is tried only once per page instance, so a bad DB file produces
            // one dialog and not one on every connect.
            try
            {
                // Handle Database init
                if (_MotorDB == null && _TryInitDB)
                {
                    // This is cleared before construction so a throwing constructor is not retried
                    // on the next connect.
                    _TryInitDB = false;
                    _MotorDB = new MotorDB();

                    CBOX_MotorTypeWiz.ItemsSource = _MotorDB.MotorTypes;
                    CHECKB_ShowWizard.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                CHECKB_ShowWizard.IsChecked = false;
                CHECKB_ShowWizard.IsEnabled = false;
                ModalDialogHandler.Instance.Force(ToolStr, "Failed parsing Motors DB file(s): " + ex.Message +
                    "\n\nConfiguration wizard isn't available.\nPlease contact Cynevex for support", PCSuiteControls.EDialogTheme.Warning);
            }

            // This runs whether the DB loaded or not, so the manual parameters still work without
            // the wizard.
            IsEnabled = true;
            Axis = axis;
            _DataControlsSync.InitCommands(_Commands);
        }

        /// <summary>
        /// Disconnect from axis
        /// </summary>
        public void Disconnect()
        {
            // Clear Status icons and release busy flags
            _DataControlsSync.ClearControls();
            // Clearing the wizard type cascades through the selection handlers and empties the
            // dependent lists.
            CBOX_MotorTypeWiz.SelectedIndex = -1; // Clear Wizard
            _IsCanExitTool = true;
        }

        /// <summary>
        /// Check if data on controls was changed by user (e.g. to ask apply-all when leaving tab)
        /// </summary>
        /// <returns>True if data was changed</returns>
        public bool IsDataChanged()
        {
            return !_IsCanExitTool;
        }

        /// <summary>
        /// Request to update controls contents with controller params
        /// </summary>
        public void RefreshAll()
        {
            _DataControlsSync.StartUploading(Axis);
        }

        /// <summary>
        /// Request to apply controls contents with controller params
        /// </summary>
        public void ApplyAll()
        {
            var motorType = CBOX_MotorType.SelectedIndex;

            // Linear DC Brushless (index 3) needs PolePrs equal to 1. Downloading stops here and
            // an error is raised, instead of sending a bad value.
            if (motorType == 3 && SITB_PolePrs.Value != 1)
            {
                ModalDialogHandler.Instance.Show(ToolStr,
                    "PolePrs must be equal to '1' for 'Linear DC Brushless' motors");
                ErrorEventHandler(this, new SimpleEvent_EventArgs());
                return;
            }

            var isStepper = CommonStrings.IsStepperMotor(motorType);
            // PolePrs is sent only for brushless or stepper types. Stepper currents and bits are
            // sent only for steppers. Everything else is kept out of the download.
            _PolePrs.DontDownload = !(CommonStrings.IsBrushlessMotor(motorType) | isStepper); // Unique case AND'd (LDCB = '1')
            _StepInMotCurr.DontDownload = !isStepper;
            _StepInPosCurr.DontDownload = !isStepper;
            _StepBits.DontDownload = !isStepper;

            _DataControlsSync.StartDownloading(Axis, true);
        }

        /// <summary>
        /// Get/Set Axis of actual controller
        /// </summary>
        public string Axis { get; set; }

        /// <summary>
        /// Append this page current snapshot params to the given snapshot
        /// </summary>
        /// <param name="p">the given snapshot</param>
        public void AppendSnapshotParams(SnapshotParams p)
        {
            p.AppendParams(_Commands);
        }

        /// <summary>
        /// Set Pole Pairs Warning according to Motor Type and PolePrs value
        /// </summary>
        private void SetBadPolePrsNote()
        {
            // Linear DC Brushless motors requires PolePrs = 1
            TBLOCK_BadPolePrs.Visibility = CBOX_MotorType.SelectedIndex == 3 && SITB_PolePrs.Value != 1 ?
                Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Read data ended after Upload button was clicked or after connecting to axis
        /// </summary>
        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            _IsCanExitTool = true;
            // The upload may end off the UI thread, and the warning touches controls, so it is
            // marshalled to the dispatcher.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { SetBadPolePrsNote(); }));
            UploadEndedEvent?.Invoke(sender, new SimpleEvent_EventArgs());
        }

        /// <summary>
        /// Write data ended after Download button was clicked
        /// </summary>
        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            _IsCanExitTool = true;
            DownloadEndedEvent?.Invoke(sender, new SimpleEvent_EventArgs());
        }

        /// <summary>
        /// Error detected reading or writing data from/to controller
        /// </summary>
        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            ErrorEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Handle different content for Stepper Motor and others
        /// </summary>
        private void MotorType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var motorType = CBOX_MotorType.SelectedIndex;

            // Check which motor type was selected
            SPANEL_NumPolePairs.Visibility = motorType == 1 || motorType == 2 || motorType == 5 ?
                Visibility.Collapsed : Visibility.Visible;

            SPANEL_Stepper1.Visibility =
            SPANEL_Stepper2.Visibility =
                GeneralServices.CommonStrings.IsStepperMotor(motorType) ?
                Visibility.Visible : Visibility.Collapsed;

            // Check if pole pairs value should be checked and set Warning icon accordingly
            SetBadPolePrsNote();
        }

        // ==============================
        // === Database Wizard Events ===
        // ==============================
        #region Database Wizard Events
        private void OnMotorTypeWizChanged(object sender, SelectionChangedEventArgs e)
        {
            var type = CBOX_MotorTypeWiz.SelectedItem as string;
            // _MotorDB is null if loading failed or before the first connect. The wizard checkbox
            // stays disabled in that case, so this is reached only after a successful load.
            CBOX_MotorFamily.ItemsSource = _MotorDB.GetMotorFamilies(type);
        }

        private void OnMotorFamilyChanged(object sender, SelectionChangedEventArgs e)
        {
            var family = CBOX_MotorFamily.SelectedItem as string;
            CBOX_MotorName.ItemsSource = _MotorDB.GetMotorNames(family);
            IMG_Family.Source = _MotorDB.GetFamilyImage(family);
        }

        private void OnMotorNameChanged(object sender, SelectionChangedEventArgs e)
        {
            var name = CBOX_MotorName.SelectedItem as string;
            CBOX_EncoderModel.ItemsSource = _MotorDB.GetEncoders(name);
        }

        private void OnEncoderModelChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any encoder change throws away the earlier calculation before fresh remote data is
            // requested.
            TBOX_UpdatedParams.Text = TBOX_DatasheetParams.Text = ""; //Don't localize!
            BTN_ApplyWizard.IsEnabled = false;
            _WizardParams = null;
            _WarnAfterApply = "";

            // Check both selections and not null instances
            var motor = _MotorDB.GetEntry(CBOX_MotorName.SelectedItem as string);
            var encoder = CBOX_EncoderModel.SelectedItem as MotorDB_Encoder;

            // Both combos must have a selection. A null encoder happens when the lists are cleared
            // by a cascade upstream.
            if (motor != null && encoder != null)
                _GetDesc.Get(Axis, MotorDB.RemoteSpecificParams);
        }

        /// <summary>
        /// New data received for selected Motor + Encoder configuration, generate parameter
        /// list to apply, or display lack of remote data necessary for calculation.
        /// </summary>
        /// <param name="data">List of response data from GetParamsAboutData.</param>
        private void GotParamsData(List<ParamAboutData> data)
        {
            // The reply comes from the request callback, so the UI update must run on the
            // dispatcher. The motor and encoder are read again here, because they can change while
            // the request is pending.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                var motor = _MotorDB.GetEntry(CBOX_MotorName.SelectedItem as string);
                var encoder = CBOX_EncoderModel.SelectedItem as MotorDB_Encoder;
                if (motor == null || encoder == null)
                    return;

                try
                {
                    // Generate and display Datasheet params
                    var datasheet = motor.GetDatasheet(encoder);
                    var sb = new StringBuilder();
                    foreach (var line in datasheet)
                        sb.Append(line).Append('\n');
                    TBOX_DatasheetParams.Text = sb.ToString().TrimEnd('\n');

                    _WizardParams = motor.GetParameters(encoder, data, out _WarnAfterApply);

                    // Display Updated params
                    sb.Clear();
                    foreach (var param in _WizardParams)
                    {
                        var parts = param.Split('=');
                        // Each entry must hold an '='. Without one, parts[1] throws and the catch
                        // below reports a DB integrity problem. For example, "PolePrs=4" is shown
                        // as "PolePrs" padded to 12 characters followed by "4".
                        sb.Append(parts[0].PadRight(12)).Append(parts[1]).Append('\n');
                    }
                    TBOX_UpdatedParams.Text = sb.ToString().TrimEnd('\n');

                    BTN_ApplyWizard.IsEnabled = true;
                }
                catch (Exception ex)
                {
                    ModalDialogHandler.Instance.Force(ToolStr, "Failed generating parameters list: " + ex.Message +
                        "\n\nPlease check Motors DB integrity.\nPlease contact Cynevex for support", PCSuiteControls.EDialogTheme.Warning);
                }
            }));
        }

        /// <summary>
        /// Send calculated parameters to controller + Save to Flash (if selected)
        /// </summary>
        private void ApplyWizardParams(object sender, RoutedEventArgs e)
        {
            // The page stays disabled until SentWizardParams turns it back on. Each parameter gets
            // the axis prefix, so "PolePrs=4" on axis "A" becomes "APolePrs=4".
            IsEnabled = false;
            var cmds = _WizardParams.Select(d => Axis + d).ToList();
            if (CHECKB_SaveToFlash.IsChecked == true)
                cmds.Add(Axis + "Save"); //Don't localize!
            if (IdentityContainer.IsCiMaster)
                _SendParamsMaster.Send(cmds);
            else
                _SendParamsCtrlr.Send(cmds);
        }

        /// <summary>
        /// Check if failure was out of range on Master and continue
        /// </summary>
        /// <param name="faultIdx">index of faulted parameter</param>
        /// <param name="args">response received</param>
        /// <returns>True to continue with next parameters</returns>
        private bool IsContinueOnMasterError(int faultIdx, SyvaZoEventArgs args)
        {
            // Only out-of-range errors are skipped, and each one is recorded for the warning. Any
            // other error stops the send and is reported in the state.
            var isSkip = ControllerErrorInterpreter.IsAssignedValOutOfRange(
                ControllerErrorInterpreter.Instance.GetErrorCodeFromErrorString(args.MsgReceived));

            // If error is actually OutOfRange, store it and continue
            if (isSkip)
                _WarnAfterApply += '\n' + args.MsgSent;

            // Check if error is actually OutOfRange and continue, else stop and show error
            return isSkip;
        }

        /// <summary>
        /// Ending sending parameters from Wizard.
        /// Navigate (Upload) to current configuration, and notify Pass or Fail.
        /// </summary>
        /// <param name="results">last argument -> completion description or error.</param>
        /// <param name="state">state indication (task decription or error)</param>
        private void SentWizardParams(List<SyvaZoEventArgs> results, string state)
        {
            // Update view with most current parameters, and check new page status & cue
            RefreshAll();

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { IsEnabled = true; }));

            // A non-empty state means the send was aborted, so the queued Save never ran.
            if (!String.IsNullOrEmpty(state))
            {
                ModalDialogHandler.Instance.Force(ToolStr, "Failed writing Motor parameter: " + state +
                    ".\n(Save to Flash was not performed)", PCSuiteControls.EDialogTheme.Warning);
            }
            else if (!String.IsNullOrEmpty(_WarnAfterApply))
            {
                ModalDialogHandler.Instance.Force(ToolStr, "Motor parameters partially updated." + note +
                    "\n\nWarning: " + (IdentityContainer.IsCiMaster ? warnMaster : warnCtrlr) + ":\n" + _WarnAfterApply, PCSuiteControls.EDialogTheme.Warning);
            }
            else
            {
                ModalDialogHandler.Instance.Force(ToolStr, "Motor parameters updated successfully." + note, PCSuiteControls.EDialogTheme.Info);
            }
        }
        #endregion Database Wizard Events
    }
}
