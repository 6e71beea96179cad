/*
 * Models a segment that fires output events at a list of up to fifteen positions. The first
 * parameter box holds the event count; boxes 1 to 15 hold the positions, one per EventItemModel,
 * and a placeholder box follows. Setting the count shows only that many event rows, validation
 * checks only the positions in use, and the program header lists just those positions.
 */
using static SyvaZo.CommAPIWrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using static PCSuiteCommons.CustomControls.SmartTextBoxBase;
using PCSuiteCommons.CustomControls;

namespace MotionLib.CNC.Segments
{
    public class Seg_SpatEventsM : SegmentBase, IMotionInvariantSegment
    {
        public const int Type = 23;

        private int _NumOfEvents;
        public int NumOfEvents
        {
            get => _NumOfEvents;
            set
            {
                // Stores the count in box 0, then shows rows 1 to the count and hides the rest;
                // for example, 3 shows rows 1 to 3 and hides 4 to 15.
                SetProperty(ref _NumOfEvents, value);
                _SFTB_NumOfEvents.SetDoubleValue(value);

                // Show/hide event items
                for (int i = 0; i < EventItems.Count; i++)
                    EventItems[i].IsVisible = i < value;
            }
        }
        /// <summary>
        /// Fixes how many event rows, position boxes and combo entries are created.
        /// </summary>
        private const int MaxNumOfEvents = 15;
        public List<EventItemModel> EventItems { get; } = new();
        public List<ComboBoxItem> EventCBoxItems { get; } = new();

        private readonly SmartFreeTextBox _SFTB_NumOfEvents = new() { Name = "SITB_NumOfEvents", Integral64 = true };

        public Seg_SpatEventsM() : base(Type)
        {
            _Params = new() { _SFTB_NumOfEvents };
            // A hidden "0" entry makes each combo item's position equal its event count, so item 3
            // reads "3".
            EventCBoxItems.Add(new ComboBoxItem { Content = "0", Visibility = Visibility.Collapsed });
            for (int i = 1; i <= MaxNumOfEvents; i++)
            {
                EventCBoxItems.Add(new ComboBoxItem { Content = i.ToString() });
                EventItemModel eventItemM = new(i);
                EventItems.Add(eventItemM);
                // Event i's position box lands at _Params[i], which is why validation and the
                // header index events from 1.
                _Params.Add(eventItemM.SFTB_EventVal);
            }
            _Params.Add(new SmartFreeTextBox { Name = "SITB_DUMMY", Integral64 = true });

            foreach (SmartFreeTextBox p in _Params)
                p.DataChangedEvent += (_) => HandleDataChanged();
        }

        public override void InitSegment(List<char> selectedAxes, List<double> targetPositions, List<long>? otherParams = null)
        {
            base.InitSegment(selectedAxes, targetPositions, otherParams);
            // A stored count below 1, such as 0 from a new segment, is raised to 1.
            NumOfEvents = Helper_Seg.ToInt(Math.Max(1, _SFTB_NumOfEvents.LongValue));
        }

        public override string GetDescription()
        {
            string valid = IsSegmentValid();
            if (valid != "")
                return valid;
            return $"Number of events: {NumOfEvents} (...)";
        }

        public override string IsSegmentValid()
        {
            // Set false first, so both early returns leave the segment marked invalid.
            IsValid = false;
            if (NumOfEvents < 1)
                return "Number of events is invalid";
            // Only boxes in use are checked: with 4 events, _Params[1] to _Params[4]; unused rows
            // may hold anything.
            for (int i = 1; i < 1 + _NumOfEvents; i++)
            {
                if (!_Params[i].IsValid)
                    return $"Invalid event position # {i}";
            }
            IsValid = true;
            return "";
        }

        public override string GetUserProgramStr(char axis, char group)
        {
            string progAppend = GetParamsDesc(_Params.Select(p => p.LongValue).ToList());
            foreach (string param in GetParams(axis, group))
                progAppend += param + "\r\n";
            return progAppend;
        }

        public static void GetUserProgFromParams(System.Text.StringBuilder sb, char axis, char group,
            List<char> selectedAxes, List<double> targetPositions, List<long> otherParams)
        {
            sb.Append(GetParamsDesc(otherParams));
            Helper_Seg.AppendParams(sb, Type, axis, group, selectedAxes, targetPositions, otherParams);
        }

        private static string GetParamsDesc(List<long> otherParams)
        {
            // Uses the stored count, so positions past it are left out even though all fifteen
            // values are passed in.
            int numOfEvents = Helper_Seg.ToInt(otherParams[0]);
            string progAppend = "//\r\n" +
                   "// Push " + Helper_Seg.SegmentName(Type) + "\r\n" +
                   $"// Number of Event: {numOfEvents}\r\n";
            for (int i = 1; i <= numOfEvents; i++)
                progAppend += $"// Event position {i}: {otherParams[i]}\r\n";
            return progAppend + "//\r\n";
        }
    }
}
