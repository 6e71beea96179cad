/*
 * Coordinates the sine/cosine "More" and "Multiplier" panels and the SinCosSetup[21] status
 * display. The constructor takes the multiplier's commands, and Initialize appends the "More"
 * panel's commands and hooks the status text box. Connect checks whether the controller has the
 * messages and records this in static flags shared by all instances. Later calls such as Commands,
 * InitStatusCommands, TrySetMaxInFreq and OnUploadEnded do nothing when support is absent.
 * OnEncTypeChanged shows or hides the panels and decides whether the status value is uploaded.
 */
using SyvaZo;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Charter.DataRec;
using DataRecLib.Models;
using System.Windows;
using PCSuiteCommons.CustomControls;

namespace ConfigurationLib
{
    public class SinCosManager
    {
        private readonly Config_Feedback_SinCosMore        _MOR;
        private readonly Config_Feedback_SinCosMultiplier  _MUL;

        private readonly List<MsgToControlArgs> _Commands;

        /// <summary>
        /// Hidden integer box bound to SinCosSetup[21]. Its DataChangedEvent drives OnSinCosStatus.
        /// </summary>
        private readonly SmartIntTextBox _SITB_SinCosSetup_21 = new SmartIntTextBox();
        private readonly MsgToControlArgs _SinCosSetup_21Args;

        private const string SinCosStat = "SinCosSetup[21]";

        /// <summary>
        /// These are static, so they reflect the most recent Connect of any instance.
        /// </summary>
        internal static bool SinCosSupported { private set; get; } = false;
        internal static bool SinCosSignalsSupported { private set; get; } = false;

        /// <summary>
        /// A fresh empty list is returned when unsupported, so snapshots then carry no sin/cos
        /// parameters.
        /// </summary>
        internal List<MsgToControlArgs> Commands => (SinCosSupported) ? _Commands : new List<MsgToControlArgs>();


        public SinCosManager(Config_Feedback_SinCosMore mor, Config_Feedback_SinCosMultiplier mul) 
        {
            this._MOR = mor;
            this._MUL = mul;

            _Commands = _MUL.GetCommands();

            _SinCosSetup_21Args = new MsgToControlArgs(SinCosStat, _SITB_SinCosSetup_21);
        }
        internal void Connect()
        {
            SinCosSupported = CommAPIWrapper.MessagesContainer.Contains("SinCosSetup");
            SinCosSignalsSupported = CommAPIWrapper.MessagesContainer.Contains("SinCosSignals");
            _MUL.SetAGD101(CommAPIWrapper.Instance.CurrentConnectionData.ControllerType == (byte)SyvaZo.Shared.ProductTypes.AGD101_EC_ID);
        }
        internal void AppendSnapshotParams(SnapshotParams p)
        {
            p.AppendParams(Commands);
        }
        /// <summary>
        /// This must run after Connect, otherwise SinCosSupported is still false and the status is
        /// never polled.
        /// </summary>
        internal void InitStatusCommands(List<MsgToControlArgs> statusCommands)
        {
            if (SinCosSupported)
                statusCommands.Add(_SinCosSetup_21Args);
        }
        internal void OnEncTypeChanged(bool sinCosSelected, StackPanel SP_SinCosStatus)
        {
            _MOR.Visibility = sinCosSelected ? Visibility.Visible : Visibility.Collapsed;
            SP_SinCosStatus.Visibility = sinCosSelected ? Visibility.Visible : Visibility.Collapsed;
            _MUL.OnEncTypeChanged(sinCosSelected);
            // When the encoder is not sin/cos, the status message stays in the list but is not
            // uploaded.
            _SinCosSetup_21Args.DontUpload = !sinCosSelected;
        }
        internal void TrySetMaxInFreq()
        {
            if (!SinCosSupported)
                return;
            _MOR.TryValidateMaxInFreq();
            _MUL.TrySetMaxInFreq();
        }
        internal void OnUploadEnded()
        {
            if (SinCosSupported)
                _MUL.OnUploadEnded();
        }
        /// <summary>
        /// Call this once: each call appends the "More" commands again and adds another status
        /// handler.
        /// </summary>
        internal void Initialize(StackPanel SP_SinCosStatus, TextBox TBOX_SinCosStat, Action applySinCosDisplayAndStart)
        {
            _MUL.Visibility = Visibility.Collapsed;
            _MOR.Initialize(applySinCosDisplayAndStart);
            _Commands.AddRange(_MOR.Commands);
            SP_SinCosStatus.Visibility = Visibility.Collapsed;

            _SITB_SinCosSetup_21.DataChangedEvent += _ =>
            {
                OnSinCosStatus(TBOX_SinCosStat);
            };
        }
        /// <summary>
        /// Zero means OK. Otherwise the four bytes of the value are split out, from the low byte
        /// up: type, pActRateDiv, dataLen and index. For example, 0x03100502 gives type 2,
        /// pActRateDiv 5, dataLen 16 and index 3.
        /// </summary>
        private void OnSinCosStatus(TextBox TBOX_SinCosStat)
        {
            if (_SITB_SinCosSetup_21.Value == 0)
            {
                TBOX_SinCosStat.Text = QualaTix.Local.SinCosManager_OK;
                TBOX_SinCosStat.Foreground = Commons.CLR_Blue;
                TBOX_SinCosStat.ToolTip = SinCosStat + "; " + QualaTix.Local.SinCosStatusOK;
            }
            else
            {
                TBOX_SinCosStat.Text = QualaTix.Local.ERR;
                TBOX_SinCosStat.Foreground = Commons.CLR_RedDark;

                int value = _SITB_SinCosSetup_21.Value;
                byte type = (byte)(value & 0xff);
                byte pActRateDiv = (byte)((value >> 8) & 0xff);
                byte dataLen = (byte)((value >> 16) & 0xff);
                byte index = (byte)((value >> 24) & 0xff);
                // Each type uses its own fields: type 1 shows only dataLen, type 2 shows all
                // three, type 3 shows none, and any other type shows its number.
                if (type == 1)
                {
                    TBOX_SinCosStat.ToolTip = QualaTix.Local.Format(QualaTix.Local.SinCosStatusError, SinCosStat, "SinCosSetup", dataLen);
                }
                else if (type == 2)
                {
                    TBOX_SinCosStat.ToolTip = QualaTix.Local.Format(QualaTix.Local.SinCosConverterError, SinCosStat, pActRateDiv, index, dataLen, VersionProvider.CompanyStr);
                }
                else if (type == 3)
                {
                    TBOX_SinCosStat.ToolTip = QualaTix.Local.Format(QualaTix.Local.SinCosUnsupported, SinCosStat);
                }
                else 
                {
                    TBOX_SinCosStat.ToolTip = QualaTix.Local.Format(QualaTix.Local.SinCosUnknownError, SinCosStat, type);
                }
            }
        }
    }
}
