/*
 * A WPF control that shows and edits an axis's event settings, using commands keyed by mnemonics
 * such as EventOn, EventType and EventPulseWid. Connect builds the upload list that
 * DataControlsSync reads back from the axis, and starts a StatusHandler that polls live values
 * such as EventCntr. When the upload ends, UploadEndedEventHandler splits the stored pulse width
 * into the type, polarity and width fields. GetDownloadCommands later joins those fields back into
 * one signed value. Selection handlers keep panel visibility in step with the event type and
 * encoder type.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using SyvaZo;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using StatusesLib;
using Math = System.Math;

namespace FeedbackLib
{
   public partial class EventControl
   {
      public const string TableStr = "Position Events Table";
      public const string EventStr = "Event";

      private string _Axis;
      private readonly StatusHandler _StatusHandler;
      /// <summary>
      /// Sends the one-off "EventCntr=0" message when the zero-counter button is clicked.
      /// </summary>
      private readonly APISendWrapper _ZeroCounterSom = new APISendWrapper(true);
      readonly DataControlsSync _DataControlsSync;
      /// <summary>
      /// Rebuilt on each Connect. Disconnect clears every control in it, and snapshots reuse it, so
      /// it includes the read-only entries.
      /// </summary>
      private readonly List<MsgToControlArgs> _UploadCommands = new List<MsgToControlArgs>();

      public Action OnEventTypeChanged { get; set; }
      /// <summary>
      /// Raised with the EventPulseRes read from the axis (0: width in us, 1: in ns), where the
      /// controller has it.
      /// </summary>
      public Action<int> OnEventPulseResChanged { get; set; }

      public event SimpleEvent UploadEndedEvent;
      public event SimpleEvent ErrorEvent;

      public bool IsDataChanged { get; private set; }

      public bool DataChanged => IsDataChanged;

      /// <summary>
      /// Event type 2 is the event table.
      /// </summary>
      public bool ByTable => EventType == 2;

      /// <summary>
      /// The Lock/Event source as read from the axis; the host checks it with ApplyAllHelper before
      /// it writes.
      /// </summary>
      public int EncSinCosHWEn => _EncSinCosHWEnSITB.Value;

      /// <summary>
      /// Marked DontDownload, so it is only read back. Connect adds it to the upload list only when
      /// LockEventSrc.LockSrcSupported is true.
      /// </summary>
      public MsgToControlArgs EncSinCosHWEn_Args { get; }

      public int EventType { get; private set; }

      public int Gap => SITB_Gap.Value;


      /// <summary>
      /// An equal begin and end index is valid; begin 3 with end 2 is not.
      /// </summary>
      public bool IsTableDataValid => SITB_TblBegIdx.IsValid && SITB_TblEndIdx.IsValid && SITB_TblEndIdx.Value >= SITB_TblBegIdx.Value;

      public bool IsEventEnabled => CBOX_EnableEvent.SelectedIndex == 1;

      // Control modified specific fields.
      private readonly SmartIntTextBox _PulseWidthSITB = new SmartIntTextBox { IsPosOnly = false };
      private readonly TextBox _LockEnTB = new TextBox();
      private readonly TextBox _EventOnTB = new TextBox();
      private readonly SmartIntTextBox _EncTypeSITB = new SmartIntTextBox();
      private readonly SmartIntTextBox _EncSinCosHWEnSITB = new SmartIntTextBox();
      private readonly SmartIntTextBox _PulseResSITB = new SmartIntTextBox();

      /// <summary>
      /// Set in Connect from the controller's mnemonic list; it decides whether EventTableSrc is
      /// part of the commands at all.
      /// </summary>
      private bool _EventTableSrcExists = false;

      // Plugin specific start.
      public string Axis
      {
         get => _Axis;

         set
         {
            _Axis = value;
            // The status handler gets the new axis before RefreshAll starts reading values from
            // it.
            _StatusHandler.Axis = value;
            RefreshAll();
         }
      }
      // Plugin specific end.


      public EventControl()
      {
         _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");

         InitializeComponent();

         // TBLOCK_StatusesNA is Hidden rather than Collapsed, so it keeps its layout space when it
         // is toggled later.
         SP_Info.Visibility = TBLOCK_Info.Visibility = TBLOCK_Sign.Visibility = Visibility.Collapsed;
         TBLOCK_StatusesNA.Visibility = Visibility.Hidden;

         EncSinCosHWEn_Args = new MsgToControlArgs("EncSinCosHWEn", _EncSinCosHWEnSITB) { DontDownload = true };
         // The callback marks the data as changed.
         _DataControlsSync = new DataControlsSync(EventStr, () => { IsDataChanged = true; });
         _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
         _DataControlsSync.ErrorEvent += (sender, args) => { ErrorEvent?.Invoke(sender, args); };

         // Lock enable and event on text boxes handlers.
         _LockEnTB.TextChanged += (s, e) => { TBOX_LockEn.Text = _LockEnTB.Text == "0" ? "Disabled" : "Enabled"; };
         _EventOnTB.TextChanged += (s, e) => { TBOX_EventOn.Text = _EventOnTB.Text == "0" ? "Disabled" : "Enabled"; };

         // A new encoder type can change which end-position and encoder-type panels are shown.
         _EncTypeSITB.DataChangedEvent += (x) => { SetSingleEnc(); };
         _PulseResSITB.DataChangedEvent += (x) => OnEventPulseResChanged?.Invoke(_PulseResSITB.Value);
         SITB_BegPos.DataChangedEvent += SetSignInfo;
         SITB_Gap.DataChangedEvent += SetSignInfo;
         SITB_EndPos.DataChangedEvent += SetSignInfo;
      }

      // Plugin specific start.
      public void Connect(string axis)
      {
         // The name is lowercased because it is looked up in the lowercase mnemonic set.
         _EventTableSrcExists = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains(
            "EventTableSrc".ToLower());
         SP_EventTableSrc.Visibility = _EventTableSrcExists ? Visibility.Visible : Visibility.Collapsed;

         // Cleared first so that a repeated Connect does not add duplicate entries.
         _UploadCommands.Clear();
         //Must download the event enable command,then the other rest because of Event type change
         _UploadCommands.Add(new MsgToControlArgs("EventOn", CBOX_EnableEvent));
         // EncType is read only, to drive SetSingleEnc, and is never written.
         _UploadCommands.Add(new MsgToControlArgs("EncType", _EncTypeSITB) { DontDownload = true });
         if (LockEventSrc.LockSrcSupported)
            _UploadCommands.Add(EncSinCosHWEn_Args);
         AddCommandsNoEventOn(_UploadCommands);
         // Added only when the controller knows EventPulseRes; its value reaches the host through
         // OnEventPulseResChanged.
         if (CommAPIWrapper.MessagesContainer.Contains("EventPulseRes"))
            _UploadCommands.Add(new MsgToControlArgs("EventPulseRes", _PulseResSITB) { DontDownload = true });
         _DataControlsSync.InitCommands(_UploadCommands, null);

         var statusCommands = new List<MsgToControlArgs>()
         {
            new MsgToControlArgs("EventOn", _EventOnTB),
            new MsgToControlArgs("EventCntr", TBOX_EventCounter),
            new MsgToControlArgs("EventNextPos", TBOX_NextEventPos)
         };

         // For a CiMaster there is no lock-enable row, and LockEn is not polled.
         if (CommAPIWrapper.IdentityContainer.IsCiMaster)
         {
            SP_LockEn.Visibility = Visibility.Collapsed;

            TBOX_NextEventPos.ToolTip = "Shows the position of the next event. Does not work in fixed gap events mode";
         }
         else
         {
            SP_LockEn.Visibility = Visibility.Visible;
            TBOX_NextEventPos.ToolTip = "Shows the position of the next event";

            statusCommands.Add(new MsgToControlArgs("LockEn", _LockEnTB));
         }

         _StatusHandler.Connect(axis, statusCommands);
      }
      // Plugin specific end.

      // Plugin specific start.
      public void Disconnect()
      {
         _StatusHandler.Disconnect(true);

         foreach (var command in _UploadCommands)
         {
            command.ClearControl();
         }

         // Index -1 leaves the pulse type with no selection until the next upload sets it again.
         CBOX_PulseType.SelectedIndex = -1;
         TBOX_LockEn.Text = "";
         TBOX_EventOn.Text = "";

         IsDataChanged = false;
      }
      // Plugin specific end.

      public void AppendSnapshotParams(SnapshotParams p)
      {
         p.AppendParams(_UploadCommands);
      }

      // Plugin specific start.
      public void RefreshAll()
      {
         // When this upload finishes, UploadEndedEventHandler decodes the pulse width and clears
         // the changed state.
         _DataControlsSync.StartUploading(Axis);
      }
      // Plugin specific end.

      // Plugin specific start.
      public List<MsgToControlArgs> GetDownloadCommands()
      {
         // The three pulse fields are packed into one signed EventPulseWid value. Type 1 is sent
         // as 0. Otherwise the width is used, negated for polarity 1; for example, width 5 with
         // polarity 1 is sent as -5.
         if (CBOX_PulseType.SelectedIndex == 1)
         {
            _PulseWidthSITB.Value = 0;
         }
         else
         {
            _PulseWidthSITB.Value = SITB_PulseWidth.Value;
            if (CBOX_PulsePolarity.SelectedIndex == 1)
            {
               _PulseWidthSITB.Value *= -1;
            }
         }

         var commands = new List<MsgToControlArgs>();
         // When the event is being disabled, EventOn goes first. When it is being enabled, EventOn
         // goes last, after all its settings have been written.
         if (CBOX_EnableEvent.SelectedIndex == 0)
         {
            commands.Add(new MsgToControlArgs("EventOn", CBOX_EnableEvent));
            AddCommandsNoEventOn(commands);
         }
         else
         {
            AddCommandsNoEventOn(commands);
            commands.Add(new MsgToControlArgs("EventOn", CBOX_EnableEvent));
         }
         return commands;
      }
      // Plugin specific end.

      public void ClearChangedStatus()
      {
         IsDataChanged = false;

         // Invoke runs the update on the control's UI thread, because this method is also reached
         // from the upload-ended handler.
         this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
         {
            CBOX_PulseType.Foreground = CBOX_PulsePolarity.Foreground = Brushes.Black;
            SITB_PulseWidth.SetNormalForeground();
         }));
      }

      private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
      {
         this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
         {
            // This reverses GetDownloadCommands. A value of 0 gives type 1; -5 gives type 0,
            // polarity 1 and width 5.
            int value = _PulseWidthSITB.Value;
            CBOX_PulseType.SelectedIndex = value == 0 ? 1 : 0;
            CBOX_PulsePolarity.SelectedIndex = value >= 0 ? 0 : 1;
            SITB_PulseWidth.Value = Math.Abs(value);
         }));


         // Setting the pulse type above runs its selection handler, which marks the data as
         // changed and turns it blue; this resets both.
         ClearChangedStatus();

         UploadEndedEvent?.Invoke(sender, e);
      }

      private void BTN_ZeroCounter_OnClick(object sender, RoutedEventArgs e)
      {
         _ZeroCounterSom.SendMessage(Axis, "EventCntr=0");
      }

      private void CBOX_PulseType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         // The width and polarity panel applies only to pulse type 0.
         SP_Pulse.Visibility =
            CBOX_PulseType.SelectedIndex == 0 ? Visibility.Visible : Visibility.Collapsed;

         CBOX_SelectionChanged(sender, e);
      }

      private void CBOX_EventType_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         EventType = CBOX_EventType.SelectedIndex;

         // For a CiMaster, the status values are flagged as not available for event types 0 and 1.
         TBLOCK_StatusesNA.Visibility = CommAPIWrapper.IdentityContainer.IsCiMaster &&
                                        (EventType == 0 || EventType == 1)
            ? Visibility.Visible
            : Visibility.Hidden;

         // Fixed gap event.
         if (EventType == 1)
         {
            SP_Table.Visibility = Visibility.Collapsed;
            SP_FixedAndGap.Visibility = Visibility.Visible;
            SP_Gap.Visibility = Visibility.Visible;
            SP_EventSelect.Visibility = Visibility.Visible;
         }
         // Event table.
         else if (EventType == 2)
         {
            SP_FixedAndGap.Visibility = Visibility.Collapsed;
            SP_Gap.Visibility = Visibility.Collapsed;
            SP_EventSelect.Visibility = Visibility.Collapsed;
            SP_Table.Visibility = Visibility.Visible;
         }
         else
         {
            SP_Table.Visibility = Visibility.Collapsed;
            SP_Gap.Visibility = Visibility.Collapsed;
            SP_FixedAndGap.Visibility = Visibility.Visible;
            SP_EventSelect.Visibility = Visibility.Visible;
         }

         // Called after EventType is updated, because its visibility rules read it.
         SetSingleEnc();

         OnEventTypeChanged?.Invoke();
      }

      private void SetSingleEnc()
      {
         // The encoder-type panel appears only for event type 0 with EncType other than 1. The end
         // panel also appears for type 1. For example, type 0 with EncType 1 hides both panels.
         bool showEncoderType = _EncTypeSITB.Value != 1 && EventType == 0;
         SP_NonIncEncType.Visibility = showEncoderType ? Visibility.Visible : Visibility.Collapsed;
         
         SP_End.Visibility = showEncoderType || EventType == 1 ? Visibility.Visible : Visibility.Collapsed;
      }

      private void SetSignInfo(SmartIntTextBox c)
      {
         // Shows the sign note in fixed-gap mode when the gap's sign differs from the direction
         // from begin to end. For example, begin 100, end 50 and gap 10 give a diff of -50 with a
         // positive gap, so the note is shown.
         int diff = SITB_EndPos.Value - SITB_BegPos.Value;

         TBLOCK_Sign.Visibility = EventType == 1 &&
                                  (diff >= 0 && SITB_Gap.Value < 0 || diff < 0 && SITB_Gap.Value >= 0)
            ? Visibility.Visible
            : Visibility.Collapsed;
      }

      private void CBOX_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         ((Control)sender).Foreground = Commons.CLR_Blue;
         IsDataChanged = true;
      }

      /// <summary>
      /// Shared by the upload list and the download list, so both cover the same settings apart
      /// from EventOn.
      /// </summary>
      private void AddCommandsNoEventOn(List<MsgToControlArgs> commands)
      {
         commands.Add(new MsgToControlArgs("EventPulseWid", _PulseWidthSITB));
         commands.Add(new MsgToControlArgs("EventType", CBOX_EventType));
         commands.Add(new MsgToControlArgs("EventBegPos", SITB_BegPos));
         commands.Add(new MsgToControlArgs("EventGap", SITB_Gap));
         commands.Add(new MsgToControlArgs("EventEndPos", SITB_EndPos));
         commands.Add(new MsgToControlArgs("EventTableBeg", SITB_TblBegIdx));
         commands.Add(new MsgToControlArgs("EventTableEnd", SITB_TblEndIdx));
         commands.Add(new MsgToControlArgs("EventSelect", CBOX_EventSelect) { ComboBoxDefaultIndex = 1 });
         // EventTableSrc is read and written only when Connect found it in the controller's
         // mnemonics.
         if (_EventTableSrcExists)
         {
            commands.Add(new MsgToControlArgs("EventTableSrc", CBOX_EventTableSrc));
         }
      }
   }
}
