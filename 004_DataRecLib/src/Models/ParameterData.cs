/*
 * Joins an axis prefix with a message's mnemonic into one parameter name, adding the index in
 * brackets for arrays.
 */
using SyvaZo.Services;

namespace DataRecLib.Models
{
    public class ParameterData
    {
        public int ParameterIndex { get; set; }
        public string ParameterAxis { get; set; }

        /// <summary>
        /// With axis "X", mnemonic "Ab" and IsArray true at index 3, this gives "XAb[3]"; without
        /// ParameterFullData it gives "".
        /// </summary>
        public string FullMessage =>
            ParameterFullData == null
                ? ""
                : $"{ParameterAxis}{ParameterFullData.Mnemonic}" + (ParameterFullData.IsArray ? $"[{ParameterIndex}]" : "");
        public MessageData ParameterFullData { get; set; }
    }
}
