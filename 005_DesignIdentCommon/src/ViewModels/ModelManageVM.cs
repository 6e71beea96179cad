/*
 * Model management of one graph: whether the model curves are shown on the gain and phase charts,
 * and whether the loaded data is dual. Showing or hiding the model sets the visibility of the
 * model lines and tells the owner through ModelCheckedChanged, which redraws. Init, on a new
 * file, returns every removed measured line and hides the model.
 */
using System;
using Charter;
using GeneralServices;

namespace DesignIdentCommon.ViewModels
{
    public class ModelManageVM : ViewModelBase
    {
        readonly string _GraphParent;
        readonly RemovedLinesMgr _RemovedLines;
        bool _ShowModel;
        bool _IsDual;

        public event Action ModelCheckedChanged;

        public bool ShowModel
        {
            get => _ShowModel;
            set
            {
                SetProperty(ref _ShowModel, value);
                GraphData gd = GraphsHandler.Instance[_GraphParent];
                if (gd?.Lines != null)
                {
                    foreach (ChartLine line in new[] { gd.ModelGainMotor, gd.ModelPhaseMotor, gd.ModelGainLoad, gd.ModelPhaseLoad })
                    {
                        if (line != null)
                            line.IsVisibleOnGraph = value;
                    }
                }
                ModelCheckedChanged?.Invoke();
            }
        }

        public bool IsDual
        {
            get => _IsDual;
            private set => SetProperty(ref _IsDual, value);
        }

        public ModelManageVM(string graphParent, RemovedLinesMgr removedLines)
        {
            _GraphParent = graphParent;
            _RemovedLines = removedLines;
        }

        public void Init()
        {
            _RemovedLines.Clear();
            _ShowModel = false;
            OnPropertyChanged(nameof(ShowModel));
        }

        public void SetIsDual(bool isDual)
        {
            IsDual = isDual;
        }
    }
}
