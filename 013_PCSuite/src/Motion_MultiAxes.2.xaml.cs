/*
 * Runs a multi-axis page where each axis has a selector, a label, a status row and a motion row,
 * and only axes whose selector is marked shown get connected. The constructor takes the four
 * per-axis lists from child controls and wires their events. Connect loads selector choices from
 * settings under a prefix, shows and connects the rows of shown axes, and marks the current axis
 * active. Disconnect hides and disconnects every row and saves the selectors while the link is
 * still up. IsStatusView switches to a status-only layout with its own settings prefix and no
 * motion buttons, and Connect reads it, so it should be set before Connect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GeneralComms;
using System.Windows;
using System.Windows.Controls;
using DataRecLib;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib.MultiAxes;
using PCSuiteControls;
using PCSuiteCommons;
using StatusesLib;
using SyvaZo;

namespace PCSuite
{
    public partial class Motion_MultiAxes : IMainTool, IRecordingTool, IApplyOrRefreshData
    {
        /// <summary>
        /// Set through IsStatusView; when true, motion buttons are never shown and axis counts use
        /// all axes instead of motor axes only.
        /// </summary>
        private bool _IsStatusView;
        private GraphicViewerControl _GraphicViewerControl;
        private readonly List<AxisSelector> _SelectorsList;
        private readonly List<AxisLabel> _LabelsList;
        private readonly List<AxisStatuses> _StatusesList;
        private readonly List<AxisMotions> _MotionsList;
        private readonly StatusHandler _StatusHandler;
        private string _Axis;
        /// <summary>
        /// Settings key prefix for selector choices; IsStatusView changes it so the status-only
        /// layout keeps separate saved selections.
        /// </summary>
        private string _SaveSettingsPrefix = "MultiAxes";
        /// <summary>
        /// Fed by _StatusHandler from the "ProgStatAll" input; each color change rewrites the
        /// user-program status text.
        /// </summary>
        private readonly Led _LED_UProgErr = new Led();
        /// <summary>
        /// Index of the current axis, used to address the same position in all four per-axis lists;
        /// set by Connect and AxisChanged.
        /// </summary>
        private int _AxisIdx;
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();

        public Action<string> RequestAxisChange { get; set; }
        public Action ShowAxisChanged { get; set; }

        //=========================================================================================================
        // Ctor
        //
        public Motion_MultiAxes()
        {
            InitializeComponent();

            // Initial tab caption; SetLabelsAccordingToPtpOrJog clears it and picks the caption
            // from the shown axes' motion types.
            TAB_Buttons.AddButton("Point to Point and Jogging motions");
            TAB_Buttons.ClickButton("Point to Point and Jogging motions");

            _SelectorsList = CTRL_AxisSelectors.SelectorsList;
            _LabelsList = CTRL_AxisStatuses.LabelsList;
            _StatusesList = CTRL_AxisStatuses.StatusesList;
            _MotionsList = CTRL_AxisMotions.MotionsList;

            foreach (AxisSelector selector in _SelectorsList)
            {
                selector.IsShowChangedEvent += IsShowChangedEventHandler;
                // Motion type 0 means point-to-point and any other value means jogging for the
                // motion row; the tab caption is recomputed because the mix of types may have
                // changed.
                selector.MotionTypeChangedEvent += (axisIdx, motionType) =>
                {
                    _MotionsList[axisIdx].SetPTP_or_Jog(motionType == 0);
                    SetLabelsAccordingToPtpOrJog();
                };
            }

            foreach (AxisLabel label in _LabelsList)
            {
                label.RequestAxisChange += axis =>
                {
                    if (RequestAxisChange != null) RequestAxisChange(axis);
                };
            }

            // Targets from the motions control always go to the current axis's row, not to the row
            // that raised them.
            CTRL_AxisMotions.TargetSetRequested += target =>
            {
                _MotionsList[_AxisIdx].SetTargetByController(target);
            };

            // These two handlers mirror each other's horizontal offset, so the status and motion
            // columns stay aligned when either one scrolls.
            CTRL_AxisMotions.OnHorizontalScroll += (offset) =>
            {
                CTRL_AxisStatuses.SetHorizontalScroll(offset);
            };

            CTRL_AxisStatuses.OnHorizontalScroll += (offset) =>
            {
                CTRL_AxisMotions.SetHorizontalScroll(offset);
            };

            _LED_UProgErr.LedColorChangedEvent += x => StatusConverter.SetUserProgTextBlock(_LED_UProgErr, CTRL_AxisStatuses.UserProgStatus);

            // Watches a single input LED and has no logical LEDs for color.
            _StatusHandler = new StatusHandler("UpdateRate_StatusTools", logicalLedsForColor: null, inputLeds: new List<GeneralLed>
            {
                new GeneralLed(_LED_UProgErr, GeneralLed.Type.Red, "ProgStatAll")
            });

            // Everything stays hidden until Connect supplies the axis count.
            HideControls();

        }

        public void Connect(string axis)
        {
            _Axis = axis;
            _AxisIdx = NumbersHelper.ToAxisIdx(axis);

            // The status handler is connected only if the device's mnemonic set contains
            // "ProgStatAll", compared in lower case; otherwise the user-program LED is never
            // updated.
            if (CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("ProgStatAll".ToLower()))
            {
                _StatusHandler.Connect(axis, new List<MsgToControlArgs>());
            }
            
            // Status view counts every axis, while motion view counts only motor axes.
            int numOfAxes = IsStatusView ? CommAPIWrapper.IdentityContainer.NumberOfAxes : CommAPIWrapper.IdentityContainer.NumOfMotorAxes;

            foreach (AxisSelector selector in _SelectorsList)
            {
                selector.LoadFromSettings(numOfAxes, _SaveSettingsPrefix);
            }

            // In motion view the current axis is forced shown even if the saved settings had
            // hidden it.
            if (_SelectorsList[_AxisIdx].IsShow == false && _IsStatusView == false)
            {
                _SelectorsList[_AxisIdx].ForceShow(false);
            }

            // Selectors past the axis count are hidden and lose their show flag, so the block
            // below does not connect them; with 3 axes and 8 selectors, indices 3 to 7 are hidden.
            for (int i = 0; i < _SelectorsList.Count; i++)
            {
                _SelectorsList[i].Visibility = i >= numOfAxes ? Visibility.Hidden : Visibility.Visible;

                if (i >= numOfAxes && _SelectorsList[i].IsShow)
                {
                    _SelectorsList[i].ForceNotShow();
                }

                // The motion row's mode is set from the restored selector before the row is shown
                // and connected.
                _MotionsList[i].SetPTP_or_Jog(_SelectorsList[i].MotionType == 0);

                _LabelsList[i].AxisStr = AxisHelper.AxisPostfix;

                if (_SelectorsList[i].IsShow)
                {
                    _LabelsList[i].Visibility = Visibility.Visible;
                    _StatusesList[i].Visibility = Visibility.Visible;
                    _StatusesList[i].Connect();
                    _MotionsList[i].Visibility = Visibility.Visible;
                    _MotionsList[i].Connect();
                }
            }

            CTRL_AxisSelectors.SelectorsVisibility = Visibility.Visible;
            CTRL_AxisStatuses.LabelsVisibility = Visibility.Visible;
            CTRL_AxisStatuses.StatusesVisibility = Visibility.Visible;
            UnitStatHandler.SetUnitStatState(CommAPIWrapper.IdentityContainer.UnitStat, CommAPIWrapper.IdentityContainer.IsCiMaster, CTRL_AxisStatuses.BadFPGAStatus);
            CTRL_AxisMotions.MotionsVisibility = Visibility.Visible;

            // Motion buttons are shown only when the hide checkbox is not checked (null counts as
            // unchecked) and the page is not in status view.
            bool isShowMotion = !(CHECKB_HideMotionButtons.IsChecked == true) && _IsStatusView == false;
            _LabelsList[_AxisIdx].SetIsActive(true, isShowMotion);
            _StatusesList[_AxisIdx].SetIsActive(true, isShowMotion);
            _MotionsList[_AxisIdx].IsShowMotionButtons = isShowMotion;

            SetLabelsAccordingToPtpOrJog();
        }
        
        public void Disconnect()
        {
            HideControls();

            _StatusHandler.Disconnect(true);

            foreach (AxisLabel label in _LabelsList)
            {
                label.SetIsActive(false, false);
            }

            foreach (AxisStatuses statuses in _StatusesList)
            {
                statuses.Disconnect();
                statuses.SetIsActive(false, false);
            }

            foreach (AxisMotions motion in _MotionsList)
            {
                motion.Disconnect();
                motion.IsShowMotionButtons = false;
            }

            // Selector choices are saved only while the connection is still up.
            if (CommAPIWrapper.Instance.IsConnected)
            {
                foreach (AxisSelector selector in _SelectorsList)
                {
                    selector.SaveToSettings(_SaveSettingsPrefix);
                }
            }
        }
        
        public void AxisChanged(string axis)
        {
            _Axis = axis;
            // Computed before the switch so the old and new axes get the same button setting.
            bool isShowMotion = !(CHECKB_HideMotionButtons.IsChecked == true) && _IsStatusView == false;
            _StatusHandler.Axis = axis;
            // The old axis is deactivated through the old _AxisIdx before it is replaced;
            // reordering these steps would leave the previous row marked active.
            _MotionsList[_AxisIdx].IsShowMotionButtons = false;
            _LabelsList[_AxisIdx].SetIsActive(false, isShowMotion);
            _StatusesList[_AxisIdx].SetIsActive(false, isShowMotion);
            _AxisIdx = NumbersHelper.ToAxisIdx(axis);
            // If the new index is beyond the motor axes, the method returns with the old row
            // deactivated and no row active; with 4 motor axes, index 4 stops here. This holds in
            // status view too.
            if(_AxisIdx >= CommAPIWrapper.IdentityContainer.NumOfMotorAxes) return;
            _LabelsList[_AxisIdx].SetIsActive(true, isShowMotion);
            _StatusesList[_AxisIdx].SetIsActive(true, isShowMotion);
            _MotionsList[_AxisIdx].IsShowMotionButtons = isShowMotion;

            // In status view, with non-active axes shown, the show flags are recomputed around the
            // new current axis; in motion view the new axis is refreshed if it is shown, otherwise
            // its selector is forced on.
            if (_IsStatusView)
            {
                if (CTRL_AxisSelectors.IsShowNonAxisChecked)
                {
                    ShowNonActiveAxis();
                }
            }
            else
            {
                if (_SelectorsList[_AxisIdx].IsShow)
                {
                    _MotionsList[_AxisIdx].RefreshAll();
                }
                else
                {
                    _SelectorsList[_AxisIdx].ForceShow(syncUIonly: true);
                }
            }
        }

        /// <summary>
        /// Returns true with no prompt when nothing changed; otherwise returns true only if the
        /// user answers Yes.
        /// </summary>
        public bool IsCanExitPage()
        {
            return IsDataChanged() == false
                    || ModalDialogHandler.Instance.Show("Point to Point and Jogging motions", "Are you sure you wish to lose your changes?", EDialogTheme.Message, "Yes", "No");
        }

        public bool IsDataChanged()
        {
            // Checks every motion row, hidden or visible; one row that refuses to exit counts as a
            // change.
            return _MotionsList.Any(d => d.IsCanExitPage() == false);
        }
        
        public bool IsStatusView
        {
            get { return _IsStatusView; }
            // Only true triggers the layout change; setting false just stores the flag and
            // restores nothing.
            set
            {
                _IsStatusView = value;
                if (value == false) return;

                Style = null;
                DP_Main.Margin = new Thickness(0, 0, 0, 0);
                LBL_Header.Visibility = Visibility.Hidden;
                BORDER_Header.Visibility = Visibility.Hidden;
                TAB_Buttons.Visibility = Visibility.Hidden;
                BORDER_Motions.Visibility = Visibility.Hidden;
                CC_DataRec.Visibility = Visibility.Hidden;

                _SaveSettingsPrefix = "MultiAxesStatuses";
                CTRL_AxisSelectors.IsStatusMode = true;
                // Status view hands control of non-active axes to the selectors control through
                // this request.
                CTRL_AxisSelectors.RequestShowNonActiveAxes += ShowNonActiveAxis;
            }
        }

        public bool IsAllowedConnected()
        {
            return true;
        }
        
        public void ViewChanged(string newView)
        {
        }

        /// <summary>
        /// Names of shown axes, in selector list order.
        /// </summary>
        public List<string> SelectedAxes
        {
            get
            {
                List<string> selectedAxesList = _SelectorsList.Where(d => d.IsShow).Select(selector => selector.Axis).ToList();
                return selectedAxesList;
            }
        }

        public bool DoShowCommunicationCombo()
        {
            return true;
        }
        
        public bool DoShowGeneralButtons()
        {
            return true;
        }
        
        public bool DoShowAxisCombo()
        {
            return true;
        }
        
        public void SetGraphicControl(object graphicViewerControl)
        {
            // The cast throws if the object is not a GraphicViewerControl; the reference is kept
            // so ForfeitGraphicControl can put it back.
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }

        public bool IsGraphicControlEnabledInCurrentView()
        {
            return true;
        }
        
        /// <summary>
        /// While the graphic control is forfeited, a placeholder text takes its place in the
        /// content slot.
        /// </summary>
        public void ForfeitGraphicControl(bool doForfeit)
        {
            if (doForfeit)
                CC_DataRec.Content = _FloatingDataRecUsed;
            else
                CC_DataRec.Content = _GraphicViewerControl;
        }

        /// <summary>
        /// Only visible rows are applied, which after Connect means the shown axes.
        /// </summary>
        public void ApplyAll()
        {
            foreach (AxisMotions motions in _MotionsList.Where(d => d.Visibility == Visibility.Visible))
            {
                motions.ApplyAll();
            }
        }
        /// <summary>
        /// Like ApplyAll, hidden rows are skipped.
        /// </summary>
        public void RefreshAll()
        {
            foreach (AxisMotions motions in _MotionsList.Where(d => d.Visibility == Visibility.Visible))
            {
                motions.RefreshAll();
            }
        }

        #region Private Methods

        /// <summary>
        /// Inverts the selection around the current axis: the current axis is hidden and every
        /// other axis is shown. For axes X, Y, Z with Y current and only Y shown, Y is hidden and X
        /// and Z are shown; axes already in their target state are left alone.
        /// </summary>
        private void ShowNonActiveAxis()
        {
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
            {
                if (_SelectorsList[i].Axis == _Axis && _SelectorsList[i].IsShow == true)
                {
                    _SelectorsList[i].ForceNotShow();
                }
                else
                {
                    if (_SelectorsList[i].Axis != _Axis && _SelectorsList[i].IsShow == false)
                    {
                        _SelectorsList[i].ForceShow(syncUIonly: true);
                    }
                }
            }
        }

        /// <summary>
        /// Picks the tab caption from the motion types of shown axes. If no axis is shown, the tabs
        /// stay empty and the PTP label visibility keeps its previous value.
        /// </summary>
        void SetLabelsAccordingToPtpOrJog()
        {
            bool isPtp = false;
            bool isJog = false;
            foreach (AxisSelector selector in _SelectorsList.Where(d => d.IsShow))
            {
                if (selector.MotionType == 0)
                    isPtp = true;
                else if (selector.MotionType == 1)
                    isJog = true;
            }

            // The caption is rebuilt from scratch each time, so there is only one tab button.
            TAB_Buttons.ClearButtons();
            if (isPtp && isJog)
            {
                TAB_Buttons.AddButton("Point to Point and Jogging motions");
                TAB_Buttons.ClickButton("Point to Point and Jogging motions");
                CTRL_AxisMotions.PTP_LabelsVisibility = Visibility.Visible;
            }
            else
            {
                if (isPtp)
                {
                    TAB_Buttons.AddButton("Point to Point motions");
                    TAB_Buttons.ClickButton("Point to Point motions");
                    CTRL_AxisMotions.PTP_LabelsVisibility = Visibility.Visible;
                }
                else if (isJog)
                {
                    TAB_Buttons.AddButton("Jogging motions");
                    TAB_Buttons.ClickButton("Jogging motions");
                    CTRL_AxisMotions.PTP_LabelsVisibility = Visibility.Hidden;
                }
            }
        }
        
        /// <summary>
        /// Shows and connects, or hides and disconnects, the label, status and motion parts of one
        /// axis together, then tells the host that the set of shown axes changed.
        /// </summary>
        private void IsShowChangedEventHandler(int axisIdx, bool isShow)
        {
            if (isShow)
            {
                _LabelsList[axisIdx].Visibility = Visibility.Visible;
                _StatusesList[axisIdx].Visibility = Visibility.Visible;
                _StatusesList[axisIdx].Connect();
                _MotionsList[axisIdx].Visibility = Visibility.Visible;
                _MotionsList[axisIdx].Connect();
            }
            else
            {
                _LabelsList[axisIdx].Visibility = Visibility.Hidden;
                _StatusesList[axisIdx].Visibility = Visibility.Hidden;
                _StatusesList[axisIdx].Disconnect();
                _MotionsList[axisIdx].Visibility = Visibility.Hidden;
                _MotionsList[axisIdx].Disconnect();
            }

            if (ShowAxisChanged != null) ShowAxisChanged();
        }

        private void HideControls()
        {
            // Whole groups are collapsed to take no layout space, while single rows are only
            // hidden.
            CTRL_AxisSelectors.SelectorsVisibility = Visibility.Collapsed;
            CTRL_AxisStatuses.LabelsVisibility = Visibility.Collapsed;
            CTRL_AxisStatuses.StatusesVisibility = Visibility.Collapsed;
            CTRL_AxisStatuses.BadFPGAStatus.Visibility = Visibility.Collapsed;
            CTRL_AxisMotions.MotionsVisibility = Visibility.Collapsed;

            // Assumes the labels, statuses and motions lists are at least as long as the selectors
            // list.
            for (int i = 0; i < _SelectorsList.Count; i++)
            {
                _LabelsList[i].Visibility = Visibility.Hidden;
                _StatusesList[i].Visibility = Visibility.Hidden;
                _MotionsList[i].Visibility = Visibility.Hidden;
            }
        }

        #endregion

        /// <summary>
        /// Reapplies the active state on the current axis with the new button visibility; other
        /// axes are unaffected.
        /// </summary>
        private void HideMotionButtons_OnClick(object sender, RoutedEventArgs e)
        {
            bool isShowMotion = !(CHECKB_HideMotionButtons.IsChecked == true) && _IsStatusView == false;
            _LabelsList[_AxisIdx].SetIsActive(true, isShowMotion);
            _StatusesList[_AxisIdx].SetIsActive(true, isShowMotion);
            _MotionsList[_AxisIdx].IsShowMotionButtons = isShowMotion;
        }

        private void BTN_RefreshAll_OnClick(object sender, RoutedEventArgs e)
        {
            RefreshAll();
        }

        private void BTN_ApplyAll_OnClick(object sender, RoutedEventArgs e)
        {
            ApplyAll();
        }
    }
}
