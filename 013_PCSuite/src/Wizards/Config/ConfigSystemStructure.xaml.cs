/*
 * Drives the first wizard page as a cascade: choosing a controller reveals its amplifier combo,
 * the amplifier reveals one motor-type combo, and motor type plus load motion reveal one gear
 * combo. Each selection handler collapses the level below it and replays the next level's handler
 * with null arguments, so a change near the top rebuilds everything under it from the current
 * selections. The motor handlers cache the chosen motor's index, text and type flags in public
 * properties for the pages that are given this instance. Every combo and text box also reruns the
 * page completeness check and raises RefreshRequiredEvent, and XML and report I/O goes through
 * WizardPageHelper over SP_Main.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using SyvaZo.Services;
using GeneralServices;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;
using PCSuiteCommons.CustomControls;

namespace PCSuite.Wizards.Config
{
	/// <summary>
	/// Interaction logic for ConfigSystemStructure.xaml
	/// </summary>
	public partial class ConfigSystemStructure : IWizardPage
	{
		/// <summary>
		/// The values of ControllerType: the index in the controller combo, -1 when nothing is
		/// picked.
		/// </summary>
		public static class ControllerTypeEnum
		{
			public const int Unknown = -1;
			public const int Centrali = 0;
			public const int AG300 = 1;
		}

		/// <summary>
		/// The values of AmplifierType: the index in the amplifier combo of the current controller,
		/// -1 when nothing is picked. The last entry of each combo is the external pulse/direction
		/// amplifier (see IsExternalPDAmplifier).
		/// </summary>
		public static class AmplifierTypeEnum
		{
			public const int Unknown = -1;
			public const int CiAmp = 0;
			public const int CiExternalAndCiPd = 1;
			public const int CiExternalAndMPd = 2;
			public const int AG300IntPWM = 0;
			public const int AG300IntLinear = 1;
			public const int ExternalAnalog = 2;
			public const int ExternalPulse = 3;
		}

		/// <summary>
		/// -1 means nothing is picked, and 0 and 1 are the only controller indices the amplifier
		/// logic reacts to.
		/// </summary>
		public int ControllerType { get { return CBOX_ControllerType.SelectedIndex; } }
		/// <summary>
		/// Returns empty when nothing is picked; otherwise it returns the item's Content, so the
		/// combo's items must be ComboBoxItem or the cast throws.
		/// </summary>
		public string ControllerTypeStr
		{
			get
			{
				if (ControllerType == ControllerTypeEnum.Unknown)
					return "";
				return ((ComboBoxItem)CBOX_ControllerType.SelectedItem).Content.ToString();
			}
		}

		/// <summary>
		/// Set on every amplifier change by PrepareAmplifierSelection: true when the active
		/// amplifier combo sits on index 2 for controller 0 or index 3 for controller 1, which also
		/// keeps the motor section hidden.
		/// </summary>
		public bool IsExternalPDAmplifier
		{
			get; private set;
		}

		/// <summary>
		/// Reads only the amplifier combo that belongs to the current controller, so a selection
		/// left in the hidden combo is ignored; e.g. controller 1 with its combo at 2 gives 2, and
		/// any other controller gives -1.
		/// </summary>
		public int AmplifierType
		{ 
			get 
			{
				switch (ControllerType)
				{
					case ControllerTypeEnum.Centrali:
						return CBOX_AmplifierTypeForCentrali.SelectedIndex;
					case ControllerTypeEnum.AG300:
						return CBOX_AmplifierTypeForAG300.SelectedIndex;
					default:
						return AmplifierTypeEnum.Unknown;
				}
			} 
		}
		public string AmplifierTypeStr
		{
			get
			{
				switch (ControllerType)
				{
					case ControllerTypeEnum.Centrali:
						if (AmplifierType == AmplifierTypeEnum.Unknown)
							return "";
						return ((ComboBoxItem)CBOX_AmplifierTypeForCentrali.SelectedItem).Content.ToString();
					case ControllerTypeEnum.AG300:
						if (AmplifierType == AmplifierTypeEnum.Unknown)
							return "";
						return ((ComboBoxItem)CBOX_AmplifierTypeForAG300.SelectedItem).Content.ToString();
					default:
						return "";
				}
			}
		}

		/// <summary>
		/// These motor fields are written only by the motor-type handlers and
		/// SetDefaultMotorParamsValues; MotorTypeIdx is the index within whichever motor combo is
		/// visible, so the same number means different motors under different amplifiers.
		/// </summary>
		public int MotorTypeIdx { get; private set; }
		public string MotorTypeStr { get; private set; }
		public string MotorTypeStrForDB { get; private set; }
		public bool IsMotorRotary { get; private set; }
		public bool IsMotorRotaryBrushless { get; private set; }
		public bool IsMotorRotaryStepper { get; private set; }
		public bool IsMotorRotaryStepperOL { get; private set; }
		public bool IsMotorLinearBrushless { get; private set; }
		/// <summary>
		/// Set true for the CiA, AgPWM and AgLA motor lists and false for EAoCi and EACD.
		/// </summary>
		public bool IsNeedResistInduct { get; private set; }

		public int LoadMotion { get { return CBOX_LoadMotion.SelectedIndex; } }
		public string LoadMotionStr
		{ 
			get
			{
				if (LoadMotion == -1)
					return "";
				return ((ComboBoxItem)CBOX_LoadMotion.SelectedItem).Content.ToString();
			}
		}

		public int FeedbackLocation { get { return CBOX_FeedbackLocation.SelectedIndex; } }
		/// <summary>
		/// Hidden gear combos keep their old selections, so the visibility test decides which one
		/// answers; RefreshGearCombo shows at most one at a time.
		/// </summary>
		public string GearTypeStr
		{
			get
			{
				if (CBOX_GearTypeRR.Visibility == Visibility.Visible && CBOX_GearTypeRR.SelectedIndex >= 0)
					return ((ComboBoxItem) CBOX_GearTypeRR.SelectedItem).Content.ToString();
				if (CBOX_GearTypeRL.Visibility == Visibility.Visible && CBOX_GearTypeRL.SelectedIndex >= 0)
					return ((ComboBoxItem) CBOX_GearTypeRL.SelectedItem).Content.ToString();
				if (CBOX_GearTypeLL.Visibility == Visibility.Visible && CBOX_GearTypeLL.SelectedIndex >= 0)
					return ((ComboBoxItem) CBOX_GearTypeLL.SelectedItem).Content.ToString();
				if (CBOX_GearTypeLR.Visibility == Visibility.Visible && CBOX_GearTypeLR.SelectedIndex >= 0)
					return ((ComboBoxItem) CBOX_GearTypeLR.SelectedItem).Content.ToString();
				return "";
			}
		}
		/// <summary>
		/// Only the RR and LL combos at index 0 count; the RL and LR combos never make this true.
		/// </summary>
		public bool IsNoGear
		{
			get
			{
				return CBOX_GearTypeRR.Visibility == Visibility.Visible && CBOX_GearTypeRR.SelectedIndex == 0 ||
				       CBOX_GearTypeLL.Visibility == Visibility.Visible && CBOX_GearTypeLL.SelectedIndex == 0;
			}
		}
		/// <summary>
		/// Raised after any input change or clear; it may have no subscriber, hence the null checks
		/// before each call.
		/// </summary>
		public Action RefreshRequiredEvent;

		readonly WizardPageHelper _WizardPageHelper = new WizardPageHelper();

		public ConfigSystemStructure()
		{
			InitializeComponent();
			// Hides everything below the controller combo so the page starts with only the first
			// question.
			CollapseVariableControls(true);
			// These handlers are added after InitializeComponent wired the XAML ones, so on a
			// change the visibility cascade runs first and the completeness check sees controls
			// already shown or hidden.
			foreach (var cbox in _WizardPageHelper.FindVisualChildren<ComboBox>(SP_Main))
			{
				cbox.SelectionChanged += CBOX_AnySelectionChanged;
				cbox.GotFocus += ControlOnGotFocus;
			}
			foreach (var tbox in _WizardPageHelper.FindVisualChildren<TextBox>(SP_Main))
			{
				tbox.TextChanged += TBOX_AnyOnTextChanged;
				tbox.GotFocus += ControlOnGotFocus;
			}
			SetDefaultMotorParamsValues();
		}

		public int PageIndex { get; set; }
		public HelpFrame HelpFrame { get; set; }
		public string PageXmlNode { get { return GetType().Name; } }
		/// <summary>
		/// Resets the cached motor fields before clearing the controls, then notifies listeners
		/// once the page is empty.
		/// </summary>
		public void ClearControls()
		{
			SetDefaultMotorParamsValues();
			_WizardPageHelper.CleanAllControls(SP_Main, PageIndex);
			if (RefreshRequiredEvent != null)
				RefreshRequiredEvent();
		}
		public void WriteToXML(System.Xml.XmlTextWriter writer)
		{
			_WizardPageHelper.WritePageToXml(writer, SP_Main, PageXmlNode);
		}
		public void ReadFromXML(XmlHandler reader, string xmlRoot)
		{
			// Zero or several matching nodes leave the page as it is; after a load, completeness
			// is rechecked against the restored values.
			var nodes = reader.GetXmlNodeByName(xmlRoot + "/" + PageXmlNode);
			if (nodes.Count != 1)
				return;
			_WizardPageHelper.ReadPageFromXml(nodes[0], SP_Main);
			_WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
		}
		public void WriteReport(StreamWriter writer)
		{
			_WizardPageHelper.WriteReport(writer, SP_Main, PageXmlNode);
		}
		/// <summary>
		/// Strips the text up to the first underscore, e.g. CBOX_MotorType_Ci_CiA gives
		/// "MotorType_Ci_CiA: NA"; a name with no underscore is used whole. HelpFrame must be set
		/// before any control gets focus.
		/// </summary>
		private void ControlOnGotFocus(object sender, RoutedEventArgs routedEventArgs)
		{
			var controlName = ((FrameworkElement)sender).Name;
			var separatorIdx = controlName.IndexOf("_");
			if (separatorIdx >= 0)
				controlName = controlName.Substring(separatorIdx + 1);
			HelpFrame.SetContent(controlName + ": NA");
		}
		private void CBOX_AnySelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			_WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
			if (RefreshRequiredEvent != null)
				RefreshRequiredEvent();
		}
		private void TBOX_AnyOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
		{
			_WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
			if (RefreshRequiredEvent != null)
				RefreshRequiredEvent();
		}

		private void CHECKB_HasStaticBrake_OnClick(object sender, RoutedEventArgs e)
		{
			_WizardPageHelper.CheckPageCompleteness(SP_Main, PageIndex);
			if (RefreshRequiredEvent != null)
				RefreshRequiredEvent();
		}

		/// <summary>
		/// A -1 controller collapses the page, amplifier included. Otherwise both amplifier combos
		/// are hidden so only this controller's combo shows, and its handler is replayed to rebuild
		/// the motor section. Controllers other than 0 and 1 show an empty amplifier panel.
		/// </summary>
		private void CBOX_ControllerType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (ControllerType == ControllerTypeEnum.Unknown)
			{
				CollapseVariableControls(true);
				return;
			}
			CBOX_AmplifierTypeForCentrali.Visibility = Visibility.Collapsed;
			CBOX_AmplifierTypeForAG300.Visibility = Visibility.Collapsed;
			SP_AmplifierType.Visibility = Visibility.Visible;
			if (ControllerType == ControllerTypeEnum.Centrali)
			{
				CBOX_AmplifierTypeForCentrali.Visibility = Visibility.Visible;
				CBOX_AmplifierTypeForCentrali_OnSelectionChanged(null, null);
				return;
			}
			if (ControllerType == ControllerTypeEnum.AG300)
			{
				CBOX_AmplifierTypeForAG300.Visibility = Visibility.Visible;
				CBOX_AmplifierTypeForAG300_OnSelectionChanged(null, null);
			}
		}
		/// <summary>
		/// Index 2 stops here with the motor section hidden; indices 0 and 1 each show one motor
		/// combo and replay its handler so the motor fields match its current selection.
		/// </summary>
		private void CBOX_AmplifierTypeForCentrali_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!PrepareAmplifierSelection(CBOX_AmplifierTypeForCentrali.SelectedIndex == AmplifierTypeEnum.CiExternalAndMPd))
				return;
			if (CBOX_AmplifierTypeForCentrali.SelectedIndex == AmplifierTypeEnum.CiAmp)
			{
				CBOX_MotorType_Ci_CiA.Visibility = Visibility.Visible;
				CBOX_MotorType_Ci_CiA_OnSelectionChanged(null, null);
				return;
			}
			if (CBOX_AmplifierTypeForCentrali.SelectedIndex == AmplifierTypeEnum.CiExternalAndCiPd)
			{
				CBOX_MotorType_Ci_EAoCi.Visibility = Visibility.Visible;
				CBOX_MotorType_Ci_EAoCi_OnSelectionChanged(null, null);
			}
		}
		/// <summary>
		/// Same pattern, with index 3 stopping early and indices 0, 1 and 2 each revealing their
		/// own motor list.
		/// </summary>
		private void CBOX_AmplifierTypeForAG300_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!PrepareAmplifierSelection(CBOX_AmplifierTypeForAG300.SelectedIndex == AmplifierTypeEnum.ExternalPulse))
				return;
			if (CBOX_AmplifierTypeForAG300.SelectedIndex == AmplifierTypeEnum.AG300IntPWM)
			{
				CBOX_MotorType_Ag_AgPWM.Visibility = Visibility.Visible;
				CBOX_MotorType_Ag_AgPWM_OnSelectionChanged(null, null);
				return;
			}
			if (CBOX_AmplifierTypeForAG300.SelectedIndex == AmplifierTypeEnum.AG300IntLinear)
			{
				CBOX_MotorType_Ag_AgLA.Visibility = Visibility.Visible;
				CBOX_MotorType_Ag_AgLA_OnSelectionChanged(null, null);
				return;
			}
			if (CBOX_AmplifierTypeForAG300.SelectedIndex == AmplifierTypeEnum.ExternalAnalog)
			{
				CBOX_MotorType_Ag_EACD.Visibility = Visibility.Visible;
				CBOX_MotorType_Ag_EACD_OnSelectionChanged(null, null);
			}
		}

		/// <summary>
		/// Shared first step of both amplifier handlers. It records the flag, then either hides the
		/// motor and gear section and clears the motor values while keeping the amplifier picker
		/// (no controller, no amplifier, or the external-PD index) and returns false, or shows the
		/// section with all motor combos hidden so the caller reveals one. Example: controller 1
		/// with amplifier 3 sets the flag and returns false.
		/// </summary>
		private bool PrepareAmplifierSelection(bool isExternalPD)
		{
			IsExternalPDAmplifier = isExternalPD;
			if (ControllerType == ControllerTypeEnum.Unknown || AmplifierType == AmplifierTypeEnum.Unknown || isExternalPD)
			{
				CollapseVariableControls(false);
				SetDefaultMotorParamsValues();
				return false;
			}
			SP_SysStructMoreData.Visibility = Visibility.Visible;
			CollapseMotorTypeCombos();
			return true;
		}

		/// <summary>
		/// Voice coil and linear brushless are stored for the database as the fixed text "Rotary;
		/// Stepper"; every index from 0 up to Motor_LinearDC_BL inclusive counts as rotary, and
		/// voice coil counts as a stepper alongside the open-loop stepper.
		/// </summary>
		private void CBOX_MotorType_Ci_CiA_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			MotorTypeIdx = CBOX_MotorType_Ci_CiA.SelectedIndex;
			// With nothing picked, this resets all motor fields, hides the gear combos and returns.
			if (MotorTypeIdx == -1)
			{
				SetDefaultMotorParamsValues();
				RefreshGearCombo();
				return;
			}
			var isVoiceCoil = MotorTypeIdx == CommonStrings.Motor_VoiceCoil;
			var isLinearBL = MotorTypeIdx == CommonStrings.Motor_LinearDC_BL;
			var isStepperOL = MotorTypeIdx == CommonStrings.Motor_StepperOL;
			MotorTypeStr = ((ComboBoxItem)CBOX_MotorType_Ci_CiA.SelectedItem).Content.ToString();
			MotorTypeStrForDB = isVoiceCoil || isLinearBL ? "Rotary; Stepper" : MotorTypeStr;
			IsMotorRotary = MotorTypeIdx >= 0 && MotorTypeIdx <= CommonStrings.Motor_LinearDC_BL;
			IsMotorRotaryBrushless = MotorTypeIdx == 1;
			IsMotorRotaryStepper = isVoiceCoil || isStepperOL;
			IsMotorRotaryStepperOL = isStepperOL;
			IsMotorLinearBrushless = isLinearBL;
			IsNeedResistInduct = true;
			RefreshGearCombo();
		}
		/// <summary>
		/// Only indices 0 and 1 are rotary here, index 1 is rotary brushless, no entry is a
		/// stepper, and the database text equals the display text.
		/// </summary>
		private void CBOX_MotorType_Ci_EAoCi_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			MotorTypeIdx = CBOX_MotorType_Ci_EAoCi.SelectedIndex;
			if (MotorTypeIdx == -1)
			{
				SetDefaultMotorParamsValues();
				RefreshGearCombo();
				return;
			}
			MotorTypeStr = ((ComboBoxItem)CBOX_MotorType_Ci_EAoCi.SelectedItem).Content.ToString();
			MotorTypeStrForDB = MotorTypeStr;
			IsMotorRotary = MotorTypeIdx == 0 || MotorTypeIdx == 1;
			IsMotorRotaryBrushless = MotorTypeIdx == 1;
			IsMotorRotaryStepper = false;
			IsMotorRotaryStepperOL = false;
			IsMotorLinearBrushless = MotorTypeIdx == CommonStrings.Motor_LinearDC_BL;
			IsNeedResistInduct = false;
			RefreshGearCombo();
		}
		/// <summary>
		/// Same derivation and index meanings as the CiA list.
		/// </summary>
		private void CBOX_MotorType_Ag_AgPWM_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			MotorTypeIdx = CBOX_MotorType_Ag_AgPWM.SelectedIndex;
			if (MotorTypeIdx == -1)
			{
				SetDefaultMotorParamsValues();
				RefreshGearCombo();
				return;
			}
			var isVoiceCoil = MotorTypeIdx == CommonStrings.Motor_VoiceCoil;
			var isLinearBL = MotorTypeIdx == CommonStrings.Motor_LinearDC_BL;
			var isStepperOL = MotorTypeIdx == CommonStrings.Motor_StepperOL;
			MotorTypeStr = ((ComboBoxItem)CBOX_MotorType_Ag_AgPWM.SelectedItem).Content.ToString();
			MotorTypeStrForDB = isVoiceCoil || isLinearBL ? "Rotary; Stepper" : MotorTypeStr;
			IsMotorRotary = MotorTypeIdx >= 0 && MotorTypeIdx <= CommonStrings.Motor_LinearDC_BL;
			IsMotorRotaryBrushless = MotorTypeIdx == 1;
			IsMotorRotaryStepper = isVoiceCoil || isStepperOL;
			IsMotorRotaryStepperOL = isStepperOL;
			IsMotorLinearBrushless = isLinearBL;
			IsNeedResistInduct = true;
			RefreshGearCombo();
		}
		/// <summary>
		/// Only index 0 is rotary, and every other type flag stays false.
		/// </summary>
		private void CBOX_MotorType_Ag_AgLA_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			MotorTypeIdx = CBOX_MotorType_Ag_AgLA.SelectedIndex;
			if (MotorTypeIdx == -1)
			{
				SetDefaultMotorParamsValues();
				RefreshGearCombo();
				return;
			}
			MotorTypeStr = ((ComboBoxItem)CBOX_MotorType_Ag_AgLA.SelectedItem).Content.ToString();
			MotorTypeStrForDB = MotorTypeStr;
			IsMotorRotary = MotorTypeIdx == 0;
			IsMotorRotaryBrushless = false;
			IsMotorRotaryStepper = false;
			IsMotorRotaryStepperOL = false;
			IsMotorLinearBrushless = false;
			IsNeedResistInduct = true;
			RefreshGearCombo();
		}
		/// <summary>
		/// Same rules as the EAoCi list.
		/// </summary>
		private void CBOX_MotorType_Ag_EACD_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			MotorTypeIdx = CBOX_MotorType_Ag_EACD.SelectedIndex;
			if (MotorTypeIdx == -1)
			{
				SetDefaultMotorParamsValues();
				RefreshGearCombo();
				return;
			}
			MotorTypeStr = ((ComboBoxItem)CBOX_MotorType_Ag_EACD.SelectedItem).Content.ToString();
			MotorTypeStrForDB = MotorTypeStr;
			IsMotorRotary = MotorTypeIdx == 0 || MotorTypeIdx == 1;
			IsMotorRotaryBrushless = MotorTypeIdx == 1;
			IsMotorRotaryStepper = false;
			IsMotorRotaryStepperOL = false;
			IsMotorLinearBrushless = MotorTypeIdx == CommonStrings.Motor_LinearDC_BL;
			IsNeedResistInduct = false;
			RefreshGearCombo();
		}

		private void CBOX_LoadMotion_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			RefreshGearCombo();
		}

		/// <summary>
		/// Shows the panel only when both a motor and a load motion are picked, then reveals one
		/// combo: rotary with load 0 gives RR, rotary with 1 gives RL, non-rotary with 1 gives LL,
		/// non-rotary with 0 gives LR. A load index above 1 leaves all four hidden.
		/// </summary>
		private void RefreshGearCombo()
		{
			CollapseGearCombos();
			SP_GearType.Visibility = MotorTypeIdx == -1 || LoadMotion == -1 ? Visibility.Collapsed : Visibility.Visible;
			if (SP_GearType.Visibility == Visibility.Collapsed)
				return;
			if (IsMotorRotary && LoadMotion == 0)
			{
				CBOX_GearTypeRR.Visibility = Visibility.Visible;
				return;
			}
			if (IsMotorRotary && LoadMotion == 1)
			{
				CBOX_GearTypeRL.Visibility = Visibility.Visible;
				return;
			}
			if (!IsMotorRotary && LoadMotion == 1)
			{
				CBOX_GearTypeLL.Visibility = Visibility.Visible;
				return;
			}
			if (!IsMotorRotary && LoadMotion == 0)
			{
				CBOX_GearTypeLR.Visibility = Visibility.Visible;
				return;
			}
		}

		private void SetDefaultMotorParamsValues()
		{
			MotorTypeIdx = -1;
			MotorTypeStr = "";
			MotorTypeStrForDB = "";
			IsMotorRotary = false;
			IsMotorRotaryBrushless = false;
			IsMotorRotaryStepper = false;
			IsMotorRotaryStepperOL = false;
			IsMotorLinearBrushless = false;
		}

		/// <summary>
		/// True also hides the amplifier panel, for when no controller is picked; false keeps the
		/// amplifier picker visible so it can still be changed while the detail panel is hidden.
		/// </summary>
		private void CollapseVariableControls(bool collapseAmplifier)
		{
			if (collapseAmplifier)
			{
				SP_AmplifierType.Visibility = Visibility.Collapsed;
				CBOX_AmplifierTypeForCentrali.Visibility = Visibility.Collapsed;
				CBOX_AmplifierTypeForAG300.Visibility = Visibility.Collapsed;
			}
			SP_SysStructMoreData.Visibility = Visibility.Collapsed;
			CollapseMotorTypeCombos();
			SP_GearType.Visibility = Visibility.Collapsed;
			CollapseGearCombos();
		}
		private void CollapseMotorTypeCombos()
		{
			CBOX_MotorType_Ci_EAoCi.Visibility = Visibility.Collapsed;
			CBOX_MotorType_Ci_CiA.Visibility = Visibility.Collapsed;
			CBOX_MotorType_Ag_AgPWM.Visibility = Visibility.Collapsed;
			CBOX_MotorType_Ag_AgLA.Visibility = Visibility.Collapsed;
			CBOX_MotorType_Ag_EACD.Visibility = Visibility.Collapsed;
		}
		private void CollapseGearCombos()
		{
			CBOX_GearTypeRR.Visibility = Visibility.Collapsed;
			CBOX_GearTypeRL.Visibility = Visibility.Collapsed;
			CBOX_GearTypeLL.Visibility = Visibility.Collapsed;
			CBOX_GearTypeLR.Visibility = Visibility.Collapsed;
		}
	}
}
