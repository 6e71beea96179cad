/*
 * Runs one motion-and-recording cycle on an axis. It sends the parameter batch, then watches for
 * the recording to end with a one-shot timeout. After that it sends StopRep and uploads the data,
 * which is reported through OnDone. Each failure goes to OnError. Stop sets a shared abort flag,
 * and the flag suppresses any later callback from the chain.
 */
using SyvaZo.Services;
using CharterLib;
using GeneralComms;
using System;
using System.Collections.Generic;
using System.Timers;
using DataRecLib;

namespace TuningLib.UPMode
{
  internal class MoveRepWaitForRec
  {
    public Action<RecUploadResult> OnDone { get; set; }
    public Action<string> OnError { get; set; }

    private readonly int _RecSysID;
    private readonly BulkSender _SendParams = new BulkSender(true);
    private readonly WaitForRecordingToEnd _WaitForRec = new WaitForRecordingToEnd(1);
    private readonly DataUploading _DataUploading = new DataUploading(1);
    /// <summary>
    /// AutoReset is false, so the timer fires at most once per run as the motion timeout.
    /// </summary>
    private readonly Timer _WaitTimer = new Timer() { AutoReset = false };
    private readonly APISendWrapper _SendStuff = new APISendWrapper(true);
    private bool _Aborted;
    private string _Axis;

    public MoveRepWaitForRec(int recSysID = 1)
    {
      _RecSysID = recSysID;

      _WaitForRec.ErrorEvent += (string err) =>
      {
        OnError?.Invoke(err);
      };
      _DataUploading.ErrorEvent += (string err) =>
      {
        OnError?.Invoke(err);
      };
      _SendParams.OnDone += (List<SyvaZoEventArgs> r, string e) =>
      {
        if (_Aborted)
          return;

        if (!string.IsNullOrEmpty(e))
        {
          OnError?.Invoke(e);
          return;
        }

        // The recording watch and its timeout start only after the parameters were sent without
        // error.
        _WaitForRec.Start();
        _WaitTimer.Start();
      };
      _WaitForRec.RecordingEndedEvent += (string _) =>
      {
        // The timer is stopped before the abort check, so a finished recording can never also
        // report a timeout.
        _WaitTimer.Stop();
        if (_Aborted)
          return;

        _SendStuff.SendMessage(_Axis, "StopRep");
        _DataUploading.Start();
      };
      _DataUploading.UploadingEndedEvent += (RecUploadResult res) =>
      {
        if (!_Aborted)
          OnDone?.Invoke(res);
      };
      // A System.Timers.Timer raises Elapsed on a thread-pool thread, so OnError may run off the
      // UI thread.
      _WaitTimer.Elapsed += (object s, System.Timers.ElapsedEventArgs e) =>
      {
        _WaitTimer?.Stop();
        if (!_Aborted)
          OnError?.Invoke("Data recording failed to complete during allowed motion time");
      };
    }
    public void MoveRepRecAndWait(string axis, List<string> recParams, double maxWaitTimeMsec)
    {
      _Axis = axis;
      // Clears an abort left by a previous Stop so this run's callbacks are delivered.
      _Aborted = false;
      _WaitTimer.Stop();
      _WaitTimer.Interval = maxWaitTimeMsec;

      RecParamsResolver recParamsResolver = new RecParamsResolver(_RecSysID);

      // This appends to the caller's list. The commands run in order: stop recording, restart
      // recording, motor on, then begin motion.
      recParams.Add("A" + recParamsResolver.RecStop);
      recParams.Add("A" + recParamsResolver.RecStart);
      recParams.Add($"{axis}MotorOn=1");
      recParams.Add($"{axis}Begin");
      _SendParams.Send(recParams);
    }
    public void Stop(string stopAxis = null)
    {
      _Aborted = true;
      _SendParams.Stop();
      _WaitForRec.Stop();
      _DataUploading.Stop();
      _WaitTimer.Stop();
      if (!string.IsNullOrEmpty(stopAxis))
      {
        // Uses the same recording-stop command as the send sequence, then ends the repetitive
        // motion on the given axis.
        _SendStuff.SendMessage(stopAxis, new RecParamsResolver(_RecSysID).RecStop);
        _SendStuff.SendMessage(stopAxis, "StopRep");
      }
    }
  }
}
