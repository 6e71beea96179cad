/*
 * Wraps the communication library's recording resolver for one recording system and exposes its
 * controller command names. It also offers static checks of which recording header version and
 * trigger features the connected controller supports.
 */
using SyvaZo;
using SyvaZo.Extensions.RecData;
using SyvaZo.Services;
using GeneralServices;
using QualaTix;
using System;
using System.Linq;

namespace Charter.DataRec
{
    public class RecParamsResolver
    {
        private readonly SyvaZo.Extensions.RecData.RecParamsResolver _SyvaZoResolver;

        public int RecSysID { get => _SyvaZoResolver.RecSysID; }

        /// <summary>
        /// The three versions are mutually exclusive, since V2 holds only when neither V1 nor V3
        /// does. All three are recomputed on every access from the current connection data.
        /// </summary>
        public static bool HeaderV1 => SyvaZo.Extensions.RecData.RecParamsResolver.HeaderV1(CommAPIWrapper.IdentityContainer.MaxNumOfRecVectors);
        public static bool HeaderV2 => !HeaderV1 && !HeaderV3;
        public static bool HeaderV3 => SyvaZo.Extensions.RecData.RecParamsResolver.HeaderV3(CommAPIWrapper.MessagesContainer);

        /// <summary>
        /// True for V1 or V2 headers; in that case TriggerParams leaves the index suffix off its
        /// command names.
        /// </summary>
        public static bool NoAdvancedRec => (HeaderV1 || HeaderV2);
        /// <summary>
        /// Decides whether RecTrigValMax is uploaded and parsed, which makes TriggerParams count 5
        /// trigger properties instead of 4.
        /// </summary>
        public static bool RecTrigValMaxSupported => CommAPIWrapper.MessagesContainer.Contains("RecTrigValMax");
        public static bool DoubleSupported => CommAPIWrapper.Features_01.DoublePhase_1_Supported;

        /// <summary>
        /// The command names come from the wrapped resolver, which was built for this RecSysID.
        /// </summary>
        public string RecData { get => _SyvaZoResolver.RecData; }
        public string RecParam { get => _SyvaZoResolver.RecParam; }
        public string RecLength { get => _SyvaZoResolver.RecLength; }
        public string RecGap { get => _SyvaZoResolver.RecGap; }
        public string RecStat { get => _SyvaZoResolver.RecStat; }
        public string RecStart { get => _SyvaZoResolver.RecStart; }
        public string RecStop { get => _SyvaZoResolver.RecStop; }
        public string RecTrigForce { get => _SyvaZoResolver.RecTrigForce; }
        public string RecTrigPos { get => _SyvaZoResolver.RecTrigPos; }
        public string RecDataNumOfRequestedPoints { get => _SyvaZoResolver.RecDataNumOfRequestedPoints; }
        public string RecDataNumOfRecordedPoints { get => _SyvaZoResolver.RecDataNumOfRecordedPoints; }

        /// <summary>
        /// Binds the wrapped resolver to CommAPIWrapper.Instance with the given recording system
        /// ID.
        /// </summary>
        public RecParamsResolver(int recSysID = 1)
        {
            _SyvaZoResolver = new SyvaZo.Extensions.RecData.RecParamsResolver(CommAPIWrapper.Instance, recSysID);
        }
    }
}
