/*
 * Provides a WPF control that edits one homing step and converts it to and from a block of
 * assignments to HomingDef. The combo box index is the step type code. Choosing a type rebuilds
 * the labels, tooltips and visible parameter rows, while types 8, 13 and 14 use their own
 * dedicated panels instead of the generic rows. SetStepByParams fills the control from values read
 * back from the drive, converting sample counts to msec. GetCommandsList validates the inputs and
 * emits ten assignments per step, converting msec back to samples. Edits set IsDataChanged and
 * highlight controls until ClearChangedStatus resets both.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static SyvaZo.CommAPIWrapper;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using GeneralServices;


namespace ToolsLib.Homing
{
    /// <summary>
    /// This user control defines a single homing step.
    /// For indices:
    ///     Step index starts from 1
    ///     Param index starts from 1
    ///     ControlsList index starts from 0
    ///
    /// For descriptions of the Homing Step types and paramteres,
    /// refer to Help "Steps Index" and "Step Type" pages.
    /// </summary>
    public partial class HomingStep : UserControl
    {
        /// <summary>
        /// Generic parameter boxes, where list index 0 is Param 1. Each entry pairs by index with
        /// the row panel in _SPsList, which IsStepValid relies on.
        /// </summary>
        private readonly List<SmartIntTextBox> _ParamsList;
        /// <summary>
        /// Display names ordered by step type code. The list index is both the combo box index and
        /// the value written to the type slot, so entries must keep their order. With 19 entries,
        /// valid codes run from 0 to 18.
        /// </summary>
        public static  List<string>            StepTypes { get; } = new List<string>
        {
            @"End Homing", @"Jog into limit", @"Check that out of limits", @"Relative PTP",
            @"Search for index", @"Move to last pos. of index", @"Set position", @"Wait time",
            @"Motor On/Off", @"Hard stop by motor stuck", @"Hard stop by high error", @"Jog to Home switch change",
			@"Absolute PTP", @"Set pos. software limits", @"Configure Position Lock",
			@"Jog to Lock (index by HW)", @"Move to Lock position", @"Set Motion Mode", "Set Error Mapping\u00A0type"
		};

		/// <summary>
		/// Number of generic parameter boxes a step can show, timeout included. SetStepByParams
		/// requires at least this many read values.
		/// </summary>
		public const int MaxNumOfStepParams     = 8;
        /// <summary>
        /// Count of parameter slots following the type slot in each step's block, so a step takes
        /// one type assignment plus nine parameter assignments: the ten commands of
        /// GetCommandsList.
        /// </summary>
        public const int RealMaxNumOfStepParams = MaxNumOfStepParams + 1;

        /// <summary>
        /// Row panels, each holding a parameter box with its label and units. A row's visibility
        /// decides whether IsStepValid checks the matching box.
        /// </summary>
        private readonly List<StackPanel> _SPsList;
        
        /// <summary>
        /// Indicates that the Homing Step data was changed, but not saved yet.
        /// 
        /// IsDataChanged indicates that the user has changed nonsaved data. 
        ///        (to be used only to prevent leaving without saving. Nothing related with forcing update)
        /// </summary>
	    public bool IsDataChanged   { get; private set; }
        /// <summary>
        /// Raised after a new type selection has rebuilt the layout and cleared the changed status.
        /// </summary>
        public Action StepTypeChangedEvent { get; set; }
        /// <summary>
        /// Raised when the inputs button on the lock panel is clicked; this control only forwards
        /// the request.
        /// </summary>
        public Action OnShowLockSources    { get; set; }

        public string StepTypeStr
        {
            // Returns an empty string while the combo box has no selection (index -1).
            get { return (CBOX_StepType.SelectedIndex >= 0) ? StepTypes[CBOX_StepType.SelectedIndex] : ""; }
        }

        public HomingStep()
	    {
            // Must run first, because the lists built below reference the named XAML elements.
            InitializeComponent();

            _ParamsList = new List<SmartIntTextBox>
			{
                SITB_Param_1, SITB_Param_2, SITB_Param_3, SITB_Param_4, SITB_Param_5, SITB_Param_6, SITB_Param_7,
                SITB_Param_8
            };

            _SPsList = new List<StackPanel>
            {
                SP_Param_1, SP_Param_2, SP_Param_3, SP_Param_4, SP_Param_5, SP_Param_6, SP_Param_7,
                SP_Param_8
	        };

            for (var i = 0; i < StepTypes.Count; ++i)
            {
                // Each entry reads as code and name, e.g. "4 - Search for index". Disabling item 0
                // keeps the user from picking End Homing, though SetStepType can still select it
                // in code.
                CBOX_StepType.Items.Add(new ComboBoxItem
                    {
                        Content  = $"{i} - {StepTypes[i]}",
                        IsEnabled = (i != 0)        // The End Homing step is allowed only as last step of the Homing sequence
                    });
            }

            foreach (var param in _ParamsList)
            {
                // Any edit in a generic box marks the step as unsaved; the event argument is
                // ignored.
                param.DataChangedEvent += _ => { IsDataChanged = true; };
            }
            
            // Radio and check box changes go through OnChecked, which tints the control and sets
            // the changed flag.
            RB_Step8_EnableMotor.Click  += (s, e) => { OnChecked(s as Control); };
            RB_Step8_DisableMotor.Click += (s, e) => { OnChecked(s as Control); };
            SITB_Step8_Timeout.DataChangedEvent += _ => { IsDataChanged = true; };

            CHECKB_Step13_RevPosLim.Checked += (s, e) => { OnChecked(s as Control); };
            CHECKB_Step13_RevPosLim.Unchecked += (s, e) => { OnChecked(s as Control); };
            CHECKB_Step13_FwdPosLim.Checked += (s, e) => { OnChecked(s as Control); };
            CHECKB_Step13_FwdPosLim.Unchecked += (s, e) => { OnChecked(s as Control); };
            // Limit value edits mark the step changed even while their check box is clear.
            SITB_Step13_RevPosLim.DataChangedEvent += _ => { IsDataChanged = true; };
            SITB_Step13_FwdPosLim.DataChangedEvent += _ => { IsDataChanged = true; };

            // Toggling Lock and choosing a polarity are both highlighted as edits.
            CHECK_Step14_Lock.Checked               += (s, e) => { OnChecked(s as Control); };
            CHECK_Step14_Lock.Unchecked             += (s, e) => { OnChecked(s as Control); };
            RB_Step14_Rising.Checked                += (s, e) => { OnChecked(s as Control); };
            RB_Step14_Falling.Checked               += (s, e) => { OnChecked(s as Control); };
            SITB_Step14_Source.DataChangedEvent     += _ => { IsDataChanged = true; };
            SITB_Step14_Timeout.DataChangedEvent    += _ => { IsDataChanged = true; };
            BTN_ShowInputs.Click += (s, e) => { OnShowLockSources?.Invoke(); };

            // The fast-search note starts hidden; the selection handler shows it only for types 4
            // and 5 when lock homing is supported.
            TBLOCK_FastSearch.Visibility = Visibility.Hidden;

            // Default is no new parameters
            for (var i = 4; i < _SPsList.Count; ++i)
            {
                // Rows 5 to 8 start hidden, so before any type is chosen at most the first four
                // generic rows appear.
                _SPsList[i].Visibility = Visibility.Hidden;
            }

            // The dedicated panels for types 8, 13 and 14 stay hidden until the selection handler
            // shows the one that matches.
            SP_Step8 .Visibility   = Visibility.Hidden;
            SP_Step13.Visibility   = Visibility.Hidden;
            SP_Step14.Visibility   = Visibility.Hidden;
        }   // HomingStep

        /// <summary>
        /// Checks only what the selected type uses. Type 8 needs a motor choice and a valid
        /// timeout. Type 13 needs each limit value only when its check box is set. Type 14 needs
        /// polarity, source and timeout only when Lock is enabled. Any other type needs every
        /// generic box whose row is visible. Hidden boxes never fail validation, so types 0 and 2,
        /// which show no rows, are always valid.
        /// </summary>
        public bool IsStepValid()
		{
			if (CBOX_StepType.SelectedIndex == 8) 
			{
                // Both radios unchecked means no motor choice has been made yet, as for a freshly
                // chosen type 8.
                if ((RB_Step8_EnableMotor.IsChecked == false) && (RB_Step8_DisableMotor.IsChecked == false))
                {
                    return false;
                }
                
                if (SITB_Step8_Timeout.IsValid == false)
                {
                    return false;
                }
            }
			else if (CBOX_StepType.SelectedIndex == 13) 
			{
                // A limit box is ignored while its check box is clear, so invalid text there is
                // accepted.
                if ((CHECKB_Step13_RevPosLim.IsChecked == true) && (SITB_Step13_RevPosLim.IsValid == false))
                {
                    return false;
                }

                if ((CHECKB_Step13_FwdPosLim.IsChecked == true) && (SITB_Step13_FwdPosLim.IsValid == false))
                {
                    return false;
                }
            }
            else if (CBOX_StepType.SelectedIndex == 14)
            {
                // With Lock disabled the step is valid whatever the polarity, source or timeout
                // hold, yet GetCommandsList still emits their current values.
                if (CHECK_Step14_Lock.IsChecked == true)
                {
                    if ((RB_Step14_Rising.IsChecked == false) && (RB_Step14_Falling.IsChecked == false))
                    {
                        return false;
                    }
                    
                    if (SITB_Step14_Source.IsValid == false)
                    {
                        return false;
                    }

                    if (SITB_Step14_Timeout.IsValid == false)
                    {
                        return false;
                    }
                }
            }
			else
			{
				// Relies on the two lists being parallel: if row i is visible, box i must be
				// valid.
				for (var i = 0; i < _SPsList.Count; i++)
				{
					if (_SPsList[i].Visibility == Visibility.Visible)
					{
					    if (_ParamsList[i].IsValid == false)
					    {
					        return false;
					    }
					}
				}
			}

			return true;
		}   // IsStepValid
        
		/// <summary>
		/// Out-of-range codes such as -1 or 19 fall back to type 1 instead of throwing. Selecting
		/// type 0 disables the combo box, and this method never re-enables it, even for a later
		/// non-zero type.
		/// </summary>
		public void SetStepType(int stepType)
		{
            if ((stepType < 0) || (stepType >= StepTypes.Count))
            {
                stepType = 1;   // Arbitrary valid type, if stepType is invalid
            }

			// Assigning SelectedIndex lets the selection handler below rebuild the rows for the
			// new type.
			CBOX_StepType.SelectedIndex = stepType;

            // The End Homing step type can't be changed by the user
			if (stepType == 0)
			{
				CBOX_StepType.IsEnabled = false;
			}
		}	// SetStepType

        /// <summary>
        /// Get the FW commands of this step
        /// </summary>
        /// <param name="stepIndex">0-based step index</param>
        /// <param name="samplingRate">Drive's SamplingRate (for actions based on samples, like calculating the timeout in samples)</param>
        /// <param name="throwOnUnsupported">Indicates to through exception when feature is unsupported by connected controller, or not.</param>
        /// <returns>Either a list of 10 commands or null (skip reading this step)</returns>
        public List<string> GetCommandsList(int stepIndex, int samplingRate, bool throwOnUnsupported)
        {
            // An invalid step yields null instead of a partial block.
            if (IsStepValid() == false)
            {
                return null;
            }

            var fwCmdsList = new List<string>();

            // "Home setup" command
            var arrIdx = (stepIndex * 10) + 1;      // Each step has 10 commands
            // This count excludes the timeout. It is -1 for types 0 and 2, 0 for Wait time, and up
            // to 7 for type 9.
            var numOfParams = GetNumOfStepParamsNoTimeout(CBOX_StepType.SelectedIndex);
            var stepType = CBOX_StepType.SelectedIndex;

            if (throwOnUnsupported)
            {
                // Codes above 13 (steps 14 to 18) need lock homing support, and codes above 16 (17
                // and 18) also need their own support flag. For example, type 17 throws if either
                // flag is false. With throwOnUnsupported false, the commands are produced anyway.
                if (((stepType > 13) && (IdentityContainer.HomingByLock_Supported == false)) ||
                    ((stepType > 16) && (IdentityContainer.HomingSteps_17_18_Supported == false)))
                {
                    throw new Exception($"Homing step '{StepTypes[stepType]}' isn't supported by connected controller FW");
                }
            }

            // Slots are numbered from 1, so step index 0 covers HomingDef[1] to [10] and step
            // index 2 covers [21] to [30]. The type takes the first slot and the parameters follow
            // from the incremented arrIdx.
            fwCmdsList.Add($"HomingDef[{arrIdx}]={stepType}");
            ++arrIdx;

            // For the special steps, handle them differently
            if (stepType == 8)
            {
                // Type 8 writes the motor state as 1 or 0, then the timeout converted from msec to
                // samples. numOfParams is 1 for this type, so after the increment below the zero
                // padding starts right after these two slots.
                fwCmdsList.Add($"HomingDef[{arrIdx}]={((RB_Step8_EnableMotor.IsChecked == true) ? 1 : 0)}");
                fwCmdsList.Add($"HomingDef[{arrIdx + 1}]={SITB_Step8_Timeout.Value.MsecToSamples(samplingRate)}");
            }
            else if (stepType == 13)
            {
                // Type 13 fills five slots: reverse flag, reverse limit, forward flag, forward
                // limit, and a zero in the fifth slot. The padding then covers slots 5 to 8.
                fwCmdsList.Add($"HomingDef[{arrIdx}]={((CHECKB_Step13_RevPosLim.IsChecked == true) ? 1 : 0)}");
                fwCmdsList.Add($"HomingDef[{arrIdx + 1}]={SITB_Step13_RevPosLim.Value}");
                fwCmdsList.Add($"HomingDef[{arrIdx + 2}]={((CHECKB_Step13_FwdPosLim.IsChecked == true) ? 1 : 0)}");
                fwCmdsList.Add($"HomingDef[{arrIdx + 3}]={SITB_Step13_FwdPosLim.Value}");
                fwCmdsList.Add($"HomingDef[{arrIdx + 4}]=0");
            }
            else if (stepType == 14)
            {
                // Polarity travels in the sign of the source: Falling negates it, so source 3 is
                // sent as -3, while Rising sends 3. SetStepByParams reverses this with Math.Abs
                // and the sign test.
                var lock_src = SITB_Step14_Source.Value;
                if (RB_Step14_Falling.IsChecked == true)
                {
                    lock_src *= -1;
                }

                // The slot order is lock flag, signed source, then timeout in samples. numOfParams
                // is 2 here, so the padding starts at slot 3.
                fwCmdsList.Add($"HomingDef[{arrIdx    }]={((CHECK_Step14_Lock.IsChecked == true) ? 1 : 0)}");
                fwCmdsList.Add($"HomingDef[{arrIdx + 1}]={lock_src}");
                fwCmdsList.Add($"HomingDef[{arrIdx + 2}]={SITB_Step14_Timeout.Value.MsecToSamples(samplingRate)}");
            }
            else
            {
                // Up to 8 steps' parameters
                for (var j = 0; j < numOfParams; ++j)
                {
                    // Only type 9's sixth box (stuck time) is converted to samples; every other
                    // generic value is sent as typed.
                    var parameter = ParamNeedsSampleRateScaling(stepType, j)
                        ? _ParamsList[j].Value.MsecToSamples(samplingRate)
                        : _ParamsList[j].Value;

                    fwCmdsList.Add($"HomingDef[{arrIdx + j}]={parameter}");
                }

                // Next command is the timeout, after all the "real" parameters
                if (numOfParams >= 0)
                {
                    // For Wait time (numOfParams 0) the timeout slot is the first box, so the wait
                    // itself is converted to samples. For types 0 and 2 (-1), no timeout is
                    // written.
                    fwCmdsList.Add($"HomingDef[{arrIdx + numOfParams}]={_ParamsList[numOfParams].Value.MsecToSamples(samplingRate)}");
                }
            }

            // Rest of commands are 0
            ++numOfParams;
            // After the increment, numOfParams counts the parameter slots already written. The
            // padding fills the rest up to index 8, so every type yields ten commands. For
            // example, type 2 writes its type and nine zeros.
            for (var j = numOfParams; j < RealMaxNumOfStepParams; ++j)
            {
                fwCmdsList.Add($"HomingDef[{arrIdx + j}]=0");
            }

            return fwCmdsList;
        }   // GetCommandsList

        /// <summary>
        /// This method should get a StepType and params list from homingDialog NVMemory read - and show it.
        /// It will make sure StepType selection index reflects the Type and params values are set in corresponding places.
        /// </summary>
	    public void SetStepByParams(int stepType, List<int> paramsArr, bool isClearChangedStatus, int samplingRate)
	    {
            // Rejects codes outside 0 to 18 and value lists shorter than eight entries, since type
            // 9 reads up to index 7. Because of this check, SetStepType's fallback to type 1 is
            // never reached from here.
            if ((stepType < 0) || (stepType >= StepTypes.Count) || (paramsArr.Count < MaxNumOfStepParams))
            {
                throw new Exception("Invalid Homing SetStepByParams() usage!");
            }

            // Selects the type before any value is written, because the selection handler in this
            // class blanks every generic box while building the layout.
            SetStepType(stepType);
            var numOfParams   = GetNumOfStepParamsNoTimeout(stepType);

            // For the special steps, handle them differently
            if (stepType == 8)
            {
                // Any motor value other than 1 shows as Disable, for example 0 or 2.
                if (paramsArr[0] == 1)
                {
                    RB_Step8_EnableMotor.IsChecked  = true;
                }
                else
                {
                    RB_Step8_DisableMotor.IsChecked = true;
                }
                SITB_Step8_Timeout.Value = paramsArr[1].SamplesToMsec(samplingRate);
            }

            // This check and the one for type 8 are separate ifs, so only type 14 skips the
            // generic fill below. For types 8 and 13, the generic boxes behind the collapsed
            // scroll area are filled as well.
            if (stepType == 13)
            {
                // Any non-zero flag counts as set.
                CHECKB_Step13_RevPosLim.IsChecked = (paramsArr[0] != 0);
                SITB_Step13_RevPosLim  .Value     = paramsArr[1];
                CHECKB_Step13_FwdPosLim.IsChecked = (paramsArr[2] != 0);
                SITB_Step13_FwdPosLim  .Value     = paramsArr[3];
            }

            if (stepType == 14)
            {
                CHECK_Step14_Lock.IsChecked = (paramsArr[0] != 0);
                // The box shows only the magnitude; the polarity radios carry the sign. Zero or
                // positive means Rising, negative means Falling.
                SITB_Step14_Source.Value    = Math.Abs(paramsArr[1]);
                if (paramsArr[1] >= 0)
                {
                    RB_Step14_Rising.IsChecked  = true;
                }
                else
                {
                    RB_Step14_Falling.IsChecked = true;
                }
                SITB_Step14_Timeout.Value = paramsArr[2].SamplesToMsec(samplingRate);
            }
            else
            {
                // Up to 8 steps' parameters
                for (var j = 0; j < numOfParams; ++j)
                {
                    // Uses the same rule as GetCommandsList: only type 9's stuck time is read back
                    // from samples to msec.
                    _ParamsList[j].Value = ParamNeedsSampleRateScaling(stepType, j)
                        ? paramsArr[j].SamplesToMsec(samplingRate)
                        : paramsArr[j];
                }

                if (numOfParams >= 0)
                {
                    // For Motion Mode and Map Type, the timeout box is forced to 0 rather than
                    // converting a read value. Other types convert the slot after their real
                    // parameters; type 1, for example, reads its timeout from paramsArr[3].
                    var timeout =
                        ((stepType == 17) || (stepType == 18))
                             ? 0
                             : paramsArr[numOfParams].SamplesToMsec(samplingRate);

                    _ParamsList[numOfParams].Value = timeout;
                }

                ++numOfParams;

                // Clear other params
                for (var j = numOfParams; j < MaxNumOfStepParams; ++j)
                {
                    _ParamsList[j].Text = "";
                }
            }

            // Passing true resets the flag and highlights after this programmatic fill, so loaded
            // values do not count as unsaved edits.
            if (isClearChangedStatus)
            {
                ClearChangedStatus();
            }
        }	// SetStepByParams

		/// <summary>
		/// Returns how many parameters come before the timeout slot in a step's block. It is 3 for
		/// types 1, 3, 4, 5, 11, 12, 15 and 16, and 7 for type 9. It is 0 for Wait time, and -1 for
		/// type 2, type 0 and any unknown code, which have neither parameters nor timeout. Both
		/// GetCommandsList and SetStepByParams place the timeout at this index.
		/// </summary>
		public static int GetNumOfStepParamsNoTimeout(int stepType)
		{
			var ret = 2;
			switch (stepType)
			{
				case 1: case 3: case 4: case 5: case 11: case 12: case 15: case 16:
					ret = 3; break;

				case 14:
					ret = 2; break;

				case 6: case 8: case 17: case 18:
					ret = 1; break;

				case 7:
					ret = 0; break;

				case 9:
					ret = 7; break;

				case 10:
					ret = 5; break;

				case 13:
					ret = 4; break;

				case 2:
					ret = -1; break;

				default:
					return -1;
			}
			return ret;
		}	// GetNumOfStepParamsNoTimeout

		/// <summary>
		/// Resets the unsaved flag and removes the edit highlighting. Box foregrounds return to
		/// normal, and the radio and check boxes that OnChecked tinted get a white background
		/// again.
		/// </summary>
		public void ClearChangedStatus()
		{
            IsDataChanged = false;
		    
		    foreach (var param in _ParamsList)
		    {
		        param.SetNormalForeground();
		    }
		    
		    RB_Step8_EnableMotor.Background       = Brushes.White;
			RB_Step8_DisableMotor.Background      = Brushes.White;
			SITB_Step8_Timeout.SetNormalForeground();

            CHECKB_Step13_RevPosLim.Background    = Brushes.White;
            CHECKB_Step13_FwdPosLim.Background    = Brushes.White;
            SITB_Step13_RevPosLim.SetNormalForeground();
            SITB_Step13_FwdPosLim.SetNormalForeground();

            CHECK_Step14_Lock.Background          = Brushes.White;
            RB_Step14_Rising.Background           = Brushes.White;
            RB_Step14_Falling.Background          = Brushes.White;
            SITB_Step14_Source .SetNormalForeground();
            SITB_Step14_Timeout.SetNormalForeground();
        }	// ClearChangedStatus

        /// <summary>
        /// True only for type 9's sixth parameter (index 5, stuck time), the one non-timeout
        /// generic value converted between msec and samples.
        /// </summary>
        private static bool ParamNeedsSampleRateScaling(int typeIdx, int paramIdx)
		{
			return (typeIdx == 9) && (paramIdx == 5);
		}	// ParamNeedsSampleRateScaling

        /// <summary>
        /// Shared by every radio and check box hook. It tints the control blue to mark it edited
        /// and sets the flag; ClearChangedStatus undoes both.
        /// </summary>
        private void OnChecked(Control ctrl)
        {
            ctrl.Background  = Commons.CLR_Blue;
	        IsDataChanged    = true;
        }	// OnChecked

        /// <summary>
        /// Rebuilds the editor for the newly selected type. It hides every generic row and blanks
        /// each box, then sets the description, tooltips, signed boxes, labels, units and visible
        /// rows for that type. It ends by clearing the changed status and raising
        /// StepTypeChangedEvent, so a type change alone leaves the step unflagged.
        /// </summary>
        private void CBOX_StepTyp_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var curType = CBOX_StepType.SelectedIndex;
			TBLOCK_FastSearch.Visibility = Visibility.Hidden;

			foreach (var panel in _SPsList)
			{
				 panel.Visibility  = Visibility.Hidden;
			}

			foreach (var sitb in _ParamsList)
			{
				sitb.Text	        = "";
				sitb.ToolTip        = "";
				// Boxes accept only positive values unless a case below sets IsPosOnly false. That
				// is done for signed inputs such as a speed whose sign gives the direction, or a
				// position.
				sitb.IsPosOnly      = true;         // Assume positive values
			}

            var isStep8  = (curType == 8);
            var isStep13 = (curType == 13);
            var isStep14 = (curType == 14);

            // Uses Collapsed rather than Hidden, so the dedicated panel takes over the space of
            // the generic rows.
            SV_Params.Visibility   = (isStep8 || isStep13 || isStep14) ? Visibility.Collapsed : Visibility.Visible;
            SP_Step8.Visibility    = isStep8  ? Visibility.Visible : Visibility.Collapsed;
            SP_Step13.Visibility   = isStep13 ? Visibility.Visible : Visibility.Collapsed;
            SP_Step14.Visibility   = isStep14 ? Visibility.Visible : Visibility.Collapsed;

            TBLOCK_StepDescription.Text = "";
			
			switch (curType)
			{
				case 1:		// Jog into limit
					TBLOCK_StepDescription.Text = "Command the motor to move until hitting RLS or FLS. Motion direction is according to the Speed sign.";
					SITB_Param_1.IsPosOnly = false;
					SITB_Param_1.ToolTip		= "Speed to use during this step. Its sign define the direction of the motion and if RLS or FLS is searched for";
					SITB_Param_2.ToolTip		= "Acceleration and deceleration to use during this step";
					SITB_Param_3.ToolTip		= "Emergency deceleration to use during this step, i.e. after reaching the RLS or FLS";
					SITB_Param_4.ToolTip		= "Timeout for this step. Homing will fail if the step is not completed within this timeout value";
					break;

				case 2:		// Check that out of limits
					TBLOCK_StepDescription.Text = "Check if indeed both RLS and FLS are not activated. Exit the homing process if one of them is activated.";
					break;

				case 3:		// Relative PTP
					TBLOCK_StepDescription.Text = "Command the motor to perform a relative point to point motion.";
					SITB_Param_1.ToolTip		= "Speed to use during this step. The sign of the Speed has no effect";
					SITB_Param_2.ToolTip		= "Acceleration and deceleration to use during this step";
					SITB_Param_3.IsPosOnly		= false;
					SITB_Param_3.ToolTip		= "Relative distance to move";
					SITB_Param_4.ToolTip		= "Timeout for this step. Homing will fail if the step is not completed within this timeout value";
					break;

				case 4:		// Search for index
					TBLOCK_StepDescription.Text = "Command the motor to move until detecting an index, and then to stop. Motion direction is according to the Speed sign.";
					SITB_Param_1.IsPosOnly = false;
					SITB_Param_1.ToolTip	 = "Speed to use during this step. Its sign define the direction of the motion. Use slow speed to ensure index detection";
					SITB_Param_2.ToolTip	 = "Acceleration and deceleration to use during this step. Use high enough value to ensure stopping as near as required to the index";
					SITB_Param_3.ToolTip	 = "Emergency deceleration to use during this step. Typically not used unless RLS or FLS are unexpectedly reached";
					SITB_Param_4.ToolTip	 = "Timeout for this step. Homing will fail if the step is not completed within this timeout value";

					// FastSearch is enabled
					if (IdentityContainer.HomingByLock_Supported)
					{
						TBLOCK_FastSearch.Visibility = Visibility.Visible;
					}
					break;

				case 5:		// Move to last pos. of index
					TBLOCK_StepDescription.Text = "Command the motor to perform an absolute point to point motion, to the latest captured position of the index.";
					SITB_Param_1.ToolTip		= "Speed to use during this step. The sign of the Speed has no effect";
					SITB_Param_2.ToolTip		= "Acceleration and deceleration to use during this step";
					SITB_Param_3.ToolTip		= "Emergency deceleration to use during this step. Typically not used unless RLS or FLS are unexpectedly reached";
					SITB_Param_4.ToolTip		= "Timeout for this step. Homing will fail if the step is not completed within this timeout value";

					if (IdentityContainer.HomingByLock_Supported)
					{
						TBLOCK_FastSearch.Visibility = Visibility.Visible;
					}
					break;

				case 6:		// Set position
					TBLOCK_StepDescription.Text = "Set the current position of the motor to a user defined value. Typically used as the last step of an homing sequence.";
					SITB_Param_1.IsPosOnly		= false;
					SITB_Param_1.ToolTip		= "The value to set to the position at this location";
					SITB_Param_2.ToolTip		= "Timeout for this step. Homing will fail if the step is not completed within this timeout value";
					break;

				case 7:		// Wait time
					TBLOCK_StepDescription.Text = "Wait time to wait until moving to the next step.";
					SITB_Param_1.ToolTip		= "User defined delay between steps";
					break;

				case 8:		// Motor On/Off
					TBLOCK_StepDescription.Text = "Disables or enables the motor.";
					SITB_Param_1.ToolTip		= "Define the value, 0 or 1, to assign to the MotorOn parameter (to disable or enable the motor, respectively)";
					SITB_Param_2.ToolTip		= "Timeout for this step. Homing will fail if the step is not completed within this timeout value";
					break;

				case 9:		// Hard stop by motor stuck
					TBLOCK_StepDescription.Text = "Jog until hard stop is detected by motor stuck. Assign home position at this point.";
					SITB_Param_1.IsPosOnly = false;
					SITB_Param_1.ToolTip		= "Speed to use during this step. Its sign define the direction of the motion. Use slow speed to avoid heating the hard stop strongly";
					SITB_Param_2.ToolTip		= "Acceleration and deceleration to use during this step";
					SITB_Param_3.ToolTip		= "Emergency deceleration to use during this step. Typically not used unless RLS or FLS are unexpectedly reached";
					SITB_Param_4.ToolTip		= "Velocity threshold to detect reached hard stop";
					SITB_Param_5.ToolTip		= "Current threshold to detect reached hard stop";
					SITB_Param_6.ToolTip		= "Time to wait at low speed and high current until hard stop reached is concluded";
					SITB_Param_7.IsPosOnly = false;
					SITB_Param_7.ToolTip		= "The value to set to the position when hard stop is reached";
					SITB_Param_8.ToolTip		= "Timeout for this step. Homing will fail if the step is not completed within this timeout value";
					break;

				case 10:    // Hard stop by high error
					TBLOCK_StepDescription.Text = "Jog until hard stop is detected by high position error. Assign home position at this point.";
					SITB_Param_1.IsPosOnly = false;
					SITB_Param_1.ToolTip		= "Speed to use during this step. Its sign define the direction of the motion. Use slow speed to avoid heating the hard stop strongly";
					SITB_Param_2.ToolTip		= "Acceleration and deceleration to use during this step";
					SITB_Param_3.ToolTip		= "Emergency deceleration to use during this step. Typically not used unless RLS or FLS are unexpectedly reached";
					SITB_Param_4.ToolTip		= "Position error (absolute value) threshold to detect reached hard stop";
					SITB_Param_5.IsPosOnly = false;
					SITB_Param_5.ToolTip		= "The value to set to the position when hard stop is reached";
					SITB_Param_6.ToolTip		= "Timeout for this step. Homing will fail if the step is not completed within this timeout value";
					break;

				case 11:    // Jog to Home switch change
					TBLOCK_StepDescription.Text = "Jog until home switch toggles its state. Direction defined by Speed sign and Home state.";
					SITB_Param_1.IsPosOnly = false;
					SITB_Param_1.ToolTip		= "Speed to use during this step. Its sign define the direction to use if Home switch is disabled. Inverse direction is used if Home switch is 1";
					SITB_Param_2.ToolTip		= "Acceleration and deceleration to use during this step";
					SITB_Param_3.ToolTip		= "Emergency deceleration to use during this step. Typically not used unless RLS or FLS are unexpectedly reached";
					SITB_Param_4.ToolTip		= "Timeout for this step. Homing will fail if the step is not completed within this timeout value";
					break;

				case 12:	// Absolute PTP
					TBLOCK_StepDescription.Text = "Command the motor to perform an absolute point to point motion.";
					SITB_Param_1.ToolTip		= "Speed to use during this step. The sign of the Speed has no effect";
					SITB_Param_2.ToolTip		= "Acceleration and deceleration to use during this step";
					SITB_Param_3.IsPosOnly		= false;
					SITB_Param_3.ToolTip		= "Absolute target position to move to";
					SITB_Param_4.ToolTip		= "Timeout for this step. Homing will fail if the step is not completed within this timeout value";
					break;

				case 13:	// Set pos. software limits
					TBLOCK_StepDescription.Text = "Provides the means to optionally set the position software limits (RevPLim and/or FwdPLim).";
					SITB_Param_1.ToolTip		= "Specifies whether to set Reverse position software limit (RevPLim). 1 for Yes, 0 for No";
					SITB_Param_2.ToolTip		= "Specifies the Reverse position limit (RevPLim), in counts";
					SITB_Param_2.IsPosOnly = false;
					SITB_Param_3.ToolTip		= "Specifies whether to set Forward position software limit (FwdPLim). 1 for Yes, 0 for No";
					SITB_Param_4.ToolTip		= "Specifies the Forward position limit (FwdPLim), in counts";
					SITB_Param_4.IsPosOnly = false;
					break;

				case 14:    // Configure Position Lock
					TBLOCK_StepDescription.Text = "Configures the Position Lock feature. Refer to 'Feedback/Lock' window for 'Source' value and more details.";
					SITB_Param_1.ToolTip		= "Specifies whether Lock is enabled. 0 to disable the Lock, 1 to enable the Lock. Similar to LockEn";
					SITB_Param_2.ToolTip		= "Defines the Lock source and polarity. Refer to 'Feedback/Lock' window for 'Lock source and polarity' value setting";
					SITB_Param_2.IsPosOnly = false;
					SITB_Param_3.ToolTip		= "Timeout for this step. Homing will fail if the step is not completed within this timeout value";
					break;

				case 15:	// Jog to lock (index by HW)
					TBLOCK_StepDescription.Text = "Jog with the provided motion parameters till Lock happens and Lock position is latched. Then decelerate and stop.";
					SITB_Param_1.ToolTip		= "Jogging speed. The sign is the direction of motion";
					SITB_Param_1.IsPosOnly 		= false;
					SITB_Param_2.ToolTip		= "Acceleration and deceleration to use during this step";
					SITB_Param_3.ToolTip		= "Emergency deceleration to use during this step. Typically not used unless RLS or FLS are unexpectedly reached";
					SITB_Param_4.ToolTip		= "Timeout for this step. Homing will fail if the step is not completed within this timeout value";
					break;

				case 16:	// Move to lock position
					TBLOCK_StepDescription.Text = "Move (using the provided motion parameters) to the last recorded Lock position (LockVal).";
					SITB_Param_1.ToolTip		= "Speed to use during this step. The sign of the Speed has no effect";
					SITB_Param_2.ToolTip		= "Acceleration and deceleration to use during this step";
					SITB_Param_3.ToolTip		= "Emergency deceleration to use during this step. Typically not used unless RLS or FLS are unexpectedly reached";
					SITB_Param_4.ToolTip		= "Timeout for this step. Homing will fail if the step is not completed within this timeout value";
					break;

				case 17:	// Set Motion Mode
					TBLOCK_StepDescription.Text = "Set a value to MotionMode (not allowed in-Motion).\n(not allowed to use the Gearing\u00A0motion\u00A0modes).";
					SITB_Param_1.ToolTip		= "The value to assign to MotionMode\n(not allowed in-Motion; do not use to assign\u00A0Gear\u00A0modes)";
					break;

				case 18:	// Set Map type
					TBLOCK_StepDescription.Text = "Set a value to MapType (not allowed in-Motion).\n'0' disables the feature, 1-3 enables 1D, 2D and 3D Err. Map.";
					SITB_Param_1.ToolTip		= "The value to assign to MapType.\nSet to '0' to disable Error Mapping\nSet to 1-3 to enable 1D, 2D or 3D\u00A0Error\u00A0Mapping\u00A0respectively.\n(not allowed in-Motion)";
					break;

				default:
					break;
			}

			// Unit text for acceleration values: counts/sec followed by a superscript two.
			var acDeaccText = string.Format(@"counts/sec{0}", '\u00B2');

			// This second pass sets labels and units and shows rows. The row count includes the
			// timeout: 4 rows for type 1 (three values plus timeout), all 8 for type 9, and none
			// for types 0 and 2.
			switch (curType)
			{
				// Jog into limit, Search index, Move to last pos of index, Jog to Home switch change, Jog to lock, Move to lock
				case 1: case 4: case 5: case 11: case 15: case 16:
					LBL_Param_1.Content = @"Speed:";
					LBL_Param_2.Content = @"Accel/Decel:";
					LBL_Param_3.Content = @"Emergency Decel:";
					LBL_Param_4.Content = @"Timeout:";
					LBL_Units_1.Content = @"counts/sec";
					LBL_Units_2.Content = acDeaccText;
					LBL_Units_3.Content = acDeaccText;
					LBL_Units_4.Content = @"msec";
					
					for (var i = 0; i < 4; ++i)
					{
						_SPsList[i].Visibility = Visibility.Visible;
					}
					break;

				case 3: case 12:		// Relative PTP / Absolute PTP
					LBL_Param_1.Content = @"Speed:";
					LBL_Param_2.Content = @"Accel/Decel:";
					LBL_Param_3.Content = (curType == 3) ? "Relative distance:" : "Absolute target";
					LBL_Param_4.Content = @"Timeout:";
					LBL_Units_1.Content = @"counts/sec";
					LBL_Units_2.Content = acDeaccText;
					LBL_Units_3.Content = "counts";
					LBL_Units_4.Content = "msec";

					for (var i = 0; i < 4; ++i)
					{
						_SPsList[i].Visibility = Visibility.Visible;
					}
					break;

				case 6:		// Set position
					LBL_Param_1.Content = @"Set Position value:";
					LBL_Param_2.Content = @"Timeout:";
					LBL_Units_1.Content = @"counts";
					LBL_Units_2.Content = "msec";

					SP_Param_1.Visibility = Visibility.Visible;
					SP_Param_2.Visibility = Visibility.Visible;
					break;

				case 7:		// Wait Time
					LBL_Param_1.Content = @"Time to wait";
					LBL_Units_1.Content = @"msec";

					SP_Param_1.Visibility = Visibility.Visible;
					break;

				// The generic rows set here stay inside the collapsed scroll area, since type 8 is
				// edited through its dedicated panel; the same holds for types 13 and 14 below.
				case 8:		// Motor On / Off
					LBL_Param_1.Content = @"MotorOn value:";
					LBL_Param_2.Content = @"Timeout:";
					LBL_Units_1.Content = @"(1/0)";
					LBL_Units_2.Content = @"msec";

					SP_Param_1.Visibility = Visibility.Visible;
					SP_Param_2.Visibility = Visibility.Visible;
					break;

				case 9:     // Hard stop by motor stuck
					LBL_Param_1.Content = @"Speed:";
					LBL_Param_2.Content = @"Accel/Decel:";
					LBL_Param_3.Content = @"Emergency Decel:";
					LBL_Param_4.Content = @"Stuck vel. Threshold:";
					LBL_Param_5.Content = @"Stuck curr. Threshold:";
					LBL_Param_6.Content = @"Stuck time:";
					LBL_Param_7.Content = @"Set position value:";
					LBL_Param_8.Content = @"Timeout:";
					LBL_Units_1.Content = @"counts/sec";
					LBL_Units_2.Content = acDeaccText;
					LBL_Units_3.Content = acDeaccText;
					LBL_Units_4.Content = "counts/sec";
					LBL_Units_5.Content = "mA";
					LBL_Units_6.Content = "msec";
					LBL_Units_7.Content = "counts";
					LBL_Units_8.Content = "msec";

					foreach (var panel in _SPsList)
					{
						panel.Visibility = Visibility.Visible;
					}
					break;

				case 10:    // Hard stop by high error
					LBL_Param_1.Content = @"Speed:";
					LBL_Param_2.Content = @"Accel/Decel:";
					LBL_Param_3.Content = @"Emergency Decel:";
					LBL_Param_4.Content = @"Pos. error Threshold:";
					LBL_Param_5.Content = @"Set position value:";
					LBL_Param_6.Content = @"Timeout:";
					LBL_Units_1.Content = @"counts/sec";
					LBL_Units_2.Content = acDeaccText;
					LBL_Units_3.Content = acDeaccText;
					LBL_Units_4.Content = "counts";
					LBL_Units_5.Content = "counts";
					LBL_Units_6.Content = "msec";

					for (var i = 0; i < 6; ++i)
					{
						_SPsList[i].Visibility = Visibility.Visible;
					}
					break;


				case 13:    // Set pos. software limits
					LBL_Param_1.Content = "Set Reverse pos. limit?";
					LBL_Param_2.Content = "Reverse position limit:";
					LBL_Param_3.Content = "Set Forward pos. limit?";
					LBL_Param_4.Content = "Forward position limit:";
					LBL_Units_1.Content = "(1/0)";
					LBL_Units_2.Content = "counts";
					LBL_Units_3.Content = "(1/0)";
					LBL_Units_4.Content = "counts";

					for (var i = 0; i < 4; ++i)
					{
						_SPsList[i].Visibility = Visibility.Visible;
					}
					break;
					
				case 14:    // Lock Configuration
					LBL_Param_1.Content = "Lock enable/disable?";
					LBL_Param_2.Content = "Lock source and polarity:";
					LBL_Param_3.Content = @"Timeout:";
					LBL_Units_1.Content = "(1/0)";
					LBL_Units_2.Content = "";
					LBL_Units_3.Content = "msec";

					for (var i = 0; i < 3; ++i)
					{
						_SPsList[i].Visibility = Visibility.Visible;
					}
					break;

				// Only the value row is shown for types 17 and 18, so their timeout box stays
				// hidden and IsStepValid never checks it.
				case 17:	// Set Motion Mode
					LBL_Param_1.Content   = "Motion mode:";
					LBL_Units_1.Content   = "";

					SP_Param_1.Visibility = Visibility.Visible;
					break;

				case 18:    // Set map type
					LBL_Param_1.Content   = "Map type:";
					LBL_Units_1.Content   = "";

					SP_Param_1.Visibility = Visibility.Visible;
					break;

				default:
					break;
			}   // switch

			// Clearing before the event means listeners see the new type with no pending changes.
			ClearChangedStatus();
            StepTypeChangedEvent?.Invoke();
        }   // CBOX_StepTyp_OnSelectionChanged
    }   // HomingStep
}   // ToolsLib
