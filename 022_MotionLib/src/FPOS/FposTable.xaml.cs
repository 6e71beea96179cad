/*
 * Holds an editable grid of integer position targets, numbers the rows, and turns the targets into
 * queue-push command strings sent in batches. GetFirstBatch resets a read cursor that GetNextBatch
 * then continues from; when cyclic usage is on, the cursor wraps so the batches repeat the list.
 * The list round-trips through a comma-separated string saved to XML next to the cyclic flag. Row
 * numbers come from a static counter on PosTableItem that Clear, Renumerate and the item
 * constructors all share, so every insert or delete ends with Renumerate.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Text;
using System.ComponentModel;
using GeneralServices;
using System;

namespace MotionLib.FPOS
{
    public partial class FposTable : INotifyPropertyChanged
    {
        private bool _CyclicListUsage;
        public bool CyclicListUsage { get => _CyclicListUsage; set { _CyclicListUsage = value; OnPropertyChanged("CyclicListUsage"); } }

        public BindingList<PosTableItem> PosTargets { get; } = new BindingList<PosTableItem>();

        private PosTableItem _SelectedTarget;
        public PosTableItem SelectedTarget { get => _SelectedTarget; set { _SelectedTarget = value; OnPropertyChanged("SelectedTarget"); } }

        public FposTable()
        {
            InitializeComponent();
            DataContext = this;

            // Once the grid has loaded, column 1's auto-sized width becomes its minimum and the
            // column then takes the remaining space, so it can grow but never shrinks below its
            // first width.
            DGRID_Table.Loaded += (s, e) =>
            {
                DataGridColumn col = DGRID_Table.Columns[1];
                col.MinWidth       = col.ActualWidth;
                col.Width          = new DataGridLength(1, DataGridLengthUnitType.Star);
            };
        }

        /// <summary>
        /// Index of the next target to send; it persists between batch calls so each batch
        /// continues where the last stopped.
        /// </summary>
        private int _NextTrgtIdx;

        public List<string> GetFirstBatch(string axis, int maxBuff, int freeBuff)
        {
            _NextTrgtIdx = 0; // new batch
            return GetBatch(axis, maxBuff, freeBuff);
        }
        public List<string> GetNextBatch(string axis, int maxBuff, int freeBuff)
        {
            return GetBatch(axis, maxBuff, freeBuff);
        }

        public void Clear()
        {
            CommitIfEditing();

            // Zero makes the next created item number 1, because the constructors pre-increment
            // the counter.
            PosTableItem.Counter = 0;
            PosTargets.Clear();
        }

        public void CommitIfEditing()
        {
            IEditableCollectionView View = DGRID_Table.Items;

            if (View.IsAddingNew || View.IsEditingItem)
            {
                // A row that fails validation cannot be committed, so its pending edit is
                // cancelled instead and the uncommitted values are discarded.
                if (!DGRID_Table.CommitEdit(DataGridEditingUnit.Row, exitEditingMode: true) /*commit doesn't work if cell/row not validated*/)
                    DGRID_Table.CancelEdit(DataGridEditingUnit.Row);
            }
        }

        public void FillFromCSV(string table)
        {
            Clear();

            // Commas and newlines both separate values, and empty tokens are dropped, so the
            // trailing comma that GetCSV_Table writes adds no item; e.g. "10,20," gives targets 10
            // and 20 numbered 1 and 2. A non-integer token throws and leaves only the targets
            // parsed before it.
            string[] items = table.Split(new[] { ',', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < items.Length; i++)
            {
                PosTargets.Add(new PosTableItem(int.Parse(items[i])));
            }
        }

        public void ReadFromXml(string root, SyvaZo.Services.XmlHandler reader)
        {
            // Only the first node matching each name is read; bool.Parse accepts the
            // "True"/"False" text that WriteToXml writes.
            var cyclic = reader.GetXmlNodeByName(root + "/CyclicListUsage");
            CyclicListUsage = bool.Parse(cyclic[0].InnerText);

            var list = reader.GetXmlNodeByName(root + "/PosTargets");
            FillFromCSV(list[0].InnerText);
        }

        public StringBuilder GetCSV_Table()
        {
            StringBuilder builder = new StringBuilder();

            foreach (PosTableItem item in PosTargets)
                builder.Append(item.Target.ToString()).Append(',');

            return builder;
        }

        public void WriteToXml(XmlTextWriterExt writer)
        {
            writer.WriteNode("CyclicListUsage", CyclicListUsage.ToString(), 1, false);
            writer.WriteNode("PosTargets",      GetCSV_Table().ToString(), 1, false);
        }

        private void InsertBefore_Click(object sender, RoutedEventArgs e)
        {
            CommitIfEditing();

            int idx = PosTargets.IndexOf(SelectedTarget);
            // With nothing selected, IndexOf returns -1 and nothing is inserted.
            if (idx < 0 || idx >= PosTargets.Count)
                return;

            int val = 0;
            // Between two rows the new value is their rounded midpoint; e.g. neighbours 100 and
            // 205 give 152.5, which Math.Round's default to-even rounding makes 152. Inserting
            // before the first row uses 0.
            if (idx > 0 && idx < PosTargets.Count)
                val = (int)Math.Round((PosTargets[idx - 1].Target + PosTargets[idx].Target)/2.0);

            var newItem = new PosTableItem(val);
            PosTargets.Insert(idx, newItem);
            SelectedTarget = newItem;
            Renumerate();
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            CommitIfEditing();
            PosTargets.Remove(SelectedTarget);
            Renumerate();
        }

        private void Renumerate()
        {
            // Assigns 1..Count in list order, then steps back once so Counter ends equal to Count
            // and the next row created by the grid gets Count+1.
            PosTableItem.Counter = 1;
            while (PosTableItem.Counter <= PosTargets.Count)
            {
                PosTargets[PosTableItem.Counter-1].Renumerate(PosTableItem.Counter);
                PosTableItem.Counter++;
            }
            PosTableItem.Counter--;
        }

        private List<string> GetBatch(string axis, int maxBuff, int freeBuff)
        {
            // Batch size is bounded by both the queue size and its free slots; e.g. maxBuff 16 and
            // freeBuff 5 allow at most 5 commands.
            int maxSize = Math.Min(maxBuff, freeBuff);

            List<string> batch = new List<string>();
            string command = axis + "FIFOPosPush,";
            while (batch.Count < maxSize && _NextTrgtIdx < PosTargets.Count)
            {
                // Each entry is the axis, then "FIFOPosPush,", then the target; e.g. axis "X" and
                // target 1500 give "XFIFOPosPush,1500".
                batch.Add(String.Format("{0}{1}", command, PosTargets[_NextTrgtIdx++].Target));

                // Wrapping the cursor back to 0 means the loop ends only at maxSize, so a cyclic
                // list fills every batch; e.g. with 3 targets and maxSize 5 the batch holds rows
                // 1,2,3,1,2. An empty list never enters the loop, so the modulo never divides by
                // zero.
                if (CyclicListUsage)
                    _NextTrgtIdx %= PosTargets.Count;
            }

            return batch;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName) { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); }
    }

    public class PosTableItem : INotifyPropertyChanged
    {
        private int _Number;
        public int Number { get => _Number; private set { _Number = value; OnPropertyChanged("Number"); } }
        public int Target { get; set; }

        public string TargetTooltip => String.Format("Position target in [counts], for cycle {0}", Number);

        internal static int Counter { get; set; }

        /// <summary>
        /// Parameterless constructor used when the grid adds a new row; the row takes the next
        /// number from Counter and starts with target 0.
        /// </summary>
        public PosTableItem()
        { Number = ++Counter; }

        internal PosTableItem(int target)
        {
            Number = ++Counter;
            Target = target;
        }

        internal void Renumerate(int number)
        {
            Number = number;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName) { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); }
    }
}
