/*
 * One anti-resonance/resonance pair of the model, as the physical-properties window reads a
 * flexible link from it. CreatePairs matches the anti-resonances and resonances in frequency order
 * (an Anti Res. + Res. factor gives its own pair) and marks the one at selectedPair as selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DesignIdentCommon.ModelComponents;
using GeneralServices;

namespace DesignIdentCommon
{
    public class AntiResResPairM : ViewModelBase
    {
        bool _IsSelected;

        public FactorAntiRes ARes { get; }
        public FactorRes Res { get; }
        public bool IsSelected
        {
            get => _IsSelected;
            set => SetProperty(ref _IsSelected, value);
        }

        public AntiResResPairM(FactorAntiRes aRes, FactorRes res)
        {
            ARes = aRes;
            Res = res;
        }

        /// <summary>
        /// Throws ArgumentException when the factors hold no pair.
        /// </summary>
        public static List<AntiResResPairM> CreatePairs(List<FactorBase> factors, int selectedPair)
        {
            List<FactorAntiRes> aRes = factors.OfType<FactorAntiRes>().OrderBy(d => d.Frequency).ToList();
            List<FactorRes> res = factors.OfType<FactorRes>().OrderBy(d => d.Frequency).ToList();
            var pairs = new List<AntiResResPairM>();
            for (int i = 0; i < Math.Min(aRes.Count, res.Count); i++)
                pairs.Add(new AntiResResPairM(aRes[i], res[i]));
            foreach (FactorAntiResPlusRes f in factors.OfType<FactorAntiResPlusRes>())
                pairs.Add(new AntiResResPairM(new FactorAntiRes(f.AntiResFrequency, f.AntiResDamping), new FactorRes(f.ResFrequency, f.ResDamping)));
            if (pairs.Count == 0)
                throw new ArgumentException("no Anti-Resonance / Resonance pair in the model");
            pairs[(selectedPair >= 0 && selectedPair < pairs.Count) ? selectedPair : 0].IsSelected = true;
            return pairs;
        }
    }
}
