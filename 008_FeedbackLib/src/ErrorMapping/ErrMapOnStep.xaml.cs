/*
 * Shows the error-map offset and offset ramp, and lets the user enter MapErrOnStep as a ramp time
 * in msec instead of its raw count. A hidden box holds the raw value that is transferred. The
 * visible time box is bound to the same parameter but excluded from upload and download, and it
 * shows 1000 divided by the raw value. PostRefreshAll converts raw to time after a refresh, and
 * TryValidate converts time back to raw. Both return at once when Initialize found the parameter
 * unsupported.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using GeneralComms;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using ContentControl = System.Windows.Controls.ContentControl;

namespace FeedbackLib.ErrorMapping {
	public partial class ErrMapOnStep : UserControl {
		public bool IsSupported { get; private set; }
		private const double MapErrOnStepFactor = 1000;
		private readonly SmartIntTextBox _MapErrOnStep = new SmartIntTextBox();

		//--------------------------------------------------------------------------------

		public ErrMapOnStep() {
			InitializeComponent();
		}

		public List<MsgToControlArgs> Initialize() {
			IsSupported = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("MapErrOnStep") != null;
			// Hidden rather than Collapsed, so the control keeps its layout space.
			this.Visibility = IsSupported ? Visibility.Visible : Visibility.Hidden;
			if (!IsSupported) {
				return new List<MsgToControlArgs>();
			}

			return new List<MsgToControlArgs> {
				new MsgToControlArgs("MapErrOffset"  , SITB_MapErrOffset),
				new MsgToControlArgs("MapErrOffRamp" , SITB_MapErrOffRamp),
				new MsgToControlArgs("MapErrOnStep"  , _MapErrOnStep),
				new MsgToControlArgs("MapErrOnStep"  , SDTB_MapErrOnStep) {DontDownload = true, DontUpload = true, DontTouchTooltip = true },
			};
		}

		public void PostRefreshAll() {
			if (!IsSupported) {
				return;
			}
			// 0 maps to 0 in both directions; otherwise time and raw are reciprocal, so raw 4
			// shows as 250.
			SDTB_MapErrOnStep.Value = _MapErrOnStep.Value == 0 ? 0 : MapErrOnStepFactor / _MapErrOnStep.Value;
			SDTB_MapErrOnStep.SetNormalForeground();
		}

		public void TryValidate() {
			if (!IsSupported) {
				return;
			}
#pragma warning disable 618
			var data = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("MapErrOnStep");
#pragma warning restore 618
			var exc = $"'Ramp time' must be '0' or between {MapErrOnStepFactor / data.MaxValue:F3} and {MapErrOnStepFactor:F3} msec";
			// A time above 1000 would need a raw value below 1; the lower time bound follows from
			// the raw maximum checked next.
			if (SDTB_MapErrOnStep.Value > MapErrOnStepFactor) {
				throw new Exception(exc);
			}
			// Rounds to the nearest raw count, and the time written back is the one that count
			// really gives: 0.3 msec becomes 3333, shown again as about 0.30003.
			var v = SDTB_MapErrOnStep.Value == 0 ? 0 : (int) Math.Round(MapErrOnStepFactor / SDTB_MapErrOnStep.Value);
			if (v > data.MaxValue) {
				throw new Exception(exc);
			}
			_MapErrOnStep.Value = v;
			SDTB_MapErrOnStep.Value = v == 0 ? 0 : MapErrOnStepFactor / v;
			SDTB_MapErrOnStep.SetNormalForeground();
		}
	}
}
