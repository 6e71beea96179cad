/*
 * View model that holds the reference plant, exposes its status text and file path, tracks motion
 * state and progress, and wraps caller-supplied actions as commands. Running the profiler and
 * comparing both require a valid plant and no motion. Selecting a plant requires only no motion,
 * while stop and the motor commands are always enabled. A listener on the plant keeps PlantValid
 * and the derived texts current when its file or index changes.
 */
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using TesterLib.Models;

namespace TuningLib.UPMode
{
    public class UPM_ControlModel : ViewModelBase
    {
        public RefPlantModel RefPlant { get; }

        private bool _PlantValid;
        public bool PlantValid
        {
            get => _PlantValid;
            private set => SetPropertyRequery(ref _PlantValid, value);
        }

        public string PlantStatusText
        {
            get
            {
                // A valid plant shows its file name without the folder, plus the index from
                // GetPlantOneIdx. Otherwise a fixed localized text is shown.
                if (PlantValid)
                    return QualaTix.Local.Format(
                        QualaTix.Local.UPM_PlantStatus,
                        Path.GetFileName(RefPlant.AFRFile),
                        RefPlant.GetPlantOneIdx());
                return QualaTix.Local.UPM_NoPlantSelected;
            }
        }

        public string PlantFilePath => RefPlant.AFRFile;

        private bool _InMotion;
        public bool InMotion
        {
            get => _InMotion;
            set => SetPropertyRequery(ref _InMotion, value);
        }

        private string _Status;
        public string Status
        {
            get => _Status;
            set => SetProperty(ref _Status, value);
        }

        private int _ProfileProgress;
        public int ProfileProgress
        {
            get => _ProfileProgress;
            set => SetProperty(ref _ProfileProgress, value);
        }

        private int _MaxProgress;
        public int MaxProgress
        {
            get => _MaxProgress;
            set => SetProperty(ref _MaxProgress, value);
        }

        public string RunProfilerToolTip { get; }

        public ICommand SelectPlantCommand { get; }
        public ICommand RunProfilerCommand { get; }
        public ICommand StopCommand { get; }
        public ICommand CompareCommand { get; }
        public ICommand MotorOnCommand { get; }
        public ICommand MotorOffCommand { get; }

        /// <summary>
        /// Reads a "file,index" string saved under settingsKey. "a.afr,2" loads that file at index
        /// 2. A value without a parsable index loads the file alone, and an empty setting splits to
        /// one empty part and loads nothing. Any exception is swallowed, so callers such as the
        /// constructor always continue.
        /// </summary>
        public static void LoadPlantFromSettings(RefPlantModel refPlant, string settingsKey)
        {
            try
            {
                string settings = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(settingsKey, "");
                string[] split = settings.Split(',');
                if (split.Length >= 2 && int.TryParse(split[1], out int plantIdx))
                {
                    refPlant.ReadAndSetAfrFile(split[0], plantIdx);
                }
                else if (split.Length >= 1 && !string.IsNullOrEmpty(split[0]))
                {
                    refPlant.ReadAndSetAfrFile(split[0]);
                }
            }
            catch { }
        }

        public UPM_ControlModel(
            RefPlantModel refPlant,
            string plantSettingsKey,
            string runProfilerToolTip,
            Action runProfiler,
            Action stop,
            Action compare,
            Action motorOn,
            Action motorOff)
        {
            RefPlant = refPlant;
            RunProfilerToolTip = runProfilerToolTip;

            LoadPlantFromSettings(refPlant, plantSettingsKey);

            // Written to the field directly, so no change notification is raised before anything
            // is bound.
            _PlantValid = refPlant.PlantOneValid;

            SelectPlantCommand = new RelayCommand(_ =>
            {
                // The dialog edits the same RefPlantModel, so a new choice reaches this model
                // through the PropertyChanged listener below.
                new PlantSelectionWindow(refPlant, plantSettingsKey).ShowDialog();
            }, _ => !InMotion);

            RunProfilerCommand = new RelayCommand(_ => runProfiler(), _ => PlantValid && !InMotion);
            StopCommand = new RelayCommand(_ => stop());
            CompareCommand = new RelayCommand(_ => compare(), _ => PlantValid && !InMotion);
            MotorOnCommand = new RelayCommand(_ => motorOn());
            MotorOffCommand = new RelayCommand(_ => motorOff());

            refPlant.PropertyChanged += (s, e) =>
            {
                // PlantStatusText and PlantFilePath are computed from RefPlant and have no
                // setters, so their notifications are raised by hand here.
                if (e.PropertyName == "AFRFile" || e.PropertyName == "PlantIdx")
                {
                    PlantValid = refPlant.PlantOneValid;
                    OnPropertyChanged("PlantStatusText");
                    OnPropertyChanged("PlantFilePath");
                }
            };

            // Asks WPF to re-evaluate CanExecute, so the buttons reflect the plant loaded above.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
