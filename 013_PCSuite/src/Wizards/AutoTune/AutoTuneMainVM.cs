/*
 * Builds the auto-tune wizard. It sets the wizard's name and file extension and lists two pages,
 * Setup then Process. Connect, SetAxis and Disconnect run the base behaviour first and then pass
 * the same call to the Setup page, which is the only page that receives them.
 */
using System.Collections.Generic;
using PCSuiteControls;

namespace PCSuite.Wizards.AutoTune
{
    public class AutoTuneMainVM : WizardMainVMBase
    {
        public const string AutoTuneWizardName = "Auto-Tune Wizard";

        public const int TuneSetupIdx = 0;
        public const int TuneRunIdx = TuneSetupIdx + 1;

        readonly TuneSetup _TuneSetup;

        public AutoTuneMainVM(HelpFrame helpFrame) : base(helpFrame)
        {
            WizardName = AutoTuneWizardName;
            // Spaces become underscores, giving Auto-Tune_Wizard.
            WizardNameXML = AutoTuneWizardName.Replace(' ', '_');
            WizardFileExt = "*.aautotunew";

            _TuneSetup = new TuneSetup() { HelpFrame = helpFrame, PageIndex = TuneSetupIdx };
            // The page numbers shown are one-based, so index 0 becomes page 1 and index 1 becomes
            // page 2.
            PagesList = new List<WizardPage> {
                new WizardPage()
                {
                    PageName = "Setup",
                    PageNumber = TuneSetupIdx + 1,
                    UiControl = _TuneSetup
                },

                new WizardPage()
                {
                    PageName = "Process",
                    PageNumber = TuneRunIdx + 1,
                    UiControl = new TuneRun() { HelpFrame = helpFrame,  PageIndex = TuneRunIdx }
                },
            };
        }

        public override void Connect(string axis)
        {
            base.Connect(axis);
            _TuneSetup.Connect(axis);
        }

        public override void SetAxis(string axis)
        {
            base.SetAxis(axis);
            _TuneSetup.SetAxis(axis);
        }

        public override void Disconnect()
        {
            base.Disconnect();
            _TuneSetup.Disconnect();
        }
    }
}
