/*
 * Learns the Hall-sensor commutation angles of one brushless axis and offers them as adjusted
 * HallsAngle[1..6] values. A Learn run is a chain of callbacks: it queries prerequisites, saves
 * the motion parameters so they can be reverted, moves to a start position, then records Halls
 * value and commutation angle during a timed move over a chosen number of electrical cycles.
 * RecFinished then averages the angles seen at each Halls state change. Errors, cancel and the end
 * of recording all go through FinalizeRun, which restores the UI. Apply turns the motor off if
 * needed and downloads the suggestions, and the download's end triggers a fresh upload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Globalization;

using GeneralServices;
using static SyvaZo.CommAPIWrapper;
using SyvaZo.Services;

using GeneralComms;

using DataRecLib;
using DataRecLib.Models;

using MotionLib;
using MotionLib.PTP;

using PCSuiteCommons.CustomControls;

using MessageHandler = StatusesLib.Messages.MessageHandler;

namespace TuningLib.Phasing
{
  public partial class HallsAdjust : UserControl, ISnapshotPage
  {
    public static string ToolStr = GeneralComms.PerformAutoPhasing.AutoPhasing;

    public GraphicViewerControl GVC { get; set; }

    public event SimpleEvent UploadEndedEvent;
    public event SimpleEvent ErrorEvent;

    /// <summary>
    /// Set true by the DataControlsSync change callback and cleared after each upload or on
    /// Disconnect.
    /// </summary>
    public bool IsDataChanged { get; private set; }

    private string _Axis;
    public string Axis
    {
      get { return _Axis; }
      set
      {
        // Suggestions learned on one axis must not be applied to another, so they are cleared only
        // on a real change.
        if (_Axis != value)
        {
          ClearActuals();
        }
        _Axis = value;

        // The start position is stored per axis, because StartPosStr includes Axis; it defaults to
        // 1000 when no setting exists.
        SITB_StartPos.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(StartPosStr, 1000);
      }
    }

    private readonly MotionGeneralServices _MotorsOnOff = new MotionGeneralServices();

    /// <summary>
    /// Parameter bindings for DataControlsSync, filled in the constructor: read-only uploads of
    /// EncRes, PolePrs and the current angles, plus download-only entries for the suggested angles.
    /// </summary>
    private readonly List<MsgToControlArgs> _Commands;
    private readonly DataControlsSync _DataControlsSync;
    private readonly BulkSender _GetPrerequs = new BulkSender(true);
    private readonly RevertParams _RevertParams = new RevertParams();
    private readonly MoveOnly _MoveToStart = new MoveOnly();
    private readonly BulkSender _StartMotion = new BulkSender(true);
    private readonly WaitForMotionsToEnd _Wait4Motion = new WaitForMotionsToEnd();
    private readonly APISendWrapper _GetMotorOn = new APISendWrapper(true);

    private readonly List<SmartIntTextBox> _ActualAngles;

    /// <summary>
    /// These boxes are not placed in the layout; they only hold the uploaded EncRes and PolePrs
    /// that ArrivedAtStart uses for the move length and angle gain.
    /// </summary>
    private readonly SmartIntTextBox _SITB_EncRes = new SmartIntTextBox();
    private readonly SmartIntTextBox _SITB_PolePrs = new SmartIntTextBox();

    private const string NumOfCycStr = "Tune_HallsAdjust_NumOfCyclesIdx";
    private const string MotionTimeStr = "Tune_HallsAdjust_MotionTimeIdx";
    private const string MotionSpdStr = "Tune_HallsAdjust_MotionSpd";

    private string StartPosStr
    {
      get { return "Tune_HallsAdjust_StartPos_" + Axis; }
    }

    /// <summary>
    /// Values carried between steps of one run: _PosRef is set in GotPrereqs, and the other two are
    /// set in ArrivedAtStart and then used by SentStartMotion and AnalyzeData.
    /// </summary>
    private double _RecTimeSec;
    private double _ComtAngGain;
    private int _PosRef;

    /// <summary>
    /// The page shares one Halls-angle checkbox between this panel and AutoPhasing; it is shown
    /// here only between SetHallsAngleSW and ClearHallsAngleSW.
    /// </summary>
    public HallsAdjust(CheckBox hallsAngleSW) : this()
    {
    }

    public void SetHallsAngleSW(CheckBox hallsAngleSW) => CC_HallsAngleSW.Content = hallsAngleSW;

    public void ClearHallsAngleSW() => CC_HallsAngleSW.Content = null;

    public HallsAdjust()
    {
      InitializeComponent();

      _ActualAngles = new List<SmartIntTextBox>() { SITB_HallsAngle_1, SITB_HallsAngle_2, SITB_HallsAngle_3, SITB_HallsAngle_4, SITB_HallsAngle_5, SITB_HallsAngle_6 };

      // The callback marks the page as changed whenever a bound control's data changes.
      _DataControlsSync = new DataControlsSync(AutoPhasing.ToolStr, () => IsDataChanged = true);
      _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
      _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
      _DataControlsSync.ErrorEvent += ErrorEventHandler;

      _GetPrerequs.OnDone += GotPrereqs;

      // Once the current motion parameters are saved, the run continues with the move to the start
      // position. A failed read finalizes without reverting, because nothing was saved.
      _RevertParams.OnDoneRead += GoToStart;
      _RevertParams.OnError += (string err) => { FinalizeRun(err, false); ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs(err)); };

      _MoveToStart.OnError += (string err) => { ErrorEventHandler(this, new SimpleEvent_EventArgs(err)); };
      _MoveToStart.OnDone += ArrivedAtStart;

      _StartMotion.OnDone += SentStartMotion;
      _Wait4Motion.OnMotionsEnded += MotionEnded;
      _MotorsOnOff.ErrorEvent += ErrorEventHandler;

      _GetMotorOn.ErrorEvent += ErrorEventHandler;
      _GetMotorOn.ServiceEndedEvent += GotMotorOn;

      // The current HallsAngle values are uploaded as status into the TBOX controls and are never
      // downloaded.
      _Commands = new List<MsgToControlArgs>()
      {
        new MsgToControlArgs("EncRes", _SITB_EncRes) { DontDownload = true },
        new MsgToControlArgs("PolePrs", _SITB_PolePrs) { DontDownload = true },
        new MsgToControlArgs("HallsAngle[1]", TBOX_HallsAngle_1) { IsStatus = true, DontDownload = true },
        new MsgToControlArgs("HallsAngle[2]", TBOX_HallsAngle_2) { IsStatus = true, DontDownload = true },
        new MsgToControlArgs("HallsAngle[3]", TBOX_HallsAngle_3) { IsStatus = true, DontDownload = true },
        new MsgToControlArgs("HallsAngle[4]", TBOX_HallsAngle_4) { IsStatus = true, DontDownload = true },
        new MsgToControlArgs("HallsAngle[5]", TBOX_HallsAngle_5) { IsStatus = true, DontDownload = true },
        new MsgToControlArgs("HallsAngle[6]", TBOX_HallsAngle_6) { IsStatus = true, DontDownload = true }
      };

      for (int i = 0; i < _ActualAngles.Count; i++)
      {
        _ActualAngles[i].ToolTip = string.Format("Suggested adjusted value for HallsAngle[{0}]", i + 1);
        _ActualAngles[i].DataChangedEvent += ActualChanged;
        _ActualAngles[i].IsReadOnly = true;
        // The same HallsAngle names are bound a second time to the suggestion boxes with
        // DontUpload, so an upload leaves the suggestions alone and only Apply's download writes
        // them.
        _Commands.Add(new MsgToControlArgs(string.Format("HallsAngle[{0}]", i + 1), _ActualAngles[i])
        {
          DontUpload = true,
          DontTouchTooltip = true
        });
      }
      SITB_MotionSpeed.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(MotionSpdStr, 10000);

      // The start position is persisted only when it is valid and an axis is set; otherwise the
      // per-axis key would be incomplete.
      SITB_StartPos.DataChangedEvent += (_) =>
      {
        if (SITB_StartPos.IsValid && Axis != null)
        {
          SettingsHandler.Instance.SetSettingsData(StartPosStr, SITB_StartPos.Value.ToString());
        }
      };
    }
    
    public void Connect(string axis)
    {
      Axis = axis;
      _DataControlsSync.InitCommands(_Commands, null);
      // Both combo indexes are restored from settings, defaulting to 2; BTN_Learn_Click saves them
      // back.
      CBOX_NumOfCycles.SelectedIndex = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(NumOfCycStr, 2);
      CBOX_MotionTime.SelectedIndex = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(MotionTimeStr, 2);
    }

    public void AppendSnapshotParams(SnapshotParams p)
    {
      p.AppendParams(_Commands);
    }
    
    public void Disconnect()
    {
      // An index of -1 clears the selection.
      CBOX_NumOfCycles.SelectedIndex = -1;
      CBOX_MotionTime.SelectedIndex = -1;
      _DataControlsSync.ClearControls();
      IsDataChanged = false;
    }

    public void RefreshAll()
    {
      // Reads every bound parameter from the axis; UploadEndedEventHandler then clears
      // IsDataChanged.
      _DataControlsSync.StartUploading(Axis);
    }

    private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
    {
      IsDataChanged = false;
      UploadEndedEvent?.Invoke(sender, e);
    }

    private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
    {
      // After Apply's download, the upload re-reads the current HallsAngle values so the status
      // boxes show what was written.
      RefreshAll();
    }

    private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
    {
      // Every reported error ends the run and reverts the saved motion parameters before the error
      // is passed on.
      FinalizeRun(e.Message, true);
      ErrorEvent?.Invoke(sender, e);
    }

    private void BTN_MotorOn_Click(object sender, RoutedEventArgs e)
    {
      _MotorsOnOff.MotorOn(Axis);
    }

    private void BTN_MotorOff_Click(object sender, RoutedEventArgs e)
    {
      _MotorsOnOff.MotorOff(Axis);
    }

    private void BTN_Learn_Click(object sender, RoutedEventArgs e)
    {
      ClearActuals();
      if (!SITB_StartPos.IsValid || !SITB_MotionSpeed.IsValid)
      {
        ErrorEventHandler(this, new SimpleEvent_EventArgs("Invalid 'Start Position parameters'"));
        return;
      }

      SettingsHandler.Instance.SetSettingsData(NumOfCycStr, CBOX_NumOfCycles.SelectedIndex.ToString());
      SettingsHandler.Instance.SetSettingsData(MotionTimeStr, CBOX_MotionTime.SelectedIndex.ToString());
      SettingsHandler.Instance.SetSettingsData(MotionSpdStr, SITB_MotionSpeed.Value.ToString());

      BTN_Learn.Visibility = Visibility.Hidden;
      BTN_Cancel.Visibility = Visibility.Visible;
      DisableMe.IsEnabled = false;

      // The handler is removed in FinalizeRun, so each run subscribes once. The reply order of
      // this query must match the indexes used in GotPrereqs.
      GVC.RecProcessFinished += RecFinished;
      _GetPrerequs.Send(new List<string> { Axis + "OpenLoopOn", Axis + "MotorType", Axis + "HallsValue", Axis + "PosRef" });
    }

    private void BTN_Cancel_Click(object sender, RoutedEventArgs e)
    {
      FinalizeRun("Operation canceled", true);
    }

    private void BTN_Apply_Click(object sender, RoutedEventArgs e)
    {
      if (_ActualAngles.Any(d => !d.IsValid))
      {
        ErrorEventHandler(this, new SimpleEvent_EventArgs("Invalid Adjusted Angle(s)"));
        return;
      }

      // The motor state is queried first; GotMotorOn decides whether it must be turned off before
      // writing.
      _GetMotorOn.SendMessage(Axis, "MotorOn");
    }

    private void GotMotorOn(object sender, SyvaZoEventArgs e)
    {
      // Any reply other than "0" is treated as motor on. Declining the dialog leaves the
      // suggestions unapplied.
      if (e.MsgReceived != "0")
      {
        if (!PCSuiteControls.ModalDialogHandler.Instance.Show(AutoPhasing.ToolStr, Axis + " motor is ON.\nTurn off to apply the results?", PCSuiteControls.EDialogTheme.LightTheme, "Yes", "Cancel"))
        {
          return;
        }

        _MotorsOnOff.MotorOff(Axis);
      }

      _DataControlsSync.StartDownloading(Axis, false);
    }

    private void ActualChanged(SmartIntTextBox sitd)
    {
      // Apply is enabled only while all six suggestion boxes hold valid values.
      BTN_Apply.IsEnabled = _ActualAngles.All(d => d.IsValid);
    }

    private void ClearActuals()
    {
      foreach (var d in _ActualAngles) { d.ClearSTB(); }
    }

    /// <summary>
    /// Results arrive in request order: [0] OpenLoopOn must be "0", [1] MotorType must be "3" or
    /// "4", [2] HallsValue must not be "0" or "7", and [3] is the current position. Any failed
    /// check throws, and the catch routes it to ErrorEventHandler.
    /// </summary>
    private void GotPrereqs(List<SyvaZo.Services.SyvaZoEventArgs> results, string status)
    {
      try
      {
        if (!string.IsNullOrEmpty(status))
        {
          throw new Exception(status);
        }
        if (results[0].MsgReceived != "0")
        {
          throw new Exception("Not supported in Open Loop mode");
        }
        if (results[1].MsgReceived != "3" && results[1].MsgReceived != "4")
        {
          throw new Exception("Only Brushless motors are supported");
        }
        if (results[2].MsgReceived == "0" || results[2].MsgReceived == "7")
        {
          throw new Exception("Illegal Hall Effect sensors value (HallsValue=" + results[2].MsgReceived + ")" +
                              "\nVerify that Halls inputs are defined at the I/O page and that Halls cable is connected properly.");
        }

        // The current position is kept so GoToStart can estimate how long the move to the start
        // takes.
        _PosRef = int.Parse(results[3].MsgReceived);

        _RevertParams.Read(Axis, new List<string> { "MotionMode", "Speed", "Accel", "Decel" });
      }
      catch (Exception ex)
      {
        ErrorEventHandler(this, new SimpleEvent_EventArgs(ex.Message));
      }
    }

    /// <summary>
    /// Dispatcher.Invoke reads the controls on their own thread, as WPF requires, whichever thread
    /// raised this callback.
    /// </summary>
    private void GoToStart()
    {
      int startPos = 0;
      int speed = 0;
      Dispatcher.Invoke(() =>
      {
        startPos = SITB_StartPos.Value;
        speed = SITB_MotionSpeed.Value;
      });

      // The estimate is 1.5 times the ideal travel time, in milliseconds. Example: _PosRef 0,
      // start 1000 and speed 10000 give 1000 / 10000 * 1500 = 150 ms. Speed is taken as nonzero,
      // since it passed validation in BTN_Learn_Click.
      double moveTimeMs = (double)Math.Abs(_PosRef - startPos) / speed * 1500;

      var commands = new List<string>()
      {
        string.Format("{0}Speed={1}", Axis, speed),
        string.Format("{0}Accel={1}", Axis, speed * 5),
        string.Format("{0}Decel={1}", Axis, speed * 5),
        ((FormattableString)$"{Axis}RelTrgt=0").ToString(CultureInfo.InvariantCulture),
        string.Format("{0}{1}={2}", Axis, "AbsTrgt", startPos),
        string.Format("{0}{1}={2}", Axis, "MotionMode", "1")
      };
      _MoveToStart.PerformMoveOnly(Axis, commands, moveTimeMs, 1000);
    }

    private void ArrivedAtStart()
    {
      int motionCounts = 0;
      double motionTimeSec = 0;
      Dispatcher.Invoke(() =>
      {
        // The gain converts raw ComtAng to degrees: either a fixed 0.01, or 360 per electrical
        // cycle. Example: PolePrs 4 and EncRes 4000 give 4 / 4000 * 360 = 0.36 degrees per count.
        _ComtAngGain = (MessageHandler.NewComtAng) ? 0.01 : (double)_SITB_PolePrs.Value / _SITB_EncRes.Value * 360.0;
        // Counts per electrical cycle are EncRes / PolePrs. Example: 2 cycles with EncRes 4000 and
        // PolePrs 4 give round(2 * 4000 / 4) = 2000 counts.
        motionCounts = (int)Math.Round(double.Parse((CBOX_NumOfCycles.SelectedItem as ComboBoxItem).Content.ToString()) * _SITB_EncRes.Value / _SITB_PolePrs.Value);
        motionTimeSec = double.Parse((CBOX_MotionTime.SelectedItem as ComboBoxItem).Content.ToString());
      });
      // The recording lasts 0.4 s longer than the planned motion, and the same value later bounds
      // the wait for motion end.
      _RecTimeSec = motionTimeSec + 0.4;
      var recSetup = new RecDataSetup()
      {
        Period = _RecTimeSec,
        Gap = -1,
      };
      // Recording is started by a ValueIs trigger on the axis MotionStat.
      var trigParams = new CharterLib.TriggerParamsValues((int)CharterLib.TriggerType.ValueIs, Axis + "MotionStat", 0, -1, 0);
      recSetup.TriggersParamsMgr.TriggersPosition = 5;
      recSetup.TriggersParamsMgr.TriggersParams[0] = new CharterLib.TriggerParams(trigParams, (int)CharterLib.TriggerAction.StartRec, 1.0);

      recSetup.ChartsData.Add(new RecDataSetup.Chart("Halls Value",
        new List<RecDataSetup.Vector>
        {
          new RecDataSetup.Vector(MessagesContainer.MnemonicToData["HALLSVALUE"].GetCanMessage(Axis))
        }));

      recSetup.ChartsData.Add(new RecDataSetup.Chart("Commutation Angle",
        new List<RecDataSetup.Vector>
        {
          new RecDataSetup.Vector(MessagesContainer.MnemonicToData["COMTANG"].GetCanMessage(Axis)) { Gain = _ComtAngGain }
        }));

      GVC.SetRecordingData(recSetup);
      GVC.StartRecording(true);

      // Constant speed that covers the counts in the chosen time. Example: 2000 counts in 2 s
      // gives 1000, with acceleration and deceleration at 5000.
      int speed = (int)Math.Round(motionCounts / motionTimeSec);
      int accel = speed * 5;
      var commands = new List<string>()
      {
        string.Format("{0}Speed={1}", Axis, speed),
        string.Format("{0}Accel={1}", Axis, accel),
        string.Format("{0}AccelFact=1", Axis),
        string.Format("{0}Decel={1}", Axis, accel),
        ((FormattableString)$"{Axis}AbsTrgt=0").ToString(CultureInfo.InvariantCulture),
        string.Format("{0}{1}={2}", Axis, "RelTrgt", motionCounts),
        string.Format("{0}{1}={2}", Axis, "MotionMode", "1"),
        string.Format("{0}MotorOn=1", Axis),
        string.Format("{0}Begin", Axis)
      };
      // The move is relative, with AbsTrgt zeroed, and the list ends with MotorOn=1 and Begin, so
      // the motion starts only after all parameters are set.
      _StartMotion.Send(commands);
    }

    private void SentStartMotion(List<SyvaZo.Services.SyvaZoEventArgs> results, string status)
    {
      if (!string.IsNullOrEmpty(status))
      {
        ErrorEventHandler(this, new SimpleEvent_EventArgs(status));
        return;
      }

      // The wait is keyed by the first character of the axis name and times out after the
      // recording length in milliseconds.
      _Wait4Motion.Start(new MotionWaitParams(new List<char> { Axis[0] }, (int)(_RecTimeSec * 1000), "MotionStat"));
    }

    private void MotionEnded(MotionsEndedState mes)
    {
      // Only a failed motion is handled here; a normal end is left to RecFinished, which finishes
      // the run.
      string errMsg = mes.GetStatus(outlbl: false);
      if (!string.IsNullOrEmpty(errMsg))
      {
        ErrorEventHandler(this, new SimpleEvent_EventArgs(errMsg));
      }
    }

    private void RecFinished(bool isSuccess)
    {
      try
      {
        if (!isSuccess)
        {
          throw new Exception("Failed recording data");
        }
        AnalyzeData();
        FinalizeRun("", true);
      }
      catch (Exception ex)
      {
        // Analysis exceptions, such as a missing vector or an invalid Halls value, end the run
        // with a message; parameters are reverted either way.
        FinalizeRun(ex.Message, true);
      }
    }

    private void FinalizeRun(string err, bool isRevert)
    {
      // Unsubscribing first keeps a later recording from calling back into a finished run.
      GVC.RecProcessFinished -= RecFinished;

      // Only an error or a cancel stops the move, the recording and the wait, and shows the
      // message; an empty err means success.
      if (!string.IsNullOrEmpty(err))
      {
        _MoveToStart.Stop(Axis);
        GVC.StopRecording();
        _Wait4Motion.Abort();
        PCSuiteControls.ModalDialogHandler.Instance.Show(AutoPhasing.ToolStr, err, PCSuiteControls.EDialogTheme.LightTheme, "", "");
      }
      if (isRevert)
      {
        _RevertParams.Revert();
      }

      Dispatcher.Invoke(() =>
      {
        BTN_Cancel.Visibility = Visibility.Hidden;
        BTN_Learn.Visibility = Visibility.Visible;
        DisableMe.IsEnabled = true;
      });
    }

    private void AnalyzeData()
    {
      if (!Charter.GraphsHandler.Instance.Contains(GVC.GraphParent))
      {
        throw new Exception("Required chart not found");
      }

      Charter.GraphData graphData = Charter.GraphsHandler.Instance[GVC.GraphParent];
      // The channels are found by a case-insensitive match of the vector titles built from the
      // HALLSVALUE and COMTANG mnemonics in ArrivedAtStart.
      var hallsChannel = graphData.Lines.Find(d => d.Title.ToUpper().Contains("HALLSVALUE"));
      if (hallsChannel == null)
      {
        throw new Exception("'HallsValue' vector not found");
      }
      var comtAngChannel = graphData.Lines.Find(d => d.Title.ToUpper().Contains("COMTANG"));
      if (comtAngChannel == null)
      {
        throw new Exception("'ComtAng' vector not found");
      }
      // Matching lengths let one index address the same sample in both vectors.
      if (hallsChannel.Data.Count != comtAngChannel.Data.Count)
      {
        throw new Exception("Recorded vectors length mismatch");
      }

      // The keys are doubles so the recorded Halls samples can index the dictionary directly;
      // every valid state from 1 to 6 has an entry.
      Dictionary<double, Hall> halls = new Dictionary<double, Hall>();
      for (int i = 1; i <= 6; i++)
      {
        halls.Add(i, new Hall(i));
      }

      // The loop stops one sample early because each step also reads sample i + 1. Every sample
      // must be a state from 1 to 6, or the whole analysis fails.
      for (int i = 0; i < hallsChannel.Data.Count - 1; i++)
      {
        double curHalls = hallsChannel.Data[i];
        if (curHalls < 1 || curHalls > 6)
        {
          throw new Exception($"Invalid HallsValue: {curHalls}");
        }
        double nextHalls = hallsChannel.Data[i + 1];
        if (nextHalls < 1 || nextHalls > 6)
        {
          throw new Exception($"Invalid HallsValue: {nextHalls}");
        }

        // At a state change, the angle at the last sample of the old state becomes its exit angle,
        // and the angle at the first sample of the new state becomes its entry angle. Both are
        // scaled by _ComtAngGain.
        if (curHalls != nextHalls)
        {
          halls[curHalls].ExitAngles.Add(comtAngChannel.Data[i] * _ComtAngGain);
          halls[nextHalls].EnterAngles.Add(comtAngChannel.Data[i + 1] * _ComtAngGain);
        }
      }

      Dispatcher.Invoke(() =>
      { 
        for (int i = 0; i < _ActualAngles.Count; i++)
        {
          // Box i receives the mean angle of state i + 1 and is marked as modified until applied.
          _ActualAngles[i].Value = halls[i + 1].GetMeanAngle();
          _ActualAngles[i].SetModifiedForeground();
        }
      });
    }

    /// <summary>
    /// Collects the commutation angles at which the motor entered and left one Halls state.
    /// </summary>
    private class Hall
    {
      public double Val { get; }
      public List<double> EnterAngles { get; } = new List<double>();
      public List<double> ExitAngles { get; } = new List<double> ();

      public Hall(double val) { Val = val; }
      /// <summary>
      /// Averages the entry mean and the exit mean; an empty list gives 0/0, which is NaN for
      /// doubles. When one mean is at least 300 and the other at most 60, the state spans 0/360 and
      /// RollingMean is used. Otherwise the plain average applies, e.g. 100 and 140 give 120.
      /// </summary>
      public int GetMeanAngle()
      {
        double enterMean = EnterAngles.Sum() / EnterAngles.Count;
        double exitMean = ExitAngles.Sum() / ExitAngles.Count;

        if (enterMean >= 300 && exitMean <= 60)
        {
          return RollingMean(enterMean, exitMean);
        }
        else if (exitMean >= 300 && enterMean <= 60)
        {
          return RollingMean(exitMean, enterMean);
        }
        else
        {
          return (int)Math.Round((enterMean + exitMean) / 2);
        }
      }

      /// <summary>
      /// Unwraps the larger angle by -360 before averaging and wraps a negative result back.
      /// Example: 340 and 10 give (340 - 360 + 10) / 2 = -5, which becomes 355; 350 and 10 give 0.
      /// </summary>
      private int RollingMean(double large, double small)
      {
        double mean = (large - 360 + small) / 2;
        if (mean < 0) { mean += 360; }
        return (int)Math.Round(mean);
      }
    }
  }
}
