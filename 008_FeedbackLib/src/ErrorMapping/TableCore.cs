/*
 * Holds an axis's error-correction tables as one flat list of values and moves them to or from the
 * controller one table at a time. Initialize builds a TableRange per table and appends each
 * table's values in order, so edits address all tables through a single index space. Upload and
 * Download reset the shared counters and start with table 0. Each table's completion callback
 * either stops on error or starts the next table, until the last one raises the done callback.
 * Progress is reported as the count of finished tables' values plus the current table's count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SyvaZo;

namespace FeedbackLib.ErrorMapping
{
	public class TableCore: INotifyPropertyChanged
	{
		private readonly List<TableRange>			_Tables = new List<TableRange>();
		private readonly List<TableValue>			_Values = new List<TableValue>();

		private bool								_InProgress;
		private int									_TotalLen, _PBarValue;
		private string								_Status;

		private int									_TableIdx;
		private string								_Axis;
		private int									_NumDone;
		private string								_Action;

		public Action								OnDoneUpload { get; set; }
		public Action								OnDoneDownload { get; set; }
		public Action<string>						OnError { get; set; }
		/// <summary>
		/// Set by every edit and cleared only after every table has transferred without error.
		/// </summary>
		public bool									DataChanged { get; private set; }

		public int									NumOfTables => _Tables.Count;

		public bool									InProgress
		{
			get
			{
				return _InProgress;
			}
			set
			{
				_InProgress = value;
				OnPropertyChanged("InProgress");
			}
		}

		public int									TotalLen
		{
			get
			{
				return _TotalLen;
			}
			set
			{
				_TotalLen = value;
				OnPropertyChanged("TotalLen");
			}
		}

		public int									PBarValue
		{
			get
			{
				return _PBarValue;
			}
			set
			{
				_PBarValue = value;
				OnPropertyChanged("PBarValue");
			}
		}

		public string								Status
		{
			get
			{
				return _Status;
			}
			set
			{
				_Status = value;
				OnPropertyChanged("Status");
			}
		}

		/// <summary>
		/// Looks up MapTable, then MapTableB, MapTableC and so on, stopping at the first suffix
		/// that returns null. Tables are therefore contiguous in letter order.
		/// </summary>
		public void Initialize()
		{
			_Tables.Clear();

			// first table has no suffix
			_Tables.Add(new TableRange(CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("MapTable"), OnProgress, TableUploaded, TableDownloaded));

			// rest of the tables have suffixes B, C, D, etc.
			for (char c = 'B'; c <= 'Z'; c++)
			{
				var d = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic($"MapTable{c}");

				// no more tables items?
				if (d == null)
					break;

				_Tables.Add(new TableRange(d, OnProgress, TableUploaded, TableDownloaded));
			}

			_Values.Clear();
			foreach (TableRange range in _Tables)
				_Values.AddRange(range.Values);

			// TotalLen equals the sum of all tables' value counts, which is the final PBarValue of
			// a full transfer.
			TotalLen = _Values.Count;
		}

		public void Upload(string axis)
		{
			Pre(axis, "Uploading");
			UploadNext();
		}

		public void Download(string axis)
		{
			Pre(axis, "Downloading");
			DownloadNext();
		}

		/// <summary>
		/// Must run before the first UploadNext or DownloadNext, because Add and OnProgress read
		/// _TableIdx and _NumDone.
		/// </summary>
		private void Pre(string axis, string action)
		{
			_Axis = axis;
			_Action = action;
			_TableIdx = _NumDone = 0;
			PBarValue = 0;
			InProgress = true;
		}

		/// <summary>
		/// start is 1-based: start 1, count 3 returns indices 0 to 2. List.GetRange throws if the
		/// range passes the end.
		/// </summary>
		public List<TableValue> GetValuesRange(int start, int count)
		{
			int idx = start - 1;
			return _Values.GetRange(idx, count);
		}

		/// <summary>
		/// start is 1-based like GetValuesRange, and values are written in order from there.
		/// </summary>
		public void SetValuesRange(int start, List<int> values)
		{
			int idx = start - 1;
			for (int i = 0; i < values.Count; i++)
				_Values[idx + i].Value = values[i];

			DataChanged = true;
		}

		/// <summary>
		/// One list per column, column c written from start + c * colLen.
		/// </summary>
		public void SetValuesRange(int start, List<List<int>> columns, int colLen)
		{
			for (int c = 0; c < columns.Count; c++)
				SetValuesRange(start + c * colLen, columns[c]);
		}

		/// <summary>
		/// startIdx is used directly as a list index. Values are column-major within a layer: with
		/// nRows 4 and nCols 3, layer 1, column 2 begins at startIdx + 12 + 8 = startIdx + 20.
		/// </summary>
		public void Negate(int startIdx, int nRows, int nCols, int nLayers)
		{
			int sliceLen = nRows * nCols;

			for (int iLayer = 0; iLayer < nLayers; iLayer++)
			{
				for (int iCol = 0; iCol < nCols; iCol++)
				{
					int index = startIdx + sliceLen * iLayer + nRows * iCol;
					for (int i = 0; i < nRows; i++)
						_Values[index + i].Value *= -1;
				}
			}

			DataChanged = true;
		}

		public void SetToZero(int startIdx, int nRows, int nCols, int nLayers)
		{
			int sliceLen = nRows * nCols;

			for (int iLayer = 0; iLayer < nLayers; iLayer++)
			{
				for (int iCol = 0; iCol < nCols; iCol++)
				{
					int index = startIdx + sliceLen *iLayer + nRows *iCol;
					for (int i = 0; i < nRows; i++)
						_Values[index + i].Value = 0;
				}
			}

			DataChanged = true;
		}

		public void Invert(int startIdx, int nRows, int nCols, int nLayers, bool enc_1, bool enc_2, bool enc_3)
		{
			// get values as nested lists
			int sliceLen = nRows * nCols;
			// Values are copied into layer, column and row lists first so each reversal works on a
			// full snapshot before anything is written back.
			var vals = new List<List<List<int>>>();

			for (int iLayer = 0; iLayer < nLayers; iLayer++)
			{
				var slice = new List<List<int>>();
				for (int iCol = 0; iCol < nCols; iCol++)
				{
					int index = startIdx + sliceLen * iLayer + nRows * iCol;
					var row = new List<int>();
					for (int i = 0; i < nRows; i++)
						row.Add(_Values[index + i].Value);

					slice.Add(row);
				}
				vals.Add(slice);
			}

			// enc_1 reverses the order of rows within each column, enc_2 reverses the columns
			// within each layer, and enc_3 reverses the layers.
			if (enc_1)
				foreach (var slice in vals)
					foreach (var col in slice)
						col.Reverse();

			if (enc_2)
				foreach (var slice in vals)
					slice.Reverse();

			if (enc_3)
				vals.Reverse();

			// save reordered values
			for (int iLayer = 0; iLayer < nLayers; iLayer++)
			{
				for (int iCol = 0; iCol < nCols; iCol++)
				{
					var col = vals[iLayer][iCol];
					int index = startIdx + sliceLen * iLayer + nRows * iCol;
					for (int i = 0; i < nRows; i++)
						_Values[index + i].Value = col[i];
				}
			}

			DataChanged = true;
		}

		private void UploadNext()
		{
			Add();
			_Tables[_TableIdx].Upload(_Axis);
		}

		private void DownloadNext()
		{
			Add();
			_Tables[_TableIdx].Download(_Axis);
		}

		/// <summary>
		/// With tables of 100 and 50 values, _NumDone is 100 when the second table starts, so
		/// OnProgress(20) sets PBarValue to 120.
		/// </summary>
		private void Add()
		{
			// first table iteration?
			if (_TableIdx > 0)
				_NumDone += _Tables[_TableIdx - 1].Values.Count;
		}

		private void OnProgress(int num)
		{
			Status = $"Progress: {_Action} '{_Tables[_TableIdx].Name}' (table {_TableIdx + 1} / {_Tables.Count})";
			PBarValue = _NumDone + num;
		}

		private void TableUploaded(string state)
		{
			HandleNext(state, UploadNext, OnDoneUpload);
		}

		private void TableDownloaded(string state)
		{
			HandleNext(state, DownloadNext, OnDoneDownload);
		}

		/// <summary>
		/// A non-empty state ends the whole transfer at the current table. The remaining tables are
		/// not sent, and DataChanged is left set.
		/// </summary>
		private void HandleNext(string state, Action onContinue, Action onDone)
		{
			// error occured?
			if (!string.IsNullOrEmpty(state))
			{
				InProgress = false;
				OnError(state);
				return;
			}

			_TableIdx++;

			// table remaining?
			if (_TableIdx < _Tables.Count)
				onContinue();
			// done!
			else
			{
				DataChanged = false;
				InProgress = false;
				onDone?.Invoke();
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		private void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
