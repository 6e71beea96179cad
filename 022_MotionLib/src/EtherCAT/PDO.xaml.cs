/*
 * Reads four PDO mapping objects one after another and shows their entries as grid rows. Refresh
 * disables the panel and starts with the first item. Each item reports back through OnDoneRefresh,
 * and DoneRefresh then stops on the first error, moves _Idx on to the next item, or builds the
 * display list after the last item. _Idx also acts as a busy marker: a nonzero value makes Refresh
 * return, and Enable resets it to 0 whenever a sequence ends. Error, ErrorText and PDOs raise
 * change notifications through SetProperty.
 */
using GeneralComms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace MotionLib.EtherCAT
{
    public partial class PDO : INotifyPropertyChanged
    {
        private bool _Error;
        public bool Error { get => _Error; set => SetProperty(ref _Error, value); }

        private string _ErrorText;
        public string ErrorText { get => _ErrorText; set => SetProperty(ref _ErrorText, value); }

        private List<object> _PDOs;
        public List<object> PDOs { get => _PDOs; set => SetProperty(ref _PDOs, value); }

        /// <summary>
        /// Position in the refresh sequence; Enable resets it to 0 when a sequence ends.
        /// </summary>
        private int _Idx;

        private readonly List<PDO_Item> _PDO_Items;

        public PDO(bool isRx)
        {
            InitializeComponent();

            _PDO_Items = new List<PDO_Item>();
            // The receive side maps indices 0x1600 to 0x1603 and the transmit side 0x1A00 to
            // 0x1A03, one per listed PDO.
            if (isRx)
            {
                _PDO_Items.Add(new PDO_Item("PDO 1", 0x1600 + 0));
                _PDO_Items.Add(new PDO_Item("PDO 2", 0x1600 + 1));
                _PDO_Items.Add(new PDO_Item("PDO 3", 0x1600 + 2));
                _PDO_Items.Add(new PDO_Item("PDO 4", 0x1600 + 3));
            }
            else
            {
                _PDO_Items.Add(new PDO_Item("PDO 1", 0x1A00 + 0));
                _PDO_Items.Add(new PDO_Item("PDO 2", 0x1A00 + 1));
                _PDO_Items.Add(new PDO_Item("PDO 3", 0x1A00 + 2));
                _PDO_Items.Add(new PDO_Item("PDO 4", 0x1A00 + 3));
            }

            foreach (PDO_Item item in _PDO_Items)
            {
                // All four items share one completion handler, which tells them apart only by the
                // current _Idx.
                item.OnDoneRefresh += DoneRefresh;
            }
        }

        public void Refresh()
        {
            // A sequence already past its first item is still running, so the new request is
            // ignored.
            if (_Idx > 0)
                return;

            Enable(false, "");
            RefreshNext();
        }

        private void RefreshNext()
        {
            _PDO_Items[_Idx].Refresh();
        }

        private void DoneRefresh(string err)
        {
            // An error ends the sequence at the failing item and re-enables the panel with the
            // message, leaving PDOs as they were.
            if (!String.IsNullOrEmpty(err))
            {
                Enable(true, err);
                return;
            }

            if (++_Idx < _PDO_Items.Count)
            {
                RefreshNext();
                return;
            }

            PDOs = CreateList();
            // An empty result is shown as error text even though no item reported a failure.
            Enable(true, PDOs.Count > 0 ? "" : "The PDO mapping is empty.\nEtherCAT Master connection is required.");
        }

        private List<object> CreateList()
        {
            // Descriptions come from the product database for the connected product type; when it
            // has no entry, every row shows "NA".
            ProductDB tb = ObjectsDB.Instance.GetProduct(SyvaZo.CommAPIWrapper.IdentityContainer.ProductType);

            List<object> list = new List<object>();
            foreach (PDO_Item item in _PDO_Items)
            {
                for (int i = 0; i < item.PDO_Map.Count; i++)
                {
                    EC_ObjectDef def = item.PDO_Map[i];
                    // Subindex 0 is left out of the number; e.g. Obj 0x2000 with Sub 0 shows
                    // "0x2000h", and with Sub 3 it shows "0x2000h/3".
                    string s = def.Sub == 0 ? "" : String.Format("/{0}", def.Sub);
                    // The PDO name appears only on the first row of each group. The rows are
                    // anonymous objects, which is why the list holds object.
                    list.Add(new { Name = (i == 0 ? item.Name : ""), Number = String.Format("0x{0:X}h{1}", def.Obj, s), Descr = (tb == null ? "NA" : tb.GetDescription(def.Obj, def.Sub)), Size = item.PDO_BitLengths[i] });
                }
            }
            return list;
        }

        private void Enable(bool isEnabled, string error)
        {
            Error = !String.IsNullOrEmpty(error);
            ErrorText = error;

            _Idx = 0;
            // Dispatcher.Invoke runs the change on the control's thread and blocks until it is
            // done, so completion callbacks can call Enable from any thread.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => IsEnabled = isEnabled));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when the value actually changes, using the calling
        /// property's name, and returns whether it changed.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T newValue, [CallerMemberName] string propertyName = null)
        {
            if (!Equals(field, newValue))
            {
                field = newValue;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
                return true;
            }
            return false;
        }
    }
}
