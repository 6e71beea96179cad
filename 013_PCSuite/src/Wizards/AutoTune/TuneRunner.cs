/*
 * Sends a parameter set to one drive axis, then runs a chain of asynchronous steps: phasing,
 * current tuning, identification and design. Each step is started from the completion callback of
 * the step before it. Every step writes into one shared results object, and OnDone receives that
 * object whenever the chain stops. The canceled flag is only checked when the download, phasing or
 * identification finishes. If identification reports an inverted phase, the encoder direction is
 * written to the drive and the chain restarts from phasing, marked as the inverted run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;

namespace PCSuite.Wizards.AutoTune
{
    class TuneRunner
    {
        private readonly TuneParams _TP;
        /// <summary>
        /// Set by Phasing for each phasing pass; Identification reads it so that only one encoder
        /// flip is tried before the run fails.
        /// </summary>
        private bool _InvertedPhaseRun;
        public Action<string> OnState { get; set; }
        public Action OnStepComplete { get; set; }
        public Action OnPhasingComplete { get; set; }
        public Action<string> OnIdentComplete { get; set; }
        public Action OnEncInvert { get; set; }
        public Action<TuneResults> OnDone { get; set; }
        private string Axis { get { return _TP.Axis; } }
        private readonly BulkSender _SendParams = new BulkSender(true);
        private readonly TuneResults _TR = new TuneResults();
        private readonly APISendWrapper _SendEncDir = new APISendWrapper(false);
        /// <summary>
        /// The completion handlers are attached here, once, so the bulk download continues in
        /// SentParams and the encoder-direction write continues in GotEncDir.
        /// </summary>
        public TuneRunner(TuneParams tuneParams)
        {
            _TP = tuneParams;
            _SendParams.OnDone += SentParams;
            _SendEncDir.ServiceEndedEvent += GotEncDir;
        }
        /// <summary>
        /// Builds the list in this order: the drive-type factory file, then the CI subtype file
        /// when present, then the wizard values, then the fixed commands. Everything goes out in
        /// one bulk send, and SentParams picks up when it finishes.
        /// </summary>
        public void StartTune()
        {
            var resultParams = new List<string>();
            if (_TP.NeedFactoryParams)
            {
                int driveType = CommAPIWrapper.Instance.CurrentConnectionData.ControllerType;
                string[] factoryFiles = Directory.GetFiles(@"PCSuiteData\FactoryParameters", "*.par");
                // Takes the first factory file whose name starts with the decimal text of the
                // controller type. If none matches it is null, and ReadParamsVerifyRange then
                // throws out of StartTune.
                string driveTypeFile = factoryFiles.FirstOrDefault(d => (Path.GetFileName(d)).StartsWith(driveType.ToString()));
                resultParams.AddRange(ReadParamsVerifyRange(driveTypeFile));
                if (CommAPIWrapper.IdentityContainer.IsCiMaster)
                {
                    string typeFile = factoryFiles.FirstOrDefault(d => (Path.GetFileName(d)).StartsWith(_TP.CiSubType.ToString()));
                    resultParams.AddRange(ReadParamsVerifyRange(typeFile));
                }
                else if (CommAPIWrapper.Instance.NumberOfAxes > 1)
                {
                    // On a multi-axis drive that is not a CI master, this axis's DInMode and
                    // AInMode entries from the factory file are replaced by values built from the
                    // drive's current IO modes.
                    ClearAxisFromIOs("DInMode", resultParams);
                    ClearAxisFromIOs("AInMode", resultParams);
                }
            }
            resultParams.AddRange(_TP.WizardParams);
            // These four commands come last in the list, so CalcFilters is sent after every value
            // above it.
            resultParams.Add(Axis + "MotorOn=0");
            resultParams.Add(Axis + "OpenLoopOn=0");
            // The interpolation produces the plain text Axis + "InjectType=0".
            resultParams.Add($"{Axis}{"InjectType"}={0}");
            resultParams.Add(Axis + "CalcFilters");
            OnState?.Invoke(QualaTix.Local.TuneRunner_DownloadingParameters);
            _SendParams.Send(resultParams);
        }
        public void Cancel()
        {
            _TR.Canceled = true;
        }
        /// <summary>
        /// A non-empty state means the bulk send failed. A cancel with an empty state is recorded
        /// as just "Failed: ".
        /// </summary>
        private void SentParams(List<SyvaZoEventArgs> result, string state)
        {
            if (_TR.Canceled || !(String.IsNullOrEmpty(state)))
            {
                _TR.Parameters = "Failed: " + state;
                OnDone?.Invoke(_TR);
                return;
            }
            _TR.Parameters = "Success";
            OnStepComplete?.Invoke();
            Phasing(false);
        }
        /// <summary>
        /// invertedPhaseRun is true only when called from GotEncDir after the encoder direction has
        /// been flipped.
        /// </summary>
        private void Phasing(bool invertedPhaseRun)
        {
            _InvertedPhaseRun = invertedPhaseRun;
            if (_TP.NeedPhasing)
            {
                if (invertedPhaseRun)
                {
                    OnEncInvert?.Invoke();
                }
                var phasing = new Phasing(_TP) { OnState = OnState };
                phasing.OnDone += pr =>
                {
                    _TR.Phasing = pr;
                    if (_TR.Canceled || pr.IsError)
                    {
                        OnDone?.Invoke(_TR);
                        return;
                    }
                    // The listener runs on the thread pool, so the chain goes on to current tuning
                    // without waiting for it.
                    Task.Run(() => { OnPhasingComplete?.Invoke(); });
                    OnStepComplete?.Invoke();
                    CurrentTuning();
                };
                phasing.Start();
            }
            else
            {
                CurrentTuning();
            }
        }
        private void CurrentTuning()
        {
            if (_TP.NeedCurrent)
            {
                var current = new Current(_TP) { OnState = OnState };
                current.OnDone += cr =>
                {
                    _TR.Current = cr;
                    if (cr.IsError)
                    {
                        OnDone?.Invoke(_TR);
                        return;
                    }
                    OnStepComplete?.Invoke();
                    Identification();
                };
                current.Start();
            }
            else
            {
                Identification();
            }
        }
        private void Identification()
        {
            if (_TP.NeedIdent)
            {
                var ident = new Identification(_TP) { OnState = OnState };
                ident.OnDone += ir =>
                {
                    _TR.Ident = ir;
                    if (_TR.Canceled || ir.IsError)
                    {
                        OnDone?.Invoke(_TR);
                        return;
                    }
                    // On the first inversion the opposite EncDir is written: 0 becomes 1, and any
                    // other value becomes 0. GotEncDir resumes the chain from there. On the
                    // inverted run a second inversion ends the tune with an error.
                    if (ir.IdentRes.InversedPhase)
                    {
                        if (!_InvertedPhaseRun)
                        {
                            int encDir = _TP.EncDir == 0 ? 1 : 0;
                            _SendEncDir.SendMessage(_TP.Axis, $"{"EncDir"}={encDir}");
                        }
                        else
                        {
                            _TR.Ident.Error = QualaTix.Local.TuneRunner_InvertedEncoderDirectionError;
                            OnDone?.Invoke(_TR);
                        }
                        return;
                    }
                    Task.Run(() => { OnIdentComplete?.Invoke(ir.IdentFile); });
                    OnStepComplete?.Invoke();
                    Design();
                };
                ident.Start();
            }
            else
            {
                // Design needs the identification file, so when identification is skipped the run
                // ends here with no design step.
                OnDone?.Invoke(_TR);
            }
        }
        /// <summary>
        /// _TR.Ident is already set here, because this handler only follows an identification
        /// result. On success the chain restarts at phasing with the inverted flag set.
        /// </summary>
        private void GotEncDir(object sender, SyvaZoEventArgs e)
        {
            if (e.IsError)
            {
                _TR.Ident.Error = QualaTix.Local.Format(QualaTix.Local.TuneRunner_FailedGettingEncoderDirectionError, ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e));
                OnDone?.Invoke(_TR);
                return;
            }
            Phasing(true);
        }
        private void Design()
        {
            var design = new Design(_TP) { OnState = OnState };
            design.OnDone += dr =>
            {
                _TR.Design = dr;
                OnDone?.Invoke(_TR);
            };
            design.Start(_TR.Ident.IdentFile);
        }
        /// <summary>
        /// Reads only this axis from the file and checks each "mnemonic[index]=value" line against
        /// the drive's message table. Unknown mnemonics and array indexes outside 1..MaxArrayIndex
        /// are dropped. Values out of range are clamped to the limit in the mnemonic's own type.
        /// Both cases are also listed in UnresolvedParams. Example: 5000 against an int maximum of
        /// 4000 is sent as 4000.
        /// </summary>
        private List<string> ReadParamsVerifyRange(string file)
        {
            if (file == null)
            {
                throw new Exception(QualaTix.Local.TuneRunner_ParametersFileNotFoundError);
            }
            var reader = new ParametersFileReader();
            // Axis mask of twelve entries, with only this axis's index set, so the reader returns
            // just this axis's parameters.
            bool[] axes = new bool[12];
            axes[SyvaZoAxisHelper.ToAxisIdx(Axis)] = true;
            var fileParams = reader.ReadAllParameters(file, Axis, axes, false);
            var validParams = new List<string>();
            for (var i = 0; i < fileParams.Count; i++)
            {
                var split = fileParams[i].Split('=');
                MnemonicHelper.SplitMessage(split[0].Trim(), out string mnem, out string mn, out int idx);
                // ProtectMask is listed as unresolved but not skipped, so it still goes through
                // the checks below and can still be sent.
                if (mn == "ProtectMask")
                {
                    _TR.UnresolvedParams.Add(fileParams[i]);
                }
                var message = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(mn);

                if (message == null)
                {
                    _TR.UnresolvedParams.Add(fileParams[i]);
                    continue;
                }
                if (message.IsArray)
                {
                    if (idx < 1 || idx > message.MaxArrayIndex)
                    {
                        _TR.UnresolvedParams.Add(fileParams[i]);
                        continue;
                    }
                }
                // Text after '=' that Double.Parse cannot read throws an exception out of
                // StartTune.
                double val = Double.Parse(split[1].Trim(), CultureInfo.InvariantCulture);
                if (val < message.MinValue)
                {
                    _TR.UnresolvedParams.Add(fileParams[i]);
                    validParams.Add(split[0] + "=" + Convert.ToString(
                        (message.IsFloatingPoint ? message.MinValue :
                        (message.IsInt ? message.MinValueInt : message.MinValueLong)), CultureInfo.InvariantCulture));
                }
                else if (val > message.MaxValue)
                {
                    _TR.UnresolvedParams.Add(fileParams[i]);
                    validParams.Add(split[0] + "=" + Convert.ToString(
                        (message.IsFloatingPoint ? message.MaxValue :
                        (message.IsInt ? message.MaxValueInt : message.MaxValueLong)), CultureInfo.InvariantCulture));
                }
                else
                {
                    validParams.Add(fileParams[i]);
                }
            }
            return validParams;
        }

        /// <summary>
        /// Removes every list entry that starts with the axis-prefixed mode name. Then it looks at
        /// each array index in the drive's prerequisite replies. An input whose mode is non-zero
        /// and whose axis mask includes this axis is added back with this axis's bit cleared.
        /// Inputs not linked to this axis are not sent at all.
        /// </summary>
        private void ClearAxisFromIOs(string mode, List<string> fileParams)
        {
            var modeMnemonicMessageData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(mode);
            mode = Axis + mode;
            fileParams.RemoveAll(d => d.StartsWith(mode));
            var modeMessages = _TP.Prereqs.Where(d => d.MsgSent.StartsWith(mode)).ToList();
            for (int i = 1; i <= modeMnemonicMessageData.MaxArrayIndex; i++)
            {
                string mode_i = $"{mode}[{i}]";
                // Needs a prerequisite reply for every index from 1 to MaxArrayIndex, because Find
                // returns null when one is missing.
                ushort mod = 0, axis = 0;
                CommonStrings.ParseADInMode(int.Parse(modeMessages.Find(d => d.MsgSent.Equals(mode_i)).MsgReceived),
                    ref mod, ref axis);
                if (mod != 0 && (axis & (1 << SyvaZoAxisHelper.ToAxisIdx(Axis))) != 0)
                {
                    // Example: with this axis at index 1, a mask of 0b0011 becomes 0b0001, so the
                    // input stays assigned only to the other axis.
                    axis = (ushort)(axis & ~(1 << SyvaZoAxisHelper.ToAxisIdx(Axis)));
                    fileParams.Add(mode_i + "=" + CommonStrings.PackADInMode(mod, axis));
                }
            }
        }
    }
}
