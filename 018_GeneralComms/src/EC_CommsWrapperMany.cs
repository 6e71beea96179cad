/*
 * Reads or writes a list of objects one after another through a single EC_CommsWrapper, starting
 * the next object only when the previous one finishes. Both directions share _Idx, _ToHandle and
 * _Results, and _Busy keeps a read batch and a write batch from overlapping. Reads return new
 * EC_ObjectDef values built from each requested object plus the value read; writes report only
 * completion.
 */
using SyvaZo;
using GeneralServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GeneralComms
{
    public class EC_CommsWrapperMany
    {
        private readonly EC_CommsWrapper _Wrapper = new EC_CommsWrapper();
        private int _Idx;
        private bool _Busy;
        private List<EC_ObjectDef> _ToHandle;
        private List<EC_ObjectDef> _Results;

        public Action<List<EC_ObjectDef>> OnDoneRead { get; set; }
        public Action OnDoneWrite { get; set; }
        /// <summary>
        /// Errors reset _Idx, so a new batch can be started after a failure part-way through.
        /// </summary>
        public Action<string> OnError { get; set; }
        public EC_CommsWrapperMany()
        {
            // Any single failure ends the whole batch, and objects already handled are not
            // reported.
            _Wrapper.OnError += (string err) => { _Idx = 0; _Busy = false; OnError?.Invoke(err); };
            _Wrapper.OnDoneRead += DoneSingleRead;
            _Wrapper.OnDoneWrite += DoneSingleWrite;
        }

        public void ReadMany(List<EC_ObjectDef> toRead)
        {
            // Being busy is tracked by _Busy, which covers the whole batch including the first entry.
            if (_Busy)
            {
                OnError?.Invoke("In progress!!");
                return;
            }
            _ToHandle = toRead;
            _Results = new List<EC_ObjectDef>();
            _Busy = true;
            ReadNext();
        }

        public void WriteMany(List<EC_ObjectDef> toWrite)
        {
            if (_Busy)
            {
                OnError?.Invoke("In progress!!");
                return;
            }
            _ToHandle = toWrite;
            _Results = new List<EC_ObjectDef>();
            _Busy = true;
            WriteNext();
        }

        private void ReadNext()
        {
            // An empty list completes at once with no results.
            if (_Idx == _ToHandle.Count)
            {
                _Idx = 0;
                _Busy = false;
                OnDoneRead?.Invoke(_Results);
                return;
            }
            _Wrapper.ReadObject(_ToHandle[_Idx]);
        }

        private void DoneSingleRead(int val)
        {
            var wasRead = _ToHandle[_Idx];
            // Obj, Sub and IsESC are copied from the request, so the results line up with the
            // input list by position.
            _Results.Add(new EC_ObjectDef(wasRead.Obj, wasRead.Sub, val, wasRead.IsESC));
            ++_Idx;
            ReadNext();
        }

        private void WriteNext()
        {
            if (_Idx == _ToHandle.Count)
            {
                _Idx = 0;
                _Busy = false;
                OnDoneWrite?.Invoke();
                return;
            }
            _Wrapper.WriteObject(_ToHandle[_Idx]);
        }

        private void DoneSingleWrite()
        {
            // Finishing one write only advances the index; no per-object value is kept.
            ++_Idx;
            WriteNext();
        }
    }
}
