/*
 * Holds one controller array table as a list of integer entries and moves it in bulk through two
 * BulkSender instances. Upload sends the bare entry names and, when the uploader reports an empty
 * state, parses the replies into Values. Download sends name=value lines built from Values.
 * TableValue links one entry to a SmartTextBox for display and editing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using SyvaZo.Services;
using GeneralComms;
using QualaTix;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using StatusesLib;

namespace FeedbackLib.ErrorMapping
{
    public class TableRange
    {
        readonly Action<string> OnDoneUpload;
        readonly Action<string> OnDoneDownload;
        public string Name { get; }
        public int Size => Values.Count;
        public List<TableValue> Values { get; } = new();
        readonly BulkSender _Uploader = new(true) { SuppressErrorMessage = true };
        readonly BulkSender _Downloader = new(true) { SuppressErrorMessage = true };

        /// <summary>
        /// Entries are 1-based: MaxArrayIndex 3 with mnemonic M gives M[1], M[2] and M[3], while
        /// zero or less gives an empty table. Both senders report progress to the same callback.
        /// </summary>
        public TableRange(MessageData data, Action<int> onProgress, Action<string> doneUpload, Action<string> doneDownload)
        {
            OnDoneUpload = doneUpload;
            OnDoneDownload = doneDownload;
            Name = data.Mnemonic;
            for (var newIndex = 1; newIndex <= data.MaxArrayIndex; newIndex++)
            {
                Values.Add(new TableValue($"{data.Mnemonic}[{newIndex}]"));
            }
            _Uploader.OnDone += DoneUpload;
            _Uploader.OnProgress += onProgress;
            _Downloader.OnDone += (res, state) => { OnDoneDownload(state); };
            _Downloader.OnProgress += onProgress;
        }

        public void Upload(string axis)
        {
            var lst = new List<string>();
            for (var i = 0; i < Size; i++)
            {
                // Axis prefixes the name, so axis A, Name T and Size 2 send AT[1] and AT[2].
                lst.Add($"{axis}{Name}[{i + 1}]");
            }
            _Uploader.Send(lst);
        }

        public void Download(string axis)
        {
            var lst = new List<string>();
            for (var i = 0; i < Size; i++)
            {
                lst.Add($"{axis}{Name}[{i + 1}]={Values[i].Value}");
            }
            _Downloader.Send(lst);
        }

        public void Clear()
        {
            foreach (var val in Values)
            { val.Value = 0; }
        }

        void DoneUpload(List<SyvaZoEventArgs> results, string state)
        {
            // Replies are parsed only when state is empty, and results[i] is written to Values[i]
            // by position. int.Parse throws on a reply that is not an integer, and the
            // OnDoneUpload callback runs in either case.
            if (string.IsNullOrEmpty(state))
            {
                for (var i = 0; i < results.Count; i++)
                {
                    Values[i].Value = int.Parse(results[i].MsgReceived);
                }
            }
            OnDoneUpload(state);
        }
    }

    public class TableValue
    {
        public string Parameter { get; }
        public int Value { get; set; }

        public TableValue(string parameter)
        {
            Parameter = parameter;
        }

        public void InitSTB(SmartTextBox stb)
        {
            stb.SetDoubleValue(Value);
            stb.ToolTip = $"{Parameter}; Error value, in [counts] at the location defined by the table entry (or entries for 2D/3D mapping)";
            stb.Tag = this;
        }

        /// <summary>
        /// The explicit cast truncates toward zero, so 3.7 becomes 3 and -3.7 becomes -3.
        /// </summary>
        public void ApplySTB(SmartTextBox stb) => Value = (int)stb.GetDoubleValue();
    }
}
