/*
 * Runs one identification cycle over an excitation table, handling one frequency at a time through
 * a quality-automation runner. RunCycle resets state and starts at index 0. Each time the runner
 * reports a frequency ended, the handler stores its output or counts it as discarded, writes back
 * the returned table item, advances the index and calls RunNextFrequency again. Stop and pause are
 * checked only at the start of each step, so the frequency in progress finishes first. ConFlt
 * errors from the runner become a user choice: continue, stop and lose the data, or stop and keep
 * partial data.
 */
using GeneralServices;
using PCSuiteControls;
using System;
using System.Collections.Generic;

namespace IdentificationLib
{
  public class RunIdentification_Cycle
  {
    #region sent over type
    /// <summary>
    /// Raised with a frequency and an integer amplitude whenever the runner starts a frequency;
    /// RunCycle relays the runner's own event here.
    /// </summary>
    public Action<double, int> StartOneFrequencyHandlingEvent;
    #endregion

    #region Events
    public event SimpleEvent ErrorEvent;
    public event SimpleEvent OneFrequencyHandledEvent;
    public event SimpleEvent StopUponConFltEvent;
    public event SimpleEvent CycleEndedEvent;

    /// <summary>
    /// Invoked at the start of every RunNextFrequency call, including the calls that then stop,
    /// pause or end the cycle.
    /// </summary>
    public Action ReadyForNextFreq;
    #endregion

    #region Data...
    private List<ExcitationTableData> m_ExcitationTableDataList;
    public List<ExcitationTableData> ExcitationTableDataList
    {
      get { return m_ExcitationTableDataList; }
    }
    private List<IdentOutputData> m_IdentificationOutputDataList;
    public List<IdentOutputData> IdentificationOutputDataList
    {
      get { return m_IdentificationOutputDataList; }
    }
    public int NumOfDiscardedFreqs
    {
      get;
      private set;
    }

    private string m_Axis;
    private string m_MsgWithAxis;
    private GeneralSetupData m_GeneralSetupData;
    private ProtectionsData m_ProtectionsData;
    private AutomationData m_AutomationData;
    private int m_CycleIndex;
    private LogIdentificationForDebug m_LogIdentificationForDebug = null;

    private RunIdentification_FrequencyWithQualityAutomation m_RunIdentification_FrequencyWithQualityAutomation;

    /// <summary>
    /// Index into the excitation table of the frequency in progress; it equals the table count once
    /// every item has been handled.
    /// </summary>
    private int m_FrequencyIndex;
    private int m_InjectType;
    private bool m_IsStopped;
    private bool m_IsPaused;
    /// <summary>
    /// Set when RunNextFrequency returned because of a pause. In that state no runner is active, so
    /// no end event will arrive to resume the chain.
    /// </summary>
    private bool m_IsHaltedByPause;
    /// <summary>
    /// While true, the previous frequency's output is not passed to the next one, because nothing
    /// was stored for it.
    /// </summary>
    private bool m_PreviousFrequencyDiscarded;
    #endregion
    /// <summary>
    /// Requires RunCycle to have created the runner. If the runner raises its end event afterwards,
    /// the handler still reports CycleEndedEvent.
    /// </summary>
    public void Stop()
    {
      m_IsStopped = true;
      m_RunIdentification_FrequencyWithQualityAutomation.Stop();
    }

    /// <summary>
    /// Resuming restarts the chain directly only if it halted at the pause, since then there is
    /// no pending end event to continue it.
    /// </summary>
    public void PauseContinue()
    {
      if (m_IsPaused)
      {
        m_IsPaused = false;
        if (m_IsHaltedByPause)
        {
          m_IsHaltedByPause = false;
          RunNextFrequency();
        }
      }
      else
      {
        // Pausing only sets the flag; the current frequency runs to its end and the chain halts at
        // the next RunNextFrequency.
        m_IsPaused = true;
      }
    }
    public void RunCycle(string axis, string msgWithAxis, List<ExcitationTableData> excitationTableDataList,
      GeneralSetupData generalSetupData, ProtectionsData protectionsData, AutomationData automationData, int cycleIndex, int injectType, LogIdentificationForDebug logIdentificationForDebug)
    {
      m_ExcitationTableDataList = excitationTableDataList;
      m_Axis = axis;
      m_MsgWithAxis = msgWithAxis;
      m_GeneralSetupData = generalSetupData;
      m_ProtectionsData = protectionsData;
      m_AutomationData = automationData;
      m_CycleIndex = cycleIndex;
      m_InjectType = injectType;
      m_LogIdentificationForDebug = logIdentificationForDebug;

      m_IsStopped = false;
      m_IsPaused = false;
      m_IsHaltedByPause = false;
      m_PreviousFrequencyDiscarded = false;
      NumOfDiscardedFreqs = 0;
      // Each run starts with a new output list and a new runner, and the event subscriptions below
      // are made on that runner.
      m_IdentificationOutputDataList = new List<IdentOutputData>();

      m_RunIdentification_FrequencyWithQualityAutomation = new RunIdentification_FrequencyWithQualityAutomation();
      m_RunIdentification_FrequencyWithQualityAutomation.ErrorEvent += new SimpleEvent(ErrorEventHandler);
      m_RunIdentification_FrequencyWithQualityAutomation.RunSingleFrequencyHandlingEndedEvent += new SingleFrequencyRuningEndEvent(RunSingleFrequencyHandlingEndedEventHandler);
      m_RunIdentification_FrequencyWithQualityAutomation.StartOneFrequencyHandlingEvent += delegate (double f, int a) { StartOneFrequencyHandlingEvent?.Invoke(f, a); };
      m_RunIdentification_FrequencyWithQualityAutomation.ShowConFltMessageEvent += new SimpleEvent(ShowConFltMessageEventHandler);

      m_FrequencyIndex = 0;
      RunNextFrequency();
    }

    private void RunNextFrequency()
    {
      ReadyForNextFreq?.Invoke();
      if (m_IsStopped || m_IsPaused)
      {
        m_IsHaltedByPause = m_IsPaused;
        return;
      }

      // Reached after the last frequency. With 5 table items, the call made after index 4 ends
      // sees index 5 and raises CycleEndedEvent.
      if (m_FrequencyIndex >= m_ExcitationTableDataList.Count)
      {
        CycleEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
        return;
      }

      ExcitationTableData currentExcitationTableItem = m_ExcitationTableDataList[m_FrequencyIndex];
      ExcitationTableData previouseExcitationTableItem = null;
      IdentOutputData previouseOutputData = null;
      // The first frequency has no predecessor. Later ones get the previous table item, and also
      // the last stored output if the previous frequency was not discarded.
      if (m_FrequencyIndex > 0)
      {
        previouseExcitationTableItem = m_ExcitationTableDataList[m_FrequencyIndex-1];
        if (m_IdentificationOutputDataList.Count > 0 && !m_PreviousFrequencyDiscarded)
        {
          previouseOutputData = m_IdentificationOutputDataList[m_IdentificationOutputDataList.Count - 1];
        }
      }

      // The boolean is true for the first frequency of every cycle and for all frequencies of
      // cycles after cycle 0. It is false only for the second frequency onward of cycle 0.
      m_RunIdentification_FrequencyWithQualityAutomation.Start(m_Axis, m_MsgWithAxis, currentExcitationTableItem, previouseExcitationTableItem,
        previouseOutputData, m_GeneralSetupData, m_ProtectionsData, m_AutomationData, m_FrequencyIndex == 0 || m_CycleIndex != 0, m_FrequencyIndex, m_InjectType, m_LogIdentificationForDebug);
    }

    private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
    {
      ErrorEvent?.Invoke(this, e);
    }

    private void RunSingleFrequencyHandlingEndedEventHandler(object sender, SingleFrequencyRuningEndEvent_Args e)
    {
      // After a Stop the cycle is reported ended here, yet the rest still runs. The result is
      // recorded, the index advances, and RunNextFrequency returns at its stop check.
      if (m_IsStopped)
      {
        CycleEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
      }
      OneFrequencyHandledEvent?.Invoke(this, new SimpleEvent_EventArgs());

      m_PreviousFrequencyDiscarded = e.FrequencyDiscarded;
      if (!e.FrequencyDiscarded)
      {
        m_IdentificationOutputDataList.Add(e.CurrentOutputData);
      }
      else
      {
        NumOfDiscardedFreqs++;
      }
      // The runner hands back a table item that replaces the original, so ExcitationTableDataList
      // holds the returned version.
      if (m_FrequencyIndex < m_ExcitationTableDataList.Count)
      {
        m_ExcitationTableDataList[m_FrequencyIndex] = e.CurrentExcitationTableItem;
      }
      m_FrequencyIndex++;
      RunNextFrequency();
    }

    private void ShowConFltMessageEventHandler(object sender, SimpleEvent_EventArgs e)
    {
      // The count shown is m_FrequencyIndex + 1. An error during the third frequency (index 2)
      // reads "3 frequencies were handled out of N".
      bool res = ModalDialogHandler.Instance.Show("Identification", "Error found in ConFlt\n" +
        e.Message + "\n" + (m_FrequencyIndex + 1).ToString() + " frequencies were handled out of " +
        m_ExcitationTableDataList.Count.ToString() + " frequencies for this cycle\nDo you wish to continue?", PCSuiteControls.EDialogTheme.Old, "Yes", "No");
      if (res)
      {
        m_RunIdentification_FrequencyWithQualityAutomation.ContinueUponConFlt();
        return;
      }

      // In cycle 0 the stop always reports ErrorLooseData without a second question. Later cycles
      // ask whether to keep the data gathered so far, showing m_CycleIndex as the handled count;
      // index 2 reads "2 cycles were handled".
      if (m_CycleIndex == 0)
      {
        StopUponConFltEvent?.Invoke(this, new SimpleEvent_EventArgs("ErrorLooseData"));
        return;
      }

      res = ModalDialogHandler.Instance.Show("Identification", m_CycleIndex.ToString() + " cycles were handled\n" +
        "Do you wish to keep the partial data?", PCSuiteControls.EDialogTheme.Old, "Yes", "No");
      StopUponConFltEvent?.Invoke(this, new SimpleEvent_EventArgs(res ? "ErrorKeepData" : "ErrorLooseData"));
    }
  }
}
