/*
 * Presents three raw event parameter boxes (pulse resolution, pulse width and event select) as UI
 * choices: a resolution index, a polarity index with an unsigned width, and a select index. The
 * sign of the raw width carries the polarity, so raw = width for index 0 and -width for index 1.
 * SetDependencies must run before Init, before Validate, before GetDescription and before any
 * index setter, because all of them read or write the raw boxes. After that, every change to a
 * choice or to the width box is written straight back into the raw boxes.
 */
using GeneralServices;
using PCSuiteCommons.CustomControls;
using System;

namespace MotionLib.CNC.Segments
{
	public class EventCommonModel : ViewModelBase
    {
		private int _EventPulseResIdx;
		/// <summary>
		/// Besides storing the index, the setter writes the index itself (0 or 1) into the raw
		/// resolution box and refreshes the width tooltip and the PulseWidthRes unit text.
		/// </summary>
		public int EventPulseResIdx { get { return _EventPulseResIdx; } set { SetProperty(ref _EventPulseResIdx, value); EventPulseResChanged(); ; _SFTB_EventPulseRes.SetDoubleValue(value); } }

		private int _PulsePolarityIdx;
		/// <summary>
		/// Changing the polarity rewrites the raw width with the new sign.
		/// </summary>
		public int PulsePolarityIdx { get { return _PulsePolarityIdx; } set { SetProperty(ref _PulsePolarityIdx, value); UpdatePulseWidth(); } }

		private int _EventSelectIdx;
		public int EventSelectIdx { get { return _EventSelectIdx; } set { SetProperty(ref _EventSelectIdx, value); _SFTB_EventSelect.SetDoubleValue(value); } }

		private SmartFreeTextBox _SFTB_EventPulseRes;
		private SmartFreeTextBox _SFTB_EventPulseWid;
		private SmartFreeTextBox _SFTB_EventSelect;

		/// <summary>
		/// Unit label for the width box: index 0 shows microseconds and any other index shows
		/// nanoseconds.
		/// </summary>
		public string PulseWidthRes
		{ 
            get
            {
				if (EventPulseResIdx != 0)
				{
					return QualaTix.Local.NanoSec;
				}
				return QualaTix.Local.MicroSec;
            }
		}

		public SmartFreeTextBoxNoFG SFTB_PulseWidth { get; } = new SmartFreeTextBoxNoFG() { Name = "SITB_PulseWidth", Integral64 = true };

		public EventCommonModel()
        {
        }

		internal void SetDependencies(SmartFreeTextBox eventPulseRes, SmartFreeTextBox eventPulseWid, SmartFreeTextBox eventSelect)
        {
			_SFTB_EventPulseRes = eventPulseRes;
			_SFTB_EventPulseWid = eventPulseWid;
			_SFTB_EventSelect = eventSelect;

			// Every edit of the unsigned width box pushes the signed value back into the raw width
			// box.
			SFTB_PulseWidth.DataChangedEvent += _ => UpdatePulseWidth();
        }

		internal void Init()
        {
			// Any nonzero raw resolution maps to index 1. A raw width of -250 gives polarity index
			// 1 and a shown width of 250.
			EventPulseResIdx = _SFTB_EventPulseRes.LongValue != 0 ? 1 : 0;
			long rawPulseWid = _SFTB_EventPulseWid.LongValue;
			SFTB_PulseWidth.SetDoubleValue(Math.Abs(rawPulseWid));
			PulsePolarityIdx = rawPulseWid < 0 ? 1 : 0;
			EventSelectIdx = Helper_Seg.ToInt(_SFTB_EventSelect.LongValue);
		}

		internal void Validate()
        {
			// A negative index counts as no selection. The first failing check throws an
			// ArgumentException with a localized message.
			if (EventPulseResIdx < 0)
			{
				throw new ArgumentException(QualaTix.Local.EventPulseResolutionNotSelected);
			}
			if (PulsePolarityIdx < 0)
			{
				throw new ArgumentException(QualaTix.Local.PulsePolarityNotSelected);
			}
			Helper_Seg.ValidateParameter("EventPulseWid", SFTB_PulseWidth, "Event pulse width");
			if (EventSelectIdx < 0)
			{
				throw new ArgumentException(QualaTix.Local.EventSelectNotSelected);
			}
		}

		internal string GetDescription()
        {
			// Reads the raw boxes, so the signed width appears. Example: ", res.: High, wid.:
			// -250, select: 2" (resolution index 1, with "High" coming from the localized text).
			string text = ", res.: ";
			text += (EventPulseResIdx == 0 ? QualaTix.Local.Low : QualaTix.Local.High);
			text += string.Format(", wid.: {0}", _SFTB_EventPulseWid.LongValue);
			return text + string.Format(", select: {0}", _SFTB_EventSelect.LongValue);
		}

		private void UpdatePulseWidth()
        {
			_SFTB_EventPulseWid.SetDoubleValue(PulsePolarityIdx == 0 ? SFTB_PulseWidth.LongValue : -SFTB_PulseWidth.LongValue);
		}

		private void EventPulseResChanged()
        {
			SFTB_PulseWidth.ToolTip = EventPulseResIdx == 0 ? QualaTix.Local.EventControl_PulseWidthTooltipMicro : QualaTix.Local.EventControl_PulseWidthTooltipNano;
			OnPropertyChanged("PulseWidthRes");
		}
	}
}
