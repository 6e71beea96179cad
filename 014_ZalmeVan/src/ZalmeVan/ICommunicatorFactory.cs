/*
 * Declares how a communicator is built for a channel type, given callbacks for received text and
 * push bytes, a cancellation source and a simulator parameter file.
 */
using System;
using System.Threading;
using ZalmeVan.Comms;
using SyvaZo.Shared;

namespace ZalmeVan
{
    internal interface ICommunicatorFactory
    {
        ICommunicator Create(ChannelType channelType, Action<string> onMsgReceived, Action<byte[]> onPushReceived, CancellationTokenSource cts, string simParamsFile);
    }
}
