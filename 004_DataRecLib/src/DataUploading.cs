/*
 * Uploads a controller recording and turns it into chart lines. Start chooses between two paths.
 * One is a single upload request. The other is a sequential exchange: an initiate request, then
 * repeated packet requests, where each packet is checked for a constant recording counter and the
 * expected packet number and its values are appended to a shared buffer until the packet state
 * marks the end. Both paths end in ParseRecordedData, which reads the header for the detected
 * layout, builds a time line plus one line per used vector, deals samples out round-robin, checks
 * the lengths and raises UploadingEndedEvent. Failures go to ErrorEvent. Stop sets a flag that
 * makes the handlers drop later replies.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using SyvaZo;
using SyvaZo.Services;
using Charter;
using CharterLib;
using GeneralComms;
using GeneralServices;

namespace DataRecLib
{
    /// <summary>
    /// Result of a finished upload: the chart lines, with the time line first, paired with the
    /// parsed header.
    /// </summary>
    public class RecUploadResult
    {
        public List<ChartLine> Lines { get; }
        public DataRecHeader RecHeader { get; }
        public RecUploadResult(List<ChartLine> dataSourceList, DataRecHeader dataRecHeader)
        {
            Lines = dataSourceList;
            RecHeader = dataRecHeader;
        }
    }

    public class DataUploading
    {
        /// <summary>
        /// Called after each sequential packet with the running count of data values received so
        /// far, packet headers not counted.
        /// </summary>
        public Action<int> NextPacketReceived;
        #region fields
        /// <summary>
        /// There is one wrapper per request kind, and each is bound to its own completion handler
        /// in the constructor.
        /// </summary>
        private readonly APISendWrapper _GetRecUpload = new APISendWrapper(false);
        private readonly APISendWrapper _GetRecUploadN1 = new APISendWrapper(false);
        private readonly APISendWrapper _GetRecUploadN2 = new APISendWrapper(false);
        /// <summary>
        /// Set by Stop and cleared by Start; every reply handler checks it first.
        /// </summary>
        private bool _IsStoped;
        private const char Comma = ',';

        private RecParamsResolver _RecResolver;
        private readonly int _RecSysID;
        /// <summary>
        /// Collects the data values of the sequential packets, each followed by a comma, and is
        /// cleared when a new sequential upload is initiated.
        /// </summary>
        private readonly StringBuilder _RecUploadNextData = new StringBuilder();
        /// <summary>
        /// A value of -1 means no packet has been seen yet, so the next packet fixes the expected
        /// counter.
        /// </summary>
        private int _RecordingCounter;
        private ushort _PacketCounter;
        private int _RecPointsCounter;
        #endregion

        public Action<string> ErrorEvent { get; set; }
        public Action<RecUploadResult> UploadingEndedEvent { get; set; }
        /// <summary>
        /// True only if the API's lowercase mnemonic list contains the sequential command and at
        /// least one of these holds: the force flag, user 1, or the settings flag (which defaults
        /// to false).
        /// </summary>
        public static bool UseRecUploadNext //allow the charter to switch between RecUpload and RecUploadNext
        {
            get=> CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("RecUploadNext".ToLower()) && //check the API supports the feature
                  (ForceRecUploadNext ||                                                                      //The charter forces to use RecUploadNext feature
                   CommAPIWrapper.Instance.CurrentConnectionData.IsUser1 ||                                   //User 1 always uses RecUploadNext feature. User 2 must enable it in the xml
                   SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("UseRecUploadNext", false));
        }

        public static bool ForceRecUploadNext { get; set; }

        #region c-tor
        /// <summary>
        /// Handlers are attached once here, so one instance can be started again without
        /// subscribing twice.
        /// </summary>
        public DataUploading(int recSysID = 1)
        {
            _RecSysID = recSysID;
            _GetRecUpload.ServiceEndedEvent += GotRecUpload;
            _GetRecUploadN1.ServiceEndedEvent += GotRecUploadN1;
            _GetRecUploadN2.ServiceEndedEvent += GotRecUploadN2;
        }
        #endregion

        public void Start()
        {
            // A new resolver is built on every Start, before the connection check.
            _RecResolver = new RecParamsResolver(_RecSysID);
            _IsStoped = false;
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                OnError("Not connected!");
                return;
            }
            if (UseRecUploadNext)
            {
                // Step 1 initiates the sequential upload, and its reply arrives in GotRecUploadN1.
                _GetRecUploadN1.SendMessage("A", _RecResolver.GetRecUploadNext(1));
            }
            else
            {
                _GetRecUpload.SendMessage("A", _RecResolver.RecUpload);
            }
        }

        /// <summary>
        /// Does not cancel a request in flight. It only makes the handlers ignore the replies and
        /// stops ParseRecordedData from raising the result.
        /// </summary>
        public void Stop()
        {
            _IsStoped = true;
        }

        #region event handlers

        private void GotRecUpload(object sender, SyvaZoEventArgs e)
        {
            if (_IsStoped)
            {
                return;
            }
            if (e.IsError)
            {
                OnError("Error uploading recorded data:\n" + CommAPIWrapper.GetFormattedErrorText(e));
                return;
            }

            ParseRecordedData(e.MsgReceived);
        }

        private void GotRecUploadN1(object sender, SyvaZoEventArgs e)
        {
            if (_IsStoped)
            {
                return;
            }
            if (e.IsError)
            {
                OnError("Failed initiating Sequential Recording Upload:\n" + CommAPIWrapper.GetFormattedErrorText(e));
                return;
            }
            // Resets all per-upload state before the first packet is requested, so a repeated
            // upload starts from packet 0.
            _RecordingCounter = -1;
            _PacketCounter = 0;
            _RecPointsCounter = 0;
            _RecUploadNextData.Clear();
            _GetRecUploadN2.SendMessage("A", _RecResolver.GetRecUploadNext(2));
        }

        private void GotRecUploadN2(object sender, SyvaZoEventArgs e)
        {
            if (_IsStoped)
            {
                return;
            }
            try
            {
                if (e.IsError)
                {
                    throw new FormatException(CommAPIWrapper.GetFormattedErrorText(e));
                }
                // Each packet holds a header integer followed by data values, and empty entries
                // are dropped.
                var dataPart = e.MsgReceived.Split(_Splitter, StringSplitOptions.RemoveEmptyEntries);
                // Splits the header into bytes in machine byte order. On a little-endian machine,
                // bytes 0–1 are the packet counter, byte 2 is the state and byte 3 is the
                // recording counter. For example, header 16777217 (0x01000001) gives bytes
                // 1,0,0,1, which means packet 1, state 0, recording counter 1.
                var recNextCounter_PktCounter_State = BitConverter.GetBytes(int.Parse(dataPart[0]));
                var recordingCounter = recNextCounter_PktCounter_State[3];
                if (_RecordingCounter == -1)  //first data packet defines the counter
                {
                    _RecordingCounter = recordingCounter;
                }
                else if (recordingCounter != _RecordingCounter) //verify all packets are in same episode
                {
                    throw new FormatException("Counter changed during upload");
                }
                // Low byte plus high byte shifted up by 8 gives a 16-bit packet number.
                var pktCounter = (ushort)(((recNextCounter_PktCounter_State[1] << 8) | recNextCounter_PktCounter_State[0]) & 0xFFFF);
                if (pktCounter != _PacketCounter) //verify consistent packet counter
                {
                    throw new FormatException("Inconsistent packet counter");
                }
                // As a ushort this wraps from 65535 to 0, which matches a 16-bit counter in the
                // packet.
                _PacketCounter++;

                for (var j = 1; j < dataPart.Length; j++)  //First data element is packet header
                {
                    _RecUploadNextData.Append(dataPart[j]).Append(Comma);
                }
                // Counts only data elements; the header element is excluded.
                _RecPointsCounter += dataPart.Length - 1;
                NextPacketReceived?.Invoke(_RecPointsCounter);
                var state = recNextCounter_PktCounter_State[2];
                // State 0 means more packets follow, so the next one is requested after a 5 ms
                // pause on the current thread. State 1 means the last packet, so the whole buffer
                // is parsed. Any other state fails the upload.
                switch (state)
                {
                    case 0:
                        Thread.Sleep(5);
                        _GetRecUploadN2.SendMessage("A", _RecResolver.GetRecUploadNext(2)); //get next packet
                        break;
                    case 1:
                        ParseRecordedData(_RecUploadNextData.ToString()); //Episode upload completed
                        break;
                    default:
                        throw new FormatException($"Invalid 'State' packet: {state}");
                }
            }
            catch (Exception ex)
            {
                // Any error, whether a parse failure, a missing element or a counter mismatch,
                // ends the exchange, because no further request is sent.
                OnError("Sequential Recording data: " + ex.Message);
            }
        }

        private void ParseRecordedData(string recordedData)
        {
            try
            {
                //split the data and remove empty entries
                var arrayString = recordedData.Split(Comma);
                var recordedDataValues = new List<int>(arrayString.Length);
                foreach (var s in arrayString)
                {
                    if (s.Length > 0)
                    {
                        recordedDataValues.Add(int.Parse(s));
                    }
                }
                // The header alone occupies the first RecDataDataBeginIdx values, so shorter data
                // cannot hold any samples.
                if (recordedDataValues.Count < RecParamsResolver.RecDataDataBeginIdx)
                {
                    throw new FormatException($"Length is less than {RecParamsResolver.RecDataDataBeginIdx}");
                }
                var recHeader = GetUploadedDataHeader(recordedDataValues);
                var lines = InitiateDataSources(recordedDataValues);
                var dataSourceIdx = 0;
                var dataSource = lines[0].Data;
                for (var i = RecParamsResolver.RecDataDataBeginIdx; i < recordedDataValues.Count; i++)
                {
                    // Values are dealt round-robin, starting each row with a time value. With two
                    // vectors and values a,b,c,d the result is time 0, a, b, then time t, c, d.
                    // Each time equals the row index times RecordingGap divided by the loop sample
                    // rate; for example, a gap of 4 at a rate of 1000 gives 0, 0.004, 0.008.
                    if (dataSourceIdx == 0)
                    {
                        var timeVal = dataSource.Count * (double)recHeader.RecordingGap / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
                        dataSource.Add(timeVal);
                        dataSourceIdx++;
                    }

                    lines[dataSourceIdx].Data.Add(recordedDataValues[i]);
                    dataSourceIdx++;
                    if (dataSourceIdx == lines.Count) // move to first value
                    {
                        dataSourceIdx = 0;
                    }
                }

                // The expected count per line is the header's total divided by the number of
                // vector lines; for example, 300 values over 3 vectors gives 100. Every line,
                // including the time line, must hold exactly that many values.
                var dataValuesPerVector = recHeader.ActualLengthOfRecordedData / (lines.Count - 1);
                for (var i = 0; i < lines.Count; i++)
                {
                    if (lines[i].Data.Count != dataValuesPerVector)
                    {
                        throw new FormatException("Recorded data length mismatch!\n" +
                                                  $"Actual RecUplad packets count (including header): {recordedDataValues.Count} ({recordedData.Length} characters)\n" +
                                                  $"Expecting (RecUpload element #1): {recHeader.ActualLengthOfRecordedData} data points\n" +
                                                  $"Recorded vectors: {lines.Count - 1}\n" +
                                                  $"Data points per vector: {dataValuesPerVector}\n" +
                                                  $"Received: {lines[i].Title} length: {lines[i].Data.Count}\n" );
                    }
                }

                // A Stop that arrives during parsing suppresses the result, but not the error
                // path.
                if (!_IsStoped)
                {
                    UploadingEndedEvent?.Invoke(new RecUploadResult(lines, recHeader));
                }
            }
            catch (Exception ex)
            {
                OnError("Error parsing recorded data:\n" + ex.Message + "\nPlease contact Cynevex for support");
            }
        }

        private void OnError(string err)
        {
            ErrorEvent?.Invoke(err);
        }
        #endregion

        #region Extract data from recorded data

        /// <summary>
        /// Initializes the data sources. Parses the data from the recorded data values
        /// </summary>
        /// <param name="recordedDataValues">The recorded data values.</param>
        /// <returns></returns>
        /// <exception cref="FormatException">Failed parsing RecUpload Vector: {ex.Message}</exception>
        private List<ChartLine> InitiateDataSources(List<int> recordedDataValues)
        {
            try
            {
                // The time line always comes first, ahead of the vector lines.
                var timeLine = new ChartLine { Title = "Recording Time", Data = new List<double>() };
                var lines = new List<ChartLine> { timeLine };
                // One CCC value per vector starts at RecDataFirstCCCIdx. A zero value marks an
                // unused vector and gets no line, so lines follow the order of the nonzero
                // vectors, even with gaps.
                var recVectorDataIdx = RecParamsResolver.RecDataFirstCCCIdx;
                for (var vecID = 0; vecID < CommAPIWrapper.IdentityContainer.MaxNumOfRecVectors; vecID++)
                {
                    var canDescParam = recordedDataValues[recVectorDataIdx + vecID];
                    if (canDescParam != 0)   //its ok to have 0's for the vectors (not necessarily consecutive zero's from the beginning)
                    {
                        var param =  ParameterCanDescriptionHandler.ParameterDataFromCanDescription(canDescParam);
                        var newLine = new ChartLine { Title = param.FullMessage, Data = new List<double>() };
                        lines.Add(newLine);
                    }
                }

                return lines;
            }
            catch (Exception ex)
            {
                // Failures such as an index past the data or a failed lookup are rethrown as
                // FormatException with a fixed prefix.
                throw new FormatException("Failed parsing RecUpload Vector: " + ex.Message);
            }
        }

        /// <summary>
        /// Gets the header of the uploaded data. Parses the data from the recorded data values.
        /// </summary>
        /// <param name="recUpload">The recorded data values.</param>
        /// <returns></returns>
        /// <exception cref="FormatException"> Failed parsing RecUpload Header: {ex.Message} </exception>
        private DataRecHeader GetUploadedDataHeader(List<int> recUpload)
        {
            try
            {
                // In every layout, element 0 is the actual number of recorded data values.
                DataRecHeader recHeader = new DataRecHeader(_RecSysID)
                                            { ActualLengthOfRecordedData = recUpload[0] };

                // The layout is chosen by the resolver flags in the order V1, V2, V3, and the
                // first true flag wins.
                if (RecParamsResolver.HeaderV1)
                {
                    for (var i = 1; i <= CommAPIWrapper.IdentityContainer.MaxNumOfRecVectors; i++)
                    {
                        // In V1 the vector CCCs sit at indices 1 to MaxNumOfRecVectors; the first
                        // four use an offset of 18 to their paired value and the rest use 21.
                        recHeader.Params.Add(ReadRecParam(recUpload, i, i <= 4 ? 18 : 21));
                    }
                    recHeader.RequestedLengthOfRecordedData = recUpload[9];
                    recHeader.RecordingGap = recUpload[10];
                    recHeader.TriggersHeader[0].TrigParamsVals.RecTrigSrc = CCC_ToTrigSrc(recUpload[11]);
                    recHeader.TriggersHeader[0].TrigParamsVals.RecTrigMask = recUpload[12];
                    recHeader.TriggersHeader[0].TrigParamsVals.RecTrigTyp = recUpload[13];
                    recHeader.TriggersHeader[0].TrigParamsVals.RecTrigVal = recUpload[14];
                    recHeader.ControllerSampleRate = recUpload[15];
                    recHeader.IndexOfFirstElement = recUpload[16];
                    recHeader.IndexOfTriggerLocation = recUpload[17];
                    recHeader.IndexOfLastElement = recUpload[18];
                    recHeader.TriggerPosition = recUpload[25];
                    recHeader.TriggersHeader[0].TrigParamsVals.RecTrigValMax = recUpload[30];
                }
                else if (RecParamsResolver.HeaderV2)
                {
                    recHeader.RequestedLengthOfRecordedData = recUpload[1];
                    recHeader.TriggerPosition = recUpload[3];
                    recHeader.TriggersHeader[0].TrigParamsVals.RecTrigValMax = recUpload[4];
                    recHeader.RecordingGap = recUpload[6];
                    recHeader.TriggersHeader[0].TrigParamsVals.RecTrigSrc = CCC_ToTrigSrc(recUpload[7]);
                    recHeader.TriggersHeader[0].TrigParamsVals.RecTrigMask = recUpload[8];
                    recHeader.TriggersHeader[0].TrigParamsVals.RecTrigTyp = recUpload[9];
                    recHeader.TriggersHeader[0].TrigParamsVals.RecTrigVal = recUpload[10];
                    recHeader.ControllerSampleRate = recUpload[11];
                    recHeader.IndexOfFirstElement = recUpload[12];
                    recHeader.IndexOfTriggerLocation = recUpload[13];
                    recHeader.IndexOfLastElement = recUpload[14];
                    for (int i = 0; i < CommAPIWrapper.IdentityContainer.MaxNumOfRecVectors; i++)
                    {
                        // In V2 the vector CCCs start at index 15 and each paired value is 30
                        // further on, so vector 0 reads 15 and 45.
                        recHeader.Params.Add(ReadRecParam(recUpload, 15 + i, 30));
                    }
                    recHeader.NumOfTriggers = 1;
                }
                else if (RecParamsResolver.HeaderV3)
                {
                    recHeader.RequestedLengthOfRecordedData = recUpload[1];
                    recHeader.TriggerPosition = recUpload[3];
                    recHeader.RecordingGap = recUpload[8];
                    // In V3 each of the three triggers takes one slot in five consecutive blocks
                    // of three: max at 4–6, source at 9–11, mask at 12–14, type at 15–17 and value
                    // at 18–20.
                    for (var i = 0; i < 3; i++)
                    {
                        recHeader.TriggersHeader[i].TrigParamsVals.RecTrigValMax = recUpload[i + 4];
                        recHeader.TriggersHeader[i].TrigParamsVals.RecTrigSrc = CCC_ToTrigSrc(recUpload[i + 9]);
                        recHeader.TriggersHeader[i].TrigParamsVals.RecTrigMask = recUpload[i + 12];
                        recHeader.TriggersHeader[i].TrigParamsVals.RecTrigTyp = recUpload[i + 15];
                        recHeader.TriggersHeader[i].TrigParamsVals.RecTrigVal = recUpload[i + 18];
                    }
                    recHeader.ControllerSampleRate = recUpload[21];
                    recHeader.IndexOfFirstElement = recUpload[22];
                    recHeader.IndexOfTriggerLocation = recUpload[23];
                    recHeader.IndexOfLastElement = recUpload[24];
                    for (int i = 0; i < CommAPIWrapper.IdentityContainer.MaxNumOfRecVectors; i++)
                    {
                        recHeader.Params.Add(ReadRecParam(recUpload, 25 + i, 30));
                    }
                    recHeader.TriggersMode = recUpload[45];
                    recHeader.TriggersLogic[0] = recUpload[46];
                    recHeader.TriggersLogic[1] = recUpload[47];
                    int numOfTrig = 0;
                    // Counts the leading triggers whose type is nonzero, stopping at the first
                    // zero. Types 2,0,5 give 1, and three nonzero types give 3.
                    for (numOfTrig = 0; numOfTrig < 3; numOfTrig++)
                    {
                        if (recHeader.TriggersHeader[numOfTrig].TrigParamsVals.RecTrigTyp == 0)
                        {
                            break;
                        }
                    }
                    recHeader.NumOfTriggers = numOfTrig;
                }
                else
                {
                    // If no layout flag is set, the upload fails, and the message lists the flags
                    // that decide the layout.
                    throw new Exception("Unsupported Rec Data header:" +
                                        $"\n# Vec.: {CommAPIWrapper.IdentityContainer.MaxNumOfRecVectors}" +
                                        $"\nRecParamB engine: {RecParamsResolver.RecDataBSupported}" +
                                        $"\nAdvanced Triggers: {RecParamsResolver.RecTrigsLogicSupported}");
                }

                return recHeader;
            }
            catch (Exception ex)
            {
                throw new FormatException("Failed parsing RecUpload Header: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the resolved parameter name, or an empty string when the lookup just echoes the
        /// number back as text, which is taken to mean no name was found.
        /// </summary>
        private string CCC_ToTrigSrc(int arg)
        {
            var trigSrc = _CanDescriptionBuilder.GetParameterFromCanDescription(arg, CommAPIWrapper.MessagesContainer);
            return trigSrc != arg.ToString() ? trigSrc : "";
        }


        /// <summary>
        /// Reads the rec parameter.
        /// </summary>
        /// <param name="recUpload">The recorded data values.</param>
        /// <param name="cccIdx">The index of the parameter CCC in the recorded data array.</param>
        /// <param name="uuOffset">The UU offset.</param>
        /// <returns></returns>
        private static RecParamHeader ReadRecParam(List<int> recUpload, int cccIdx, int uuOffset)
        {
            // A zero CCC gets an empty name without a lookup, while its paired value is still read
            // at cccIdx plus uuOffset.
            var canDescParam = recUpload[cccIdx];
            return new RecParamHeader(canDescParam, canDescParam == 0 ? "" :
                _CanDescriptionBuilder.GetParameterFromCanDescription(canDescParam, CommAPIWrapper.MessagesContainer), recUpload[cccIdx + uuOffset]);
        }
        /// <summary>
        /// Used with RemoveEmptyEntries when splitting sequential packets.
        /// </summary>
        private static readonly char[] _Splitter = { ',' };
        /// <summary>
        /// One static builder is shared by every instance for CCC name lookups.
        /// </summary>
        private static readonly CanDescriptionBuilder _CanDescriptionBuilder = new CanDescriptionBuilder();

        #endregion
    }
}
