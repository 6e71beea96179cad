/*
 * Drives one excitation frequency through a fixed sequence of controller messages, each step
 * started by the completion of the one before. Start builds the pre-identification commands and
 * bulk-sends them. Next, recording is started and awaited and the motor is turned off, a step
 * skipped for inject type 2. ConFlt is then read, CalcIden is requested, and the identification
 * output is read before RunSingleFrequencyHandlingEndedEvent reports the item and its output.
 * ServiceEndedEventHandler picks the next step from the command text the finished message
 * contains. After Stop, only the completion of MotorOn=0 still reports the end.
 */
using SyvaZo.Services;
using AlgorithmsWrapper;
using CharterLib;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using PCSuiteControls;
using System;
using System.Collections.Generic;

namespace IdentificationLib
{
  internal class RunIdentification_Frequency
  {
    #region sent over type
    public Action<double, int> StartOneFrequencyHandlingEvent;
    #endregion

    #region Events
    public event SimpleEvent ErrorEvent;
    public event SingleFrequencyRuningEndEvent RunSingleFrequencyHandlingEndedEvent;
    public event SimpleEvent ShowConFltMessageEvent;
    #endregion

    #region Data...
    private ExcitationTableData m_CurrentExcitationTableItem;
    private ProtectionsData m_ProtectionsData;
    private AutomationData m_AutomationData;
    private string m_Axis;
    private LogIdentificationForDebug m_LogIdentificationForDebug = null;

    private BulkSender m_SendPreIdentification;
    private APISendWrapper m_IdentGeneralServices;
    private WaitForRecordingToEnd m_WaitForRecordingToEnd;
    private ReadIdentificationOutput m_ReadIdentificationOutput;

    /// <summary>
    /// Set by Stop and cleared by Start; each handler checks it before moving the sequence on.
    /// </summary>
    private bool m_IsStopped;

    /// <summary>
    /// Created anew on each Start. Its RecStart text is both sent and used to recognise the
    /// matching completion.
    /// </summary>
    private RecParamsResolver _RecResolver;
    private int _InjectType;
    #endregion
    /// <summary>
    /// True after the last ConFlt check found one of the codes that automation handles; every check
    /// resets it.
    /// </summary>
    public bool AutomationFixableConFltError
    {
      get;
      private set;
    }
    public void Start(string axis, string msgWithAxis, ExcitationTableData currentExcitationTableItem, ExcitationTableData previouseExcitationTableItem, IdentOutputData previouseOutputData,
      GeneralSetupData generalSetupData, ProtectionsData protectionsData, AutomationData automationData, bool isAmplitudeCalculationNotNeeded, int injectType, LogIdentificationForDebug logIdentificationForDebug)
    {
      m_CurrentExcitationTableItem = currentExcitationTableItem;
      m_ProtectionsData = protectionsData;
      m_AutomationData = automationData;
      m_Axis = axis;
      m_LogIdentificationForDebug = logIdentificationForDebug;
      _InjectType = injectType;

      m_IsStopped = false;

      m_SendPreIdentification = new BulkSender(true);
      // The bulk sender reports a non-empty string as an error, which is raised as ErrorEvent. An
      // empty or null string moves on to start recording.
      m_SendPreIdentification.OnDone += ((s, e) =>
      {
        if(!string .IsNullOrEmpty (e ))
        {
          ErrorEventHandler(this, new SimpleEvent_EventArgs(e));
          return;
        }
        SendPreIdentificationEndedEventHandler();
      });

      m_IdentGeneralServices = new APISendWrapper(true);
      m_IdentGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
      m_IdentGeneralServices.ServiceEndedEvent += new EventHandler<SyvaZoEventArgs>(ServiceEndedEventHandler);

      m_ReadIdentificationOutput = new ReadIdentificationOutput();
      m_ReadIdentificationOutput.ErrorEvent += new SimpleEvent(ErrorEventHandler);
      m_ReadIdentificationOutput.OutputReceivedEndedEvent += new SimpleEvent(OutputReceivedEndedEventHandler);

      BuildPreIdentCommandsList buildPreIdentCommandsList = new BuildPreIdentCommandsList();
      List<string> preIdentiCommandsList;
      // If building the commands fails, the user is told, ErrorEvent is raised and nothing is
      // sent, so no end event follows.
      try
      {
        preIdentiCommandsList = buildPreIdentCommandsList.GetPreIdentificationCommandsList(axis, msgWithAxis, currentExcitationTableItem, previouseExcitationTableItem, previouseOutputData,
          generalSetupData, protectionsData, automationData, isAmplitudeCalculationNotNeeded, injectType);
      }
      catch (Exception ex)
      {
        string msg = "Error initiating data for identification:\n" + ex.Message;
        ModalDialogHandler.Instance.Show("Identification", msg + "\nPlease contact Cynevex for support", PCSuiteControls.EDialogTheme.Old, "", "");
        ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs("Failed GetPreIdentificationCommandsList(). Ex: "+ msg));
        return;
      }

      // The amplitude is rounded up for the event, so 2.1 becomes 3.
      StartOneFrequencyHandlingEvent?.Invoke(currentExcitationTableItem.Frequency,(int)Math.Ceiling(currentExcitationTableItem.Amplitude));
      // The resolver must exist before the send, because completion of the bulk send uses its
      // RecStart.
      _RecResolver = new RecParamsResolver(1);
      m_SendPreIdentification.Send(preIdentiCommandsList);
    }

    private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
    {
      ErrorEvent?.Invoke(this, e);
    }

    private void SendPreIdentificationEndedEventHandler()
    {
      if (!m_IsStopped)
      {
        // The recording start is addressed to "A", not to m_Axis.
        m_IdentGeneralServices.SendMessage("A", _RecResolver.RecStart);
      }
    }

    private void ServiceEndedEventHandler(object sender, SyvaZoEventArgs e)
    {
      // While stopped, only a motor-off completion, such as the one Stop sends, ends the
      // frequency; all other completions are dropped.
      if (m_IsStopped)
      {
        if (e.MsgSent.Contains("MotorOn=0"))
        {
          RunSingleFrequencyHandlingEndedEvent?.Invoke(this, new SingleFrequencyRuningEndEvent_Args(m_CurrentExcitationTableItem, m_ReadIdentificationOutput.CycleIdentificationOutputData));
        }
        return;
      }

      // Each step is recognised by a substring of the sent message, checked in sequence order.
      if (e.MsgSent.Contains(_RecResolver.RecStart))
      {
        // A new waiter is made for each recording. A waiter error is shown to the user and passed
        // on as ErrorEvent.
        m_WaitForRecordingToEnd = new WaitForRecordingToEnd(1);
        m_WaitForRecordingToEnd.ErrorEvent += ((string err) => 
        {
          ModalDialogHandler.Instance.Show("Identification", err + "\nPlease contact Cynevex for support", PCSuiteControls.EDialogTheme.Old, "", "");
          ErrorEventHandler(this, new SimpleEvent_EventArgs(err));
        });
        m_WaitForRecordingToEnd.RecordingEndedEvent += new Action<string>(RecordingEndedEventHandler);
        m_WaitForRecordingToEnd.Start();

        return;
      }

      if (e.MsgSent.Contains("MotorOn=0"))
      {
        GetConFlt();
        return;
      }

      // A reported error halts the sequence here and leaves the next move to the
      // ShowConFltMessageEvent handler. Otherwise the identification is calculated.
      if (e.MsgSent.Contains("ConFlt"))
      {
        if (IsConFltFault(e.MsgReceived))
        {
          return;
        }
        m_IdentGeneralServices.SendMessage(m_Axis, "CalcIden");
        return;
      }

      if (e.MsgSent.Contains("CalcIden"))
      {
        m_ReadIdentificationOutput.Start(m_Axis, m_ProtectionsData, m_AutomationData);
      }
    }

    private void GetConFlt()
    {
      m_IdentGeneralServices.SendMessage(m_Axis, "ConFlt");
    }

    private void RecordingEndedEventHandler(string state)
    {
      if (m_IsStopped)
      {
        return;
      }

      if (m_WaitForRecordingToEnd != null)
      {
        m_WaitForRecordingToEnd.Stop();
        m_WaitForRecordingToEnd = null;
      }
      // Inject type 2 reads ConFlt directly, so the motor-off step and its completion are not part
      // of the sequence in that case.
      if (_InjectType == 2)
      {
        GetConFlt();
        return;
      }
      m_IdentGeneralServices.SendMessage(m_Axis, "MotorOn=0");
    }

    private bool IsConFltFault(string message)
    {
      AutomationFixableConFltError = false;
      int conFltStatus;
      // A reply that is not an integer leaves conFltStatus at 0, which counts as no error.
      int.TryParse(message, out conFltStatus);
      if (conFltStatus == 0)
      {
        return false;
      }
      m_LogIdentificationForDebug?.WriteLine("!!!ConFlt error = " + conFltStatus);
      // With automatic amplitude by result quality, the seven listed codes are not reported.
      // Instead the flag is set and the sequence continues to CalcIden.
      if (m_AutomationData.AutomaticExcitationAmplitudeByResultsQuality)
      {
        if (conFltStatus == 1019 || conFltStatus == 1020 || conFltStatus == 1021 || conFltStatus == 1013 || conFltStatus == 1014 || conFltStatus == 1015 || conFltStatus == 1016)
        {
          AutomationFixableConFltError = true;
          return false;
        }
      }
      // Any other nonzero code is turned into a description and raised to the cycle, which asks
      // the user what to do.
      string msg = ControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(conFltStatus);
      ShowConFltMessageEvent?.Invoke(this, new SimpleEvent_EventArgs(msg));
      return true;
    }

    private void OutputReceivedEndedEventHandler(object sender, SimpleEvent_EventArgs e)
    {
      if (m_IsStopped)
      {
        return;
      }

      // Reports the table item together with the output data the reader collected.
      RunSingleFrequencyHandlingEndedEvent?.Invoke(this, new SingleFrequencyRuningEndEvent_Args(m_CurrentExcitationTableItem, m_ReadIdentificationOutput.CycleIdentificationOutputData));
    }

    /// <summary>
    /// Requires Start to have run. Pending work is stopped, then MotorOn=0 is sent; its completion,
    /// seen while stopped, raises RunSingleFrequencyHandlingEndedEvent.
    /// </summary>
    public void Stop()
    {
      m_IsStopped = true;
      if (m_WaitForRecordingToEnd != null)
      {
        m_WaitForRecordingToEnd.Stop();
        m_WaitForRecordingToEnd = null;
      }
      m_SendPreIdentification.Stop();
      m_ReadIdentificationOutput.Stop();
      m_IdentGeneralServices.SendMessage(m_Axis, "MotorOn=0");
    }
  }
}
