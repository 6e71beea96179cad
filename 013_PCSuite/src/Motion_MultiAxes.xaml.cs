/*
 * Runs the multi-axis page. A column of per-axis selectors decides which axes get a label, a
 * status row and a motion row, and the four lists, read live from the child views, share one index
 * per axis. Connect loads the saved selections, connects the rows of shown axes and marks the
 * current axis active. After that, selector events connect or disconnect single rows and rebuild
 * the tab caption from the mix of shown motion types. AxisChanged moves the active mark and
 * Disconnect hides everything and saves the selections. IsStatusView turns the page into a
 * status-only view and must be set before Connect, because it changes the axis count and the
 * settings prefix that Connect reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PCSuiteControls;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib.MultiAxes;
using QualaTix;
using StatusesLib;
using SyvaZo;
using SyvaZo.Services;


namespace PCSuite
{
    public partial class Motion_MultiAxes : IMainTool, IRecordingTool, IApplyOrRefreshData
    {
        /// <summary>
        /// Set only through IsStatusView. When true, all axes are used instead of motor axes only,
        /// motion controls are collapsed and motion buttons always stay off.
        /// </summary>
        private bool _IsStatusView;
        /// <summary>
        /// LED fed by the status handler with the all-user-program status; each colour change is
        /// turned into the user-program text of the status view.
        /// </summary>
        private readonly Led _LED_UProgErr  = new Led();

        /// <summary>
        /// Prefix under which the selectors save and load their choices; IsStatusView switches it
        /// so the status view keeps its own set of choices.
        /// </summary>
        private string _SaveSettingsPrefix = "MultiAxes";
        
        /// <summary>
        /// Chart handed in by SetGraphicControl, kept so ForfeitGraphicControl(false) can put it
        /// back.
        /// </summary>
        private GraphicViewerControl _GraphicViewerControl;
        /// <summary>
        /// Shown in the chart slot while the chart is forfeited.
        /// </summary>
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();
        
        /// <summary>
        /// Current axis and its index into the selector, label, status and motion lists;
        /// AxisChanged has to use the old index before it overwrites it.
        /// </summary>
        private string _Axis;
        private int   _AxisIdx ;
        /// <summary>
        /// Callback when label is clicked, in order to switch axis
        /// </summary>
        public Action<string> RequestAxisChange        { get; set; }
        /// <summary>
        /// Raised after a selector shows or hides an axis and that axis's rows have been connected
        /// or disconnected.
        /// </summary>
        public Action         ShowAxisChanged          { get; set; }
        

        /// <summary>
        /// Polls the ProgStatAll message into the LED; Connect connects it only when that message
        /// exists.
        /// </summary>
        private readonly StatusHandler _StatusHandler;
        public Motion_MultiAxes()
        {
            InitializeComponent();

            // Placeholder tab so the bar is not empty before Connect; SetLabelsAccordingToPtpOrJog
            // rebuilds it from the shown axes.
            TAB_Buttons.AddButton("Point to Point and Jogging motions", Local.Tab_PtpAndJog);
            TAB_Buttons.ClickButton("Point to Point and Jogging motions"); 
               
            foreach (var selector in Selectors)
            {
                selector.IsShowChangedEvent += IsShowChangedEventHandler;
                // Motion type 0 is passed as true to SetPTP_or_Jog. The tab caption is rebuilt
                // because the mix of shown types may have changed.
                selector.MotionTypeChangedEvent += (axisIdx, motionType) =>
                {
                    MotionAxes[axisIdx].SetPTP_or_Jog(motionType == 0 );
                    SetLabelsAccordingToPtpOrJog();
                };
            }

            foreach (var label in Labels)
            {
                label.RequestAxisChange += axis => RequestAxisChange?.Invoke(axis);
            }

            // A requested target always goes to the current axis row, whichever row raised the
            // request.
            CTRL_AxisMotions.TargetSetRequested   += target => MotionAxes[_AxisIdx].SetTargetByController(target);
            // Each view copies the other's horizontal scroll offset so both scroll together.
            CTRL_AxisMotions.OnHorizontalScroll   += offset => CTRL_AxisStatuses.SetHorizontalScroll(offset);
            CTRL_AxisStatuses.OnHorizontalScroll  += offset => CTRL_AxisMotions.SetHorizontalScroll(offset);

            _LED_UProgErr.LedColorChangedEvent += _ => StatusConverter.SetUserProgTextBlock(_LED_UProgErr , CTRL_AxisStatuses.UserProgStatus);
            _StatusHandler = new StatusHandler("UpdateRate_StatusTools",
                                               null,
                                               new List<GeneralLed>
                                                   {
                                                       new GeneralLed(_LED_UProgErr, GeneralLed.Type.UserProgAll, "ProgStatAll")
                                                   });

            // Everything stays hidden until Connect.
            HideControls();
        }

        public void Connect(string axis)
        {
            _Axis      = axis;
            // _AxisIdx must be a valid index into all four lists, because it is used below without
            // further checks.
            _AxisIdx   = axis.ToAxisIdx() ;
            if (CommAPIWrapper.MessagesContainer.Contains("ProgStatAll"))
            {
                _StatusHandler.Connect(axis, new List<MsgToControlArgs>());
            }
            // The status view counts all axes and the motion view only motor axes. For example,
            // with 8 axes of which 6 are motors, the motion view hides selectors 6 and 7.
            var numberOfAxes = (IsStatusView ? CommAPIWrapper.IdentityContainer.NumberOfAxes : CommAPIWrapper.IdentityContainer.NumOfMotorAxes);
            foreach (var selector in Selectors)
            {
                selector.LoadFromSettings(numberOfAxes , _SaveSettingsPrefix);
            }
            // In motion view the current axis must have a row, so its selector is forced on if the
            // saved choice left it off.
            if (!Selectors[_AxisIdx].IsShow && !_IsStatusView)
            {
                Selectors[_AxisIdx].ForceShow(false);
            }
            
            for (var i = 0; i < Selectors.Count; ++i )
            {
                Selectors[i].Visibility = i < numberOfAxes ? Visibility.Visible : Visibility.Hidden;
                // Selectors past the axis count are hidden and their saved show flag is cleared,
                // so no row is connected for an axis that does not exist.
                if (i >= numberOfAxes && Selectors[i].IsShow )
                {
                    Selectors[i].ForceNotShow();
                }
                
                // Mode and label suffix are set on every row, shown or not, so a later show starts
                // with the saved motion type.
                MotionAxes[i].SetPTP_or_Jog(Selectors[i].MotionType == 0);
                Labels[i].AxisStr     = AxisHelper.AxisPostfix;
                if (Selectors[i].IsShow)
                {
                    Labels[i].Visibility = Visibility.Visible;
                    Statuses[i].Connect();
                    MotionAxes[i].Connect();
                }
            }
            CTRL_AxisSelectors.SelectorsVisibility = Visibility.Visible;
            CTRL_AxisStatuses.LabelsVisibility     = Visibility.Visible;
            CTRL_AxisStatuses.StatusesVisibility   = Visibility.Visible;
            UnitStatHandler.SetUnitStatState( CommAPIWrapper.IdentityContainer.UnitStat , CommAPIWrapper.IdentityContainer.IsCiMaster , CTRL_AxisStatuses.BadFPGAStatus);
            CTRL_AxisMotions.MotionsVisibility     = Visibility.Visible;
            // Motion buttons appear only when the hide box is unchecked and the page is not a
            // status view, and only on the current axis.
            var isShowMotion = (CHECKB_HideMotionButtons.IsChecked != true) && !_IsStatusView;
            Labels[_AxisIdx].SetIsActive( true, isShowMotion);
            Statuses[_AxisIdx].SetIsActive( true, isShowMotion);
            MotionAxes[_AxisIdx].IsShowMotionButtons = isShowMotion;

            // The tab caption is rebuilt last, after every row's motion type has been set.
            SetLabelsAccordingToPtpOrJog();
        }

        public void Disconnect()
        {
            // Hiding first collapses every row, which also empties ActiveMotionAxes.
            HideControls();
            
            _StatusHandler.Disconnect(true);
            
            foreach (var label in Labels)
            {
                label.SetIsActive(false, false);
            }
            foreach (var stat in Statuses)
            {
                stat.Disconnect();
                stat.SetIsActive(false,false);
            }
            foreach (var motion in MotionAxes)
            {
                motion.Disconnect();
                motion.IsShowMotionButtons = false;
            }

            // Selections are saved under the current prefix only while the link still reports
            // connected.
            if (CommAPIWrapper.Instance.IsConnected)
            {
                foreach (var selector in Selectors)
                {
                    selector.SaveToSettings(_SaveSettingsPrefix);
                }
            }
        }

        public void AxisChanged(string axis)
        {
            _Axis = axis;
            var doShowMotionButtons = (CHECKB_HideMotionButtons.IsChecked != true) && !_IsStatusView ;
            _StatusHandler.Axis = axis;
            
            // The old axis is deactivated before _AxisIdx is overwritten. In the other order the
            // previous row would stay marked active.
            MotionAxes[_AxisIdx].IsShowMotionButtons = false;
            Labels[_AxisIdx].SetIsActive(false, doShowMotionButtons);
            Statuses[_AxisIdx].SetIsActive(false, doShowMotionButtons);

            _AxisIdx = axis.ToAxisIdx();
            // Only motor-axis indexes are activated; an index at or past NumOfMotorAxes leaves no
            // row active.
            if (_AxisIdx < CommAPIWrapper.IdentityContainer.NumOfMotorAxes)
            {
                Labels[_AxisIdx].SetIsActive(true, doShowMotionButtons);
                Statuses[_AxisIdx].SetIsActive(true, doShowMotionButtons);
                MotionAxes[_AxisIdx].IsShowMotionButtons = doShowMotionButtons;

                if (_IsStatusView)
                {
                    // With the non-active option checked, the selection is redone so the new
                    // current axis is hidden and all others are shown.
                    if (CTRL_AxisSelectors.IsShowNonAxisChecked )
                    {
                        ShowNonActiveAxis();
                    }
                }
                else
                {
                    // In motion view a shown row is refreshed; a hidden one is forced on instead.
                    if (Selectors[_AxisIdx].IsShow)
                    {
                        MotionAxes[_AxisIdx].RefreshAll();
                    }
                    else
                    {
                        Selectors[_AxisIdx].ForceShow( true);
                    }
                }
            }
        }

        public bool IsStatusView
        {
            get { return _IsStatusView; }
            // Setting true strips the header, tabs, motion rows and chart, switches the settings
            // prefix and hooks the non-active request. Setting false changes only the flag and
            // restores nothing.
            set
            {
                _IsStatusView = value;
                if (!value)
                {
                    return;
                }
                Style = null;
                DP_Main.Margin = new Thickness(0,0,0,0);
                LBL_Header.Visibility = Visibility.Collapsed;
                BORDER_Header.Visibility = Visibility.Collapsed;
                TAB_Buttons.Visibility = Visibility.Collapsed;
                BORDER_Motions.Visibility = Visibility.Collapsed;
                CC_DataRec.Visibility = Visibility.Collapsed;
                _SaveSettingsPrefix = "MultiAxesStatuses";
                CTRL_AxisSelectors.IsStatusMode = true;
                CTRL_AxisSelectors.RequestShowNonActiveAxes += ShowNonActiveAxis;
            }
        }

        #region Implementation of IMainTool

        /// <summary>
        /// Leaving is allowed when no visible motion row has unsaved data; otherwise the modal
        /// dialog's result decides.
        /// </summary>
        public bool IsCanExitPage()
        {
            return !IsDataChanged() || ModalDialogHandler.Instance.Show("Point to Point and Jogging motions",
                                                                        CommonStrings.LooseChanges,
                                                                        EDialogTheme.Icon,
                                                                        Local.Yes,
                                                                        Local.No);
        }

        public bool IsDataChanged()
        {
            // Only Visible motion rows count, so hidden axes never block leaving the page.
            return ActiveMotionAxes.Any(d => d.DataChanged);
        }

        public bool IsAllowedConnected()
        {
            return true;
        }

        public void ViewChanged(string newView)
        {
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
            // The cast throws InvalidCastException for any other type.
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }

        public bool IsGraphicControlEnabledInCurrentView()
        {
            return true;
        }

        /// <summary>
        /// True puts the floating notice in the chart slot; false puts back the chart from
        /// SetGraphicControl.
        /// </summary>
        public void ForfeitGraphicControl(bool doForfeit)
        {
            if (doForfeit)
            {
                CC_DataRec.Content = _FloatingDataRecUsed;
            }
            else
            {
                CC_DataRec.Content = _GraphicViewerControl;
            }
        }

        #endregion

        #region Implementation of IApplyOrRefreshData

        /// <summary>
        /// Only Visible rows are applied, so after Disconnect nothing is.
        /// </summary>
        public void ApplyAll()
        {
            foreach (var motion in ActiveMotionAxes)
            {
                motion.ApplyAll();
            }
        }

        public void RefreshAll()
        {
            foreach (var motion in ActiveMotionAxes)
            {
                motion.RefreshAll();
            }
        }
        #endregion

        /// <summary>
        /// Hides the current axis and shows every other one. For example, with three axes and the
        /// current axis at index 1, selector 1 is forced off and selectors 0 and 2 are forced on if
        /// hidden; selectors already in the wanted state are left alone.
        /// </summary>
        private void ShowNonActiveAxis()
        {
            for (var axisIdx = 0 ; axisIdx < CommAPIWrapper.IdentityContainer.NumberOfAxes ; ++axisIdx)
            {
                if ( (Selectors[axisIdx].Axis == _Axis) && Selectors[axisIdx].IsShow)
                {
                    Selectors[axisIdx].ForceNotShow() ;
                }
                else if ((Selectors[axisIdx].Axis != _Axis) && (!Selectors[axisIdx].IsShow))
                {
                    Selectors[axisIdx].ForceShow(true) ;
                }
            }
        }

        /// <summary>
        /// Counts shown axes by motion type, where 0 is point-to-point and 1 is jogging. One of
        /// each gives the combined tab, and two of type 0 give the point-to-point tab. With no
        /// shown axis the bar stays empty and the PTP label visibility is left unchanged.
        /// </summary>
        private void SetLabelsAccordingToPtpOrJog()
        {
            var isPtpExist = false;
            var isJogExist = false;
            foreach (var selector in Selectors.Where( d=> d.IsShow ))
            {
                if (selector.MotionType == 0)
                {
                    isPtpExist = true;
                }
                else if (selector.MotionType == 1)
                {
                    isJogExist = true;
                }
            }

            TAB_Buttons.ClearButtons();
            if (isPtpExist && isJogExist)
            {
                TAB_Buttons.AddButton("Point to Point and Jogging motions", Local.Tab_PtpAndJog);
                TAB_Buttons.ClickButton("Point to Point and Jogging motions");
                CTRL_AxisMotions.PTP_LabelsVisibility = Visibility.Visible;
            }
            else if ( isPtpExist)
            {
                TAB_Buttons.AddButton("Point to Point motions", Local.Tab_PtpOnly);
                TAB_Buttons.ClickButton("Point to Point motions");
                CTRL_AxisMotions.PTP_LabelsVisibility = Visibility.Visible;
            }
            else if (isJogExist)
            {
                TAB_Buttons.AddButton("Jogging motions", Local.Tab_JogOnly);
                TAB_Buttons.ClickButton("Jogging motions");
                CTRL_AxisMotions.PTP_LabelsVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// A shown axis gets a visible label and connected rows; a hidden one is collapsed and
        /// disconnected. ShowAxisChanged is raised in both cases.
        /// </summary>
        private void IsShowChangedEventHandler(int axisIdx, bool isShow)
        {
            if (isShow)
            {
                Labels[axisIdx].Visibility = Visibility.Visible;
                Statuses[axisIdx].Connect();
                MotionAxes[axisIdx].Connect();
            }
            else
            {
                Labels[axisIdx].Visibility = Visibility.Collapsed;
                Statuses[axisIdx].Disconnect();
                MotionAxes[axisIdx].Disconnect();
            }
            SetLabelsAccordingToPtpOrJog();
            ShowAxisChanged?.Invoke();
        }

        /// <summary>
        /// Hides the child views and collapses each row. Connect makes the views visible again,
        /// along with the labels of shown axes.
        /// </summary>
        private void HideControls()
        {
            CTRL_AxisSelectors.SelectorsVisibility = Visibility.Hidden;
            CTRL_AxisStatuses.LabelsVisibility     = Visibility.Hidden;
            CTRL_AxisStatuses.StatusesVisibility   = Visibility.Hidden;
            CTRL_AxisStatuses.BadFPGAStatus.Visibility = Visibility.Hidden;
            CTRL_AxisMotions.MotionsVisibility     = Visibility.Hidden;
            
            // Selectors.Count is taken as the length of all four lists.
            for (var i = 0; i < Selectors.Count; ++i )
            {
                Labels[i].Visibility  = Visibility.Collapsed;
                Statuses[i].Visibility= Visibility.Collapsed;
                MotionAxes[i].Visibility= Visibility.Collapsed;
            }
        }
        
        /// <summary>
        /// The four lists are read live from the child views and share one index per axis.
        /// </summary>
        private List<AxisLabel>   Labels   { get { return CTRL_AxisStatuses.LabelsList;   } }
        private List<AxisStatuses> Statuses { get { return CTRL_AxisStatuses.StatusesList; } }
        private List<AxisMotions> MotionAxes { get { return CTRL_AxisMotions.MotionsList; } }
        /// <summary>
        /// Builds a new list on each read. Membership depends on visibility, not on the selector's
        /// show flag.
        /// </summary>
        private List<AxisMotions> ActiveMotionAxes { get { return MotionAxes.Where(d => d.Visibility == Visibility.Visible).ToList(); } }
        private List<AxisSelector> Selectors { get { return CTRL_AxisSelectors.SelectorsList; } }

        /// <summary>
        /// Axis names of shown selectors, in list order.
        /// </summary>
        public List<string> SelectedAxes { get { return Selectors.Where(d => d.IsShow).Select(selector => selector.Axis).ToList() ; } }

        /// <summary>
        /// Reapplies the checkbox to the current axis only.
        /// </summary>
        private void HideMotionButtons_OnClick(object sender, RoutedEventArgs e)
        {
            var showMotionButtons = (CHECKB_HideMotionButtons.IsChecked != true) && !_IsStatusView;
            Labels[_AxisIdx].SetIsActive(true, showMotionButtons);
            Statuses[_AxisIdx].SetIsActive( true, showMotionButtons);
            MotionAxes[_AxisIdx].IsShowMotionButtons = showMotionButtons;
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
