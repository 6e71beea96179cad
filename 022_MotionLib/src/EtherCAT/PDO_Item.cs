/*
 * Reads the object list of one PDO mapping from an EtherCAT device in three chained asynchronous
 * steps. It reads the entry count at subindex 0, then the mapping words at subindices 1 to count,
 * then the values of the objects those words point to. Refresh starts the chain, and each read's
 * completion handler starts the next. OnDoneRefresh receives an empty string on success, or the
 * error text from whichever step failed.
 */
using System;
using System.Collections.Generic;
using GeneralComms;

namespace MotionLib.EtherCAT
{
    public class PDO_Item
    {
        /// <summary>
        /// Invoked at the end of a refresh with an empty string, including when the mapping has no
        /// entries, or with an error message from any step.
        /// </summary>
        public System.Action<string> OnDoneRefresh { get; set; }

        readonly EC_CommsWrapper _GetNumOfMappedItems = new EC_CommsWrapper();
        readonly EC_CommsWrapperMany _GetMappedItemsIndexes = new EC_CommsWrapperMany();
        readonly EC_CommsWrapperMany _GetMappedItemsValues = new EC_CommsWrapperMany();

        public string Name { get; set; }
        /// <summary>
        /// Object index of the mapping itself; its subindices hold the entry count and the mapping
        /// words.
        /// </summary>
        public uint Index { get; }
        public List<GeneralComms.EC_ObjectDef> PDO_Map { get; } = new List<GeneralComms.EC_ObjectDef>();
        /// <summary>
        /// The bit length of each PDO_Map entry, in the same order, from its mapping word.
        /// </summary>
        public List<int> PDO_BitLengths { get; } = new List<int>();

        public PDO_Item(string name, uint index)
        {
            Name = name;
            Index = index;

            _GetNumOfMappedItems.OnError += (err) => { OnDoneRefresh?.Invoke(err); };
            _GetNumOfMappedItems.OnDoneRead += GotNumOfMappedItems;

            _GetMappedItemsIndexes.OnError += (err) => { OnDoneRefresh?.Invoke(err); };
            _GetMappedItemsIndexes.OnDoneRead += GotMappedItemsIndexes;

            _GetMappedItemsValues.OnError += (err) => { OnDoneRefresh?.Invoke(err); };
            _GetMappedItemsValues.OnDoneRead += GotMappedItemsValues;
        }

        public void Refresh()
        {
            // Both lists are emptied up front, so after a failure they hold only what was
            // collected before the error.
            PDO_Map.Clear();
            PDO_BitLengths.Clear();
            _GetNumOfMappedItems.ReadObject(new EC_ObjectDef(Index, 0x0));
        }

        void GotNumOfMappedItems(int val)
        {
            // An empty mapping finishes immediately with both lists left empty.
            if (val == 0)
            {
                OnDoneRefresh?.Invoke("");
                return;
            }

            var reads = new List<EC_ObjectDef>();
            // For example, a count of 3 reads subindices 1, 2 and 3 of Index.
            for (byte i = 0x1; i <= (byte)val; i++)
            {
                reads.Add(new EC_ObjectDef(Index, i));
            }

            _GetMappedItemsIndexes.ReadMany(reads);
        }

        void GotMappedItemsIndexes(List<EC_ObjectDef> items)
        {
            List<EC_ObjectDef> reads = new List<EC_ObjectDef>();
            foreach (var item in items)
            {
                var val = item.Val;
                // Each mapping word packs object index in bits 16-31, subindex in bits 8-15 and
                // bit length in bits 0-7. For example, 0x60640020 maps index 0x6064, subindex
                // 0x00, 32 bits.
                uint subindex = (uint)((val & 0x0000FF00) >> 8);
                uint index1 = (uint)((val & 0xFFFF0000) >> 16);
                // Recorded in mapping-word order during the second step, so the lengths are
                // already complete when PDO_Map is filled.
                PDO_BitLengths.Add(val & 0xFF);

                reads.Add(new EC_ObjectDef(index1, (byte)subindex));
            }

            _GetMappedItemsValues.ReadMany(reads);
        }

        void GotMappedItemsValues(List<EC_ObjectDef> items)
        {
            foreach (EC_ObjectDef item in items)
            {
                // Appended rather than replaced, relying on Refresh having cleared the list.
                PDO_Map.Add(item);
            }

            OnDoneRefresh?.Invoke("");
        }
    }
}
