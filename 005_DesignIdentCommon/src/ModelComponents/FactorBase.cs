/*
 * Defines the contract that every plant-model block shares: a complex response, display text,
 * validity, XML persistence and an eight-value numeric record. It owns the two flags, in the model
 * and used for EPP, and the callbacks an owner installs through SetCallbacks. It also provides
 * helpers for parameter labels, real-root text and reading the optional EPP field.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using PCSuiteCommons;
using System.Linq;
using System.Numerics;

namespace DesignIdentCommon.ModelComponents
{
   public abstract class FactorBase
   {
      /// <summary>
      /// IsMaxDampingExceeded flags dampings strictly above this value, so 0.98 itself is not
      /// flagged.
      /// </summary>
      public const double MaxDamping = 0.98;

      public abstract FactorType Type { get; }
      public abstract string TypeStr { get; }
      public abstract string ParamsStr { get; }
      public abstract string Characteristics { get; }
      public abstract string Units { get; }
      public abstract bool IsValid { get; }
      public abstract Complex ApplyFactor(Complex freq);
      public abstract void WriteFactorToXML(XmlWriter textWriter);
      public abstract void ReadFactorFromXML(XmlNode node);
      public abstract List<double> Serialize();

      protected Action<FactorBase> UsedChangedEvent { get; private set; }
      protected Action FactorChangedEvent { get; private set; }

      private bool _IsUsedForEPP = false;

      public bool IsUsed
      {
         get { return _IsUsed; }
         set
         {
            _IsUsed = value;
            // Turning a block off also clears its EPP use. Turning it back on does not restore
            // that flag.
            if (!value) IsUsedForEPP = false;
            UsedChangedEvent?.Invoke(this);
         }
      }

      public bool IsUsedForEPP
      {
         get
         {
            return _IsUsedForEPP;
         }
         set
         {
            // The flag can be true only when the block supports UPM, so it always reads false for
            // FactorHighPole.
            _IsUsedForEPP = value && UPM_Supported;
         }
      }

      protected bool _IsUsed = true;

      protected FactorBase()
      {
         // This goes through the setter, so the starting value is UPM_Supported. No callbacks are
         // installed yet, so nothing is raised.
         IsUsedForEPP = true;
      }

      public int TypeIntOneBased => (int)Type + 1;

      /// <summary>
      /// NaN marks blocks that have no characteristic frequency, such as gain, delay and integrals.
      /// </summary>
      public virtual double MinFreq => double.NaN;

      public virtual bool MaxDampingExceeded => false;

      public virtual bool UPM_Supported => true;

      public void SetCallbacks(Action<FactorBase> usedChangedEvent, Action factorChangedEvent)
      {
         UsedChangedEvent = usedChangedEvent;
         FactorChangedEvent = factorChangedEvent;
      }

      protected static bool IsMaxDampingExceeded(double damping)
      {
         return damping > MaxDamping;
      }

      protected static string GetParamsStr(params string[] actual)
      {
         // Example: ["Frequency","Damping"] first builds "[Type,Frequency,Damping,". The loop then
         // adds five "Reserved," entries so that seven labels follow Type, matching Serialize's
         // eight values. Finally the trailing comma becomes "]".
         string res = actual.Aggregate("[Type,", (current, p) => current + p + ",");

         for (int i = actual.Length; i < 7; i++)
         {
            res += "Reserved,";
         }

         return res.TrimEnd(',') + "]";
      }

      protected static string GetRootsStr(double f, double d)
      {
         // At or below critical damping the roots are not real, so no text is returned.
         if (d <= 1) return "";

         double PI2 = Math.PI * 2;
         double w0 = f * PI2;
         double d2 = Math.Sqrt(d * d - 1);
         double r1 = -(d - d2) * w0;
         double r2 = -(d + d2) * w0;
         // The real roots are −(d ∓ √(d²−1))·w0, shown in Hz. Example: f = 10 and d = 1.25 give a
         // square root of 0.75 and roots of 5.00 and 20.00 Hz.
         return $" (Roots: {Math.Abs(r1) / PI2:F2}, {Math.Abs(r2) / PI2:F2} [Hz])";
      }

      protected void UpdateIsUsedForEPP(string[] fParams, int idx)
      {
         bool usedForEpp = false;
         if (fParams.Length > idx)
         {
            bool.TryParse(fParams[idx], out usedForEpp);
         }
         // A field that is missing or fails to parse leaves the value false. The setter then also
         // applies UPM_Supported.
         IsUsedForEPP = usedForEpp;
      }
   }
}
