/*
 * Builds the configuration wizard as six pages in a fixed order. A single ConfigSystemStructure
 * instance is passed to every later page, and the controller/amplifier page is also handed to the
 * feedback page and kept for ProductType. Each page gets its PageIndex from the constants here and
 * a 1-based PageNumber for display.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PCSuiteControls;

namespace PCSuite.Wizards.Config
{
    public class ConfigWizardMainVM : WizardMainVMBase
    {
        /// <summary>
        /// Also gives the XML name, with spaces turned into underscores: "Configuration_Wizard".
        /// </summary>
        public const string ConfigWizardName = "Configuration Wizard";

        /// <summary>
        /// These 0-based indices match each page's position in PagesList and the PageIndex it is
        /// given. PageNumber is always the index plus one.
        /// </summary>
        public const int SystemStructureIdx = 0;
        public const int ControllerAmplifierIdx = 1;
        public const int MotorIdx = 2;
        public const int GearLoadIdx = 3;
        public const int FeedbackIdx = 4;
        public const int PerformanceIdx = 5;

        /// <summary>
        /// Kept as a field because ProductType reads its ControllerPN, and the feedback page
        /// receives the same instance.
        /// </summary>
        private readonly ConfigControllerAmplifier _CntrlrAmp;
        public override string ProductType
        {
            get { return _CntrlrAmp.ControllerPN; }
        }

        public ConfigWizardMainVM(HelpFrame helpFrame)
            : base(helpFrame)
        {
            WizardName = ConfigWizardName;
            WizardNameXML = ConfigWizardName.Replace(' ', '_');
            WizardFileExt = "*.aconfigw";

            // Every later page gets this same instance, so they all read the user's current system
            // choices rather than copies.
            ConfigSystemStructure systemStructPage = new ConfigSystemStructure
            {
                PageIndex = SystemStructureIdx,
                HelpFrame = helpFrame,
            };

            _CntrlrAmp = new ConfigControllerAmplifier
            {
                SystemStructure = systemStructPage,
                HelpFrame = helpFrame,
                PageIndex = ControllerAmplifierIdx,
            };

            // The order of this list must match the index constants, since each page's PageIndex
            // is set from them.
            PagesList = new List<WizardPage>
                {
                    new WizardPage
                        {
                            PageName = "System",
                            PageNumber = 1,
                            UiControl = systemStructPage
                        },
                    new WizardPage
                        {
                            PageName = "Cntrlr/Amp",
                            PageNumber = 2,
                            UiControl = _CntrlrAmp
                        },
                    new WizardPage
                        {
                            PageName = "Motor",
                            PageNumber = 3,
                            UiControl = new ConfigMotor
                                {
                                    SystemStructure = systemStructPage,
                                    HelpFrame = helpFrame,
                                    PageIndex = MotorIdx,
                                }
                        },
                    new WizardPage
                        {
                            PageName = "Gear/Load",
                            PageNumber = 4,
                            UiControl = new ConfigGearLoad
                                {
                                    SystemStructure = systemStructPage,
                                    HelpFrame = helpFrame,
                                    PageIndex = GearLoadIdx,
                                }
                        },
                    new WizardPage
                        {
                            PageName = "Feedbck/Lmts",
                            PageNumber = 5,
                            UiControl = new ConfigFeedbackLimits
                                {
                                    SystemStructure = systemStructPage,
                                    HelpFrame = helpFrame,
                                    ControllerAmplifier = _CntrlrAmp,
                                    PageIndex = FeedbackIdx,
                                }
                        },
                    new WizardPage
                        {
                            PageName = "Performance",
                            PageNumber = 6,
                            UiControl = new ConfigPerformance
                                {
                                    SystemStructure = systemStructPage,
                                    HelpFrame = helpFrame,
                                    PageIndex = PerformanceIdx,
                                }
                        }
                };
        }
    }
}
