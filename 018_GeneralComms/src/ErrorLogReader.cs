/*
 * Reads the controller's error log and turns it into a sorted, tab-separated text table. Start
 * checks that the ERRLOG mnemonic exists and asks for "Time". From that reply it works out the
 * local time at which the controller's second count was zero. It then requests ERRLOG[1],
 * ERRLOG[2] and so on one at a time, and each reply triggers the next request. Odd indices carry
 * an error code and even ones carry that code's time in seconds, so each pair becomes one entry.
 * The read stops at an all-zero pair or after the last array index, and ErrorLogReadyEvent then
 * receives the table; parse and controller errors go to ErrorEvent.
 */
using System;
using System.Collections.Generic;
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using PCSuiteCommons;

namespace GeneralComms
{
    /// ##############################################################################
    public class ErrorLogReader
    {
        /// ##############################################################################
        private const string ErrLogStr = "ERRLOG";
        /// ##############################################################################
        private ErrorLogItem _CurrentErrorEntry;
        /// <summary>
        /// Only its ErrorDateTime is used afterwards, as the base to which every entry's seconds
        /// are added.
        /// </summary>
        private ErrorLogItem _ControllerInitTime;
        private readonly List<ErrorLogItem> _ErrorLogEntries = new List<ErrorLogItem>();
        private readonly string _LineDelim;
        /// <summary>
        /// Next ERRLOG index to request; it starts at 1 and is already incremented when a reply
        /// arrives, so a reply belongs to index _ErrorIndex - 1.
        /// </summary>
        private int _ErrorIndex;
        /// <summary>
        /// Highest ERRLOG index the controller reports; the read ends once the reply to this index
        /// has been handled.
        /// </summary>
        private int _ErrLogArrLen;
        /// ##############################################################################
        private readonly APISendWrapper _GetTime = new APISendWrapper(true);
        private readonly APISendWrapper _GetErrLog = new APISendWrapper(true);
        /// ##############################################################################
        public event SimpleEvent ErrorEvent, ErrorLogReadyEvent;
        public int NumOfLogEntries => _ErrorLogEntries.Count;
        /// <summary>
        /// Entry 0 is the newest only after CreateErrorLogDescription has sorted the list by
        /// descending time; before that it is simply the first entry read, and an empty list gives
        /// default(DateTime).
        /// </summary>
        public DateTime LatestErrorTime => NumOfLogEntries > 0 ? _ErrorLogEntries[0].ErrorDateTime : default(DateTime);
        /// ##############################################################################
        public ErrorLogReader(string lineDelim)
        {
            _LineDelim = lineDelim;

            _GetTime.ServiceEndedEvent += GotTime;
            _GetTime.ErrorEvent += (s, e) => { ErrorEvent?.Invoke(s, e); };
            _GetErrLog.ServiceEndedEvent += GotErrLog;
            _GetErrLog.ErrorEvent += (s, e) => { ErrorEvent?.Invoke(s, e); };
        }
        /// ##############################################################################
        public void Start()
        {
            // Without this mnemonic the controller has no error log, so no request is sent and
            // only ErrorEvent fires.
            if (!CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey(ErrLogStr))
            {
                ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs("Not supported by connected controller"));
                return;
            }
            _ErrorIndex = 1;
            // Clearing here lets Start be called again for a fresh read.
            _ErrorLogEntries.Clear();
            _ErrLogArrLen = CommAPIWrapper.MessagesContainer.MnemonicToData[ErrLogStr].MaxArrayIndex;
            _ControllerInitTime = new ErrorLogItem();
            _GetTime.SendMessage("A", "Time");
        }
        /// ##############################################################################
        private void GotTime(object sender, SyvaZoEventArgs e)
        {
            _ControllerInitTime.ErrorTimeInSec = int.Parse(e.MsgReceived);
            // Example: a reply of 3600 at 12:00:00 local time gives a base of 11:00:00, and an
            // entry stamped 1800 then maps to 11:30:00.
            _ControllerInitTime.ErrorDateTime = DateTime.Now - new TimeSpan(0, 0, _ControllerInitTime.ErrorTimeInSec);

            ReadNextError();
        }
        /// ##############################################################################
        private void ReadNextError()
        {
            _GetErrLog.SendMessage("A", $"{ErrLogStr}[{_ErrorIndex}]");
            _ErrorIndex++;
        }
        /// ##############################################################################
        private void GotErrLog(object sender, SyvaZoEventArgs e)
        {
            try
            {
                // Example: ERRLOG[1] is sent and _ErrorIndex becomes 2, so (2 - 1) % 2 is 1 and
                // the reply is a code; the reply to ERRLOG[2] gives (3 - 1) % 2 = 0 and is that
                // code's time.
                if ((_ErrorIndex - 1) % 2 != 0)
                {
                    _CurrentErrorEntry = new ErrorLogItem { ErrorCode = int.Parse(e.MsgReceived) };
                    // On a little-endian machine, index 3 of BitConverter's bytes is the most
                    // significant byte, which carries the axis or thread tag. Example: 0x02000123
                    // has tag 2 and keeps code 0x123 (291) once the mask below is applied.
                    byte hiByte = BitConverter.GetBytes(_CurrentErrorEntry.ErrorCode)[3];
                    if (hiByte == 0)
                    {
                        _CurrentErrorEntry.AxisLetter = "";
                        _CurrentErrorEntry.ThreadNum = 0;
                    }
                    else if (hiByte <= 16)
                    {
                        // Tags 1 to 16 name an axis by zero-based index, so tag 2 becomes
                        // NumbersHelper.ToAxisStr(1).
                        _CurrentErrorEntry.AxisLetter = NumbersHelper.ToAxisStr(hiByte - 1);
                    }
                    else
                    {
                        // Tags above 16 name a thread, so tag 0x11 gives thread 1.
                        _CurrentErrorEntry.ThreadNum = hiByte - 0x10;
                    }

                    //Strip axis info
                    _CurrentErrorEntry.ErrorCode &= 0x00FFFFFF;
                }
                else
                {
                    // The time reply completes the entry that the preceding code reply created, so
                    // replies must arrive in index order.
                    _CurrentErrorEntry.ErrorTimeInSec = int.Parse(e.MsgReceived);
                    // An all-zero pair ends the read early even if array indices remain, and the
                    // pair itself is not added.
                    if (_CurrentErrorEntry.ErrorCode == 0 && _CurrentErrorEntry.ErrorTimeInSec == 0) //Meaning empty day
                    {
                        CreateErrorLogDescription();
                        return;
                    }
                    _CurrentErrorEntry.ErrorDateTime = _ControllerInitTime.ErrorDateTime + new TimeSpan(0, 0, _CurrentErrorEntry.ErrorTimeInSec);
                    _ErrorLogEntries.Add(_CurrentErrorEntry);
                }

                // The reply to the last array index ends the read with whatever entries were
                // collected.
                if (_ErrorIndex > _ErrLogArrLen)
                {
                    // Example: with a maximum index of 20, the reply to ERRLOG[20] arrives with
                    // _ErrorIndex at 21, so at most ten pairs are read.
                    CreateErrorLogDescription();
                    return;
                }
                ReadNextError();
            }
            catch (Exception ex)
            {
                // Any exception, such as a non-numeric reply, ends the chain of requests: no
                // further index is asked for and ErrorLogReadyEvent is not raised.
                ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs("Error: " + ex.Message));
            }
        }
        /// ##############################################################################
        private static int CompareErrorLogEntries(ErrorLogItem item_1, ErrorLogItem item_2)
        {
            // The arguments are swapped, so larger second counts, which are the later errors, sort
            // first.
            return item_2.ErrorTimeInSec.CompareTo(item_1.ErrorTimeInSec);
        }
        /// ##############################################################################
        private void CreateErrorLogDescription()
        {
            // An empty log still raises ErrorLogReadyEvent, with an empty string, so listeners
            // learn that the read finished.
            if (_ErrorLogEntries.Count == 0)
            {
                ErrorLogReadyEvent?.Invoke(this, new SimpleEvent_EventArgs(""));
                return;
            }

            //Sort array by error time
            _ErrorLogEntries.Sort(CompareErrorLogEntries);

            // A header row followed by a 68-dash rule, each ended by the delimiter given to the
            // constructor.
            string errDescription = $"Time\t\t\tCode(Axis)\tDescription{_LineDelim}{new string('-', 68)}{_LineDelim}";
            foreach (ErrorLogItem errorEntry in _ErrorLogEntries)
            {
                errDescription += $"{errorEntry.ErrorDateTime.ToDisplayDT()}\t\t{errorEntry.ErrorCode}"; //Code

                // The axis, thread and untagged cases use different tab counts so the description
                // column lines up.
                if (!string.IsNullOrEmpty(errorEntry.AxisLetter))
                    errDescription += $"({errorEntry.AxisLetter})\t\t"; //Axis
                else if (errorEntry.ThreadNum > 0)
                    errDescription += $"(Thread {errorEntry.ThreadNum})\t"; //Thread
                else
                    errDescription += "\t\t"; //No axis info

                // The description is looked up by the code after its tag byte has been removed.
                errDescription += ControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(errorEntry.ErrorCode) +
                    _LineDelim;
            }

            ErrorLogReadyEvent?.Invoke(this, new SimpleEvent_EventArgs(errDescription));
        }
        /// ##############################################################################
        private class ErrorLogItem
        {
            public int ErrorCode { get; set; }
            public int ErrorTimeInSec { get; set; }
            public DateTime ErrorDateTime { get; set; }
            public string AxisLetter { get; set; }
            public int ThreadNum { get; set; }
        }
        /// ##############################################################################
    }
}
