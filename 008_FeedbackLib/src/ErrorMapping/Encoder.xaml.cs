/*
 * Edits one source encoder of an error-mapping table: which encoder feeds it, the position of the
 * first entry, the entry count and the gap between entries. EncoderNumber (1, 2 or 3) picks the
 * row, column or layer role and sets the labels, tooltips and on-screen length limit. It must be
 * set before Initialize, because the parameter names Initialize returns carry that number.
 * Initialize fills the encoder list and returns the control bindings, TryValidate checks values
 * against device limits, the index helpers map encoder positions onto the table, and the
 * Read/Write pairs save the same four values as XML or CSV.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using ContentControl = System.Windows.Controls.ContentControl;

namespace FeedbackLib.ErrorMapping {

	public partial class Encoder : UserControl {
		/// <summary>
		/// Raised on a change in any of the three numeric boxes, as wired in the constructor;
		/// changing the encoder combo does not raise it.
		/// </summary>
		public Action OnDataChanged { get; set; }

		/// <summary>
		/// Caps on how many entries of each dimension are shown at once; EncoderNumber copies one
		/// of them into _MaxUiLen, and ClosestIdxByEncRange uses it to keep a full window inside
		/// the table.
		/// </summary>
		public const int    MaxUiRows     = 15;
		public const int    MaxUiColumns  = 10;
		public const int    MaxUiLayers   = 20;

		/// <summary>
		/// Stays 0 until EncoderNumber is set to 1, 2 or 3; with 0 the upper clamp in
		/// ClosestIdxByEncRange lets positions run up to the table's end.
		/// </summary>
		private int _MaxUiLen;
		private int _EncoderNumber;

		public int EncoderNumber {
			get { return _EncoderNumber; }
			set {
				_EncoderNumber = value;
				// Values other than 1, 2 or 3 only store the number and leave the limit, labels
				// and tooltips as they were.
				switch (value) {
					case 1:
						_MaxUiLen                = MaxUiRows;
						LBL_Encoder.Content      = "1'st Encoder:";
						LBL_TableLength.Content  = "# of Rows:";
						CBOX_Encoder.ToolTip     = "MapEncoder[1]; Selects which encoder is used as the source for the mapping (first source for 2D)";
						SITB_StartPosition.ToolTip = "MapStartPos[1]; Defines the encoder position (first encoder for 2D) that refers to the beginning of the table";
						SITB_TableLength.ToolTip = "MapLength[1]; Defines the length of the table, i.e. the number of entries. Number of table rows for 2D mapping";
						SITB_PositionGap.ToolTip = "MapPosGap[1]; Defines the position gap of the source encoder (first source for 2D) between two table entries";
						break;
					case 2:
						_MaxUiLen                = MaxUiColumns;
						LBL_Encoder.Content      = "2'nd Encoder:";
						LBL_TableLength.Content  = "# of Columns:";
						CBOX_Encoder.ToolTip     = "MapEncoder[2]; Selects which encoder is used as the second source for the mapping";
						SITB_StartPosition.ToolTip = "MapStartPos[2]; Defines the second encoder position (for 2D mapping) that refers to the beginning of the table";
						SITB_TableLength.ToolTip = "MapLength[2]; Defines the number of columns in the table for 2D mapping";
						SITB_PositionGap.ToolTip = "MapPosGap[2]; Defines the position gap of the second source encoder (for 2D mapping) between two table entries";
						break;
					case 3:
						_MaxUiLen                = MaxUiLayers;
						LBL_Encoder.Content      = "3'rd Encoder:";
						LBL_TableLength.Content  = "# of Layers:";
						CBOX_Encoder.ToolTip     = "MapEncoder[3]; Selects which encoder is used as the third source for the mapping";
						SITB_StartPosition.ToolTip = "MapStartPos[3]; Defines the third encoder position (for 3D mapping) that refers to the beginning of the table";
						SITB_TableLength.ToolTip = "MapLength[3]; Defines the number of layers in the table for 3D mapping";
						SITB_PositionGap.ToolTip = "MapPosGap[3]; Defines the position gap of the third source encoder (for 3D mapping) between two layers";
						break;
				}
			}
		}

		/// <summary>
		/// Read from the text boxes on each access, so every calculation below uses whatever the
		/// user has currently entered.
		/// </summary>
		public int StartPosition => SITB_StartPosition.Value;

		public int TableLength => SITB_TableLength.Value;

		public int PositionGap => SITB_PositionGap.Value;

		/// <summary>
		/// Snapshot of the three numbers without the encoder choice; IsEqual compares a fresh
		/// snapshot field by field, so a different selected encoder still counts as equal.
		/// </summary>
		internal EncoderData GetEncData() {
			return new EncoderData(StartPosition, TableLength, PositionGap);
		}

		internal bool IsEqual(EncoderData other) {
			return GetEncData().Equals(other);
		}

		//--------------------------------------------------------------------------------


		public Encoder() {
			InitializeComponent();
			SITB_StartPosition.DataChangedEvent += sitb => OnDataChanged?.Invoke();
			SITB_TableLength  .DataChangedEvent += sitb => OnDataChanged?.Invoke();
			SITB_PositionGap  .DataChangedEvent += sitb => OnDataChanged?.Invoke();
		}

		//--------------------------------------------------------------------------------

		public List<MsgToControlArgs> Initialize() {
			// Rebuilds the list from scratch so repeated calls do not duplicate items; index 0 is
			// the unknown entry, matching ComboBoxUnknownIndex below.
			CBOX_Encoder.Items.Clear();
			CBOX_Encoder.Items.Add(new ComboBoxItem {
				Content = DataControlsSync.UnknownStr
			});

			var i = 0;
			var n = 1;
			// Each axis adds two items, main then auxiliary, numbered from 1 so each label's
			// leading number equals its combo index: with two axes the items are unknown, then 1
			// and 2 for the first axis and 3 and 4 for the second.
			for (; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; ++i) {
				var ch = NumbersHelper.ToAxis(i);
				var s = $"{n++} - {ch} axis main encoder";
				CBOX_Encoder.Items.Add(new ComboBoxItem {
					Content = s
				});
				s = $"{n++} - {ch} axis auxiliary encoder";
				CBOX_Encoder.Items.Add(new ComboBoxItem {
					Content = s
				});
			}

			// Binds this encoder's indexed parameters to their controls; index 1, the first real
			// encoder, is the combo's default.
			return new List<MsgToControlArgs> {
				new MsgToControlArgs($"MapEncoder[{EncoderNumber}]" , CBOX_Encoder) { ComboBoxUnknownIndex = 0, ComboBoxDefaultIndex = 1 },
				new MsgToControlArgs($"MapStartPos[{EncoderNumber}]", SITB_StartPosition ),
				new MsgToControlArgs($"MapLength[{EncoderNumber}]"  , SITB_TableLength),
				new MsgToControlArgs($"MapPosGap[{EncoderNumber}]"  , SITB_PositionGap),
			};
		}

		//--------------------------------------------------------------------------------

		public void TryValidate() {
			// Stops at the first bad value by throwing; the table-length name is the current label
			// without its colon, such as '# of Rows'.
			ValidateParam(SITB_StartPosition, "MapStartPos", "Start position");
			ValidateParam(SITB_TableLength,   "MapLength",   (LBL_TableLength.Content as string)?.TrimEnd(':'));
			ValidateParam(SITB_PositionGap,   "MapPosGap",   "Position gap");
		}

		//--------------------------------------------------------------------------------

		public int CalcStartPositionCounts(int encPos) {
			// Snaps an encoder position to a table grid point: with StartPosition 100, PositionGap
			// 10 and encPos 137 the index is 4, giving 100 + 10 × 4 = 140.
			return StartPosition + PositionGap * ClosestIdxByEncRange(encPos);
		}



		/// <summary>
		/// Clamps encPos so that a window of up to _MaxUiLen entries starting at the returned index
		/// stays inside the table, then rounds to the nearest entry; if ervm is given, its
		/// RangeFrom gets the clamped position before rounding. For encoder 1 with StartPosition
		/// 100, TableLength 30 and PositionGap 10, the window is 15 entries and the upper clamp is
		/// 100 + 15 × 10 = 250. So encPos 273 gives 15, encPos 50 gives 0, and encPos 137 gives
		/// round(3.7) = 4.
		/// </summary>
		public int ClosestIdxByEncRange(int encPos, EncRangeViewModel ervm = null) {
			if (encPos < StartPosition) {
				encPos = StartPosition;
			} else {
				var displayedLen = Math.Min(TableLength, _MaxUiLen);
				var maxEnc = StartPosition + (TableLength - displayedLen) * PositionGap;
				if (encPos > maxEnc) {
					encPos = maxEnc;
				}
			}
			if (ervm != null) {
				ervm.RangeFrom = encPos;
			}
			var idx = (int) Math.Round((double) (encPos - StartPosition) / PositionGap);
			// Caps the result at TableLength.
			return Math.Min(TableLength, idx); //strange, but not to break the functionality
		}

		//--------------------------------------------------------------------------------

		private void ValidateParam(SmartIntTextBox sitb, string parameter, string verbatim) {
#pragma warning disable 618
			// Limits are looked up by the plain mnemonic, without this encoder's index.
			var data = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(parameter);
#pragma warning restore 618
			// An unparsable entry or one outside the device range throws, and the message names
			// the encoder label and the field.
			if (!sitb.IsValid || sitb.Value < data.MinValue || sitb.Value > data.MaxValue) {
				throw new ArgumentException(
					$"Invalid {LBL_Encoder.Content} '{verbatim}' value must be between {data.MinValue} and {data.MaxValue}");
			}
		}

		/// <summary>
		/// Writes the displayed texts, so the encoder is stored by its item label rather than by
		/// its combo index.
		/// </summary>
		public void WriteEncoderData(XmlTextWriterExt ext) {
			ext.WriteNode("Encoder"      , CBOX_Encoder.Text            , 2, false);
			ext.WriteNode("StartPosition", SITB_StartPosition.Text      , 2, false);
			ext.WriteNode("TableLength"  , SITB_TableLength.Text        , 2, false);
			ext.WriteNode("PositionGap"  , SITB_PositionGap.Text        , 2, false);
		}

		public void ReadEncoderData(XmlNode node) {
			// A missing key throws KeyNotFoundException, and fields assigned before that key keep
			// their new values.
			var dict = XmlTextWriterExt.GetAllNamesToInnerTextDict(node.ChildNodes);
			XmlFileHandler.SetComboIndexByText(CBOX_Encoder, dict["Encoder"]);
			SITB_StartPosition.Text = dict["StartPosition"];
			SITB_TableLength  .Text = dict["TableLength"];
			SITB_PositionGap  .Text = dict["PositionGap"];
		}

		public void WriteEncoderDataCsv(StreamWriter sw) {
			// The same four keys as the XML file, one "key,value" line each.
			sw.WriteLine($"Encoder,{CBOX_Encoder.Text}");
			sw.WriteLine($"StartPosition,{SITB_StartPosition.Text}");
			sw.WriteLine($"TableLength,{SITB_TableLength.Text}");
			sw.WriteLine($"PositionGap,{SITB_PositionGap.Text}");
		}

		public void ReadEncoderDataCsv(Dictionary<string, string> dict) {
			// Takes the key-to-value pairs of the lines WriteEncoderDataCsv writes; a missing key
			// throws as in ReadEncoderData.
			XmlFileHandler.SetComboIndexByText(CBOX_Encoder, dict["Encoder"]);
			SITB_StartPosition.Text = dict["StartPosition"];
			SITB_TableLength  .Text = dict["TableLength"];
			SITB_PositionGap  .Text = dict["PositionGap"];
		}
	}

	/// <summary>
	/// Value holder for the three numeric encoder settings, compared field by field.
	/// </summary>
	internal class EncoderData : IEquatable<EncoderData> {
		public int StartPosition { get; }
		public int TableLength { get; }
		public int PositionGap { get; }

		public EncoderData(int startPosition, int tableLength, int positionGap) {
			StartPosition = startPosition;
			TableLength = tableLength;
			PositionGap = positionGap;
		}

		//------------------------------------------------------------------------------
		public bool Equals(EncoderData other) {
			return StartPosition == other.StartPosition && TableLength == other.TableLength &&
			       PositionGap == other.PositionGap;
		}
	}
}
