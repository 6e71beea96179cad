/*
 * Hosts two motion-command views for the design tool, a point-to-point view and the step command
 * of a PIV handler, and shows one at a time in CC_Motions according to the tab button clicked. The
 * selected tab name is saved to settings under "DesignMotionsTab" and clicked again on load, so
 * the last choice is restored. Connect, Disconnect, Axis, ApplyChanges and CancelChanges forward
 * to both views. PIV recording requests are relayed to the graphic viewer supplied through
 * SetGraphicControl.
 */
using System;
using System.Windows.Controls;
using SyvaZo;
using GeneralServices;
using MotionLib;
using MotionLib.PTP;
using PCSuiteControls;
using PCSuiteCommons;
using TuningLib.PIV;
using DataRecLib;
using DataRecLib.Models;

namespace DesignLib
{
    /// <summary>
    /// Interaction logic for Design_Motions.xaml
    /// </summary>
    /// 
    public partial class DesignMotions : System.Windows.Controls.UserControl
    {
        #region Public Properties

        /// <summary>
        /// Raised on each recognised tab click with the previously stored tab name and a short
        /// code, "PTP" or "PIV", for the view now shown.
        /// </summary>
        public Action<string, string> TabClicked { get; set; }
        public bool ExternalGraphicsEnabled { get { return _PIV_Handler.ExternalGraphicsEnabled; } set { _PIV_Handler.ExternalGraphicsEnabled = value; } }

        #endregion


        #region Constructor

        public DesignMotions()
        {
            InitializeComponent();
            // Clicking the saved tab once the control is loaded runs TAB_Buttons_Clicked, which
            // fills CC_Motions; until then the content area has no view assigned.
            this.Loaded += (s, e) => { TAB_Motion.ClickButton(_CurrentGV_Str); };

            // Stays disabled until Connect is called with an axis.
            CC_Motions.IsEnabled = false;

            _PIV_Handler.Command.ApplyCancelButtonsVisibility = System.Windows.Visibility.Visible;

            // These handlers use _CurrentGraphicViewer, which is assigned only by
            // SetGraphicControl, so that call has to happen before the PIV handler raises
            // recording events.
            _PIV_Handler.SetRecordingDataEvent += (RecDataSetup data) => { _CurrentGraphicViewer.SetRecordingData(data); };
            _PIV_Handler.StartAutoRecordingEvent += () => { _CurrentGraphicViewer.StartExtAutoRecording(); };
            _PIV_Handler.StopRecordingEvent += () => _CurrentGraphicViewer.StopExtAutoRecording();
            _PIV_Handler.Command.SetView(false);

            _PTP.SetView(false);


            TAB_Motion.ButtonClickedEvent += TAB_Buttons_Clicked;
            // Button captions double as the keys matched in TAB_Buttons_Clicked and as the value
            // saved to settings, so they must stay equal to those case labels.
            TAB_Motion.AddButton("Point to Point");
            TAB_Motion.AddButton(_StepFullStr);
        }

        #endregion


        #region Public Methods

        public void Connect(string axis)
        {
            _PTP.Connect(axis);
            _PIV_Handler.Connect(axis);

            CC_Motions.IsEnabled = true;
        }

        public void Disconnect()
        {
            _PTP.Disconnect();
            _PIV_Handler.Disconnect();

            CC_Motions.IsEnabled = false;
        }

        /// <summary>
        /// True if either view has unapplied edits; ApplyChanges writes both views and
        /// CancelChanges reloads both.
        /// </summary>
        public bool IsDataChanged { get { return _PTP.IsDataChanged || _PIV_Handler.IsDataChanged; } }
        public void SetGraphicControl(object graphicViewerControl)
        {
            _CurrentGraphicViewer = (DataRecLib.GraphicViewerControl)graphicViewerControl;
            // Bandwidth estimates produced by the viewer are handed to the PIV handler.
            _CurrentGraphicViewer.UpdateEstimateBW = (string result, string tooltip) => { _PIV_Handler.SetEstimatedBW(result, tooltip); };
        }

        public string Axis { set{ _PTP.Axis = value; _PIV_Handler.Axis = value;   } }

        public void ApplyChanges() 
        {
            _PTP.ApplyAll();
            _PIV_Handler.ApplyAll();
        }

        public void CancelChanges()
        {
            _PTP.RefreshAll();
            _PIV_Handler.RefreshAll();
        }

        #endregion


        #region Private Fields

        private DataRecLib.GraphicViewerControl _CurrentGraphicViewer;

        private readonly PointToPoint _PTP = new PointToPoint();
        private readonly PIV_Handler _PIV_Handler = new PIV_Handler(MainToolType.Types.Motions);

        /// <summary>
        /// Starts as the tab name saved in settings, falling back to "Point to Point", and after
        /// each click holds the caption of the button last clicked.
        /// </summary>
        private string _CurrentGV_Str = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("DesignMotionsTab", "Point to Point");
        private const string _StepFullStr = "Step Command for PIV Tuning";
        #endregion
        #region Private Methods

        private void TAB_Buttons_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            switch (e.Message)
            {
                case "Point to Point":
                    CC_Motions.Content = _PTP;
                    // _CurrentGV_Str is updated only after the switch, so listeners receive the
                    // tab that was selected before this click.
                    TabClicked.Invoke(_CurrentGV_Str, "PTP");
                    break;
                case _StepFullStr:
                    CC_Motions.Content = _PIV_Handler.Command;
                    TabClicked.Invoke(_CurrentGV_Str, "PIV");
                    break;
                default:
                    break;
            }

            // The caption is stored and saved even when it matched no case above.
            _CurrentGV_Str = e.Message;
            SettingsHandler.Instance.SetSettingsData("DesignMotionsTab", _CurrentGV_Str);
        }

        #endregion
    }
}
