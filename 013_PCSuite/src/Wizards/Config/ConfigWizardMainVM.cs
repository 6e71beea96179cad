/*
 * Builds the six-page configuration wizard. One ConfigSystemStructure instance is created first
 * and handed to every later page, so their content follows its selections. The
 * controller/amplifier page is kept in a field because the product type reads its part number and
 * the feedback page also takes it.
 */
using System.Collections.Generic;
using QualaTix;
using PCSuiteControls;

namespace PCSuite.Wizards.Config
{
	public class ConfigWizardMainVM : WizardMainVMBase
	{
		public const string ConfigWizardName = "Configuration Wizard";

		/// <summary>
		/// Zero-based page indices, also set as each page's PageIndex; the shown page number is the
		/// index plus one, e.g. MotorIdx 2 appears as page 3.
		/// </summary>
		public const int SystemStructureIdx = 0;
		public const int ControllerAmplifierIdx = 1;
		public const int MotorIdx = 2;
		public const int GearLoadIdx = 3;
		public const int FeedbackIdx = 4;
		public const int PerformanceIdx = 5;

		readonly ConfigControllerAmplifier _ControllerAmp;

		public override string ProductType { get { return _ControllerAmp.ControllerPN; } }

		public ConfigWizardMainVM(HelpFrame helpFrame) : base(helpFrame)
		{
			WizardName = ConfigWizardName;
			// Spaces become underscores, giving "Configuration_Wizard".
			WizardNameXML = ConfigWizardName.Replace(' ', '_');
			WizardFileExt = "*.aconfigw";

			// Created before the list because the later pages take this same instance as their
			// SystemStructure.
			var systemStructure = new ConfigSystemStructure() {PageIndex = SystemStructureIdx, HelpFrame = helpFrame};

			_ControllerAmp = new ConfigControllerAmplifier()
			{
				SystemStructure = systemStructure, HelpFrame = helpFrame, PageIndex = ControllerAmplifierIdx
			};

			PagesList = new List<WizardPage>()
			{
				new WizardPage() {PageName = Local.PageNameSystem, PageNumber = SystemStructureIdx + 1, UiControl = systemStructure},
				new WizardPage() {PageName = Local.PageNameControllerAmplifier, PageNumber = ControllerAmplifierIdx + 1, UiControl = _ControllerAmp},
				new WizardPage()
				{
					PageName = Local.PageNameMotor, PageNumber = MotorIdx + 1,
					UiControl = new ConfigMotor() {SystemStructure = systemStructure, HelpFrame = helpFrame, PageIndex = MotorIdx}
				},
				new WizardPage()
				{
					PageName = Local.PageNameGearLoad, PageNumber = GearLoadIdx + 1,
					UiControl = new ConfigGearLoad() {SystemStructure = systemStructure, HelpFrame = helpFrame, PageIndex = GearLoadIdx}
				},
				new WizardPage()
				{
					PageName = Local.PageNameFeedbackLimits, PageNumber = FeedbackIdx + 1,
					UiControl = new ConfigFeedbackLimits()
					{
						SystemStructure = systemStructure, HelpFrame = helpFrame, ControllerAmplifier = _ControllerAmp, PageIndex = FeedbackIdx
					}
				},
				new WizardPage()
				{
					PageName = Local.PageNamePerformance, PageNumber = PerformanceIdx + 1,
					UiControl = new ConfigPerformance() {SystemStructure = systemStructure, HelpFrame = helpFrame, PageIndex = PerformanceIdx}
				}
			};
		}
	}
}
