/*
 * The one CommAPI of the program and short ways to what every tool reads from it.
 */
using SyvaZo.Services;

namespace SyvaZo
{
    public static class CommAPIWrapper
    {
        /// <summary>Commands the tools pack in one bulk request.</summary>
        private const int BulkMessages = 10;

        public static CommAPI Instance { get; } = new CommAPI();
        public static ControllerIdentityContainer IdentityContainer => Instance.IdentityContainer;
        public static ControllerMessagesContainer MessagesContainer => Instance.MessagesContainer;
        public static ControllerFeatures_01 Features_01 => Instance.IdentityContainer.Features_01;
        public static ControllerFeatures_02 Features_02 => Instance.IdentityContainer.Features_02;
        public static ControllerIdentityVersions Versions => Instance.IdentityContainer.Versions;

        /// <summary>
        /// Commands per bulk request: serial and simulated channels take one at a time.
        /// </summary>
        public static int MsgsInBulk
        {
            get
            {
                var t = Instance.CurrentConnectionData?.CommChannelType;
                return t == Shared.ChannelType.Ethernet || t == Shared.ChannelType.CAN ? BulkMessages : 1;
            }
        }

        /// <summary>
        /// "{sent}: {error text}" for a failed request.
        /// </summary>
        public static string GetFormattedErrorText(SyvaZoEventArgs e) =>
            $"{e?.MsgSent}: {ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e)}";

        public static int GetCanDescriptionFromParameter(string parameter) =>
            CanDescriptionBuilder.GetCanDescriptionFromParameter(parameter, Instance.MaxNumOfAxes, MessagesContainer);
    }
}
