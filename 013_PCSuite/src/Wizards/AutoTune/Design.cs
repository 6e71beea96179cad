/*
 * Runs controller design on an identification file. Design_Main is created on the UI thread and
 * its progress messages are forwarded through OnState. Its completion string becomes the Error of
 * a DesignResults, so a null or empty string reports success. The axis and RequiredBW come from
 * the shared TuneParams.
 */
using System;
using DesignLib;

namespace PCSuite.Wizards.AutoTune
{
    class DesignResults : TuneResultsBase
    {
    }

    class Design
    {
        public Action<string> OnState { get; set; }
        public Action<DesignResults> OnDone { get; set; }

        readonly TuneParams _TP;

        public Design(TuneParams tp)
        {
            _TP = tp;
        }
        

        public void Start(string identFile)
        {
            Design_Main dm = null;
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate
            {
                dm = new Design_Main();
            });

            dm.OnWizardProgress += (p) =>
            {
                OnState?.Invoke(p);
            };
            dm.OnDoneWizard += (err) =>
            {
                OnDone.Invoke(new DesignResults()
                {
                    Error = err
                });
            };

            dm.DoWizardStuff(_TP.Axis, _TP.RequiredBW, identFile);

        }
    }
}
