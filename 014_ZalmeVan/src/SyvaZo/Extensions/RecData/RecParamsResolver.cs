/*
 * The names of the recording commands of one recording system. Controllers with the older
 * recording headers (V1: up to 8 vectors; V2) have one system and use the plain names; the newer
 * ones name each system by an axis letter (RecDataB) or an index (RecGap[2]).
 */
using SyvaZo.Services;

namespace SyvaZo.Extensions.RecData
{
    public class RecParamsResolver
    {
        private const int V1MaxVectors = 8;

        public int RecSysID { get; }
        public string RecData { get; } = "RecData";
        public string RecParam { get; } = "RecParam";
        public string RecLength { get; } = "RecLength";
        public string RecGap { get; } = "RecGap";
        public string RecStat { get; } = "RecStat";
        public string RecStart { get; } = "RecStart";
        public string RecStop { get; } = "RecStop";
        public string RecTrigForce { get; } = "RecTrigForce";
        public string RecTrigPos { get; } = "RecTrigPos";
        public string RecDataNumOfRequestedPoints { get; }
        public string RecDataNumOfRecordedPoints { get; }

        public static bool HeaderV1(int maxNumOfRecVectors) => maxNumOfRecVectors <= V1MaxVectors;

        public static bool HeaderV3(ControllerMessagesContainer messages) => messages.Contains("RecDataB") && messages.Contains("RecTrigsLogic");

        public RecParamsResolver(CommAPI api, int recSysID = 1)
        {
            RecSysID = recSysID;
            bool advanced = !HeaderV1(api.IdentityContainer.MaxNumOfRecVectors) && HeaderV3(api.MessagesContainer);
            if (advanced)
            {
                string sysAxis = SyvaZoAxisHelper.ToAxisStr(recSysID - 1);
                string sysIdx = $"[{recSysID}]";
                RecData += sysAxis;
                RecParam += sysAxis;
                RecLength += sysIdx;
                RecGap += sysIdx;
                RecStat += sysIdx;
                RecStart += sysIdx;
                RecStop += sysIdx;
                RecTrigForce += sysIdx;
                RecTrigPos += sysIdx;
            }
            // The header of the recorded data holds the requested and recorded points at 1 and 2.
            RecDataNumOfRequestedPoints = $"{RecData}[1]";
            RecDataNumOfRecordedPoints = $"{RecData}[2]";
        }
    }
}
