/*
 * Builds the command mnemonics for one recording system and reports which recording header layout
 * the connected controller uses. The static properties re-read IdentityContainer and
 * MessagesContainer on every call. V1 means at most 8 recording vectors, V3 means both RecDataB
 * and RecTrigsLogic are known mnemonics, and V2 is neither. NoAdvancedRec is true for V1 or V2.
 * The constructor adds the recording system number to the mnemonics only when advanced recording
 * is present, so on other controllers the plain names stand.
 */
using SyvaZo;
using static SyvaZo.CommAPIWrapper;
using PCSuiteCommons;
using System.Linq;


namespace CharterLib
{
    public class RecParamsResolver
    {
        #region Members
        public string RecData { get; private set; } = "RecData";
        public string RecParam { get; private set; } = "RecParam";
        public string RecLength { get; private set; } = "RecLength";
        public string RecGap { get; private set; } = "RecGap";
        public string RecStat { get; private set; } = "RecStat";
        public string RecStart { get; private set; } = "RecStart";
        public string RecStop { get; private set; } = "RecStop";
        public string RecUpload { get; private set; } = "RecUpload";
        public string RecTrigForce { get; private set; } = "RecTrigForce";
        public string RecTrigPos { get; private set; } = "RecTrigPos";
        public int RecSysID { get; private set; }
        private readonly string _RecUploadNext = null;
        #endregion

        public static bool HeaderV1 { get { return IdentityContainer.MaxNumOfRecVectors <= 8; } }
        public static bool HeaderV2 { get { return !HeaderV1 && !HeaderV3; } }
        public static bool HeaderV3 { get { return RecDataBSupported && RecTrigsLogicSupported; } }
        public static bool NoAdvancedRec { get { return HeaderV1 || HeaderV2; } }
        /// <summary>
        /// The mnemonic is lower-cased before the lookup in AllMnemonicsHashLow.
        /// </summary>
        public static bool RecTrigValMaxSupported { get { return MessagesContainer.AllMnemonicsHashLow.Contains("RecTrigValMax".ToLower()); } }
        public static bool RecDataBSupported { get { return MessagesContainer.AllMnemonicsHashLow.Contains("RecDataB".ToLower()); } }
        public static bool RecTrigsLogicSupported { get { return MessagesContainer.AllMnemonicsHashLow.Contains("RecTrigsLogic".ToLower()); } }
        public static int RecDataNumOfRecItemsIdx { get { return HeaderV1 ? 25 : 3; } }
        public static int RecDataDataBeginIdx { get { return HeaderV1 ? 40 : 80; } }
        /// <summary>
        /// Positions inside the RecData header differ per layout. V1 uses 25, 40 and 1, V2 uses 3,
        /// 80 and 15, and V3 uses 3, 80 and 25.
        /// </summary>
        public static int RecDataFirstCCCIdx { get { return HeaderV1 ? 1 : HeaderV2 ? 15 : 25; } }

        /// <summary>
        /// Without advanced recording the constructor returns early, leaving RecSysID at 0 and
        /// every mnemonic unsuffixed.
        /// </summary>
        public RecParamsResolver(int recSysID = 1)
        {
            if (NoAdvancedRec)
                return;

            RecSysID = recSysID;
            _RecUploadNext = $"{"RecUploadNext"}[{recSysID}]";
            // RecData and RecParam take a suffix from NumbersHelper.ToAxisStr of the zero-based
            // system index. The rest take a bracketed one-based index, so system 2 turns RecLength
            // into RecLength[2].
            string recSysAxisID = NumbersHelper.ToAxisStr(recSysID - 1);
            RecData += recSysAxisID;
            RecParam += recSysAxisID;

            string recSysQryID = $"[{recSysID}]";
            RecLength += recSysQryID;
            RecGap += recSysQryID;
            RecTrigPos += recSysQryID;
            RecStat += recSysQryID;
            RecStart += recSysQryID;
            RecStop += recSysQryID;
            RecTrigForce += recSysQryID;
            RecUpload += recSysQryID;
        }

        /// <summary>
        /// In advanced mode the action follows the system index as a second argument: system 2,
        /// action 5 gives RecUploadNext[2], 5. Otherwise the action itself is the index:
        /// RecUploadNext[5].
        /// </summary>
        public string GetRecUploadNext(int action) => !NoAdvancedRec ? $"{_RecUploadNext}, {action}" : $"{"RecUploadNext"}[{action}]";
        /// <summary>
        /// On V1 no suffix is added, so this yields RecData[25].
        /// </summary>
        public string GetRecDataNumOfRecItemsQry() => $"{RecData}[{RecDataNumOfRecItemsIdx}]";
    }
}
