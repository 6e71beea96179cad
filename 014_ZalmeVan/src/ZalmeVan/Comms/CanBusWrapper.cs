/*
 * Opens a CANlib channel, writes raw CAN frames to one transmit identifier, and runs a background
 * thread that reads incoming frames and hands each completed reply to the constructor's callback.
 * The background thread blocks on the channel's event handle between reads. InitChannel must run
 * first: it configures the bus, gets the event handle and starts the listener. The listener and
 * Send share _CanHandle and _RxBuff, and Send empties _RxBuff before every command. Close stops
 * the listener and takes the channel off the bus. It flushes the transmit queue only when no other
 * instance still counts as a user, and always closes its own channel handle.
 */
using SyvaZo.InternalServices;
using canlibCLSNET;
using Microsoft.Win32.SafeHandles;
using System;
using System.Text;
using System.Threading;

namespace ZalmeVan.Comms
{
    /// <summary>
    /// Exposes the event handle returned by CANlib as a WaitHandle, so the listener can block on it
    /// with WaitHandle.WaitAny.
    /// </summary>
    internal class CanLibWaitEvent : WaitHandle
    {
        public CanLibWaitEvent(object we)
        {
            SafeWaitHandle = new SafeWaitHandle((IntPtr)we, true);
        }
        /// <summary>
        /// Marks the handle invalid before the SafeWaitHandle can release it, so finalizing this
        /// wrapper leaves the native handle with the CANlib channel.
        /// </summary>
        ~CanLibWaitEvent()
        {
            SafeWaitHandle.SetHandleAsInvalid();
        }
    }

    internal class CanBusWrapper
    {
        private bool _RunListenerThread;
        private WaitHandle[] _WaitHandles;

        private int _CanHandle;
        private int _TxPort;
        private readonly RxTxHelper _RxTxHelper = new RxTxHelper();
        private readonly StringBuilder _RxBuff = new StringBuilder();

        private readonly Action<string> OnMsgReceived; 

        public CanBusWrapper(Action<string> onMsgReceived)
        {
            OnMsgReceived = onMsgReceived;
        }

        /// <summary>
        /// Static, so it counts users across every instance; Close flushes the transmit queue only
        /// once this count drops to zero or below.
        /// </summary>
        private static int _NumOfUsers;

        /// <summary>
        /// Each step must succeed before the next one runs: open the channel, set the bus
        /// parameters, set transmit echo, set normal driver output, go bus on, get the event handle
        /// and start the listener. A failing status becomes an exception carrying CANlib's error
        /// text. The catch calls Close, which undoes the user count and bus state, and then
        /// rethrows.
        /// </summary>
        public void InitChannel(int channel, int boud, int txPort)
        {
            _TxPort = txPort;
            _NumOfUsers++;
            try
            {
                Canlib.canInitializeLibrary();
                _CanHandle = Canlib.canOpenChannel(channel, Canlib.canOPEN_ACCEPT_VIRTUAL);
                if (_CanHandle < 0)
                {
                    throw new Exception(GetErrorDescription((Canlib.canStatus)_CanHandle));
                }

                // The other timing arguments stay zero because boud comes in as one of CANlib's
                // predefined bitrate codes.
                Canlib.canStatus status = Canlib.canSetBusParams(_CanHandle, boud, 0, 0, 0, 0, 0);
                if (status != Canlib.canStatus.canOK)
                {
                    throw new Exception(GetErrorDescription(status));
                }

                status = Canlib.canIoCtl(_CanHandle, Canlib.canIOCTL_SET_LOCAL_TXECHO, out int _);
                if (status != Canlib.canStatus.canOK)
                {
                    throw new Exception(GetErrorDescription(status));
                }

                status = Canlib.canSetBusOutputControl(_CanHandle, Canlib.canDRIVER_NORMAL);
                if (status != Canlib.canStatus.canOK)
                {
                    throw new Exception(GetErrorDescription(status));
                }

                status = Canlib.canBusOn(_CanHandle);
                if (status != Canlib.canStatus.canOK)
                {
                    throw new Exception(GetErrorDescription(status));
                }

                object hEvent = new IntPtr(-1);
                Canlib.canIoCtl(_CanHandle, Canlib.canIOCTL_GET_EVENTHANDLE, ref hEvent);
                CanLibWaitEvent push = new CanLibWaitEvent(hEvent);
                _WaitHandles = new WaitHandle[] { push };

                _RunListenerThread = true;
                // The listener keeps running until Close clears _RunListenerThread.
                new Thread(WaitForMessageThread).Start();
            }
            catch
            {
                Close();
                throw;
            }
        }

        /// <summary>
        /// Clearing here drops any partial reply left over from the previous command. A failed
        /// write closes the channel before throwing, so the caller must open it again.
        /// </summary>
        public void Send(byte[] byteMessage, int messageLength)
        {
            lock (_RxBuff) _RxBuff.Clear();
            Canlib.canStatus status = Canlib.canWrite(_CanHandle, _TxPort, byteMessage, messageLength, 0);
            if (status != Canlib.canStatus.canOK)
            {
                Close();
                throw new Exception(GetErrorDescription(status));
            }
        }

        public void Close()
        {
            _NumOfUsers--;
            // The listener leaves both loops at its next check of this flag, at the latest when
            // its one-second wait ends.
            _RunListenerThread = false;


            if (_CanHandle >= 0)
            {
                try
                {
                    Canlib.canFlushReceiveQueue(_CanHandle);
                    Canlib.canBusOff(_CanHandle);

                    // Other instances may still share the channel, so only the last user flushes
                    // the transmit queue; each instance closes its own handle.
                    if (_NumOfUsers <= 0)
                    {
                        Canlib.canFlushTransmitQueue(_CanHandle);
                    }
                    Canlib.canClose(_CanHandle);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Waits up to one second on the channel event, then reads frames until a read returns no
        /// data, then waits again. Only frames whose identifier is one above _TxPort count as
        /// replies. For example, with _TxPort 0x100 only frames from 0x101 are kept.
        /// </summary>
        private void WaitForMessageThread()
        {
            while (_RunListenerThread)
            {
                if (WaitHandle.WaitAny(_WaitHandles, 1000, false) < 0)
                {
                    return;
                }
                while (_RunListenerThread)
                {
                    byte[] buffMessage;
                    int bufferLength;
                    try
                    {
                        buffMessage = new byte[8];
                        {
                            // Checked before every read; a failing status or a negative count is
                            // handled like a read error.
                            Canlib.canStatus status2 = Canlib.canGetNumberOfChannels(out int nChannels);
                            if (status2 != Canlib.canStatus.canOK || nChannels < 0)
                            {
                                throw new Exception($"Canlib.canGetNumberOfChannels(): Status = {GetErrorDescription(status2)}; nChannels = {nChannels}");
                            }
                        }

                        Canlib.canStatus status = Canlib.canRead(_CanHandle, out int idValue, buffMessage, out bufferLength, out int _, out long _);
                        // canERR_NOMSG is not an error: it yields no data, and the zero length
                        // below ends the inner loop.
                        if (status != Canlib.canStatus.canOK && status != Canlib.canStatus.canERR_NOMSG)
                        {
                            throw new Exception($"Canlib.canRead(): {GetErrorDescription(status)}");
                        }
                        if (bufferLength != 0 && _TxPort != idValue - 1)
                        {
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A read failure closes the channel, which also clears the run flag. It
                        // then reports fatal-error text and leaves the loop, and the outer loop
                        // exits as well.
                        Close();
                        OnMsgReceived?.Invoke(CommCommons.FatalErrorStr("CAN ReadOnce() Ex: " + ex.Message));
                        break;
                    }

                    if (bufferLength == 0)
                    {
                        break;
                    }

                    // The helper collects frames in _RxBuff and returns true once a reply is
                    // complete. The reply is then delivered with ">" and "\r" appended. The buffer
                    // is cleared by the next Send, not here.
                    string strMessage = null;
                    lock (_RxBuff)
                    {
                        if (_RxTxHelper.ConvertRxToSyvaZoMsg(buffMessage, bufferLength, _RxBuff))
                        {
                            strMessage = _RxBuff.Append('>').Append("\r").ToString();
                        }
                    }
                    if (strMessage != null)
                    {
                        OnMsgReceived?.Invoke(strMessage);
                    }
                }
            }
        }

        private string GetErrorDescription(Canlib.canStatus status)
        {
            Canlib.canGetErrorText(status, out string err);
            return $"{err}; Error code = {status}";
        }
    }
}
