/*
 * Holds one numbered event position for binding: a visibility flag, a label such as "Event
 * position 3:" and a 64-bit integer text box named after the index. CommonsM exposes the shared
 * SegmentBase.CommonsM.
 */
using GeneralServices;
using PCSuiteCommons.CustomControls;

namespace MotionLib.CNC.Segments
{
	public class EventItemModel : ViewModelBase
    {
		private bool _IsVisible;
		public bool IsVisible { get { return _IsVisible; } set { SetProperty(ref _IsVisible, value); } }

		public string Label { get; }
		public SmartFreeTextBoxNoFG SFTB_EventVal { get; }
		public SegmentCommons CommonsM { get { return SegmentBase.CommonsM; } }
		

        public EventItemModel(int index)
        {
            Label = string.Format("Event position {0}:", index);
			SFTB_EventVal = new SmartFreeTextBoxNoFG() { Name = "SITB_Event_" + index, Integral64 = true };
		}
	}
}
