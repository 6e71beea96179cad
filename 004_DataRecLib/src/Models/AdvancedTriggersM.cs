/*
 * Holds three trigger models and the settings that combine them (how many are active, logical
 * AND/OR versus sequential mode, trigger position and axis) for one recorder system. Every setter
 * that changes the combination recomputes which triggers and connections are enabled and the short
 * description, then passes the full text description and trigger count to OnNumOfTrigChanged. The
 * same state is turned into controller command strings by CreateDownloadCommands, written to XML
 * through TriggerParamsMgr, and rebuilt from a TriggerParamsMgr by SetTriggersData. Connect must
 * run before commands are built, because it supplies the Axis prefix used in every command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Input;
using System.Xml;
using CharterLib;
using DataRecLib.Commands;
using GeneralServices;

namespace DataRecLib.Models
{
    public class AdvancedTriggersM : INotifyPropertyChanged
    {
        /// <summary>
        /// Receives the multi-line text from CreateTriggersDescription and the active trigger count
        /// after every change to count, mode or connections, and when UpdateDescription is called.
        /// </summary>
        public Action<string, int> OnNumOfTrigChanged { get; set; }
        public ICommand ApplyCommand { get; set; }
        public ICommand ReadFromControllerCommand { get; set; }
        public List<TriggerM> Triggers { get; } = new List<TriggerM>();
        /// <summary>
        /// Index i is true when trigger i+1 is active; the NumOfTriggers setter keeps it in step,
        /// starting with only the first trigger enabled.
        /// </summary>
        public List<bool> IsTriggerEnable { get; } = new List<bool>() { true, false, false };
        /// <summary>
        /// Index 0 enables the T1-T2 connection and index 1 the T2-T3 connection; both stay false
        /// outside logical mode.
        /// </summary>
        public List<bool> IsLogicalConnectionEnable { get; } = new List<bool>() { false, false };

        public int NumOfTriggers
        {
            get => _NumOfTriggers;
            // The value is not range checked: 0 disables every trigger, and anything above 3
            // enables all three while still counting as more in loops over NumOfTriggers.
            set
            {
                _NumOfTriggers = value;
                for (int i = 0; i < 3; i++)
                {
                    IsTriggerEnable[i] = (i < value);
                }
                OnPropertyChanged("NumOfTriggers");
                OnPropertyChanged("IsTriggerEnable");
                // Connection enables, the short description and the callback all read the new
                // count, so they run only after it is stored.
                UpdateIsLogicalConnectionEnable();
                UpdateTriggersShortDescription();
                OnNumOfTrigChanged?.Invoke(CreateTriggersDescription(), NumOfTriggers);
            }
        }
        
        public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                // Each trigger gets the same axis, so the three triggers never refer to different
                // axes.
                foreach (TriggerM t in Triggers)
                {
                    t.Axis = _Axis;
                }
                OnPropertyChanged("Axis");
            }
        }

        public bool IsLogicalMode
        {
            get => _IsLogicalMode;
            // Sequential mode is the case where this flag is false; the separate IsSerialMode flag
            // is not changed here.
            set
            {
                _IsLogicalMode = value;
                UpdateIsLogicalConnectionEnable();
                UpdateTriggersShortDescription();
                OnPropertyChanged("IsLogicalMode");
                OnNumOfTrigChanged?.Invoke(CreateTriggersDescription(), NumOfTriggers);
            }
        }
        public bool IsSerialMode
        {
            get => _IsSerialMode;
            set
            {
                _IsSerialMode = value;
                OnPropertyChanged("IsSerialMode");
            }
        }

        public string TriggersShortDescription
        {
            get => _TriggersShortDescription;
            set
            {
                _TriggersShortDescription = value;
                OnPropertyChanged("TriggersShortDescription");
            }
        }

        /// <summary>
        /// A value of 1 is shown and sent as AND; any other value is described as OR. The number is
        /// sent to the controller unchanged.
        /// </summary>
        public int T1T2LogicalConnection
        {
            get => _T1T2LogicalConnection;
            set
            {
                _T1T2LogicalConnection = value;
                UpdateTriggersShortDescription();
                OnPropertyChanged("T1T2LogicalConnection");
                OnNumOfTrigChanged?.Invoke(CreateTriggersDescription(), NumOfTriggers);
            }
        }

        public int T2T3LogicalConnection
        {
            get => _T2T3LogicalConnection;
            set
            {
                _T2T3LogicalConnection = value;
                UpdateTriggersShortDescription();
                OnPropertyChanged("T2T3LogicalConnection");
                OnNumOfTrigChanged?.Invoke(CreateTriggersDescription(), NumOfTriggers);
            }
        }

        public bool IsConnected
        {
            get => _IsConnected;
            set
            {
                _IsConnected = value;
                OnPropertyChanged("IsConnected");
            }
        }

        public string LogicalExpression
        {
            get => _LogicalExpression;
            set
            {
                _LogicalExpression = value;
                OnPropertyChanged("LogicalExpression");
            }
        }

        public int TrgrsPosition
        {
            get => _TrgrsPosition;
            set
            {
                _TrgrsPosition = value;
                OnPropertyChanged("TrgrsPosition");
            }
        }

        /// <summary>
        /// Triggers get IDs 1 to 3 in order, so a trigger's list index is always its ID minus one,
        /// which SuggestTrigger relies on.
        /// </summary>
        internal AdvancedTriggersM(GeneralDataM generalDataM)
        {
            ApplyCommand = new AdvancedTriggersApplyCommand(generalDataM);
            ReadFromControllerCommand = new AdvancedTriggersReadFromControllerCommand(generalDataM);
            _RecSysID = generalDataM.RecSysID;
            for (int i = 1; i <= 3; i++)
            {
                Triggers.Add(new TriggerM(generalDataM, i));
            }
        }

        /// <summary>
        /// The scope's triggers, on recorder system 1 and without the recording tool's commands.
        /// Any change of a trigger raises OnDescriptionChanged.
        /// </summary>
        internal AdvancedTriggersM()
        {
            _RecSysID = 1;
            for (int i = 1; i <= 3; i++)
            {
                var trigger = new TriggerM(null, i);
                trigger.PropertyChanged += (s, e) => OnDescriptionChanged?.Invoke();
                Triggers.Add(trigger);
            }
            PropertyChanged += (s, e) => OnDescriptionChanged?.Invoke();
        }

        public event Action OnDescriptionChanged;

        /// <summary>
        /// The description on one line, for the scope's summary.
        /// </summary>
        internal string CreateTriggersDescriptionScope() =>
            string.Join("  ", CreateTriggersDescription().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));

        internal void SetToOneNoneTrigger()
        {
            NumOfTriggers = 1;
            Triggers[0].TrgrType = 0;
        }

        /// <summary>
        /// One trigger on the parameter and level that the suggested signals go with: a change of
        /// PosRef or MotionStat, or a rising edge of the other references.
        /// </summary>
        internal void ApplyBuiltInTemplate(SuggestVectorsModel suggestVectorsM)
        {
            suggestVectorsM.GetParamAndTriggerVal(Triggers[0].TrgrValue, out var mnemonic, out var value);
            NumOfTriggers = 1;
            Triggers[0].SetSuggestValues(mnemonic, mnemonic == "PosRef" || mnemonic == "MotionStat" ? 3 : 5, -1, 0);
            Triggers[0].TrgrValue = value;
        }
        /// <summary>
        /// Setting Axis already pushes the axis to every trigger; each trigger's own Connect then
        /// gets it again.
        /// </summary>
        internal void Connect(string axis)
        {
            IsConnected = true;
            Axis = axis;
            foreach (TriggerM t in Triggers)
            {
                t.Connect(axis);
            }
        }

        internal void Disconnect()
        {
            IsConnected = false;
            foreach (TriggerM t in Triggers)
            {
                t.Disconnect();
            }
        }

        /// <summary>
        /// Raises a change for the whole Triggers list so bindings reread each reset trigger.
        /// </summary>
        internal void LoadDefaults()
        {
            foreach (TriggerM t in Triggers)
            {
                t.LoadDefaults();
            }
            TrgrsPosition = 10;
            OnPropertyChanged("Triggers");
        }

        internal void RefreshMUI_Used()
        {
            foreach (TriggerM t in Triggers)
            {
                t.RefreshMUI_Used();
            }
        }

        /// <summary>
        /// Returns controller assignment strings prefixed with the axis, for example
        /// "XRecTrigPos[1]=10" when Axis is "X".
        /// </summary>
        internal List<string> CreateDownloadCommands()
        {
            List<string> l = new List<string>();
            // Here we handle no logical configuration
            if (RecParamsResolver.NoAdvancedRec)
            {
                // In the single-trigger path only trigger 1 is sent, together with the trigger
                // position, whatever NumOfTriggers is.
                int canMessage = Triggers[0].TriggerParameterSelectionM.GetCAN_Message();
                var tpv = new TriggerParamsValues(Triggers[0].TrgrType, canMessage, Triggers[0].ScaledTrgrValue, Triggers[0].TrgrMask, Triggers[0].ScaledTrgrValueMax);
                l.AddRange(TriggerParams.GetSingleTrigDownloadCommands(Axis, tpv, TrgrsPosition, _RecSysID));
            }
            // Here we handle logical configuration
            else
            {
                for (int i = 0; i < 3; i++)
                {
                    // All three trigger slots are always written so an old setting is not left on
                    // the controller; slots past NumOfTriggers get zero values with a mask of -1.
                    TriggerParamsValues tpv =
                        i < NumOfTriggers ?
                        new TriggerParamsValues(Triggers[i].TrgrType,
                            Triggers[i].TriggerParameterSelectionM.GetCAN_Message(),
                            Triggers[i].ScaledTrgrValue,
                            Triggers[i].TrgrMask,
                            Triggers[i].ScaledTrgrValueMax)
                        : new TriggerParamsValues(0, 0, 0, -1, 0);
                    l.AddRange(TriggerParams.GetDownloadCommandsNoRecTrigPos(Axis, tpv, i + 1, _RecSysID));
                }
                // Each recorder system owns two connection slots. With _RecSysID 2 the offset is
                // 2, giving RecTrigsLogic[3] and RecTrigsLogic[4].
                int logicalConOffset = (_RecSysID - 1) * 2;
                l.Add($"{Axis}RecTrigsLogic[{logicalConOffset + 1}]={T1T2LogicalConnection}");
                l.Add($"{Axis}RecTrigsLogic[{logicalConOffset + 2}]={T2T3LogicalConnection}");
                // Mode 1 is logical and mode 2 is sequential, the same coding used for XML and
                // descriptions.
                l.Add($"{Axis}RecTrigsMode[{_RecSysID}]={(IsLogicalMode ? 1 : 2)}");
                l.Add($"{Axis}RecTrigPos[{_RecSysID}]={TrgrsPosition}");
            }
            return l;
        }

        internal void SaveToXml(XmlTextWriterExt writer, int nTabs)
        {
            TriggerParamsMgr tpm = new TriggerParamsMgr(_RecSysID)
            {
                TriggersMode = IsLogicalMode ? 1 : 2,
                TriggersPosition = TrgrsPosition,
                NumOfTriggers = NumOfTriggers
            };
            tpm.TriggersLogicalConnection[0] = T1T2LogicalConnection;
            tpm.TriggersLogicalConnection[1] = T2T3LogicalConnection;
            // Only the active triggers are stored; the remaining TriggersParams slots keep
            // whatever TriggerParamsMgr put there.
            for (int i = 0; i < NumOfTriggers; i++)
            {
                tpm.TriggersParams[i] = new TriggerParams(Triggers[i].GetValues(), Triggers[i].TriggerID, _RecSysID);
            }
            tpm.WriteToXml(writer, nTabs);
        }

        /// <summary>
        /// simpleTrigger is passed straight to TriggerParamsMgr.ReadFromXml; this model applies the
        /// result through SetTriggersData either way.
        /// </summary>
        internal void LoadFromXml(XmlNodeList childNodes, bool simpleTrigger)
        {
            TriggerParamsMgr tpm = new TriggerParamsMgr(_RecSysID);
            tpm.ReadFromXml(childNodes, simpleTrigger);
            SetTriggersData(tpm);
        }

        internal void ApplyBuiltInTemplate(int bI_MainSelectedIdx)
        {
            foreach (TriggerM t in Triggers)
            {
                t.ApplyBuiltInTemplate(bI_MainSelectedIdx);
            }
            // Template index 5 gets a trigger position of 10; every other template gets 20.
            TrgrsPosition = (bI_MainSelectedIdx==5 ? 10 : 20) ;
        }

        internal void UpdateTriggersShortDescription()
        {
            int mode = IsLogicalMode ? 1 : 2;
            TriggersShortDescription = TriggerParamsMgr.CreateTriggersShortDescription(NumOfTriggers, mode, T1T2LogicalConnection, T2T3LogicalConnection);
        }

        /// <summary>
        /// Expects no more than three entries in TriggersParams, since entry i is applied to
        /// Triggers[i].
        /// </summary>
        internal void SetTriggersData(TriggerParamsMgr tpm)
        {
            int numOfTrgrs = 0;
            for (int i = 0; i < tpm.TriggersParams.Count; i++)
            {
                Triggers[i].SetTrigger(tpm.TriggersParams[i]);
                // A trigger counts as active when its source is nonzero. Sources of 3, 0, 0 give a
                // count of 1, and all zero still gives 1 because of the Math.Max below.
                if (tpm.TriggersParams[i].TrigValsContainer.RecTrigSrcCCC != 0)
                {
                    numOfTrgrs++;
                }
            }
            // Each setter below raises the description callback, so listeners see several updates
            // while loading; the last one reflects all loaded values.
            NumOfTriggers = Math.Max(1, numOfTrgrs);
            TrgrsPosition = tpm.TriggersPosition;
            IsLogicalMode = (tpm.TriggersMode == 1);
            // A mode other than 1 or 2 leaves both IsLogicalMode and IsSerialMode false.
            IsSerialMode = (tpm.TriggersMode == 2);
            T1T2LogicalConnection = tpm.TriggersLogicalConnection[0];
            T2T3LogicalConnection = tpm.TriggersLogicalConnection[1];
        }

        /// <summary>
        /// All three triggers are checked, including ones past NumOfTriggers.
        /// </summary>
        internal bool AreParamsSelectionsValid()
        {
            for (int i = 0; i < Triggers.Count; i++)
            {
                if (!Triggers[i].TriggerParameterSelectionM.IsValid)
                {
                    return false;
                }
            }
            return true;
        }

        internal void UpdateDescription()
        {
            OnNumOfTrigChanged?.Invoke(CreateTriggersDescription(), NumOfTriggers);
        }

        /// <summary>
        /// Returns an empty string when the setup is acceptable and a message to show otherwise. A
        /// single trigger may use any type; with two or more, no active trigger may be type 0 or 7.
        /// </summary>
        internal string IsConfigValid()
        {
            if (NumOfTriggers > 1)
            {
                for (int i = 0; i < NumOfTriggers; i++)
                {
                    if (Triggers[i].TrgrType == 0)
                    {
                        return "It is not possible to use trigger of type 'None' with more than one trigger, instead select the amount of active triggers you want.";
                    }
                    if (Triggers[i].TrgrType == 7)
                    {
                        return "It is not possible to use trigger of type 'Manually Forced' with more then one trigger.";
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// triggerID is 1-based. A SuggestTriggerIndex outside 0 to 4 changes neither the trigger
        /// nor the trigger position.
        /// </summary>
        internal void SuggestTrigger(int triggerID)
        {
            switch (Triggers[triggerID - 1].SuggestTriggerIndex)
            {
                case 0:
                    Triggers[triggerID - 1].SetSuggestValues("MotorOn", 5, -1 /*-1 mean that mask should not be set*/, 0);
                    // Each suggestion also sets a trigger position that goes with it: 10 for the
                    // first three, 50 for case 3 and 0 for case 4.
                    TrgrsPosition = 10;
                    break;
                case 1:
                    Triggers[triggerID - 1].SetSuggestValues("MotionStat", 5, -1 /*-1 mean that mask should not be set*/, 0);
                    TrgrsPosition = 10;
                    break;
                case 2:
                    Triggers[triggerID - 1].SetSuggestValues("MotionStat", 6, -1 /*-1 mean that mask should not be set*/, 1);
                    TrgrsPosition = 10;
                    break;
                case 3:
                    Triggers[triggerID - 1].SetSuggestValues("ConFlt", 5, -1 /*-1 mean that mask should not be set*/, 0);
                    TrgrsPosition = 50;
                    break;
                case 4:
                    Triggers[triggerID - 1].SetSuggestValues("AbsTrgt", 8, -1 /*-1 mean that mask should not be set*/, 0);
                    TrgrsPosition = 0;
                    break;
            }
        }

        /// <summary>
        /// Passing true sets HideAdvancedTriggerBtn on all three triggers, passing false clears it.
        /// </summary>
        internal void UpdateAdvancedTriggersBtnVisibility(bool hide)
        {
            foreach (TriggerM tp in Triggers)
            {
                tp.HideAdvancedTriggerBtn = hide;
            }
        }

        /// <summary>
        /// Builds one line per active trigger with joining words between them. Logical mode with
        /// three triggers, T1T2 = 1 and T2T3 = 0 gives Trigger 1, AND, Trigger 2, OR, Trigger 3.
        /// Sequential mode puts "Then" between triggers but not after the last.
        /// </summary>
        private string CreateTriggersDescription()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < NumOfTriggers; i++)
            {
                sb.Append("Trigger ").Append((i + 1).ToString()).Append(":   ");
                sb.AppendLine(Triggers[i].CreateTriggerDescription());
                if (IsLogicalMode)
                {
                    if (i == 0 && NumOfTriggers > 1)
                    {
                        sb.AppendLine(T1T2LogicalConnection == 1 ? "AND" : "OR");
                    }
                    else if (i == 1 && NumOfTriggers > 2)
                    {
                        sb.AppendLine(T2T3LogicalConnection == 1 ? "AND" : "OR");
                    }
                }
                else
                {
                    if (i != NumOfTriggers - 1)
                    {
                        sb.AppendLine("Then");
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// In logical mode connection i is enabled only when trigger i+2 is active, so a count of 2
        /// gives true, false and a count of 3 gives true, true.
        /// </summary>
        private void UpdateIsLogicalConnectionEnable()
        {
            if (IsLogicalMode)
            {
                for (int i = 0; i < 2; i++)
                {
                    IsLogicalConnectionEnable[i] = (i + 1 < NumOfTriggers);
                }
            }
            else
            {
                for (int i = 0; i < IsLogicalConnectionEnable.Count; i++)
                {
                    IsLogicalConnectionEnable[i] = false;
                }
            }
            OnPropertyChanged("IsLogicalConnectionEnable");
        }
        /// <summary>
        /// The defaults describe one active trigger in logical mode, both connections set to 1
        /// (AND) and a trigger position of 10, which matches the initial "T1" short description.
        /// </summary>
        public int _NumOfTriggers = 1;
        bool _IsLogicalMode = true;
        bool _IsSerialMode = false;
        string _TriggersShortDescription = "T1";
        int _T1T2LogicalConnection = 1;
        int _T2T3LogicalConnection = 1;
        public bool _IsConnected = false;
        public string _LogicalExpression = "";
        private int _TrgrsPosition = 10;
        private string _Axis;
        /// <summary>
        /// Identifier of the recorder system we are using. Normally it is 1. If user decides to use second recorder system it could be 2 as well.
        /// </summary>
        private readonly int _RecSysID;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name; callers pass the property name as a literal
        /// string.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
