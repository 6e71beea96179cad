/*
 * Reads an axis's loop gains and filter definitions from the controller and packs them into
 * CAFR_InParams. ReadData expands nine mnemonics into one request per array element, such as
 * "{axis}PosGain[i]", and sends them all through a BulkSender. GotValues parses each reply as an
 * int into the list for its mnemonic, then calls OnDone. FillCAFR reads element 0 of each gain
 * list and every five-value filter group, so it needs a finished read first. Each filter group is
 * converted by a Filter object run on that object's Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using SyvaZo;
using GeneralComms;
using SyvaZo.Services;
using AlgorithmsWrapper;
using GeneralServices;


namespace TuningLib.PIV
{
    public class ControlParamsHandler
    {
        // fields +
        #region Fields+

        private readonly BulkSender                             _GetValues = new BulkSender(true);

        /// <summary>
        /// Used only inside SetFilter, always through its own Dispatcher.
        /// </summary>
        private readonly Filter                                  _Filter = new Filter(true, 0);

        /// <summary>
        /// Turns a sent message back into its mnemonic, which GotValues uses as the dictionary key.
        /// </summary>
        private readonly MnemonicHelper                          _MH = new MnemonicHelper();

        /// <summary>
        /// Decides which mnemonics ReadData requests and which list each reply lands in.
        /// </summary>
        private readonly Dictionary<string, List<int>>          _KeyToValue;

        /// <summary>
        /// Rebuilt on every ReadData call.
        /// </summary>
        private List<string>                                    _Params;

        private string                                          _Axis;

        #endregion fields-
        //-

        // Properties +
        #region Properties+

        public Action<string> OnError { get; set; }

        /// <summary>
        /// Called only when the bulk read reports no error and all replies have been parsed.
        /// </summary>
        public Action OnDone { get; set; }

        /// <summary>
        /// Each list holds one int per array element, appended in the order GotValues receives the
        /// replies.
        /// </summary>
        public List<int> PosGain { get; } = new List<int>();

        public List<int> AccFFW { get; } = new List<int>();

        public List<int> VelFFW { get; } = new List<int>();

        public List<int> VelGain { get; } = new List<int>();

        public List<int> VelKi { get; } = new List<int>();

        public List<int> PosFiltOn { get; } = new List<int>();

        public List<int> PosFiltDef { get; } = new List<int>();

        public List<int> VelFiltOn { get; } = new List<int>();

        public List<int> VelFiltDef { get; } = new List<int>();

        /// <summary>
        /// Whether the controller has the position-loop integrator; read like GantryMain.PosKiSup.
        /// </summary>
        public static bool PosKiSupported => CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("PosKi")?.MaxValue > 0;

        /// <summary>
        /// Whether the controller has the force loop's position feed-forward.
        /// </summary>
        public static bool ForceFFWPSupported => CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ForceFFWP")?.MaxValue > 0;

        #endregion Properties-
        //-

        // ctor +
        #region Ctor+

        public ControlParamsHandler()
        {
            // Subscribed once here, so every later Send reports through GotValues.
            _GetValues.OnDone += GotValues;

            _KeyToValue = new Dictionary<string, List<int>>
            {
                { "PosGain",    PosGain    },
                { "AccFFW",     AccFFW     },
                { "VelFFW",     VelFFW     },
                { "VelGain",    VelGain    },
                { "VelKi",      VelKi      },
                { "PosFiltOn",  PosFiltOn  },
                { "PosFiltDef", PosFiltDef },
                { "VelFiltOn",  VelFiltOn  },
                { "VelFiltDef", VelFiltDef }
            };
        }

        #endregion Ctor-
        //-

        #region Methods+

        public void ReadData(string axis)
        {
            _Axis = axis;
            _Params = new List<string>();
            foreach (var kv in _KeyToValue)
            {
                // Clearing the lists first keeps a repeated read from appending onto the previous
                // values.
                kv.Value.Clear();
            }

            try
            {
                foreach (var kv in _KeyToValue)
                {
                    // A mnemonic the controller does not define throws KeyNotFoundException, which
                    // is reported through OnError. Any parameters collected before that key are
                    // still sent below.
                    MessageData md = CommAPIWrapper.MessagesContainer.MnemonicToData[kv.Key.ToUpper()];
                    // Indexes run from 1 to MaxArrayIndex inclusive. For axis "X" with
                    // MaxArrayIndex 3, PosGain adds XPosGain[1], XPosGain[2] and XPosGain[3].
                    for (int i = 1; i <= md.MaxArrayIndex; i++)
                    {
                        _Params.Add($"{_Axis}{kv.Key}[{i}]");
                    }
                }
            }
            catch
            {
                OnError?.Invoke("Unrecognized controller parameter!");
            }

            _GetValues.Send(_Params);
        }

        public void FillCAFR(CAFR_InParams cafr)
        {
            // Index 0 throws if the list is empty, for example when FillCAFR is called before
            // OnDone.
            cafr.Params.PosGain     = PosGain[0];
            cafr.Params.AccFFW      = AccFFW[0];
            cafr.Params.VelFFW      = VelFFW[0];
            cafr.Params.VelGain     = VelGain[0];
            cafr.Params.VelKi       = VelKi[0];
            // The sampling time is the reciprocal of the current loop sample rate.
            cafr.Params.SamplingTime = 1 / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;

            cafr.Filters = new CLI_Filters(true);
            // Each filter list starts as five zeros, so a filter with no definition group still
            // has five entries.
            for (int i = 0; i < 5; i++)
            {
                cafr.Filters.PosFilt1.Add(0);
                cafr.Filters.VelFilt1.Add(0);
                cafr.Filters.VelFilt2.Add(0);
                cafr.Filters.VelFilt3.Add(0);
                cafr.Filters.VelFilt4.Add(0);
            }

            // Filter definitions come in groups of five values. Group i/5 takes its enable flag
            // from PosFiltOn. Only the first group maps to PosFilt1; any further group is read
            // but not used.
            for (int i = 0; i < PosFiltDef.Count; i += 5)
            {
                List<double> def = new List<double>();
                // The enable flag for a group comes from index i / 5. For example, i = 5 reads
                // PosFiltOn[1].
                var          on  = PosFiltOn[i / 5] != 0;

                for (int j = i; j < i + 5; j++)
                {
                    def.Add(PosFiltDef[j]);
                }
                
                if (i == 0)
                {
                    SetFilter(on, def, ref cafr.Filters.PosFilt1);
                }
            }

            for (int i = 0; i < VelFiltDef.Count; i += 5)
            {
                List<double> def = new List<double>();
                // Groups starting at 0, 5, 10 and 15 go to VelFilt1 to VelFilt4. A group at 20 or
                // later is read but not mapped.
                var          on  = VelFiltOn[i / 5] != 0;

                for (int j = 0; j < 5; j++)
                {
                    def.Add(VelFiltDef[i + j]);
                }
                
                if (i == 0)
                {
                    SetFilter(on, def, ref cafr.Filters.VelFilt1);
                }
                else if ( i == 5)
                {
                    SetFilter(on, def, ref cafr.Filters.VelFilt2);
                }
                else if (i == 10)
                {
                    SetFilter(on, def, ref cafr.Filters.VelFilt3);
                }
                else if (i == 15)
                {
                    SetFilter(on, def, ref cafr.Filters.VelFilt4);
                }
            }
        }

        private void SetFilter(bool on, List<double> def, ref List<double> target)
        {
            List<double> temp = new List<double>();
            // Invoke runs the work synchronously on the Filter's dispatcher thread, so temp is
            // filled before the method continues.
            _Filter.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                _Filter.SetByFiltDef(on, def);
                temp = _Filter.GetForCalculation();
            }));
            // The target list is replaced, not appended to, so the five placeholder zeros from
            // FillCAFR are dropped.
            target = temp;
        }

        private void GotValues(List<SyvaZoEventArgs> results, string error)
        {
            // On an error no values are parsed and OnDone is not called.
            if (!string.IsNullOrEmpty(error))
            {
                OnError?.Invoke(error);
                return;
            }

            foreach (var res in results)
            {
                var sentMsg = _MH.GetMnemonic(res.MsgSent);
                // Int32.Parse throws on a reply that is not an integer. The dictionary uses the
                // default case-sensitive comparer, so GetMnemonic must return the key in the same
                // case, for example "PosGain".
                _KeyToValue[sentMsg].Add(Int32.Parse(res.MsgReceived));
            }

            OnDone?.Invoke();
        }

        #endregion Methods-
    }
}
