/*
 * Parses one raw client message into a request the channel handler can queue. It keeps the sending
 * socket, so the reply and the user id can be traced back to it.
 */
using System;
using SyvaZo.Services;
using SyvaZo.InternalServices;

namespace ZalmeVan
{
    public class SocketMessageData
    {
        public string ChannelKey { get; }
        public int UserId => ClientHandle.UserId;
        public ConnectionData Data { get; }

        internal SyvaZo.InternalServices.CommCommons.SocketMessageType MessageType { get; }
        internal IServerSocket ClientHandle { get; }
        internal string Request { get; set; }
        internal string Reply { get; set; }
        internal int TimeoutMs { get; }
        internal bool IsHandled { get; set; } = false;

        /// <summary>
        /// Trailing carriage returns are trimmed so log lines stay on one line.
        /// </summary>
        internal string RequestForLog => Request.TrimEnd(CommCommons.CR_Char);

        private static readonly string[] _CommMessageSeparatorArr = new[] { "#@#" };

        internal SocketMessageData(string rawMsg, IServerSocket clientHandle)
        {
            ClientHandle = clientHandle;

            // Fields are separated by "#@#", in this order: connection data, message type name,
            // timeout in ms, and request. Empty pieces are dropped, so the later fields shift if
            // one of them is empty.
            var strArr = rawMsg.Split(_CommMessageSeparatorArr, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                MessageType  = (SyvaZo.InternalServices.CommCommons.SocketMessageType) Enum.Parse(typeof(SyvaZo.InternalServices.CommCommons.SocketMessageType), strArr[1]);
                TimeoutMs    = int.Parse(strArr[2]);
                // The last two characters are removed as the reply end: "abc>\r" becomes "abc".
                Request      = strArr[3].Substring(0, strArr[3].Length - CommCommons.ReplyEnd.Length); // command removed the reply end from the end

                // For both shutdown types, Data and ChannelKey stay null.
                if (MessageType == SyvaZo.InternalServices.CommCommons.SocketMessageType.ShutDown || MessageType == SyvaZo.InternalServices.CommCommons.SocketMessageType.ShutDownForce)
                    return; // no need to parse connection data => it will not be used

                Data = ConnectionData.Deserialize(strArr[0]);
                ChannelKey   = Data.GetChannelKeyStr();
            }
            catch (Exception e)
            {
                // Any parse failure, including too few fields, surfaces as a FormatException.
                throw new FormatException("Failed parsing message from client: " + e.Message);
            }
        }
    }
}
