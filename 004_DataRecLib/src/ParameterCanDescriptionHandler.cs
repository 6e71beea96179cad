using SyvaZo;
using SyvaZo.Services;
using DataRecLib.Models;

namespace DataRecLib
{
    /// <summary>
    /// Handles CAN descriptions for recordings parameters.
    /// </summary>
    public static class ParameterCanDescriptionHandler
    {
        /// <summary>
        /// One shared builder serves both directions, so parsing and building always use the same
        /// encoding of code, axis and index.
        /// </summary>
        private static readonly CanDescriptionBuilder _CanDescriptionBuilder = new CanDescriptionBuilder();

        /// <summary>
        /// Interprets a CAN description from DataRecording. </br>
        /// The description is an int, which is the CAN code of the variable, including e.g. whether it's an
        /// array, and if so, its index. We also store the axis index, which is relevant for some variables.
        /// </summary>
        /// <param name="canDescription"></param>
        /// <returns>A parameter data object from the can description.</returns>
        public static ParameterData ParameterDataFromCanDescription(int canDescription)
        {
            _CanDescriptionBuilder.ParseCanDescription(canDescription, out int canCode, out string paramAxis, out int paramIndex);
            // Codes unknown to the messages container give null rather than throwing, so callers
            // must handle a missing parameter.
            if (!CommAPIWrapper.MessagesContainer.CanCodeToData.ContainsKey(canCode))
                return null;

            MessageData parameterFullData = CommAPIWrapper.MessagesContainer.CanCodeToData[canCode];
            // An entry without a mnemonic is treated like an unknown code and also yields null.
            if (string.IsNullOrEmpty(parameterFullData.Mnemonic))
                return null;

            return new ParameterData
            {
                ParameterFullData = parameterFullData,
                ParameterIndex = paramIndex,
                ParameterAxis = paramAxis
            };
        }

        /// <summary>
        /// Used only while applying a template. </br>
        /// The description is an int, containing the CAN code, axis index and more.
        /// </summary>
        /// <param name="parameterData">A parameter data object to create description from.</param>
        /// <returns>The can description of the given parameter.</returns>
        public static int CanDescriptionFromParameterData(ParameterData parameterData)
        {
            // A null parameter, null full data or empty mnemonic all map to description 0, never
            // to an exception.
            if (string.IsNullOrEmpty(parameterData?.ParameterFullData?.Mnemonic))
                return 0;

            return _CanDescriptionBuilder.GetCanDescription(
                parameterData.ParameterAxis,
                parameterData.ParameterFullData.CANCode,
                parameterData.ParameterFullData.IsArray,
                parameterData.ParameterIndex
            );
        }
    }
}
