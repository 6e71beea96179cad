/*
 * Drives a wizard page whose visible fields depend on two other pages: the system-structure page
 * and the controller/amplifier page. Each is assigned through a setter that subscribes to its
 * refresh event. Each refresh collapses every variable panel, then reopens only those that suit
 * the motor type, feedback location and controller type, and reports whether the page is complete.
 * Every combo and text box under SP_Main re-checks completeness when it changes. Saving, loading
 * and reporting go to WizardPageHelper over SP_Main, using the class name as the XML node.
 */
using SyvaZo.Services;
using FeedbackLib;
using PCSuiteCommons;
using PCSuiteControls;
using QualaTix;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using DesignLib;

namespace PCSuite.Wizards.Config
{
	public partial class ConfigFeedbackLimits : StyledUserControl, IWizardPage
	{
		private readonly WizardPageHelper _WizardPageHelper = new WizardPageHelper();
		private ConfigSystemStructure _SystemStructure;
		private ConfigControllerAmplifier _ControllerAmplifier;
		/// <summary>
		/// Keeps the port selection across rebuilds of the port combos. It starts at 0, so the
		/// first build selects "A".
		/// </summary>
		private int _PrevSelectedRLSIdx;
		private int _PrevSelectedFLSIdx;

		public ConfigSystemStructure SystemStructure
		{
			private get { return _SystemStructure; }
			// Refresh reads both this page and ControllerAmplifier, so both must be assigned
			// before either page raises its refresh event.
			set
			{
				_SystemStructure = value;
				_SystemStructure.RefreshRequiredEvent += Refresh;
			}
		}

		public ConfigControllerAmplifier ControllerAmplifier
		{
			private get { return _ControllerAmplifier; }
			set
			{
				_ControllerAmplifier = value;
				_ControllerAmplifier.RefreshRequiredEvent += RefreshControllerAmplifier;
			}
		}

		public ConfigFeedbackLimits()
		{
			InitializeComponent();
			// Nothing variable shows until the first Refresh.
			CollapseVariableControls();

			// The port combos are wired here while still empty, so they still trigger completeness
			// checks once RefreshControllerAmplifier fills them.
			foreach (var control in _WizardPageHelper.FindVisualChildren<ComboBox>(SP_Main))
			{
				control.SelectionChanged += CBOX_AnySelectionChanged;
				control.GotFocus += ControlOnGotFocus;
			}

			foreach (var control in _WizardPageHelper.FindVisualChildren<TextBox>(SP_Main))
			{
				control.TextChanged += TBOX_AnyOnTextChanged;
				control.GotFocus += ControlOnGotFocus;
			}
		}

		#region IWizardPage members

		public int PageIndex { get; set; }
		public HelpFrame HelpFrame { get; set; }

		public string PageXmlNode
		{
			get { return GetType().Name; }
		}

		public void ClearControls()
		{
			_WizardPageHelper.CleanAllControls(SP_Main, PageIndex);
		}

		public void WriteToXML(System.Xml.XmlTextWriter writer)
		{
			_WizardPageHelper.WritePageToXml(writer, SP_Main, PageXmlNode);
		}

		public void ReadFromXML(XmlHandler reader, string xmlRoot)
		{
			System.Xml.XmlNodeList configNodes = reader.GetXmlNodeByName(xmlRoot + "/" + PageXmlNode);
			// A missing or duplicated node leaves the controls as they are.
			if (configNodes.Count != 1)
			{
				return;
			}

			_WizardPageHelper.ReadPageFromXml(configNodes[0], SP_Main);

			// Setting IsChecked from loaded data does not raise Click, so the handlers are called
			// directly to reapply the limit-switch panel visibility.
			CHECKB_SysIncludesRLS_OnClick(null, null);
			CHECKB_SysIncludesFLS_OnClick(null, null);
			_WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
		}

		public void WriteReport(StreamWriter writer)
		{
			_WizardPageHelper.WriteReport(writer, SP_Main, PageXmlNode);
		}

		private void ControlOnGotFocus(object sender, RoutedEventArgs routedEventArgs)
		{
			// Drops everything up to the first underscore: "CBOX_EncoderType" gives "EncoderType:
			// NA" and "SITB_RLS_InputNumber_AG300" gives "RLS_InputNumber_AG300: NA". A name with
			// no underscore is used whole. HelpFrame must be set before any control gets focus.
			string controlName = ((FrameworkElement)sender).Name;
			int idx = controlName.IndexOf('_');
			if (idx >= 0)
				controlName = controlName.Substring(idx + 1);

			HelpFrame.SetContent(controlName + ": NA");
		}

		#endregion

		private void Refresh()
		{
			CollapseVariableControls();

			LBL_ControllerType.Content = string.Format("(for {0}, {1})",
													   _SystemStructure.ControllerTypeStr != "" ? _SystemStructure.ControllerTypeStr : "Missing Controller data",
													   _ControllerAmplifier.ControllerPN != "" ? _ControllerAmplifier.ControllerPN : "Missing Master unit P/N ");

			bool RLSFLSConnectedBool = (CHECKB_SysIncludesRLS.IsChecked ?? false) || (CHECKB_SysIncludesFLS.IsChecked ?? false);

			// With no motor type and no external amplifier, no feedback fields appear. The page is
			// incomplete unless a limit switch is checked, in which case the code continues to the
			// switch panels.
			if ((SystemStructure.MotorTypeIdx == -1) && !SystemStructure.IsExternalPDAmplifier)
			{
				if (!RLSFLSConnectedBool)
				{
					WizardPageHelper.PageCompletenessChangedEvent?.Invoke(PageIndex, false);
					return;
				}
			}
			else if (_SystemStructure.IsMotorRotaryStepperOL)
			{
				// An open-loop stepper needs no feedback, so the page counts as complete when
				// neither limit switch is checked.
				TBLOCK_NoFeedbackOL.Visibility = Visibility.Visible;
				if (!RLSFLSConnectedBool)
				{
					WizardPageHelper.PageCompletenessChangedEvent?.Invoke(PageIndex, true);
					return;
				}
			}
			else
			{
				SP_EncoderType.Visibility = Visibility.Visible;

				// With an external amplifier, only the encoder type is asked. The sub-type, signal
				// and resolution panels stay collapsed.
				if (!SystemStructure.IsExternalPDAmplifier)
				{
					SetEncoderTypeDiffOrSingleVisibility();
					SetFeedbackLocationCombo();
				}
			}

			SetRLS();
			SetFLS();
			_WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
		}

		private void RefreshControllerAmplifier()
		{
			// Items.Clear resets SelectedIndex to -1, so the index is saved first. A -1 is never
			// saved, so an earlier choice survives a refresh where the combo was empty.
			if (CBOX_RLS_InputFromPort_Centrali.SelectedIndex != -1)
				_PrevSelectedRLSIdx = CBOX_RLS_InputFromPort_Centrali.SelectedIndex;
			if (CBOX_FLS_InputFromPort_Centrali.SelectedIndex != -1)
				_PrevSelectedFLSIdx = CBOX_FLS_InputFromPort_Centrali.SelectedIndex;

			CBOX_RLS_InputFromPort_Centrali.Items.Clear();
			CBOX_FLS_InputFromPort_Centrali.Items.Clear();

			LBL_ControllerType.Content = string.Format("(for {0}, {1})",
													   _SystemStructure.ControllerTypeStr != "" ? _SystemStructure.ControllerTypeStr : "Missing Controller data",
													   _ControllerAmplifier.ControllerPN != "" ? _ControllerAmplifier.ControllerPN : "Missing Master unit P/N ");

			// Ports are offered only when the part number contains "MAS01-4A". Otherwise both
			// combos stay empty and the saved indices are kept.
			if (_ControllerAmplifier.ControllerPN == "" || !_ControllerAmplifier.ControllerPN.Contains("MAS01-4A"))
				return;

			for (char ch = 'A'; ch <= 'F'; ch++)
			{
				CBOX_RLS_InputFromPort_Centrali.Items.Add(ch.ToString());
				CBOX_FLS_InputFromPort_Centrali.Items.Add(ch.ToString());
			}

			// A saved index of 2, for example, selects "C".
			CBOX_RLS_InputFromPort_Centrali.SelectedIndex = _PrevSelectedRLSIdx;
			CBOX_FLS_InputFromPort_Centrali.SelectedIndex = _PrevSelectedFLSIdx;
		}

		private void SetFeedbackLocationCombo()
		{
			// Any FeedbackLocation other than 0 or 1, or any LoadMotion other than 0 or 1, leaves
			// the label blank and all resolution panels collapsed.
			if (SystemStructure.FeedbackLocation == 0) //On motor
			{
				if (SystemStructure.IsMotorRotary)
				{
					LBL_FeedbackType.Content = Local.FeedbackType_OnMotorRotary;
					SP_OnMotorRotary.Visibility = Visibility.Visible;
				}
				else
				{
					LBL_FeedbackType.Content = Local.FeedbackType_OnMotorLinear;
					SP_OnMotorLinear.Visibility = Visibility.Visible;
				}
			}
			else if (SystemStructure.FeedbackLocation == 1) //On load
			{
				if (SystemStructure.LoadMotion == 0) //Rotary
				{
					LBL_FeedbackType.Content = Local.FeedbackType_OnLoadRotary;
					SP_OnLoadRotary.Visibility = Visibility.Visible;
				}
				else if (SystemStructure.LoadMotion == 1) //Linear
				{
					LBL_FeedbackType.Content = Local.FeedbackType_OnLoadLinear;
					SP_OnLoadLinear.Visibility = Visibility.Visible;
				}
			}
		}

		#region Event handlers

		private void TBOX_AnyOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
		{
			_WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
		}

		private void CBOX_AnySelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			_WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
		}

		private void CBOX_EncoderType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			SetEncoderTypeDiffOrSingleVisibility();
		}

		private void CHECKB_SysIncludesRLS_OnClick(object sender, RoutedEventArgs e)
		{
			SetRLS();
			CheckIfPageComplete();
		}

		private void CHECKB_SysIncludesFLS_OnClick(object sender, RoutedEventArgs e)
		{
			SetFLS();
			CheckIfPageComplete();
		}

		private void CheckIfPageComplete()
		{
			// The open-loop stepper case with no switches overrides the helper's field check and
			// reports the page complete.
			if (_SystemStructure.IsMotorRotaryStepperOL && ((CHECKB_SysIncludesRLS.IsChecked ?? false) == false)
				&& ((CHECKB_SysIncludesFLS.IsChecked ?? false) == false))
			{
				WizardPageHelper.PageCompletenessChangedEvent?.Invoke(PageIndex, true);
			}
			else
			{
				_WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
			}
		}

		#endregion

		private void SetEncoderTypeDiffOrSingleVisibility()
		{
			// Index 0 is "Incremental" in the markup. "Absolute" or no selection (-1) hides both
			// the sub-type and signal panels.
			SP_IncEncSybType.Visibility = (CBOX_EncoderType.SelectedIndex == 0) ? Visibility.Visible : Visibility.Collapsed;
			SP_IncEncDiffSing.Visibility = (CBOX_EncoderType.SelectedIndex == 0) ? Visibility.Visible : Visibility.Collapsed;
		}

		private void SetRLS()
		{
			if(CHECKB_SysIncludesRLS.IsChecked ?? false)
			{
				// ControllerType 0 opens the Centrali panel and 1 opens the AG300 panel; any other
				// value opens neither. This branch never hides the other controller's panel and
				// relies on CollapseVariableControls at the start of Refresh for that.
				if (_SystemStructure.ControllerType == 0)
					SP_Centrali_RLS.Visibility = Visibility.Visible;
				else if (_SystemStructure.ControllerType == 1)
					SP_AG300_RLS.Visibility = Visibility.Visible;
			}
			else
			{
				SP_Centrali_RLS.Visibility = Visibility.Collapsed;
				SP_AG300_RLS.Visibility = Visibility.Collapsed;
			}
		}

		private void SetFLS()
		{
			if(CHECKB_SysIncludesFLS.IsChecked ?? false)
			{
				if (_SystemStructure.ControllerType == 0)
					SP_Centrali_FLS.Visibility = Visibility.Visible;
				else if (_SystemStructure.ControllerType == 1)
					SP_AG300_FLS.Visibility = Visibility.Visible;
			}
			else
			{
				SP_Centrali_FLS.Visibility = Visibility.Collapsed;
				SP_AG300_FLS.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Only visibility and label text are reset. Checkbox states and entered values are left as
		/// they are, so a refresh keeps the user's answers.
		/// </summary>
		private void CollapseVariableControls()
		{
			LBL_FeedbackType.Content = "";
			SP_EncoderType.Visibility = Visibility.Collapsed;
			SP_IncEncSybType.Visibility = Visibility.Collapsed;
			SP_IncEncDiffSing.Visibility = Visibility.Collapsed;
			SP_OnMotorRotary.Visibility = Visibility.Collapsed;
			SP_OnMotorLinear.Visibility = Visibility.Collapsed;
			SP_OnLoadRotary.Visibility = Visibility.Collapsed;
			SP_OnLoadLinear.Visibility = Visibility.Collapsed;
			TBLOCK_NoFeedbackOL.Visibility = Visibility.Collapsed;

			LBL_ControllerType.Content = "";
			SP_Centrali_RLS.Visibility = Visibility.Collapsed;
			SP_AG300_RLS.Visibility = Visibility.Collapsed;
			SP_Centrali_FLS.Visibility = Visibility.Collapsed;
			SP_AG300_FLS.Visibility = Visibility.Collapsed;
		}

	}
}
