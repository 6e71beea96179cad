/*
 * Collects the outcome of each step in a tuning run and turns them into a success flag and a
 * multi-line report.
 */
using System.Collections.Generic;
using SyvaZo.Services;
using QualaTix;

namespace PCSuite.Wizards.AutoTune
{
    class TuneResultsBase
    {
        public string Error { get; set; }
        /// <summary>
        /// Any non-empty Error marks a failure; a null or empty Error reads as Success.
        /// </summary>
        public bool IsError => !string.IsNullOrEmpty(Error);
        public string Report => IsError ? Error : "Success";
    }

    class TuneResults
    {
        public bool Canceled { get; set; }
        public List<string> UnresolvedParams { get; } = new List<string>();
        public string Parameters { get; set; }
        public PhasingResults Phasing { get; set; }
        public CurrentResults Current { get; set; }
        public IdentResults Ident { get; set; }
        public DesignResults Design { get; set; }

        /// <summary>
        /// All four step results must be present: a missing step makes its ?.IsError null, which is
        /// not false, so the run does not count as a success.
        /// </summary>
        public bool TotalSuccess => !Canceled && Phasing?.IsError == false && Current?.IsError == false && Ident?.IsError == false && Design?.IsError == false;

        /// <summary>
        /// A cancel replaces the whole report; otherwise each absent step prints "not performed".
        /// </summary>
        public string Report => Canceled ? "Tune canceled" :
            "Download parameters: " + (Parameters == null ? "not performed" : Parameters)
            + "\n" + "Phasing: " + (Phasing == null ? "not performed" : Phasing.Report)
            + "\n" + "Current: " + (Current == null ? "not performed" : Current.Report)
            + "\n" + "Identification: " + (Ident == null ? "not performed" : Ident.Report)
            + "\n" + "Design: " + (Design == null ? "not performed" : Design.Report);
    }
}
