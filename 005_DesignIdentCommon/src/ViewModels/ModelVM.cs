/*
 * The factor list of one plant model (the motor or single model, or the load model). Every factor
 * gets this model's callbacks, so a change of a factor or of its IsUsed flag is passed on to the
 * owner, which rebuilds the curves at once when RealTimeRefresh is on. Factors are kept in the
 * design/ident file as one element per factor, named by its FactorType.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Xml;
using DesignIdentCommon.ModelCommands;
using DesignIdentCommon.ModelComponents;
using GeneralServices;

namespace DesignIdentCommon.ViewModels
{
    public class ModelVM : ViewModelBase
    {
        /// <summary>
        /// Damping given to a factor added from the chart's context menu.
        /// </summary>
        public const double DefaultDamping = 0.1;

        readonly string _GraphParent;
        readonly ModelOptionsVM _Options;
        readonly Action<bool, bool> _OnChanged;     // (refreshModel, forceShowModel)
        FactorBase _SelectedFactor;
        bool _ShowDampingErr;
        bool _EPP_Supported = true;

        public bool IsMotor { get; }
        public ObservableCollection<FactorBase> Factors { get; } = new ObservableCollection<FactorBase>();
        public List<FactorBase> UsedFactors => Factors.Where(d => d.IsUsed).ToList();
        public bool DataChanged { get; set; }
        public bool RealTimeRefresh { get; set; }
        public ICommand RemoveFactorCommand { get; }

        public FactorBase SelectedFactor
        {
            get => _SelectedFactor;
            set => SetPropertyRequery(ref _SelectedFactor, value);
        }
        public bool ShowDampingErr
        {
            get => _ShowDampingErr;
            set => SetProperty(ref _ShowDampingErr, value);
        }
        public bool EPP_Supported
        {
            get => _EPP_Supported;
            set => SetProperty(ref _EPP_Supported, value);
        }

        /// <summary>
        /// True when the model holds more than a lone gain factor.
        /// </summary>
        public bool NonTrivialModel => Factors.Any(d => d.Type != FactorType.Gain);

        public ModelVM(bool isMotor, string graphParent, ModelOptionsVM options, ModelSuggestVM suggest, Action<bool, bool> onChanged)
        {
            IsMotor = isMotor;
            _GraphParent = graphParent;
            _Options = options;
            _OnChanged = onChanged;
            RemoveFactorCommand = new RemoveFactorCommand(this);
        }

        public void ClearFactors()
        {
            Factors.Clear();
            SelectedFactor = null;
        }

        /// <summary>
        /// Reads the factors under the first node of the list; a null or empty list leaves the
        /// model empty.
        /// </summary>
        public void ReadFactors(XmlNodeList nl)
        {
            ClearFactors();
            if (nl == null || nl.Count == 0)
                return;
            foreach (XmlNode node in nl[0].ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Element || !Enum.TryParse(node.Name, out FactorType type))
                    continue;
                FactorBase f = ModelHelper.FactorByType(_GraphParent, type, true);
                f.ReadFactorFromXML(node);
                AddFactor(f);
            }
            DataChanged = false;
        }

        public void WriteFactors(XmlTextWriterExt textWriter, string tag)
        {
            textWriter.StartSection(tag, 2);
            foreach (FactorBase f in Factors)
            {
                textWriter.WriteWhitespace("\r\n\t\t\t");
                f.WriteFactorToXML(textWriter);
            }
            textWriter.EndSection(2);
            DataChanged = false;
        }

        /// <summary>
        /// Appends the eight values of each used factor.
        /// </summary>
        public void SerializeUsedFactors(List<double> targetList)
        {
            foreach (FactorBase f in UsedFactors)
                targetList.AddRange(f.Serialize());
        }

        /// <summary>
        /// type is the chart's context-menu code: "R" resonance, "AR" anti-resonance, "ARR" both at
        /// that frequency.
        /// </summary>
        public void AddModelFactorAtFreq(string type, double atFreq)
        {
            FactorBase f;
            switch (type)
            {
                case "R":
                    f = new FactorRes(atFreq, DefaultDamping);
                    break;
                case "AR":
                    f = new FactorAntiRes(atFreq, DefaultDamping);
                    break;
                case "ARR":
                    f = new FactorAntiResPlusRes(atFreq, DefaultDamping, atFreq, DefaultDamping);
                    break;
                default:
                    return;
            }
            AddFactor(f);
            SelectedFactor = f;
            ModelChanged();
        }

        public void RemoveSelectedFactor()
        {
            if (SelectedFactor == null)
                return;
            Factors.Remove(SelectedFactor);
            SelectedFactor = null;
            ModelChanged();
        }

        /// <summary>
        /// Rebuilds the factors from the controller's groups of four ints (type, EPP flag, two
        /// values); a group whose type is -1 ends the model.
        /// </summary>
        public void UpdateUploadedModel(List<int> data)
        {
            ClearFactors();
            int groups = Math.Min(data.Count / Models.ModelUploadDownload.GroupSize, Models.ModelUploadDownload.MaxComponents);
            for (int i = 0; i < groups; i++)
            {
                int idx = i * Models.ModelUploadDownload.GroupSize;
                if (data[idx] == Models.ModelUploadDownload.NAFactor)
                    break;
                AddFactor(ModelHelper.CtrlrToFactor(_GraphParent, data[idx], data[idx + 1], data[idx + 2], data[idx + 3]));
            }
            DataChanged = true;
        }

        public void OnStepSuggested(List<FactorBase> factors)
        {
            if (factors == null)
                return;
            ClearFactors();
            foreach (FactorBase f in factors)
                AddFactor(f);
            DataChanged = true;
        }

        void AddFactor(FactorBase f)
        {
            f.SetCallbacks(d => ModelChanged(), ModelChanged);
            (f as FactorGain)?.UpdateUnits(_Options.BaseSysType);
            Factors.Add(f);
        }

        void ModelChanged()
        {
            DataChanged = true;
            _OnChanged?.Invoke(RealTimeRefresh, false);
        }
    }
}
