/*
 * Collects the debug print messages the controller pushes, formats and colours them, and shows
 * them in a RichTextBox whose size is capped. OnPushMessageReceived only queues the messages in a
 * concurrent queue and schedules one background-priority FlushUiQueue on the dispatcher. The flush
 * builds each entry and adds it to a bounded master log, and also to the visible document unless
 * the console is paused or the entry is filtered out. The master log is what the view is rebuilt
 * from when the thread filter changes or Pause ends, and what is written on disconnect. Connect,
 * SetCollecting and Disconnect decide whether the push handler is subscribed at all, and closing
 * only hides the window unless ForceClose ran first.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Services.PushData;
using SyvaZo.Shared;
using GeneralServices;
using GeneralServices.Interfaces;
using Microsoft.Win32;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;

namespace PCSuite.FloatingTools {
  public partial class FloatingUserProgramConsole : StyledWindow, IFloatingWindow {
    /// <summary>
    /// "Width" of a Column for Timestamp in the Report. In Chars
    /// </summary>
    private static readonly int TimestampColumnWidth = DateTime.Now.ToString(TimestampFormat, CultureInfo.InvariantCulture).Length;

    // ----------------------------
    // Public Properties
    // ----------------------------
    public string WindowTitle => WindowStr;

    /// <summary>
    /// Serves as the window title, as the caption of error dialogs and as the prefix or key for the
    /// stored on-top setting and window position.
    /// </summary>
    public const string WindowStr = "FloatingUPConsole";

    public bool NotForSingleAxis { get; } = false;

    /// <summary>
    /// Connect stores this before any of its early returns, so it always holds the most recently
    /// requested axis.
    /// </summary>
    public string Axis { get; set; }

    // ----------------------------
    // Constants
    // ----------------------------
    private const double DefaultFontSize = 12.0; // Points
    /// <summary>
    /// These bounds are used by ClampToInt for both the stored and the slider font size; the slider
    /// in the markup uses the same 8 to 32 range.
    /// </summary>
    private const int MinFontSize        = 8;
    private const int MaxFontSize        = 32;
    /// <summary>
    /// A single cap shared by the master log (_MasterChars) and the rendered document
    /// (_RenderedChars). When either exceeds it, the oldest entries or paragraphs are dropped.
    /// </summary>
    private const int MaxLogChars        = 200_000;

    // Timestamp header/format is defined once (single source of truth)
    private const string TimestampFormat = "yyyy-MM-dd HH:mm:ss.fff";
    /// <summary>
    /// The key under which the slider's rounded font size is stored and read back in the
    /// constructor.
    /// </summary>
    private string FontSizeSettingKey => "FloatingUPConsole_FontSize";

    // Thread column is fixed width ("[T0]   " = 7, wide enough for ids up to 99)
    private const int ThreadColumnWidth = 7;

    //for performance we do that
    private const int LinesPerParagraph = 200;

    /// <summary>
    /// Counts the runs added to _LiveParagraph. AppendToViewFast starts a new paragraph once this
    /// reaches LinesPerParagraph, so TrimRenderedIfNeededFast can remove old text a whole paragraph
    /// (up to 200 entries) at a time.
    /// </summary>
    private int _LinesInCurrentParagraph = 0;
    /// <summary>
    /// The paragraph that receives appended runs. It stays null until EnsureLiveParagraph,
    /// ClearView or InsertSessionSeparator creates one.
    /// </summary>
    private Paragraph _LiveParagraph = null;

    // ----------------------------
    // Performance / UI pump
    // ----------------------------
    /// <summary>A Queue for Items that have not yet been Checked to be logged or not; after extracting printfMessages from the custom push command</summary>
    private readonly ConcurrentQueue<(string msg, int thread, DateTime timestamp)> _UiQueue = new ConcurrentQueue<(string, int, DateTime)>();

    /// <summary>indicates if there's already an UI!FlushUiQueue call pending in the message loop</summary>
    private int _UiFlushPending = 0; // 0/1 for Interlocked

    // ----------------------------
    // Connection state
    // ----------------------------
    private bool _IsConnected;

    /// <summary>indicates that the window should really close instead of hiding</summary>
    private bool _RealClose;

    // ----------------------------
    // Collection state
    // ----------------------------
    /// <summary>indicates wether there should be allowed pushing entrys to the UI</summary>
    private bool _IsCollecting = true;

    /// <summary>indicates if the console should save the entry's (and push on the Gui - depending on the corespondant flag) or not</summary>
    private bool _IsPaused = false;

    /// <summary>
    /// Flag that indicates, that the WMCs firmware version supports printfMessages
    /// <para>determined by checking the product type of the connected controller</para>
    /// </summary>
    private bool _IsPrintfSupported;

    /// <summary>
    /// Latest printf queue free-byte reading from firmware, received as push data.
    /// Used for live UI utilization updates without per-message AACommand overhead.
    /// </summary>
    private volatile ushort _CurrentFreeBytes = 0;

    /// <summary>
    /// Latest printf queue free-descriptor reading from firmware, received as push data.
    /// Used for live UI utilization updates without per-message AACommand overhead.
    /// </summary>
    private volatile byte _CurrentFreeDescSlots = 0;

    // Utilization threshold constants used by the UI indicator
    private const int UTILIZATION_GREEN_THRESHOLD = 50;
    /// <summary>
    /// Together with the green threshold this splits the free percentage into bands: 50% or more is
    /// green, 20% to 49% is orange, and below 20% is red.
    /// </summary>
    private const int UTILIZATION_ORANGE_THRESHOLD = 20;

    // ----------------------------
    // Thread filtering (live-only; console is not a historical log viewer)
    // ----------------------------
    private int _SelectedThreadFilter = -1; // -1 = show all
    /// <summary>
    /// Threads that already have an entry in the filter combo box. Because Add returns false for a
    /// known thread, each "Tn" item is added only once. Only InitThreadFilterUI clears this set, so
    /// threads from earlier sessions stay listed when the log is kept across sessions.
    /// </summary>
    private readonly SortedSet<int> _KnownThreads = new SortedSet<int>();

    /// <summary>
    /// - holds all (unfiltered) Entry's made to or copied to the RichTextBox with context
    /// </summary>
    /// <remarks>Capped at <see cref="MaxLogChars"/> chars</remarks>
    private readonly Queue<LogItem> _AllLogItems = new Queue<LogItem>();
    /// <summary>
    /// One immutable master-log entry. The thread is kept so that RebuildViewFromMaster can apply a
    /// newly chosen filter, and the brush is kept so that rebuilt runs get the same colour as the
    /// live ones.
    /// </summary>
    private readonly struct LogItem {
      public LogItem(string text, Brush color, int thread) {
        Text = text;
        Color = color;
        Thread = thread;
      }

      /// <summary>message with Timestamp, Thread-Number and Message</summary>
      public string Text { get; }

      /// <summary>color that should be used on that log item</summary>
      public Brush Color { get; }

      /// <summary>Thread that "produced" that printf Message on the controller</summary>
      public int Thread { get; }
    }

    /// <summary>
    /// Counters for the entrys actually stored to the richtextbox
    /// </summary>
    private int _RenderedChars = 0;

    /// <summary>
    /// Counters for the entrys held in the master log
    /// </summary>
    private int _MasterChars = 0;


    /// <summary>
    /// Optional controller boot time.
    /// Set during Connect() via the "ATime" query on the controller and usefull to convert controller time stamps into
    /// real time/date.
    /// </summary>
    private DateTime? _ControllerStartTime = null;
    private readonly object _ControllerStartTimeLock = new object();

    /// <summary>
    /// Restores the on-top flag, the font size and the clear-on-new-session flag from settings. The
    /// stored font size is clamped first, so a stored 40 becomes 32. The window position is
    /// restored only on Loaded, once the window's visual child exists.
    /// </summary>
    public FloatingUserProgramConsole() {
      InitializeComponent();
      CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(WindowStr + "_IsOnTop", false);
      var initialFontPoints = ClampToInt(SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail(FontSizeSettingKey, DefaultFontSize));
      SL_FontSize.Value = initialFontPoints;
      TB_FontSizeValue.Text = initialFontPoints.ToString(CultureInfo.InvariantCulture);
      Loaded += (_, __) => {
        WindowPositionHelper.RestoreWindowPosition(this, WindowStr, GetVisualChild(0));
      };

      CHECKB_ClearOnNewSession.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingUPConsole_ClearOnNewSession", true);
    }


    #region public methods: Connect, Disconnect, ForceClose
    /// <summary>
    /// Does nothing when connectOnlyIfVisible is set and the window is hidden, or when already
    /// connected. Otherwise it starts a session: it detects print support, clears the log or marks
    /// a session boundary, and re-subscribes as allowed by the STOP toggle. It also re-reads the
    /// boot time and refreshes the header, buttons, status and queue indicators.
    /// </summary>
    public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false) {
      Title = Local.FloatingUPConsole_Title;
      Axis = axis;

      if (connectOnlyIfVisible && Visibility != Visibility.Visible) {
        return;
      }
      if (_IsConnected) {
        return;
      }


      // Detect firmware capabilities: printf support indicates AGM800-family firmware.
      _IsPrintfSupported = ProductTypes.IsAGM800(CommAPIWrapper.IdentityContainer.ProductType);

      // Always start a fresh Live session (no disk restoring)
      if(CHECKB_ClearOnNewSession.IsChecked.GetValueOrDefault() == true) {
        // A fresh session empties the master log, the view, the pending queue and the known
        // threads. The else branch keeps all of them and only appends a separator line.
        ResetLogs();
        InitThreadFilterUI();
      } else {
        InsertSessionSeparator();
      }


      // The pause state is taken from the toggle, so a console paused before disconnecting stays
      // paused after reconnecting.
      _IsPaused = TBTN_Pause?.IsChecked == true;


      // This must be set before SetCollecting, which refuses to subscribe unless _IsConnected is
      // true and print support was detected just above.
      _IsConnected = true;
      
      // Reset queue indicators. Will be updated when push messages arrive.
      _CurrentFreeBytes = 0;
      // The free counts stay zero until the first push arrives. If the sizes from the identity
      // container are above zero, the indicators first show 0% free in red.
      _CurrentFreeDescSlots = 0;

      // Respect the persistent STOP flag: on connect, start collecting unless STOP is enabled.
      SetCollecting(_IsPrintfSupported && TBTN_StopCollect?.IsChecked != true);
      
      // Query controller boot time to enable timestamp conversion
      QueryControllerBootTime();

      UpdateHeader();
      UpdatePauseButtonUI();
      UpdateStatusUI();
      
      // Initialize queue utilization indicators with current values
      UpdateUtilizationIndicators();

    }

    /// <summary>
    /// Queries the controller boot time via the ATime command. Used to calculate absolute timestamps from relative TickCount.
    /// </summary>
    private void QueryControllerBootTime() {
      // If the command returns an error, returns a non-integer reply or throws, the boot time is
      // null. ConvertFirmwareTimestamp then estimates it from the first message it converts. For
      // example, a reply of 120 sets the boot time to now minus 120 seconds.
      try {
        var response = CommAPIWrapper.Instance.SendReceive(new SyvaZoMessage("ATime"));
        if(!response.IsError && int.TryParse(response.MsgReceived, out int currTime) == true) {
          // LIMITATION: The firmware returns "StopWatchUnit" seconds since boot,
          // but there is an unknown propagation delay between when the command is
          // processed on the controller and when the local time is read. This introduces systematic offset error in
          // timestamp calculations. For precise timing, the controller should return both "StopWatchUnit" seconds
          // and corresponding TickCount in a single response.
          //
          // Calculate boot time: BootTime = Now - CurrTime
          lock (_ControllerStartTimeLock) { _ControllerStartTime = DateTime.Now - TimeSpan.FromSeconds(currTime); }
        } else {
          lock (_ControllerStartTimeLock) { _ControllerStartTime = null; }
        }
      } catch (Exception)  {
        lock (_ControllerStartTimeLock) { _ControllerStartTime = null; }
      }
    }

    /// <summary>
    /// Updates the utilization indicators for message queues (bytes and descriptors) in the status bar.
    /// </summary>
    private void UpdateUtilizationIndicators() {
      // The total sizes come from the identity container, while the free counts are the latest
      // values stored by the push handler.
      int byteQueueSize = CommAPIWrapper.IdentityContainer.PrintfBufferSize;
      int descQueueSize = CommAPIWrapper.IdentityContainer.PrintfDescriptorSize;

      UpdateSingleUtilizationIndicator(TB_ByteQueueUtil, _CurrentFreeBytes, byteQueueSize, Local.FloatingUPConsole_MsgBytesQueue, Local.FloatingUPConsole_Bytes);
      UpdateSingleUtilizationIndicator(TB_DescQueueUtil, _CurrentFreeDescSlots, descQueueSize, Local.FloatingUPConsole_MsgQueue, Local.FloatingUPConsole_Slots);
    }

    /// <summary>
    /// Updates a single queue utilization indicator (free bytes or free descriptors).
    /// </summary>
    /// <param name="textBlock">The text block displaying the utilization percentage.</param>
    /// <param name="freeCapacity">Free capacity in the queue (free bytes or free descriptor slots).</param>
    /// <param name="totalCapacity">Total capacity of the queue.</param>
    /// <param name="queueName">Name of the queue for tooltip display.</param>
    /// <param name="units">Units of measurement (bytes or slots).</param>
    private void UpdateSingleUtilizationIndicator(TextBlock textBlock, int freeCapacity, int totalCapacity, string queueName, string units) {
      // Calculate free capacity percentage
      int freePercent = totalCapacity > 0 ? (int)Math.Round((freeCapacity * 100.0) / totalCapacity) : 0;
      // The percentage is rounded, then clamped to 0 to 100. For example, 300 free of 1024 gives
      // 29.3, which becomes 29% and falls in the orange band. A total of 0 gives 0%, and a free
      // count above the total is shown as 100%.
      freePercent = Math.Max(0, Math.Min(100, freePercent));

      // Determine color based on free capacity percentage thresholds
      Brush color;
      if (freePercent >= UTILIZATION_GREEN_THRESHOLD) {
        color = Brushes.ForestGreen;
      } else if (freePercent >= UTILIZATION_ORANGE_THRESHOLD) {
        color = Brushes.DarkOrange;
      } else {
        color = Brushes.IndianRed;
      }

      // Update display
      // Show percentage of free space (rather than used space) so users can immediately see headroom
      textBlock.Text = $"{freePercent}%";
      textBlock.Foreground = color;

      // Calculate used capacity for tooltip
      int usedCapacity = totalCapacity - freeCapacity;
      // The used percentage is derived from the rounded free percentage, so the two percentages in
      // the tooltip always add up to 100.
      int usedPercent = 100 - freePercent;

      // Show both usage and free capacity in tooltip for clarity
      string tooltip = $"{queueName}\n" +
                      $"─────────────────────\n" +
                      $"{Local.FloatingUPConsole_TotalCapacity}:  {totalCapacity:N0} {units}\n" +
                      $"{Local.FloatingUPConsole_FreeCapacity}:   {freeCapacity:N0} {units} ({freePercent}%)\n" +
                      $"{Local.FloatingUPConsole_UsedCapacity}:   {usedCapacity:N0} {units} ({usedPercent}%)";
      textBlock.ToolTip = tooltip;
    }

    /// <summary>
    /// Converts a firmware timestamp (seconds since boot + tick within second) back to real-world time.
    /// </summary>
    /// <param name="timeSec">Seconds since controller boot</param>
    /// <param name="timeTick">Tick count within current second</param>
    private DateTime ConvertFirmwareTimestamp(uint timeSec, uint timeTick) {
      DateTime startTime;
      lock (_ControllerStartTimeLock) {
        // Fallback if boot time was not retrieved
        if (!_ControllerStartTime.HasValue) {
          // Estimate boot time from current time
          _ControllerStartTime = DateTime.Now - TimeSpan.FromSeconds(timeSec);
        }
        startTime = _ControllerStartTime.Value;
      }
      
      // Convert: BootTime + timeSec + (timeTick / currSampleRate) -> real world time
      return startTime + TimeSpan.FromSeconds(timeSec) + TimeSpan.FromMilliseconds(timeTick * 1000.0 / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate);
    }

    /// <summary>
    /// Returns at once when not connected. With print support, it first writes the whole master log
    /// to a file. It then unsubscribes the push handler and forgets the boot time, so the next
    /// Connect queries it again. Items already queued can still be flushed afterwards.
    /// </summary>
    public void Disconnect() {
      if (!_IsConnected) {
        return;
      }

      // Auto-save on disconnect
      if(_IsPrintfSupported == true){
        // The automatic save runs before collecting stops, and it ignores both the thread filter
        // and the paused state because it uses the master log.
        AutoSave();
      }

      // Keep the persistent STOP flag, only stop the actual consumer.
      //Stop Consumer
      SetCollecting(false);
      // With _IsConnected false, a later SetCollecting(true) from the STOP toggle cannot subscribe
      // again until Connect runs.
      _IsConnected = false;
      
      // Clear controller boot time to release resources
      lock (_ControllerStartTimeLock) { _ControllerStartTime = null; }
    }

    /// <summary>
    /// Stores the position and checkbox settings, then really closes the window instead of hiding
    /// it.
    /// </summary>
    public void ForceClose() {
      // Save window position
      WindowPositionHelper.SaveWindowPosition(this, WindowStr);
      SettingsHandler.Instance.SetSettingsData(WindowStr + "_IsOnTop", CHECKB_OnTop.IsChecked.GetValueOrDefault().ToString());
      SettingsHandler.Instance.SetSettingsData("FloatingUPConsole_ClearOnNewSession", CHECKB_ClearOnNewSession.IsChecked.GetValueOrDefault().ToString());
      SettingsHandler.Instance.Save();
      
      // _RealClose must be set before Close, or the closing handler would cancel the close and
      // hide the window. Because _IsConnected is cleared here, the closing handler skips
      // Disconnect, so this path does not trigger the automatic save.
      _RealClose = true;
      SetCollecting(false);
      _IsConnected = false;
      Close();
    }
    #endregion public methods: Connect, Disconnect, ForceClose


    // ----------------------------
    // Event Handlers
    // ----------------------------
    private void FloatingUserProgramConsole_OnClosing(object sender, CancelEventArgs e) {
      // A connected console is disconnected whenever the user closes it. Unless ForceClose set
      // _RealClose, the close is then cancelled and the window is only hidden, so it keeps its log
      // and can be shown again.
      if (_IsConnected) {
        Disconnect();
      }
      if (_RealClose) {
        return;
      }
      e.Cancel = true;
      Hide();
    }

    /// <summary>
    /// The header labels are padded to the same widths as the entry prefixes. The timestamp column
    /// is 23 characters and the thread column is 7, each followed by two spaces, so messages start
    /// at column 34 in both the header and the entries.
    /// </summary>
    private void UpdateHeader() {
      // Pad the header columns to the widths used by the log entries (Timestamp + Thread + Message).
      string headerTime = Local.FloatingUPConsole_HeaderTime.PadRight(TimestampColumnWidth);
      string headerThread = Local.FloatingUPConsole_HeaderThread.PadRight(ThreadColumnWidth);

      this.TBLOCK_Header.Text = headerTime + "  " + headerThread + "  " + Local.FloatingUPConsole_HeaderMessage;
      TBLOCK_Header.FontWeight = System.Windows.FontWeights.Bold;
      TBLOCK_Header.Foreground = System.Windows.Media.Brushes.DimGray;
    }

    /// <summary>
    /// Resets the filter to "show all" and the combo box to its single localized "All" item.
    /// Setting SelectedIndex raises the selection handler, which rebuilds the view.
    /// </summary>
    private void InitThreadFilterUI() {
      _KnownThreads.Clear();
      _SelectedThreadFilter = -1;

      if (CB_ThreadFilter == null) {
        return;
      }

      CB_ThreadFilter.Items.Clear();
      CB_ThreadFilter.Items.Add(Local.FloatingUPConsole_ThreadAll);
      CB_ThreadFilter.SelectedIndex = 0;
    }

    /// <summary>
    /// Negative thread ids, such as the -1 used for separators, never get a filter entry. New
    /// threads are appended in the order they are first seen.
    /// </summary>
    private void RegisterThreadIfNeeded(int thread) {
      if (thread < 0) {
        return;
      }

      if (!_KnownThreads.Add(thread)) {
        return;
      }

      // Add to UI once.
      CB_ThreadFilter?.Items.Add($"T{thread}");
    }

    /// <summary>
    /// Thread -1 passes every filter. This also keeps session separators, which are stored with
    /// thread -1, visible in filtered rebuilds.
    /// </summary>
    private bool PassesThreadFilter(int thread) {
      if (_SelectedThreadFilter == -1) {
        return true;
      }

      // IMPORTANT: Keep unknown-thread messages visible even when a thread filter is active.
      // Otherwise a command can appear to "succeed" while its actual error (often -1) gets filtered out.
      if (thread == -1) {
        return true;
      }

      return _SelectedThreadFilter == thread;
    }

    /// <summary>
    /// Items are matched by their text. The localized "All" item, or any text that does not parse
    /// as "T" followed by a number, sets the filter to -1.
    /// </summary>
    private void CB_ThreadFilter_OnSelectionChanged(object sender, SelectionChangedEventArgs e) {
      if (CB_ThreadFilter?.SelectedItem == null) {
        return;
      }

      string sel = CB_ThreadFilter.SelectedItem.ToString() ?? Local.FloatingUPConsole_ThreadAll;
      if (sel == Local.FloatingUPConsole_ThreadAll) {
        _SelectedThreadFilter = -1;
      } else {
        // Expected format: "T0", "T1", ...
        if (sel.StartsWith("T", StringComparison.OrdinalIgnoreCase) &&
            int.TryParse(sel.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out var t)) {
          _SelectedThreadFilter = t;
        } else {
          _SelectedThreadFilter = -1;
        }
      }

      // The view is rebuilt from the master log even while paused, so entries that arrived during
      // the pause also become visible after a filter change.
      RebuildViewFromMaster();
      UpdateStatusUI();
    }

    // ----------------------------
    // Collection controls
    // ----------------------------
    private void BTN_Clear_OnClick(object sender, RoutedEventArgs e) {
      // The reset is queued on the dispatcher, so it runs after any flush already waiting ahead of
      // it in the dispatcher queue.
      Dispatcher.BeginInvoke((Action)(() => {
        ResetLogs();
        UpdateCharCountUI();
        UpdateStatusUI();
      }));
    }

    /// <summary>
    /// Saves the visible document, which is what the current filter and pause state show, rather
    /// than the master log. Dialog and write errors are shown in a modal error dialog.
    /// </summary>
    private void BTN_SaveAs_OnClick(object sender, RoutedEventArgs e) {
      try {
        var dlg = new SaveFileDialog {
          Title = Local.FloatingUPConsole_SaveDialogTitle,
          Filter = Local.FloatingUPConsole_SaveDialogFilter,
          DefaultExt = ".aupm",
          AddExtension = true,
          FileName = $"UPConsole_{DateTime.Now:yyyyMMdd_HHmmss}.aupm"
        };

        if (dlg.ShowDialog(this) != true) {
          return;
        }
        // Save catches its own write errors and reports them, so a failed write does not reach the
        // catch in this handler.
        Save(dlg.FileName, displayOnly: true);
      } catch (Exception ex) {
        ModalDialogHandler.Instance.Show(WindowStr, $"{Local.FloatingUPConsole_SaveFailed}\n\n{ex.Message}", EDialogTheme.Error, "", "");
      }
    }

    /// <summary>
    /// On disconnect, we write the complete master log to a timestamped file automatically.
    /// We intentionally ignore the thread filter here.
    /// </summary>
    private void AutoSave() {
      // The file name has a timestamp down to the second, so two disconnects within the same
      // second produce the same name.
      var fileName = $"{SettingsHandler.Instance.GetUPConsoleOutputDir()}\\UPConsole_{DateTime.Now:yyyyMMdd_HHmmss}.aupm";
      Save(fileName, displayOnly: false);
    }

    /// <summary>
    /// displayOnly chooses between the RichTextBox text and the master log. Either way, trailing
    /// line breaks are removed and exactly one newline is written, as UTF-8 without a byte order
    /// mark.
    /// </summary>
    private void Save(string filePath, bool displayOnly) {
      try {
        string text = displayOnly ? new TextRange(RTB_Log.Document.ContentStart, RTB_Log.Document.ContentEnd).Text 
                                  : BuildAllLogText();

        // Trim trailing CRLF from master log; always end the file with exactly one CRLF.
        text = (text ?? string.Empty).TrimEnd('\r', '\n');
        File.WriteAllText(filePath, text + Environment.NewLine, new UTF8Encoding(false));
      } catch (Exception ex) {
        ModalDialogHandler.Instance.Show(WindowStr, $"{Local.FloatingUPConsole_SaveFailed}\n\n{ex.Message}", EDialogTheme.Error, "", "");
      }
    }

    /// <summary>
    /// The StringBuilder is pre-sized from the master character count. Each entry already ends with
    /// a newline, so the entries are only concatenated.
    /// </summary>
    private string BuildAllLogText() {
      var sb = new StringBuilder(_MasterChars + 128);
      foreach (var item in _AllLogItems) {
        sb.Append(item.Text);
      }
      return sb.ToString().TrimEnd('\r', '\n');
    }

    /// <summary>
    /// Copies the selection if there is one, otherwise the whole document. Clipboard exceptions are
    /// swallowed, so a failed copy leaves the clipboard unchanged without telling the user.
    /// </summary>
    private void BTN_Copy_OnClick(object sender, RoutedEventArgs e) {
      try {
        // Selection-first UX: mimic what users expect with a log console
        var selectedText = RTB_Log.Selection?.Text;
        if (string.IsNullOrEmpty(selectedText)) {
          selectedText = new TextRange(RTB_Log.Document.ContentStart, RTB_Log.Document.ContentEnd).Text;
        }

        if (!string.IsNullOrEmpty(selectedText)) {
          Clipboard.SetText(selectedText);
        }
      } catch { }
    }

    private void BTN_CopyDropdown_OnClick(object sender, RoutedEventArgs e) {
      // Opens the menu on a left click as well, anchored to the dropdown button, instead of only
      // on a right click.
      if (sender is Button b && b.ContextMenu != null) {
        // Open the 'Copy' context menu on click + align it below the 'Copy' Button
        b.ContextMenu.PlacementTarget = b;
        b.ContextMenu.IsOpen = true;
      }
    }

    private void BTN_CopyMessagesOnly_OnClick(object sender, RoutedEventArgs e) {
      try {
        // Same selection-first logic as Copy
        var selectedText = RTB_Log.Selection?.Text;
        if (string.IsNullOrEmpty(selectedText)) {
          selectedText = new TextRange(RTB_Log.Document.ContentStart, RTB_Log.Document.ContentEnd).Text;
        }

        if (!string.IsNullOrEmpty(selectedText)) {
          // Strip timestamp + thread prefix (header width + 2 spaces + message)
          Clipboard.SetText(StripTimestampAndThreadPrefix(selectedText));
        }
      } catch { }
    }

    /// <summary>
    /// Cuts the fixed 34-character prefix (23 + 2 + 7 + 2) from every line. The same cut also
    /// removes the padding of continuation lines. Lines of 34 characters or fewer are kept whole,
    /// for example the 30-character session separator. Empty lines stay empty, and the line breaks
    /// between lines are kept.
    /// </summary>
    private static string StripTimestampAndThreadPrefix(string text) {
      // Format: <ts>  [Tn] + padding + '  ' + message
      int prefixLen = TimestampColumnWidth + 2 + ThreadColumnWidth + 2;
      var sb = new StringBuilder(text.Length);
      var lines = text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
      for (int i = 0; i < lines.Length; i++) {
        string line = lines[i];
        if (line.Length > prefixLen) {
          sb.Append(line.Substring(prefixLen));
        } else if (line.Length > 0) {
          sb.Append(line);
        }
        if (i < lines.Length - 1) {
          sb.Append(Environment.NewLine);
        }
      }
      return sb.ToString();
    }

    /// <summary>
    /// Pausing only stops appending to the view, while entries still go to the master log.
    /// Unpausing rebuilds the view from the master log, so entries from the pause period appear in
    /// order.
    /// </summary>
    private void TBTN_Pause_OnClick(object sender, RoutedEventArgs e) {
      _IsPaused = TBTN_Pause.IsChecked == true;
      if (_IsPaused == false) {
        RebuildViewFromMaster();
      }

      UpdatePauseButtonUI();
      UpdateStatusUI();
    }

    /// <summary>
    /// STOP unsubscribes the push handler, so messages arriving while it is on are never queued or
    /// logged. Releasing it subscribes again only if connected, and SetCollecting additionally
    /// requires print support.
    /// </summary>
    private void TBTN_StopCollect_OnClick(object sender, RoutedEventArgs e) {
      // Distinct from Pause: STOP stops the *consumer* so no push messages are processed
      if (TBTN_StopCollect.IsChecked == true) {
        // STOP latched ON
        SetCollecting(false);
        TBTN_StopCollect.Content = Local.FloatingUPConsole_ContinueCollecting;
      } else {
        // STOP latched OFF, resume collecting only if connected AND firmware supports prints
        SetCollecting(_IsConnected == true);
        TBTN_StopCollect.Content = Local.FloatingUPConsole_StopCollecting;
      }
      // Always ensure UI reflects current persistent STOP state
      UpdatePauseButtonUI();
      UpdateStatusUI();
    }


    /// <summary>
    /// - Stops/starts the consumer """safely"""
    /// <para>- In practice, we can unsuscribe multiple times, so at least we ensure, that we do not forget a subscribtion</para>
    /// </summary>
    private void SetCollecting(bool collecting) {
      // Always remove subscription first -- unsubscribe is idempodent
      CommAPIWrapper.Instance.OnPushMessageReceived -= OnPushMessageReceived; 

      // Refuse to start collecting if firmware doesn't support prints.
      _IsCollecting = collecting && _IsConnected && (_IsPrintfSupported == true);
      // _IsCollecting mirrors whether the handler is currently subscribed. Removing the handler
      // first means repeated calls never leave it subscribed twice.
      if (_IsCollecting == true) {
        CommAPIWrapper.Instance.OnPushMessageReceived += OnPushMessageReceived; // subscribe
      }
    }

    /// <summary>
    /// Pause is enabled only while actually collecting. STOP is enabled whenever print support was
    /// detected, even when disconnected, so it can be latched ahead of time.
    /// </summary>
    private void UpdatePauseButtonUI() {
      if (TBTN_Pause == null) {
        return;
      }

      // Pause should follow STOP for visibillity on the Button
      TBTN_Pause.Content = _IsPaused ? Local.Continue : Local.Pause;

      // If console not connected/UnsupportedSW, Pause button should be disabled/greyed
      TBTN_Pause.IsEnabled = _IsPrintfSupported && _IsCollecting;

      if(TBTN_StopCollect != null){
        // If console not connected/UnsupportedSW, STOP/RESTART button should be disabled/greyed
        TBTN_StopCollect.IsEnabled = _IsPrintfSupported;
      }
    }

    /// <summary>
    /// The status follows a fixed priority: not supported, then stopped, then paused, then live.
    /// Only the first three states that apply get the current thread filter appended.
    /// </summary>
    private void UpdateStatusUI() {
      if (_IsPrintfSupported == false) {
        TB_Status.Text = Local.FloatingUPConsole_NotSupported;
        return;
      }

      // Thread filter info for the status line
      string threadFilterText = _SelectedThreadFilter == -1 
          ? $" | {Local.FloatingUPConsole_Thread} {Local.FloatingUPConsole_ThreadAll}"
          : $" | {Local.FloatingUPConsole_Thread} T{_SelectedThreadFilter}";

      if (!_IsCollecting) {
        TB_Status.Text = Local.FloatingUPConsole_StatusStopped + threadFilterText;
        return;
      }

      if (_IsPaused) {
        TB_Status.Text = Local.FloatingUPConsole_StatusPaused + threadFilterText;
        return;
      }

      TB_Status.Text = Local.FloatingUPConsole_Live + threadFilterText;
    }


    /// <summary>
    /// TB_FontSizeValue is declared after the slider, so it can still be null while
    /// InitializeComponent sets the slider's initial value. Every change is saved to settings at
    /// once.
    /// </summary>
    private void SL_FontSize_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
      if (TB_FontSizeValue == null) {
        return;
      }
      var intValue = ClampToInt(SL_FontSize.Value);
      TB_FontSizeValue.Text = intValue.ToString(CultureInfo.InvariantCulture);

      SettingsHandler.Instance.SetSettingsData(FontSizeSettingKey, intValue.ToString(CultureInfo.InvariantCulture));
      SettingsHandler.Instance.Save();
    }

    /// <summary>
    /// Rounds to the nearest integer and clamps to 8 to 32. For example, 12.4 becomes 12 and 3
    /// becomes 8.
    /// </summary>
    private static int ClampToInt(double value) {
      var rounded = (int)Math.Round(value);
      if (rounded < MinFontSize) return MinFontSize;
      if (rounded > MaxFontSize) return MaxFontSize;
      return rounded;
    }

    // ----------------------------
    // Push receive -> enqueue
    // ----------------------------
    private void OnPushMessageReceived(SyvaZoPushMsgBase msg) {
      // Other push message types are ignored. This handler only enqueues and stores fields, and
      // all UI work is left to FlushUiQueue on the dispatcher.
      if (msg is not SyvaZoPushMsgUP upMsg) {
        return;
      }

      // If firmware dropped messages (queue wrap), show single warning line.
      // The warning is enqueued alongside the other messages, so no separate
      // Dispatcher.BeginInvoke is fired per push message.
      if ( upMsg.Missed > 0) {
        // The red marker makes BuildLogEntry colour the warning. Thread 0 keeps it visible under
        // the T0 filter, and the timestamp is local arrival time rather than firmware time.
        string warning = $"!R![WARNING: {upMsg.Missed} printf message(s) were dropped by firmware]";
        _UiQueue.Enqueue((warning, 0, DateTime.Now));  // thread=0 (T0) for system warnings
      }

      // Update queue utilization indicators (extracted from push message for performance).
      // Stored in fields without dispatching; FlushUiQueue reads these
      // fields and updates the utilization labels on the UI thread in a single pass.
      _CurrentFreeBytes = upMsg.FreeBytesMsgQueue;
      // Only the latest values are kept, and FlushUiQueue shows whatever was stored last.
      _CurrentFreeDescSlots = upMsg.FreeDescSlots;

      // Enqueue messages for this push with their firmware timestamps.
      foreach (var pm in upMsg.Messages) {
        // Firmware time becomes boot time plus TimeSec plus TimeTick divided by the loop sample
        // rate. For example, at a rate of 1000, seconds 10 and tick 500 give boot time plus 10.5
        // s.
        var convertedTimestamp = ConvertFirmwareTimestamp(pm.TimeSec, pm.TimeTick);
        _UiQueue.Enqueue((pm.Message, pm.Thread, convertedTimestamp));
      }

      // Only the caller that changes the flag from 0 to 1 schedules a flush, so a burst of pushes
      // leads to one dispatcher callback instead of one per push.
      if (Interlocked.Exchange(ref _UiFlushPending, 1) == 0) {
        Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)FlushUiQueue);
      }
    }

    /// <summary>
    /// Drains the whole queue in one dispatcher pass, then trims, auto-scrolls and refreshes the
    /// counters once. Any exception is swallowed and the pending flag cleared, so later pushes can
    /// schedule a new flush.
    /// </summary>
    private void FlushUiQueue() {
      try {
        // The flag is cleared before draining, so a push that arrives during this flush schedules
        // another one and its items are not left waiting.
        Interlocked.Exchange(ref _UiFlushPending, 0);
        EnsureLiveParagraph();

        bool anyAppended = false;

        while (_UiQueue.TryDequeue(out var pm)) {
          
          // The thread is registered before the entry is built, so a message that formats to
          // nothing still adds its thread to the filter list.
          RegisterThreadIfNeeded(pm.thread);

          (string formatted, Brush brush) = BuildLogEntry(pm.msg, pm.thread, pm.timestamp);
          string entry = formatted;
          Brush color = brush;

          // Empty entries, such as a message that is only a line break, are dropped from both the
          // master log and the view.
          if (!string.IsNullOrEmpty(entry)) {
            AddToMasterLog(entry, color, pm.thread);

            // Paused or filtered entries still reach the master log, so later rebuilds and the
            // automatic save include them.
            if (!_IsPaused && PassesThreadFilter(pm.thread)) {
              AppendToViewFast(entry, color);
              anyAppended = true;
            }
          }
        }

        // When nothing was appended, the trim, scroll and character count are skipped, but the
        // queue indicators are still refreshed below.
        if (anyAppended) {
          TrimRenderedIfNeededFast();
          if (CHECKB_AutoScroll.IsChecked == true) {
            RTB_Log.ScrollToEnd();
          }
          UpdateCharCountUI();
        }

        // Update queue utilization indicators after processing push messages
        UpdateUtilizationIndicators();

        // If more queued while we were flushing, schedule another flush
        if (!_UiQueue.IsEmpty && Interlocked.Exchange(ref _UiFlushPending, 1) == 0) {
          // Items enqueued after the loop ended get another background flush. Otherwise the flag
          // is cleared so the next push schedules one.
          Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)FlushUiQueue);
        } else {
          Interlocked.Exchange(ref _UiFlushPending, 0);
        }
      } catch {
        // never crash UI due to log formatting issues
        Interlocked.Exchange(ref _UiFlushPending, 0);
      }
    }

    /// <summary>
    /// Creates the first live paragraph on first use. ClearView and InsertSessionSeparator replace
    /// it themselves.
    /// </summary>
    private void EnsureLiveParagraph() {
      if (_LiveParagraph != null) {
        return;
      }

      _LiveParagraph = new Paragraph { Margin = new Thickness(0) };
      RTB_Log.Document.Blocks.Add(_LiveParagraph);
      _LinesInCurrentParagraph = 0;
    }

    /// <summary>
    /// Gets the raw message and converts it into a log entry string with timestamp formatting.
    /// </summary>
    /// <param name="rawMessage">The raw message from the controller.</param>
    /// <param name="thread">The thread number from the controller message.</param>
    /// <param name="timestamp">The calculated timestamp for when the message arrived in Firmware</param>
    /// <returns>Formatted log entry string and color for display.</returns>
    private (string entry, Brush color) BuildLogEntry(string rawMessage, int thread, DateTime timestamp) {
      // Any "!x!" prefix is checked, but only R, G and Y are removed and coloured. For example,
      // "!R!Fault\r\n" becomes a red "Fault", while other markers stay in the text in black.
      string msg = rawMessage ?? string.Empty;
      Brush color = Brushes.Black;

      // Firmware marks warning/error messages with an '"!?!' prefix from where we can set formatting.
      // We keep this simple: visually mark errors/warnings with different colors.
      if (msg.Length >= 3 && msg[0] == '!' && msg[2] == '!') {
        if (msg.StartsWith("!R!", StringComparison.Ordinal)) {
          color = Brushes.Red;
          msg = msg.Substring(3);
        } else if (msg.StartsWith("!G!", StringComparison.Ordinal)) {
          color = Brushes.Green;
          msg = msg.Substring(3);
        } else if (msg.StartsWith("!Y!", StringComparison.Ordinal)) {
          color = Brushes.Goldenrod;
          msg = msg.Substring(3);
        }
      }

      // Remove trailing CR/LF
      msg = msg.TrimEnd('\r','\n');

      // Returning an empty entry makes FlushUiQueue skip this message entirely.
      if (msg.Length == 0) {
        return (string.Empty, color);
      }

      // Convert literal escape sequences back into real characters for readable multi-line output.
      // Avoid allocating a new string unless required.
      string expandedMessage = msg.IndexOf('\\') >= 0 ? ReplaceLiteralEscapes(msg) : msg;

      // Format timestamp using firmware time with millisecond precision
      string prefixTime = timestamp.ToString(TimestampFormat, CultureInfo.InvariantCulture);

      // Normalize thread to fixed width so Timestamp + Thread + Message columns stay aligned.
      // Padding happens AFTER the bracket wrap, so [T0]"+"padding" will be 7 chars wide.
      string prefixThread = $"[T{thread}]".PadRight(ThreadColumnWidth);

      // Multi-line messages get padded so continuation lines align under the Message column
      if (expandedMessage.IndexOf(Environment.NewLine, StringComparison.Ordinal) >= 0) {
        // Continuation lines are indented by the same 34 characters that prefix the first line, so
        // all lines of a multi-line message start under the Message column.
        int logPrefixWidth = TimestampColumnWidth + 2 + ThreadColumnWidth + 2;
        expandedMessage = AlignContinuationLines(expandedMessage, logPrefixWidth);
      }
      // Include timestamp and thread in the logged entry.
      return (prefixTime + "  " + prefixThread + "  " + expandedMessage + Environment.NewLine, color);
    }

    /// <summary>
    /// Escapes are read left to right in one pass, so a doubled backslash becomes one backslash
    /// and is not joined with the next character. For example, the literal text a\nb becomes two
    /// lines.
    /// </summary>
    private static string ReplaceLiteralEscapes(string text) {
      var sb = new StringBuilder(text.Length);
      for (int i = 0; i < text.Length; i++) {
        char c = text[i];
        if (c == '\\' && i + 1 < text.Length) {
          char n = text[i + 1];
          if (n == '\\') {        // "\\\\" -> "\" (very common with file paths)
            sb.Append('\\');
            i++;
            continue;
          }
          if (n == 'r' && i + 3 < text.Length && text[i + 2] == '\\' && text[i + 3] == 'n') {
            sb.Append(Environment.NewLine);
            i += 3;
            continue;
          }
          if (n == 'n' || n == 'r') {
            sb.Append(Environment.NewLine);
            i++;
            continue;
          }
          if (n == 't') {
            sb.Append('\t');
            i++;
            continue;
          }
        }
        sb.Append(c);
      }
      return sb.ToString();
    }

    /// <summary>
    /// Inserts the padding after every newline, so the first line is left as it is and every
    /// following line starts at the padding width.
    /// </summary>
    private static string AlignContinuationLines(string text, int paddingWidth) {
      string padding = new string(' ', paddingWidth);
      return text.Replace(Environment.NewLine, Environment.NewLine + padding);
    }

    // ----------------------------
    // Logging helpers (performance-safe)
    // ----------------------------
    private void AddToMasterLog(string entry, Brush color, int thread) {
      // The oldest entries are dropped until the total is at most 200,000 characters. A single
      // entry larger than the cap empties the log, including itself.
      _AllLogItems.Enqueue(new LogItem(entry, color, thread));
      _MasterChars += entry.Length;

      // keep master buffer bounded
      while (_MasterChars > MaxLogChars && _AllLogItems.Count > 0) {
        var removed = _AllLogItems.Dequeue();
        _MasterChars -= removed.Text?.Length ?? 0;
        if (_MasterChars < 0) {
          _MasterChars = 0;
        }
      }
    }

    /// <summary>
    /// Resets master log, rendered view and queued UI items. Used when starting a new Live session.
    /// </summary>
    private void ResetLogs() {
      // Clears the view, the master log and the pending items, and also the flush flag, so the
      // next push schedules a fresh flush.
      ClearView();
      _AllLogItems.Clear();
      while (_UiQueue.TryDequeue(out _)) { }
      Interlocked.Exchange(ref _UiFlushPending, 0);

      _RenderedChars = 0;
      _MasterChars = 0;
    }

    /// <summary>
    /// Optional UX helper when resuming an existing Live session (Disconnect/Connect without clearing).
    /// Adds a small separator line into the RichTextBox and master log.
    /// </summary>
    private void InsertSessionSeparator() {
      // The separator uses local time to the second and gets its own grey italic paragraph, so it
      // never counts toward LinesPerParagraph.
      var now = DateTime.Now.ToString("HH:mm:ss");
      var line = "─── New Session (" + now + ") ───";

      // The master copy has thread -1, so it passes every filter on rebuilds. It keeps the grey
      // colour but is rebuilt without italics.
      AddToMasterLog(line + Environment.NewLine, Brushes.Gray, -1);

      var p = new Paragraph { Margin = new Thickness(0), Foreground = Brushes.Gray, FontStyle = FontStyles.Italic };
      p.Inlines.Add(new Run(line));
      RTB_Log.Document.Blocks.Add(p);

      // start a fresh paragraph for appends
      _LiveParagraph = new Paragraph { Margin = new Thickness(0) };
      RTB_Log.Document.Blocks.Add(_LiveParagraph);
      _LinesInCurrentParagraph = 0;
    }

    /// <summary>
    /// Keeps the invariant that a live paragraph always exists, and resets both the rendered
    /// character and line counters.
    /// </summary>
    private void ClearView() {
      RTB_Log.Document.Blocks.Clear();
      _LiveParagraph = new Paragraph { Margin = new Thickness(0) };
      RTB_Log.Document.Blocks.Add(_LiveParagraph);
      _LinesInCurrentParagraph = 0;
      _RenderedChars = 0;
    }

    /// <summary>
    /// Each entry becomes one coloured Run. Once a paragraph holds 200 runs, a new one is started,
    /// so no paragraph grows without bound.
    /// </summary>
    private void AppendToViewFast(string entry, Brush color) {
      // keep number of inline runs manageable (performance)
      if (_LinesInCurrentParagraph >= LinesPerParagraph) {
        _LiveParagraph = new Paragraph { Margin = new Thickness(0) };
        RTB_Log.Document.Blocks.Add(_LiveParagraph);
        _LinesInCurrentParagraph = 0;
      }

      // _RenderedChars counts the entry strings. The trim step measures whole paragraphs instead,
      // which is why it clamps the count at zero.
      _LiveParagraph.Inlines.Add(new Run(entry) { Foreground = color });
      _RenderedChars += entry.Length;
      _LinesInCurrentParagraph++;
    }

    /// <summary>
    /// Removes whole paragraphs from the top until the rendered count is within the cap, or stops
    /// when the first block is not a Paragraph.
    /// </summary>
    private void TrimRenderedIfNeededFast() {
      while (_RenderedChars > MaxLogChars) {
        var first = RTB_Log.Document.Blocks.FirstBlock as Paragraph;
        if (first == null) {
          break;
        }

        // The removed length is measured from the paragraph's text, which can differ slightly from
        // the sum of its entries.
        int removedChars = new TextRange(first.ContentStart, first.ContentEnd).Text?.Length ?? 0;
        RTB_Log.Document.Blocks.Remove(first);
        if (first == _LiveParagraph) {
          _LiveParagraph = null;
        }

        _RenderedChars -= removedChars;
        if (_RenderedChars < 0) {
          _RenderedChars = 0;
        }
      }
    }

    /// <summary>
    /// Re-renders the master log through the current thread filter, trims it, scrolls if auto
    /// scroll is on and refreshes the character count. It ignores the paused state.
    /// </summary>
    private void RebuildViewFromMaster() {
      ClearView();

      // Local iteration avoids touching shared enumerators elsewhere.
      foreach (var item in _AllLogItems) {
        if (PassesThreadFilter(item.Thread)) {
          AppendToViewFast(item.Text, item.Color);
        }
      }

      TrimRenderedIfNeededFast();

      if (CHECKB_AutoScroll.IsChecked == true) {
        RTB_Log.ScrollToEnd();
      }

      UpdateCharCountUI();
    }

    /// <summary>
    /// Shows the rendered character count, not the master-log count, so it reflects only what is
    /// currently visible.
    /// </summary>
    private void UpdateCharCountUI() {
      TB_CharCount.Text = _RenderedChars.ToString(CultureInfo.InvariantCulture);
    }
  }
}
