/*
 * Defines the shared contract for transfer-function factors. Each subclass supplies its type,
 * display strings, validity test, complex response, and XML and numeric serialization. The base
 * holds the used and EPP flags and the two callbacks that subclass constructors assign. It also
 * provides helpers for the parameter header, the damping limit, the root display and reading the
 * trailing EPP flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Xml;

namespace DesignIdentCommon.ModelsComponents
{
    public abstract class FactorBase
    {
        /// <summary>
        /// Upper damping bound used by IsMaxDampingExceeded. The comparison is strict, so exactly
        /// 0.98 is not flagged.
        /// </summary>
        public const double MaxDamping = 0.98;

        protected FactorBase()
        {
            IsUsedForEPP = true;
        }
        // Is factor inside accumulative transfer function. NOTE that in protected case without [used] updating event invocation!
        protected bool _IsUsed = true;
        public bool IsUsed
        {
            get
            {
                return _IsUsed;
            }
            set
            {
                _IsUsed = value;
                if (!value) // when factor is not used then higher level checks can not ignore it.
                    IsUsedForEPP = false;
                // The callback fires on every assignment, even when the value is unchanged.
                // Setting true does not restore IsUsedForEPP.
                UsedChangedEvent?.Invoke(this);
            }
        }

        public bool IsUsedForEPP { get; set; }

        public int TypeIntOneBased
        {
            get
            {
                // Shifts the enum value up by one, so a member with underlying value 0 is written
                // as 1 by Serialize.
                return ((int)Type) + 1;
            }
        }

        public abstract FactorType Type { get; }

        public abstract string TypeStr { get; }

        public abstract string ParamsStr { get; }

        public abstract string Characteristics { get; }

        public abstract string Units { get; }

        public abstract bool IsValid { get; }

        public virtual double MinFreq
        {
            get
            {
                // NaN marks factors that have no characteristic frequency. Delay, Gain and
                // Integrals do not override this.
                return double.NaN;
            }
        }

        public virtual bool MaxDampingExceeded
        {
            get
            {
                return false;
            }
        }

        protected Action<FactorBase> UsedChangedEvent { get; set; }

        protected Action FactorChangedEvent { get; set; }

        protected static bool IsMaxDampingExceeded(double damping)
        {
            return damping > MaxDamping;
        }

        protected static string GetParamsStr(string[] actual)
        {
            // Example with {"Delay (sec)"}: the result starts "[Type,Delay (sec)," and six
            // "Reserved," entries follow. After trimming, it ends in "Reserved]", eight entries in
            // all.
            var str = actual.Aggregate("[Type,", (current, p) => current + (p + ","));
            // Pads to seven parameter slots. If seven or more names are passed, nothing is added.
            for (var i = actual.Length; i < 7; i++)
                str += "Reserved,";

            return str.TrimEnd(',') + "]";
        }

        public abstract Complex ApplyFactor(Complex freq);

        public abstract void WriteFactorToXML(XmlWriter textWriter);

        public abstract void ReadFactorFromXML(XmlNode node);

        protected static string GetRootsStr(double f, double d)
        {
            if (d <= 1)
                return ""; // Resonance is below criticality - there is not any roots.

            var pi2 = 2 * Math.PI;
            var w = f * pi2; // = 2 * pi * f
            // Example with f = 10 Hz and d = 1.25: the square root is sqrt(0.5625) = 0.75, so the
            // roots are −0.5·w and −2·w, shown as 5.00 and 20.00 Hz.
            var sqrtVal = Math.Sqrt(d * d - 1);
            var root1 = -(d - sqrtVal) * w;
            var root2 = -(d + sqrtVal) * w;
            return $" (Roots: {Math.Abs(root1) / pi2:F2}, {Math.Abs(root2) / pi2:F2} [Hz])";
        }
        protected void UpdateIsUsedForEPP(string[] fParams, int idx) // Parameters arrange: {IsUsed } ; {FactorProperties} ; {IsUsedForEPP}
        {
            var flag = false;
            // A missing or unparsable field leaves flag false, so a text without the trailing flag
            // clears the true set in the constructor.
            if (fParams.Length > idx)
                bool.TryParse(fParams[idx], out flag);
            IsUsedForEPP = flag;
        }

        public abstract List<double> Serialize();
    }
}
