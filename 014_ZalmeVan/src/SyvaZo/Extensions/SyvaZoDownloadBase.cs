/*
 * What the firmware, FPGA and user-program downloads share: the events that report them, a worker
 * thread, cancelling, and sending a file's bytes in frames the server routes to the channel's
 * download handling ("@#FW:", "@#UP:", "@#BUP:"), one request at a time. Each frame is the prefix,
 * the bytes as 8-bit characters and a closing '\r' that the server drops. A download starts only
 * when this program is the channel's one user (@#IA:IsSingleChannelUser).
 */
using System;
using System.Text;
using System.Threading;
using SyvaZo.InternalServices;
using SyvaZo.Services;

namespace SyvaZo.Extensions
{
    public abstract class SyvaZoDownloadBase
    {
        /// <summary>Bytes a frame carries.</summary>
        internal const int FrameSize = 256;

        public event Action OnDownloadStarted;
        public event Action<string> OnStatus;
        public event Action<int> OnProgress;
        /// <summary>Raised at the end with "" on success, else the error text.</summary>
        public event Action<string> OnProcessEnded;

        private volatile bool _Cancel;

        public void CancelProcess() => _Cancel = true;

        protected void Status(string s) => OnStatus?.Invoke(s);

        /// <summary>
        /// Runs the process on a worker thread and reports its end.
        /// </summary>
        protected void Run(Func<string> process)
        {
            _Cancel = false;
            new Thread(() =>
            {
                string result;
                try
                {
                    result = process();
                }
                catch (Exception ex)
                {
                    result = ex.Message;
                }
                OnProcessEnded?.Invoke(result ?? "");
            }) { IsBackground = true, Name = GetType().Name }.Start();
        }

        /// <summary>
        /// Sends the data in frames; returns "" or the error text. Progress runs from 0 to 100.
        /// </summary>
        protected string SendFrames(CommAPI api, string prefix, byte[] data, int offset, int timeoutMs)
        {
            OnDownloadStarted?.Invoke();
            int total = data.Length - offset;
            for (int pos = offset; pos < data.Length; pos += FrameSize)
            {
                if (_Cancel)
                    return "Canceled by user";
                int len = Math.Min(FrameSize, data.Length - pos);
                string frame = prefix + Encoding.Latin1.GetString(data, pos, len) + CommCommons.CR_Char;
                var reply = api.SendReceive(new SyvaZoMessage(null, frame, MessageType.Binary, timeoutMs));
                if (reply.IsError)
                    return ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(reply);
                OnProgress?.Invoke(total == 0 ? 100 : (int)(100L * (pos + len - offset) / total));
            }
            return "";
        }

        /// <summary>
        /// "" when this program is the channel's one user, else the error text: a download needs
        /// the controller to itself.
        /// </summary>
        protected static string SingleUserError(CommAPI api)
        {
            var single = api.SendReceive(new SyvaZoMessage(CommCommons.InternalPrefix + CommCommons.IsSingleChannelUser));
            if (single.MsgReceived == bool.TrueString)
                return "";
            return single.IsError ? ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(single) : CommCommons.NonSingleErr;
        }

        /// <summary>
        /// Connects when the API is not connected yet; returns "" or the error text.
        /// </summary>
        protected static string EnsureConnected(CommAPI api, ConnectionData cd)
        {
            if (api.IsConnected)
                return "";
            var res = api.ConnectSilent(cd);
            return res == Shared.ConnectResult.Success ? "" : Shared.ConnectResultInterpreter.Interpret(res);
        }
    }
}
