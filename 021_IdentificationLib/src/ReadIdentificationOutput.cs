/*
 * Reads an axis's identification results from the drive one value at a time and collects them into
 * an IdentOutputData. Start builds the list of queries and sends the first one. Each reply comes
 * back through the wrapper's ServiceEndedEvent into MessageReceived, which stores the value,
 * advances the index and sends the next query, so only one query is outstanding at a time. After
 * the last reply OutputReceivedEndedEvent fires. Stop, or an out-of-range position amplitude, ends
 * the chain without that event.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using System;
using System.Collections.Generic;
using GeneralComms;
using PCSuiteControls;

namespace IdentificationLib
{
    public class ReadIdentificationOutput
    {
        readonly APISendWrapper _SOM = new APISendWrapper(true);
        internal const string PosAmpIsZero = "Motor didn't move. Identification is aborted.\nRecommended to increase maximal current (or avoid too high frequencies).";

        public event SimpleEvent ErrorEvent;
        public event SimpleEvent OutputReceivedEndedEvent;
        private List<string> m_CommandsList;
        private int m_CommandsIndex;
        public IdentOutputData CycleIdentificationOutputData { get; private set; }
        private bool m_IsStopped;
        private ProtectionsData m_ProtectionsData;
        private AutomationData m_AutomationData;

        public ReadIdentificationOutput()
        {
            _SOM.ServiceEndedEvent += new EventHandler<SyvaZoEventArgs>((sender, args) => MessageReceived(args));
            _SOM.ErrorEvent += (sender, args) => ErrorEvent?.Invoke(sender, args);
        }

        public void Start(string axis, ProtectionsData protectionsData, AutomationData automationData)
        {
            m_ProtectionsData = protectionsData;
            m_AutomationData = automationData;
            m_IsStopped = false;
            // This is the fixed query order. MessageReceived matches each reply by the index text
            // in the sent message, not by its position in this list.
            m_CommandsList = new List<string>()
            {
                //Gain
                axis + "IdenResults[5]",
                //Phase
                axis + "IdenResults[6]",
                //Harmonics quality
                axis + "IdenResults[3]",
                //Noise quality
                axis + "IdenResults[4]"
            };

            var msgData = CommAPIWrapper.MessagesContainer.MnemonicToData["IDENRESULTS"];
            // When the IDENRESULTS message's MaxArrayIndex is 10 or less, the position amplitude
            // is read from index 7. Otherwise it comes from index 11, whose value MessageReceived
            // divides by 1000 (2500 becomes 2.5).
            if (msgData.MaxArrayIndex <= 10)
                m_CommandsList.Add(axis + "IdenResults[7]");
            else
                m_CommandsList.Add(axis + "IdenResults[11]");

            CycleIdentificationOutputData = new IdentOutputData();
            m_CommandsIndex = 0;
            SendNextCommand();
        }

        public void Stop()
        {
            m_IsStopped = true;
        }

        private void SendNextCommand()
        {
            if (m_IsStopped)
                return;
            // Reached once every reply has been handled, so the end event fires instead of another
            // send.
            if (m_CommandsIndex >= m_CommandsList.Count)
            {
                OutputReceivedEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
                return;
            }

            _SOM.SendMessageAsIs(m_CommandsList[m_CommandsIndex]);
        }

        private void MessageReceived(SyvaZoEventArgs e)
        {
            if (m_IsStopped)
                return;
            // A reply that does not parse leaves result at 0.
            double.TryParse(e.MsgReceived, out double result);
            // Gain and phase arrive scaled by 100, so 1234 becomes 12.34.
            if (e.MsgSent.Contains("IdenResults[5]"))
                CycleIdentificationOutputData.Gain = result / 100;
            else if (e.MsgSent.Contains("IdenResults[6]"))
                CycleIdentificationOutputData.Phase = result / 100;
            else if (e.MsgSent.Contains("IdenResults[3]"))
                CycleIdentificationOutputData.HarmonicsQuality = result;
            else if (e.MsgSent.Contains("IdenResults[4]"))
                CycleIdentificationOutputData.NoiseQuality = result;
            else if (e.MsgSent.Contains("IdenResults[7]") || e.MsgSent.Contains("IdenResults[11]"))
            {
                if (e.MsgSent.Contains("IdenResults[11]"))
                    result /= 1000;

                CycleIdentificationOutputData.PositionAmplitude = result;

                // The range check applies only when automatic amplitude by results quality is off;
                // with it on, any amplitude is accepted.
                if (!m_AutomationData.AutomaticExcitationAmplitudeByResultsQuality)
                {
                    if (result < m_ProtectionsData.MinimalOutputAmplitude || result > m_ProtectionsData.MaximalOutputAmplitude)
                    {
                        ModalDialogHandler.Instance.Show("Identification", PosAmpIsZero, PCSuiteControls.EDialogTheme.Error, "", "");
                        // Because the stop happens before the index advance below, SendNextCommand
                        // returns without sending anything or raising the end event.
                        Stop();
                        ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs("Position amplitude=" + result +
                            " is not valid\n" + PosAmpIsZero));
                    }
                }
                CycleIdentificationOutputData.PositionAmplitude = result;
            }

            m_CommandsIndex++;
            SendNextCommand();
        }
    }

}
