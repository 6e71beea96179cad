/*
 * Maps a channel type to its communicator, passing each only the arguments it takes. The simulator
 * gets the parameters file, CAN and RS-232 get only the reply callback, and Ethernet also gets the
 * push callback and the cancellation source; the User1 UDP and RS-232 links get only the reply
 * callback. Any other type throws ArgumentException.
 */
using System;
using System.Threading;
using SyvaZo.Shared;
using ZalmeVan.Comms;

namespace ZalmeVan
{
    internal class DefaultCommunicatorFactory : ICommunicatorFactory
    {
        public ICommunicator Create(ChannelType channelType, Action<string> onMsgReceived, Action<byte[]> onPushReceived, CancellationTokenSource cts, string simParamsFile)
        {
            switch (channelType)
            {
                case ChannelType.Simulator:
                    return new Communicator_Simulator(onMsgReceived, simParamsFile);

                case ChannelType.CAN:
                    return new Communicator_CAN(onMsgReceived);

                case ChannelType.RS_232:
                    return new Communicator_RS232(onMsgReceived);

                case ChannelType.Ethernet:
                    return new Communicator_Ethernet(onMsgReceived, onPushReceived, cts);

                case ChannelType.User1UDP:
                    return new Communicator_User1UDP(onMsgReceived);

                case ChannelType.User1RS232:
                    return new Communicator_User1RS232(onMsgReceived);

                default:
                    throw new ArgumentException($"Unsupported channel type: {channelType}");
            }
        }
    }
}
