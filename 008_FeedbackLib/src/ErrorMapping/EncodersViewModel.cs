/*
 * Holds the state of three encoder rows for the error-table screen and derives shared flags from
 * them. Setting NumOfEncoders enables the first N rows and rewrites TableHeader. SetNeedRanges
 * takes a snapshot of the encoder data and decides which enabled rows need a range.
 * SetInitialPositions later reloads start positions only when that snapshot differs. Any RangeFrom
 * write in a row reports back through OnRangeModified and sets TableRangeModified, so loading code
 * clears the flag afterwards.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace FeedbackLib.ErrorMapping
{
    public class EncodersViewModel: INotifyPropertyChanged
    {
        #region - Fields -
        int _NumOfEncoders;
        string _TableHeader;
        bool _TableRangeModified;
        bool _TableStructModified;

        /// <summary>
        /// Always exactly three rows, built in the constructor; Enc_1 to Enc_3 index straight into
        /// it.
        /// </summary>
        readonly List<EncRangeViewModel> _Encoders;
        /// <summary>
        /// Snapshot from the last SetNeedRanges call; it stays null until then, which makes
        /// SetInitialPositions load every start position.
        /// </summary>
        List<EncoderData> _LastData;
        #endregion

        #region - Properties -

        public EncRangeViewModel Enc_1 { get { return _Encoders[0]; } }
        public EncRangeViewModel Enc_2 { get { return _Encoders[1]; } }
        public EncRangeViewModel Enc_3 { get { return _Encoders[2]; } }

        public int NumOfEncoders 
        {
            get { return _NumOfEncoders; }
            // Example: 2 enables Enc_1 and Enc_2, disables Enc_3 and puts "1'st and 2'nd" in the
            // header; any value above 3 disables all three rows.
            set 
            { 
                _NumOfEncoders = value;
                Enc_1.Enabled = (value > 0) && !(value > 3);
                Enc_2.Enabled = (value > 1) && !(value > 3);
                Enc_3.Enabled = (value > 2) && !(value > 3);

                string x;
                switch (value)
                {
                    case 1: x = "1'st"; break;
                    case 2: x = "1'st and 2'nd"; break;
                    default: x = "1'st, 2'nd and 3'rd"; break;
                }
                TableHeader = "CorrectedPosition ('Pos') = EncoderReading ('PosBeforeMap') + ErrorFromTable(" + x + " encoder readings). All in [counts];";
            }
        }
        /// <summary>
        /// Computed from the rows, so it raises no notification of its own; SetNeedRanges raises it
        /// after changing NeedRange.
        /// </summary>
        public bool Enc_Any_NeedRange { get { return _Encoders.Any(d => d.NeedRange); } }

        public string TableHeader
        {
            get { return _TableHeader; }
            set
            {
                _TableHeader = value;
                OnPropertyChanged("TableHeader");
            }
        }
        public bool TableRangeModified
        {
            get { return _TableRangeModified; }
            set
            {
                _TableRangeModified = value;
                OnPropertyChanged("TableRangeModified");
            }
        }
        public bool TableStructModified
        {
            get { return _TableStructModified; }
            set
            {
                _TableStructModified = value;
                OnPropertyChanged("TableStructModified");
            }
        }
        #endregion

        #region - Commands -
        public ICommand ConfigTableCommand { get; set; }
        public ICommand UpdateVisTableCommand { get; set; }
        public ICommand InvertEncodersCommand { get; set; }
        public ICommand NegateTableCommand { get; set; }
        public ICommand ClearTableCommand { get; set; }
        #endregion

        #region - Events -
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region - Constructor -
        public EncodersViewModel()
        {
            _Encoders = new List<EncRangeViewModel> { new EncRangeViewModel(), new EncRangeViewModel(), new EncRangeViewModel() };
            // Any RangeFrom write in a row, including the ones made by SetRangeFrom, marks the
            // table range as modified.
            foreach (EncRangeViewModel d in _Encoders)
                d.OnRangeModified += () =>
                {
                    TableRangeModified = true;
                };
        }
        #endregion

        #region - Set From Outer Source -
        public void SetInitialPositions(Encoder enc1, Encoder enc2, Encoder enc3)
        {
            // Compares each encoder with its snapshot entry; the start positions are rewritten
            // only if one differs or no snapshot exists yet.
            if (_LastData == null || !enc1.IsEqual(_LastData[0]) || !enc2.IsEqual(_LastData[1]) || !enc3.IsEqual(_LastData[2]))
            {
                SetRangeFrom(enc1, enc2, enc3);
            }
            // Cleared after loading because SetRangeFrom has just set it through the row
            // callbacks, so the loaded values count as unmodified.
            TableRangeModified = false;
        }
        public void SetRangeFrom(Encoder enc1, Encoder enc2, Encoder enc3)
        {
            // Each row passes through -1 before its start position, so every row raises its
            // RangeFrom notification and OnRangeModified twice.
            foreach (EncRangeViewModel d in _Encoders)
            {
                d.RangeFrom = -1;
            }

            Enc_1.RangeFrom = enc1.StartPosition;
            Enc_2.RangeFrom = enc2.StartPosition;
            Enc_3.RangeFrom = enc3.StartPosition;
        }
        public void SetNeedRanges(Encoder enc1, Encoder enc2, Encoder enc3)
        {
            // Kept for the comparison in SetInitialPositions.
            _LastData = new List<EncoderData> { enc1.GetEncData(), enc2.GetEncData(), enc3.GetEncData() };
            // A row needs a range only when it is enabled and its table length is above its own
            // threshold, so NumOfEncoders must already be set for the right result.
            Enc_1.NeedRange = Enc_1.Enabled && enc1.TableLength > 15;
            Enc_2.NeedRange = Enc_2.Enabled && enc2.TableLength > 10;
            Enc_3.NeedRange = Enc_3.Enabled && enc3.TableLength > 20;
            OnPropertyChanged("Enc_Any_NeedRange");
        }
        #endregion

        #region - Private methods -
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
