/*
 * Reads a writable array parameter from a drive axis into a CSV or parameter file, and sends such
 * a file back to the same axis or another one. Connect fills the array list, Upload builds one
 * indexed request per element for the upload BulkSender, and DoneUpload writes the replies to the
 * chosen file. BrowseDL parses and checks a file into _ParamsDL, which Download then sends through
 * the download BulkSender, and DoneDownload reports the outcome. The whole page is disabled from
 * each Send until the matching done callback re-enables it, so the buttons cannot start a second
 * batch while one is running.
 */
using static SyvaZo.CommAPIWrapper;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using QualaTix;
using ParametersLib;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using PCSuiteControls;
using System.Windows.Threading;

namespace PCSuite
{
    public partial class Manage_Arrays : StyledUserControl, GeneralServices.Interfaces.IMainTool
    {
        /// <summary>
        /// Each sender takes a list of requests as one batch and reports the replies, or a failure
        /// state, through its OnDone event.
        /// </summary>
        private readonly BulkSender _Upload = new BulkSender(true);
        private readonly BulkSender _Download = new BulkSender(true);

        /// <summary>
        /// Ready-to-send "axis+mnemonic[index]=value" lines built by ReadCSV_File or ReadPAR_File;
        /// null means no valid file is loaded, and Download refuses to run in that case.
        /// </summary>
        private List<string> _ParamsDL = null;

        /// <summary>
        /// Number of header lines at the top of a CSV file (version, mnemonic, axis, column
        /// titles); data rows start at this zero-based line index.
        /// </summary>
        private const int CSV_HeaderLen = 4;
        /// <summary>
        /// Written into every CSV header; on load, files with a higher version are rejected and
        /// equal or lower ones are accepted.
        /// </summary>
        private readonly Version _CsvFileVer = new Version(1, 0, 0);

        private const string Filter = "Comma separated values|*.csv|Parameters file|*.par";

        private string ToolNameL { get { return "Arrays"; } }

        /// <summary>
        /// These return null while nothing is selected, and Upload and Download check for null
        /// before use.
        /// </summary>
        private string ArrayUL { get { return CBOX_ArraysUL.SelectedItem?.ToString(); } }

        private string AxisUL { get { return CBOX_AxisUL.SelectedItem?.ToString(); } }

        private string AxisDL { get { return CBOX_AxisDL.SelectedItem?.ToString(); } }

        /// <summary>
        /// Starts disabled, because the combos stay empty until Connect fills them.
        /// </summary>
        public Manage_Arrays()
        {
            InitializeComponent();
            Enable(false);

            // Shows the valid index range of the chosen array, for example "1 - 100" when
            // MaxArrayIndex is 100, or "NA" when nothing is selected.
            CBOX_ArraysUL.SelectionChanged += (s, e) => { TBLOCK_RangeUL.Text = ArrayUL == null ? "NA" : string.Format("1 - {0}", MessagesContainer.GetDataFromMnemonic(ArrayUL).MaxArrayIndex); };
            BTN_BrowseUL.Click += (s, e) => BrowseUL();
            BTN_Upload.Click += (s, e) => Upload();
            _Upload.OnDone += DoneUpload;

            BTN_BrowseDL.Click += (s, e) => BrowseDL();
            BTN_Download.Click += (s, e) => Download();
            _Download.OnDone += DoneDownload;
        }

        /// <summary>
        /// Offers only writable, non-command parameters with at least 10 indexes, leaves out
        /// several mnemonic prefix families, and sorts the names.
        /// </summary>
        public void Connect(string axis)
        {
            var masters = new List<string>();
            foreach (var m in MessagesContainer.MnemonicAsIsToData)
            {
                if (!m.Value.ReadOnly && !m.Value.IsCommand && m.Value.MaxArrayIndex >= 10 &&
                    !m.Value.Mnemonic.StartsWith("ChooseAxis") &&
                    !m.Value.Mnemonic.StartsWith("DebugData") &&
                    !m.Value.Mnemonic.StartsWith("ECAM") &&
                    !m.Value.Mnemonic.StartsWith("Offline") &&
                    !m.Value.Mnemonic.StartsWith("RecParam") &&
                    !m.Value.Mnemonic.StartsWith("Prog"))
                    masters.Add(m.Key);
            }
            masters.Sort();

            LBL_AxisUL.Content = Local.Format(Local.Manage_Arrays_SelectAxis, AxisHelper.AxisPostfix);
            LBL_AxisDL.Content = AxisHelper.AxisPostfixUpper + ":";
            CHECKB_OtherAxis.Content = Local.Format(Local.Manage_Arrays_DownloadToOtherAxis, AxisHelper.AxisPostfix);
            
            AxisHelper.InitAxisCombo(CBOX_AxisUL, -1);
            AxisHelper.InitAxisCombo(CBOX_AxisDL, -1);

            CBOX_ArraysUL.ItemsSource = masters;
            Enable(true);
        }

        public void Disconnect()
        {
            Enable(false);

            CBOX_AxisUL.Items.Clear();
            CBOX_AxisDL.Items.Clear();

            // Clearing the source also clears the selection, so the range text falls back to "NA".
            CBOX_ArraysUL.ItemsSource = null;
        }

        /// <summary>
        /// Asks for confirmation only when IsDataChanged reports changes; it always returns false
        /// here, so leaving the page is always allowed.
        /// </summary>
        public bool IsCanExitPage()
        {
            if (IsDataChanged())
                return ModalDialogHandler.Instance.Show(ParametersHandler.ToolNameL, Local.Confirm_Cancel, EDialogTheme.Question, Local.Yes, Local.No);
            return true;
        }

        public bool IsDataChanged()
        {
            return false;
        }

        public bool IsAllowedConnected()
        {
            return true;
        }

        public bool DoShowCommunicationCombo()
        {
            return true;
        }

        public bool DoShowGeneralButtons()
        {
            return true;
        }

        public bool DoShowAxisCombo()
        {
            return false;
        }

        public void AxisChanged(string axis)
        {
        }

        public void ViewChanged(string newView)
        {
        }

        private void BrowseUL()
        {
            // Only records the target path; the file is written later in DoneUpload, and a
            // cancelled dialog keeps the previous path.
            var fileName = BrowseDlgHelper.GetFileSave(Filter, "Manage_Arrays_Upload");
            if (!string.IsNullOrEmpty(fileName))
            {
                TBLOCK_FileUL.Text = fileName;
            }
        }
        /// <summary>
        /// Every validation failure is thrown as an exception and shown in the single generic error
        /// dialog in the catch block.
        /// </summary>
        private void Upload()
        {
            try
            {
                if (ArrayUL == null)
                    throw new Exception(Local.ManageArrays_Error_SelectArrayToUpload);

                if (AxisUL == null)
                    throw new Exception(Local.ManageArrays_Error_SelectAxis);

                if (string.IsNullOrEmpty(TBLOCK_FileUL.Text))
                    throw new Exception(Local.ManageArrays_Error_SelectTargetFile);

                var msgData = MessagesContainer.GetDataFromMnemonic(ArrayUL);
                int fromIdx = 1;
                int toIdx = msgData.MaxArrayIndex;
                // From must be at least 1 and strictly less than To, and To must not exceed
                // MaxArrayIndex; for example, 5 to 5 is rejected and 5 to 8 reads four elements.
                if (RB_IndexRangeUL.IsChecked == true)
                {
                    if ((SITB_FromUL.Value < 1) || (SITB_FromUL.Value >= SITB_ToUL.Value))
                        throw new Exception(Local.ManageArrays_Error_FromIndexOutOfRange);

                    if (SITB_ToUL.Value > msgData.MaxArrayIndex)
                        throw new Exception(Local.ManageArrays_Error_ToIndexOutOfRange);

                    fromIdx = SITB_FromUL.Value;
                    toIdx = SITB_ToUL.Value;
                }

                // Choosing Cancel on the overwrite question returns before anything is sent, and
                // the page stays enabled.
                if (File.Exists(TBLOCK_FileUL.Text) &&
                    ModalDialogHandler.Instance.Show(ToolNameL, Local.ManageArrays_Error_FileExists, EDialogTheme.Question, Local.Yes, Local.Cancel) == false)
                    return;

                // Builds one request per index; for axis "A", mnemonic "X" and range 2 to 4 this
                // gives "AX[2]", "AX[3]" and "AX[4]".
                var toUpload = new List<string>();
                for (int i = fromIdx; i <= toIdx; i++)
                    toUpload.Add(string.Format("{0}{1}[{2}]", AxisUL, msgData.Mnemonic, i));

                Enable(false);
                _Upload.Send(toUpload);

            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, Local.Format(Local.ManageArrays_Error_Generic, ex.Message));
            }
        }
        /// <summary>
        /// A non-empty state means the batch failed, so no file is written.
        /// </summary>
        private void DoneUpload(List<SyvaZoEventArgs> results, string state)
        {
            Enable(true);
            if (!string.IsNullOrEmpty(state))
            {
                ModalDialogHandler.Instance.Show(ToolNameL, Local.Format(Local.ManageArrays_Error_Uploading, state));
                return;
            }

            // Runs on the control's dispatcher because it reads the file TextBlock and the current
            // combo selections.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                try
                {
                    var ext = System.IO.Path.GetExtension(TBLOCK_FileUL.Text).ToLower();
                    if (ext == ".csv")
                    using (var file = new StreamWriter(TBLOCK_FileUL.Text))
                    {
                        // The four header lines match CSV_HeaderLen and the order in which
                        // ReadCSV_File reads them; the mnemonic and axis come from the combos as
                        // they are at save time.
                        file.WriteLine($"//File version,{_CsvFileVer}");
                        file.WriteLine("//Mnemonic," + ArrayUL);
                        file.WriteLine("//Axis," + AxisUL);
                        file.WriteLine("//Index,Value");

                        // Each row holds the index taken from the sent request and the raw reply
                        // text, in the order the results were returned.
                        foreach (var param in results)
                            file.WriteLine(string.Format("{0},{1}", MnemonicHelper.ArrayIndex(param.MsgSent), param.MsgReceived));
                    }
                    else if (ext == ".par")
                    using (var file = new StreamWriter(TBLOCK_FileUL.Text))
                    {
                        // Writes lines in the "request=reply" form that ReadPAR_File parses back.
                        foreach (var param in results)
                            file.WriteLine(param.MsgSent + "=" + param.MsgReceived);
                    }
                    else
                        throw new Exception(ext + Local.FileTypeNotSupported);

                    ModalDialogHandler.Instance.Show(ToolNameL, Local.ManageArrays_Info_UploadCompleted, EDialogTheme.Info);
                }
                catch (Exception ex)
                {
                    ModalDialogHandler.Instance.Show(ToolNameL, Local.Format(Local.ManageArrays_Error_SavingUploadedData, ex.Message));
                }
            }));
        }

        /// <summary>
        /// The display fields are filled only after the whole file has parsed without error.
        /// </summary>
        private void BrowseDL()
        {
            var fileName = BrowseDlgHelper.GetFileOpen(Filter, "Manage_Arrays_Download");
            if (string.IsNullOrEmpty(fileName))
                return;

            try
            {
                var lines = File.ReadAllLines(fileName);
                string mnemonic, axis;
                int startIdx, endIdx;

                var ext = System.IO.Path.GetExtension(fileName).ToLower();
                // Lower-casing the extension lets ".CSV" and ".Par" pick the same parser.
                if (ext == ".csv")
                {
                    ReadCSV_File(lines, out mnemonic, out axis, out startIdx, out endIdx);
                }
                else if (ext == ".par")
                {
                    ReadPAR_File(lines, out mnemonic, out axis, out startIdx, out endIdx);
                }
                else
                    throw new Exception(ext + Local.FileTypeNotSupported);

                TBLOCK_FileDL.Text = fileName;
                TBLOCK_ParamDL.Text = mnemonic;
                TBLOCK_RangeDL.Text = string.Format("{0} - {1}", startIdx, endIdx);
                TBLOCK_AxisDL.Text = axis;
                TBOX_FileContentDL.Text = string.Join(Environment.NewLine, lines);
            }
            catch (Exception ex)
            {
                // Any failure, even one halfway through parsing, resets _ParamsDL to null, so a
                // partly read list can never be sent.
                _ParamsDL = null;
                TBLOCK_FileDL.Text = "";
                TBLOCK_ParamDL.Text = "";
                TBLOCK_RangeDL.Text = "";
                TBLOCK_AxisDL.Text = "";
                TBOX_FileContentDL.Text = "";

                ModalDialogHandler.Instance.Show(ToolNameL, Local.Format(Local.ManageArrays_Error_Generic, ex.Message));
            }
        }

        /// <summary>
        /// Expects four header lines of the form "label,value", followed by "index,value" rows with
        /// consecutive indexes.
        /// </summary>
        private void ReadCSV_File(string[] lines, out string mnemonic, out string axis, out int startIdx, out int endIdx)
        {
            // At least one data row must follow the header.
            if (lines.Length < (CSV_HeaderLen + 1))
                throw new Exception(Local.ManageArrays_Error_UnexpectedHeaderLength);

            // Takes the text after the first comma; a header line without a comma throws here, and
            // BrowseDL reports the error.
            var fileVer = Version.Parse(lines[0].Split(',')[1]);
            if (fileVer > _CsvFileVer)
                throw new Exception(Local.Format(Local.ManageArrays_Error_FileVersionNewer, fileVer, _CsvFileVer));

            mnemonic = lines[1].Split(',')[1];
            var data = MessagesContainer.GetDataFromMnemonic(mnemonic);
            if (data == null)
                throw new Exception(Local.Format(Local.ManageArrays_Error_ParameterUnsupported, mnemonic));

            // The axis text is taken as written and is not checked against the axis list.
            axis = lines[2].Split(',')[1];

            startIdx = -1;
            endIdx = -1;
            _ParamsDL = new List<string>();
            //Read all data starting line CSV_HeaderLen
            for (int i = CSV_HeaderLen; i < lines.Length; i++)
            {
                var line = lines[i].Split(',');
                if (line.Length != 2)
                    throw new Exception(Local.Format(Local.ManageArrays_Error_InvalidLine, lines[i]));

                int index;
                if (!int.TryParse(line[0], out index))
                    throw new Exception(Local.Format(Local.ManageArrays_Error_InvalidIndex, line[0]));

                if (index < 1 || index > data.MaxArrayIndex)
                    throw new Exception(Local.Format(Local.ManageArrays_Error_IndexOutOfRange, line[0]));

                _ParamsDL.Add(string.Format("{0}{1}[{2}]={3}", axis, mnemonic, index, line[1]));
                // The first row sets both ends of the range, and each later row must be exactly
                // one more; rows 3, 4, 5 give 3 - 5, while 3, 5 throws.
                if (i == CSV_HeaderLen)
                    startIdx = endIdx = index;
                else if (++endIdx != index)
                    throw new Exception(Local.ManageArrays_Error_UnexpectedIndexRange);
            }
        }
        /// <summary>
        /// Uses the first parameter line to fix the axis, mnemonic and start index that every later
        /// line must follow.
        /// </summary>
        private void ReadPAR_File(string[] fLines, out string mnemonic, out string axis, out int startIdx, out int endIdx)
        {
            _ParamsDL = new List<string>();
            foreach (var l in fLines)
            {
                // Blank lines and lines starting with "//" are skipped.
                if (!string.IsNullOrEmpty(l) && !l.StartsWith("//"))
                    _ParamsDL.Add(l);
            }
            if (_ParamsDL.Count < 1)
                throw new Exception(Local.ManageArrays_Error_FileContainsNoParameters);

            if (!MnemonicHelper.SplitMessage(_ParamsDL[0], out axis, out mnemonic, out startIdx))
                throw new Exception(Local.Format(Local.ManageArrays_Error_InvalidParameterFormat, _ParamsDL[0]));

            var data = MessagesContainer.GetDataFromMnemonic(mnemonic);
            if (data == null)
                throw new Exception(Local.Format(Local.ManageArrays_Error_ParameterUnsupported, mnemonic));

            if (startIdx < 1 || startIdx > data.MaxArrayIndex)
                throw new Exception(Local.Format(Local.ManageArrays_Error_IndexOutOfRange, _ParamsDL[0]));

            endIdx = startIdx;
            string l_axis, l_mnemonic;
            int l_idx;
            // Every later entry must name the same axis and mnemonic and carry the next index; a
            // start of 7 followed by 8 and 9 passes, while 7 followed by 9 throws.
            for (int i = 1; i < _ParamsDL.Count; i++)
            {
                if (!MnemonicHelper.SplitMessage(_ParamsDL[i], out l_axis, out l_mnemonic, out l_idx))
                    throw new Exception(Local.Format(Local.ManageArrays_Error_InvalidParameterFormat, _ParamsDL[i]));

                if (l_axis != axis || l_mnemonic != mnemonic)
                    throw new Exception(Local.Format(Local.ManageArrays_Error_FileParametersMismatch, _ParamsDL[i]));

                ++endIdx;
                if (endIdx != l_idx)
                    throw new Exception(Local.Format(Local.ManageArrays_Error_UnexpectedIndexRange));

                // Only the upper bound needs checking here, because the indexes climb one at a
                // time from a start that is already at least 1.
                if (l_idx > data.MaxArrayIndex)
                    throw new Exception(Local.Format(Local.ManageArrays_Error_IndexOutOfRange, _ParamsDL[i]));
            }
        }
        private void Download()
        {
            try
            {
                if (_ParamsDL == null)
                    throw new Exception(Local.ManageArrays_Error_SelectFileToDownload);

                var toSend = _ParamsDL;
                if (CHECKB_OtherAxis.IsChecked == true)
                {
                    if (AxisDL == null)
                        throw new Exception(Local.ManageArrays_Error_SelectAxisToDownload);

                    // Replaces the first character of each line with the selected axis and keeps
                    // the rest, so "A" + "X[3]=5" becomes AxisDL + "X[3]=5". A copy is changed,
                    // so later downloads of the same loaded file start from the file's own axis.
                    toSend = new List<string>();
                    for (int i = 0; i < _ParamsDL.Count; i++)
                        toSend.Add(AxisDL + _ParamsDL[i].Substring(1));
                }

                Enable(false);
                // The page is disabled here and re-enabled in DoneDownload.
                _Download.Send(toSend);
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, Local.Format(Local.ManageArrays_Error_Generic, ex.Message));
            }
        }
        /// <summary>
        /// Only the state is checked; the individual replies in results are not inspected.
        /// </summary>
        private void DoneDownload(List<SyvaZoEventArgs> results, string state)
        {
            Enable(true);
            if (!string.IsNullOrEmpty(state))
            {
                ModalDialogHandler.Instance.Show(ToolNameL, Local.Format(Local.ManageArrays_Error_Downloading, state));
                return;
            }

            ModalDialogHandler.Instance.Show(ToolNameL, Local.ManageArrays_Info_DownloadCompleted, EDialogTheme.Info);
        }

        /// <summary>
        /// Goes through Dispatcher.Invoke so the constructor, button handlers and sender callbacks
        /// can all call it; setting IsEnabled on the control also disables every child control.
        /// </summary>
        private void Enable(bool isEnabled)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => IsEnabled = isEnabled));
        }
    }
}
