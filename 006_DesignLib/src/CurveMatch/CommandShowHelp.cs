/*
 * A WPF command that is always enabled and, when run, builds a flow document explaining how tuning
 * quality is scored, then shows it in a modal dialog through ModalDialogHandler. The stability
 * section reads its desired PM, GM and CLPG values from the shared DesignCostCalculator instance
 * on each run, so the text follows the current settings. All sections go into a single Paragraph
 * as underlined headings followed by plain runs.
 */
using System;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using PCSuiteControls;
using System.Windows.Documents;

namespace DesignLib.CurveMatch
{
    class CommandShowHelp : ICommand
    {
        /// <summary>
        /// Handlers are attached to CommandManager.RequerySuggested instead of being stored here,
        /// so this command never raises the event itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // This is a hack to forward events to WPF's CommandManager.
            // Calls to Execute() and CanExecute() are initiated by the use of our
            // Commands and are passed back to the View.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            Paragraph compellingSection = new Paragraph();
            compellingSection.Inlines.Add(new Underline(new Run("Stability quality estimation:\n")));
            // The minus sign before the GM- value is literal text placed ahead of GM_DesiredNeg's
            // value.
            compellingSection.Inlines.Add(new Run($"Stability Cost gets the value of 1.0 when PM is {DesignCostCalculator.Instance.PM_Desired}, " +
                                                  $"GM+ is {DesignCostCalculator.Instance.GM_DesiredPos}, " +
                                                  $"GM- is -{DesignCostCalculator.Instance.GM_DesiredNeg} " +
                                                  $"and CLPG is {DesignCostCalculator.Instance.CLPG_Desired} (all considered as good values).\n" +
                                                  "Better values make the cost smaller, while worst values make it higher."));

            // Every heading after the first starts with blank lines because all sections share one
            // Paragraph and only line breaks separate them.
            compellingSection.Inlines.Add(new Underline(new Run("\n\nBW quality estimation:\n")));
            compellingSection.Inlines.Add(new Run("The actual -3dB BW is compared with the required performance BW.\n" +
                                                  "The closer they are, the better is the result."));

            compellingSection.Inlines.Add(new Underline(new Run("\n\nClosed Loop Shape quality estimation:\n")));
            compellingSection.Inlines.Add(new Run(
                "The estimation is divided into four ranges (low frequencies, below BW, above BW and high frequencies).\n" +
                "Each range is analyzed separately (as each range has different effect on the closed loop performance).\n" +
                "The actual closed loop response is compared to an ideal shape response.\n" +
                "Comparison consists of shape, smoothness and distance between the actual and ideal responses.\n" +
                "The calculations at each frequency range are slightly different from the other ranges.\n" +
                "A value of 1.0 and smaller represents a very good result (actual closed loop response is very similar to the ideal response),\n" +
                "while a result higher than 1.0 is considered less good (depending on how much it is larger than 1.0).\n" +
                "\n" +
                "Consult Cynevex for details of exact cost function and values.\n" +
                "\n" +
                "For multiple plants, the worst case value per criteria is used."));


            // A new document is built on every Execute, so changes to the desired values show up
            // the next time help is opened.
            FlowDocument doc = new FlowDocument();
            doc.Blocks.Add(compellingSection);
            ModalDialogHandler.Instance.ShowFlowDoc("Tuning Quality Estimation", doc);
        }
    }
}
