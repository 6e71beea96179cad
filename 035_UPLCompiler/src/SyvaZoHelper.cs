/*
 * Answers the compiler's questions about the connected controller using two shared static
 * settings: the communication API and its message container. Callers must assign MsgContainer
 * before any lookup that reads it. Feature checks give permissive answers when no API is
 * connected. Limit lookups fall back to caller-supplied defaults. Message codes are built and
 * decoded through CanDescriptionBuilder.
 */
using SyvaZo;
using SyvaZo.Services;
using QualaTix;

using System;

namespace UPLCompiler
{
    internal static class SyvaZoHelper
    {
        public static CommAPI API { get; set; } = null;

        public static ControllerMessagesContainer MsgContainer { get; set; }

        /// <summary>
        /// Falls back to 12 axes when no API is assigned.
        /// </summary>
        public static int NumOfAxes => API?.NumberOfAxes ?? 12;

        public static bool AllowIndirectArrayIndex
        {
            get
            {
                // Without a connected controller the feature counts as available, so programs
                // still compile offline.
                return API == null || !API.IsConnected || API.IdentityContainer.Features_01.DynamicArrayIndexing;
            }
        }

        public static bool GlobalVarsSupported
        {
            get
            {
                return API == null || !API.IsConnected || API.IdentityContainer.Features_01.UserProgVarNames_Supported;
            }
        }

        /// <summary>
        /// Support is inferred from the presence of a mnemonic and is false while the container is
        /// unset.
        /// </summary>
        public static bool Float32_Supported => MsgContainer != null && MsgContainer.Contains("ProgArgF");
        public static bool Any64_bitSupported => MsgContainer != null && MsgContainer.Contains("ProgArgD");
        public static int MaxProgTaskValue => GetMaxIntValueSetDefaultOnFail("ProgRun", 30);
        public static int MaxProgFuncCallVal => GetMaxIntValueSetDefaultOnFail("ProgFuncCall", 20);
        public static string FloatErr => Local.Format(Local.FloatFunctionalityNotSupportedError, "float");
        public static string Any64_bitErr => Local.Format(Local.FloatFunctionalityNotSupportedError, "64 bit");

        public static MessageData GetMessageData(string mnemonic)
        {
            return MsgContainer.GetDataFromMnemonic(mnemonic);
        }

        public static int GetMaxArrayIndexSetDefaultOnFail(string mnemonic, int defaultVal)
        {
            MessageData mData = GetMessageData(mnemonic);

            // Returns the default unless the message exists and is an array, so an unknown
            // mnemonic yields defaultVal.
            return mData?.IsArray != true ? defaultVal : mData.MaxArrayIndex;
        }

        public static int GetMaxIntValueSetDefaultOnFail(string mnemonic, int defaultVal)
        {
            MessageData mData = GetMessageData(mnemonic);
            // Unknown mnemonics and dynamic-pointer messages both return the default, for example
            // 30 for MaxProgTaskValue.
            return mData != null && !mData.IsDynamicPtr ? mData.MaxValueInt : defaultVal;
        }

        public static bool? GetIsMnemonicFunction(string mnemonic)
        {
            MessageData mData = GetMessageData(mnemonic);
            // Null means the mnemonic is unknown, not that it is a non-command.
            return mData?.IsCommand;
        }

        public static int GetComplexCanDescription(string parameter)
        {
            return CanDescriptionBuilder.GetCanDescriptionFromParameterIDE(parameter, API, MsgContainer);
        }

        public static MsgCAN GetCanMsgFromMnemonic(string parameter)
        {
            short res;
            res = CanDescriptionBuilder.GetCanMessageFromMessageIDE(parameter, API, MsgContainer, out byte[] cmdStr, out int len);

            // A zero result means success; any other code becomes an exception carrying the
            // controller's error text.
            return res != 0
                ? throw new Exception(ControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(res))
                : new MsgCAN()
                {
                    Msg = cmdStr,
                    Len = len
                };
        }

        public static bool GetIsDefineNameLegal(string name)
        {
            if (MsgContainer.Contains(name)) return false;

            byte axis = SyvaZoAxisHelper.ToAxisIdx(name);
            // A name that is already a mnemonic is always illegal; an axis-prefixed name is
            // rejected only when its axis index is below NumOfAxes or matches 'P', and the rest of
            // the name is a known mnemonic.
            return axis < 0 || (axis >= NumOfAxes && axis != SyvaZoAxisHelper.ToAxisIdx('P')) || !MsgContainer.Contains(name.Substring(1));
        }

        public static NumberType? GetTypeByCCC(int ccc)
        {
            CanDescriptionBuilder.ParseCanDescription(ccc, out int msg, out string _, out int _);
            _ = MsgContainer.CanCodeToData.TryGetValue(msg, out MessageData mData);

            // An unknown message code yields a null type.
            return mData == null ? (NumberType?)null : NumberTypes.MsgDataType(mData);
        }

        public class MsgCAN
        {
            public byte[] Msg { get; set; }
            public int Len { get; set; }
        }
    }
}
