/*
 * A WPF terminal that sends each typed line to the connected controller and writes the replies
 * under it, all in one text box whose last line (after the final CRLF) is the editable input line.
 * Return, shortcut commands and the public command methods all pass a line to
 * StartMessageHandling. Some lines are answered locally: '&' lines, EtherCAT SDO(/ESC( requests,
 * math, and MIN/MAX/DEFAULT lookups. The rest become a TerminalMessage whose parts SendNextMessage
 * sends one at a time, each reply in MessageReceivedEvent sending the next. _InProcess is the
 * shared busy flag that gates keys, mouse and new commands until a completion handler or
 * ClearState clears it. _TDH keeps the history text that the box is rebuilt from.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using PCSuiteControls;

namespace TerminalControls
{
    /// <summary>
    /// Interaction logic for terminalcontrol.xaml
    /// </summary>
    public partial class TerminalControl
    {
        /// <summary>
        /// Printed by SetText whenever it is handed SepLineKey: a row of 70 dashes that already
        /// ends with its own CRLF.
        /// </summary>
        internal static readonly string SepLineStr = new string('-', 70) + LineDelim;

        /// <summary>
        /// Starts true, matching the checked "Enable separator line" menu item; SetSeperateLine and
        /// FormatReplyStr read it, but explicit SetText(SepLineKey) calls draw a line regardless.
        /// </summary>
        private bool _DoDrawSeparateLine = true;
        public string  Axis { get; set; }

        /// <summary>
        /// Header built by ContextMenu_ControllerMessageReference and printed later by
        /// ContinueMsgRef once the asynchronous lookup returns.
        /// </summary>
        private string _Src;
        private HelpWnd _HelpWnd;
        private TerminalMessage _TerminalMessage;
        private string _Message;
        private string _ErrMsg;
        private SyvaZoEventArgs _ErrArgs;
        /// <summary>
        /// Set when a request starts and cleared by its completion handler or ClearState. While
        /// set, PreviewKeyDown swallows every key except Escape, mouse-ups are swallowed, and the
        /// public commands show _MsgInProgress instead of sending.
        /// </summary>
        private bool _InProcess;
        /// <summary>
        /// True while a shortcut command holding '%' waits for the user's value; PreviewKeyDown
        /// then hands every key to HandleUserShortcutTextInsert before any busy check.
        /// </summary>
        private bool _IsWaitingForUserInput;
        /// <summary>
        /// Tab-completion state: _TabText is the typed prefix after the axis character,
        /// _TabPosition the index in _MnemonicsAndAliases of the last match (-1 restarts the
        /// search), _TabAxis the uppercased first character.
        /// </summary>
        private string _TabText = "";
        private int _TabPosition = -1;
        private string _TabAxis = "";
        /// <summary>
        /// Completion candidates, rebuilt in Connect from all known mnemonics plus user program
        /// global variable names.
        /// </summary>
        private List<string> _MnemonicsAndAliases= new List<string>();
        /// <summary>
        /// Owns the history text that the box is rebuilt from, plus the command history used by
        /// Up/Down.
        /// </summary>
        private readonly TerminalDataHandler _TDH = new TerminalDataHandler();
        /// <summary>
        /// Replies to messages sent through _SOM arrive in MessageReceivedEvent; _ClearLog's reply
        /// goes to ClearLogOnServiceEndedEvent.
        /// </summary>
        private readonly APISendWrapper _SOM = new APISendWrapper(false);
        private readonly APISendWrapper _ClearLog = new APISendWrapper(false);
        /// <summary>
        /// Three separate lookups, each with its own OnDone continuation, so a result returns to
        /// the flow that asked for it: reference, error hint or MIN/MAX/DEFAULT.
        /// </summary>
        private readonly GetParamAboutData _GetDescForRef = new GetParamAboutData();
        private readonly GetParamAboutData _GetDescForErr = new GetParamAboutData();
        private readonly GetParamAboutData _GetDescForMsg = new GetParamAboutData();
        private readonly EC_CommsWrapper _HandleEC = new EC_CommsWrapper();
        private readonly MnemonicHelper _MH = new MnemonicHelper();
        private readonly PerformAutoPhasing _PerformAutoPhasing = new PerformAutoPhasing();

        /// <summary>
        /// Running user shortcut: commands split on ';' and trimmed of spaces and tabs, with the
        /// index of the current one; a null list means no shortcut is running.
        /// </summary>
        private int _UserShortcutCommandsIndex;
        private List<string> _UserShortcutCommands;
        private readonly char[] _UsSplitter = new char[]{';'};
        private readonly char[] _UsTrimmer = new char[]{' ', '\t'};

        private const string _MsgInProgress = "Message can’t be transmitted.\nPlease wait for previous message response.";
        internal const string SepLineKey = "@#SL";
        internal const string LineDelim = "\r\n";
        internal const string PCStr = "PC Suite: ";
        internal const string ReplyEnd = ">";
        /// <summary>
        /// '%' marks where a shortcut command needs a user value; it is shown in the box as the
        /// placeholder text below.
        /// </summary>
        private const string InsertValKey = "%";
        private const string InsertValStr = "<insert value>";

        /// <summary>
        /// Static, so it holds the name taken from the most recently constructed instance.
        /// </summary>
        public static string TboxName { get; private set; }

        public TerminalControl()
        {
            InitializeComponent();
            TboxName = TBOX_Terminal.Name;
            TBLOCK_BigHistory.Visibility = Visibility.Collapsed;
            // Once loaded, focus moves to the next focusable element.
            Loaded += (sender, e) => MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            // Drag-and-drop copying out of the terminal is cancelled, while Ctrl+C and the Copy
            // menu item still copy.
            DataObject.AddCopyingHandler(TBOX_Terminal, (sender, e) =>
            {
                if (e.IsDragDrop)
                {
                    e.CancelCommand();
                }
            });

            _SOM.ServiceEndedEvent += MessageReceivedEvent;
            _ClearLog.ServiceEndedEvent += ClearLogOnServiceEndedEvent;
            // Auto-phasing completion clears the input line through the dispatcher, then prints
            // whether it started or aborted.
            _PerformAutoPhasing.OnDone += isStarted =>
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(ClearLastText));
                SetText(GeneralComms.PerformAutoPhasing.AutoPhasing + " " + (isStarted ? "started" : "aborted"), false, false);
                SetSeperateLine();
            };
            _GetDescForRef.OnDone += ContinueMsgRef;
            _GetDescForErr.OnDone += ContinueMsgErr;
            _GetDescForMsg.OnDone += ContinueMsgMsg;
            _HandleEC.OnDoneRead += DoneEC_Read;
            _HandleEC.OnDoneWrite += DoneEC_Write;
            _HandleEC.OnError += DoneEC_Error;

            CreateContextMenu();
        }

        #region Context Menues

        /// <summary>
        /// Builds the text box menu; the Ctrl shortcuts shown in the headers are handled separately
        /// in HandleContextMenuKey.
        /// </summary>
        private void CreateContextMenu()
        {
            TBOX_Terminal.ContextMenu = new ContextMenu();

            var cm = new MenuItem { Header = "Copy", Command = ApplicationCommands.Copy};
            TBOX_Terminal.ContextMenu.Items.Add(cm);

            cm = new MenuItem { Header = "Paste" };
            // Pasting moves the caret to the input line first, so pasted text never lands in the
            // history above it.
            cm.Click += (sender, args) =>
            {
                SetCaretToEndIfNotAtLastLine();
                TBOX_Terminal.Paste();
            };
            TBOX_Terminal.ContextMenu.Items.Add(cm);

            cm = new MenuItem { Header = "Clear Terminal (Ctrl+E)" };
            cm.Click += ContextMenu_Clear;
            TBOX_Terminal.ContextMenu.Items.Add(cm);

            TBOX_Terminal.ContextMenu.Items.Add(new Separator());

            cm = new MenuItem { Header = "Show Controller Error Log (Ctrl+L)" };
            cm.Click += ContextMenu_ErrorLog;
            TBOX_Terminal.ContextMenu.Items.Add(cm);

            cm = new MenuItem() { Header = "Clear Controller Error Log" };
            cm.Click += ContextMenu_ClearError;
            TBOX_Terminal.ContextMenu.Items.Add(cm);

            TBOX_Terminal.ContextMenu.Items.Add(new Separator());

            cm = new MenuItem { Header = "Controller Message Reference (Ctrl+?)" };
            cm.Click += ContextMenu_ControllerMessageReference;
            TBOX_Terminal.ContextMenu.Items.Add(cm);

            TBOX_Terminal.ContextMenu.Items.Add(new Separator());

            cm = new MenuItem { Header = "Enable separator line", IsChecked = true};
            cm.Click += ContextMenu_ToggelSeparateLine;
            TBOX_Terminal.ContextMenu.Items.Add(cm);

            TBOX_Terminal.ContextMenu.Items.Add(new Separator());

            cm = new MenuItem { Header = "Show available user shortcuts (Ctrl+S)" };
            cm.Click += ContextMenu_ShowUserShortCuts;
            TBOX_Terminal.ContextMenu.Items.Add(cm);

            cm = new MenuItem { Header = "Show available Axes Groups" };
            cm.Click += ContextMenu_ShowAxesGroups;
            TBOX_Terminal.ContextMenu.Items.Add(cm);

            cm = new MenuItem { Header = "Show Terminal Help (tips and quick actions)" };
            cm.Click += ContextMenu_ShowHelp;
            TBOX_Terminal.ContextMenu.Items.Add(cm);

            TBOX_Terminal.ContextMenu.Items.Add(new Separator());

            cm = new MenuItem { Header = "Increase Font Size (Ctrl +)" };
            cm.Click += ContextMenu_IncreaseFontSize;
            TBOX_Terminal.ContextMenu.Items.Add(cm);

            cm = new MenuItem { Header = "Decrease Font Size (Ctrl -)" };
            cm.Click += ContextMenu_DecreaseFontSize;
            TBOX_Terminal.ContextMenu.Items.Add(cm);

            TBOX_Terminal.ContextMenu.Items.Add(new Separator());

            cm = new MenuItem { Header = "Save To Flash" };
            cm.Click += ContextMenu_SaveToFlash;
            TBOX_Terminal.ContextMenu.Items.Add(cm);

            cm = new MenuItem { Header = "Load From Flash" };
            cm.Click += ContextMenu_LoadFromFlash;
            TBOX_Terminal.ContextMenu.Items.Add(cm);

            TBOX_Terminal.ContextMenu.Items.Add(new Separator());

            cm = new MenuItem { Header = "Save As" };
            cm.Click += ContextMenu_SaveAs;
            TBOX_Terminal.ContextMenu.Items.Add(cm);
        }

        /// <summary>
        /// Empties both the box and _TDH before printing the notice, so the notice is the only
        /// history left.
        /// </summary>
        private void ContextMenu_Clear(object sender, RoutedEventArgs e)
        {
            TBOX_Terminal.Text = "";
            _TDH.Clear();
            SetTextAndSeparateLine("Content cleared");
        }

        /// <summary>
        /// Marks the terminal busy until the reader raises either its ready or its error event. The
        /// busy check happens in ReadErrorLog and in PreviewKeyDown before Ctrl+L gets here.
        /// </summary>
        private void ContextMenu_ErrorLog(object sender, RoutedEventArgs e)
        {
            var reader = new ErrorLogReader(LineDelim);
            reader.ErrorLogReadyEvent += ErrorLogReady;
            reader.ErrorEvent += ErrorLogErrorEvent;
            _InProcess = true;
            reader.Start();
        }

        private void ErrorLogReady(object sender, SimpleEvent_EventArgs e)
        {
            _InProcess = false;
            // An empty log prints " is empty" on the header line; otherwise a blank line separates
            // header and log.
            var contentStr = string.IsNullOrEmpty(e.Message) ? " is empty" : LineDelim + LineDelim + e.Message;
            SetTextAndSeparateLine(LineDelim + PCStr + "Controller Error Log" + contentStr);
        }

        private void ErrorLogErrorEvent(object sender, SimpleEvent_EventArgs e)
        {
            _InProcess = false;
            SetTextAndSeparateLine(LineDelim + PCStr + "Controller Error Log failed: " + e.Message);
        }

        /// <summary>
        /// Looks up the current input line. A user program global variable name is first replaced
        /// by its value. The first character is then used as the axis and _MH extracts the
        /// mnemonic.
        /// </summary>
        private void ContextMenu_ControllerMessageReference(object sender, RoutedEventArgs e)
        {
            if (_InProcess)
            {
                return;
            }
            var refMsg = GetLastText().TrimEnd();
            if (string.IsNullOrEmpty(refMsg))
            {
                return;
            }
            _Src = PCStr + "Message Reference";
            if (CommAPIWrapper.Instance.UserProgAdapter.GlobalVars.ContainsKey(refMsg))
            {
                refMsg = CommAPIWrapper.Instance.UserProgAdapter.GlobalVars[refMsg];
                _Src += LineDelim + "User Program Global Variable alias: " + refMsg;
            }

            _InProcess = true;
            _GetDescForRef.Get(refMsg[0].ToString(), _MH.GetMnemonic(refMsg));
        }

        /// <summary>
        /// Completion of the reference lookup, marshalled to the dispatcher. " ?" is appended to
        /// the input line that is still open, so the typed text reads as a question, followed by
        /// source header, brief description and full description, each block set off by a separator
        /// line.
        /// </summary>
        private void ContinueMsgRef(List<ParamAboutData> pad)
        {
            _InProcess = false;
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (pad[0].MsgData == null)
                {
                    SetText($"{LineDelim}Unresolved mnemonic");
                    SetText(SepLineKey);
                }
                else
                {
                    SetText(" ?");
                    SetText(SepLineKey);
                    SetText(_Src);
                    SetText(SepLineKey);
                    SetText(BriefDescriptionHandler.Instance.GetDescription(pad[0].MsgData.Mnemonic));
                    SetText(pad[0].GetDescription());
                    SetText(SepLineKey);
                }
                TBOX_Terminal.CaretIndex = LastTextIndex;
            }));
        }

        /// <summary>
        /// Sends ClearErr on axis A; the reply is reported by ClearLogOnServiceEndedEvent.
        /// </summary>
        private void ContextMenu_ClearError(object sender, RoutedEventArgs e)
        {
            _InProcess = true;
            _ClearLog.SendMessage("A", "ClearErr");
        }

        private void ClearLogOnServiceEndedEvent(object sender, SyvaZoEventArgs args)
        {
            _InProcess = false;
            var resul = args.IsError ? "Failed clearing error history: " + args.MsgReceived : "Cleared error history";
            SetTextAndSeparateLine(LineDelim + PCStr + resul);
        }

        /// <summary>
        /// The menu item is not auto-checking, so both its check mark and the flag are flipped here
        /// and stay in step.
        /// </summary>
        private void ContextMenu_ToggelSeparateLine(object sender, RoutedEventArgs e)
        {
            ((MenuItem) sender).IsChecked = !((MenuItem) sender).IsChecked;
            _DoDrawSeparateLine = !_DoDrawSeparateLine;
        }

        /// <summary>
        /// Prints the shortcut table into the terminal; these table lines are always followed by a
        /// separator, even when separators are disabled.
        /// </summary>
        private void ContextMenu_ShowUserShortCuts(object sender, RoutedEventArgs e)
        {
            var headStr = LineDelim + PCStr + "Terminal Shortcuts Table";
            if (ShortcutsListHandler.Instance.ShortcutItems.Count == 0)
            {
                SetText(headStr + " is empty");
            }
            else
            {
                SetText(headStr ?? "");
                SetText("Name          \t\tShortcut");
                SetText(SepLineKey);
                foreach (var shortcut in ShortcutsListHandler.Instance.ShortcutItems)
                {
                    SetText(shortcut.Name + "\t\t\tCtrl + " + shortcut.Key);
                }
            }
            SetText(SepLineKey);
            TBOX_Terminal.CaretIndex = LastTextIndex;
        }

        private void ContextMenu_ShowAxesGroups(object sender, RoutedEventArgs e)
        {
            var headStr = LineDelim + PCStr + "Terminal Axes Groups Table";
            if (ShortcutsListHandler.Instance.AxesGroups.Count == 0)
            {
                SetText(headStr + " is empty");
            }
            else
            {
                SetText(headStr ?? "");
                SetText("Axis          \t\tGroup");
                SetText(SepLineKey);
                foreach (var axisGroup in ShortcutsListHandler.Instance.AxesGroups)
                {
                    SetText($"{axisGroup.CustomAxis}\t\t\t{axisGroup.AxesGroup}");
                }
            }
            SetText(SepLineKey);
            TBOX_Terminal.CaretIndex = LastTextIndex;
        }

        /// <summary>
        /// Only one help window at a time: a second request focuses it, and Closing saves its
        /// position and nulls the field so the next request creates a new one.
        /// </summary>
        private void ContextMenu_ShowHelp(object sender, RoutedEventArgs e)
        {
            if (_HelpWnd != null)
            {
                _HelpWnd.Focus();
                return;
            }

            _HelpWnd = new HelpWnd();
            _HelpWnd.Loaded += (s, ee) => WindowPositionHelper.RestoreWindowPosition(_HelpWnd, "TerminalHelpWindowPosition");
            _HelpWnd.Closing += (s, ee) =>
            {
                WindowPositionHelper.SaveWindowPosition(_HelpWnd, "TerminalHelpWindowPosition");
                _HelpWnd = null;
            };
            _HelpWnd.Show();
        }

        private void ContextMenu_IncreaseFontSize(object sender, RoutedEventArgs e)
        {
            TBOX_Terminal.FontSize = TBOX_Terminal.FontSize + 2;
        }

        /// <summary>
        /// Steps of 2 only while the size is above 2, so for example 4 goes to 2 and then stays
        /// there.
        /// </summary>
        private void ContextMenu_DecreaseFontSize(object sender, RoutedEventArgs e)
        {
            if (TBOX_Terminal.FontSize > 2)
            {
                TBOX_Terminal.FontSize = TBOX_Terminal.FontSize - 2;
            }
        }

        private void ContextMenu_SaveToFlash(object sender, RoutedEventArgs e)
        {
            SaveToFlashPressedEvent();
        }

        private void ContextMenu_LoadFromFlash(object sender, RoutedEventArgs e)
        {
            LoadFromFlashPressedEvent();
        }

        private void ContextMenu_SaveAs(object sender, RoutedEventArgs e)
        {
            // Nothing is written when the dialog returns no path.
            var filePath = BrowseDlgHelper.GetFileSave("Text file|*.txt", "TerminalControl_SaveAs_StartDirectory");
            if (!string.IsNullOrEmpty(filePath))
            {
                SaveToFile(filePath);
            }
        }

        #endregion
        #region Message handling

        /// <summary>
        /// Entry point for every command line, typed or generated. Nothing is done while
        /// disconnected.
        /// </summary>
        private void StartMessageHandling(string message)
        {
            TBLOCK_Format.Text = "";
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                return;
            }
            // '&' lines are decoded locally through GetCanDescriptionFromParameter and never sent
            // or added to command history; a decoding exception is printed instead of raised.
            if (message.StartsWith("&"))
            {
                string garbageMsg = message.Substring(1);
                try
                {
                    SetText(string.Format(" CCC = {0}", CommAPIWrapper.GetCanDescriptionFromParameter(garbageMsg)));
                }
                catch (Exception ex)
                {
                    SetText(" Error: " + ex.Message);
                }
                SetText(SepLineKey);
                // A shortcut goes on with its next command, as after a reply.
                if (_UserShortcutCommands != null)
                {
                    SendNexUserShortcutCmd();
                }
                return;
            }

            // The typed line is only in the box, so a CRLF closes it there without touching
            // history, and history gets the line itself. An empty line skips this and still
            // reaches ContinueHandling.
            if (message.Length > 0)
            {
                SetText(LineDelim, true, false);
                _TDH.AddTerminalText(message + LineDelim);
                _TDH.AddToLast100Commands(message);
            }

            // All spaces are removed before any parsing, so "A MotorOn = 1" becomes "AMotorOn=1".
            _Message = message.Replace(" ", "");
            if (HandleEC())
            {
                return;
            }
            // MIN, MAX and DEFAULT need the parameter's ParamAbout data first. The lookup runs
            // asynchronously and resumes in ContinueMsgMsg; a '*' axis is looked up on A.
            if (_Message.EndsWith("=MIN", StringComparison.InvariantCultureIgnoreCase) ||
                _Message.EndsWith("=MAX", StringComparison.InvariantCultureIgnoreCase) ||
                _Message.EndsWith("=DEFAULT", StringComparison.InvariantCultureIgnoreCase))
            {
                var mnemonic = _MH.GetMnemonic(_Message);
                var data = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(mnemonic);
                if (data == null)
                {
                    SetTextAndSeparateLine(PCStr + ": Unresolved mnemonic: " + mnemonic);
                    return;
                }
                var axis = _Message[0];
                if (axis == '*' && CommAPIWrapper.IdentityContainer.IsCiMaster && data.IsDynamicPtr)
                {
                    SetTextAndSeparateLine(PCStr + ": Can't assign multi-axes 'default' value to a 'dynamic' parameter");
                    return;
                }
                _InProcess = true;
                _GetDescForMsg.Get(axis == '*' ? "A" : axis.ToString(), mnemonic);
                return;
            }

            // Every other line goes straight on with no ParamAbout data.
            _InProcess = true;
            ContinueHandling(null);
        }

        /// <summary>
        /// Returns true when the line was an SDO( or ESC( request, whether it was sent, refused or
        /// rejected as bad syntax. Returns false so the caller keeps going with any other line.
        /// </summary>
        private bool HandleEC()
        {
            if (!_Message.ToUpper().StartsWith("SDO(") && !_Message.ToUpper().StartsWith("ESC("))
            {
                return false;
            }
            // Refused without setting _InProcess, so the terminal stays free.
            if (!CommAPIWrapper.IdentityContainer.IsEtherCAT)
            {
                SetTextAndSeparateLine(PCStr + ": Connected controller is not EtherCAT!");
                return true;
            }
            var doESC = _Message.ToUpper().StartsWith("ESC(");
            _InProcess = true;
            try
            {
                // Both prefixes are four characters long, so "SDO(".Length serves ESC( too.
                // "SDO(0x6041,0x0)" yields "0x6041" and "0x0"; Substring(2) drops the first two
                // characters without checking them, giving object 0x6041 and subindex 0.
                var brackIndex = _Message.IndexOf(')');
                var split = _Message.Substring("SDO(".Length, brackIndex - "SDO(".Length).Split(',');
                var objAdd = uint.Parse((split[0]).Substring(2), NumberStyles.AllowHexSpecifier);
                var subIdx = byte.Parse((split[1]).Substring(2), NumberStyles.AllowHexSpecifier);
                // No '=' means a read, with a value of 0 passed to ReadObject.
                var eqInd = _Message.IndexOf('=');
                if (eqInd < 0)
                {
                    _HandleEC.ReadObject(new EC_ObjectDef(objAdd, subIdx, 0, doESC));
                    return true;
                }
                // The value after '=' may be hex, binary or decimal: "0x1F" gives 31, "0b101"
                // gives 5, "12" gives 12.
                var data = _Message.Remove(0, eqInd + 1);
                int iData;
                if (data.StartsWith("0x"))
                {
                    iData = int.Parse(data.Substring(2), NumberStyles.AllowHexSpecifier);
                }
                else if (data.StartsWith("0b"))
                {
                    iData = Convert.ToInt32(data.Substring(2), 2);
                }
                else
                {
                    iData = int.Parse(data);
                }
                _HandleEC.WriteObject(new EC_ObjectDef(objAdd, subIdx, iData, doESC));
            }
            catch
            {
                // Any parse or index failure lands here, frees the terminal and prints the
                // expected syntax for the prefix used.
                _InProcess = false;
                if (doESC)
                {
                    SetTextAndSeparateLine(PCStr + ": Invalid ESC( syntax; Expecting: 'ESC((0xObjAddress, 0x1/2/4) (=value)'");
                }
                else
                {
                    SetTextAndSeparateLine(PCStr + ": Invalid SDO( syntax; Expecting: 'SDO((0xObjAddress, 0xSubIndex) (=value)'");
                }
            }
            return true;
        }

        /// <summary>
        /// EtherCAT completion handlers each free the terminal and print the outcome followed by a
        /// separator.
        /// </summary>
        private void DoneEC_Read (int val)
        {
            _InProcess = false;
            SetTextAndSeparateLine(string.Format("{0}{1}", PCStr, val));
        }

        private void DoneEC_Write()
        {
            _InProcess = false;
            SetTextAndSeparateLine(PCStr + "OK");
        }

        private void DoneEC_Error(string error)
        {
            _InProcess = false;
            SetTextAndSeparateLine("Failed EtherCAT object operation: " + error);
        }

        /// <summary>
        /// Completion of the MIN/MAX/DEFAULT lookup. Missing data or an unknown dynamic pointer
        /// stops the line with a message; otherwise the data goes to ContinueHandling for
        /// TerminalMessage to use.
        /// </summary>
        private void ContinueMsgMsg(List<ParamAboutData> pad)
        {
            if (pad[0] == null)
            {
                _InProcess = false;
                SetTextAndSeparateLine(PCStr + ": Failed reading 'ParamAbout' data: Defaults are unresolved");
                return;
            }
            if (pad[0].UnknownDynPtr)
            {
                _InProcess = false;
                SetTextAndSeparateLine(PCStr + ": Remote unit disconnected: Defaults are unresolved");
                return;
            }
            ContinueHandling(pad[0]);
        }

        private void ContinueHandling(ParamAboutData pad)
        {
            // Math help, and a line of math alone, are answered here with nothing sent.
            if (_Message.Equals("MATH", StringComparison.InvariantCultureIgnoreCase) ||
                _Message.Equals("MATH?", StringComparison.InvariantCultureIgnoreCase) ||
                _Message.Equals("HELPMATH", StringComparison.InvariantCultureIgnoreCase))
            {
                _InProcess = false;
                SetTextAndSeparateLine(MathExpressionEvaluator.GetMathHelpText());
                return;
            }
            if (TerminalMessage.TryEvaluatePureMath(_Message, out _, out string mathResult))
            {
                _InProcess = false;
                SetTextAndSeparateLine(mathResult);
                return;
            }
            // Any exception while building the TerminalMessage ends the sequence through
            // BreakSequenceHandling, which prints its message.
            try
            {
                _TerminalMessage = new TerminalMessage(_Message, pad);
                if (_TerminalMessage.ReplacedValue != null)
                {
                    // A replaced value is written in parentheses on the echoed line, kept out of
                    // history.
                    SetText(string.Format("({0}){1}", _TerminalMessage.ReplacedValue, LineDelim), true, false);
                }
                if (_TerminalMessage.ForceOnlyA)
                {
                    SetText("(non-axis-related keyword, sending only to A axis)", false, false);
                }
                SendNextMessage();
            }
            catch (Exception ex)
            {
                _InProcess = false;
                BreakSequenceHandling(ex.Message);
            }
        }

        /// <summary>
        /// Sends one part of the current TerminalMessage. A null result, or no TerminalMessage,
        /// means the line is done. A running shortcut then moves to its next command; otherwise the
        /// terminal is freed. Tab state is reset, since the input line is about to change.
        /// </summary>
        private void SendNextMessage()
        {
            _TabText = "";
            _TabPosition = -1;
            string activeGroupTxt = "";
            var msg = _TerminalMessage?.GetNextMessage(out activeGroupTxt);
            if (msg != null)
            {
                if (!string.IsNullOrEmpty(activeGroupTxt))
                {
                    SetText(activeGroupTxt, true);
                }
                // The control's Axis is applied to the message before it goes out; the reply
                // returns through MessageReceivedEvent.
                msg = TerminalHelperMethods.ReplaceActiveAxis(msg, Axis);
                _SOM.SendUserProgAdaptedMessage(msg);
            }
            else if (_UserShortcutCommands != null)
            {
                SendNexUserShortcutCmd();
            }
            else
            {
                _InProcess = false;
            }
        }

        #endregion
        #region Message handling events

        /// <summary>
        /// A reply is used only while a sequence is running. ClearState nulls _TerminalMessage, so
        /// replies arriving after Escape or a disconnect are dropped.
        /// </summary>
        private bool CanContinue
        {
            get { return _InProcess && _TerminalMessage != null &&  CommAPIWrapper.Instance.IsConnected; }
        }

        private void MessageReceivedEvent(object sender, SyvaZoEventArgs e)
        {
            if (!CanContinue)
            {
                return;
            }
            // Error replies are routed to HandleError only when the sent text holds no ';'; other
            // errors are formatted like normal replies.
            if (e.IsError && !e.MsgSent.Contains(";"))
            {
                _InProcess = false;
                HandleError(e);
                return;
            }
            var isTrim = false;
            // The checkbox is read through a synchronous Dispatcher.Invoke, so isTrim is set
            // before the next line uses it.
            Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() => { isTrim = CHECKB_TrimLongMsg.IsChecked == true; }));
            const int max = 10000;
            // With trimming on, a 12,500-character reply keeps its first 10,000 characters and
            // then "...TRIMMED 2500 characters...".
            var msgReceived = isTrim && e.MsgReceived.Length >= max ? $"{e.MsgReceived.Substring(0, max)}{LineDelim}...TRIMMED {e.MsgReceived.Length - max} characters..." : e.MsgReceived;
            var displayStr = _TerminalMessage.FormatReplyStr(msgReceived, _DoDrawSeparateLine);
            SetText(displayStr, true);
            // Checked again before sending, so a sequence cleared in the meantime sends nothing
            // more.
            if (CanContinue)
            {
                if (!_TerminalMessage.IsMultiAny)
                {
                    SetNumFormatsText(e);
                }
                SendNextMessage();
            }
        }

        /// <summary>
        /// Shows an integer reply in decimal, hex and 4-bit grouped binary; non-integer replies
        /// clear the line. For 37, "100101" has length 6 and is padded to "00100101", giving
        /// "0b0010 0101" and "0x25".
        /// </summary>
        private void SetNumFormatsText(SyvaZoEventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                int iNum;
                if (!int.TryParse(e.MsgReceived, out iNum))
                {
                    TBLOCK_Format.Text = "";
                    return;
                }
                var binStr = Convert.ToString(iNum, 2);
                int lengthModFour = binStr.Length % 4;
                if (lengthModFour != 0)
                {
                    binStr = binStr.PadLeft(binStr.Length + 4 - lengthModFour, '0');
                }
                var sb = new StringBuilder();
                for (var i = 0; i < binStr.Length; i++)
                {
                    if (i != 0 && (i % 4 == 0))
                    {
                        sb.Append(" ");
                    }
                    sb.Append(binStr[i]);
                }
                TBLOCK_Format.Text = $"{e.MsgSent}: {iNum} ; 0x{iNum:X} ; 0b{sb}";
            }));
        }

        /// <summary>
        /// _ErrArgs is kept for ContinueMsgErr. The '&gt;' reply marker is added unless the text
        /// starts with PCStr. An empty sent text, a multi-array message or a running shortcut ends
        /// the sequence at once; otherwise a ParamAbout lookup for the failed mnemonic adds a hint.
        /// </summary>
        private void HandleError(SyvaZoEventArgs e)
        {
            _ErrArgs = e;
            var errCode = ControllerErrorInterpreter.Instance.GetErrorCodeFromErrorString(e.MsgReceived);
            var descr = LineDelim + PCStr + ControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(errCode);
            var r = e.MsgReceived.StartsWith(PCStr) ? "" : ReplyEnd;
            _ErrMsg = e.MsgReceived + r + descr;
            if (e.MsgSent.Length == 0 || _TerminalMessage.IsMultiArray || _UserShortcutCommands != null)
            {
                BreakSequenceHandling(_ErrMsg);
            }
            else
            {
                _GetDescForErr.Get(e.MsgSent[0].ToString(), _MH.GetMnemonic(e.MsgSent));
            }
        }

        /// <summary>
        /// Completion of the error-hint lookup; _InProcess was already cleared in
        /// MessageReceivedEvent.
        /// </summary>
        private void ContinueMsgErr(List<ParamAboutData> pad)
        {
            string instruction;
            var errCode = ControllerErrorInterpreter.Instance.GetErrorCodeFromErrorString(_ErrArgs.MsgReceived);
            // Code 7 is reported as code 25 when the parameter is known and not an array; missing
            // MsgData leaves it at 7.
            if (errCode == 7)
            {
                var isArray = pad[0].MsgData?.IsArray;
                if (isArray == false)
                {
                    errCode = 25;
                }
            }
            _ErrMsg += TerminalHelperMethods.HandleErrorHint(_ErrArgs.MsgSent, pad[0], errCode, _TerminalMessage.IsMultiAxes, out instruction);
            SetText(_ErrMsg);
            if (string.IsNullOrEmpty(instruction))
            {
                SetSeperateLine();
                return;
            }
            // A suggested instruction is placed on the open input line, without newline or
            // history, for the user to edit.
            SetText(instruction, true, false);
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // The caret lands right after the last '[' when that is not the first character.
                // For an instruction "AP[3]", si is 2, so the caret moves back 2 and sits before
                // "3]".
                var lt = LastTextIndex;
                var si = instruction.LastIndexOf('[');
                if (si > 0)
                {
                    lt -= (instruction.Length - si - 1);
                }
                TBOX_Terminal.CaretIndex = lt;
            }));
        }
        #endregion
        #region Public methods and properties

        /// <summary>
        /// Write-only: true also checks CHECKB_ShowReps and hides DP_Stuff.
        /// </summary>
        public bool HideStuff
        {
            set
            {
                CHECKB_ShowReps.IsChecked = value;
                DP_Stuff.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Order matters here. State is cleared before the connect lines are added to history, and
        /// RefreshAtConnectDisconnect then rebuilds and enables the box. Completion candidates are
        /// all mnemonics plus global variable names not already listed.
        /// </summary>
        public void Connect(string axis)
        {
            Axis = axis;
            TerminalSuggestionsHandler.Instance.InitDictionary();
            ClearState();
            var productsStr = ProductsContainer.Instance.ConnectionDataToListString(CommAPIWrapper.Instance.CurrentConnectionData);
            _TDH.AddTerminalText(PCStr + " Connected to: " + productsStr + LineDelim);
            _TDH.AddTerminalText(SepLineStr);
            RefreshAtConnectDisconnect(true);
            _MnemonicsAndAliases = new List<string>(CommAPIWrapper.MessagesContainer.AllMnemonics);
            foreach (var alias in CommAPIWrapper.Instance.UserProgAdapter.GlobalVars)
            {
                if (!_MnemonicsAndAliases.Contains(alias.Key))
                {
                    _MnemonicsAndAliases.Add(alias.Key);
                }
            }
        }

        /// <summary>
        /// The box is rebuilt and disabled, so typing stops until the next Connect.
        /// </summary>
        public void Disconnect()
        {
            _TDH.AddTerminalText(PCStr + " Communication disconnected\r\n");
            _TDH.AddTerminalText(SepLineStr);
            RefreshAtConnectDisconnect(false);
            TerminalSuggestionsHandler.Instance.Dispose();
        }

        public void FocusTerminal()
        {
            TBOX_Terminal.Focus();
        }

        public void CloseHelpWnd()
        {
            _HelpWnd?.Close();
        }

        public void ReadErrorLog()
        {
            if (_InProcess)
            {
                ModalDialogHandler.Instance.Show("Terminal", _MsgInProgress, EDialogTheme.Gray);
                return;
            }
            ContextMenu_ErrorLog(this, new RoutedEventArgs());
        }

        /// <summary>
        /// The public commands below build fixed command texts, prefixed by axis A or by the
        /// caller's axis, and send them only when the terminal is idle.
        /// </summary>
        public void SaveToFlashPressedEvent()
        {
            SendExtMsgIfNotInProcess("ASave");
        }

        public void LoadFromFlashPressedEvent()
        {
            SendExtMsgIfNotInProcess("ALoad");
        }

        public void ResetPressedEvent()
        {
            SendExtMsgIfNotInProcess("AReset");
        }

        public void BeginMotionEvent(string axis)
        {
            SendExtMsgIfNotInProcess(axis + "Begin");
        }

        public void StopMotionEvent(string axis)
        {
            SendExtMsgIfNotInProcess(axis + "Stop");
        }

        public void StopRepetitiveEvent(string axis)
        {
            SendExtMsgIfNotInProcess(axis + "StopRep");
        }

        public void DisableDriveEvent(string axis)
        {
            SendExtMsgIfNotInProcess(axis + "MotorOn=0");
        }

        public void EnableDriveEvent(string axis)
        {
            SendExtMsgIfNotInProcess(axis + "MotorOn=1");
        }

        /// <summary>
        /// Auto-phasing uses its own requester rather than the terminal's message flow; its result
        /// is printed by the OnDone handler set in the constructor.
        /// </summary>
        public void PerformAutoPhasing(string axis)
        {
            if (_InProcess)
            {
                ModalDialogHandler.Instance.Show("Terminal", _MsgInProgress, EDialogTheme.Gray);
                return;
            }
            _PerformAutoPhasing.SendAutoPhasingRequest(axis);
        }

        /// <summary>
        /// Focus returns to the terminal whether or not the command was sent.
        /// </summary>
        private void SendExtMsgIfNotInProcess( string message )
        {
            if (_InProcess)
            {
                ModalDialogHandler.Instance.Show("Terminal", _MsgInProgress, EDialogTheme.Gray);
            }
            else
            {
                SendExternalMessage(message);
            }
            FocusTerminal();
        }
        #endregion
        #region Misk methods and events

        /// <summary>
        /// Rebuilding the box from history drops any partly typed input line.
        /// </summary>
        private void RefreshAtConnectDisconnect(bool isConnect)
        {
            TBOX_Terminal.Text = _TDH.GetTerminalText();
            ScrollToEnd();
            TBOX_Terminal.IsEnabled = isConnect;
        }

        /// <summary>
        /// Replaces the input line with the command and echoes it without newline or history,
        /// exactly as if typed, before StartMessageHandling closes the line and records it.
        /// </summary>
        private void SendExternalMessage(string message)
        {
            ClearLastText();
            SetText(message, true, false);
            StartMessageHandling(message);
        }

        /// <summary>
        /// Key routing in priority order: shortcut value input, then busy (only Escape acts, by
        /// cancelling), then an active selection, then normal editing on the input line.
        /// </summary>
        private void TBOX_Terminal_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (_UserShortcutCommands != null && _IsWaitingForUserInput)
            {
                HandleUserShortcutTextInsert(e);
                return;
            }
            if (_InProcess)
            {
                e.Handled = true;
                if (e.Key == Key.Escape)
                {
                    BreakSequenceHandling(LineDelim + SepLineStr + "Messages sequence handling canceled");
                }
                return;
            }
            if (!string.IsNullOrEmpty(TBOX_Terminal.SelectedText))
            {
                // With text selected, any key not held with Ctrl alone is swallowed and the view
                // jumps to the end, so typing cannot overwrite the history. Ctrl keys other than C
                // are swallowed too.
                if (e.KeyboardDevice.Modifiers != ModifierKeys.Control)
                {
                    e.Handled = true;
                    ScrollToEnd();
                }
                else if (e.Key != Key.C)
                {
                    e.Handled = true;
                }
                return;
            }
            // Any key other than Tab, Up or Down ends the current tab-completion cycle.
            SetCaretToEndIfNotAtLastLine();
            if (e.Key != Key.Tab && e.Key != Key.Up && e.Key != Key.Down)
            {
                _TabText = "";
                _TabPosition = -1;
            }
            if (e.Key == Key.Return)
            {
                var lastText = GetLastText();
                StartMessageHandling(lastText);
                e.Handled = true;
                return;
            }
            HandleKeyDown(e);
        }

        /// <summary>
        /// Handles editing keys on the input line. Every key except Up and Down finally calls
        /// ClearPartText on _TDH.
        /// </summary>
        private void HandleKeyDown(KeyEventArgs e)
        {
            var doClear = true;
            if (e.Key == Key.Tab)
            {
                TabHandleEventHandler();
                e.Handled = true;
            }
            else if (e.Key == Key.Back || e.Key == Key.Left)
            {
                // Blocks Back and Left when the two characters before the caret are the CRLF,
                // which keeps the caret from leaving the input line.
                if (TBOX_Terminal.Text.Substring(TBOX_Terminal.CaretIndex - LineDelim.Length, LineDelim.Length) == LineDelim)
                {
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Escape)
            {
                ClearLastText();
                e.Handled = true;
            }
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                // With Ctrl held, the current input line is passed to the history lookup; without
                // it an empty string is passed. A null result leaves the line unchanged.
                var str = e.KeyboardDevice.Modifiers == ModifierKeys.Control ? GetLastText() : "";
                var retStr = e.Key == Key.Up ? _TDH.GetPrevCommand(str) : _TDH.GetNextCommand(str);
                if (retStr != null)
                {
                    ClearLastText();
                    TBOX_Terminal.AppendText(retStr);
                    TBOX_Terminal.CaretIndex = LastTextIndex;
                }
                doClear = false;
                e.Handled = true;
            }
            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && 
                     e.Key != Key.C && e.Key != Key.V)
            {
                HandleContextMenuKey(e);
                e.Handled = true;
            }

            if (doClear)
            {
                _TDH.ClearPartText();
            }
        }

        /// <summary>
        /// Ctrl shortcuts mirroring the context menu; Oem2 is the key labelled "Ctrl+?" in the
        /// menu.
        /// </summary>
        private void HandleContextMenuKey(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.OemPlus:
                {
                    ContextMenu_IncreaseFontSize(this, e);
                    break;
                }
                case Key.OemMinus:
                {
                    ContextMenu_DecreaseFontSize(this, e);
                    break;
                }
                case Key.E:
                {
                    ContextMenu_Clear(this, e);
                    break;
                }
                case Key.L:
                {
                    ClearLastText();
                    ContextMenu_ErrorLog(this, e);
                    break;
                }
                case Key.S:
                {
                    ClearLastText();
                    ContextMenu_ShowUserShortCuts(this, e);
                    break;
                }
                case Key.Oem2:
                {
                    ContextMenu_ControllerMessageReference(this, e);
                    break;
                }
                default:
                {
                    // Any other Ctrl key runs the first user shortcut whose Key text equals the
                    // key's enum name.
                    var shortcut = ShortcutsListHandler.Instance.ShortcutItems.FirstOrDefault
                        (item => item.Key == e.Key.ToString());
                    if (shortcut != null)
                    {
                        e.Handled = true;
                        ClearLastText();
                        UserShortcutHandler(shortcut);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// The first Tab takes the input text up to the caret, needing at least two characters: the
        /// first is the axis, the rest the prefix. Each later Tab resumes after the previous match.
        /// After the last candidate, the typed text is restored and the position resets to -1, so
        /// the cycle starts over.
        /// </summary>
        private void TabHandleEventHandler()
        {
            if (string.IsNullOrEmpty(_TabText))
            {
                var diff = TBOX_Terminal.Text.Length - TBOX_Terminal.CaretIndex;
                var s = GetLastText();
                s = s.Substring(0, s.Length - diff);
                if (s.Length < 2)
                {
                    return;
                }
                _TabAxis = s.Substring(0, 1).ToUpper();
                _TabText = s.Substring(1);
            }
            _TabPosition++;
            while (_TabPosition < _MnemonicsAndAliases.Count)
            {
                var at = _MnemonicsAndAliases[_TabPosition];
                // A candidate starting with the prefix is inserted after the axis. For typed
                // "APX", candidate "PXA" gives "APXA".
                if (at.Length >= _TabText.Length)
                {
                    var str = at.Substring(0, _TabText.Length);
                    if (string.Equals(str, _TabText, StringComparison.InvariantCultureIgnoreCase))
                    {
                        AddAutoComplete(_TabAxis, at);
                        break;
                    }
                    // A candidate starting with the whole typed text minus its last character is
                    // inserted without the axis: "APX" matches a candidate beginning with "AP".
                    if (_TabText.Length > 1 && string.Equals(str, _TabAxis + _TabText.Remove(_TabText.Length - 1), StringComparison.InvariantCultureIgnoreCase))
                    {
                        AddAutoComplete("", at);
                        break;
                    }
                }
                _TabPosition++;
            }
            if (_TabPosition == _MnemonicsAndAliases.Count)
            {
                AddAutoComplete(_TabAxis, _TabText);
                _TabPosition = -1;
            }
        }

        /// <summary>
        /// Replaces the input line with the completion.
        /// </summary>
        private void AddAutoComplete(string axis, string mnemonic)
        {
            ClearLastText();
            TBOX_Terminal.AppendText(axis + mnemonic);
            ScrollToEnd();
        }

        /// <summary>
        /// Splits a shortcut into commands on ';', dropping empty entries. "AMotorOn=1; AJV=%; ABG"
        /// yields three commands, the second waiting for a user value. A command with more than one
        /// '%' rejects the whole shortcut before anything is sent.
        /// </summary>
        private void UserShortcutHandler(ShortcutItem shortcut)
        {
            _UserShortcutCommands = new List<string>();
            var splitValues = shortcut.Commands.Split(_UsSplitter, StringSplitOptions.RemoveEmptyEntries);
            if (splitValues.Length == 0)
            {
                _UserShortcutCommands = null;
                return;
            }
            foreach (var str in splitValues)
            {
                if (str.Split(InsertValKey[0]).Length > 2)
                {
                    SetTextAndSeparateLine("Invalid user shortcut: " + str + ", only one '%' is allowed");
                    _UserShortcutCommands = null;
                    return;
                }
                _UserShortcutCommands.Add(str.Trim(_UsTrimmer));
            }
            // -1 so the first SendNexUserShortcutCmd call moves to command 0.
            _UserShortcutCommandsIndex = -1;
            SetTextAndSeparateLine($"{LineDelim}Execute User Shortcut \'{shortcut.Name}\'...");
            SendNexUserShortcutCmd();
        }

        /// <summary>
        /// Called after each completed command. When the index reaches the count, the shortcut ends
        /// and the terminal is freed. A '%' command waits for input, with _InProcess still set from
        /// the previous command; any other command is sent like an external one.
        /// </summary>
        private void SendNexUserShortcutCmd()
        {
            _UserShortcutCommandsIndex++;
            if (_UserShortcutCommandsIndex == _UserShortcutCommands.Count)
            {
                _InProcess = false;
                _UserShortcutCommands = null;
                return;
            }
            var currentCommand = _UserShortcutCommands[_UserShortcutCommandsIndex];
            if (currentCommand.Contains(InsertValKey))
            {
                _IsWaitingForUserInput = true; 
                var message = currentCommand.Replace(InsertValKey, InsertValStr);
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    ClearLastText();
                    TBOX_Terminal.AppendText(message);
                    // The caret is placed at the start of the placeholder, so the user's value
                    // replaces it.
                    TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.LastIndexOf(InsertValStr, StringComparison.InvariantCulture);
                }));
            }
            else
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    SendExternalMessage(currentCommand);
                }));
            }
        }

        /// <summary>
        /// The first key removes the placeholder and leaves the caret where it was. The key is not
        /// handled, so its character is typed there. Return sends the finished line.
        /// </summary>
        private void HandleUserShortcutTextInsert(KeyEventArgs e)
        {
            var index = TBOX_Terminal.Text.LastIndexOf(InsertValStr, StringComparison.InvariantCulture);
            if (index > 0)
            {
                TBOX_Terminal.Text = TBOX_Terminal.Text.Remove(index, InsertValStr.Length);
                TBOX_Terminal.CaretIndex = index;
            }
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                _IsWaitingForUserInput = false; 
                var message = GetLastText();
                StartMessageHandling(message);
            }
        }

        /// <summary>
        /// Returns the text after the last CRLF, which is the input line; with no CRLF at all it
        /// returns "".
        /// </summary>
        private string GetLastText()
        {
            var ind = TBOX_Terminal.Text.LastIndexOf(LineDelim, StringComparison.InvariantCulture);
            return ind < 0 ? "" : TBOX_Terminal.Text.Substring(ind + LineDelim.Length);
        }

        /// <summary>
        /// Cuts the text back to just after the last CRLF; nothing changes when there is no CRLF or
        /// the text already ends with one.
        /// </summary>
        private void ClearLastText()
        {
            var ind = TBOX_Terminal.Text.LastIndexOf(LineDelim, StringComparison.InvariantCulture);
            if (ind < 0 || ind == TBOX_Terminal.Text.Length - LineDelim.Length)
            {
                return;
            } 
            TBOX_Terminal.Text = TBOX_Terminal.Text.Substring(0, ind + LineDelim.Length);
            TBOX_Terminal.CaretIndex = LastTextIndex;
        }

        /// <summary>
        /// ClearState runs first, so any running sequence and shortcut stop before the message is
        /// printed.
        /// </summary>
        private void BreakSequenceHandling(string msg)
        {
            ClearState();
            SetTextAndSeparateLine(msg);
            if (_UserShortcutCommands != null)
            {
                SetTextAndSeparateLine("Not all User Shortcut commands processed...");
            }
        }
        private void SetTextAndSeparateLine(string message, bool setLine = true)
        {
            SetText(message, false, true);
            if (setLine)
            {
                SetSeperateLine();
            }
        }

        private void SetSeperateLine()
        {
            if (_DoDrawSeparateLine)
            {
                SetText(SepLineKey);
            }
        }

        /// <summary>
        /// Appends text through the dispatcher, so completion events can call it. SepLineKey is
        /// swapped for the dashed line, which carries its own CRLF. When AddTerminalText reports
        /// that a refresh is needed, the whole box is rebuilt from history. Text added with
        /// addHistory false lives only in the box and is lost at the next rebuild.
        /// </summary>
        private void SetText(string text, bool noNewLine = false, bool addHistory = true)
        {
            var needRefresh = false;
            var textToAdd = (text == SepLineKey) ? SepLineStr : text + (noNewLine ? "" : LineDelim);
            if (addHistory)
            {
                needRefresh = _TDH.AddTerminalText(textToAdd);
            }
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (needRefresh)
                {
                    TBOX_Terminal.Text = _TDH.GetTerminalText();
                } 
                else
                {
                    TBOX_Terminal.AppendText(textToAdd);
                }
                // A notice is shown once history passes 50,000 characters.
                TBLOCK_BigHistory.Visibility = _TDH.CharCount > 50000 ? Visibility.Visible : Visibility.Collapsed;
                ScrollToEnd();
            }));
        }

        private void ScrollToEnd()
        {
            SCROLL_Container.ScrollToEnd();
            TBOX_Terminal.CaretIndex = LastTextIndex;
        }

        private int LastTextIndex
        {
            get { return TBOX_Terminal.Text.Length; }
        }

        /// <summary>
        /// A caret already on the input line stays put; one anywhere in the history jumps to the
        /// end.
        /// </summary>
        private void SetCaretToEndIfNotAtLastLine()
        {
            if (TBOX_Terminal.CaretIndex == LastTextIndex)
            {
                return;
            }
            var lastIndex = TBOX_Terminal.Text.LastIndexOf(LineDelim, StringComparison.InvariantCulture) + LineDelim.Length;
            if (TBOX_Terminal.CaretIndex < lastIndex)
            {
                ScrollToEnd();
            }
        }

        /// <summary>
        /// Tab-completion state is not touched here.
        /// </summary>
        private void ClearState()
        {
            _InProcess = false;
            _IsWaitingForUserInput = false;
            _UserShortcutCommands = null;
            _TerminalMessage = null;
        }

        private void TBOX_Terminal_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_InProcess)
            {
                e.Handled = true;
            }
            else
            {
                // A click without selection puts the caret back at the end, while a drag selection
                // is kept for copying.
                if (string.IsNullOrEmpty(TBOX_Terminal.SelectedText))
                {
                    ScrollToEnd();
                }
            }
        }

        /// <summary>
        /// Keeps the whole terminal text in the application data folder when the terminal closes.
        /// </summary>
        public void SaveAllHistory()
        {
            SaveToFile(SettingsHandler.Instance.AppDataDir + "TerminalHistory.txt");
        }

        /// <summary>
        /// Writes the history text, not the box, replacing any existing file; failures are shown in
        /// a dialog instead of raised.
        /// </summary>
        private void SaveToFile(string filePath)
        {
            var content = _TDH.GetTerminalText();
            try
            {
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(filePath))
                {
                    sw.Write(content);
                }
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show("Terminal", "Failed saving file: " + e.Message);
            }
        }

        /// <summary>
        /// Checking the box also scrolls to the end; both handlers return focus to the terminal.
        /// </summary>
        private void CHECKB_ShowReps_OnChecked(object sender, RoutedEventArgs e)
        {
            ScrollToEnd();
            FocusTerminal();
        }

        private void CHECKB_ShowReps_OnUnchecked(object sender, RoutedEventArgs e)
        {
            FocusTerminal();
        }

        private void BTN_ShowHelp_Click(object sender, RoutedEventArgs e)
        {
            ContextMenu_ShowHelp(sender, e);
        }

        #endregion
    }
}
