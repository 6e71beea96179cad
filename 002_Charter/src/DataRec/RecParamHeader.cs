/*
 * Describes one recorded signal by its ComplexCAN value, mnemonic and user units. When connected,
 * it resolves that value to the controller's message data.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using QualaTix;
using System;

namespace Charter.DataRec
{
    public class RecParamHeader
    {
        public int ComplexCAN { get; }
        public string Mnemonic { get; }
        public int UserUnits { get; }

        public MessageData MsgData { get; set; }

        /// <summary>
        /// MsgData is set only when ccc is non-zero and a connection is open; otherwise it stays
        /// null. The code part of ccc must be known to the message container, or construction
        /// throws a localized message naming the code and the mnemonic.
        /// </summary>
        public RecParamHeader(int ccc, string mnemonic, int userUnits)
        {
            this.ComplexCAN = ccc;
            this.Mnemonic = mnemonic;
            this.UserUnits = userUnits;

            if ((ccc != 0) && CommAPIWrapper.Instance.IsConnected)
            {
                CanDescriptionBuilder.ParseCanDescription(ccc, out int canCode, out string axis, out int index);
                if (!CommAPIWrapper.MessagesContainer.CanCodeToData.ContainsKey(canCode))
                {
                    throw new Exception(Local.Format(Local.RecParamHeader_UnresolvedCANCode, canCode, mnemonic));
                }
                this.MsgData = CommAPIWrapper.MessagesContainer.CanCodeToData[canCode];
            }
        }

        /// <summary>
        /// This is an overload, not an override of object.Equals. Two headers match when their
        /// ComplexCAN values match, whatever their mnemonic or units.
        /// </summary>
        public bool Equals(RecParamHeader other)
        {
            return (this.ComplexCAN == other.ComplexCAN);
        }
    }
}
